/*
 * Page for editing an endorsement's general information. Its edit boxes are bound by path strings
 * to the "Endorsement" component: the key, the type code and description, and the initiator's
 * employee ID. The initiator field is required. Save and Close are routed by rule id to the
 * handlers in EndorsementInfoUpdateApplet, which loads the component and opens this page.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// Page for change license business information page.
    /// </summary>
    public class EndorsementInfoUpdate : Page
    {
        private Welririx.UI.Web.Controls.NavigationBar nbTradeLicenseEdit;

        private Welririx.UI.Web.Controls.Button btnSave;

        private Welririx.UI.Web.Controls.Button btnSpacer;

        private Welririx.UI.Web.Controls.Button btnClose;

        private Welririx.UI.Web.Controls.GroupBox gbInfo;

        private Welririx.UI.Web.Controls.EditBox ebEndorsementNumber;

        private Welririx.UI.Web.Controls.EditBox ebEndorsementType;

        private Welririx.UI.Web.Controls.EditBox ebEndrTypeDesc;

        private Welririx.UI.Web.Controls.GroupBox gbEndorInfo;

        private Welririx.UI.Web.Controls.EditBox ebInitiatedBy;

        private Welririx.UI.Web.Controls.GroupBox gbComments;

        private System.Web.UI.WebControls.RequiredFieldValidator rfvInitiatedBy;

      private void Page_Load(object sender, System.EventArgs e)
      {
      }

        protected override void OnInit(EventArgs e)
        {
            // Bindings, the validator and rule ids are set before base.OnInit runs, so they are in
            // place when the base page initializes.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            ebEndorsementNumber.Bind = "Endorsement.EndorsementKey";
            ebEndorsementType.Bind = "Endorsement.EndorsementType.Code";
            ebEndrTypeDesc.Bind = "Endorsement.EndorsementType.Description";
            ebInitiatedBy.Bind = "Endorsement.InitiatedBy.EmployeeID";
            rfvInitiatedBy.ControlToValidate = "ebInitiatedBy";
            rfvInitiatedBy.ErrorMessage = "Initiated By is required";
            btnSave.ClickRuleId = "OnChangeEndrInfoSave";
            btnClose.ClickRuleId = "OnChangeAPInfoCancel";
            HeaderTitle = "Change Endorsement Information";
            this.Load += new System.EventHandler(this.Page_Load);

        }
    }
}
