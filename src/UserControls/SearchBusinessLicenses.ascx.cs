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
        protected Welririx.UI.Web.Controls.DropDownBox ddbLocationType;
        protected Welririx.UI.Web.Controls.DropDownItem ddiPrimary;
        protected Welririx.UI.Web.Controls.DropDownItem ddiAssociated;
        protected Welririx.UI.Web.Controls.Label lblAddress;
        protected Welririx.Property.AddressControl AddressControl1;
        protected Welririx.UI.Web.Controls.EditBox ebParcel;
        protected Welririx.UI.Web.Controls.EditBox ebProperty;
        protected Welririx.UI.Web.Controls.GroupBox gbAppEmp;
        protected Welririx.UI.Web.Controls.EditBox ebLicenseeLastName;
        protected Welririx.UI.Web.Controls.EditBox ebLicenseeFirstName;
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
        protected Welririx.UI.Web.Controls.EditBox ebEndorsement;
        protected Welririx.UI.Web.Controls.EditBox ebEndorsementType;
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
        protected Welririx.UI.Web.Controls.GridColumn gcApplKey;
	 

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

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

        private void ebWorkType_TextChanged(object sender, System.EventArgs e)
        {

        }
	}

}
