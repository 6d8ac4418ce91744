/*
 * Lists the license's fees that still have an unpaid amount and hides the payment method, because
 * waiving takes no payment. On save, it waives the fees whose keys were picked in the fees grid.
 */
using System;
using Welririx.Core;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>Waives what is due on the license's fees picked.</summary>
	public class LicenseFeeWaiveApplet : LicenseFeeAppletBase
	{
		protected override string PageUrl { get { return PagePath + "/LicenseFeeSelect.aspx"; } }
		protected override string WindowTitle { get { return "Waive Fees"; } }

		protected override Result FillPage()
		{
			ShowControl("ddPaymentMethod", false);
			return ListFees(f => f.UnpaidAmount > 0, f => f.UnpaidAmount);
		}

		public Result OnSave() { return Done(License.Application.WaiveFees(PickedKeys(FeesGrid))); }
	}
}
