/*
 * User control that binds an address control to the endorsement's address key.
 * EndorsementSiteUpdateApplet swaps it into its page, and on save it returns that same key to the
 * caller.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// User control for license address.
    /// </summary>
    public class EndorsementUpdateAddress : System.Web.UI.UserControl
    {
        protected Welririx.Property.AddressControl uccLicenseApplicationAddress;


        protected Welririx.UI.Web.Controls.GroupBox hgbAddress;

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
            this.uccLicenseApplicationAddress.Bind = "Endorsement.Address.AddressKey";
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
