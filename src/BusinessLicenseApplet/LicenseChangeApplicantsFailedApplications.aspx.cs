/*
 * Code-behind for a page titled "Change Applicants" that lists failed applications in a grid of
 * license key, license number and business name, with add, update and delete menu commands and
 * three buttons. InitializeComponent, run from OnInit, sets the title, the page ID and every Bind
 * path before base initialization. No handlers are attached to the commands or buttons here.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.CDR.BusinessLicense;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
    public class LicenseChangeApplicantsFailedApplications : Welririx.UI.Web.Controls.Page
    {
        protected Welririx.UI.Web.Controls.EditBox ebApNumber;
        protected Welririx.UI.Web.Controls.Grid gApplicants;
        protected Welririx.UI.Web.Controls.GridColumn gcLicenseKey;
        protected Welririx.UI.Web.Controls.GridColumn gcLicenseNumber;
        protected Welririx.UI.Web.Controls.GridColumn gcBusinessName;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.MenuCommand mcAddApplicant;
        protected Welririx.UI.Web.Controls.MenuCommand mcUpdateApplicant;
        protected Welririx.UI.Web.Controls.MenuCommand mcDeleteApplicant;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.Button button3;
        protected Welririx.UI.Web.Controls.NavigationBar nbBldgChangeApplicants;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox3;

        private void Page_Load(object sender, System.EventArgs e)
        {

        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // base.OnInit runs after the Bind values are set, so the base page already sees them
            // during its own initialization.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            base.HeaderTitle = "Change Applicants";
            this.ID = "BldgChangeApplicants";
            this.gApplicants.Bind = "FailedApplications";
            this.gcLicenseKey.Bind = "LicenseKey";
            this.gcLicenseNumber.Bind = "LicenseNumber";
            this.gcBusinessName.Bind = "BusinessName";
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
