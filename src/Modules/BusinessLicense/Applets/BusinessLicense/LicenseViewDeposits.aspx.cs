namespace Welririx.CDR.BusinessLicense
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	/// <summary>
	///		Summary description for LicenseViewDeposits.
	/// </summary>
	public class LicenseViewDeposits : Welririx.UI.Web.Controls.Page
	{
 		/// <summary>
 		/// Grid binds to the deposit accounts of the LicenseApplication component that
 		/// LicenseViewDepositsApplet loads before opening this page. HeaderTitle is set both in
 		/// designer code and on Load.
 		/// </summary>
 		protected Grid gDepositAccts;
		protected NavigationBar NBLicenseViewDeposits;

		private void Page_Load(object sender, System.EventArgs e)
		{
			HeaderTitle = "BusinessLicenseApplet";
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
			this.HeaderTitle = "BusinessLicenseApplet";
			this.gDepositAccts.Bind = "LicenseApplication.Application.DepositAccounts";
			this.gDepositAccts.AddColumn(new GridColumn("gcDepositKey", "Key", "DepositAccountKey"));
			this.gDepositAccts.AddColumn(new GridColumn("gcAccountNumber", "Account", "AccountNumber"));
			this.gDepositAccts.AddColumn(new GridColumn("gcDescription", "Description", "Description"));
			this.gDepositAccts.AddColumn(new GridColumn("gcBalance", "Balance", "Balance"));
			this.gDepositAccts.AddColumn(new GridColumn("gcOpened", "Opened", "OpenedDate"));
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
