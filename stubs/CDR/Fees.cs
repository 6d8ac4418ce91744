// Stand-in of Welririx CDR (the maker's common CDR product): the fee rules of an application (add a fee
// from the agency's fee codes, pay, confirm, refund, recalculate, waive, reverse, void, move or refund
// an overpayment), its payments and the agency's fee codes. Amounts on the fee ledger (FeeTransaction)
// keep the sign of what is owed: a charge adds, a payment, waiver or credit takes off, a refund or a
// reversal adds back.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR
{
	/// <summary>The fee rules of an application; each saves what it changes and the transactions it records.</summary>
	public partial interface IApplication
	{
		/// <summary>What was paid toward the fees (an overpayment left out).</summary>
		decimal TotalPaidFees { get; }
		/// <summary>Adds a fee of the fee code <paramref name="feeCode"/> (on the endorsement of that key when above 1).</summary>
		Result AddFee(string feeCode, string description, decimal amount, int endorsementKey);
		/// <summary>Pays the fees of the keys in <paramref name="amounts"/> with the amounts given; the payment waits for confirmation unless automatic confirmation is on.</summary>
		Result PayFees(IDictionary amounts, string paymentMethod);
		Result ConfirmPayments(ICollection paymentKeys);
		/// <summary>Gives back what was paid on the fees of the keys in <paramref name="amounts"/>: the fee is credited by as much.</summary>
		Result RefundFees(IDictionary amounts);
		/// <summary>Sets each fee with something due back to its fee code's amount.</summary>
		Result RecalculateFees();
		Result WaiveFees(ICollection feeKeys);
		Result ReversePayment(int paymentKey);
		Result VoidPayment(int paymentKey);
		/// <summary>Moves the overpayment to the unpaid fees of <paramref name="target"/> (what they can take).</summary>
		Result TransferOverpayment(IApplication target);
		Result RefundOverpayment();
	}

	public partial class Application
	{
		const long FeeRuleError = 2290950L;

		public decimal TotalPaidFees { get { return Fees.Cast<Fee>().Sum(f => Math.Min(f.AmountPaid, f.Amount)); } }

		static Result Error(string message) { return new Result(FeeRuleError, ResultSeverity.Error, message); }
		static string Money(decimal amount) { return amount.ToString("0.00", CultureInfo.InvariantCulture); }

		Fee FeeOf(object key)
		{
			return Fees.Cast<Fee>().FirstOrDefault(f => Convert.ToString(f.FeeKey, CultureInfo.InvariantCulture) == Convert.ToString(key, CultureInfo.InvariantCulture));
		}

		FeePayment PaymentOf(int key) { return FeePayments.Cast<FeePayment>().FirstOrDefault(p => p.PaymentKey == key); }

		void Record(Fee fee, string type, string description, decimal amount, int paymentKey)
		{
			FeeTransactions.Add(new FeeTransaction
			{
				FeeKey = fee.FeeKey, TransactionType = type, Description = description, Amount = amount, PaymentKey = paymentKey,
				TransactionDateTime = ServerApplication.GetDateNow(), UserName = Welririx.UI.Web.Shell.CurrentUser.UserName
			});
		}

		/// <summary>Saves the fees, payments and transactions in one transaction.</summary>
		Result SaveFees()
		{
			Result r = BeginTransaction("SaveFees");
			r += Fees.Update();
			r += FeePayments.Update();
			r += FeeTransactions.Update();
			return r + (r.IsSuccess ? CommitTransaction("SaveFees") : RollBackTransaction("SaveFees"));
		}

		/// <summary>The amounts of <paramref name="amounts"/> by fee; an unknown fee or an amount not above zero is an error.</summary>
		Result Amounts(IDictionary amounts, string action, out Fee[] fees)
		{
			fees = new Fee[0];
			if (amounts == null || amounts.Count == 0) return Error("Select the fees to " + action + ".");
			fees = amounts.Keys.Cast<object>().Select(FeeOf).ToArray();
			if (fees.Contains(null)) return Error("The fee is not one of this application's.");
			foreach (Fee f in fees)
				if (Convert.ToDecimal(amounts[f.FeeKey]) <= 0) return Error("The amount to " + action + " on " + f.Description + " must be more than zero.");
			return Result.Success;
		}

		public Result AddFee(string feeCode, string description, decimal amount, int endorsementKey)
		{
			FeeCode code = new FeeCode { Code = feeCode ?? "" };
			if (code.Code.Length == 0 || code.LoadByID().IsNoDataFound) return Error("Select a fee code.");
			if (amount <= 0) return Error("The amount must be more than zero.");
			Fee fee = new Fee { FeeCodeKey = code.FeeCodeKey, Description = string.IsNullOrEmpty(description) ? code.Description : description, Amount = amount, EndorsementKey = endorsementKey > 1 ? endorsementKey : 0 };
			Result r = Fees.Add(fee);
			r += Fees.Update();
			if (!r.IsSuccess) return r;
			Record(fee, "Charge", fee.Description, amount, 0);
			return SaveFees();
		}

		public Result PayFees(IDictionary amounts, string paymentMethod)
		{
			Fee[] fees;
			Result r = Amounts(amounts, "pay", out fees);
			if (!r.IsSuccess) return r;
			TemplateSetup setup = new TemplateSetup { CDRProductFamily = CDRProductFamily };
			bool confirmed = !setup.LoadByKey().IsNoDataFound && setup.IsAutomaticConfirmationOn;
			FeePayment payment = new FeePayment
			{
				ApplicationKey = ApplicationKey, PaymentStatus = confirmed ? PaymentStatus.Paid : PaymentStatus.Awaiting, PaymentMethod = paymentMethod,
				Amount = fees.Sum(f => Convert.ToDecimal(amounts[f.FeeKey])), PaymentDateTime = ServerApplication.GetDateNow(), UserName = Welririx.UI.Web.Shell.CurrentUser.UserName
			};
			r += FeePayments.Add(payment);
			r += FeePayments.Update();
			if (!r.IsSuccess) return r;
			foreach (Fee f in fees)
			{
				decimal paid = Convert.ToDecimal(amounts[f.FeeKey]);
				f.AmountPaid += paid;
				Record(f, "Payment", f.Description + " (" + paymentMethod + ")", -paid, payment.PaymentKey);
			}
			return SaveFees();
		}

		public Result ConfirmPayments(ICollection paymentKeys)
		{
			if (paymentKeys == null || paymentKeys.Count == 0) return Error("Select the payments to confirm.");
			foreach (object key in paymentKeys)
			{
				FeePayment p = PaymentOf(Convert.ToInt32(key, CultureInfo.InvariantCulture));
				if (p == null || p.PaymentStatus != PaymentStatus.Awaiting) return Error("Payment " + key + " is not awaiting confirmation.");
				p.PaymentStatus = PaymentStatus.Paid;
			}
			return SaveFees();
		}

		public Result RefundFees(IDictionary amounts)
		{
			Fee[] fees;
			Result r = Amounts(amounts, "refund", out fees);
			if (!r.IsSuccess) return r;
			foreach (Fee f in fees)
			{
				decimal refund = Convert.ToDecimal(amounts[f.FeeKey]), paid = Math.Min(f.AmountPaid, f.Amount);
				if (refund > paid) return Error("No more than the " + Money(paid) + " paid on " + f.Description + " can be refunded.");
			}
			foreach (Fee f in fees)
			{
				decimal refund = Convert.ToDecimal(amounts[f.FeeKey]);
				f.Amount -= refund;
				f.AmountPaid -= refund;
				Record(f, "Credit", f.Description + " refunded", -refund, 0);
				Record(f, "Refund", f.Description + " refunded", refund, 0);
			}
			return SaveFees();
		}

		public Result RecalculateFees()
		{
			foreach (Fee f in Fees.Cast<Fee>().Where(x => x.UnpaidAmount > 0 && x.FeeCodeKey > 1))
			{
				FeeCode code = new FeeCode { FeeCodeKey = f.FeeCodeKey };
				if (code.LoadByKey().IsNoDataFound || code.Amount == f.Amount) continue;
				Record(f, "Recalculation", f.Description + " set to " + Money(code.Amount), code.Amount - f.Amount, 0);
				f.Amount = code.Amount;
			}
			return SaveFees();
		}

		public Result WaiveFees(ICollection feeKeys)
		{
			if (feeKeys == null || feeKeys.Count == 0) return Error("Select the fees to waive.");
			Fee[] fees = feeKeys.Cast<object>().Select(FeeOf).ToArray();
			if (fees.Contains(null)) return Error("The fee is not one of this application's.");
			Fee paidUp = fees.FirstOrDefault(f => f.UnpaidAmount <= 0);
			if (paidUp != null) return Error(paidUp.Description + " has nothing due.");
			foreach (Fee f in fees)
			{
				Record(f, "Waiver", f.Description + " waived", -f.UnpaidAmount, 0);
				f.Amount = f.AmountPaid;
			}
			return SaveFees();
		}

		public Result ReversePayment(int paymentKey)
		{
			FeePayment p = PaymentOf(paymentKey);
			if (p == null || p.PaymentStatus != PaymentStatus.Paid) return Error("Only a paid payment can be reversed.");
			if (FeeTransactions.Cast<FeeTransaction>().Any(x => x.PaymentKey == paymentKey && x.TransactionType == "Payment" && FeeOf(x.FeeKey).AmountPaid + x.Amount < 0)) return Error("Payment " + paymentKey + " can no longer be reversed: its money was since refunded or moved on.");
			foreach (FeeTransaction t in FeeTransactions.Cast<FeeTransaction>().Where(x => x.PaymentKey == paymentKey && x.TransactionType == "Payment").ToList())
			{
				Fee f = FeeOf(t.FeeKey);
				f.AmountPaid += t.Amount;
				Record(f, "Reversal", "Payment " + paymentKey + " reversed", -t.Amount, paymentKey);
			}
			p.PaymentStatus = PaymentStatus.Reversed;
			return SaveFees();
		}

		/// <summary>Voids a payment awaiting confirmation: it is marked void and its transactions are taken off the ledger.</summary>
		public Result VoidPayment(int paymentKey)
		{
			FeePayment p = PaymentOf(paymentKey);
			if (p == null || p.PaymentStatus != PaymentStatus.Awaiting) return Error("Only a payment awaiting confirmation can be voided.");
			if (FeeTransactions.Cast<FeeTransaction>().Any(x => x.PaymentKey == paymentKey && FeeOf(x.FeeKey).AmountPaid + x.Amount < 0)) return Error("Payment " + paymentKey + " can no longer be voided: its money was since refunded or moved on.");
			foreach (FeeTransaction t in FeeTransactions.Cast<FeeTransaction>().Where(x => x.PaymentKey == paymentKey).ToList())
			{
				FeeOf(t.FeeKey).AmountPaid += t.Amount;
				FeeTransactions.Remove(t);
			}
			p.PaymentStatus = PaymentStatus.Void;
			return SaveFees();
		}

		public Result TransferOverpayment(IApplication target)
		{
			Application to = target as Application;
			if (TotalOverpayments <= 0) return Error("Overpayment balance is $0.00");
			if (to == null || to.ApplicationKey == ApplicationKey) return Error("The overpayment can only go to another application.");
			Fee[] unpaid = to.Fees.Cast<Fee>().Where(f => f.UnpaidAmount > 0).ToArray();
			if (unpaid.Length == 0) return Error("The other application has no unpaid fees.");
			foreach (Fee from in Fees.Cast<Fee>().Where(f => f.AmountPaid > f.Amount))
				foreach (Fee into in unpaid)
				{
					decimal move = Math.Min(from.AmountPaid - from.Amount, into.UnpaidAmount);
					if (move <= 0) continue;
					from.AmountPaid -= move;
					into.AmountPaid += move;
					Record(from, "Transfer", "Overpayment transferred", move, 0);
					to.Record(into, "Transfer", "Overpayment received", -move, 0);
				}
			Result r = SaveFees();
			return r.IsSuccess ? r + to.SaveFees() : r;
		}

		public Result RefundOverpayment()
		{
			if (TotalOverpayments <= 0) return Error("Overpayment balance is $0.00");
			foreach (Fee f in Fees.Cast<Fee>().Where(x => x.AmountPaid > x.Amount))
			{
				Record(f, "Refund", "Overpayment refunded", f.AmountPaid - f.Amount, 0);
				f.AmountPaid = f.Amount;
			}
			return SaveFees();
		}
	}

	public partial class Fee
	{
		/// <summary>The fee code the fee was charged from (its amount is what a recalculation sets).</summary>
		public int FeeCodeKey { get; set; }
		/// <summary>The endorsement the fee is for, if any.</summary>
		public int EndorsementKey { get; set; }
	}

	public partial class FeeTransaction
	{
		/// <summary>The payment the transaction belongs to, if any.</summary>
		public int PaymentKey { get; set; }
	}

	/// <summary>A payment of an application's fees (table FeePayment); its transactions name it.</summary>
	public class FeePayment : Component, IFeePayment
	{
		public int PaymentKey { get; set; } = 1;
		public int ApplicationKey { get; set; }
		public PaymentStatus PaymentStatus { get; set; }
		public string PaymentMethod { get; set; }
		public decimal Amount { get; set; }
		public DateTime PaymentDateTime { get; set; }
		public string UserName { get; set; }
	}

	/// <summary>The payments of an application (rows of FeePayment by ApplicationKey).</summary>
	public class FeePaymentCollection : ComponentCollection<FeePayment>, IFeePaymentCollection
	{
		protected override string ParentColumn { get { return "ApplicationKey"; } }
	}

	/// <summary>A fee code of the agency (table FeeCode): the description and default amount of a fee.</summary>
	public class FeeCode : Component
	{
		public int FeeCodeKey { get; set; } = 1;
		public string Code { get; set; }
		public string Description { get; set; }
		public decimal Amount { get; set; }
		protected override string IDProperty { get { return "Code"; } }
	}

	/// <summary>The agency's fee codes.</summary>
	public class FeeCodeCollection : ComponentCollection<FeeCode>
	{
		/// <summary>Loads every fee code.</summary>
		public override Result Load() { return Load(new DBOperativeCollection()); }
	}
}
