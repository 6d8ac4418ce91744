using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// Summary description for LicenseConditionSupervisor.
    /// </summary>
    public class LicenseConditionSupervisor : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Supervisor sign-in page: a user name and a password box inside a group with a navigation
		/// bar.
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupBox gbConditionSupervisor;
		protected Welririx.UI.Web.Controls.NavigationBar nbConditionSupervisor;
		protected Welririx.UI.Web.Controls.EditBox ebUserName;
		protected Welririx.UI.Web.Controls.EditBox ebPassword;
		

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit so the user name binding and the Load
		/// handler exist before the base init runs.
		/// </summary>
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
			this.ID = "LicenseConditionSupervisor";
			this.ebUserName.Bind = "SupervisorApproval.Supervisor.UserName";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// All work is left to the page base class and the bindings.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
