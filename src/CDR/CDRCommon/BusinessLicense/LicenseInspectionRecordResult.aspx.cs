using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Record the result of the inspections picked (LicenseInspectionRecordResultApplet and its group form): Passed or Failed, its date and a comment.
	/// </summary>
	public class LicenseInspectionRecordResult : Welririx.UI.Web.Controls.Page
	{
		protected Grid gInspections;
		protected GridColumn gcInspectionKey;
		protected GridColumn gcLicenseNumber;
		protected GridColumn gcDescription;
		protected GridColumn gcStatus;
		protected GridColumn gcScheduledDate;
		protected DropDownBox ddResult;
		protected EditBox ebResultDate;
		protected HTMLComments htmlComments;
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
			this.HeaderTitle = "Record Inspection Results";
			this.gInspections.Bind = "Inspections";
			this.gInspections.AddColumn(this.gcInspectionKey).Bind = "InspectionKey";
			this.gInspections.AddColumn(this.gcLicenseNumber).Bind = "LicenseApplication.LicenseNumber";
			this.gInspections.AddColumn(this.gcDescription).Bind = "Description";
			this.gInspections.AddColumn(this.gcStatus).Bind = "Status";
			this.gInspections.AddColumn(this.gcScheduledDate).Bind = "ScheduledDate";
			this.ddResult.AddItem(new DropDownItem { Text = LicenseActivity.Passed, Value = LicenseActivity.Passed });
			this.ddResult.AddItem(new DropDownItem { Text = LicenseActivity.Failed, Value = LicenseActivity.Failed });
			this.ddResult.Bind = "Result.Status";
			this.ebResultDate.Bind = "Result.ResultDate";
			this.ebResultDate.DataType = DataType.Date;
			this.htmlComments.Bind = "Result.Comments";
			this.btSave.ClickRuleId = "OnSave";
			this.btCancel.ClickRuleId = "OnCancel";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
