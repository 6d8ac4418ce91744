using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Adds a fee to a license or one of its endorsements (LicenseFeeCreateApplet).
	/// </summary>
	public class LicenseFeeCreate : Welririx.UI.Web.Controls.Page
	{
		protected EditBox ebAPNo;
		protected EditBox ebEndorsement;
		protected DropDownBox ddFeeCode;
		protected EditBox ebDescription;
		protected EditBox ebAmount;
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
			this.HeaderTitle = "Add Fee";
			this.ebAPNo.Bind = "LicenseApplication.LicenseNumber";
			this.ebAPNo.Enabled = false;
			this.ebEndorsement.Enabled = false;
			this.btnSave.ClickRuleId = "OnSave";
			this.btnCancel.ClickRuleId = "OnCancel";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
