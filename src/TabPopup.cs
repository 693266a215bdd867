/*
 * Tab panel that opens and closes with a scale, tilt and fade animation and raises StateChanged
 * only when the state actually changes; the navigation components listen to this event to close
 * sibling tabs and update highlights.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TabPopup: MonoBehaviour {

	public enum PopupState { Open, Closed };
	
	private const float _duration = 0.2f;

	public event EventHandler StateChanged;
	
	private PopupState _state = PopupState.Closed;
	private bool _initialized;

	public PopupState State {
		get { return _state; }
	}

	private void MaybeInitializeTransform() {
		if (!_initialized) {
			// The first Open starts from the closed pose: 80% scale, tilted, fully transparent.
			this.transform.localScale = Vector3.one * 0.8f;
			this.transform.localEulerAngles = new Vector3(-10, 20, 0);
			GetComponent<CanvasGroup>().alpha = 0;
			_initialized = true;
		}
	}

	public void Open() {
		if (_state != PopupState.Open) {
			_state = PopupState.Open;
			// A close still animating would deactivate the tab on completion, so it is killed.
			DOTween.Kill(transform);
			MaybeInitializeTransform();
			Transform closeButtonContainer = this.transform.FindChild("CloseButtonContainer");
			if (closeButtonContainer != null) {
				// Hidden while the tutorial runs and rechecked on every Open; a tab with no such
				// child skips this.
				closeButtonContainer.gameObject.SetActive(!TutorialController.IsRunning);
			}
			gameObject.SetActive(true);
			transform.DOScale(1, _duration).SetEase(Ease.OutCubic);
			transform.DOLocalRotate(Vector3.zero, _duration);
			CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
			DOTween.To(() => canvasGroup.alpha, v => canvasGroup.alpha = v, 1, _duration);
			if (StateChanged != null) {
				StateChanged(this, new EventArgs());
			}
		}
	}

	public void Close() {
		if (_state != PopupState.Closed) {
			_state = PopupState.Closed;
			transform.DOLocalRotate(new Vector3(-10, 20, 0), _duration);
			// Deactivation waits for the 0.2 s scale, by which time the 0.1 s fade has finished.
			transform.DOScale(Vector3.one * 0.8f, _duration).OnComplete(() => gameObject.SetActive(false));
			CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
			DOTween.To(() => canvasGroup.alpha, v => canvasGroup.alpha = v, 0, 0.1f);
			if (StateChanged != null) {
				StateChanged(this, new EventArgs());
			}
		}
	}

	/// <summary>
	/// Lets a single button switch the tab either way.
	/// </summary>
	public void Toggle() {
		if (_state == PopupState.Open) {
			Close();
		} else {
			Open();
		}
	}

}
