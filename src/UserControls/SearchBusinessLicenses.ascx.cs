/*
 * Search form for license applications. InitializeComponent sets a LicenseApplication property
 * path as the Bind of most criteria fields and all grid columns. It also fills the two dropdowns
 * with their items and defaults, and gives each date SearchRange a from box and a to box. OnInit
 * calls InitializeComponent before base.OnInit, so bindings and items exist before Init handlers
 * and the Load event run. The only handler hooked up is an empty Page_Load, so all search
 * behaviour comes from the control framework reading these bindings.
 */
using System;
using Welririx.CDR.BusinessLicense;
using Welririx.Core;
using Welririx.Core.Data.Paging;
using Welririx.Property;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using ApplicantType = Welririx.Core.Define.ParticipantTypes;
using Welririx.Core.Data;
using Welririx.Core.Data.Search;
using Welririx.Core.Package;
using Welririx.Core.Paging;
using Welririx.Core.Util;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Declared abstract, so it is never instantiated itself; instances come only from a derived
	/// class.
	/// </summary>
	public abstract class SearchBusinessLicenses : System.Web.UI.UserControl
    {
        #region Web Form Designer generated code

        protected Welririx.UI.Web.Controls.SearchGridLayout RG;
        protected Welririx.UI.Web.Controls.NavigationBar nbSearchTradeAppl;
        protected Welririx.UI.Web.Controls.Button btnSearch;
        protected Welririx.UI.Web.Controls.Button btnAction;
        protected Welririx.UI.Web.Controls.MenuCommand mcChangeLicenseInfo;
        protected Welririx.UI.Web.Controls.MenuCommand mcChangeApplicants;
        protected Welririx.UI.Web.Controls.MenuCommand mcChangeStatusState;
        protected Welririx.UI.Web.Controls.MenuCommand mcDeleteLicense;
        protected Welririx.UI.Web.Controls.MenuCommand mcCreateReview;
        protected Welririx.UI.Web.Controls.MenuCommand mcCreateInspection;
        protected Welririx.UI.Web.Controls.Button btnMapDrawer;
        protected Welririx.UI.Web.Controls.Button btnPrint;
        protected Welririx.UI.Web.Controls.Button btnSpacer;
        protected Welririx.UI.Web.Controls.Button btnClear;
        protected Welririx.UI.Web.Controls.Button btnClose;
        protected Welririx.UI.Web.Controls.GridMapCoordinatorControl GridMapCoordinatorControl;
        protected Welririx.UI.Web.Controls.GroupBox gbBusinessLicense;
        protected Welririx.UI.Web.Controls.GroupBox gbJobApplication;
        protected Welririx.UI.Web.Controls.EditBox ebApNumber;
        protected Welririx.UI.Web.Controls.EditBox ebApplType;
        protected Welririx.UI.Web.Controls.EditBox ebLicenseCategory;
        protected Welririx.UI.Web.Controls.EditBox ebPriority;
        protected Welririx.UI.Web.Controls.EditBox ebBusinessName;
        protected Welririx.UI.Web.Controls.EditBox ebDBAName;
        protected Welririx.UI.Web.Controls.GroupBox gbSite;
        /// <summary>
        /// Location type filter: InitializeComponent adds Primary (value "Y") and then Associated
        /// (value "N"), with "Y" as the default.
        /// </summary>
        protected Welririx.UI.Web.Controls.DropDownBox ddbLocationType;
        protected Welririx.UI.Web.Controls.DropDownItem ddiPrimary;
        protected Welririx.UI.Web.Controls.DropDownItem ddiAssociated;
        protected Welririx.UI.Web.Controls.Label lblAddress;
        /// <summary>
        /// InitializeComponent gives this control the moniker of the property address search
        /// applet.
        /// </summary>
        protected Welririx.Property.AddressControl AddressControl1;
        protected Welririx.UI.Web.Controls.EditBox ebParcel;
        protected Welririx.UI.Web.Controls.EditBox ebProperty;
        protected Welririx.UI.Web.Controls.GroupBox gbAppEmp;
        protected Welririx.UI.Web.Controls.EditBox ebLicenseeLastName;
        protected Welririx.UI.Web.Controls.EditBox ebLicenseeFirstName;
        /// <summary>
        /// Applicant type filter with values "0" (shown as Any, the default), "Licensed" (shown as
        /// Contractor) and "OtherContact".
        /// </summary>
        protected Welririx.UI.Web.Controls.DropDownBox ddbApplicantType;
        protected Welririx.UI.Web.Controls.DropDownItem ddiNone;
        protected Welririx.UI.Web.Controls.DropDownItem ddiContractor;
        protected Welririx.UI.Web.Controls.DropDownItem ddiOtherContact;
        protected Welririx.UI.Web.Controls.EditBox ebCapacityType;
        protected Welririx.UI.Web.Controls.EditBox ebLastName;
        protected Welririx.UI.Web.Controls.EditBox ebFirstName;
        protected Welririx.UI.Web.Controls.EditBox ebEmployee;
        protected Welririx.UI.Web.Controls.GroupBox gbMilestoneStatus;
        protected Welririx.UI.Web.Controls.EditBox ebProcessState;
        protected Welririx.UI.Web.Controls.EditBox ebApplStatus;
        protected Welririx.UI.Web.Controls.SearchRange srLicenseDate;
        /// <summary>
        /// From and to boxes of srLicenseDate; InitializeComponent adds them to its Items in that
        /// order, the from box first. The other _ctl0_ pairs below follow the same pattern for
        /// their ranges.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox _ctl0_srFromLicDate;
        protected Welririx.UI.Web.Controls.EditBox _ctl0_srToLicDate;
        protected Welririx.UI.Web.Controls.SearchRange srPermitIssuedDate;
        protected Welririx.UI.Web.Controls.EditBox _ctl0_srFromIssueDate;
        protected Welririx.UI.Web.Controls.EditBox _ctl0_srToIssueDate;
        protected Welririx.UI.Web.Controls.SearchRange srInactiveDate;
        protected Welririx.UI.Web.Controls.EditBox _ctl0_srFromInactiveDate;
        protected Welririx.UI.Web.Controls.EditBox _ctl0_srToInactiveDate;
        protected Welririx.UI.Web.Controls.SearchRange srExpireDate;
        protected Welririx.UI.Web.Controls.EditBox _ctl0_srFromExpireDate;
        protected Welririx.UI.Web.Controls.EditBox _ctl0_srToExpireDate;
        protected Welririx.UI.Web.Controls.GroupBox gbRelatedRecords;
        /// <summary>
        /// InitializeComponent only sets this box's data type to Number; unlike ebEndorsementType
        /// it gets no Bind path.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebEndorsement;
        protected Welririx.UI.Web.Controls.EditBox ebEndorsementType;
        /// <summary>
        /// Result grid; each gc column is bound to a LicenseApplication path, and gcAddress shows
        /// only Address.StreetName.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gdSearch;
        protected Welririx.UI.Web.Controls.GridColumn gcAPNo;
        protected Welririx.UI.Web.Controls.GridColumn gcLicenseType;
        protected Welririx.UI.Web.Controls.GridColumn gcLicPriority;
        protected Welririx.UI.Web.Controls.GridColumn gcLicCategory;
        protected Welririx.UI.Web.Controls.GridColumn gcProcessDate;
        protected Welririx.UI.Web.Controls.GridColumn gcIssueDate;
        protected Welririx.UI.Web.Controls.GridColumn gcFinalDate;
        protected Welririx.UI.Web.Controls.GridColumn gcProcessState;
        protected Welririx.UI.Web.Controls.GridColumn gcAddress;
        protected Welririx.UI.Web.Controls.GridColumn gcStatus;
        /// <summary>
        /// Carries LicenseApplication.LicenseKey for each result row.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn gcApplKey;
        /// <summary>
        /// Bound to LicenseType.LicenseTypeKey but set HideAlways, so the key travels with the row
        /// without being shown.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn gcLicenseTypeKey;
        protected Welririx.UI.Web.Controls.CheckBox cbPrimaryOnly;
	 

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Bindings must be in place before base.OnInit raises Init; moving InitializeComponent
		/// after it would leave Init handlers seeing unbound controls.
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
			this.ebApNumber.Bind = "LicenseApplication.LicenseNumber";
			this.ebApplType.Bind = "LicenseApplication.LicenseType.LicenseType";
			this.ebLicenseCategory.Bind = "LicenseApplication.LicenseCategory";
			this.ebPriority.Bind = "LicenseApplication.Priority";
			this.ebBusinessName.Bind = "LicenseApplication.BusinessName";
			this.ebDBAName.Bind = "LicenseApplication.DBAName";
			this.ddbLocationType.AddItem(this.ddiPrimary);
			this.ddbLocationType.AddItem(this.ddiAssociated);
			this.ddiPrimary.Value = "Y";
			this.ddiPrimary.Text = "Primary";
			this.ddiAssociated.Value = "N";
			this.ddiAssociated.Text = "Associated";
			this.ddbLocationType.DefaultValue = "Y";
			this.AddressControl1.AppletMoniker = "Welririx.Property.AddressSearchApplet";
			this.ebLicenseeLastName.Bind = "LicenseApplication.Licensee.LastName";
			this.ebLicenseeFirstName.Bind = "LicenseApplication.Licensee.FirstName";
			this.ddbApplicantType.AddItem(this.ddiNone);
			this.ddbApplicantType.AddItem(this.ddiContractor);
			this.ddbApplicantType.AddItem(this.ddiOtherContact);
			this.ddiNone.Value = "0";
			this.ddiNone.Text = "Any";
			this.ddiContractor.Value = "Licensed";
			this.ddiContractor.Text = "Contractor";
			this.ddiOtherContact.Value = "OtherContact";
			this.ddiOtherContact.Text = "Other Contact";
			this.ddbApplicantType.DefaultValue = "0";
			this.ebCapacityType.Bind = "LicenseApplication.LicenseContacts.Capacity";
			this.ebLastName.Bind = "LicenseApplication.LicenseContacts.Contact.LastName";
			this.ebFirstName.Bind = "LicenseApplication.LicenseContacts.Contact.FirstName";
			this.ebProcessState.Bind = "LicenseApplication.LicenseProcessState.Code";
			this.ebApplStatus.Bind = "LicenseApplication.BusinessLicenseStatus";
			this.srLicenseDate.Bind = "LicenseApplication.LicenseDateTime";
			this.srLicenseDate.Items.Add(this._ctl0_srFromLicDate);
			this.srLicenseDate.Items.Add(this._ctl0_srToLicDate);
			this.srPermitIssuedDate.Bind = "LicenseApplication.IssueDateTime";
			this.srPermitIssuedDate.Items.Add(this._ctl0_srFromIssueDate);
			this.srPermitIssuedDate.Items.Add(this._ctl0_srToIssueDate);
			this.srInactiveDate.Bind = "LicenseApplication.InactiveDateTime";
			this.srInactiveDate.Items.Add(this._ctl0_srFromInactiveDate);
			this.srInactiveDate.Items.Add(this._ctl0_srToInactiveDate);
			this.srExpireDate.Bind = "LicenseApplication.ExpireDateTime";
			this.srExpireDate.Items.Add(this._ctl0_srFromExpireDate);
			this.srExpireDate.Items.Add(this._ctl0_srToExpireDate);
			this.ebEndorsement.DataType = Welririx.UI.Web.Controls.DataType.Number;
			this.ebEndorsementType.Bind = "LicenseApplication.Endorsements.EndorsementType.Code";
			this.gcAPNo.Bind = "LicenseApplication.LicenseNumber";
			this.gcLicenseType.Bind = "LicenseApplication.LicenseType.LicenseType";
			this.gcLicPriority.Bind = "LicenseApplication.Priority";
			this.gcLicCategory.Bind = "LicenseApplication.LicenseCategory";
			this.gcProcessDate.Bind = "LicenseApplication.LicenseDateTime";
			this.gcIssueDate.Bind = "LicenseApplication.IssueDateTime";
			this.gcFinalDate.Bind = "LicenseApplication.ExpireDateTime";
			this.gcProcessState.Bind = "LicenseApplication.LicenseProcessState.Code";
			this.gcAddress.Bind = "LicenseApplication.Address.StreetName";
			this.gcStatus.Bind = "LicenseApplication.BusinessLicenseStatus";
			this.gcApplKey.Bind = "LicenseApplication.LicenseKey";
			this.gcLicenseTypeKey.Bind = "LicenseApplication.LicenseType.LicenseTypeKey";
			this.gcLicenseTypeKey.HideAlways = true;
			this.Load += new System.EventHandler(this.Page_Load);
		
		}
		#endregion

        private void ebWorkType_TextChanged(object sender, System.EventArgs e)
        {

        }
	}

}
