/*
 * Runs a tutorial step that waits for the player to earn cash. Show starts an endlessly looping
 * hand bounce, plays a sound, pops in the callout and subscribes to the finance cash-balance
 * event. Once the balance is 50 or more, the handler unsubscribes and calls Next on the parent
 * TutorialController. Hide fades and shrinks hand and callout over 0.2 seconds, and deactivates
 * the object only when the callout's scale tween ends.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MoreWorkTutorialItem : TutorialItem
{
    private const float _deltaMove = 0.2f;
    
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
        
        SoundManager.Play("appear");

        var calloutCanvasGroup = _calloutTransform.GetComponent<CanvasGroup>();
        DOTween.To(() => calloutCanvasGroup.alpha, value => calloutCanvasGroup.alpha = value, 1f, _deltaMove);
        _calloutTransform.DOScale(1f, _deltaMove).SetEase(Ease.OutBack).OnComplete(() => { 
            InvokeItemShown();
        });

        // waiting for target done
        GameData.Finance.CashBalanceChanged += MoreWorkTutorialItem_CashBalanceChanged;
    }

    public override void Hide()
    {
        // hide hand   
        _handTransform.DOScale(0f, _deltaMove);
        // The hand fades through its Image component, so the Hand child needs one; the callout
        // fades through its CanvasGroup instead.
        _handTransform.GetComponent<Image>().DOFade(0, _deltaMove);

        // hide callout    
        var calloutCanvasGroup = _calloutTransform.GetComponent<CanvasGroup>();
        DOTween.To(() => calloutCanvasGroup.alpha, value => calloutCanvasGroup.alpha = value, 0f, _deltaMove);
        _calloutTransform.DOScale(0f, _deltaMove).OnComplete(() => {
            gameObject.SetActive(false); 
            InvokeItemHidden();
        });
    }

    void MoreWorkTutorialItem_CashBalanceChanged(object sender, EventArgs e)
    {
        // Balances below 50 keep the handler subscribed; 50 exactly passes.
        if (GameData.Finance.CashBalance >= 50f)
        {
            GameData.Finance.CashBalanceChanged -= MoreWorkTutorialItem_CashBalanceChanged;
            GetComponentInParent<TutorialController>().Next();
        }
    }
}
