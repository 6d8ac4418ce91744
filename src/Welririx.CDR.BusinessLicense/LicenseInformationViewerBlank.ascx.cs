namespace Welririx.CDR.BusinessLicense
{
	#region System and Welririx Namespaces
	using System;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	#endregion

	/// <summary>
	/// Blank user control. It declares no controls and only wires Page_Load.
	/// </summary>
	public class LicenseInformationViewerBlank : System.Web.UI.UserControl
	{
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
			this.Load += new EventHandler(this.Page_Load);
		}
	}
}
