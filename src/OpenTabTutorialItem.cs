/*
 * Show activates the object, loops a bobbing hand, fades and scales in a callout, and only after
 * the callout tween finishes raises ItemShown and makes the tab button clickable. Hide disables
 * the tab button, shrinks and fades the hand and callout, and raises ItemHidden once the callout
 * has shrunk. When the popup opens, the handler calls TutorialController.Next, which calls Hide
 * when no show or hide is in progress.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial step that points a hand at a tab and advances once that tab's popup reaches the Open
/// state.
/// </summary>
public class OpenTabTutorialItem : TutorialItem
{
    #region Constants

    private const float _deltaMove = 0.2f;

    #endregion Constants

    #region Inspector Variables

    public float CalloutDelay;

    public TabNavigation Tab;
    public TabPopup Popup;

    #endregion Inspector Variables

    #region Member Variables

    private Transform _handTransform;
    private Transform _calloutTransform;

    #endregion Member Variables

    #region Public methods

    public override void Show()
    {
        gameObject.SetActive(true);

        // The children are found in Show, so Hide needs Show to have run first.
        _handTransform = transform.FindChild("JobHand");
        _calloutTransform = transform.FindChild("Callout");

        // Hand
        Sequence handSequence = DOTween.Sequence();
        // The two one-second legs cancel out, so the hand returns to its start each cycle;
        // SetLoops(-1) repeats the pair forever.
        handSequence.Append(_handTransform.DOBlendableMoveBy(new Vector3(-0.04f, _deltaMove, 0), 1f));
        handSequence.Append(_handTransform.DOBlendableMoveBy(new Vector3(0.04f, -_deltaMove, 0), 1f));
        handSequence.SetLoops(-1);

        // Callout
        _calloutTransform.localScale = Vector3.zero;
        CanvasGroup calloutCanvasGroup = _calloutTransform.GetComponent<CanvasGroup>();
        calloutCanvasGroup.alpha = 0;
        // The fade starts at once while the scale waits CalloutDelay, so the callout becomes
        // visible only once the scale tween begins.
        DOTween.To(() => calloutCanvasGroup.alpha, value => { calloutCanvasGroup.alpha = value; }, 1.0f, _deltaMove);
        _calloutTransform.DOScale(1, _deltaMove)
            .SetEase(Ease.OutBack)
            .SetDelay(CalloutDelay)
            .OnComplete(() =>
            {
                InvokeItemShown();
                // This overrides the controller, which disables every tab button before calling
                // Show, so the tab can be tapped only after the callout has appeared.
                Tab.GetComponent<Button>().interactable = true;
            });

        // Subscribed on every Show; the handler unsubscribes itself only after the popup is
        // Open, so showing this item twice without that would add the handler twice.
        Popup.StateChanged += Popup_StateChanged;
    }

    public override void Hide()
    {
        _handTransform.DOScale(0, _deltaMove);
        _handTransform.GetComponent<Image>().DOFade(0, _deltaMove);

        Tab.GetComponent<Button>().interactable = false;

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

    void Popup_StateChanged(object sender, System.EventArgs e)
    {
        if (Popup.State == TabPopup.PopupState.Open)
        {
            // Unsubscribing before Next stops later state changes of the popup from advancing the
            // tutorial again.
            Popup.StateChanged -= Popup_StateChanged;
            TutorialController.Instance.Next();
        }
    }

    #endregion Event handlers
}
