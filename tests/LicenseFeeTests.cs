/*
 * Exercises a licence's fee actions (pay, confirm, refund, waive, transfer, reverse, void,
 * recalculate and add) by firing events on the viewer applets, then reading amounts from their
 * controls and rows from DataStore.Current. Viewer opens the business licence viewer on its fees
 * tab. Apply drives one fee or payment child: it fires the action, selects grid rows, types
 * amounts and saves. Fee and Transactions turn stored rows into short arrays and strings, so each
 * test compares a whole sequence at once.
 */
using System.Data;
using System.Linq;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.BusinessLicense.Tests
{
	/// <summary>
	/// J27 a license's fees, from the viewers (LicenseFee...Applet), on the licences BL-92000..05 of the data file: BL-92000 two
	/// unpaid fees, BL-92001 one fee and BL-92002 an unpaid one (overpayment), BL-92003 a paid and an awaiting payment,
	/// BL-92004 a paid last payment, BL-92005 a fee charged below its fee code's amount.
	/// </summary>
	public class LicenseFeeTests
	{
		static object Value(string control) { return Shell.Active.GetControlValue(control); }
		/// <summary>
		/// Matches any message containing the text, so a check can ignore the text around it.
		/// </summary>
		static bool Said(string text) { return Shell.Messages.Any(m => m.Contains(text)); }
		/// <summary>
		/// Reads rows through LicenseViewerTests.Row, the same lookup the viewer tests use.
		/// </summary>
		static DataRow Row(string table, int key) { return LicenseViewerTests.Row(table, key); }
		/// <summary>
		/// Returns the pair Amount, AmountPaid; tests concatenate the pairs of several fees and
		/// compare them to doubles such as 30.0.
		/// </summary>
		static object[] Fee(int key) { DataRow f = Row("Fee", key); return new[] { f["Amount"], f["AmountPaid"] }; }
		/// <summary>
		/// Lists "TransactionType Amount" for one application in the store's row order; a payment
		/// shows as a negative amount such as "Payment -100".
		/// </summary>
		static string[] Transactions(int license) { return DataStore.Current.Select("FeeTransaction", null).Where(r => (int)r["ApplicationKey"] == license).Select(r => r["TransactionType"] + " " + r["Amount"]).ToArray(); }

		/// <summary>
		/// The header label holds text such as "Unpaid fees: 75.00", read through ITextControl.
		/// </summary>
		static string Header() { return ((System.Web.UI.ITextControl)Shell.Active.FindControl("labelAppStat3")).Text; }

		static void Viewer(object license)
		{
			Session.Start();
			Session.Open("BusinessLicenseViewerApplet", license);
			// Switches the viewer to its fees tab, where the fee grids and the ebUnpaidFees and
			// ebOverPayments boxes are read.
			Session.Fire("Rule_swpFees", "tpgFees");
		}

		/// <summary>Fires <paramref name="action"/> of the viewer, picks rows of the child's grid, types amounts ("key=amount") and saves.</summary>
		static void Apply(string action, string grid, params string[] picks)
		{
			// A pick "20000=30" selects row 20000 and types 30 into its ApplyAmount; a bare
			// "20000" is selected and keeps the amount the grid already shows.
			Session.Fire(action);
			Session.Grid(grid).Select(picks.Select(p => p.Split('=')[0]).ToArray());
			foreach (string p in picks.Where(p => p.Contains("=")))
				Session.Grid(grid).UserEdit(p.Split('=')[0], new System.Collections.Generic.Dictionary<string, string> { { "ApplyAmount", p.Split('=')[1] } });
			Session.Fire("OnSave");
		}

		[Fact]
		public void J27_PaysConfirmsRefundsAndWaivesTheFeesOfALicense()
		{
			Viewer(20000);
			Apply("OnLicensePayFee", "gLicenseFees", "20000=30", "20001");
			Assert.IsType<BusinessLicenseViewerApplet>(Shell.Active);
			// Unpaid fees read 45 and the one payment shows Awaiting; it turns Paid only after
			// payment 20003 is confirmed through gPayments.
			Assert.Equal("45", Value("ebUnpaidFees"));
			Assert.Equal("Awaiting", Session.Grid("gFeePayments").Rows.Single().Cells["PaymentStatus"].Value.ToString());
			Apply("OnLicenseConfirmPayment", "gPayments", "20003");
			Assert.Equal("Paid", Session.Grid("gFeePayments").Rows.Single().Cells["PaymentStatus"].Value.ToString());
			Apply("OnLicenseRefundFee", "gLicenseFees", "20001=10");
			Apply("OnLicenseWaiveFee", "gLicenseFees", "20000");
			Assert.Equal("0", Value("ebUnpaidFees"));
			// After the refund and the waiver nothing is unpaid; fee 20000 reads amount 30, paid
			// 30, and fee 20001 amount 15, paid 15.
			Assert.Equal(new object[] { 30.0, 30.0, 15.0, 15.0 }, Fee(20000).Concat(Fee(20001)));

			Session.Open("LicenseViewTransactionApplet", 20000);
			// The transaction viewer lists seven entries in this order, ending with the Credit,
			// Refund and Waiver of the later actions.
			Assert.Equal(new[] { "Charge", "Charge", "Payment", "Payment", "Credit", "Refund", "Waiver" },
				Session.Grid("gFeeTransactions").Rows.Select(r => r.Cells["TransactionType"].Value));
		}

		[Fact]
		public void PayingNeedsAFeePickedAndAnAmountAboveZero()
		{
			Viewer(20000);
			Session.Fire("OnLicensePayFee");
			// Saving with no fee selected leaves the pay applet open with a message; OnCancel
			// closes it so the next Apply opens a fresh one.
			Session.Fire("OnSave");
			Assert.True(Said("Select the fees to pay."));
			Session.Fire("OnCancel");
			Apply("OnLicensePayFee", "gLicenseFees", "20000=abc");
			Assert.True(Said("validation gLicenseFees: The amount of fee 20000 is not a number."));
			// Edits the same row to 0 without reopening, since the failed save left the pay applet
			// open.
			Session.Grid("gLicenseFees").UserEdit("20000", new System.Collections.Generic.Dictionary<string, string> { { "ApplyAmount", "0" } });
			Session.Fire("OnSave");
			Assert.True(Said("The amount to pay on License fee must be more than zero."));
			Assert.IsType<LicenseFeePayApplet>(Shell.Active);
			// None of the refused saves wrote a FeePayment row for the licence.
			Assert.DoesNotContain(DataStore.Current.Select("FeePayment", null), r => (int)r["ApplicationKey"] == 20000);
		}

		[Fact]
		public void WithAutomaticConfirmationAPaymentIsPaidAtOnce()
		{
			Viewer(20000);
			// Turns on automatic confirmation by writing the first TemplateSetup row in the store
			// after the viewer is open; the payment is then Paid without the confirm step.
			DataStore.Current.Data.Tables["TemplateSetup"].Rows[0]["IsAutomaticConfirmationOn"] = true;
			Apply("OnLicensePayFee", "gLicenseFees", "20001");
			Assert.Equal("Paid", Session.Grid("gFeePayments").Rows.Single().Cells["PaymentStatus"].Value.ToString());
		}

		[Fact]
		public void AnOverpaymentGoesToAnotherLicensesUnpaidFeesAndTheRestIsRefunded()
		{
			Viewer(20001);
			// The licence starts with no overpayment, so the transfer is refused at once with a
			// zero balance.
			Session.Fire("OnLicenseTransferOverpayment");
			Assert.True(Said("Overpayment balance is $0.00"));
			// Paying 100 on fee 20002, whose amount is 60, leaves 100 - 60 = 40 over.
			Apply("OnLicensePayFee", "gLicenseFees", "20002=100");
			Assert.Equal("40", Value("ebOverPayments"));

			Session.Fire("OnLicenseTransferOverpayment");
			// One transfer child gets three numbers: an unknown one fails validation, the
			// licence's own number is refused, and BL-92002 takes 25 for its fee 20003, leaving 40
			// - 25 = 15.
			foreach (string number in new[] { "BL-99999", "BL-92001", "BL-92002" })
			{
				Session.Set("ebLicenseNumber", number);
				Session.Fire("OnSave");
			}
			Assert.True(Said("validation ebLicenseNumber: No license of this number was found."));
			Assert.True(Said("The overpayment can only go to another application."));
			Assert.Equal("15", Value("ebOverPayments"));
			Assert.Equal(new object[] { 25.0, 25.0 }, Fee(20003));
			// The refund child is saved with its default amount, the remaining 15.
			Session.Fire("OnLicenseRefundOverpayment");
			Session.Fire("OnSave");
			Assert.Equal(new object[] { 60.0, 60.0 }, Fee(20002));
			// This licence records Charge 60, Payment -100, Transfer 25 out and Refund 15, while
			// BL-92002 records Charge 25 and the incoming Transfer -25.
			Assert.Equal(new[] { "Charge 60", "Payment -100", "Transfer 25", "Refund 15" }, Transactions(20001));
			Assert.Equal(new[] { "Charge 25", "Transfer -25" }, Transactions(20002));
		}

		[Fact]
		public void AReversedPaymentIsRecordedAndAVoidedOneTakenOffTheFeesAreDueAgain()
		{
			Viewer(20003);
			// Reversing with no payment picked gives a message and leaves the child open, so the
			// payment is then selected on the same grid and saved.
			Session.Fire("OnLicenseReversePayment");
			Session.Fire("OnSave");
			Assert.True(Said("Select the payments to reverse."));
			Session.Grid("gPayments").Select("20000");
			Session.Fire("OnSave");
			Apply("OnLicenseVoidPayment", "gPayments", "20001");
			// Both payments are taken off, so the charges 50 + 25 = 75 are due again.
			Assert.Equal("75", Value("ebUnpaidFees"));
			Assert.Equal(new object[] { "Reversed", "Void" }, new[] { Row("FeePayment", 20000)["PaymentStatus"], Row("FeePayment", 20001)["PaymentStatus"] });
			// The reversal adds Reversal 50 against Payment -50, while the void of the awaiting
			// payment adds no transaction.
			Assert.Equal(new[] { "Charge 50", "Payment -50", "Charge 25", "Reversal 50" }, Transactions(20003));
		}

		[Fact]
		public void MoneyOfAPaymentSinceMovedOnOrRefundedIsNotTakenBackByAVoidOrAReverse()
		{
			Viewer(801);
			// Pays 115 on fee 801 and moves the overpayment to BL-92000; after that both the void
			// and, once confirmed and partly refunded, the reverse of payment 20003 are refused.
			Apply("OnLicensePayFee", "gLicenseFees", "801=115");
			Session.Fire("OnLicenseTransferOverpayment");
			Session.Set("ebLicenseNumber", "BL-92000");
			Session.Fire("OnSave");
			Apply("OnLicenseVoidPayment", "gPayments", "20003");
			Assert.True(Said("Payment 20003 can no longer be voided: its money was since refunded or moved on."));
			Session.Fire("OnCancel");
			Apply("OnLicenseConfirmPayment", "gPayments", "20003");
			Apply("OnLicenseRefundFee", "gLicenseFees", "801=10");
			Apply("OnLicenseReversePayment", "gPayments", "20003");
			Assert.True(Said("Payment 20003 can no longer be reversed: its money was since refunded or moved on."));
			Assert.Equal(new object[] { 15.0, 15.0, 75.0, 75.0, 25.0, 15.0 }, Fee(801).Concat(Fee(20000)).Concat(Fee(20001)));
		}

		[Fact]
		public void TheApplicationViewerReversesAPaidLastPaymentAndVoidsAnAwaitingOne()
		{
			Session.Start();
			Session.Open("LicApplicationViewerApplet", 20004);
			// Licence 20004's last payment is paid, so voiding is refused; reversing preselects
			// payment 20002 in gPayments and needs OnSave, after which fee 20006 is wholly unpaid.
			Session.Fire("OnVoidLastPayment");
			Assert.True(Said("Only a payment awaiting confirmation can be voided."));
			Session.Fire("OnReverseLastPayment");
			Assert.Equal("20002", Session.Grid("gPayments").SelectedKey.ToString());
			Session.Fire("OnSave");
			Assert.Equal(new object[] { 75.0, 0.0 }, Fee(20006));
			Assert.Equal("Unpaid fees: 75.00", Header());

			Session.Open("LicApplicationViewerApplet", 20003);
			Session.Fire("OnReverseLastPayment");
			Assert.True(Said("Only a paid payment can be reversed."));
			// Voiding acts at once with no OnSave, leaving fee 20005 at 25 unpaid and payment
			// 20001 Void.
			Session.Fire("OnVoidLastPayment");
			Assert.Equal(new object[] { 25.0, 0.0 }, Fee(20005));
			Assert.Equal("Void", Row("FeePayment", 20001)["PaymentStatus"]);
			Assert.Equal("Unpaid fees: 25.00", Header());
		}

		[Fact]
		public void RecalculatingSetsEachUnpaidFeeToItsFeeCodesAmount()
		{
			Viewer(20005);
			// Raises fee code 20001's amount to 30 in the store before recalculating; the grid
			// proposes 75 and 30, and saving writes them as unpaid fees totalling 75 + 30 = 105.
			Row("FeeCode", 20001)["Amount"] = 30.0;
			Session.Fire("OnLicenseRecalculateFee");
			Assert.Equal(new object[] { "75", "30" }, Session.Grid("gLicenseFees").Rows.Select(r => r.Cells["ApplyAmount"].Value.ToString()));
			Session.Fire("OnSave");
			Assert.Equal(new object[] { 75.0, 0.0, 30.0, 0.0 }, Fee(20007).Concat(Fee(20008)));
			Assert.Equal("105", Value("ebUnpaidFees"));
		}

		[Fact]
		public void AFeeIsAddedFromAFeeCodeToALicenseOrAnEndorsement()
		{
			Session.Start();
			Session.Open("LicApplicationViewerApplet", 20000);
			// The empty fee form fails first on the amount, then on the missing fee code, so the
			// checks run in that order.
			Session.Fire("OnFeeAddRow");
			Session.Fire("OnSave");
			Assert.True(Said("validation ebAmount: The amount is not a number."));
			Session.Set("ebAmount", "5");
			Session.Fire("OnSave");
			Assert.True(Said("Select a fee code."));
			Session.Set("ddFeeCode", "INSPECT");
			// OnFeeCodeChange fills the description and the amount from the fee code; an amount
			// typed after it replaces the code's 60.00.
			Session.Fire("OnFeeCodeChange");
			Assert.Equal(new object[] { "Inspection fee", "60.00" }, new[] { Value("ebDescription"), Value("ebAmount") });
			Session.Set("ebAmount", "0");
			Session.Fire("OnSave");
			Assert.True(Said("The amount must be more than zero."));
			Session.Set("ebAmount", "55.50");
			Session.Fire("OnSave");
			Assert.IsType<LicApplicationViewerApplet>(Shell.Active);
			DataRow fee = DataStore.Current.Select("Fee", null).Single(r => (int)r["ApplicationKey"] == 20000 && (string)r["Description"] == "Inspection fee");
			Assert.Equal(new object[] { 55.5, 20002 }, new[] { fee["Amount"], fee["FeeCodeKey"] });
			// The unpaid total rises by the 55.50 added, from 100.00 to 155.50.
			Assert.Equal("Unpaid fees: 155.50", Header());

			Session.Open("EndorsementInformationViewerApplet", 1203);
			Session.Fire("OnFeeAddRow");
			// Opened from an endorsement, the form names it, and the saved fee carries
			// EndorsementKey 1203.
			Assert.Equal("1203 PATIO", Value("ebEndorsement"));
			Session.Set("ddFeeCode", "SIGN");
			Session.Fire("OnFeeCodeChange");
			Session.Fire("OnSave");
			Assert.Equal(1203, DataStore.Current.Select("Fee", null).Single(r => (string)r["Description"] == "Sign fee" && (int)r["ApplicationKey"] == 1203)["EndorsementKey"]);
		}

		[Fact]
		public void StartLicenseAfterSaveOpensThePayScreenForTheNewLicense()
		{
			Session.Start();
			Session.Open("BusinessLicenseApplet");
			Session.Set("ebLicenseType", "GENBUS");
			Session.Fire("OnLicenseTypeChange");
			Session.Set("ebAddress", "100 MAIN");
			// Each tab is validated before the next; only after OnSaveClick does PayFee open the
			// pay applet for the new number BL-00001, and cancelling returns to the licence form.
			Session.Fire("OnValidateTabPage", "tpgApplApplicants");
			Session.Set("ebContact", "Baker");
			Session.Fire("OnValidateTabPage", "tpgApplJobDescription");
			Session.Fire("OnSaveClick");
			Session.Fire("PayFee");
			Assert.IsType<LicenseFeePayApplet>(Shell.Active);
			Assert.Equal("BL-00001", Value("ebAPNo"));
			Session.Fire("OnCancel");
			Assert.IsType<BusinessLicenseApplet>(Shell.Active);
		}
	}
}
