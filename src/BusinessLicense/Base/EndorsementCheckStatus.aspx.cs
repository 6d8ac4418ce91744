/*
 * Declares the controls of an endorsement status page and, during page initialization, gives six
 * of them dotted Bind paths that all start at Endorsement, so their values come from that object
 * graph rather than from code here; Page_Load is empty.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
    public class EndorsementCheckStatus : Page
    {
        protected Welririx.UI.Web.Controls.NavigationBar nbBldgCheckApplStatus;
        protected Welririx.UI.Web.Controls.EditBox ebAPNo;
        protected Welririx.UI.Web.Controls.EditBox ebApplicationType;
        protected Welririx.UI.Web.Controls.EditBox ebApplTypeDesc;
        protected Welririx.UI.Web.Controls.GridColumn gcTitle;
        protected Welririx.UI.Web.Controls.GridColumn gcItemDescription;
        protected Welririx.UI.Web.Controls.GridColumn gcItemStatus;
        protected Welririx.UI.Web.Controls.Grid gApplStatus;
        protected Welririx.UI.Web.Controls.GridColumn gcType;
        protected Welririx.UI.Web.Controls.GridColumn gcKey;
        protected Welririx.UI.Web.Controls.EditBox ebStatus;
        protected Welririx.UI.Web.Controls.EditBox ebProcessState;
        protected Welririx.UI.Web.Controls.HTMLComments hcComments;
        protected Welririx.UI.Web.Controls.CheckBox cbShowAll;
        protected Welririx.UI.Web.Controls.GridColumn gcStatus;
        protected Welririx.UI.Web.Controls.GroupBox gbStatus;
        protected Welririx.UI.Web.Controls.Button btRefresh;
        protected Welririx.UI.Web.Controls.GroupBox gbApInfo;
        protected Welririx.UI.Web.Controls.UserControlContainer uccStatusGrids;
        #region Instance Variables
        
        #endregion
        
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        #region Page Setup
        
        protected override void OnInit(System.EventArgs e)
        {
            // Bindings and the Load handler are set before base.OnInit runs, so they are already
            // in place during the base page's own initialization and before the Load event fires.
            InitializeComponent();
            base.OnInit(e);
        }

        #region Web Form Designer generated code

        /// <summary>
        /// The license number is reached through Endorsement.LicenseApplication, while the type,
        /// status and comments come from Endorsement itself or its ProcessState.
        /// </summary>
        private void InitializeComponent()
        {
            this.ebAPNo.Bind = "Endorsement.LicenseApplication.LicenseNumber";
            this.ebApplicationType.Bind = "Endorsement.EndorsementType.Code";
            this.ebApplTypeDesc.Bind = "Endorsement.EndorsementType.Description";
            this.ebStatus.Bind = "Endorsement.Status";
            this.ebProcessState.Bind = "Endorsement.ProcessState.Code";
            this.hcComments.Bind = "Endorsement.ProcessState.Comments";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
        #endregion
    }
}
