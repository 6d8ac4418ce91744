using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// Code for user interface for LicenseConditionMultiApproval.
    /// </summary>
    public class LicenseConditionMultiApproval : Welririx.UI.Web.Controls.Page
    {
        #region Fields

        //Begin Declaration - DO NOT REMOVE THIS COMMENT
        protected Welririx.UI.Web.Controls.EditBox ebConditionType;
        /// <summary>
        /// Every box binds through Condition, so the bound object must expose a Condition with
        /// these related objects.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebApproval;
        protected Welririx.UI.Web.Controls.EditBox ebAssignedTo;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox5;
        protected Welririx.UI.Web.Controls.HTMLComments HTMLComments2;
        protected Welririx.UI.Web.Controls.EditBox ebApprovedBy;
        protected Welririx.UI.Web.Controls.NavigationBar NBBldgConditions;

        //End of Declaration - DO NOT REMOVE THIS COMMENT
        #endregion

        #region Event Handling

        /// <summary>
        /// Page Load event handler.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Set on every load, postbacks included, so the title is always present.
            HeaderTitle = "Approve Conditions"; 
        }

        #region Control Events

        #endregion

        #endregion

        #region Web Form Designer generated code

        /// <summary>
        /// OnInit.
        /// </summary>
        /// <param name="e">EventArgs.</param>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // The Condition binding paths and the Load handler are set before the base
            // initialization runs.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ebConditionType.Bind = "Condition.ConditionType.Code";
            this.ebApproval.Bind = "Condition.ApprovalCode.Code";
            this.ebAssignedTo.Bind = "Condition.AssignedTo.EmployeeID";
            this.ebApprovedBy.Bind = "Condition.ApprovedBy.EmployeeID";
            this.HTMLComments2.Bind = "Condition.Comments";
            this.Load += new System.EventHandler(this.Page_Load);
        }

        #endregion
    }
}
