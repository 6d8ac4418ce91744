namespace Welririx.CDR.BusinessLicense
{
	#region System and Welririx Namespaces
	using System;
	using Welririx.Core;
	using Welririx.Core.Interface;
	using Welririx.UI.Web.Controls;
	#endregion

	/// <summary>
	/// Blank viewer variant with a group box and a no-access label. Neither control is set in code
	/// here, so what it shows comes from its markup.
	/// </summary>
	public class LicenseInformationViewerBlankGB : System.Web.UI.UserControl
	{
        protected Welririx.UI.Web.Controls.GroupBox GBInformation;
        protected Welririx.UI.Web.Controls.Label labelNoAccess;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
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
