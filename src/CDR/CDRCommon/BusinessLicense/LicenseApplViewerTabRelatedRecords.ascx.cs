using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		License viewer tab: the license's parent and child licenses, and the applications of other products linked to it.
	/// </summary>
	public class LicenseApplViewerTabRelatedRecords : System.Web.UI.UserControl
	{
		protected Grid grParents;
		protected GridColumn gcParentKey;
		protected GridColumn gcParentNumber;
		protected GridColumn gcParentBusinessName;
		protected GridColumn gcParentComments;
		protected Grid grChildren;
		protected GridColumn gcChildKey;
		protected GridColumn gcChildNumber;
		protected GridColumn gcChildBusinessName;
		protected GridColumn gcChildComments;
		protected UserControlContainer uccRelatedApplications;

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
			this.grParents.Bind = "LicenseApplication.ParentRelationships";
			this.grParents.AddColumn(this.gcParentKey).Bind = "ParentChildRelationshipKey";
			this.grParents.AddColumn(this.gcParentNumber).Bind = "ParentApplication.LicenseNumber";
			this.grParents.AddColumn(this.gcParentBusinessName).Bind = "ParentApplication.BusinessName";
			this.grParents.AddColumn(this.gcParentComments).Bind = "Comments";
			this.grChildren.Bind = "LicenseApplication.ChildrenRelationships";
			this.grChildren.AddColumn(this.gcChildKey).Bind = "ParentChildRelationshipKey";
			this.grChildren.AddColumn(this.gcChildNumber).Bind = "ChildApplication.LicenseNumber";
			this.grChildren.AddColumn(this.gcChildBusinessName).Bind = "ChildApplication.BusinessName";
			this.grChildren.AddColumn(this.gcChildComments).Bind = "Comments";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
