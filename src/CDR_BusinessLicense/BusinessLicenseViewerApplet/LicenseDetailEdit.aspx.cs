using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		The details of a license (LicenseDetailApplet).
	/// </summary>
	public class LicenseDetailEdit : Welririx.UI.Web.Controls.Page
	{
		protected EditBox ebAPNo;
		protected Grid gDetails;
		protected GridColumn gcKey;
		protected GridColumn gcDescription;
		protected GridColumn gcComments;
		protected Button btnOpen;
		protected Button btnClose;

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
			this.HeaderTitle = "License Details";
			this.ebAPNo.Bind = "LicenseApplication.LicenseNumber";
			this.ebAPNo.Enabled = false;
			this.gDetails.Bind = "LicenseApplication.LicenseDetails";
			this.gcKey.Bind = "LicenseDetailKey";
			this.gcDescription.Bind = "LicenseDetailType.Description";
			this.gcComments.Bind = "Comments";
			this.btnOpen.ClickRuleId = "OnOpenDetail";
			this.btnClose.ClickRuleId = "OnCloseDetails";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
