/*
 * Fills a progress bar with the share of the lifetime the character has lived, and on tap shows a
 * toast with the time left. The bar refreshes on Start and on each age-change event. The fill
 * image is looked up in Start, so SetAge relies on Start having run first.
 */
using SmartLocalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AgeProgressIndicator : MonoBehaviour
{
    #region Member Variables

    private Image _progressFillImage;

    #endregion Member Variables

    #region Standard methods

    void Start()
    {
        _progressFillImage = gameObject.transform.FindChild("ProgressBar").FindChild("Fill").GetComponent<Image>();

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
        // The float cast keeps the division from truncating to 0; age 3650 of a lifetime of 7300
        // gives a fill of 0.5.
        float fillAmount = GameData.Character.Age / (float)GameData.Character.LifetimeAge;

        _progressFillImage.fillAmount = fillAmount;
    }

    #endregion Private methods

    #region Button tapped

    public void Tapped()
    {
        // Clamped at zero so an age past the lifetime never yields a negative count.
        int remainingDays = System.Math.Max(GameData.Character.LifetimeAge - GameData.Character.Age, 0);

        int years = remainingDays / 365;
        int days = remainingDays % 365;

        string displayString;
        // Wording depends on which parts are non-zero, with the singular form used for exactly 1;
        // 400 days left gives "1 year and 35 days of work remaining".
        if (years > 0 && days > 0)
        {
            displayString = string.Format("{0} {1} and {2} {3} of work remaining",
                years, (years != 1 ? "years" : "year"),
                days, (days != 1 ? "days" : "day"));
        }
        else if (years > 0)
        {
            displayString = string.Format("{0} {1} of work remaining",
                years, (years != 1 ? "years" : "year"));
        }
        else if (days > 0)
        {
            displayString = string.Format("{0} {1} of work remaining",
                days, (days != 1 ? "days" : "day"));
        }
        else
        {
            // With no time left, no toast is shown.
            return;
        }

        ToastController.ShowToast(displayString);
    }

    #endregion Button tapped
}
