/*
 * Confirmation page for changing the associated account; OnInit sets HeaderTitle to "Change
 * Associated Account" and attaches an empty Page_Load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Welririx.Core;
using Welririx.UI.Web;
using Welririx.Core.Server;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.ExceptionHandling;

namespace Welririx.CDR.BusinessLicense
{
	public class LicensePrimaryChkBillAcctChng : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Declared but given no text or bind here.
		/// </summary>
		protected Welririx.UI.Web.Controls.Label lblPromptText;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

        #region - Methods -

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Same order as the other pages: InitializeComponent sets the title before base.OnInit
		/// runs.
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
			this.HeaderTitle = "Change Associated Account";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
