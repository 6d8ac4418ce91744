using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Change Applicants page for several licenses: the change (add, remove or replace), the applicant's
	///		contact (swapped into uccLicenseContactSwap), its role and capacity.
	/// </summary>
	public class LicenseChangeMultiApplicant : Page
	{
		protected DropDownBox ddbChangeType;
		protected UserControlContainer uccLicenseContactSwap;
		protected DropDownBox ddbApplicantType;
		protected EditBox ebCapacityType;
		protected EditBox ebEffectiveDate;
		protected EditBox ebExpireDate;
		protected EditBox PropOwnerEditComments;
		protected CheckBox cbRespAccountHolder;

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
			base.HeaderTitle = "Change Applicants";
			foreach (string change in new[] { "Add", "Remove", "Replace" })
				this.ddbChangeType.AddItem(new DropDownItem { Value = change, Text = change });
			this.ddbApplicantType.Bind = "LicenseContact.ContactType";
			foreach (string type in new[] { "Licensee", "AssocLicensee", "Licensed", "LicensedVending", "ContactOnlyIndividual", "legalAgent", "OtherContact", "MailingAddress" })
				this.ddbApplicantType.AddItem(new DropDownItem { Value = type, Text = type });
			this.ebCapacityType.Bind = "LicenseContact.Capacity.Code";
			this.cbRespAccountHolder.Bind = "LicenseContact.IsRespAccountHolder";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
