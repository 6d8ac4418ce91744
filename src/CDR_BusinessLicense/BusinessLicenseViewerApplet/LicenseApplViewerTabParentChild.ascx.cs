using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Related licenses tab of the license viewer: the license's parent and child licenses.
	/// </summary>
	public class LicenseApplViewerTabParentChild : System.Web.UI.UserControl
	{
		protected Grid grParents;
		protected GridColumn gcParentKey;
		protected GridColumn gcParentLicense;
		protected GridColumn gcParentComments;
		protected Grid grChildren;
		protected GridColumn gcChildKey;
		protected GridColumn gcChildLicense;
		protected GridColumn gcChildComments;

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
			this.gcParentKey.Bind = "ParentChildRelationshipKey";
			this.gcParentLicense.Bind = "ParentApplication.LicenseNumber";
			this.gcParentComments.Bind = "Comments";
			this.grChildren.Bind = "LicenseApplication.ChildrenRelationships";
			this.gcChildKey.Bind = "ParentChildRelationshipKey";
			this.gcChildLicense.Bind = "ChildApplication.LicenseNumber";
			this.gcChildComments.Bind = "Comments";
			foreach (GridColumn c in new[] { gcParentKey, gcParentLicense, gcParentComments }) this.grParents.AddColumn(c);
			foreach (GridColumn c in new[] { gcChildKey, gcChildLicense, gcChildComments }) this.grChildren.AddColumn(c);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
