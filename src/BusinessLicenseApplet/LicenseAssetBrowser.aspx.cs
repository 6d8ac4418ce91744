using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.CDR.BusinessLicense;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// Holds only the asset control and its group box. This class adds no logic beyond the empty
    /// Load handler.
    /// </summary>
    public class LicenseAssetBrowser : System.Web.UI.UserControl
    {
        /// <summary>
        /// Filled from the markup control with this ID, so renaming only one side leaves it null.
        /// </summary>
        protected Welririx.UI.Web.Controls.AssetControl AssetControl1;
        protected Welririx.UI.Web.Controls.GroupBox hgbAsset;

        private void Page_Load(object sender, System.EventArgs e)
        {

        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
