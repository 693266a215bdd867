/*
 * Celebrates a new job: when the popup opens it shows the job's icon and localized name, plays
 * particles and a sound, logs the event, and starts a coroutine that hides the popup two seconds
 * later. The coroutine then either ends the game as won, when the job is company_ceo, or may show
 * an interstitial ad, gated by remote config and a minimum interval.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SmartLocalization;
using Heyzap;
using Firebase.RemoteConfig;

public class NewJobPopup: Popup {

	/// <summary>
	/// Set when the popup is created, so the first ad also waits a full interval; it moves only
	/// when an ad is actually shown.
	/// </summary>
	private DateTime _lastShowDateTime = DateTime.UtcNow;

	public override void Awake() {
		base.Awake();
		StateChanged += NewJobPopup_StateChanged;
	}
	
	private void NewJobPopup_StateChanged(object sender, EventArgs e) {
		if (State == Popup.PopupState.Open) {
			ParticleSystem particles = transform.FindChild("CongratsParticles").GetComponent<ParticleSystem>();
			particles.Play();
			Image jobIcon = transform.FindChild("Content/JobPanel/Container/JobIcon").GetComponent<Image>();
			Text jobText = transform.FindChild("Content/JobPanel/Container/JobText").GetComponent<Text>();
			StaticGameData.JobInfo job = StaticGameData.JobInfoList.Where(j => j.Id == GameData.Job.GetCurrent()).FirstOrDefault();
			if (job != null) {
				jobIcon.sprite = Resources.Load<Sprite>(job.IconSource);
				jobText.text = LanguageManager.Instance.GetTextValue("JobItem." + job.Id);
			}
			SoundManager.Play("new_job");
			Analytics.TrackEvent("new_job", GameData.Job.GetCurrent());
			StartCoroutine(DelayedClose());
		}
	}
	
	private IEnumerator DelayedClose() {
		yield return new WaitForSeconds(2.0f);
		GetComponent<Popup>().Hide();
		if (GameData.Job.GetCurrent() == "company_ceo") {
			GameObject.Find("Canvas/Container/Popups/GameOverWonPopup").GetComponent<Popup>().Show();
			Analytics.TrackEvent("game_over", "won");
			// Reports the character's Age as the leaderboard score and ignores the result.
			Social.ReportScore(GameData.Character.Age, "YOUR_LEADERBOARD_ID", success => {});
		} else {
			var showInterstitialsConfigValue = FirebaseRemoteConfig.GetValue("show_interstitials");
			if (showInterstitialsConfigValue.BooleanValue) {
				long showInterstitialsIntervalConfigValue = FirebaseRemoteConfig.GetValue("show_interstitials_interval").LongValue;
				// With an interval of 60 and a last show at 10:00:00, 10:00:45 is too early and
				// 10:01:05 qualifies.
				bool hasIntervalExpired = DateTime.UtcNow > _lastShowDateTime.AddSeconds(showInterstitialsIntervalConfigValue); 
				if (hasIntervalExpired && HZInterstitialAd.IsAvailable()) {
					_lastShowDateTime = DateTime.UtcNow;
					HZInterstitialAd.Show();
				}
			}
		}
	}

}
