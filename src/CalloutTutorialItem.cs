/*
 * Pops a callout in and out with DOTween. Start hides it at zero scale and alpha. Show fades and
 * scales it to full size over 0.2 seconds with an overshoot ease. Hide reverses this, then
 * deactivates the object and reports it hidden.
 */
using DG.Tweening;
using UnityEngine;

public class CalloutTutorialItem : TutorialItem
{
    private CanvasGroup _canvasGroup;

    private void Start()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        transform.localScale = Vector3.zero;
        _canvasGroup.alpha = 0;
    }

    public override void Show()
    {
        gameObject.SetActive(true);
        SoundManager.Play("appear");

        DOTween.To(() => _canvasGroup.alpha, value => _canvasGroup.alpha = value, 1f, 0.2f);
        // InvokeItemShown waits only for the scale tween; the fade runs alongside it for the same
        // 0.2 seconds.
        transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            InvokeItemShown();
        });   
    }

    public override void Hide()
    {
        DOTween.To(() => _canvasGroup.alpha, value => _canvasGroup.alpha = value, 0f, 0.2f);
        transform.DOScale(0f, 0.2f).OnComplete(() =>
        {
            gameObject.SetActive(false); 
            InvokeItemHidden();
        });
    }
}
