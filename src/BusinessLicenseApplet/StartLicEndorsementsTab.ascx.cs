using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Endorsements tab of the Start License page: the endorsements of the application.
	/// </summary>
	public class StartLicEndorsementsTab : System.Web.UI.UserControl
	{
		protected Grid gEndorsements;
		protected GridColumn gcEndorsementKey;
		protected GridColumn gcEndorsementType;
		protected GridColumn gcStatus;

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
			this.gEndorsements.Bind = "LicenseApplication.Endorsements";
			this.gcEndorsementKey.Bind = "EndorsementKey";
			this.gcEndorsementType.Bind = "EndorsementType.Code";
			this.gcStatus.Bind = "Status";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
