using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Server;
using Welririx.Core.Security.Client;
using Welririx.Core.Utility;
using Welririx.UI.Web;
using Welririx.UI.Web.Navigation;
using Welririx.UI.Web.Events;
using Welririx.ExceptionHandling;
using Welririx.Security.Client;

namespace Welririx.CDR.BusinessLicense
{
	public class CreateEndorsement : Welririx.UI.Web.Controls.Page
	{
        #region - Controls -

        protected Welririx.UI.Web.Controls.NavigationBar NBCreateEndorsement;
        protected Welririx.UI.Web.Controls.EditBox EBEndorsementType;
        protected Welririx.UI.Web.Controls.HTMLComments htmlEndrComments;
        protected Welririx.UI.Web.Controls.GroupBox gbEndrComments;
        protected Welririx.UI.Web.Controls.DropDownBox ddbEndrStatus;
        protected Welririx.Property.AddressControl uccEndrAddress;
        protected Welririx.UI.Web.Controls.Button btnSOP;
        protected Welririx.UI.Web.Controls.MapDrawer MapDrawer1;
        protected Welririx.UI.Web.Controls.GroupBox GBEndorsement;

        #endregion

        #region - Methods -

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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
