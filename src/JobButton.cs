/*
 * Shows the current job's icon and salary on a button, refreshes them on every CurrentJobChanged,
 * and on tap closes the health and food tabs before trying to work a day.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class JobButton: MonoBehaviour {

	public TabPopup HealthPopup;
	public TabPopup FoodPopup;

	public void Awake() {
		GameData.Job.CurrentJobChanged += Job_CurrentJobChanged;
		UpdateState();
	}
	
	private void OnDestroy() {
		GameData.Job.CurrentJobChanged -= Job_CurrentJobChanged;
	}
	
	private void Job_CurrentJobChanged(object sender, EventArgs e) {
		UpdateState();
	}
	
	private void UpdateState() {
		// With no job matching the current id, the icon and salary stay as they were.
		StaticGameData.JobInfo job = StaticGameData.JobInfoList.Where(j => j.Id == GameData.Job.GetCurrent()).FirstOrDefault();
		if (job != null) {
			Image icon = transform.FindChild("Content").FindChild("Image").GetComponent<Image>();
			Text salary = transform.FindChild("Content").FindChild("Text").GetComponent<Text>();
			icon.sprite = Resources.Load<Sprite>(job.IconSource);
			// A salary of 12500 shows as "$12,500" in a culture that groups digits with commas.
			salary.text = string.Format("${0:n0}", job.Salary);
		}
	}

	public void Tapped() {
		if (HealthPopup.State == TabPopup.PopupState.Open) {
			HealthPopup.Close();
		}
		if (FoodPopup.State == TabPopup.PopupState.Open) {
			FoodPopup.Close();
		}
		// Plays "work" when GameLogic.WorkDay() returns true, otherwise "error".
		SoundManager.Play(GameLogic.WorkDay() ? "work" : "error");
	}

}
