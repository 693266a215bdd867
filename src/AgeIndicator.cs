/*
 * Shows the character's age as whole years plus leftover days in this object's Text, using a
 * localized format string. It renders once on Start and again on each age-change event, and
 * unsubscribes on destroy.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class AgeIndicator : MonoBehaviour
{
    #region Standard methods

    void Start()
    {
        GameData.Character.AgeChanged += AgeChanged;

        SetAge(GameData.Character.Age);
    }

    void OnDestroy()
    {
        GameData.Character.AgeChanged -= AgeChanged;
    }

    #endregion Standard methods

    #region Event handlers

    void AgeChanged(object sender, System.EventArgs e)
    {
        SetAge(GameData.Character.Age);
    }

    #endregion Event handlers

    #region Private methods

    private void SetAge(int age)
    {
        // Age is counted in days; for example, 800 gives years 2 and days 70.
        int years = age / 365;
        int days = age % 365;

        string formatString = LanguageManager.Instance.GetTextValue("Main.CharacterAge");
        string displayText = string.Format(formatString, years, days);

        GetComponent<Text>().text = displayText;
    }

    #endregion Private methods
}
