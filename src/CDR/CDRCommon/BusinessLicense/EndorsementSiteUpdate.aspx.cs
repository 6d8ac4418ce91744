/*
 * Modal page for changing an endorsement's address. It hosts the container ctlInfo, into which
 * EndorsementSiteUpdateApplet swaps the address user control. Its three buttons are routed by rule
 * id to that applet's save, clear and close handlers.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// Page for endorsement address updates.
    /// </summary>
    public class EndorsementSiteUpdate : Page
    {
        #region Web Form Designer generated code
        protected Welririx.UI.Web.Controls.NavigationBar nbEndrAddr;

        protected Welririx.UI.Web.Controls.UserControlContainer ctlInfo;

        protected Welririx.UI.Web.Controls.Button button1;

        protected Welririx.UI.Web.Controls.Button button2;

        protected Welririx.UI.Web.Controls.Button button3;

        protected Welririx.UI.Web.Controls.GroupBox gbEndrAddr;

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
            this.button1.ClickRuleId = "OnSaveEndorsementAddress";
            this.button2.ClickRuleId = "OnClearEndorseAddr";
            this.button3.ClickRuleId = "OnSiteClosed";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

    }
}
