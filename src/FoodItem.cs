/*
 * Shows one food offer and, on Consume, trades cash for food through GameLogic.BoostDay with a
 * zero health effect. A refused purchase plays the error sound, and a shortage of cash also shows
 * a toast.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization.Editor;

public class FoodItem : MonoBehaviour
{
    private StaticGameData.FoodInfo _foodInfo;

    internal void SetData(StaticGameData.FoodInfo foodInfo)
    {
        _foodInfo = foodInfo;

        transform.FindChild("IconContainer").FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(_foodInfo.IconSource);
        transform.FindChild("DisplayName").GetComponent<LocalizedText>().localizedKey = "FoodItem." + _foodInfo.Id;
        transform.FindChild("Cost").GetComponent<Text>().text = string.Format("${0}", _foodInfo.Cost);
        transform.FindChild("FoodInfoContainer").FindChild("Value").GetComponent<Text>().text = _foodInfo.FoodEffect.ToString();
    }

    public void Consume()
    {
        // During tutorial step 5 only the item with Id garbage responds; taps on other items are
        // ignored silently.
        if (TutorialController.StepNo == 5 && _foodInfo.Id != "garbage")
            return;
        
        // Only an exact level of 100 blocks buying. The cash check below allows equality, so cash
        // 10 against cost 10 succeeds and leaves 0.
        if (GameData.Character.FoodLevel == 100)
        {
            SoundManager.Play("error");
            return;
        }

        if (GameData.Finance.CashBalance >= _foodInfo.Cost)
        {
            GameData.Finance.CashBalance -= _foodInfo.Cost;

            GameLogic.BoostDay(_foodInfo.FoodEffect, 0);
            SoundManager.Play("food");
        }
        else
        {
            ToastController.ShowToast(ToastMessages.GetInsufficientCash());
            SoundManager.Play("error");
        }
    }
}
