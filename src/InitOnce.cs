/*
 * Sets up the shared services once, when the first instance wakes: analytics, banner, interstitial
 * and rewarded ads, remote config, Play Games sign-in and the device language. A coroutine and the
 * banner listener keep the main container raised above the banner.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Heyzap;
using Firebase.RemoteConfig;

public class InitOnce : MonoBehaviour
{
	public GoogleAnalyticsV4 GoogleAnalytics;

	/// <summary>
	/// The flag is static, so instances created later, e.g. after a scene reload, skip Initialize.
	/// </summary>
	public static bool _hasInitialized;

	void Awake()
	{
		if (!_hasInitialized)
		{
			_hasInitialized = true;
			Initialize();
		}
	}

	void Initialize()
	{
		Analytics.InitializeAnalytics(GoogleAnalytics);

		HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);

		HZBannerShowOptions bannerShowOptions = new HZBannerShowOptions();
		bannerShowOptions.Position = "bottom";
		bannerShowOptions.SelectedAdMobSize = HZBannerShowOptions.AdMobSize.Banner;
		HZBannerAd.SetDisplayListener(BannerDisplayListener);
		HZBannerAd.ShowWithOptions(bannerShowOptions);

		HZInterstitialAd.Fetch();

		HZIncentivizedAd.SetDisplayListener(IncentivizedDisplayListener);
		HZIncentivizedAd.Fetch("job");

		// Temporary workaround to prevent game to potentially soft lock when ads takes unnecessary screen space
		StartCoroutine(BannerAreaAdjustmentChecker());

		FirebaseRemoteConfig
			.SetDefaults(new Dictionary<string, object>() {
				{ "show_interstitials", false },
				{ "show_interstitials_interval", 120 },
				{ "show_daily_app", true },
			});

		// Fetched values take effect only after ActivateFetched.
		FirebaseRemoteConfig.FetchAsync().ContinueWith(task =>
		{
			if (task.IsCompleted)
			{
				FirebaseRemoteConfig.ActivateFetched();
			}
		});

		PlayGamesPlatform.InitializeInstance(PlayGamesClientConfiguration.DefaultConfiguration);
		PlayGamesPlatform.Activate();

		ILocalUser user = Social.localUser;
		// The callback ignores success and reports each previously held job's achievement as
		// complete.
		user.Authenticate(success =>
		{
			foreach (StaticGameData.JobInfo jobInfo in StaticGameData.JobInfoList)
			{
				if (!string.IsNullOrEmpty(jobInfo.AchievementId) && GameData.Job.HadJobPreviously(jobInfo.Id))
				{
					Social.ReportProgress(jobInfo.AchievementId, 100, achievementSuccess => { });
				}
			}
		});

		// Get device language
		var languageManager = LanguageManager.Instance;

		// Make sure to dontdestroy the instance managed by this class
		LanguageManager.SetDontDestroyOnLoad();

		// Without a supported device culture, the current language stays.
		SmartCultureInfo systemLanguage = languageManager.GetDeviceCultureIfSupported();
		// Set device language if supported
		if (systemLanguage != null)
		{
			languageManager.ChangeLanguage(systemLanguage);
		}
	}

	void BannerDisplayListener(string state, string tag)
	{
		if (state.Equals("loaded") || state.Equals("error"))
		{
			// AdjustBannerArea may not be called immediately because the banner rectangle is not obtainable in this point
			AdjustBannerArea();
		}
	}

	void IncentivizedDisplayListener(string state, string tag)
	{
		if (state == "incentivized_result_complete")
		{
			// A completed rewarded ad adds a flat 100 cash.
			GameData.Finance.CashBalance += 100;
		}
	}


	/// <summary>
	/// Re-applies the offset every second for as long as the coroutine runs.
	/// </summary>
	IEnumerator BannerAreaAdjustmentChecker()
	{
		while (true)
		{
			yield return new WaitForSeconds(1f);

			AdjustBannerArea();
		}
	}

	void AdjustBannerArea()
	{
		Rect rect;
		float bannerHeight = 0;
		// With no banner dimensions, the height stays 0 and the container's bottom edge goes back
		// to 0.
		if (HZBannerAd.GetCurrentBannerDimensions(out rect))
		{
			bannerHeight = rect.height;
		}

		var container = GameObject.Find("Canvas/Container").GetComponent<RectTransform>();
		Vector2 referenceResolution = GameObject.Find("Canvas").GetComponent<CanvasScaler>().referenceResolution;
		// Converts banner pixels to canvas units, e.g. a reference height of 1920 on a 960-pixel
		// screen gives 2, so a 50-pixel banner raises the bottom by 100.
		float coordinateRate = referenceResolution.y / Screen.height;

		Vector2 containerMinOffset = new Vector2(container.offsetMin.x, bannerHeight * coordinateRate);

		// The offset is written only on a change, so the per-second check leaves an unchanged
		// layout alone.
		if (container.offsetMin != containerMinOffset)
		{
			container.offsetMin = containerMinOffset;
		}
	}
}
