/*
 * Declares the controls of the endorsement type search. The two edit boxes bind to the
 * EndorsementType component's code and description. The search button fires the rule named
 * PerformSearch and the select button fires the rule named OnSelect.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    ///		Popup user control of LicenseEndorsementPopupApplet: search a license type's endorsement types by code
    ///		and description and pick one.
    /// </summary>
    public class LicenseEndorsementPopup : System.Web.UI.UserControl
    {
        protected EditBox ebCode;
        protected EditBox ebDescription;
        protected Grid gdSearch;
        /// <summary>
        /// The key column still fills each row from EndorsementTypeKey, but HideAlways keeps it out
        /// of sight.
        /// </summary>
        protected GridColumn gcEndorsementTypeKey;
        protected GridColumn gcCode;
        protected GridColumn gcDescription;
        protected Button btnSearch;
        protected Button btnSelect;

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
            this.ebCode.Bind = "EndorsementType.Code";
            this.ebDescription.Bind = "EndorsementType.Description";
            this.gcEndorsementTypeKey.Bind = "EndorsementType.EndorsementTypeKey";
            this.gcEndorsementTypeKey.HideAlways = true;
            this.gcCode.Bind = "EndorsementType.Code";
            this.gcDescription.Bind = "EndorsementType.Description";
            this.btnSearch.ClickRuleId = "PerformSearch";
            this.btnSelect.ClickRuleId = "OnSelect";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
