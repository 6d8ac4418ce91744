/*
 * Opens the overpayment page with the license number box hidden, since a refund names no other
 * license. On save, it passes the application's refund result to Done.
 */
using System;
using Welririx.Core;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>Refunds the license's overpayment.</summary>
	public class LicenseFeeRefundOverpaymentApplet : LicenseFeeAppletBase
	{
		protected override string PageUrl { get { return PagePath + "/LicenseFeeOverpayment.aspx"; } }
		protected override string WindowTitle { get { return "Refund Overpayment"; } }

		protected override Result FillPage() { return ShowControl("ebLicenseNumber", false); }

		public Result OnSave() { return Done(License.Application.RefundOverpayment()); }
	}
}
