/*
 * Links a tab menu button to its TabPopup. Toggle plays a click and toggles the popup, and when
 * that popup opens, every other open TabPopup under the tab menu container is closed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TabMenuNavigation: MonoBehaviour {

	public TabPopup TabPopup;

	private static GameObject _tabMenuContainer;

	private static GameObject TabMenuContainer {
		get {
			if (_tabMenuContainer == null) {
				_tabMenuContainer = GameObject.Find("Canvas/Container/ContentPanel/TabMenuContainer");
			}
			return _tabMenuContainer;
		}
	}
	
	private void Start() {
		TabPopup.StateChanged += TabPopup_StateChanged;
	}
	
	private IEnumerable<TabPopup> GetOpenTabPopups() {
		return TabMenuContainer.GetComponentsInChildren<TabPopup>().Where(t => t.State == TabPopup.PopupState.Open);
	}
	
	private void TabPopup_StateChanged(object sender, EventArgs e) {
		if (TabPopup.State == TabPopup.PopupState.Open) {
			foreach (TabPopup tabPopup in GetOpenTabPopups()) {
				// The skip keeps the popup that just opened from closing itself.
				if (tabPopup != TabPopup) {
					tabPopup.Close();
				}
			}
		}
	}
	
	public void Toggle() {
		SoundManager.Play("click");
		// The click sounds whether the popup opens or closes.
		TabPopup.Toggle();
	}

}
