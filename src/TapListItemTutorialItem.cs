/*
 * A tutorial step that bobs a hand over a list item, pops in an optional callout, and locks
 * vertical scrolling of the list while shown. It raises ItemShown at the end of Show rather than
 * after an animation, so the controller accepts Next at once. Hide kills the hand loop, shrinks
 * and fades the hand and callout, restores scrolling and closes the popup; ItemHidden fires after
 * the callout has shrunk, or right away if there is no callout.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

public class TapListItemTutorialItem : TutorialItem
{
    #region Constants

    private const float _deltaMove = 0.2f;

    #endregion Constants

    #region Inspector Variables

    public ScrollRect ScrollRect;
    public TabPopup Popup;

    #endregion Inspector Variables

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
        _handTransform.localScale = Vector2.zero;
        // The hand grows from zero scale while the bobbing loop starts in parallel.
        _handTransform.DOScale(Vector3.one, _deltaMove);
        _handSequence = DOTween.Sequence();
        _handSequence.Append(_handTransform.DOBlendableMoveBy(new Vector3(-0.04f, _deltaMove, 0), 1f));
        _handSequence.Append(_handTransform.DOBlendableMoveBy(new Vector3(0.04f, -_deltaMove, 0), 1f));
        _handSequence.SetLoops(-1);

        // Callout
        if (_calloutTransform != null)
        {
            _calloutTransform.localScale = Vector3.zero;
            CanvasGroup calloutCanvasGroup = _calloutTransform.GetComponent<CanvasGroup>();
            calloutCanvasGroup.alpha = 0;
            DOTween.To(() => calloutCanvasGroup.alpha, value => { calloutCanvasGroup.alpha = value; }, 1.0f, _deltaMove);
            _calloutTransform.DOScale(1, _deltaMove)
                .SetEase(Ease.OutBack);
        }

        // Locking vertical scrolling keeps the list from moving under the hand while the step is
        // shown; Hide turns it back on.
        ScrollRect.vertical = false;

        InvokeItemShown();
    }

    public override void Hide()
    {
        // Killing the stored sequence ends the endless loop started in Show, so Show must have run
        // first.
        _handSequence.Kill();
        _handTransform.DOScale(0, _deltaMove);
        _handTransform.GetComponent<Image>().DOFade(0, _deltaMove);

        if (_calloutTransform != null)
        {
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
        else
        {
            gameObject.SetActive(false);
            InvokeItemHidden();
        }

        ScrollRect.vertical = true;
        // The popup is closed as soon as hiding starts, not after the hide animation ends.
        Popup.Close();
    }

    #endregion Public methods
}
