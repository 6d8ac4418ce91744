using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		License viewer tab: the professional licenses the license requires, and the contractor licenses associated with it.
	/// </summary>
	public class LicenseApplViewerTabProfessionalLicense : System.Web.UI.UserControl
	{
		protected Grid gRequiredLicenses;
		protected GridColumn gcRequiredKey;
		protected GridColumn gcRequiredType;
		protected GridColumn gcRequiredComments;
		protected Grid gContractorLicenses;
		protected GridColumn gcContractorKey;
		protected GridColumn gcContractorNumber;
		protected GridColumn gcContractorHolder;
		protected GridColumn gcContractorType;
		protected GridColumn gcContractorExpires;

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
			this.gRequiredLicenses.Bind = "LicenseApplication.RequiredLicenses";
			this.gRequiredLicenses.AddColumn(this.gcRequiredKey).Bind = "LicenseRequiredLicenseKey";
			this.gRequiredLicenses.AddColumn(this.gcRequiredType).Bind = "LicenseType";
			this.gRequiredLicenses.AddColumn(this.gcRequiredComments).Bind = "Comments";
			this.gContractorLicenses.Bind = "LicenseApplication.ContractorLicenses";
			this.gContractorLicenses.AddColumn(this.gcContractorKey).Bind = "LicenseContractorLicenseKey";
			this.gContractorLicenses.AddColumn(this.gcContractorNumber).Bind = "ProfessionalLicense.LicenseNumber";
			this.gContractorLicenses.AddColumn(this.gcContractorHolder).Bind = "ProfessionalLicense.Holder";
			this.gContractorLicenses.AddColumn(this.gcContractorType).Bind = "ProfessionalLicense.LicenseType";
			this.gContractorLicenses.AddColumn(this.gcContractorExpires).Bind = "ProfessionalLicense.ExpireDate";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
