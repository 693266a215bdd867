/*
 * A finance row that moves money from the bank balance into cash. It shows the bank balance
 * through an animated value display that follows BankBalanceChanged.
 */
using System;
using UnityEngine;
using DG.Tweening;
using SmartLocalization;

public class WithdrawalItem : FinanceItem
{
    public override string CtaLabel { get { return "Finance.Withdraw"; } }

    private EventHandler _bankBalanceChanged;

    public override void Start()
    {
        // The base Start must run first, because it finds the input field that InputValue reads.
        base.Start();

        // Set up bank balance
        var bankBalanceValueAnimator = transform.FindChild("Amount").GetComponent<ValueAnimator>();
        // The first value is set without animation; later balance changes animate through
        // SetValue.
        bankBalanceValueAnimator.SetValueImmediate(GameData.Finance.BankBalance);
        // Kept so that OnDestroy can unsubscribe it.
        _bankBalanceChanged = (object sender, EventArgs e) => bankBalanceValueAnimator.SetValue(GameData.Finance.BankBalance);
        GameData.Finance.BankBalanceChanged += _bankBalanceChanged;
    }

    private void OnDestroy()
    {
        GameData.Finance.BankBalanceChanged -= _bankBalanceChanged;
    }

    protected override bool ConfirmTapped()
    {
        // The amount is clamped to between 0 and the bank balance: typing 500 with 300 in the bank
        // withdraws 300, and typing -20 withdraws 0.
        var withdrawalAmount = Math.Min(Math.Max(InputValue, 0), GameData.Finance.BankBalance);
        GameData.Finance.CashBalance += withdrawalAmount;
        GameData.Finance.BankBalance -= withdrawalAmount;
        Analytics.TrackEvent("finance", "withdraw");
        SoundManager.Play("finance");

        // Returning true makes the base class collapse the row after every confirm, even when 0
        // was withdrawn.
        return true;
    }
}
