using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		A inspection of a license (LicenseInspectionViewerApplet): license number, type, status, assignee, dates and result.
	/// </summary>
	public class LicenseInspectionViewer : Welririx.UI.Web.Controls.Page
	{
		protected EditBox ebLicenseNumber;
		protected EditBox ebInspectionType;
		protected EditBox ebSeriesNumber;
		protected EditBox ebDescription;
		protected EditBox ebStatus;
		protected EditBox ebAssignedTo;
		protected EditBox ebScheduledDate;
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
			this.HeaderTitle = "Inspection";
			this.ebLicenseNumber.Bind = "Inspection.LicenseApplication.LicenseNumber";
			this.ebLicenseNumber.Enabled = false;
			this.ebInspectionType.Bind = "Inspection.InspectionType.Code";
			this.ebInspectionType.Enabled = false;
			this.ebSeriesNumber.Bind = "Inspection.SeriesNumber";
			this.ebSeriesNumber.Enabled = false;
			this.ebDescription.Bind = "Inspection.Description";
			this.ebDescription.Enabled = false;
			this.ebStatus.Bind = "Inspection.Status";
			this.ebStatus.Enabled = false;
			this.ebAssignedTo.Bind = "Inspection.AssignedTo";
			this.ebAssignedTo.Enabled = false;
			this.ebScheduledDate.Bind = "Inspection.ScheduledDate";
			this.ebScheduledDate.Enabled = false;
			this.ebResultDate.Bind = "Inspection.ResultDate";
			this.ebResultDate.Enabled = false;
			this.htmlComments.Bind = "Inspection.Comments";
			this.htmlComments.Enabled = false;
			this.btRecordResult.ClickRuleId = "OnRecordResult";
			this.btClose.ClickRuleId = "OnClose";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
