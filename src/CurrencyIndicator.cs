/*
 * Mirrors the cash balance through a ValueAnimator on the child named Amount. The first value is
 * set immediately in Start, and each later balance-change event animates to the new value.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyIndicator : MonoBehaviour
{
    #region Member Variables

    private ValueAnimator _valueAnimator;

    #endregion Member Variables

    #region Standard methods

    private void Start()
    {
        _valueAnimator = transform.FindChild("Amount").GetComponent<ValueAnimator>();

        GameData.Finance.CashBalanceChanged += CurrencyAmountChanged;

        SetAmount(GameData.Finance.CashBalance, false);
    }

    private void OnDestroy()
    {
        GameData.Finance.CashBalanceChanged -= CurrencyAmountChanged;
    }

    #endregion Standard methods

    #region Event handlers

    void CurrencyAmountChanged(object sender, System.EventArgs e)
    {
        SetAmount(GameData.Finance.CashBalance);
    }

    #endregion Event handlers

    #region Private methods

    /// <summary>
    /// animated defaults to true, so the event path animates while Start passes false to avoid
    /// animating in from an old value.
    /// </summary>
    private void SetAmount(float amount, bool animated = true)
    {
        if (animated)
        {
            _valueAnimator.SetValue(amount);
        }
        else
        {
            _valueAnimator.SetValueImmediate(amount);
        }
    }

    #endregion Private methods
}
