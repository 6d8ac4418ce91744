using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		The contractor licenses associated with a license (LicenseChangeContractorLicenseApplet).
	/// </summary>
	public class LicenseChangeContractorLicense : Welririx.UI.Web.Controls.Page
	{
		protected EditBox ebApNumber;
		protected EditBox ebContractorLicenseNumber;
		protected Button btnAdd;
		protected Grid gContractorLicenses;
		protected GridColumn gcKey;
		protected GridColumn gcNumber;
		protected GridColumn gcHolder;
		protected GridColumn gcType;
		protected GridColumn gcExpires;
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
			this.HeaderTitle = "Change Contractor Licenses";
			this.ebApNumber.Bind = "LicenseApplication.LicenseNumber";
			this.ebApNumber.Enabled = false;
			this.btnAdd.ClickRuleId = "OnContractorLicenseAdd";
			this.gContractorLicenses.Bind = "LicenseApplication.ContractorLicenses";
			this.gcKey.Bind = "LicenseContractorLicenseKey";
			this.gcNumber.Bind = "ProfessionalLicense.LicenseNumber";
			this.gcHolder.Bind = "ProfessionalLicense.Holder";
			this.gcType.Bind = "ProfessionalLicense.LicenseType";
			this.gcExpires.Bind = "ProfessionalLicense.ExpireDate";
			this.btnSave.ClickRuleId = "OnChangeContractorLicenseSave";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
