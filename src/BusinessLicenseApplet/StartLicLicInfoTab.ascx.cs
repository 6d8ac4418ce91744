using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		License Information tab of the Start License page: category, business and DBA names,
	///		priority, type of business and comments.
	/// </summary>
	public class StartLicLicInfoTab : System.Web.UI.UserControl
	{
		protected EditBox ebLicenseCategory;
		protected EditBox ebBusinessName;
		protected EditBox ebDBAName;
		protected EditBox PriorityEditBox;
		protected DropDownBox ddTypeOfBusiness;
		protected GroupBox gbComments;
		protected EditBox Comments;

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
			this.ebLicenseCategory.Bind = "LicenseApplication.LicenseCategory.Code";
			this.ebBusinessName.Bind = "LicenseApplication.BusinessName";
			this.ebDBAName.Bind = "LicenseApplication.DBAName";
			this.PriorityEditBox.Bind = "LicenseApplication.Priority.Code";
			this.ddTypeOfBusiness.Bind = "LicenseApplication.TypeOfBusiness";
			this.ddTypeOfBusiness.AddItem(new DropDownItem { Value = "None", Text = "None" });
			this.gbComments.GroupBoxTitle = "Comments";
			this.gbComments.Controls.Add(this.Comments);
			this.Comments.Bind = "LicenseApplication.Comments";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
