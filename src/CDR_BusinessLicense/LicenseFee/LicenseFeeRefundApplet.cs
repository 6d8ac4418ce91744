using System;
using System.Collections;
using Welririx.Core;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>Gives back what was paid on the license's fees picked (what was paid on each by default).</summary>
	public class LicenseFeeRefundApplet : LicenseFeeAppletBase
	{
		protected override string PageUrl { get { return PagePath + "/LicenseFeeSelect.aspx"; } }
		protected override string WindowTitle { get { return "Refund Fees"; } }

		protected override Result FillPage()
		{
			ShowControl("ddPaymentMethod", false);
			return ListFees(f => f.AmountPaid > 0, f => Math.Min(f.AmountPaid, f.Amount));
		}

		public Result OnSave()
		{
			Hashtable amounts;
			if (!PickedAmounts(out amounts)) return Result.Success;
			return Done(License.Application.RefundFees(amounts));
		}
	}
}
