/*
 * A self-sizing popup message animated with DOTween. Awake starts it transparent and slightly
 * shrunk. SetText fills the label, sizes the panel and picks how long it stays, and Show fades and
 * scales it in, waits, then calls Hide. Hide slides it down while fading, and QuickHide only
 * fades. Either one kills the object's running tweens, raises ToastDestroyed and destroys the
 * object, and _isHiding makes any second hide call return at once.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Toast : MonoBehaviour
{
    public event EventHandler ToastDestroyed;
    public Text TextLabel;
    private const float EnterExitDuration = 0.2f;

    private bool _isHiding;
    private float _screenTime;

    private CanvasGroup _canvasGroup;

    private void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _canvasGroup.alpha = 0f;

        transform.localScale = Vector3.one * 0.9f;
    }

    public void SetText(string text)
    {
        TextLabel.text = text;

        if (text.Contains("\n"))
        {
            TextLabel.alignment = TextAnchor.UpperLeft;
        }

        // Screen time is 0.025 s per character with a 1 s floor, so 40 characters give 1 s and 120
        // give 3 s.
        _screenTime = Math.Max(1f, text.Length * 0.025f);

        var height = LayoutUtility.GetPreferredHeight(TextLabel.GetComponent<RectTransform>());
        var width = LayoutUtility.GetPreferredWidth(TextLabel.GetComponent<RectTransform>());

        var rect = GetComponent<RectTransform>();

        var referenceWidth = GameObject.Find("Canvas").GetComponent<CanvasScaler>().referenceResolution.x;

        // Only text narrower than three quarters of the canvas reference width resizes the panel
        // to fit, and wider text keeps the current width. Height always follows the text, with 60
        // units of padding.
        if (width < referenceWidth * 0.75f)
        {
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width + 60f);
        }

        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height + 60f);
    }

    public void Show()
    {
        var sequence = DOTween.Sequence();
        // Tagging the sequence with the game object lets DOTween.Kill(gameObject) in the hide
        // methods stop it without completing, so its pending call to Hide never fires.
        sequence.SetTarget(gameObject);

        sequence.Append(transform.DOScale(1f, EnterExitDuration));
        sequence.Insert(0f, DOTween.To(() => _canvasGroup.alpha, value => _canvasGroup.alpha = value, 1f, EnterExitDuration));

        sequence.AppendInterval(_screenTime).OnComplete(() => Hide());
    }

    public void Hide()
    {
        if (_isHiding) return;
        _isHiding = true;

        DOTween.Kill(gameObject, false);

        var sequence = DOTween.Sequence();

        sequence.Append(transform.DOMoveY(-5f, EnterExitDuration));
        sequence.Insert(0f, DOTween.To(() => _canvasGroup.alpha, value => _canvasGroup.alpha = value, 0f, EnterExitDuration));

        sequence.OnComplete(() =>
        {
            if (ToastDestroyed != null)
            {
                ToastDestroyed(this, new EventArgs());
            }

            DestroyObject(gameObject);
        });
    }

    public void QuickHide()
    {
        if (_isHiding) return;
        _isHiding = true;

        DOTween.Kill(gameObject, false);

        DOTween.To(() => _canvasGroup.alpha, value => _canvasGroup.alpha = value, 0f, EnterExitDuration).OnComplete(() =>
        {
            if (ToastDestroyed != null)
            {
                ToastDestroyed(this, new EventArgs());
            }

            DestroyObject(gameObject);
        });
    }
}
