using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    ///		Popup user control of LicenseProcessStatePopupApplet: search the milestones of a license type by code
    ///		and pick one; the rows are keyed by the milestone's code.
    /// </summary>
    public class LicenseProcessStatePopup : System.Web.UI.UserControl
    {
        protected EditBox ebProcessState;
        protected Grid gdSearch;
        protected GridColumn gcCode;
        protected GridColumn gcComments;
        protected GridColumn gcStatus;
        protected GridColumn gcProcessStateKey;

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
            this.ebProcessState.Bind = "LicenseProcessState.Code";
            this.gdSearch.KeyColumn = "gcCode";
            this.gcCode.Bind = "LicenseProcessState.Code";
            this.gcComments.Bind = "LicenseProcessState.Comments";
            this.gcStatus.Bind = "LicenseProcessState.BusinessLicenseStatus";
            this.gcProcessStateKey.Bind = "LicenseProcessState.ProcessStateKey";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
