using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Select a site page of LicenseAssociatedPropertySelectApplet: the kind of site, its entry (swapped
	///		into ctlInfo) and the site's relationship, status, dates and comments.
	/// </summary>
	public class LicenseAssociatedPropertySelect : Page
	{
		protected DropDownBox ddbSiteType;
		protected UserControlContainer ctlInfo;
		protected GroupBox GroupBox1;
		protected EditBox ebRelationship;
		protected EditBox ebStatus;
		protected EditBox ebStart;
		protected EditBox ebEnd;
		protected Label labelComments;
		protected HTMLComments htmlComments;
		protected Button btnSave;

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
			this.ddbSiteType.AddItem(new DropDownItem { ID = "ddiAddress", Value = "address", Text = "Address" });
			this.ebRelationship.Bind = "AssociatedProperty.SiteRelationship.Code";
			this.ebStatus.Bind = "AssociatedProperty.SiteStatus.Code";
			this.ebStart.Bind = "AssociatedProperty.StartDateTime";
			this.ebEnd.Bind = "AssociatedProperty.EndDateTime";
			this.htmlComments.Bind = "AssociatedProperty.Comments";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
