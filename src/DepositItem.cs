/*
 * Moves cash into the bank. The row shows the cash balance and follows its changes, and on confirm
 * it shifts the entered amount from cash to bank.
 */
using System;
using DG.Tweening;
using SmartLocalization.Editor;
using UnityEngine;

public class DepositItem : FinanceItem {
	public override string CtaLabel
	{
		get
		{
			return "Finance.Deposit";
		}
	}

	/// <summary>
	/// This is kept so that OnDestroy removes the same delegate that Start added.
	/// </summary>
	private EventHandler _cashBalanceChanged;
	
	public override void Start()
	{
		base.Start();

		var amount = transform.FindChild("Amount").GetComponent<ValueAnimator>();
		amount.SetValueImmediate(GameData.Finance.CashBalance);

		_cashBalanceChanged = (object sender, EventArgs e) =>
		{
			amount.SetValue(GameData.Finance.CashBalance);
		};
		GameData.Finance.CashBalanceChanged += _cashBalanceChanged;
	}

	private void OnDestroy()
	{
		GameData.Finance.CashBalanceChanged -= _cashBalanceChanged;
	}

	protected override bool ConfirmTapped()
	{
		// The input is clamped to the range 0 to cash, e.g. -50 deposits 0, and 300 with 200 cash
		// deposits 200.
		var depositAmount = Math.Min(Math.Max(InputValue, 0), GameData.Finance.CashBalance);

		GameData.Finance.BankBalance += depositAmount;
		GameData.Finance.CashBalance -= depositAmount;

		Analytics.TrackEvent("finance", "deposit", null);
		SoundManager.Play("finance");

		return true;
	}
}
