/*
 * Sets up a page for changing a license's status and milestone: at init it binds four controls to
 * dotted paths, sets the header title and page ID, and wires an empty Page_Load.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
    public class LicenseChangeMultiStatusMilestone : Page
    {
        protected NavigationBar nbChangeStateStatus;
        protected Welririx.UI.Web.Controls.EditBox ebApNumber;
        protected Welririx.UI.Web.Controls.EditBox ebProcessStatus;
        protected Welririx.UI.Web.Controls.HTMLComments HTMLStatusLogComments;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox3;
        protected Welririx.UI.Web.Controls.DropDownItem ddiStateOpen;
        protected Welririx.UI.Web.Controls.DropDownItem ddiStateClosed;
        protected Welririx.UI.Web.Controls.DropDownItem ddiStateVoid;
        protected Welririx.UI.Web.Controls.DropDownItem ddiStateDeleted;
        protected Welririx.UI.Web.Controls.DropDownItem ddiStateStopWork;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.EditBox ebApplicationState;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox2;

        #region Instance Variables

        #endregion
        
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        protected override void OnInit(System.EventArgs e)
        {
            // ID and HeaderTitle are assigned inside InitializeComponent, before base.OnInit, so
            // the base page already has them during its own initialization.
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
             ebApNumber.Bind = "LicenseApplication.LicenseNumber";
             ebProcessStatus.Bind = "LicenseApplication.ProcessState.Code";
             ebApplicationState.Bind = "LicenseApplication.BusinessLicenseStatus.Code";
             HTMLStatusLogComments.Bind = "StatusLog.Comments";
             HeaderTitle = "Change License Status/ Milestone";
             ID = "ChangeStateStatus";
             Load += new System.EventHandler(this.Page_Load);
        }
        
    }
}
