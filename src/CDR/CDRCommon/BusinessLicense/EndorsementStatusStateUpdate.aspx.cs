/*
 * Window page for changing an endorsement's status and milestone. The process-state code and
 * status drop-down are bound to the "Endorsement" component, and the comments box to the
 * "StatusLog" component. Save and Close go by rule id to EndorsementStatusStateUpdateApplet, whose
 * InitialLoad fills the status drop-down.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// Summary for Endorsement Status and State update.
    /// </summary>
    public class EndorsementStatusStateUpdate : Welririx.UI.Web.Controls.Page
    {

        private Welririx.UI.Web.Controls.NavigationBar nbChangeStateStatus;

        private Welririx.UI.Web.Controls.Button btnSave;

        private Welririx.UI.Web.Controls.Button btnSpacer;

        private Welririx.UI.Web.Controls.Button btnClose;

        private Welririx.UI.Web.Controls.GroupBox gbChangeStatus;

        private Welririx.UI.Web.Controls.GroupBox gbStatus;


        private Welririx.UI.Web.Controls.EditBox ebProcessStatus;

        /// <summary>
        /// The applet finds this control by the ID "ddbEndrStatus" to fill its items, so renaming
        /// it leaves the list empty.
        /// </summary>
        private Welririx.UI.Web.Controls.DropDownBox ddbEndrStatus;

        private Welririx.UI.Web.Controls.GroupBox gbStatusLog;

        private Welririx.UI.Web.Controls.HTMLComments HTMLStatusLogComments;

        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            ebProcessStatus.Bind = "Endorsement.ProcessState.Code";
            ddbEndrStatus.Bind = "Endorsement.Status";
            HTMLStatusLogComments.Bind = "StatusLog.Comments";
            btnSave.ClickRuleId = "OnChangeStateStatusSave";
            btnClose.ClickRuleId = "OnChangeStateStatusCancel";
            HeaderTitle = "Change Endorsement Status/ Milestone";
            this.ID = "EndorsementStatusStateUpdate";
            this.Load += new System.EventHandler(this.Page_Load);

        }
    }
}
