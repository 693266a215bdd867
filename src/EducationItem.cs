/*
 * Shows one education entry. SetData fills in its icon, localized name and price, Start sets the
 * checkmark from GameData's unlock flag and subscribes to unlock events, and Tapped buys the entry
 * with cash. During the tutorial, taps are ignored on every entry but reading.
 */
using System;
using DG.Tweening;
using SmartLocalization;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;

public class EducationItem : MonoBehaviour
{
	enum State { Checked, Unchecked, }

	StaticGameData.EducationInfo _educationInfo;
	State _state = State.Unchecked;

	Color _uncheckedColor = new Color(245 / 255f, 245 / 255f, 245 / 255f);
	Color _checkedColor = new Color(183 / 255f, 225 / 255f, 1f);

	void Start()
	{
		var state = GameData.Education.IsUnlocked(_educationInfo.Id) ? State.Checked : State.Unchecked;
		SetState(state);

		GameData.Education.EducationUnlocked += Education_EducationUnlocked;
	}

	void OnDestroy()
	{
		GameData.Education.EducationUnlocked -= Education_EducationUnlocked;
	}

	/// <summary>
	/// The event carries no id, so each entry rereads its own flag.
	/// </summary>
	void Education_EducationUnlocked(object sender, EventArgs e)
	{
		var state = GameData.Education.IsUnlocked(_educationInfo.Id) ? State.Checked : State.Unchecked;
		SetState(state, true);
	}

	public void SetData(StaticGameData.EducationInfo educationInfo)
	{
		_educationInfo = educationInfo;
		
		var contentTransform = transform.FindChild("Content");
		var icon = contentTransform.FindChild("Icon").GetComponent<Image>();
		var displayName = contentTransform.FindChild("DisplayName").GetComponent<LocalizedText>();
		var cost = contentTransform.FindChild("Cost").GetComponent<Text>();

		icon.sprite = Resources.Load<Sprite>(_educationInfo.IconSource);
		displayName.localizedKey = string.Format("EducationItem.{0}", _educationInfo.Id);
		// Unlike bought accommodation, a cost of 0 shows here as $0.
		cost.text = string.Format("${0:n0}", _educationInfo.Cost);
	}

	/// <summary>
	/// This redraws even when the state is unchanged, so each unlock event re-applies the tweens on
	/// every subscribed entry.
	/// </summary>
	void SetState(State state, bool animated = false)
	{
		_state = state;

		var checkmarkTransform = transform.FindChild("Content").FindChild("CheckmarkContainer");
		var content = transform.FindChild("Content").GetComponent<Image>();
		var fill = checkmarkTransform.GetComponent<Image>();
		var checkmark = checkmarkTransform.FindChild("Checkmark").GetComponent<Image>();
		var color = _state == State.Checked ? _checkedColor : _uncheckedColor;
		var scaleX = _state == State.Checked ? 1 : 0;
		var duration = animated ? 0.2f : 0;

		content.DOColor(color, duration);
		fill.DOColor(color, duration);
		checkmark.DOColor(color, duration);
		checkmarkTransform.DOScaleX(scaleX, duration);
	}

	public void Tapped()
	{
		if (TutorialController.IsRunning && _educationInfo.Id != "reading")
		{
			return;
		}

		// The check reads the local state rather than GameData, so a checked entry ignores taps.
		if (_state == State.Unchecked)
		{
			// The check is inclusive: a balance equal to the cost is enough.
			if (GameData.Finance.CashBalance >= _educationInfo.Cost)
			{
				GameData.Finance.CashBalance -= _educationInfo.Cost;
				GameData.Education.Unlock(_educationInfo.Id);

				var message = LanguageManager.Instance.GetTextValue("Toast.UnlockedItem");
				ToastController.ShowToast(string.Format(message, LanguageManager.Instance.GetTextValue("EducationItem." + _educationInfo.Id)));
				Analytics.TrackEvent("education", "unlock", _educationInfo.Id);
				SoundManager.Play("unlock");

				// The tutorial advances only if it is at step 10 at the moment of purchase.
				if (TutorialController.StepNo == 10)
				{
					TutorialController.Instance.Next();
				}
			}
			else
			{
				ToastController.ShowToast(ToastMessages.GetInsufficientCash());
				SoundManager.Play("error");
			}
		}
	}
}
