/*
 * Runs a tutorial step around the food popup. Show activates the step, starts an endlessly looping
 * hand bounce, pops the hand in and subscribes to the popup's StateChanged. On the popup's first
 * Open, the food button is locked, the hand slides to a fixed anchor and a callout pops in. The
 * step then watches the character's food level, and at 50 or more it closes the popup and calls
 * Next on the parent TutorialController. Hide kills the bounce and shrinks hand and callout before
 * deactivating the step.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FoodTutorialItem : TutorialItem
{
    /// <summary>
    /// Serves both as the bounce's vertical offset and as the duration, in seconds, of each pop-in
    /// and pop-out tween.
    /// </summary>
    private const float _deltaMove = 0.2f;

    public Button FoodButton;
    public TabPopup FoodPopup;

    private Transform _handTransform;
    private Transform _calloutTransform;
    private Sequence _handSequence;

    public override void Show()
    {
        gameObject.SetActive(true);

        _handTransform = transform.FindChild("Hand");
        _calloutTransform = transform.FindChild("Callout");
        
        // create hand bounce
        _handSequence = DOTween.Sequence();
        // The two halves move by (-0.1, 0.2) and (0.1, -0.2), which cancel, so each 2-second loop
        // brings the hand back to where it started.
        _handSequence.Append(_handTransform.DOBlendableMoveBy(new Vector3(-0.1f, _deltaMove, 0), 1f));
        _handSequence.Append(_handTransform.DOBlendableMoveBy(new Vector3(0.1f, -_deltaMove, 0), 1f));
        // -1 loops forever; the sequence runs until Hide kills it.
        _handSequence.SetLoops(-1);
        
        // show hand
        _handTransform.localScale = Vector3.zero;
        var cg = _handTransform.GetComponent<CanvasGroup>();
        cg.alpha = 0;
        DOTween.To(() => cg.alpha, value => cg.alpha = value, 1f, _deltaMove);
        _handTransform.DOScale(1f, _deltaMove).SetEase(Ease.OutBack).OnComplete(() => { 
            InvokeItemShown();
        });
        
        FoodPopup.StateChanged += FoodPopup_StateChanged;
    }

    public override void Hide()
    {
        _handSequence.Kill();
        _calloutTransform.DOScale(0f, _deltaMove);

        // hide hand   
        _handTransform.DOScale(0f, _deltaMove).OnComplete(() => {
            gameObject.SetActive(false);
            InvokeItemHidden();
        });
    }

    void FoodPopup_StateChanged(object sender, EventArgs e)
    {
        if (FoodPopup.State == TabPopup.PopupState.Open)
        {
            // Unsubscribed on first Open, so later reopening the popup does not replay the
            // callout.
            FoodPopup.StateChanged -= FoodPopup_StateChanged;
            
            // show callout
            FoodButton.interactable = false;
            _handTransform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(300f, -450f), 0.4f);
            
            SoundManager.Play("appear");
            
            var calloutCanvasGroup = _calloutTransform.GetComponent<CanvasGroup>();
            DOTween.To(() => calloutCanvasGroup.alpha, value => calloutCanvasGroup.alpha = value, 1f, _deltaMove);
            _calloutTransform.DOScale(1f, _deltaMove).SetEase(Ease.OutBack).OnComplete(() => { 
                InvokeItemShown();
            });
            
            // waiting for target done
            GameData.Character.FoodLevelChanged += FoodTutorialItem_FoodLevelChanged;
        }
    }

    void FoodTutorialItem_FoodLevelChanged(object sender, EventArgs e)
    {
        // Changes below 50 are ignored and keep the handler subscribed; the first change reaching
        // 50 unsubscribes before closing the popup, so Next runs once.
        if (GameData.Character.FoodLevel >= 50)
        {
            GameData.Character.FoodLevelChanged -= FoodTutorialItem_FoodLevelChanged;
            // close food popup
            FoodPopup.Close();
            // hide callout and go to next
            GetComponentInParent<TutorialController>().Next();
        }
    }
}
