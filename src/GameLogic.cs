/*
 * Runs the daily game loop as static helpers. WorkDay and BoostDay change the character's levels,
 * and WorkDay also changes cash and score. Both then go through CalculateLife, which pays bank
 * interest, ticks rentals, and asks for or refuses rent renewal. It also re-checks the job and
 * ages the character by one. A job can only be swapped for one paid no more whose requirements
 * hold. The instance part handles start-up and the NewJob event.
 */
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class GameLogic : MonoBehaviour {
	/// <summary>
	/// Defaults of 0 leave a level as it is, but each call still passes a full day through
	/// CalculateLife.
	/// </summary>
	public static void BoostDay(int food = 0, int health = 0)
	{
		GameData.Character.FoodLevel += food;
		GameData.Character.HealthLevel += health;
		CalculateLife();
	}

	public static bool WorkDay()
	{
		var job = StaticGameData.JobInfoList.Where(jobInfo => jobInfo.Id == GameData.Job.GetCurrent()).FirstOrDefault();

		if (job != null)
		{
			// Exhausted health or food stops the day before any value changes.
			if (GameData.Character.HealthLevel == 0)
			{
				ToastController.ShowToast(LanguageManager.Instance.GetTextValue("Toast.Tired"));
				return false;
			}
			if (GameData.Character.FoodLevel == 0)
			{
				ToastController.ShowToast(LanguageManager.Instance.GetTextValue("Toast.Hungry"));
				return false;
			}

			// Read before the cash write, as an unstored score follows the balances.
			var score = GameData.Character.Score;
			GameData.Finance.CashBalance += job.Salary;
			// Halves round to even, e.g. a salary of 12.5 adds 12 and 13.5 adds 14.
			GameData.Character.Score = score + (int) Math.Round(job.Salary);
			GameData.Character.FoodLevel += job.FoodEffect;
			GameData.Character.HealthLevel += job.HealthEffect;
			
			GameObject.Find("CoinParticles").GetComponent<ParticleSystem>().Play();

			CalculateLife();

			return true;
		}

		// This is reached when the current job id matches no entry. Nothing changes and no toast
		// is shown.
		return false;
	}

	static void CalculateLife()
	{
		GameData.Finance.AccumulateBankInterest();

		// This uses the age before today's increment, e.g. with a period of 30, ages 30 and 60 pay
		// out. A pending sum under 0.5 rounds to 0 and waits.
		if (GameData.Character.Age % GameData.Finance.InterestPayoutPeriod == 0 && Math.Round(GameData.Finance.PendingBankInterest) > 0)
		{
			var message = LanguageManager.Instance.GetTextValue("Toast.ReceivedBankInterest");
			ToastController.ShowToast(string.Format(message, GameData.Finance.PendingBankInterest));

			GameData.Finance.ExecuteBankInterestPayout();
		}

		// The query is lazy and only runs at the Contains call below, so it sees RentStateDict
		// after UpdateDayRental.
		var unlockedRentNames = GameData.Accomodation.RentStateDict
			.Where(idDataPair => idDataPair.Value == 1)
			.Select(idDataPair => idDataPair.Key);

		// Ties on Level go to the later list entry, because OrderBy is stable and Reverse flips
		// it.
		var highestLevelRentAccomodation = StaticGameData.AccomodationInfoList
			.Where(accomodationInfo => GameData.Accomodation.IsUnlocked(accomodationInfo.Id) || GameData.Accomodation.IsRenting(accomodationInfo.Id))
			.OrderBy(accomodationInfo => accomodationInfo.Level).Reverse()
			.First();

		GameData.Accomodation.UpdateDayRental();

		// Check if rent renewal is required
		if (unlockedRentNames.Contains(highestLevelRentAccomodation.Id))
		{
			if (GameData.Finance.CashBalance >= highestLevelRentAccomodation.Cost)
			{
				var rentRenewalPopup = GameObject.Find("Canvas/Container/Popups/RenewRentPopup").GetComponent<RentRenewalPopup>();
				rentRenewalPopup.RentId = highestLevelRentAccomodation.Id;
				rentRenewalPopup.Show();

				// The above rentRenewalPopup will handle renewal/removal and current job updating
			}
			else
			{
				UpdateCurrentJob();

				var message = LanguageManager.Instance.GetTextValue("Toast.CannotRenewRent");
				ToastController.ShowToast(string.Format(message, LanguageManager.Instance.GetTextValue("AccomodationItem." + highestLevelRentAccomodation.Id)));
				SoundManager.Play("error");
			}
		}
		else
		{
			UpdateCurrentJob();
		}

		GameData.Character.Age++;
	}

	public static void UpdateCurrentJob()
	{
		var newJob = GetBestPossibleJob();

		if (newJob.Id != GameData.Job.GetCurrent())
		{
			var message = LanguageManager.Instance.GetTextValue("Toast.JobSwitch");
			ToastController.ShowToast(string.Format(message, LanguageManager.Instance.GetTextValue("JobItem." + newJob.Id)));

			GameData.Job.SetCurrent(GetBestPossibleJob().Id);
		}
	}

	/// <summary>
	/// The candidates are jobs paid at most the current salary, taken from the end of the list
	/// backwards. The first whose requirements hold wins, so the result never pays more than the
	/// current job.
	/// </summary>
	static StaticGameData.JobInfo GetBestPossibleJob()
	{
		var currentJob = StaticGameData.JobInfoList.Where(jobInfo => jobInfo.Id == GameData.Job.GetCurrent()).FirstOrDefault();

		var jobsWithLowerRatesDescending = StaticGameData.JobInfoList
			.Where(jobInfo => jobInfo.Salary <= currentJob.Salary)
			.Reverse();

		foreach (StaticGameData.JobInfo jobInfo in jobsWithLowerRatesDescending)
		{
			if (GameData.Job.AreRequirementsSatisfied(jobInfo.Id))
			{
				return jobInfo;
			}
		}

		// null is an exceptional scenario as long as we have at least one job that has no cover charge or level requirements
		return null;
	}

	/// <summary>
	/// If the best allowed job is company_ceo, the won popup shows and no job is stored. Otherwise,
	/// a run before the tutorial has been shown first resets GameData.
	/// </summary>
	public void Start()
	{
		GameData.Job.NewJob += Job_NewJob;

		var job = GetBestPossibleJob();

		if (job.Id == "company_ceo")
		{
			GameObject.Find("Canvas/Container/Popups/GameOverWonPopup").GetComponent<Popup>().Show();
		}
		else
		{
			if (!TutorialController.HasShownTutorial)
			{
				Reset();
			}

			// Needs to be called after all other classes' Start() method are invoked since we need EducationInfo and AccomodationInfo lists to be available
			GameData.Job.SetCurrent(job.Id);
		}
	}

	public void OnDestroy()
	{
		GameData.Job.NewJob -= Job_NewJob;
	}

	/// <summary>
	/// Reports the job's achievement as complete and closes each active TabPopup under the content
	/// panel, then shows the new-job popup.
	/// </summary>
	void Job_NewJob(object sender, EventArgs e)
	{
		var currentJob = StaticGameData.JobInfoList.Where(job => job.Id == GameData.Job.GetCurrent()).FirstOrDefault();
		if (!string.IsNullOrEmpty(currentJob.AchievementId))
		{
			Social.ReportProgress(currentJob.AchievementId, 100, success => { });
		}

		var tabPopups = GameObject.Find("Canvas/Container/ContentPanel/Popups").GetComponentsInChildren<TabPopup>();
		foreach (TabPopup tabPopup in tabPopups)
		{
			tabPopup.Close();
		}

		GameObject.Find("Canvas/Container/Popups/NewJobPopup").GetComponent<Popup>().Show();
	}

	public void Reset()
	{
		GameData.Reset();
	}

	public void OpenReviewPage()
	{
		Analytics.TrackEvent("click", "review", null);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.bralanex.LifeForPou");
	}
}
