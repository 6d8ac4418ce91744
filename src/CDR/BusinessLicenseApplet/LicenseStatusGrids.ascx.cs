/*
 * Sets up the eight status grids of a user control when it initializes: InitializeComponent adds
 * each grid's columns in display order and names the grid's key column. Seven grids are keyed by a
 * fourth column that is always hidden. The required-fields grid is keyed by its visible
 * description column instead.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		The status grids of Check License Status: one grid per kind of check of the current milestone
	///		(required fields, open cases, conditions, endorsements, miscellaneous, fees, inspections, reviews).
	///		A grid's rows are its checks (keyed by the check's key); each check's records are its sub-rows.
	///		Required fields are keyed by the field.
	/// </summary>
	public class LicenseStatusGrids : System.Web.UI.UserControl
	{
		/// <summary>
		/// This grid has no hidden key column; KeyColumn names gcItemDescriptionRF, so its rows are
		/// keyed by the field's description.
		/// </summary>
		protected Grid gRequiredStatus;
		protected GridColumn gcItemDescriptionRF;
		protected GridColumn gcStatusRF;
		protected GridColumn gcTitleRF;
		protected Grid gOpenCaseStatus;
		protected GridColumn gcStatusOC;
		protected GridColumn gcTitleOC;
		protected GridColumn gcItemStatusOC;
		/// <summary>
		/// Each hidden column here is both set HideAlways and named as its grid's KeyColumn. A new
		/// grid of this kind needs both steps.
		/// </summary>
		protected GridColumn gcProcessStateKeyOC;
		protected Grid gCondStatus;
		protected GridColumn gcStatusC;
		protected GridColumn gcTitleC;
		protected GridColumn gcItemStatusC;
		protected GridColumn gcProcessStateKeyC;
		protected Grid gEndorsementStatus;
		protected GridColumn gcStatusE;
		protected GridColumn gcTitleE;
		protected GridColumn gcItemStatusE;
		protected GridColumn gcProcessStateKeyE;
		protected Grid gMiscStatus;
		protected GridColumn gcStatusM;
		protected GridColumn gcTitleM;
		protected GridColumn gcItemDescriptionM;
		protected GridColumn gcProcessStateKeyM;
		protected Grid gFeeStatus;
		protected GridColumn gcStatusFee;
		protected GridColumn gcTitleFee;
		protected GridColumn gcItemStatusFee;
		protected GridColumn gcProcessStateKeyFee;
		protected Grid gInspStatus;
		protected GridColumn gcStatusI;
		protected GridColumn gcTitleI;
		protected GridColumn gcItemStatusI;
		protected GridColumn gcProcessStateKeyI;
		protected Grid grevStatus;
		protected GridColumn gcStatusR;
		protected GridColumn gcTitleR;
		protected GridColumn gcItemStatusR;
		protected GridColumn gcProcessStateKeyR;

		/// <summary>
		/// Nothing happens on load; InitializeComponent wires this handler to Load.
		/// </summary>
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
			// The grids get their columns and keys in InitializeComponent before the base
			// initialization runs.
			base.OnInit(e);
		}

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.gRequiredStatus.KeyColumn = "gcItemDescriptionRF";
			this.gRequiredStatus.AddColumn(this.gcItemDescriptionRF);
			this.gRequiredStatus.AddColumn(this.gcStatusRF);
			this.gRequiredStatus.AddColumn(this.gcTitleRF);
			this.gOpenCaseStatus.AddColumn(this.gcStatusOC);
			this.gOpenCaseStatus.AddColumn(this.gcTitleOC);
			this.gOpenCaseStatus.AddColumn(this.gcItemStatusOC);
			this.gOpenCaseStatus.AddColumn(this.gcProcessStateKeyOC);
			this.gcProcessStateKeyOC.HideAlways = true;
			this.gOpenCaseStatus.KeyColumn = "gcProcessStateKeyOC";
			this.gCondStatus.AddColumn(this.gcStatusC);
			this.gCondStatus.AddColumn(this.gcTitleC);
			this.gCondStatus.AddColumn(this.gcItemStatusC);
			this.gCondStatus.AddColumn(this.gcProcessStateKeyC);
			this.gcProcessStateKeyC.HideAlways = true;
			this.gCondStatus.KeyColumn = "gcProcessStateKeyC";
			this.gEndorsementStatus.AddColumn(this.gcStatusE);
			this.gEndorsementStatus.AddColumn(this.gcTitleE);
			this.gEndorsementStatus.AddColumn(this.gcItemStatusE);
			this.gEndorsementStatus.AddColumn(this.gcProcessStateKeyE);
			this.gcProcessStateKeyE.HideAlways = true;
			this.gEndorsementStatus.KeyColumn = "gcProcessStateKeyE";
			this.gMiscStatus.AddColumn(this.gcStatusM);
			this.gMiscStatus.AddColumn(this.gcTitleM);
			this.gMiscStatus.AddColumn(this.gcItemDescriptionM);
			this.gMiscStatus.AddColumn(this.gcProcessStateKeyM);
			this.gcProcessStateKeyM.HideAlways = true;
			this.gMiscStatus.KeyColumn = "gcProcessStateKeyM";
			this.gFeeStatus.AddColumn(this.gcStatusFee);
			this.gFeeStatus.AddColumn(this.gcTitleFee);
			this.gFeeStatus.AddColumn(this.gcItemStatusFee);
			this.gFeeStatus.AddColumn(this.gcProcessStateKeyFee);
			this.gcProcessStateKeyFee.HideAlways = true;
			this.gFeeStatus.KeyColumn = "gcProcessStateKeyFee";
			this.gInspStatus.AddColumn(this.gcStatusI);
			this.gInspStatus.AddColumn(this.gcTitleI);
			this.gInspStatus.AddColumn(this.gcItemStatusI);
			this.gInspStatus.AddColumn(this.gcProcessStateKeyI);
			this.gcProcessStateKeyI.HideAlways = true;
			this.gInspStatus.KeyColumn = "gcProcessStateKeyI";
			this.grevStatus.AddColumn(this.gcStatusR);
			this.grevStatus.AddColumn(this.gcTitleR);
			this.grevStatus.AddColumn(this.gcItemStatusR);
			this.grevStatus.AddColumn(this.gcProcessStateKeyR);
			this.gcProcessStateKeyR.HideAlways = true;
			this.grevStatus.KeyColumn = "gcProcessStateKeyR";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
