using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Util;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Styling;
using Welririx.CDR.BusinessLicense;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Summary description for LicenseStdOperatingProcedures.
	/// </summary>
	public class LicenseStdOperatingProcedures : Welririx.UI.Web.Controls.Page
	{
		public Welririx.UI.Web.Controls.SubProcessBox spbStdOpProc;
		protected NavigationBar NBLicenseStdOperatingProcedures;
               
        private void Page_Load(object sender, EventArgs e)
        {
			// Assigned here on every load as well as in InitializeComponent, so each request ends
			// with this applet's header title.
			base.HeaderTitle = "BusinessLicenseApplet"; //default header title must be this applet.	
        }

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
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
			base.HeaderTitle = "BusinessLicenseApplet"; //default header title must be this applet.	
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

   	}
}
