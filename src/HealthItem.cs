/*
 * Shows one health offer and, on Consume, spends cash to raise health through GameLogic.BoostDay
 * with a zero food effect; it follows the same flow as the food row.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization.Editor;

public class HealthItem : MonoBehaviour
{
    private StaticGameData.HealthInfo _healthInfo;

    internal void SetData(StaticGameData.HealthInfo healthInfo)
    {
        _healthInfo = healthInfo;

        transform.FindChild("IconContainer").FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(_healthInfo.IconSource);
        transform.FindChild("DisplayName").GetComponent<LocalizedText>().localizedKey = "HealthItem." + _healthInfo.Id;
        transform.FindChild("Cost").GetComponent<Text>().text = string.Format("${0}", _healthInfo.Cost);
        transform.FindChild("HealthInfoContainer").FindChild("Value").GetComponent<Text>().text = _healthInfo.HealthEffect.ToString();
    }

    public void Consume()
    {
        // While tutorial step 4 is active only the sleep item can be used; taps on other items
        // return without a sound.
        if (TutorialController.StepNo == 4 && _healthInfo.Id != "sleep")
            return;
        
        // A health level of exactly 100 refuses the purchase with the error sound and no toast;
        // cash is checked only after this.
        if (GameData.Character.HealthLevel == 100)
        {
            SoundManager.Play("error");
            return;
        }
            
        if (GameData.Finance.CashBalance >= _healthInfo.Cost)
        {
            GameData.Finance.CashBalance -= _healthInfo.Cost;

            GameLogic.BoostDay(0, _healthInfo.HealthEffect);
            SoundManager.Play("health");
        }
        else
        {
            ToastController.ShowToast(ToastMessages.GetInsufficientCash());
            SoundManager.Play("error");
        }
    }
}
