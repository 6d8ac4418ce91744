using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.Core.Data;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// Code for user interface for LicenseBulkAddApplications.
    /// </summary>
    public class LicenseBulkAddApplications : System.Web.UI.UserControl
    {
        #region Fields
        //Begin Declaration - DO NOT REMOVE THIS COMMENT
        protected Welririx.UI.Web.Controls.Grid gdLicenseApplication;
        /// <summary>
        /// These fields stay between the Begin and End Declaration markers. Each column gets its
        /// binding path in InitializeComponent, relative to one item of the grid's
        /// LicenseApplications.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn gcLicenseKey;
        protected Welririx.UI.Web.Controls.GridColumn gcLicenseNumber;
        protected Welririx.UI.Web.Controls.GridColumn gcLicenseType;
        protected Welririx.UI.Web.Controls.GridColumn gcStatus;

        //End of Declaration - DO NOT REMOVE THIS COMMENT
        #endregion

        #region Event Handling
        /// <summary>
        /// Page Load event handler.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        #region Control Events
        #endregion

        #endregion

        #region Web Form Designer generated code
        /// <summary>
        /// OnInit.
        /// </summary>
        /// <param name="e">EventArgs.</param> 
        protected override void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs first, so the binding paths and the Load handler are set
            // before the base class initialization runs.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gdLicenseApplication.Bind = "LicenseApplications";
            this.gcLicenseKey.Bind = "LicenseKey";
            this.gcLicenseNumber.Bind = "LicenseNumber";
            this.gcLicenseType.Bind = "LicenseType.LicenseType";
            this.gcStatus.Bind = "BusinessLicenseStatus.Code";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
