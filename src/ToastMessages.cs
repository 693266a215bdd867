/*
 * Builds localised toast text through SmartLocalization's LanguageManager: a plain
 * insufficient-cash message, and an unsatisfied-requirements title followed by one bulleted line
 * per display name.
 */
using System.Collections.Generic;
using System.Linq;
using SmartLocalization;

public class ToastMessages
{
    public static string GetInsufficientCash()
    {
        string msgTitle = LanguageManager.Instance.GetTextValue("Toast.InsufficientCash");
        
        return msgTitle;
    }

    public static string GetUnsatisfiedRequirements(IEnumerable<string> displayStringList)
    {
        // Each name becomes a bullet wrapped in a size-32 rich-text tag, and the bullets are
        // joined by newlines; an empty sequence gives an empty string.
        string postFix = string.Join("\n", displayStringList.Select(displayName => string.Format("• <size=32>{0}</size>", displayName)).ToArray());
        string msgTitle = LanguageManager.Instance.GetTextValue("Toast.UnsatisfiedRequirements");
        return string.Format("{0}\n<color=#ffffffc8>{1}</color>", msgTitle, postFix);
    }
}
