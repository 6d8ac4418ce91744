/*
 * A user control for a license application's property tab: most fields are markup controls with no
 * code behind them, and only two grids are set up in code. InitializeComponent binds grAssocProp
 * to the application's associated sites with six columns and grLinkedSites to its linked sites
 * with two, then hooks Load to an empty Page_Load. OnInit calls that setup before the base
 * initialization, and the remaining text-changed handlers have empty bodies.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Welririx.Utility;
using Welririx.Utility.Exceptions;
using Welririx.Common;
using Welririx.CDRCommon;
using Welririx.CDRCommon.BusinessLicenseBC;
using Welririx.CDRCommon.UserManagement;
using Welririx.CDR.AddressApplet.Business;
using Welririx.CDR.Search.Business;

namespace Welririx.CDR.BusinessLicense
{
    using Welririx.CDR.BusinessLicense.Business;

    public class LicenseApplViewerTabProperty : System.Web.UI.UserControl
    {
        #region UI Controls

        protected Welririx.UI.Web.Controls.EditBox ebProcessStatus;
        protected Welririx.UI.Web.Controls.EditBox ebState;
        protected Welririx.UI.Web.Controls.GridColumn gcApplicantCapacity;
        protected Welririx.UI.Web.Controls.GridColumn gcApplicantCapacityType;
        protected Welririx.UI.Web.Controls.GridColumn gcApplicantCoName;
        protected Welririx.UI.Web.Controls.GridColumn gcPrimaryApplicant;
        protected Welririx.UI.Web.Controls.GridColumn gcApplicantEffective;
        protected Welririx.UI.Web.Controls.GridColumn gcApplicantExpire;
        protected Welririx.UI.Web.Controls.GridColumn gcApplicantComments;
        protected Welririx.UI.Web.Controls.EditBox ebAPExpires;
        protected Welririx.UI.Web.Controls.GridColumn gcApplicationLogKey;
        protected Welririx.UI.Web.Controls.GridColumn gcLogInspection;
        protected Welririx.UI.Web.Controls.GroupBox gbProperty;
        protected Welririx.UI.Web.Controls.GroupBox gbStatus;
        protected Welririx.UI.Web.Controls.GroupBox gbReviews;
        protected Welririx.UI.Web.Controls.GroupBox gbInspections;
        protected Welririx.UI.Web.Controls.GroupBox gbEmployee;
        protected Welririx.UI.Web.Controls.GroupBox gbLog;
        protected Welririx.UI.Web.Controls.GroupBox gbApplicants;
        protected Welririx.UI.Web.Controls.Grid gStatus;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.NavigationBar nbBldgApplViewer;
        protected Welririx.UI.Web.Controls.GroupBox gbConditions;
        protected Welririx.UI.Web.Controls.AttachmentsCtl AttachmentsCtl1;
        protected Welririx.UI.Web.Controls.Grid gConditions;
        protected Welririx.UI.Web.Controls.EditBox ebProcessStatusDesc;
        protected Welririx.UI.Web.Controls.UserControlContainer uccConditionGrid;
        protected Welririx.UI.Web.Controls.UserControlContainer uccAddress;
        protected Welririx.UI.Web.Controls.EditBox ebLocation;
        protected Welririx.UI.Web.Controls.Grid gReviews;
        protected Welririx.UI.Web.Controls.Grid gInspections;
        protected Welririx.UI.Web.Controls.Grid gEmployees;
        protected Welririx.UI.Web.Controls.Grid gEventLog;
        protected Welririx.UI.Web.Controls.EditBox ebParcel;
        protected Welririx.UI.Web.Controls.EditBox ebProperty;
        protected Welririx.UI.Web.Controls.Grid grAssocProp;
        protected Welririx.UI.Web.Controls.Grid grLinkedSites;
        protected Welririx.UI.Web.Controls.Grid gApplicants;
        /// <summary>
        /// These are the standard ASP.NET Label and TextBox, unlike the Welririx controls above, so
        /// their properties follow System.Web.UI.WebControls.
        /// </summary>
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox TextBox1;
        #endregion
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Runs the grid setup before base.OnInit, so the bindings and columns are in place before
        /// Load, which fires after Init.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // Each request builds a new control instance, so the columns are added afresh every
            // time. The key column of both grids reads AssociatedPropertyKey, so linked-site items
            // need to expose the same member as associated sites.
            InitializeComponent();
            base.OnInit(e);
        }
        
        #region Web Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.grAssocProp.Bind = "LicenseApplication.AssociatedSites";
            this.grAssocProp.AddColumn(new Welririx.UI.Web.Controls.GridColumn("gcAssocPropKey", "Key", "AssociatedPropertyKey"));
            this.grAssocProp.AddColumn(new Welririx.UI.Web.Controls.GridColumn("gcAssocType", "Type", "Type"));
            this.grAssocProp.AddColumn(new Welririx.UI.Web.Controls.GridColumn("gcAssocHouseNumber", "House", "Address.HouseNumber"));
            this.grAssocProp.AddColumn(new Welririx.UI.Web.Controls.GridColumn("gcAssocStreetName", "Street", "Address.StreetName"));
            this.grAssocProp.AddColumn(new Welririx.UI.Web.Controls.GridColumn("gcAssocParcel", "Parcel", "Parcel.ParcelID"));
            this.grAssocProp.AddColumn(new Welririx.UI.Web.Controls.GridColumn("gcAssocProperty", "Property", "Property.PropertyID"));
            this.grLinkedSites.Bind = "LicenseApplication.LinkedSites";
            this.grLinkedSites.AddColumn(new Welririx.UI.Web.Controls.GridColumn("gcLinkSiteKey", "Key", "AssociatedPropertyKey"));
            this.grLinkedSites.AddColumn(new Welririx.UI.Web.Controls.GridColumn("gcLinkParcel", "Parcel", "Parcel.ParcelID"));
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Empty body, and InitializeComponent does not subscribe it, so any effect depends on
        /// wiring in the markup.
        /// </summary>
        private void ebOccupancyType_TextChanged(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Same empty pattern as the handler above, for the priority box.
        /// </summary>
        private void ebPriority_TextChanged(object sender, System.EventArgs e)
        {

        }
        #endregion
        /// <summary>
        /// Sits outside both regions; its body does nothing when called.
        /// </summary>
        private void EditBox2_TextChanged(object sender, System.EventArgs e)
        {

        }
        #region Private & Protected Methods

        /// <summary>
        /// Placed in the Private &amp; Protected Methods region although it has an event-handler
        /// signature; its body is empty.
        /// </summary>
        private void ebApplicationType_TextChanged(object sender, System.EventArgs e)
        {             
             
        }
        #endregion
    }
}
