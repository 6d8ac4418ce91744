using System;
using System.Web.UI.WebControls;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// User Control used as a blank holder for license application pages.
    /// </summary>
    public class LicApplicationBlank : System.Web.UI.UserControl
    {
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// View state is off, so this holder keeps nothing between postbacks.
        /// </summary>
        private void InitializeComponent()
        {
            this.EnableViewState = false;
            this.Load += new System.EventHandler(this.Page_Load);
        }

    }
}
