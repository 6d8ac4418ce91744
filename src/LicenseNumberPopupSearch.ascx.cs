using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    ///		Popup user control of LicenseNumberPopupSearchApplet: search the unexpired licenses of a license type by
    ///		number or business name and pick one; the rows are keyed by the license number.
    /// </summary>
    public class LicenseNumberPopupSearch : System.Web.UI.UserControl
    {
        protected EditBox ebApNumber;
        protected EditBox ebBusinessName;
        protected Grid gdSearch;
        protected GridColumn gcApNumber;
        protected GridColumn gcBusinessName;
        protected GridColumn gcStatus;
        protected GridColumn gcExpireDate;
        protected GridColumn gcApplKey;

        private void Page_Load(object sender, EventArgs e)
        {
        }

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.ebApNumber.Bind = "LicenseApplication.LicenseNumber";
            this.ebBusinessName.Bind = "LicenseApplication.BusinessName";
            this.gdSearch.KeyColumn = "gcApNumber";
            this.gcApNumber.Bind = "LicenseApplication.LicenseNumber";
            this.gcBusinessName.Bind = "LicenseApplication.BusinessName";
            this.gcStatus.Bind = "LicenseApplication.BusinessLicenseStatus";
            this.gcExpireDate.Bind = "LicenseApplication.ExpireDateTime";
            this.gcApplKey.Bind = "LicenseApplication.LicenseKey";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
