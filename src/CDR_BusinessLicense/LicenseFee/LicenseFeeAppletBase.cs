using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Linq;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Base of the fee applets of a license (LicenseFee...Applet): opens the license of the key given in a modal
	/// window, lists its fees or payments for the user to pick, and closes with "Close" on cancel or with the
	/// license key after a change. The fee rules are the CDR application's (ILicenseApplication.Application).
	/// </summary>
	public abstract class LicenseFeeAppletBase : ChildVisualApplet
	{
		protected const string m_APPL = "LicenseApplication";
		protected const string FeesGrid = "gLicenseFees";
		protected const string PaymentsGrid = "gPayments";

		/// <summary>The title of the applet's window.</summary>
		protected abstract string WindowTitle { get; }

		protected ILicenseApplication License { get { return (ILicenseApplication)CompList.GetByID(m_APPL); } }

		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			ILicenseApplication license = (ILicenseApplication)NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication");
			if (license != null) CompList.Add(license, m_APPL);
			return result;
		}

		/// <summary>Opens the fees of the license <paramref name="licenseKey"/>.</summary>
		public override Result InitView(object licenseKey)
		{
			ILicenseApplication license = License;
			license.LicenseKey = Convert.ToInt32(licenseKey, CultureInfo.InvariantCulture);
			Result result = license.LoadByKey();
			if (!result.IsSuccess) return result;
			result = OpenModalWindow(PageUrl, 600, 400, WindowTitle);
			return result.IsSuccess ? result + FillPage() : result;
		}

		/// <summary>Fills the page's list once it is open.</summary>
		protected virtual Result FillPage() { return Result.Success; }

		public Result OnCancel() { return CloseModalView(false, "Close"); }

		/// <summary>After a fee rule: its error is shown and the window stays open; else the applet closes with the license key.</summary>
		protected Result Done(Result result)
		{
			if (!result.IsSuccess) return OpenMessageBox(result.Description);
			return CloseModalView(true, License.LicenseKey);
		}

		/// <summary>Lists in gLicenseFees the license's fees that <paramref name="listed"/> takes, each with the amount <paramref name="apply"/> gives it.</summary>
		protected Result ListFees(Func<Fee, bool> listed, Func<Fee, decimal> apply)
		{
			DataTable table = new DataTable();
			foreach (string column in new[] { "FeeKey", "Description", "Amount", "AmountPaid", "UnpaidAmount", "ApplyAmount" }) table.Columns.Add(column);
			foreach (Fee fee in License.Application.Fees.Cast<Fee>().Where(listed))
				table.Rows.Add(fee.FeeKey, fee.Description, fee.Amount, fee.AmountPaid, fee.UnpaidAmount, apply(fee));
			return Fill(FeesGrid, table);
		}

		/// <summary>Lists in gPayments the license's payments of the status <paramref name="status"/>.</summary>
		protected Result ListPayments(PaymentStatus status)
		{
			DataTable table = new DataTable();
			foreach (string column in new[] { "PaymentKey", "PaymentDateTime", "PaymentMethod", "Amount", "PaymentStatus" }) table.Columns.Add(column);
			foreach (FeePayment payment in License.Application.FeePayments.Cast<FeePayment>().Where(p => p.PaymentStatus == status))
				table.Rows.Add(payment.PaymentKey, payment.PaymentDateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), payment.PaymentMethod, payment.Amount, payment.PaymentStatus);
			return Fill(PaymentsGrid, table);
		}

		Result Fill(string gridId, DataTable table)
		{
			Grid grid = (Grid)FindControl(gridId);
			grid.State.ClearData();
			return grid.AddData(table);
		}

		/// <summary>The keys of the rows picked in <paramref name="gridId"/>.</summary>
		protected ArrayList PickedKeys(string gridId)
		{
			GridState grid = (GridState)GetControlValue(gridId);
			return new ArrayList(grid.SelectedRows.Select(r => Convert.ToInt32(r.Key, CultureInfo.InvariantCulture)).ToList());
		}

		/// <summary>The amount typed for each fee picked (fee key, amount); false, with a message, when one is not a number.</summary>
		protected bool PickedAmounts(out Hashtable amounts)
		{
			amounts = new Hashtable();
			GridState grid = (GridState)GetControlValue(FeesGrid);
			foreach (GridState.GridRow row in grid.SelectedRows)
			{
				decimal amount;
				if (!decimal.TryParse(Convert.ToString(row.Cells["ApplyAmount"].Value, CultureInfo.InvariantCulture), NumberStyles.Number, CultureInfo.InvariantCulture, out amount))
				{
					SetValidationMessage(FeesGrid, "The amount of fee " + row.Key + " is not a number.");
					return false;
				}
				amounts[Convert.ToInt32(row.Key, CultureInfo.InvariantCulture)] = amount;
			}
			return true;
		}
	}
}
