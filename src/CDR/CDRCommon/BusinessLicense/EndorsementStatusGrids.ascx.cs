using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// User Control for endorsement status grids.
    /// </summary>
    public class EndorsementStatusGrids : System.Web.UI.UserControl
    {
      protected void Page_Load(object sender, System.EventArgs e)
      {

      }

        protected override void OnInit(System.EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
