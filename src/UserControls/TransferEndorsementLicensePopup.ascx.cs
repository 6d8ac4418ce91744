/*
 * Popup search form for picking a license when transferring an endorsement. It only declares its
 * criteria boxes, date ranges, search grid and layout control. InitializeComponent just hooks an
 * empty Page_Load and sets no bindings here. It runs in OnInit before base.OnInit.
 */
namespace Welririx.CDR.BusinessLicense 
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.CDR;
	using Welririx.Core;
	using Welririx.Common;
    using Welririx.Core.Data.Search;
	using Welririx.Core.Logging;
	using Welririx.Common.CustomData;
	using Welririx.Common.WorkflowEngine;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls;
    using Welririx.Resources;
    using Welririx.Core.Data;
    using Welririx.Property;
    using Welririx.Common.AgencyProfile;

	/// <summary>
	///		Popup user control to search licenses of one license type
	///		when transferring an endorsement.
	/// </summary>
	public class TransferEndorsementLicensePopup : System.Web.UI.UserControl
    {
        #region Web Form Designer generated code
        protected Welririx.UI.Web.Controls.EditBox ebApNumber;
        protected Welririx.UI.Web.Controls.EditBox ebPriority;
        protected Welririx.UI.Web.Controls.EditBox ebProcessState;
        protected Welririx.UI.Web.Controls.EditBox ebLicenseCategory;
        protected Welririx.UI.Web.Controls.EditBox ebLicenseeLastName;
        protected Welririx.UI.Web.Controls.EditBox ebLicenseeFirstName;
        protected Welririx.UI.Web.Controls.DropDownBox ddbApplicantType;
        protected Welririx.UI.Web.Controls.EditBox ebCapacityType;
        protected Welririx.UI.Web.Controls.EditBox ebLastName;
        protected Welririx.UI.Web.Controls.EditBox ebFirstName;
        /// <summary>
        /// Date range criteria; no from or to boxes are attached in this control's code.
        /// </summary>
        protected Welririx.UI.Web.Controls.SearchRange srLicenseDate;
        protected Welririx.UI.Web.Controls.SearchRange srPermitIssuedDate;
        protected Welririx.UI.Web.Controls.SearchRange srInactiveDate;
        protected Welririx.UI.Web.Controls.SearchRange srExpireDate;
        /// <summary>
        /// Container for a child user control.
        /// </summary>
        protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer2;
        protected Welririx.UI.Web.Controls.Label lblAddress;
        protected Welririx.UI.Web.Controls.EditBox ebBusinessName;
        protected Welririx.UI.Web.Controls.GroupBox gbSearchCriteria;
		/// <summary>
		/// Grid for the search results.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gdSearch;
		protected Welririx.UI.Web.Controls.EditBox ebApplStatus;
		/// <summary>
		/// Layout control for the search form and grid.
		/// </summary>
		protected Welririx.UI.Web.Controls.SearchGridLayout RG;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// InitializeComponent runs before base.OnInit so Load is hooked before Init handlers run.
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
