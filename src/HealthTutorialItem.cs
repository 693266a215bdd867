/*
 * Runs a tutorial step around the health popup. Show pops in a hand with a looping bounce and
 * subscribes to the popup's StateChanged. The first Open locks the health button, moves the hand,
 * plays a sound and pops in the callout. From then on the step waits until the character's health
 * level reaches 50, closes the popup and asks the parent TutorialController for the next step.
 * Hide shrinks callout and hand, then deactivates the object and reports it hidden.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HealthTutorialItem : TutorialItem
{
    private const float _deltaMove = 0.2f;

    public Button HealthButton;
    public TabPopup HealthPopup;

    private Transform _handTransform;
    private Transform _calloutTransform;

    public override void Show()
    {
        gameObject.SetActive(true);

        _handTransform = transform.FindChild("Hand");
        _calloutTransform = transform.FindChild("Callout");

        // create hand bounce
        var handSeq = DOTween.Sequence();
        handSeq.Append(_handTransform.DOBlendableMoveBy(new Vector3(-0.1f, _deltaMove, 0), 1f));
        handSeq.Append(_handTransform.DOBlendableMoveBy(new Vector3(0.1f, -_deltaMove, 0), 1f));
        handSeq.SetLoops(-1);

        // Subscribed before the hand's pop-in starts, so an Open during the 0.2-second intro still
        // brings up the callout.
        HealthPopup.StateChanged += HealthPopup_StateChanged;

        // show hand
        _handTransform.localScale = Vector3.zero;
        var cg = _handTransform.GetComponent<CanvasGroup>();
        cg.alpha = 0;
        DOTween.To(() => cg.alpha, value => cg.alpha = value, 1f, _deltaMove);
        _handTransform.DOScale(1f, _deltaMove).SetEase(Ease.OutBack).OnComplete(() => { 
            InvokeItemShown();
        });
    }

    public override void Hide()
    {
        _calloutTransform.DOScale(0f, _deltaMove);

        // hide hand   
        _handTransform.DOScale(0f, _deltaMove).OnComplete(() => {
            gameObject.SetActive(false); 
            InvokeItemHidden();
        });
    }

    void HealthPopup_StateChanged(object sender, EventArgs e)
    {
        if (HealthPopup.State == TabPopup.PopupState.Open)
        {
            // Removed on the first Open, so reopening the popup later does not replay the callout
            // or add a second health subscription.
            HealthPopup.StateChanged -= HealthPopup_StateChanged;
            
            // Move hand to (-120, -450)
            // show callout
            HealthButton.interactable = false;
            // The anchor move takes 0.4 seconds, twice the pop-in time, while the bounce sequence
            // keeps running on the same transform.
            _handTransform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-120f, -450f), 0.4f);

            SoundManager.Play("appear");

            var calloutCanvasGroup = _calloutTransform.GetComponent<CanvasGroup>();
            DOTween.To(() => calloutCanvasGroup.alpha, value => calloutCanvasGroup.alpha = value, 1f, _deltaMove);
            _calloutTransform.DOScale(1f, _deltaMove).SetEase(Ease.OutBack).OnComplete(() => { 
                InvokeItemShown();
            });

            // waiting for target done
            GameData.Character.HealthLevelChanged += HealthTutorialItem_HealthLevelChanged;
        }
    }

    void HealthTutorialItem_HealthLevelChanged(object sender, EventArgs e)
    {
        // Inclusive threshold: a level of exactly 50 advances the tutorial, while lower levels
        // keep the handler waiting.
        if (GameData.Character.HealthLevel >= 50)
        {
            GameData.Character.HealthLevelChanged -= HealthTutorialItem_HealthLevelChanged;
            // close health popup
            HealthPopup.Close();
            // hide callout and go to next
            GetComponentInParent<TutorialController>().Next();
        }
    }
}
