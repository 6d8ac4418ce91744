/*
 * Lists the license's Paid payments on the payments page. On save, it reverses each picked payment
 * key through the license application and passes the combined result to Done.
 */
using System;
using System.Collections;
using System.Globalization;
using Welririx.Core;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>Reverses the license's paid payments picked: the fees they paid are due again.</summary>
	public class LicenseFeeReverseApplet : LicenseFeeAppletBase
	{
		protected override string PageUrl { get { return PagePath + "/LicenseFeePayments.aspx"; } }
		protected override string WindowTitle { get { return "Reverse Payment"; } }

		/// <summary>Opens with the payment <paramref name="paymentKey"/> picked.</summary>
		public Result InitView(object licenseKey, object paymentKey)
		{
			Result result = InitView(licenseKey);
			// Selection waits until the base view has opened without error. The key, of any type,
			// is turned into an invariant-culture string for the grid state's Select.
			if (result.IsSuccess) ((Welririx.UI.Web.Controls.GridState)GetControlValue(PaymentsGrid)).Select(Convert.ToString(paymentKey, CultureInfo.InvariantCulture));
			return result;
		}

		protected override Result FillPage() { return ListPayments(PaymentStatus.Paid); }

		public Result OnSave()
		{
			ArrayList keys = PickedKeys(PaymentsGrid);
			// With nothing picked, a message is shown and nothing is reversed or closed.
			if (keys.Count == 0) return OpenMessageBox("Select the payments to reverse.");
			Result result = Result.Success;
			// After one reversal fails, the remaining keys are skipped, and the failed result
			// still reaches Done.
			foreach (int key in keys)
				if (result.IsSuccess) result += License.Application.ReversePayment(key);
			return Done(result);
		}
	}
}
