/*
 * Shows one transport option with its cost, and a checkmark once it is unlocked. A tap on a locked
 * row checks education requirements, then cash, and only then deducts the cost, unlocks the
 * transport, shows a toast and logs an analytics event. Every row listens to TransportUnlocked and
 * re-checks its own Id, so a row changes its look only when its own transport is unlocked. SetData
 * must be called before Start, since Start reads the stored data.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections.Generic;
using SmartLocalization;
using System.Linq;
using SmartLocalization.Editor;

public class TransportItem : MonoBehaviour
{
    private StaticGameData.TransportInfo _transportInfo;

    private State _state = State.Unchecked;
    private Color _uncheckedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f);
    private Color _checkedColor = new Color(0.7176471f, 0.88235295f, 1f);

    enum State { Checked, Unchecked }

    private void Start()
    {
        // The starting state is applied without animation; later changes from the event are
        // animated.
        SetState(GameData.Transport.IsUnlocked(_transportInfo.Id) ? State.Checked : State.Unchecked);
        GameData.Transport.TransportUnlocked += Transport_TransportUnlocked;
    }

    private void OnDestroy()
    {
        // Removing the handler stops the shared transport data from calling into a destroyed row.
        GameData.Transport.TransportUnlocked -= Transport_TransportUnlocked;
    }

    private void Transport_TransportUnlocked(object sender, EventArgs e)
    {
        SetState(GameData.Transport.IsUnlocked(_transportInfo.Id) ? State.Checked : State.Unchecked, true);
    }

    public void SetData(StaticGameData.TransportInfo transportInfo)
    {
        _transportInfo = transportInfo;

        var content = transform.FindChild("Content");
        var icon = content.FindChild("Icon").GetComponent<Image>();
        var displayName = content.FindChild("DisplayName").GetComponent<LocalizedText>();
        var cost = content.FindChild("Cost").GetComponent<Text>();

        icon.sprite = Resources.Load<Sprite>(_transportInfo.IconSource);
        displayName.localizedKey = string.Format("TransportItem.{0}", _transportInfo.Id);
        // The n0 format prints the cost with group separators and no decimals.
        cost.text = string.Format("${0:n0}", _transportInfo.Cost);
    }

    private void SetState(State state, bool animated = false)
    {
        _state = state;

        var checkMarkContainer = transform.FindChild("Content").FindChild("CheckmarkContainer");
        var itemImage = transform.FindChild("Content").GetComponent<Image>();
        var checkMarkContainerImage = checkMarkContainer.GetComponent<Image>();
        var checkMarkImage = checkMarkContainer.FindChild("Checkmark").GetComponent<Image>();
        var color = _state == State.Checked ? _checkedColor : _uncheckedColor;
        // Checked rows show the checkmark container at full width; unchecked rows shrink it to
        // zero width.
        var containerScale = _state == State.Checked ? 1f : 0f;

        var animationTime = animated ? 0.2f : 0f;
        itemImage.DOColor(color, animationTime);
        checkMarkContainerImage.DOColor(color, animationTime);
        checkMarkImage.DOColor(color, animationTime);
        checkMarkContainer.DOScaleX(containerScale, animationTime);
    }

    public void Tapped() 
    {
        // Taps on a row that is already unlocked do nothing, so each transport can be bought only
        // once here.
        if (_state == State.Unchecked)
        {
            // Requirements are checked before cash, so a player missing both sees only the
            // requirements toast.
            if (!RequirementsSatisfied())
            {
                ToastController.ShowToast(ToastMessages.GetUnsatisfiedRequirements(UnsatisfiedRequirements()));
                SoundManager.Play("error");
            }
            else if (GameData.Finance.CashBalance < _transportInfo.Cost)
            {
                ToastController.ShowToast(ToastMessages.GetInsufficientCash());
                SoundManager.Play("error");
            }
            else
            {
                GameData.Finance.CashBalance -= _transportInfo.Cost;
                GameData.Transport.Unlock(_transportInfo.Id);

                // The localized UnlockedItem text serves as a format string, and the transport's
                // localized name fills its {0} placeholder.
                var toast = LanguageManager.Instance.GetTextValue("Toast.UnlockedItem");
                ToastController.ShowToast(string.Format(toast, LanguageManager.Instance.GetTextValue("TransportItem." + _transportInfo.Id)));
                Analytics.TrackEvent("transport", "unlock", _transportInfo.Id);
                SoundManager.Play("unlock");
            }
        }
    }

    public bool RequirementsSatisfied()
    {        
        // All returns true for an empty list, so a transport with no education requirements
        // passes; unlike jobs, only education is checked.
        var educationRequirementsSatisfied = _transportInfo.EducationRequirements.All(
            requirementId => GameData.Education.UnlockedList.Contains(requirementId));
        return educationRequirementsSatisfied;
    }

    IEnumerable<string> UnsatisfiedRequirements()
    {
        // Each missing education Id becomes "Name (Education)"; the sequence is lazy and is built
        // again each time it is enumerated.
        var educationRequirements = _transportInfo.EducationRequirements.Where(
            requirementId => !GameData.Education.UnlockedList.Contains(requirementId))
            .Select(requirementId =>
                    string.Format("{0} ({1})",
                                  LanguageManager.Instance.GetTextValue("EducationItem." + StaticGameData.EducationInfoList.Where(requirementInfo => requirementInfo.Id == requirementId).First().Id),
                                  LanguageManager.Instance.GetTextValue("Toast.Education")));
        return educationRequirements;
    }
}
