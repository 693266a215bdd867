/*
 * A tutorial step that loops a hand motion, plays the appear sound and pops in a callout, raising
 * ItemShown once the callout has scaled in. While shown, it listens for health-level changes and
 * asks the parent TutorialController to advance once the level reaches zero. Hide removes that
 * listener, kills the hand loop, shrinks the hand and callout, and raises ItemHidden after the
 * callout has shrunk.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

public class WorkTutorialItem : TutorialItem
{
    #region Constants

    private const float _deltaMove = 0.2f;

    #endregion Constants

    #region Member Variables

    private Transform _handTransform;
    private Transform _calloutTransform;
    private Sequence _handSequence;

    #endregion Member Variables

    #region Public methods

    public override void Show()
    {
        gameObject.SetActive(true);

        _handTransform = transform.FindChild("Hand");
        _calloutTransform = transform.FindChild("Callout");

        // Hand
        _handSequence = DOTween.Sequence();
        // The sideways swing is 0.1 each way; the two legs cancel out, so the hand loops in place.
        _handSequence.Append(_handTransform.DOBlendableMoveBy(new Vector3(-0.1f, _deltaMove, 0), 1f));
        _handSequence.Append(_handTransform.DOBlendableMoveBy(new Vector3(0.1f, -_deltaMove, 0), 1f));
        _handSequence.SetLoops(-1);

        SoundManager.Play("appear");

        // Callout
        CanvasGroup calloutCanvasGroup = _calloutTransform.GetComponent<CanvasGroup>();

        // The alpha tweens to 1 from whatever value it holds, since it is not reset to 0 first.
        DOTween.To(() => calloutCanvasGroup.alpha, value => { calloutCanvasGroup.alpha = value; }, 1.0f, _deltaMove);

        _calloutTransform.localScale = Vector3.zero;
        _calloutTransform.DOScale(1, _deltaMove)
            .SetEase(Ease.OutBack)
            .OnComplete(() =>
            {
                InvokeItemShown();
            });

        // Subscribed in Show and removed in Hide, so only a shown step reacts to health changes.
        GameData.Character.HealthLevelChanged += WorkTutorialItem_HealthLevelChanged;
    }

    public override void Hide()
    {
        _handSequence.Kill();
        _handTransform.DOScale(0, _deltaMove);
        _handTransform.GetComponent<Image>().DOFade(0, _deltaMove);

        GameData.Character.HealthLevelChanged -= WorkTutorialItem_HealthLevelChanged;

        // Callout
        CanvasGroup calloutCanvasGroup = _calloutTransform.GetComponent<CanvasGroup>();
        DOTween.To(() => calloutCanvasGroup.alpha, value => { calloutCanvasGroup.alpha = value; }, 0.0f, _deltaMove);
        _calloutTransform.DOScale(0, _deltaMove)
        .OnComplete(() =>
        {
            gameObject.SetActive(false);
            InvokeItemHidden();
        });
    }

    #endregion Public methods

    #region Event handlers

    void WorkTutorialItem_HealthLevelChanged(object sender, System.EventArgs e)
    {
        if (GameData.Character.HealthLevel == 0)
        {
            // Next acts only when no show or hide is in progress, so a level reaching zero before
            // the callout finishes scaling in is ignored.
            transform.GetComponentInParent<TutorialController>().Next();
        }
    }

    #endregion Event handlers
}
