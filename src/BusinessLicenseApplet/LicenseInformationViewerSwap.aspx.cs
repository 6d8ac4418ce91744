/*
 * User control that shows a license application's type and licensee names. During OnInit it binds
 * three edit boxes to paths under "LicenseApplication" and attaches an empty Page_Load. The other
 * containers, tab controls, the map drawer and the button are declared but get no settings here.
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
using Welririx.Common.ProfessionalLicenseExtensions.Interface;
using Welririx.Common.PropertyExtensions.Interface;
using Welririx.Common.LicenseExtensions;
using Welririx.Common.LicenseExtensions.Interface;

namespace Welririx.CDR.BusinessLicense
{
	public class LicenseInformationViewerSwap : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.UserControlContainer uccHeader;
		protected Welririx.UI.Web.Controls.UserControlContainer uccTabPages;
		protected Welririx.UI.Web.Controls.EditBox ebLicenseType;
		protected Welririx.UI.Web.Controls.UserControlContainer uccAddress;
		/// <summary>
		/// Bound to LicenseApplication.Licensee.FirstName in InitializeComponent, not to a separate
		/// primary-applicant field.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebPrimaryAppl;
		/// <summary>
		/// Bound to LicenseApplication.Licensee.LastName, the partner of the first-name box above.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebPrimaryApplLastName;
		protected Welririx.UI.Web.Controls.TabPane tpApplInfo;
		/// <summary>
		/// No ClickRuleId is set here, unlike the btnSOP buttons on the endorsement pages, which
		/// use "OpenSOP".
		/// </summary>
		protected Welririx.UI.Web.Controls.Button btnSOP;
		protected Welririx.UI.Web.Controls.MapDrawer mdAddressGIS;
		protected Welririx.UI.Web.Controls.TabPage tpRelatedCDR;
		protected Welririx.UI.Web.Controls.GroupBox GBInformation;

#region - Web Methods -

		private void Page_Load(object sender, System.EventArgs e)
		{

		}
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Binds are set in InitializeComponent before base.OnInit so they are in place when
			// the base user control initializes.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.ebLicenseType.Bind = "LicenseApplication.LicenseType.LicenseType";
			this.ebPrimaryAppl.Bind = "LicenseApplication.Licensee.FirstName";
			this.ebPrimaryApplLastName.Bind = "LicenseApplication.Licensee.LastName";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
