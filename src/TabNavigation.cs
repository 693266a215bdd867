/*
 * Links a tab button to its TabPopup under the content panel's popup container. Opening the popup
 * closes the other open ones there, and every open or close recolours the button and dims the
 * container while any tab in it stays open.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TabNavigation: MonoBehaviour {

	public static readonly Color HighlightColor = new Color(1.0f,  0.81960785f, 0.3529412f);

	public TabPopup TabPopup;

	private static GameObject _popupContainer;

	private static GameObject PopupContainer {
		get {
			if (_popupContainer == null) {
				_popupContainer = GameObject.Find("Canvas/Container/ContentPanel/Popups");
			}
			return _popupContainer;
		}
	}

	private void Start() {
		TabPopup.StateChanged += TabPopup_StateChanged;
	}

	private System.Collections.Generic.IEnumerable<TabPopup> GetOpenTabPopups() {
		return PopupContainer.GetComponentsInChildren<TabPopup>().Where(t => t.State == TabPopup.PopupState.Open);
    }

	private void TabPopup_StateChanged(object sender, EventArgs e) {
		if (TabPopup.State == TabPopup.PopupState.Open) {
			foreach (TabPopup tabPopup in GetOpenTabPopups()) {
				if (tabPopup != TabPopup) {
					tabPopup.Close();
				}
			}
		}
		// Highlight follows only this button's own popup, so a tab closed by a sibling turns its
		// button white through its own handler.
		Color color = TabPopup.State == TabPopup.PopupState.Open ? HighlightColor : Color.white;
		GetComponent<Image>().color = color;
		// Counted after the closes: when tab A opens while B is open, B's handler already sees A
		// open and keeps the dimming, then A's handler counts 1.
		bool openPopup = GetOpenTabPopups().Count() > 0;
		Color containerColor = openPopup ? new Color(0.39607844f, 0.70980394f, 0.76862746f, 0.7f) : new Color(0.39607844f, 0.70980394f, 0.76862746f, 0f);
		Image popupContainerImage = PopupContainer.GetComponent<Image>();
		DOTween.To(() => popupContainerImage.color, v => popupContainerImage.color = v, containerColor, 0.2f);
		// While dimmed, the container catches raycasts so taps behind it are blocked.
		popupContainerImage.raycastTarget = openPopup;
	}
	
	public void Toggle() {
		TabPopup.Toggle();
	}

}
