namespace Welririx.CDR.BusinessLicense
{
	#region System and Welririx Namespaces
	using System;
	using Welririx.Core;
	using Welririx.Core.Interface;
	using Welririx.Core.Diagnostics;
	using Welririx.UI.Web.Controls;
	#endregion

	/// <summary>
	/// Page shell for the license application applicant view. Its controls are declared here and
	/// set up in the markup. Only the header title and the Load handler are set in code.
	/// </summary>
	public class LicenseContactEditDetail : Page
	{
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.MenuCommand menuView;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.MenuCommand mcSelectProperty;
        protected Welririx.UI.Web.Controls.MenuCommand mcShowVicinity;
        protected Welririx.Property.AddressControl uccTradeLicenseAddress;
        protected Welririx.UI.Web.Controls.UCCBindOverride uccBindOverride1;
        protected Welririx.UI.Web.Controls.UserControlContainer UccLicenseContact;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.Grid gLicApplicantGrid;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so the title and Load handler are in
			// place before the base page initializes.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.HeaderTitle = "License Application Applicant";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
