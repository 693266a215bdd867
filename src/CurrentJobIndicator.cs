/*
 * Shows the localized name of the character's current job in this object's Text, on Start and
 * after each current-job-change event.
 */
using SmartLocalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CurrentJobIndicator : MonoBehaviour
{
    #region Standard methods

    private void Start()
    {
        GameData.Job.CurrentJobChanged += Job_CurrentJobChanged;

        UpdateValue();
    }

    private void OnDestroy()
    {
        GameData.Job.CurrentJobChanged -= Job_CurrentJobChanged;
    }

    #endregion Standard methods

    #region Job Changed event handlers

    private void Job_CurrentJobChanged(object sender, System.EventArgs e)
    {
        UpdateValue();
    }

    #endregion Job Changed event handlers

    #region Private methods

    private void UpdateValue()
    {
        // Picks the static job record whose Id equals the current job id.
        var jobInfo = StaticGameData.JobInfoList.Where(job => job.Id == GameData.Job.GetCurrent()).FirstOrDefault();

        // The localization key is "JobItem." followed by that Id.
        GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("JobItem." + jobInfo.Id);
    }

    #endregion Private methods
}
