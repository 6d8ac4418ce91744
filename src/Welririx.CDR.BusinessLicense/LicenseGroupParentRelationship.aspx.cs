namespace Welririx.CDR.BusinessLicense
{
	#region System and Welririx Namespaces
	using System;
	using Welririx.Core;
	using Welririx.Core.Interface;
	using Welririx.Core.Diagnostics;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
	using Welririx.CDR.Common;
	#endregion

	/// <summary>
	/// Parent relationship popup page. ebAppNo and HTMLComments1 bind under
	/// "ParentChildRelationship", the id under which LicenseGroupParentRelationshipApplet registers
	/// the relationship component.
	/// </summary>
	public class LicenseGroupParentRelationship : Page
	{
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.Button button3;
        protected Welririx.UI.Web.Controls.EditBox ebAppNo;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
        protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;

		private void Page_Load(object sender, System.EventArgs e)
		{
      
		}

		protected override void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			// The bindings are assigned before base.OnInit, so they exist when the base page
			// initializes.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ebAppNo.Bind = "ParentChildRelationship.ParentApplication.LicenseNumber";
			this.HTMLComments1.Bind = "ParentChildRelationship.Comments";
			this.Load += new System.EventHandler(this.Page_Load);
		}
    
	}
}
