using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Create a review of a license or an endorsement (CreateLicenseReviewApplet): the license type's review types, the type, assignee, date and description.
	/// </summary>
	public class CreateLicenseReview : Welririx.UI.Web.Controls.Page
	{
		protected EditBox ebLicenseNumber;
		protected EditBox ebEndorsement;
		protected Grid gTypes;
		protected GridColumn gcTypeCode;
		protected GridColumn gcTypeDescription;
		protected EditBox ebReviewType;
		protected EditBox ebAssignedTo;
		protected EditBox ebDueDate;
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
			this.HeaderTitle = "Create Review";
			this.ebLicenseNumber.Bind = "LicenseApplication.LicenseNumber";
			this.ebLicenseNumber.Enabled = false;
			this.ebEndorsement.Bind = "Endorsement.EndorsementType.Code";
			this.ebEndorsement.Enabled = false;
			this.gTypes.Bind = "LicenseApplication.LicenseType.LicenseReviewTypes";
			this.gTypes.AddColumn(this.gcTypeCode).Bind = "Code";
			this.gTypes.AddColumn(this.gcTypeDescription).Bind = "Description";
			this.ebReviewType.Bind = "Review.ReviewType.Code";
			this.ebAssignedTo.Bind = "Review.AssignedTo";
			this.ebDueDate.Bind = "Review.DueDate";
			this.ebDueDate.DataType = DataType.Date;
			this.htmlDescription.Bind = "Review.Description";
			this.btSave.ClickRuleId = "OnSave";
			this.btCancel.ClickRuleId = "OnCancel";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
