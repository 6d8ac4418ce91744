using System;
using Welririx.Core;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>Sets each of the license's unpaid fees back to its fee code's amount (listed with the amount it gets).</summary>
	public class LicenseFeeRecalculateApplet : LicenseFeeAppletBase
	{
		protected override string PageUrl { get { return PagePath + "/LicenseFeeSelect.aspx"; } }
		protected override string WindowTitle { get { return "Recalculate Fees"; } }

		protected override Result FillPage()
		{
			ShowControl("ddPaymentMethod", false);
			return ListFees(f => f.UnpaidAmount > 0, CodeAmount);
		}

		/// <summary>The amount of the fee's fee code (the fee's own when it has none).</summary>
		decimal CodeAmount(Fee fee)
		{
			FeeCode code = (FeeCode)NewComponent("Welririx.CDR.FeeCode");
			code.FeeCodeKey = fee.FeeCodeKey;
			return fee.FeeCodeKey > 1 && !code.LoadByKey().IsNoDataFound ? code.Amount : fee.Amount;
		}

		public Result OnSave() { return Done(License.Application.RecalculateFees()); }
	}
}
