using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		The fees of a license to pick and the amount to apply to each: the page of the pay, refund, waive and
	///		recalculate applets (LicenseFeePayApplet, LicenseFeeRefundApplet, LicenseFeeWaiveApplet, LicenseFeeRecalculateApplet).
	/// </summary>
	public class LicenseFeeSelect : Welririx.UI.Web.Controls.Page
	{
		protected EditBox ebAPNo;
		protected Grid gLicenseFees;
		protected GridColumn gcFeeKey;
		protected GridColumn gcDescription;
		protected GridColumn gcAmount;
		protected GridColumn gcAmountPaid;
		protected GridColumn gcUnpaidAmount;
		protected GridColumn gcApplyAmount;
		protected DropDownBox ddPaymentMethod;
		protected Button btnSave;
		protected Button btnCancel;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ebAPNo.Bind = "LicenseApplication.LicenseNumber";
			this.ebAPNo.Enabled = false;
			this.gcFeeKey.Bind = "FeeKey";
			this.gcDescription.Bind = "Description";
			this.gcAmount.Bind = "Amount";
			this.gcAmountPaid.Bind = "AmountPaid";
			this.gcUnpaidAmount.Bind = "UnpaidAmount";
			this.gcApplyAmount.Bind = "ApplyAmount";
			this.ddPaymentMethod.AddItem(new DropDownItem { Value = "Cash", Text = "Cash" });
			this.ddPaymentMethod.AddItem(new DropDownItem { Value = "Check", Text = "Check" });
			this.ddPaymentMethod.AddItem(new DropDownItem { Value = "Card", Text = "Card" });
			this.ddPaymentMethod.DefaultValue = "Cash";
			this.btnSave.ClickRuleId = "OnSave";
			this.btnCancel.ClickRuleId = "OnCancel";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
