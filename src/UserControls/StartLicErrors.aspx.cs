using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		License Application Errors page of StartLicErrorsApplet: why a license application can't be saved.
	/// </summary>
	public class StartLicErrors : Page
	{
		protected Grid gdErrors;
		protected GridColumn colError;
		protected GridColumn colDescription;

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
			this.colError.Text = "Error";
			this.colDescription.Text = "Description";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
