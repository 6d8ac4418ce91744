/*
 * Modal page that lists a license's endorsements in a grid. CreateEndorsementApplet.InitView opens
 * it at 800 by 636 after loading the license. InitialLoad then sets the grid's add, edit and
 * delete rights from the user's access right for the license type and status. The header boxes
 * bind to the license number and type. The grid binds to LicenseApplication.Endorsements, and each
 * column binds to a path relative to one endorsement.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Welririx.Core;
using Welririx.UI.Web;
using Welririx.Core.Server;
using Welririx.Security.Client;
using Welririx.Core.Security;
using Welririx.Core.Security.Client;
using Welririx.Common.StringExtensions.Interface;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.ExceptionHandling;

namespace Welririx.CDR.BusinessLicense
{
	public class CreateMultiEndorsements : Welririx.UI.Web.Controls.Page
    {
        #region - Controls -

        protected Welririx.UI.Web.Controls.EditBox ebLicNumber;
        protected Welririx.UI.Web.Controls.EditBox ebLicenseType;
        protected Welririx.UI.Web.Controls.EditBox ebApplTypeDesc;
        protected Welririx.UI.Web.Controls.GroupBox GBLicenseInfo;
        /// <summary>
        /// The applet finds this grid by the ID "gEndorsements" for rights, refresh and deleted
        /// keys, so the ID must not change.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gEndorsements;
        protected Welririx.UI.Web.Controls.GroupBox GBEndorsements;
        protected Welririx.UI.Web.Controls.Label lbEndrText;
        protected Welririx.UI.Web.Controls.NavigationBar NBCreateMultiEndorsements;
        /// <summary>
        /// Keys below 1000 count as unsaved in the applet, so saving adds key 5 as new but updates
        /// key 1000.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn gcEndorsementKey;
        protected Welririx.UI.Web.Controls.GridColumn gcEndorsementType;
        protected Welririx.UI.Web.Controls.GridColumn gcEndrStatus;
        protected Welririx.UI.Web.Controls.GridColumn gcEndrMilestone;
        protected Welririx.UI.Web.Controls.GridColumn gcEndrHouseNumber;
        protected Welririx.UI.Web.Controls.GridColumn gcEndrStreetName;
        
        #endregion

        #region - Methods -

		private void Page_Load(object sender, System.EventArgs e)
		{
            // This is the title for the window
			this.HeaderTitle = "Create Endorsements";
		}
		/// <summary>
		/// Page_Load later replaces the "BusinessLicenseApplet" title set here with "Create
		/// Endorsements".
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{    
            this.HeaderTitle = "BusinessLicenseApplet";
            this.ebLicNumber.Bind = "LicenseApplication.LicenseNumber";
            this.ebLicenseType.Bind = "LicenseApplication.LicenseType.LicenseType";
            this.ebApplTypeDesc.Bind = "LicenseApplication.LicenseType.Description";
            this.gEndorsements.Bind = "LicenseApplication.Endorsements";
            this.gcEndorsementKey.Bind = "EndorsementKey";
            this.gcEndorsementType.Bind = "EndorsementType.Code";
            this.gcEndrStatus.Bind = "Status";
            this.gcEndrMilestone.Bind = "ProcessState.Code";
            this.gcEndrHouseNumber.Bind = "Address.HouseNumber";
            this.gcEndrStreetName.Bind = "Address.StreetName";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
