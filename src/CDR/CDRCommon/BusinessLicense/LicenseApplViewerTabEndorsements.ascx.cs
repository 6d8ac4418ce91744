using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		License viewer tab: the license's endorsements.
	/// </summary>
	public class LicenseApplViewerTabEndorsements : System.Web.UI.UserControl
	{
		protected Grid gEndorsements;
		protected GridColumn gcEndorsementKey;
		protected GridColumn gcEndorsementType;
		protected GridColumn gcEndorsementDescription;
		protected GridColumn gcEndorsementStatus;
		protected GridColumn gcEndorsementMilestone;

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
			this.gcEndorsementDescription.Bind = "EndorsementType.Description";
			this.gcEndorsementStatus.Bind = "Status";
			this.gcEndorsementMilestone.Bind = "ProcessState.Code";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
