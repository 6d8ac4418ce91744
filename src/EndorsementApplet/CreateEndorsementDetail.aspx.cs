/*
 * Host page for an endorsement type's detail extension. CreateEndorsementApplet's ShowDetailPage
 * adds that extension to this page's form when the saved CurrentPage is
 * "CreateEndorsementDetail.aspx".
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.ExceptionHandling;

namespace Welririx.CDR.BusinessLicense
{
	public class CreateEndorsementDetail : Welririx.UI.Web.Controls.Page
	{
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.Button button3;
        protected Welririx.UI.Web.Controls.Button button4;
        protected Welririx.UI.Web.Controls.NavigationBar NBCreateEndorsementDetail;

        #region - Methods -
		private void Page_Load(object sender, System.EventArgs e)
		{
			// This is the title for the window
			this.HeaderTitle = "Create Endorsement Detail";
		}
		/// <summary>
		/// Init runs before Load, so the "BusinessLicenseApplet" title set in InitializeComponent
		/// is always replaced by "Create Endorsement Detail" in Page_Load.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{    
            this.HeaderTitle = "BusinessLicenseApplet";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
