/*
 * Keeps the deposit and withdrawal items of the finance popup mutually exclusive: opening one
 * cancels the other, and closing the popup cancels both. Awake wires the popup's and both items'
 * state events, then fills the interest heading from a localized format string and the bank
 * interest rate.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class FinancePopup : MonoBehaviour
{
    #region Inspector Variables

    public FinanceItem DepositItem;
    public FinanceItem WithdrawalItem;

    #endregion Inspector Variables

    #region Standard methods

    private void Awake()
    {
        GetComponent<TabPopup>().StateChanged += FinancePopup_StateChanged;
        DepositItem.StateChanged += DepositItem_StateChanged;
        WithdrawalItem.StateChanged += WithdrawalItem_StateChanged;

        Text interestHeadingValue = transform.FindChild("Content").FindChild("InterestHeadingValue").GetComponent<Text>();
        string formatString = LanguageManager.Instance.GetTextValue("Finance.Heading2");
        // The rate is read once in Awake, so the heading does not follow later changes to it.
        interestHeadingValue.text = string.Format(formatString, GameData.Finance.BankInterestRate);
    }

    #endregion Standard methods

    #region State Changed

    private void FinancePopup_StateChanged(object sender, System.EventArgs e)
    {
        // Only the Closed state resets the items; other popup states leave them untouched.
        if (GetComponent<TabPopup>().State == TabPopup.PopupState.Closed)
        {
            WithdrawalItem.CancelTapped();
            DepositItem.CancelTapped();
        }
    }

    private void DepositItem_StateChanged(object sender, System.EventArgs e)
    {
        // Reacting only to Open means the cancel of the other item cannot bounce back and close
        // this one.
        if (DepositItem.State == FinanceItem.ItemState.Open)
        {
            WithdrawalItem.CancelTapped();
        }
    }

    private void WithdrawalItem_StateChanged(object sender, System.EventArgs e)
    {
        if (WithdrawalItem.State == FinanceItem.ItemState.Open)
        {
            DepositItem.CancelTapped();
        }
    }

    #endregion State Changed
}
