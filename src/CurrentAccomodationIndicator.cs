/*
 * Shows the name of the character's current accommodation and, for a rented one, the days of rent
 * left. It redraws on Start and on each unlock or rent-change event. UpdateValue walks the
 * accommodation list from the highest level down and stops at the first entry that is unlocked or
 * rented, so the highest-level match wins.
 */
using SmartLocalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CurrentAccomodationIndicator : MonoBehaviour
{
    #region Inspector Variables

    public Text AccomodationName;
    public GameObject RemainingRentContainer;

    #endregion Inspector Variables

    #region Standard methods

    private void Start()
    {
        GameData.Accomodation.AccomodationUnlocked += Accomodation_Changed;
        GameData.Accomodation.RentChanged += Accomodation_Changed;
        UpdateValue();
    }

    private void OnDestroy()
    {
        GameData.Accomodation.AccomodationUnlocked -= Accomodation_Changed;
        GameData.Accomodation.RentChanged -= Accomodation_Changed;
    }

    private void Accomodation_Changed(object sender, System.EventArgs e)
    {
        UpdateValue();
    }

    #endregion Standard methods

    #region Private methods

    private void UpdateValue()
    {
        // Reverse after OrderBy gives descending level; levels 3, 2, 1 are visited in that order.
        var orderedAccomodationInfo = StaticGameData.AccomodationInfoList.OrderBy(accomodationInfo => accomodationInfo.Level).Reverse();
        foreach (StaticGameData.AccomodationInfo info in orderedAccomodationInfo)
        {
            // An unlocked place hides the rent counter, and a rented one shows it. If no entry
            // matches, the name and counter keep whatever they showed before.
            if (GameData.Accomodation.IsUnlocked(info.Id))
            {
                RemainingRentContainer.SetActive(false);
                AccomodationName.text = LanguageManager.Instance.GetTextValue("AccomodationItem." + info.Id);
                return;
            }
            else if (GameData.Accomodation.IsRenting(info.Id))
            {
                RemainingRentContainer.SetActive(true);
                AccomodationName.text = LanguageManager.Instance.GetTextValue("AccomodationItem." + info.Id);

                int remainingDays = GameData.Accomodation.RentRemaining(info.Id);
                string formatString = LanguageManager.Instance.GetTextValue("Main.AccomodationRemainingDays");
                // The localized text is written into the child named Value inside the rent
                // container.
                RemainingRentContainer.transform.FindChild("Value").GetComponent<Text>().text = string.Format(formatString, remainingDays);
                return;
            }
        }
    }

    #endregion Private methods
}
