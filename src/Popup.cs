/*
 * Base popup that animates in and out by scale, tilt and fade, and raises StateChanged only when
 * the state actually changes. Each popup hooks a handler in Awake that dims the shared popup
 * container while any popup under it is open, so subclasses overriding Awake must call base.Awake.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Popup: MonoBehaviour {

	public enum PopupState { Open, Closed };

	private const float _duration = 0.2f;
	
	public event EventHandler StateChanged;
	
	private PopupState _state = PopupState.Closed;
	private bool _initialized;
	/// <summary>
	/// Shared by all popups and found lazily; Unity's null check on destroyed objects makes the
	/// getter look it up again if the container is gone.
	/// </summary>
	private static GameObject _popupContainer;
	
	public PopupState State {
		get { return _state; }
	}
	
	private static GameObject PopupContainer {
		get {
			if (_popupContainer == null) {
				_popupContainer = GameObject.Find("Canvas/Container/Popups");
			}
			return _popupContainer;
		}
	}

	public virtual void Awake() {
		StateChanged += Popup_StateChanged;
	}

	private void Popup_StateChanged(object sender, EventArgs e) {
		// The state is set before the event fires, so the popup being shown or hidden is already
		// counted correctly.
		bool openPopup = PopupContainer.GetComponentsInChildren<Popup>().Where(t => t.State == PopupState.Open).Count() > 0;
		Color color = openPopup ? new Color(0.39607844f, 0.70980394f, 0.76862746f, 0.7f) : new Color(0.39607844f, 0.70980394f, 0.76862746f, 0f);
		Image popupContainerImage = PopupContainer.GetComponent<Image>();
		DOTween.To(() => popupContainerImage.color, v => popupContainerImage.color = v, color, _duration);
		// While dimmed, the container image catches raycasts, blocking taps on what lies behind
		// it.
		popupContainerImage.raycastTarget = openPopup;
	}

	private void MaybeInitializeTransform() {
		if (!_initialized) {
			// Puts a never-shown popup in its closed pose so the first Show animates from there.
			transform.localScale = Vector3.one * 0.8f;
			transform.localEulerAngles = new Vector3(-10, 20, 0);
			GetComponent<CanvasGroup>().alpha = 0;
			_initialized = true;
		}
	}
	
	public void Show() {
		if (State != PopupState.Open) {
			_state = PopupState.Open;
			// A close still animating would deactivate the popup on completion, so it is killed.
			DOTween.Kill(transform);
			MaybeInitializeTransform();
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
	
	public void Hide() {
		if (_state != PopupState.Closed) {
			_state = PopupState.Closed;
			transform.DOLocalRotate(new Vector3(-10, 20, 0), _duration);
			// Deactivation waits for the 0.2 s scale, after the 0.1 s fade has already hidden the
			// popup.
			transform.DOScale(Vector3.one * 0.8f, _duration).OnComplete(() => gameObject.SetActive(false));
			CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
			DOTween.To(() => canvasGroup.alpha, v => canvasGroup.alpha = v, 0, 0.1f);
			if (StateChanged != null) {
				StateChanged(this, new EventArgs());
			}
		}
	}

}
