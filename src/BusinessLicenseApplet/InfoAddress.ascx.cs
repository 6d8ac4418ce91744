using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Primary address entry of the Start License Sites tab.
	/// </summary>
	public class InfoAddress : System.Web.UI.UserControl
	{
		protected Welririx.Property.AddressControl uccLicApplicationAddress;

		private void Page_Load(object sender, System.EventArgs e)
		{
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.uccLicApplicationAddress.Bind = "LicenseApplication.Address.AddressKey";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
