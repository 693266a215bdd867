/*
 * Base behaviour for a finance row that switches between a collapsed state, which shows a
 * call-to-action button, and an open state, which adds a numeric input panel and a cancel button.
 * Subclasses supply the localization key for the button label and the ConfirmTapped action. The
 * first tap on the button opens the panel. The second tap calls ConfirmTapped and collapses the
 * row only if that returns true. SetState is the one place that applies height, alpha, button text
 * and interactivity, and it raises StateChanged after each change.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using SmartLocalization;

public abstract class FinanceItem : MonoBehaviour
{
    private InputField _inputField;
    private ItemState _state = ItemState.Collapsed;

    public abstract string CtaLabel { get; }

    public ItemState State { get { return _state; } }
    /// <summary>
    /// Starts with an empty handler so it can be raised without a null check; it fires on every
    /// SetState call, including the unanimated one from Start.
    /// </summary>
    public event EventHandler StateChanged = delegate { };
    public int InputValue
    {
        get
        {
            var inputIntValue = 0;
            // Text that is empty, or not a whole number in Int32 range, yields 0, so subclasses
            // get 0 rather than an error.
            if(Int32.TryParse(_inputField.text, out inputIntValue))
            {
                return inputIntValue;
            }
            return 0;
        }
    }

    public virtual void Start()
    {
        // This is the only assignment of _inputField, so Start must run before InputValue is read.
        _inputField = transform.FindChild("InputPanel").FindChild("InputField").GetComponent<InputField>();

        // Set InputPanel state to Collapsed
        SetState(ItemState.Collapsed, false);
    }

    private void SetState(ItemState state, bool animated = true)
    {
        _state = state;

        var inputPanelCanvasGroup = transform.FindChild("InputPanel").GetComponent<CanvasGroup>();
        var cancelCanvasGroup = transform.FindChild("CancelButton").GetComponent<CanvasGroup>();

        var ctaButtonText = transform.FindChild("CtaButton").FindChild("Text").GetComponent<Text>();
        ctaButtonText.text = LanguageManager.Instance.GetTextValue(_state == ItemState.Collapsed ? CtaLabel : "Finance.Confirm");

        var layoutElement = GetComponent<LayoutElement>();
        inputPanelCanvasGroup.interactable = _state == ItemState.Open;
        var cancelAlpha = _state == ItemState.Collapsed ? 0f : 1f;
        // The min height is 200 when collapsed and 300 when open; the input panel shares the
        // cancel button's alpha, so both fade in and out together.
        var heightValue = _state == ItemState.Collapsed ? 200 : 300;
        if (animated)
        {
            DOTween.To(() => layoutElement.minHeight, value => layoutElement.minHeight = value, heightValue, 0.2f);
            DOTween.To(() => inputPanelCanvasGroup.alpha, value => inputPanelCanvasGroup.alpha = value, cancelAlpha, 0.1f);
            DOTween.To(() => cancelCanvasGroup.alpha, value => cancelCanvasGroup.alpha = value, cancelAlpha, 0.2f);
        }
        else
        {
            layoutElement.minHeight = heightValue;
            inputPanelCanvasGroup.alpha = cancelAlpha;
            cancelCanvasGroup.alpha = cancelAlpha;
        }

        StateChanged(this, new EventArgs());
    }

    public virtual void CtaTapped()
    {
        if(State == ItemState.Collapsed)
        {
            SetState(ItemState.Open);

            var inputField = transform.FindChild("InputPanel").FindChild("InputField").GetComponent<InputField>();
            inputField.text = String.Empty;
            EventSystem.current.SetSelectedGameObject(inputField.gameObject);
        }
        else
        {
            var confirmationResult = ConfirmTapped();
            if(!confirmationResult)
                return;
            
            SetState(ItemState.Collapsed);
        }
    }

    public void CancelTapped()
    {
        SetState(ItemState.Collapsed);
    }

    protected abstract bool ConfirmTapped();

    public enum ItemState
    {
        Collapsed,
        Open
    }
}
