using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.Data;
using Welririx.CDR.Common;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Summary description for LicenseDeleteConfirm.
	/// </summary>
	public class LicenseDeleteConfirm : Welririx.UI.Web.Controls.Page
	{
		protected NavigationBar NavigationBar1;
		protected GroupBox GroupBox1;
		protected TextButton tbTradeDeleteConfirm;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// InitializeComponent runs before base.OnInit so the Page_Load handler is attached before
		/// the Load event fires.
		/// </summary>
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
			this.Load += new System.EventHandler(this.Page_Load);

		}
	}
}
