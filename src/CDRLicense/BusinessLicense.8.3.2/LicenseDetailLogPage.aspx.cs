using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Summary description for LicenseDetailLogPage.
	/// </summary>
	public class LicenseDetailLogPage : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.NavigationBar nbLicenseDetailLog;
		protected Welririx.UI.Web.Controls.Grid gDetailsLog;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			HeaderTitle = "BusinessLicenseApplet";
		}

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
			HeaderTitle = "BusinessLicenseApplet";
			this.ebDescription.Bind = "Detail.LicenseDetailType.Description";
			this.ebDescription.Enabled = false;
			this.gDetailsLog.Bind = "DetailLog";
			this.gDetailsLog.AddColumn(new GridColumn("gcLogKey", "Key", "LicenseDetailLogKey"));
			this.gDetailsLog.AddColumn(new GridColumn("gcLogDate", "Changed", "LogDateTime"));
			this.gDetailsLog.AddColumn(new GridColumn("gcField", "Field", "FieldName"));
			this.gDetailsLog.AddColumn(new GridColumn("gcOldValue", "From", "OldValue"));
			this.gDetailsLog.AddColumn(new GridColumn("gcNewValue", "To", "NewValue"));
			this.gDetailsLog.AddColumn(new GridColumn("gcUserName", "By", "UserName"));
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
