using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using Welririx.Core;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Page that shows the status of a license application.
	/// </summary>
	public class LicenseApplicationStatus : Page
	{
		protected GroupBox GroupBox1;
		protected TextButton tbBeginMsg;
		protected TextButton tbZoomMsg;
		protected TextButton tbEndMsg;
		protected EditBox ebProcessState;
		protected HTMLComments HTMLProcessStateComments;
		protected Button btCheckStatus;
		protected NavigationBar nbApplicationStatus;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}
		#region Web Form Designer generated code

		/// <summary>
		/// ebProcessState and HTMLProcessStateComments are bound through "LicenseApplication".
		/// LicenseApplicationStatusApplet registers that ID and loads the application before it
		/// opens this page.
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.tbBeginMsg.Click += new System.EventHandler(this.tbBeginMsg_Click);
			this.ebProcessState.Bind = "LicenseApplication.ProcessState.Code";
			this.HTMLProcessStateComments.Bind = "LicenseApplication.ProcessState.Comments";
			this.HeaderTitle = "License Status";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void tbBeginMsg_Click(object sender, System.EventArgs e)
		{
		}
	}
}
