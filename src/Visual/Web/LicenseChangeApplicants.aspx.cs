namespace Welririx.CDR.BusinessLicense
{
	using System;

	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// A visual page that allows capture of the change applicants.
	/// </summary>
	public class LicenseChangeApplicants : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.EditBox ebApNumber;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddApplicant;
		protected Welririx.UI.Web.Controls.MenuCommand mcUpdateApplicant;
		protected Welririx.UI.Web.Controls.MenuCommand mcDeleteApplicant;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		protected Welririx.UI.Web.Controls.NavigationBar nbTradeChangeApplicants;
		/// <summary>
		/// The column binds set on gcApplicantKey through gcLicensee are relative to each item of
		/// LicenseApplication.LicenseContacts, the grid's own bind.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gApplicants;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantKey;
		protected Welririx.UI.Web.Controls.GridColumn gcLastName;
		protected Welririx.UI.Web.Controls.GridColumn gcFirstName;
		protected Welririx.UI.Web.Controls.GridColumn gcContactType;
		protected Welririx.UI.Web.Controls.GridColumn gcLicensee;
		protected Welririx.UI.Web.Controls.UserControlContainer UccLicenseContact;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox3;
		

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
			// Runs before base.OnInit so the page ID, title and binds are already set when the
			// base page initializes.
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
			base.HeaderTitle = "Change Applicants";

			this.ID = "LicenseChangeApplicants";
			this.ebApNumber.Bind = "LicenseApplication.LicenseNumber";
			this.gApplicants.Bind = "LicenseApplication.LicenseContacts";
			this.gcApplicantKey.Bind = "ApplicantKey";
			this.gcLastName.Bind = "Contact.LastName";
			this.gcFirstName.Bind = "Contact.FirstName";
			this.gcContactType.Bind = "ContactType";
			this.gcLicensee.Bind = "IsLicensee";

			// Register event handlers
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
