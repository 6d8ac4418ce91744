using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		The payments of a license to pick: the page of the confirm, reverse and void applets
	///		(LicenseFeeConfirmApplet, LicenseFeeReverseApplet, LicenseFeeVoidApplet).
	/// </summary>
	public class LicenseFeePayments : Welririx.UI.Web.Controls.Page
	{
		protected EditBox ebAPNo;
		protected Grid gPayments;
		protected GridColumn gcPaymentKey;
		protected GridColumn gcPaymentDateTime;
		protected GridColumn gcPaymentMethod;
		protected GridColumn gcAmount;
		protected GridColumn gcPaymentStatus;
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
			this.gcPaymentKey.Bind = "PaymentKey";
			this.gcPaymentDateTime.Bind = "PaymentDateTime";
			this.gcPaymentMethod.Bind = "PaymentMethod";
			this.gcAmount.Bind = "Amount";
			this.gcPaymentStatus.Bind = "PaymentStatus";
			this.btnSave.ClickRuleId = "OnSave";
			this.btnCancel.ClickRuleId = "OnCancel";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
