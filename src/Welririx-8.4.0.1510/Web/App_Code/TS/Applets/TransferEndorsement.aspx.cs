/*
 * Lays out the endorsement transfer page. The source license number binds to
 * LicenseApplication.LicenseNumber. Three buttons fire the popup, load and save rules.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Transfer Endorsement page of LicenseTransferEndorsementApplet: the source license's number (typed or
	///		picked) and its endorsements that can move to this license.
	/// </summary>
	public class TransferEndorsement : Page
	{
		protected EditBox ebSourceLicenseNumber;
		protected Button btnSourceLicensePopup;
		protected Button btnLoadEndorsements;
		/// <summary>
		/// The grid binds to a collection, so it shows one row per endorsement, and its columns
		/// bind to paths on each item rather than to a component id.
		/// </summary>
		protected Grid gEndorsements;
		protected GridColumn gcEndorsementKey;
		protected GridColumn gcEndorsementType;
		protected GridColumn gcStatus;
		protected GridColumn gcMilestone;
		protected GridColumn gcComments;
		protected Button btnSave;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.HeaderTitle = "Transfer Endorsements";
			this.ebSourceLicenseNumber.Bind = "LicenseApplication.LicenseNumber";
			this.btnSourceLicensePopup.ClickRuleId = "OnSourceLicensePopUp";
			this.btnLoadEndorsements.ClickRuleId = "OnLoadEndorsements";
			this.gEndorsements.Bind = "EndorsementCollection";
			this.gcEndorsementKey.Bind = "EndorsementKey";
			this.gcEndorsementType.Bind = "EndorsementType.Code";
			this.gcStatus.Bind = "Status";
			this.gcMilestone.Bind = "ProcessState.Code";
			this.gcComments.Bind = "Comments";
			this.btnSave.ClickRuleId = "OnSaveTransferEndorsement";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
