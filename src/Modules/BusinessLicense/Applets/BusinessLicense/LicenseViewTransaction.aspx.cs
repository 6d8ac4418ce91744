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
	///		Summary description for LicenseViewTransaction.
	/// </summary>
	public class LicenseViewTransaction : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Fee transaction page used when the "CDR Billing" server license is not purchased. The
		/// grid binds to the LicenseApplication component that the applet loads by key.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gFeeTransactions;
		protected Welririx.UI.Web.Controls.NavigationBar nbBldgWorkBenchEdit;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;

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
			this.gFeeTransactions.Bind = "LicenseApplication.Application.FeeTransactions";
			this.gFeeTransactions.AddColumn(new GridColumn("gcTransKey", "Key", "FeeTransactionKey"));
			this.gFeeTransactions.AddColumn(new GridColumn("gcTransDate", "Date", "TransactionDateTime"));
			this.gFeeTransactions.AddColumn(new GridColumn("gcTransType", "Type", "TransactionType"));
			this.gFeeTransactions.AddColumn(new GridColumn("gcTransDesc", "Description", "Description"));
			this.gFeeTransactions.AddColumn(new GridColumn("gcTransAmount", "Amount", "Amount"));
			this.gFeeTransactions.AddColumn(new GridColumn("gcTransUser", "By", "UserName"));
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
