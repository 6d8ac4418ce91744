/*
 * Settings form for the business license batch task. Four edit boxes take license criteria and are
 * bound to paths on a LicenseApplication component. The two numeric boxes, day count and records
 * per commit, have no binding; TaskScheduleControlApplet fills and reads them directly by name.
 * Setup runs in OnInit before base.OnInit.
 */
namespace Welririx.CDR.BusinessLicense 
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.CDR;
	using Welririx.Core;	
	using Welririx.UI.Web;
	using Welririx.UI.Web.Events;
	
	using Welririx.Common.WorkflowEngine;
	using Welririx.Core.Logging;
	using Welririx.Common.CustomData;
    using Welririx.Core.Data.Search;
    using Welririx.UI.Web.Controls;
    using Welririx.Core.Data.SearchBuilder;    
    using Welririx.Common.Wizard;
    using Welririx.Common.CustomComponents;
    using Welririx.Core.Data;
    using Welririx.Core.Package;
    using Welririx.Resources;
    using Welririx.Common.AgencyProfile;


	/// <summary>
	///		User control for the business license batch task settings.
	/// </summary>
	public class TaskScheduleControl : System.Web.UI.UserControl
    {
        #region Web Form Designer generated code
        protected Welririx.UI.Web.Controls.EditBox APTypeEditBox;
        protected Welririx.UI.Web.Controls.EditBox ebLicenseCategory;
        protected Welririx.UI.Web.Controls.EditBox ebPriority;
        protected Welririx.UI.Web.Controls.EditBox ebLicenseeLastName;
        /// <summary>
        /// Label for the record title; InitializeComponent gives it no settings.
        /// </summary>
        protected Welririx.UI.Web.Controls.Label lbRecordTitle;
        /// <summary>
        /// Numeric box read by the applet as nNumOfDays.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebNumOfDays;
        protected Welririx.UI.Web.Controls.Label lbNumOfDays;
		/// <summary>
		/// Numeric box read by the applet as nNumOfRecsToCommit.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebNumOfRec;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Bindings and data types must be set before base.OnInit raises Init.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.APTypeEditBox.Bind = "LicenseApplication.LicenseType.LicenseType";
			this.ebLicenseCategory.Bind = "LicenseApplication.LicenseCategory.Code";
			this.ebPriority.Bind = "LicenseApplication.Priority.Code";
			this.ebLicenseeLastName.Bind = "LicenseApplication.Licensee.Identity.LastName";
			this.ebNumOfDays.DataType = Welririx.UI.Web.Controls.DataType.Number;
			this.ebNumOfRec.DataType = Welririx.UI.Web.Controls.DataType.Number;
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
