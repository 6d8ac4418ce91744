/*
 * Contacts tab of a license application. OnInit wires it up: the grid is bound to the
 * LicenseApplication.LicenseContacts collection, and each column's Bind is a path relative to one
 * contact row, such as Contact.FirstName or Capacity.Code. The check box and applicant type
 * dropdown are instead bound to paths under Licensee. The dropdown gets two items in code, a blank
 * "---" entry and "AssocLicensee". InitializeComponent runs before base.OnInit, and Page_Load is
 * empty.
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
	using Welririx.Common.CustomData;
	using Welririx.Core.Logging;
	using Welririx.Common.WorkflowEngine;
    using Welririx.Core.Data.Search;
    using Welririx.Core.Data.SearchBuilder;
    using Welririx.Core.Data;

	using Welririx.UI.Web;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls;

	using Welririx.Core.Data.SystemMetadata;
    using Welririx.Core.Package;
	
	
	using Welririx.Core.Data.DSN;
    using Welririx.Core.Data.Paging;
    using Welririx.Resources;
    using Welririx.Common.AgencyProfile;

    ///<summary>
    /// Defines the Web User Control to display working contact records
    ///</summary>
	public class StartLicContactsTab : System.Web.UI.UserControl
	{
        #region Web Form Designer generated code
        protected Welririx.UI.Web.Controls.UserControlContainer uccLicenseContact;
        /// <summary>
        /// Rows come from LicenseApplication.LicenseContacts; ColAPLKey holds each row's
        /// ApplicantKey.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gLicApplicantGrid;
        protected Welririx.UI.Web.Controls.GridColumn ColAPLKey;
        protected Welririx.UI.Web.Controls.GridColumn ColApplicantType;
        protected Welririx.UI.Web.Controls.GridColumn ColCapacity;
        protected Welririx.UI.Web.Controls.GridColumn ColContact;
        protected Welririx.UI.Web.Controls.GridColumn ColFirstName;
        protected Welririx.UI.Web.Controls.GridColumn ColLastName;
        protected Welririx.UI.Web.Controls.GridColumn ColMI;
        /// <summary>
        /// Shows Contact.ContractorId of the row's contact.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn ColContractor;
        protected Welririx.UI.Web.Controls.GridColumn ColPrimaryDBA;
        protected Welririx.UI.Web.Controls.GridColumn ColForeign;
        protected Welririx.UI.Web.Controls.GridColumn ColDayPhone;
        protected Welririx.UI.Web.Controls.GridColumn ColEvePhone;
        protected Welririx.UI.Web.Controls.GridColumn ColFax;
        protected Welririx.UI.Web.Controls.GridColumn ColPager;
        protected Welririx.UI.Web.Controls.GridColumn ColPIN;
        protected Welririx.UI.Web.Controls.GridColumn ColEmail;
        protected Welririx.UI.Web.Controls.GridColumn ColMobile;
        protected Welririx.UI.Web.Controls.GridColumn ColAddress;
        protected Welririx.UI.Web.Controls.GridColumn ColAddress2;
        protected Welririx.UI.Web.Controls.GridColumn ColCity;
        protected Welririx.UI.Web.Controls.GridColumn ColState;
        protected Welririx.UI.Web.Controls.GridColumn ColZIP;
        protected Welririx.UI.Web.Controls.GridColumn ColEffective;
        protected Welririx.UI.Web.Controls.GridColumn ColExpire;
		/// <summary>
		/// Carries Contact.ContactKey for each row.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn ColContactKey;
		/// <summary>
		/// Per-row IsRespAccountHolder flag, while cbRespAccountHolder below reflects the
		/// licensee's own flag.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn ColRespAccountHolder;
		protected Welririx.UI.Web.Controls.CheckBox cbRespAccountHolder;
		/// <summary>
		/// The blank-valued "---" item is added first and stands for no contact type chosen.
		/// </summary>
		protected Welririx.UI.Web.Controls.DropDownBox ddbApplicantType;


		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// InitializeComponent must run before base.OnInit so binds and dropdown items exist when
		/// Init handlers run.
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
			this.gLicApplicantGrid.Bind = "LicenseApplication.LicenseContacts";
			this.ColAPLKey.Bind = "ApplicantKey";
			this.ColApplicantType.Bind = "ContactType";
			this.ColCapacity.Bind = "Capacity.Code";
			this.ColFirstName.Bind = "Contact.FirstName";
			this.ColLastName.Bind = "Contact.LastName";
			this.ColContractor.Bind = "Contact.ContractorId";
			this.ColContactKey.Bind = "Contact.ContactKey";
			this.ColRespAccountHolder.Bind = "IsRespAccountHolder";
			this.cbRespAccountHolder.Bind = "Licensee.IsRespAccountHolder";
			this.ddbApplicantType.Bind = "Licensee.ContactType";
			this.ddbApplicantType.AddItem(new Welririx.UI.Web.Controls.DropDownItem { Value = "", Text = "---" });
			this.ddbApplicantType.AddItem(new Welririx.UI.Web.Controls.DropDownItem { Value = "AssocLicensee", Text = "AssocLicensee" });
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
