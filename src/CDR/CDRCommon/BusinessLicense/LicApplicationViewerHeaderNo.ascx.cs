using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		License viewer header for a user who may not view the license.
	/// </summary>
	public class LicApplicationViewerHeaderNo : System.Web.UI.UserControl
	{
		protected Label labelNoAccess;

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
			this.labelNoAccess.Text = "You do not have the rights to view this license.";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
