namespace Welririx.CDR.BusinessLicense
{
	using System;
	using Welririx.CDR.BusinessLicense;
	using Welririx.UI.Web.Controls;
	using Welririx.Constants;
	using Welririx.NavigationManager;

	public class LicenseChangeSiteProperty : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.Property.AddressControl uccLicApplicationAddress;
		protected Welririx.UI.Web.Controls.UCCBindOverride uccBindOverride1;
		protected Welririx.UI.Web.Controls.UserControlContainer ctlInfo;
		protected Welririx.UI.Web.Controls.Grid grAssocProp;
		protected Welririx.UI.Web.Controls.Button btFill;
		protected Welririx.UI.Web.Controls.EditBox ebApNumber;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			base.OnInit(e);
		}
		private void InitializeComponent()
		{
			this.HeaderTitle = "Change Site/Property";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
