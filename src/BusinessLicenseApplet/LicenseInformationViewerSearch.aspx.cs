/*
 * Code-behind for a license search page built on the framework's InfoViewerPage. During OnInit it
 * binds the license-number edit box to the "SearchApplication.LicenseNumber" path and attaches an
 * empty Page_Load to Load; the first- and last-name boxes get no bind here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.Core.Server;
using Welririx.UI.Web.Events;
using Welririx.ExceptionHandling;
using Welririx.Common;
using Welririx.Common.DAO;
using Welririx.Common.ContactExtensions;
using Welririx.Common.ContactExtensions.Interface;
using Welririx.Contact.Informant.Interface;
using Welririx.Common.LicenseExtensions;
using Welririx.Common.LicenseExtensions.Interface;
using Welririx.Common.ProfessionalLicenseExtensions.Interface;
using Welririx.Common.PropertyExtensions.Interface;
using Welririx.Core.Business;

namespace Welririx.CDR.BusinessLicense
{
	public class LicenseInformationViewerSearch : Welririx.UI.Web.Controls.InfoViewerPage
	{
		/// <summary>
		/// ASP.NET fills these protected fields from the markup controls with matching IDs, so a
		/// renamed markup ID leaves its field null.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar NBLicenseInformationViewer;
		protected Welririx.UI.Web.Controls.EditBox EBLicenseNumber;
		protected Welririx.UI.Web.Controls.EditBox ebLicenseeFirstName;
		protected Welririx.UI.Web.Controls.EditBox ebLicenseeLastName;
		protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer2;
		protected Welririx.UI.Web.Controls.Label lblAddress;
		protected Welririx.UI.Web.Controls.GroupBox GBSearch;
		protected Welririx.UI.Web.Controls.UserControlContainer uccInformationSwap;

        #region - Methods -

		/// <summary>
		/// Attached to Load in InitializeComponent; it does nothing yet, so all data display comes
		/// from the Bind paths.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first, so the Bind path and Load handler are already set
			// when base.OnInit runs.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.EBLicenseNumber.Bind = "SearchApplication.LicenseNumber";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
