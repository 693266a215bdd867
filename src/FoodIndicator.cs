/*
 * Mirrors the character's food level in a bar: Start caches the fill and icon images, subscribes
 * to FoodLevelChanged and draws the current level without animation, later changes tween through
 * SetLevel, and OnDestroy unsubscribes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FoodIndicator: MonoBehaviour {

	private enum IconState { Static, Pumping };

	/// <summary>
	/// Starts as Static, the enum's default, so a low level at startup still switches the icon to
	/// pumping.
	/// </summary>
	private IconState _iconState;
	private Image _progressFill;
	private Image _icon;
	private Sequence _pulsateSequence;

	private readonly Color _healthyColor = new Color(0.5529412f, 0.85882354f, 0.5529412f);
	private readonly Color _unhealthyColor = new Color(1.0f, 0.2784314f, 0.2784314f);

	private void Start() {
		_progressFill = transform.FindChild("Content").FindChild("Fill").GetComponent<Image>();
		_icon = transform.FindChild("Content").FindChild("Icon").GetComponent<Image>();
		GameData.Character.FoodLevelChanged += FoodLevelChanged;
		SetLevel(GameData.Character.FoodLevel, false);
	}

	private void OnDestroy() {
		GameData.Character.FoodLevelChanged -= FoodLevelChanged;
	}

	private void FoodLevelChanged(object sender, EventArgs e) {
		SetLevel(GameData.Character.FoodLevel);
	}

	private void SetLevel(int level, bool animated = true) {
		// Clamped to 0..100 before use, so 150 fills the bar fully (1.0) and 45 fills it to 0.45.
		level = Math.Min(Math.Max(0, level), 100);
		if (animated) {
			DOTween.To(() => _progressFill.fillAmount, value => _progressFill.fillAmount = value, level / 100f, 0.2f);
		} else {
			_progressFill.fillAmount = level / 100f;
		}
		// The colour always tweens, even on the unanimated first draw; 20 is the lowest level
		// still shown as healthy.
		_progressFill.DOColor(level >= 20 ? _healthyColor : _unhealthyColor, 0.2f);
		SetIconState(level >= 20 ? IconState.Static : IconState.Pumping);
	}

	private void SetIconState(IconState state) {
		if (state == _iconState) {
			return;
		}
		_iconState = state;
		
		if (state == IconState.Pumping) {
			_pulsateSequence = DOTween.Sequence();
			_pulsateSequence.Append(_icon.transform.DOPunchScale(Vector3.one * 0.3f, 0.2f));
			_pulsateSequence.Append(_icon.transform.DOScale(Vector3.one, 0.2f));
			_pulsateSequence.SetLoops(-1);
		} else if (_pulsateSequence != null) {
			_pulsateSequence.Kill();
			_pulsateSequence = null;
			// Killing the loop can leave the icon mid-punch, so its scale is eased back to 1.
			_icon.transform.DOScale(1.0f, 0.1f);
		}
	}

}
