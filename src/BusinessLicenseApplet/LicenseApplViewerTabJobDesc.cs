/*
 * A user control for one tab of a license application view that binds seven controls to paths
 * under LicenseApplication and drops every other top-level child. During OnInit,
 * InitializeComponent sets the Bind strings first. It then walks an ArrayList copy of Controls,
 * removing each child that is not in its shown list. Last, it attaches the empty Page_Load to
 * Load.
 */
namespace Welririx.CDR.BusinessLicense
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Welririx.Presentation;
	using Welririx.Presentation.WebForms;
	using Welririx.PersistentObjects;
	using Welririx.Common;
	using Welririx.Core;
	using Welririx.Security;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Utils;
	using Query = Welririx.QueryEvaluator;
	using CodeTable = Welririx.Common.Information.CodeTableInformation;
	using Employee = Welririx.Person.Staff.Employee;

	public class LicenseApplViewerTabJobDesc : System.Web.UI.UserControl
	{
		/// <summary>
		/// Most fields from here on name controls that InitializeComponent takes out of Controls.
		/// The field still holds its reference, so code can read or set it, but the removed control
		/// is out of the tree and does not render.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.UserControlContainer uccAddress;
		protected Welririx.UI.Web.Controls.EditBox ebLocation;
		protected Welririx.UI.Web.Controls.Grid gReviews;
		protected Welririx.UI.Web.Controls.Grid gInspections;
		protected Welririx.UI.Web.Controls.EditBox ebProcessStatus;
		protected Welririx.UI.Web.Controls.EditBox ebState;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantCapacity;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantCapacityType;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantCoName;
		protected Welririx.UI.Web.Controls.GridColumn gcPrimaryApplicant;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantEffective;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantExpire;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantComments;
		protected Welririx.UI.Web.Controls.Grid gEmployees;
		protected Welririx.UI.Web.Controls.Grid gEventLog;
		protected Welririx.UI.Web.Controls.EditBox ebAPExpires;
		protected Welririx.UI.Web.Controls.GridColumn gcLicenseLogKey;
		protected Welririx.UI.Web.Controls.GridColumn gcLogInspection;
		protected Welririx.UI.Web.Controls.Grid gApplicants;
		/// <summary>
		/// Pruning checks only direct children of this control, and List.Contains compares them by
		/// reference. So a control nested inside a kept group box such as gbProperty stays even if
		/// unlisted, and a listed control inside an unlisted container is removed with it.
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupBox gbProperty;
		protected Welririx.UI.Web.Controls.GroupBox gbStatus;
		protected Welririx.UI.Web.Controls.GroupBox gbReviews;
		protected Welririx.UI.Web.Controls.GroupBox gbInspections;
		protected Welririx.UI.Web.Controls.GroupBox gbEmployee;
		protected Welririx.UI.Web.Controls.GroupBox gbLog;
		protected Welririx.UI.Web.Controls.GroupBox gbApplicants;
		protected Welririx.UI.Web.Controls.Grid gStatus;
		protected Welririx.UI.Web.Controls.NavigationBar nbTradeApplViewer;
		protected Welririx.UI.Web.Controls.GroupBox gbConditions;
		protected Welririx.UI.Web.Controls.AttachmentsCtl AttachmentsCtl1;
		protected Welririx.UI.Web.Controls.Grid gConditions;
		protected Welririx.UI.Web.Controls.EditBox ebProcessStatusDesc;
		protected Welririx.UI.Web.Controls.UserControlContainer uccConditionGrid;
		/// <summary>
		/// Bound to LicenseApplication.Comments. gbWorkDesc is in the shown list too, so the group
		/// box is kept as well.
		/// </summary>
		protected Welririx.UI.Web.Controls.HTMLComments htmlcWorkDesc;
		protected Welririx.UI.Web.Controls.GroupBox gbWorkDesc;
		protected Welririx.UI.Web.Controls.EditBox PriorityEditBox;
		protected Welririx.UI.Web.Controls.EditBox ebLicenseCategory;
		protected Welririx.UI.Web.Controls.EditBox ebBusinessName;
		protected Welririx.UI.Web.Controls.EditBox ebDBAName;
		protected Welririx.UI.Web.Controls.EditBox ebTypeOfBusiness;
		protected System.Web.UI.WebControls.Label Label1;


		/// <summary>
		/// Empty, though InitializeComponent attaches it to Load, so the Load phase adds nothing
		/// for this tab.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the binds and pruning are done before
		/// the Init event reaches its handlers. Swapping the calls would let those handlers see the
		/// unpruned tree.
		/// </summary>
		protected override void OnInit(EventArgs e)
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
			this.ebBusinessName.Bind = "LicenseApplication.BusinessName";
			this.ebDBAName.Bind = "LicenseApplication.DBAName";
			this.ebLicenseCategory.Bind = "LicenseApplication.LicenseCategory.Code";
			this.PriorityEditBox.Bind = "LicenseApplication.Priority.Code";
			this.ebTypeOfBusiness.Bind = "LicenseApplication.TypeOfBusiness";
			this.ebLocation.Bind = "LicenseApplication.Location";
			this.htmlcWorkDesc.Bind = "LicenseApplication.Comments";
			// The tab shows the license's information: the other records are in the other tabs' user controls.
			System.Collections.Generic.List<System.Web.UI.Control> shown = new System.Collections.Generic.List<System.Web.UI.Control> { this.ebBusinessName, this.ebDBAName,
				this.ebLicenseCategory, this.PriorityEditBox, this.ebTypeOfBusiness, this.ebLocation, this.htmlcWorkDesc, this.gbWorkDesc, this.uccAddress, this.gbProperty };
			foreach (System.Web.UI.Control c in new System.Collections.ArrayList(this.Controls))
				if (!shown.Contains(c))
					this.Controls.Remove(c);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
        public LicenseApplViewerTabJobDesc()
        {
        }

        /// <summary>
        /// This and the next three TextChanged handlers have empty bodies, so any event routed to
        /// them does nothing.
        /// </summary>
        private void ebOccupancyType_TextChanged(object sender, EventArgs e)
        {
            
        }
        private void ebPriority_TextChanged(object sender, EventArgs e)
        {

        }
        private void EditBox2_TextChanged(object sender, EventArgs e)
        {

        }

        private void ebLicenseType_TextChanged(object sender, EventArgs e)
        {

        }
    }
}
