using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		A review of a license (LicenseReviewViewerApplet): license number, type, status, assignee, dates and result.
	/// </summary>
	public class LicenseReviewViewer : Welririx.UI.Web.Controls.Page
	{
		protected EditBox ebLicenseNumber;
		protected EditBox ebReviewType;
		protected EditBox ebSeriesNumber;
		protected EditBox ebDescription;
		protected EditBox ebStatus;
		protected EditBox ebAssignedTo;
		protected EditBox ebDueDate;
		protected EditBox ebResultDate;
		protected HTMLComments htmlComments;
		protected Button btRecordResult;
		protected Button btClose;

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
			this.HeaderTitle = "Review";
			this.ebLicenseNumber.Bind = "Review.LicenseApplication.LicenseNumber";
			this.ebLicenseNumber.Enabled = false;
			this.ebReviewType.Bind = "Review.ReviewType.Code";
			this.ebReviewType.Enabled = false;
			this.ebSeriesNumber.Bind = "Review.SeriesNumber";
			this.ebSeriesNumber.Enabled = false;
			this.ebDescription.Bind = "Review.Description";
			this.ebDescription.Enabled = false;
			this.ebStatus.Bind = "Review.Status";
			this.ebStatus.Enabled = false;
			this.ebAssignedTo.Bind = "Review.AssignedTo";
			this.ebAssignedTo.Enabled = false;
			this.ebDueDate.Bind = "Review.DueDate";
			this.ebDueDate.Enabled = false;
			this.ebResultDate.Bind = "Review.ResultDate";
			this.ebResultDate.Enabled = false;
			this.htmlComments.Bind = "Review.Comments";
			this.htmlComments.Enabled = false;
			this.btRecordResult.ClickRuleId = "OnRecordResult";
			this.btClose.ClickRuleId = "OnClose";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
