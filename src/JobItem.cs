/*
 * Shows one job with its icon, localized name and salary, and marks it with a checkmark when it is
 * the current job. Each row subscribes to CurrentJobChanged in Start, so selecting one job makes
 * every row re-check itself and animate into or out of the checked look. A tap either sets the
 * current job or, when requirements are missing, builds a localized list of what is lacking for a
 * toast. SetData must run before Start, because Start reads the stored job data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SmartLocalization;
using SmartLocalization.Editor;

public class JobItem : MonoBehaviour
{
    private StaticGameData.JobInfo _jobInfo;

    private State _state = State.Unchecked;
    private Color _uncheckedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f);
    private Color _checkedColor = new Color(0.7176471f, 0.88235295f, 1f);

    enum State { Checked, Unchecked }

    private void Start()
    {
        // Applied without animation, so a row shows its starting state at once instead of tweening
        // in.
        SetState(GameData.Job.GetCurrent() == _jobInfo.Id ? State.Checked : State.Unchecked);
        GameData.Job.CurrentJobChanged += CurrentJobChanged;
    }

    private void OnDestroy()
    {
        // Unsubscribing here keeps the shared job data from calling back into a destroyed row.
        GameData.Job.CurrentJobChanged -= CurrentJobChanged;
    }


    public void SetData(StaticGameData.JobInfo jobInfo)
    {
        _jobInfo = jobInfo;

        var content = transform.FindChild("Content");
        var icon = content.FindChild("Icon").GetComponent<Image>();
        var displayName = content.FindChild("DisplayName").GetComponent<LocalizedText>();
        var salaryText = content.FindChild("Salary").GetComponent<Text>();

        icon.sprite = Resources.Load<Sprite>(_jobInfo.IconSource);
        displayName.localizedKey = string.Format("JobItem.{0}", _jobInfo.Id);
        // The n0 format adds group separators and no decimals, so in an English culture a salary
        // of 12000 shows as $12,000.
        salaryText.text = string.Format("${0:n0}", _jobInfo.Salary);
    }


    private void CurrentJobChanged(object sender, EventArgs e)
    {
        SetState(GameData.Job.GetCurrent() == _jobInfo.Id ? State.Checked : State.Unchecked, true);
    }

    private void SetState(State state, bool animated = false)
    {
        _state = state;

        var checkMarkContainer = transform.FindChild("Content").FindChild("CheckmarkContainer");
        var itemImage = transform.FindChild("Content").GetComponent<Image>();
        var checkMarkContainerImage = checkMarkContainer.GetComponent<Image>();
        var checkMarkImage = checkMarkContainer.FindChild("Checkmark").GetComponent<Image>();
        var color = _state == State.Checked ? _checkedColor : _uncheckedColor;
        // Checked rows show the checkmark container at full width; unchecked rows collapse it to
        // zero on the X axis.
        var containerScale = _state == State.Checked ? 1f : 0f;

        // A zero duration covers the unanimated case, so the same tween calls serve both paths.
        var animationTime = animated ? 0.2f : 0f;
        itemImage.DOColor(color, animationTime);
        checkMarkContainerImage.DOColor(color, animationTime);
        checkMarkImage.DOColor(color, animationTime);
        checkMarkContainer.DOScaleX(containerScale, animationTime);
    }

    public void Tapped() 
    {
        // While the tutorial runs, only the sing job reacts to taps.
        if(TutorialController.IsRunning && _jobInfo.Id != "sing")
            return;
        if(!GameData.Job.AreRequirementsSatisfied(_jobInfo.Id))
        {
            ToastController.ShowToast(ToastMessages.GetUnsatisfiedRequirements(UnsatisfiedRequirements()));
            SoundManager.Play("error");
            // Tutorial step 8 advances on a refused job, and step 12 advances on an accepted one.
            if(TutorialController.StepNo == 8)
                TutorialController.Instance.Next();
        }
        else
        {
            GameData.Job.SetCurrent(_jobInfo.Id);
            SoundManager.Play("click");
            if(TutorialController.StepNo == 12)
                TutorialController.Instance.Next();
        }
    }

    IEnumerable<string> UnsatisfiedRequirements()
    {
        // Each missing education Id becomes "Name (Education)", where the name is looked up under
        // EducationItem. plus the Id of the first matching education entry.
        var educationRequirements = _jobInfo.EducationRequirements.Where(
            requirementId => !GameData.Education.UnlockedList.Contains(requirementId))
            .Select(requirementId =>
                    string.Format("{0} ({1})",
                                  LanguageManager.Instance.GetTextValue("EducationItem." + StaticGameData.EducationInfoList.Where(requirementInfo => requirementInfo.Id == requirementId).First().Id),
                                  LanguageManager.Instance.GetTextValue("Toast.Education")));

        var extraRequirements = new List<string>();
        // Accommodation is a single minimum level rather than a list, so this adds at most one
        // entry.
        if(!GameData.Accomodation.HasLevelOrAbove(_jobInfo.MinimumAccomodationLevel))
        {
            var requiredAccomodation = StaticGameData.AccomodationInfoList.Where(accomodationInfo => accomodationInfo.Level == _jobInfo.MinimumAccomodationLevel).FirstOrDefault();
            extraRequirements.Add(string.Format("{0} ({1})",
                                                LanguageManager.Instance.GetTextValue("AccomodationItem." + requiredAccomodation.Id),
                                                LanguageManager.Instance.GetTextValue("Toast.Accomodation")));
        }
        var transportRequirements = _jobInfo.TransportRequirements.Where(
            requirementId => !GameData.Transport.UnlockedList.Contains(requirementId))
            .Select(requirementId =>
                    string.Format("{0} ({1})",
                                  LanguageManager.Instance.GetTextValue("TransportItem." + StaticGameData.TransportInfoList.Where(requirementInfo => requirementInfo.Id == requirementId).First().Id),
                                  LanguageManager.Instance.GetTextValue("Toast.Transport")));

        // Union drops duplicate strings and keeps the order education, accommodation, transport;
        // the result is evaluated lazily when the toast reads it.
        return educationRequirements.Union(extraRequirements).Union(transportRequirements);
    }
}
