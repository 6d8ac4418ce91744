/*
 * User control with one container field and an empty Page_Load; no bind or wiring is set here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using Welririx.Core;

namespace Welririx.CDR.BusinessLicense
{
	public class LicenseViewerDetailsTab : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.UserControlContainer UserControlUcc;

        /// <summary>
        /// page load event handling
        /// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}	
	}
}
