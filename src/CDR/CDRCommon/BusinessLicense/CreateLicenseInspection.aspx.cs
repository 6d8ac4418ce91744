using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Create a inspection of a license or an endorsement (CreateLicenseInspectionApplet): the license type's inspection types, the type, assignee, date and description.
	/// </summary>
	public class CreateLicenseInspection : Welririx.UI.Web.Controls.Page
	{
		protected EditBox ebLicenseNumber;
		protected EditBox ebEndorsement;
		protected Grid gTypes;
		protected GridColumn gcTypeCode;
		protected GridColumn gcTypeDescription;
		protected EditBox ebInspectionType;
		protected EditBox ebAssignedTo;
		protected EditBox ebScheduledDate;
		protected HTMLComments htmlDescription;
		protected Button btSave;
		protected Button btCancel;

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
			this.HeaderTitle = "Create Inspection";
			this.ebLicenseNumber.Bind = "LicenseApplication.LicenseNumber";
			this.ebLicenseNumber.Enabled = false;
			this.ebEndorsement.Bind = "Endorsement.EndorsementType.Code";
			this.ebEndorsement.Enabled = false;
			this.gTypes.Bind = "LicenseApplication.LicenseType.LicenseInspectionTypes";
			this.gTypes.AddColumn(this.gcTypeCode).Bind = "Code";
			this.gTypes.AddColumn(this.gcTypeDescription).Bind = "Description";
			this.ebInspectionType.Bind = "Inspection.InspectionType.Code";
			this.ebAssignedTo.Bind = "Inspection.AssignedTo";
			this.ebScheduledDate.Bind = "Inspection.ScheduledDate";
			this.ebScheduledDate.DataType = DataType.Date;
			this.htmlDescription.Bind = "Inspection.Description";
			this.btSave.ClickRuleId = "OnSave";
			this.btCancel.ClickRuleId = "OnCancel";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
