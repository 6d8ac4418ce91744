namespace Welririx.CDR.BusinessLicense {
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Welririx.UI.Web.Controls;
    

    /// <summary>
    ///		Code-behind class for the user control PeriodicInspControl.ascx.
    ///		Make sure any changes made here are reflected in that file.
    ///		</summary>
    public class PeriodicInspControl : System.Web.UI.UserControl {
      
        /// <summary>
        /// Control ids must match the names the applet passes to GetControlValue and
        /// SetControlValue.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox APTypeEditBox;
      
        protected Welririx.UI.Web.Controls.EditBox ebInspType;
      
        protected Welririx.UI.Web.Controls.EditBox ebNumOfRec;
      
        protected Welririx.UI.Web.Controls.EditBox ebNumOfDays;
      
        protected Welririx.UI.Web.Controls.Label Label1;
      
        protected Welririx.UI.Web.Controls.Label lbRecordTitle;

        private void Page_Load(object sender, System.EventArgs e)
        {


        }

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
            this.ebNumOfRec.DataType = Welririx.UI.Web.Controls.DataType.Number;
            this.ebNumOfDays.DataType = Welririx.UI.Web.Controls.DataType.Number;

            this.Load += new System.EventHandler(this.Page_Load);

        }

    }
}
