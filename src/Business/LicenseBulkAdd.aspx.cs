/*
 * Defines a set of option flags and the code-behind of a bulk license creation page. At init,
 * before the base class raises Init, the page fills the site drop-down with three choices, makes
 * the count box numeric, binds the license-type box and disables the capacity box. Page_Load does
 * nothing.
 */
using Welririx.CDR.AddressApplet.Business;
using Welririx.CDR.Search.Business;
using Welririx.CDRCommon;
using Welririx.CDRCommon.BusinessLicenseBC;
using Welririx.UI.Web.Controls;
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.HtmlControls;

namespace Welririx.CDR.BusinessLicense
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class PageValues {
        /// <summary>
        /// Plain public fields with no initializers, so a new instance has every flag set to false.
        /// </summary>
        public bool bLinkToSource;
        public bool bLicenseData;
        public bool bApplicants;
        public bool bAttachments;
        public bool bEndorsements;
        public bool bDetails;
        public bool bParentChild;
        public bool bCase;
        public bool bCopySites;
        public bool bBuilding;
        public bool bProjects;
        public bool bPlanning;
        public bool bTradeLicenses;
        public bool bUse;
    }

    // ReSharper disable once ClassNeverInstantiated.Global
    // LicenseBulkAdd class is instantiated by web form.
    public class LicenseBulkAdd : Page
	{
		// *****************
		// *** UI Controls
		// *****************
        protected CheckBox cbDetails;
		protected CheckBox cbParentChild;
		protected CheckBox cbApplicants;
		protected CheckBox cbLicData;
		protected EditBox ebNumberToCreate;
		protected EditBox ebLicType;
		protected EditBox ebApGroupName;
		protected CheckBox cbCreateAsGroup;
		protected GroupBox Groupbox2;
		protected DropDownBox ddbApplicantType;
		protected NavigationBar NBBldgBulkAdd;
		protected UserControlContainer uccAddressParcel;
		protected DropDownBox ddbSite;
		protected GroupBox GroupBox3;
		protected GroupBox GroupBox1;
		protected EditBox ebBusinessName;
		protected EditBox ebDBAName;
		protected CheckBox cbCreateLink;
		protected EditBox ebCapacity;
		protected CheckBox cbAssociated;
		protected CheckBox cbEndorsement;
		protected CheckBox cbAttachments;
		protected CheckBox cbCase;
		protected CheckBox cbBuilding;
		protected CheckBox cbProject;
		protected CheckBox cbPlanning;
		protected CheckBox cbTradeLicense;
		protected CheckBox cbUse;
		protected Button btnMapDrawer;


		private void Page_Load(object sender, EventArgs e)
		{
		}
        
		/// <summary>
		/// Calls InitializeComponent first, so ddbSite and the other markup controls must already
		/// be assigned, or a null field throws NullReferenceException. Because this runs on every
		/// request, the three drop-down items and the default value CopyPrimarySite are set each
		/// time, before view state and posted values are loaded.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			foreach (string site in new[] { "CopyPrimarySite", "EnterPrimarySites", "None" })
				this.ddbSite.AddItem(new DropDownItem { Value = site, Text = site });
			this.ddbSite.Value = "CopyPrimarySite";
			this.ebNumberToCreate.DataType = DataType.Number;
			this.ebLicType.Bind = "LicenseType.LicenseType";
			this.ebCapacity.Enabled = false;
            this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
