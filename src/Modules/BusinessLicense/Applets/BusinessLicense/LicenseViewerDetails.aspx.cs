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
	///		Summary description for LicenseViewerDetails.
	/// </summary>
	public class LicenseViewerDetails : System.Web.UI.UserControl
	{
		/// <summary>
		/// gcKey binds LicenseDetailKey. The Log column zooms to LicenseDetailLogApplet using the
		/// key from gcKey, so gcKey is added first.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gLog;
		protected Welririx.UI.Web.Controls.Grid gridLicenseDetails;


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
			this.gridLicenseDetails.Bind = "LicenseApplication.LicenseDetails";
			this.gcKey.Bind = "LicenseDetailKey";
			this.gridLicenseDetails.AddColumn(this.gcKey);
			this.gridLicenseDetails.AddColumn(new GridColumn("gcDescription", "Detail", "LicenseDetailType.Description"));
			this.gridLicenseDetails.AddColumn(new GridColumn("gcComments", "Comments", "Comments"));
			this.gLog.Text = "Log";
			this.gLog.Zoom = "Welririx.CDR.BusinessLicense.LicenseDetailLogApplet";
			this.gLog.ZoomColumn = "gcKey";
			this.gridLicenseDetails.AddColumn(this.gLog);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
