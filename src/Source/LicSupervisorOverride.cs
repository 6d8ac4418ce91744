namespace Welririx.CDR.BusinessLicense
{
	using System;
	using System.Web;
	using System.ComponentModel; 
	using System.Xml.Serialization;

	using Welririx.ExchangeTypes;
	using Welririx.Core;
	using Welririx.MultiValueCollection;
	using Welririx.Exceptions;
	using Welririx.Core.Object;
	using Welririx.Core.Business;
	using Welririx.Security;
	using Welririx.SearchManager;
	using Welririx.CDR.Common;
	using Welririx.Core.BatchProcessing;
	using Welririx.Core.AccessControl;
	
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	/// <summary>
	/// Supervisor override page
	/// </summary>
	public class LicSupervisorOverride : Welririx.UI.Web.Controls.Page 
	{
		/// <summary>
		/// Field bindings are set in InitializeComponent. ebPassword has no bind; the applet reads
		/// it by control name.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebLicenseNumber;
		protected Welririx.UI.Web.Controls.EditBox ebCurrentMilestone;
		protected Welririx.UI.Web.Controls.EditBox ebNextMilestone;
		protected Welririx.UI.Web.Controls.EditBox ebUserName;
		protected Welririx.UI.Web.Controls.EditBox ebPassword;

		private void Page_Load(object sender, System.EventArgs e)
		{
			
		}
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs first, so the binds and the Load handler are in place
            // before base.OnInit.
            base.OnInit(e);
        }
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			ebLicenseNumber.Bind = "LicenseApplication.LicenseNumber";
			ebCurrentMilestone.Bind = "SupervisorApproval.MilestoneFrom.Code";
			ebNextMilestone.Bind = "SupervisorApproval.MilestoneTo.Code";
			ebUserName.Bind = "SupervisorApproval.Supervisor.UserName";
			HeaderTitle =  "Primary Applicant Confirmation";
			this.Load += new System.EventHandler(this.Page_Load);

		}
    	#region CONSTRUCTOR DECLARATION

		/// <summary>
		/// LicSupervisorOverride constructor
		/// </summary>
		public LicSupervisorOverride() 															
		{	 
		}
		#endregion		
	}
}
