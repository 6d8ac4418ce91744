namespace Welririx.CDR.BusinessLicense
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	/// <summary>
	///		Summary description for LicenseViewerRelationshipEditorChild.
	/// </summary>
	public class LicenseViewerRelationshipEditorChild : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Shows the child application's license number and the relationship comments, both bound
		/// through ParentChildRelationship. HeaderTitle is set in designer code and again on Load.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebLicNo;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.NavigationBar NBLicenseViewerRelationshipEditorChild;
		

		private void Page_Load(object sender, System.EventArgs e)
		{
			HeaderTitle = "BusinessLicenseApplet";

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
			this.HeaderTitle = "BusinessLicenseApplet";
			this.ebLicNo.Bind = "ParentChildRelationship.ChildApplication.LicenseNumber";
			this.HTMLComments1.Bind = "ParentChildRelationship.Comments";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
