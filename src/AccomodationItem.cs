/*
 * Shows one accommodation entry as a tappable row. SetData fills in its icon, localized name and
 * price. Start then picks a display state from GameData and subscribes to the unlock or rent event
 * for the entry's contract type, and Tapped spends cash to buy or rent it. A bought entry is
 * checked once unlocked. A rented entry is checked while its rent runs and also shows a bar of the
 * remaining rent. Colour and checkmark changes go through SetState, and OnDestroy drops both
 * subscriptions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SmartLocalization.Editor;
using SmartLocalization;

public class AccomodationItem : MonoBehaviour
{
	enum State { Checked, Unchecked, }

	StaticGameData.AccomodationInfo _accomodationInfo;
	/// <summary>
	/// SetState acts only on a change, so an entry that starts unchecked keeps the prefab's own
	/// colours until it is first checked.
	/// </summary>
	State _state = State.Unchecked;

	Color _uncheckedColor = new Color(245 / 255f, 245 / 255f, 245 / 255f);
	/// <summary>
	/// This is read on each state change. A rented entry gets the first colour while its rent is
	/// active, and a bought entry gets the second.
	/// </summary>
	Color _checkedColor
	{
		get
		{
			if (GameData.Accomodation.IsRenting(_accomodationInfo.Id))
			{
				return new Color(141 / 255f, 219 / 255f, 141 / 255f);
			}

			return new Color(183 / 255f, 225 / 255f, 1f);
		}
	}

	/// <summary>
	/// Start relies on SetData having run first. AccomodationItemList calls SetData right after
	/// Instantiate, and Unity runs Start later.
	/// </summary>
	void Start()
	{
		if (_accomodationInfo.ContractType == StaticGameData.AccomodationInfo.ContractTypeEnum.Buy)
		{
			var state = GameData.Accomodation.IsUnlocked(_accomodationInfo.Id) ? State.Checked : State.Unchecked;
			SetState(state);

			GameData.Accomodation.AccomodationUnlocked += Accomodation_AccomodationUnlocked;
		}
		else if (_accomodationInfo.ContractType == StaticGameData.AccomodationInfo.ContractTypeEnum.Rent)
		{
			GameData.Accomodation.RentChanged += Accomodation_RentChanged;

			UpdateRentalState();
		}
	}

	void OnDestroy()
	{
		GameData.Accomodation.AccomodationUnlocked -= Accomodation_AccomodationUnlocked;
		GameData.Accomodation.RentChanged -= Accomodation_RentChanged;
	}

	/// <summary>
	/// The event carries no id, so each subscribed entry rereads its own unlock flag, and SetState
	/// leaves unchanged entries alone.
	/// </summary>
	void Accomodation_AccomodationUnlocked(object sender, EventArgs e)
	{
		var state = GameData.Accomodation.IsUnlocked(_accomodationInfo.Id) ? State.Checked : State.Unchecked;
		SetState(state, true);
	}

	void Accomodation_RentChanged(object sender, EventArgs e)
	{
		UpdateRentalState();
	}

	public void SetData(StaticGameData.AccomodationInfo accomodationInfo)
	{
		_accomodationInfo = accomodationInfo;

		var contentTransform = transform.FindChild("Content");
		var displayName = contentTransform.FindChild("DisplayName").GetComponent<LocalizedText>();
		var icon = contentTransform.FindChild("Icon").GetComponent<Image>();
		var cost = contentTransform.FindChild("Cost").GetComponent<Text>();

		icon.sprite = Resources.Load<Sprite>(_accomodationInfo.IconSource);
		displayName.localizedKey = string.Format("AccomodationItem.{0}", _accomodationInfo.Id);

		if (_accomodationInfo.ContractType == StaticGameData.AccomodationInfo.ContractTypeEnum.Buy)
		{
			// A free bought entry shows a localized label instead of a price. Otherwise n0 groups
			// thousands with no decimals, e.g. 1500 shows as $1,500 under a culture that uses
			// commas.
			cost.text = _accomodationInfo.Cost > 0
				? string.Format("${0:n0}", _accomodationInfo.Cost)
				: LanguageManager.Instance.GetTextValue("Accomodation.Free");
		}
		else if (_accomodationInfo.ContractType == StaticGameData.AccomodationInfo.ContractTypeEnum.Rent)
		{
			// Rent always shows a price with the localized month text in smaller rich text, so a
			// rent of 0 still shows $0.
			cost.text = string.Format("${0:n0}<size=28>/{1}</size>", _accomodationInfo.Cost, LanguageManager.Instance.GetTextValue("Accomodation.Month"));
		}
	}

	void SetState(State state, bool animated = false)
	{
		if (_state != state)
		{
			_state = state;

			var checkmarkTransform = transform.FindChild("Content").FindChild("CheckmarkContainer");
			var content = transform.FindChild("Content").GetComponent<Image>();
			var fill = checkmarkTransform.GetComponent<Image>();
			var checkmark = checkmarkTransform.FindChild("Checkmark").GetComponent<Image>();
			var color = _state == State.Checked ? _checkedColor : _uncheckedColor;
			var scaleX = _state == State.Checked ? 1 : 0;
			// A duration of 0 makes the tweens land at once, so the path used at start-up is an
			// instant switch.
			var duration = animated ? 0.2f : 0;

			content.DOColor(color, duration);
			fill.DOColor(color, duration);
			checkmark.DOColor(color, duration);
			checkmarkTransform.DOScaleX(scaleX, duration);
		}
	}

	void UpdateRentalState(bool animated = false)
	{
		var rentProgressTransform = transform.FindChild("Content").FindChild("RentProgress");
		var isRenting = GameData.Accomodation.IsRenting(_accomodationInfo.Id);
		rentProgressTransform.gameObject.SetActive(isRenting);

		if (isRenting)
		{
			var fill = rentProgressTransform.FindChild("Fill").GetComponent<Image>();
			// The fill is the remaining share of a full rent, e.g. 15 remaining of 30 gives 0.5.
			// The float cast keeps the division from truncating.
			fill.fillAmount = GameData.Accomodation.RentRemaining(_accomodationInfo.Id) / (float)GameData.Accomodation.RentDuration;
		}

		var state = isRenting ? State.Checked : State.Unchecked;
		SetState(state, animated);
	}

	public void Tapped()
	{
		if (_accomodationInfo.ContractType == StaticGameData.AccomodationInfo.ContractTypeEnum.Buy)
		{
			if (!GameData.Accomodation.IsUnlocked(_accomodationInfo.Id))
			{
				// The check is inclusive, so a balance of 500 against a cost of 500 succeeds and
				// leaves 0.
				if (GameData.Finance.CashBalance >= _accomodationInfo.Cost)
				{
					GameData.Finance.CashBalance -= _accomodationInfo.Cost;
					// This path does not call SetState. The checkmark updates through the
					// AccomodationUnlocked handler subscribed in Start.
					GameData.Accomodation.Unlock(_accomodationInfo.Id);

					var message = LanguageManager.Instance.GetTextValue("Toast.UnlockedItem");
					ToastController.ShowToast(string.Format(message, LanguageManager.Instance.GetTextValue("AccomodationItem." + _accomodationInfo.Id)));
					Analytics.TrackEvent("accomodation", "unlock", _accomodationInfo.Id);
					SoundManager.Play("unlock");
				}
				else
				{
					ToastController.ShowToast(ToastMessages.GetInsufficientCash());
					SoundManager.Play("error");
				}
			}
		}
		else if (_accomodationInfo.ContractType == StaticGameData.AccomodationInfo.ContractTypeEnum.Rent)
		{
			if (!GameData.Accomodation.IsRenting(_accomodationInfo.Id))
			{
				if (GameData.Finance.CashBalance >= _accomodationInfo.Cost)
				{
					GameData.Finance.CashBalance -= _accomodationInfo.Cost;
					// A new rent starts at the full RentDuration. UpdateRentalState is called
					// directly, without animation.
					GameData.Accomodation.StartRent(_accomodationInfo.Id, GameData.Accomodation.RentDuration);
					UpdateRentalState();

					var message = LanguageManager.Instance.GetTextValue("Toast.RentPaid");
					ToastController.ShowToast(string.Format(message, LanguageManager.Instance.GetTextValue("AccomodationItem." + _accomodationInfo.Id), GameData.Accomodation.RentDuration));
					SoundManager.Play("rent");
				}
				else
				{
					ToastController.ShowToast(ToastMessages.GetInsufficientCash());
					SoundManager.Play("error");
				}
			}
			else
			{
				ToastController.ShowToast(LanguageManager.Instance.GetTextValue("Toast.RentAlreadyPaid"));
				SoundManager.Play("error");
			}
		}
	}
}
