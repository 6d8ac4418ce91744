/*
 * Code-behind for an InfoViewerPage that declares a form with edit boxes for log type, from and to
 * dates, total time, and who started and stopped it, plus a navigation bar, group box and comments
 * control. Page_Load is empty, so the class adds no load-time logic of its own.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
public partial class BusinessLicenseInformationViewerEventLogGridUpdate : InfoViewerPage
{
    protected HtmlForm Form1;
    protected EditBox ebLogType;
    protected EditBox ebLogFromDate;
    protected EditBox ebTotalTime;
    protected EditBox ebStartedBy;
    protected EditBox ebStoppedBy;
    protected EditBox ebLogToDate;
    protected NavigationBar NavigationBar1;
    protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
    protected HTMLComments HTMLComments1;

    #region Protected Properties

    protected void Page_Load(object sender, EventArgs e)
    {

    }
    #endregion
}
}
