namespace Welririx.CDR.BusinessLicense
{
    using System;

    using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.Core.Data;
	using Welririx.Core.Business;
	using Welririx.Core.PagingParams;
	using Welririx.Core.Interoperability;

	using Welririx.CDR.BusinessLicense;

	/// <summary>
	/// A visual page that changes License information.
	/// </summary>
	public class LicenseChangeAPInfo : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar nbTradeLicenseEdit;
		protected Welririx.UI.Web.Controls.EditBox ProjectNoEditBox;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		/// <summary>
		/// HTMLDescOfWork, GroupBox2, PriorityEditBox, ebLicenseCategory, ddTypeOfBusiness,
		/// ebDBAName and ebBusinessName are found by name in the applet, so renaming any of them
		/// breaks that lookup.
		/// </summary>
		protected Welririx.UI.Web.Controls.HTMLComments HTMLDescOfWork;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		protected Welririx.UI.Web.Controls.EditBox ebApNumber;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.AttachmentsCtl acTradeAttachment;
		protected Welririx.UI.Web.Controls.EditBox PriorityEditBox;
		protected Welririx.UI.Web.Controls.EditBox ebApplTypeDesc;
		protected Welririx.UI.Web.Controls.EditBox ebLicenseType;
		protected Welririx.UI.Web.Controls.EditBox ebLicenseCategory;
		protected Welririx.UI.Web.Controls.DropDownBox ddTypeOfBusiness;
		protected Welririx.UI.Web.Controls.EditBox ebDBAName;
		protected Welririx.UI.Web.Controls.EditBox ebBusinessName;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox3;
		/// <summary>
		/// Its moniker and bind must match the strings CallContactOnClose compares, or the contact
		/// key is never copied.
		/// </summary>
		protected Welririx.UI.Web.Controls.UserControlContainer uccLicensee;
		
	

		/// <summary>
		/// This method is executed when the Page is loaded.
		/// </summary>
		/// <param name="sender">The sending object.</param>
		/// <param name="e">The event arguments for the event.</param>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Overridden method that is called when the Page is initialized.
		/// </summary>
		/// <param name="e">The event arguments for the event.</param>
		protected override void OnInit(System.EventArgs e)
		{
			// Runs before base.OnInit so binds and drop-down items are already set when the base
			// page initializes.
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// Set up page title
			base.HeaderTitle = "Change License Information";
			this.ebApNumber.Bind = "LicenseApplication.LicenseNumber";
			this.ebApNumber.Enabled = false;
			this.ebLicenseType.Bind = "LicenseApplication.LicenseType.LicenseType";
			this.ebApplTypeDesc.Bind = "LicenseApplication.LicenseType.Description";
			this.ebApplTypeDesc.Enabled = false;
			this.ebLicenseCategory.Bind = "LicenseApplication.LicenseCategory.Code";
			this.ddTypeOfBusiness.Bind = "LicenseApplication.TypeOfBusiness";
			foreach (string type in new[] { "Undefined", "Retail", "Wholesale", "Service", "Manufacturing" })
				this.ddTypeOfBusiness.AddItem(new DropDownItem { Value = type, Text = type });
			this.ebBusinessName.Bind = "LicenseApplication.BusinessName";
			this.ebDBAName.Bind = "LicenseApplication.DBAName";
			this.PriorityEditBox.Bind = "LicenseApplication.Priority.Code";
			this.HTMLDescOfWork.Bind = "LicenseApplication.Comments";
			this.uccLicensee.AppletMoniker = "Welririx.Resources.ContactControlApplet";
			this.uccLicensee.Bind = "LicenseApplication.Licensee.ContactKey";
			this.uccLicensee.Required = true;

			// Register event handlers
			this.Load += new System.EventHandler(this.Page_Load);
			
		}
	}
}
