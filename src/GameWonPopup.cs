/*
 * Fills the win popup's completion text each time it becomes active, passing Age / 365 and Age %
 * 365 to the localized format, so Age 800 gives 2 and 70.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class GameWonPopup: Popup {

	private void OnEnable() {
		var completionTimeText = transform.FindChild("Content/CompletionTimeText").GetComponent<Text>();
		var completionTimeTextValue = LanguageManager.Instance.GetTextValue("GameOverWon.CompletionTime");
		completionTimeText.text = string.Format(completionTimeTextValue, GameData.Character.Age / 365, GameData.Character.Age % 365);
	}

}
