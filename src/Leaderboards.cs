/*
 * Opens the Google Play Games leaderboard screen and signs the local user in first when needed; a
 * failed sign-in shows nothing.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class Leaderboards : MonoBehaviour
{
    public void ShowLeaderboard()
    {
        if (!Social.localUser.authenticated)
        {
            // The callback runs once the sign-in attempt finishes, and it opens the leaderboard
            // only when success is true.
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                    ShowLeaderboardUI();
            });
        }
        else
        {
            ShowLeaderboardUI();
        }
    }

    private void ShowLeaderboardUI()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
    }
}
