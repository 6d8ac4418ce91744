using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.Core;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Page shown after a license application has been saved.
	/// </summary>
	public class LicenseApplicationAfterSave : Page
	{
		protected GroupBox GroupBox1;
		protected TextTemplate TextTemplate1;
		protected TextTemplate TextTemplate2;
		protected TextTemplate Texttemplate3;
        protected TextTemplate Texttemplate4;
		protected Button btCheckStatus;
		protected TextTemplate ttTitle;
		protected TextTemplate ttGroupAdd;
		protected UserControlContainer uccBulkAddApplications;
		protected HTMLComments HTMLComments1;
		protected GroupBox GroupBox2;

		protected NavigationBar NavigationBar1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}
		#region Web Form Designer generated code

		/// <summary>
		/// Labels are added in order. ttTitle's second label and Texttemplate4 open
		/// LicApplicationViewerApplet, Texttemplate3 opens LicenseFeePayApplet, and ttGroupAdd ends
		/// with an empty label.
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
			this.ttTitle.Labels.Add(new Label { Text = "License application saved:" });
			this.ttTitle.Labels.Add(new Label { InfoViewer = "LicApplicationViewerApplet" });
			this.Texttemplate3.Labels.Add(new Label { Text = "Pay fees", InfoViewer = "LicenseFeePayApplet" });
			this.Texttemplate4.Labels.Add(new Label { Text = "View license", InfoViewer = "LicApplicationViewerApplet" });
			this.ttGroupAdd.Labels.Add(new Label { Text = "Group add", InfoViewer = "LicenseBulkAddApplet" });
			this.ttGroupAdd.Labels.Add(new Label());
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
