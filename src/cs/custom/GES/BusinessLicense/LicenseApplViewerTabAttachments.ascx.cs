using System;
using System.ComponentModel;
using System.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using Welririx.Core;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Attachments tab of the license application viewer.
	/// </summary>
	public class LicenseApplViewerTabAttachments : System.Web.UI.UserControl
	{
		/// <summary>
		/// After InitializeComponent only AttachmentsCtl1 stays in Controls. The other controls
		/// declared here are detached from the tree and do not render on this tab.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected NavigationBar NavigationBar1;
		protected UserControlContainer uccAddress;
		protected EditBox ebLocation;
		protected Grid gReviews;
		protected Grid gInspections;
		protected GridColumn gcApplicantCapacity;
		protected GridColumn gcApplicantCapacityType;
		protected GridColumn gcApplicantCoName;
		protected GridColumn gcPrimaryApplicant;
		protected GridColumn gcApplicantEffective;
		protected GridColumn gcApplicantExpire;
		protected GridColumn gcApplicantComments;
		protected Grid gEmployees;
		protected Grid gEventLog;
		protected GridColumn gcLicenseLogKey;
		protected GridColumn gcLogInspection;
		protected Grid gApplicants;
		protected GroupBox gbProperty;
		protected GroupBox gbStatus;
		protected GroupBox gbReviews;
		protected GroupBox gbInspections;
		protected GroupBox gbEmployee;
		protected GroupBox gbLog;
		protected GroupBox gbApplicants ;
		protected Grid gStatus;
		protected NavigationBar nbTradeApplViewer;
		protected GroupBox gbConditions;
		protected AttachmentsCtl AttachmentsCtl1;
		protected Grid gConditions;
		protected UserControlContainer uccConditionGrid;
		protected System.Web.UI.WebControls.Label Label1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

		#region Web Form Designer generated code

		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the extra controls are removed and the
		/// Load handler is attached before Init is raised. The removal loop walks a copy of
		/// Controls, because the collection cannot change while it is enumerated.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			// The tab shows its own records: the other records are in the other tabs' user controls.
			System.Collections.Generic.List<System.Web.UI.Control> shown = new System.Collections.Generic.List<System.Web.UI.Control> { this.AttachmentsCtl1 };
			foreach (System.Web.UI.Control c in new System.Collections.ArrayList(this.Controls))
				if (!shown.Contains(c))
					this.Controls.Remove(c);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void ebOccupancyType_TextChanged(object sender, System.EventArgs e)
		{

		}

		private void ebPriority_TextChanged(object sender, System.EventArgs e)
		{
		}

		private void EditBox2_TextChanged(object sender, System.EventArgs e)
		{
		}

		private void ebLicenseType_TextChanged(object sender, System.EventArgs e)
		{
			
		}


	}
}
