using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		A license's overpayment, to transfer to another license (by its number) or to refund
	///		(LicenseFeeTransferOverpaymentApplet, LicenseFeeRefundOverpaymentApplet).
	/// </summary>
	public class LicenseFeeOverpayment : Welririx.UI.Web.Controls.Page
	{
		protected EditBox ebAPNo;
		protected EditBox ebOverPayments;
		protected EditBox ebLicenseNumber;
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
			this.ebOverPayments.Bind = "LicenseApplication.Application.TotalOverpayments";
			this.ebOverPayments.Enabled = false;
			this.btnSave.ClickRuleId = "OnSave";
			this.btnCancel.ClickRuleId = "OnCancel";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
