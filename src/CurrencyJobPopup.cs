/*
 * Each time this popup is enabled, it shows the watch-video panel if an incentivized ad is
 * available and the no-job panel otherwise; tapping the video button shows that ad tagged "job".
 */
using Heyzap;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class CurrencyJobPopup : MonoBehaviour
{
    #region Inspector Variables

    public GameObject NoJobPanel;
    public GameObject WatchVideoPanel;

    #endregion Inspector Variables

    #region Standard methods

    void OnEnable()
    {
        // Checked on every enable, not once, so the panels follow ad availability each time the
        // popup opens.
        bool watchVideoAvailable = HZIncentivizedAd.IsAvailable();

        NoJobPanel.SetActive(!watchVideoAvailable);
        WatchVideoPanel.SetActive(watchVideoAvailable);
    }

    #endregion Standard methods

    #region Watch video

    public void WatchVideoTapped()
    {
        var showOptions = new HZIncentivizedShowOptions();
        showOptions.Tag = "job";

        HZIncentivizedAd.ShowWithOptions(showOptions);
    }

    #endregion Watch video
}
