/*
 * Static wrapper around a Google Analytics tracker. InitializeAnalytics keeps only the first
 * tracker passed in and starts its session, and later calls are ignored. Screen and event tracking
 * send only on Android and do nothing before initialization. TrackQuit ends the session.
 */
using UnityEngine;

public class Analytics
{
    static GoogleAnalyticsV4 GoogleAnalytics;

	public Analytics ()
	{
	}

    public static void InitializeAnalytics(GoogleAnalyticsV4 googleAnalytics)
    {
        if (GoogleAnalytics == null)
        {
            GoogleAnalytics = googleAnalytics;
            GoogleAnalytics.StartSession();
        }
    }

    public static void TrackSceneChange()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (GoogleAnalytics == null) return;

            // The active scene's name is logged as the screen, then pending hits are dispatched at
            // once.
            GoogleAnalytics.LogScreen(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            GoogleAnalytics.DispatchHits();
        }
    }

    public static void TrackEvent(string category, string action, string label = null, long? value = null)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (GoogleAnalytics == null) return;

            var eventHitBuilder = new EventHitBuilder()
                .SetEventCategory(category)
                .SetEventAction(action);

            // Label and value are optional, and only the ones given are set on the hit.
            if (label != null) eventHitBuilder.SetEventLabel(label);
            if (value != null) eventHitBuilder.SetEventValue(value.Value);

            GoogleAnalytics.LogEvent(eventHitBuilder);
        }
    }

    public static void TrackQuit()
    {
        GoogleAnalytics.StopSession();
    }
}
