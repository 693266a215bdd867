/*
 * Asks the player to renew a rent. RentId must be set before the popup is activated, since
 * OnEnable reads it to name the accommodation, and closing the popup, renewed or not, calls
 * GameLogic.UpdateCurrentJob.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class RentRenewalPopup: Popup {

	public string _rentId;

	public string RentId {
		set { _rentId = value; }
	}

	public override void Awake() {
		base.Awake();
		StateChanged += RentRenewalPopup_StateChanged;
	}

	public void OnEnable() {
		StaticGameData.AccomodationInfo accomodation = StaticGameData.AccomodationInfoList.Where(info => info.Id == _rentId).FirstOrDefault();
		if (accomodation != null) {
			Text bodyText = transform.FindChild("Content").FindChild("BodyText").GetComponent<Text>();
			string bodyTextValue = LanguageManager.Instance.GetTextValue("RenewRent.Body");
			string accomodationName = LanguageManager.Instance.GetTextValue("AccomodationItem." + accomodation.Id);
			// The name is wrapped in quotes and rich-text size and italic tags before going into
			// the localized body.
			bodyText.text = string.Format(bodyTextValue, "<size=50><i>\"" + accomodationName + "\"</i></size>");
		}
	}
	
	private void RentRenewalPopup_StateChanged(object sender, EventArgs e) {
		if (State == Popup.PopupState.Closed) {
			GameLogic.UpdateCurrentJob();
		}
	}
	
	public void CtaTapped() {
		StaticGameData.AccomodationInfo accomodation = StaticGameData.AccomodationInfoList.Where(info => info.Id == _rentId).FirstOrDefault();
		// An unknown id or too little cash does nothing; a cost of 500 with a balance of 500
		// renews and leaves 0.
		if (accomodation != null && accomodation.Cost <= GameData.Finance.CashBalance) {
			// Renews for a full rent period; the cost is taken right after.
			GameData.Accomodation.StartRent(_rentId, GameData.Accomodation.RentDuration);
			GameData.Finance.CashBalance -= accomodation.Cost;
			SoundManager.Play("rent");
		}
	}

}
