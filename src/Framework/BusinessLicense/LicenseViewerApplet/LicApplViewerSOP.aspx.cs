using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Standard Operating Procedures of the viewed license's type (LicApplicationViewerApplet).
	/// </summary>
	public class LicApplViewerSOP : Welririx.UI.Web.Controls.Page
	{
		public Welririx.UI.Web.Controls.SubProcessBox spbStdOpProc;

		private void Page_Load(object sender, EventArgs e)
		{
			base.HeaderTitle = "LicApplicationViewerApplet";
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
