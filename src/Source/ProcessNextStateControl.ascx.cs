namespace Welririx.CDR.BusinessLicense {
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Welririx.UI.Web.Controls;
    using System.Xml.Serialization;


    /// <summary>
    ///		Code-behind class for the user control ProcessNextStateControl.ascx.
    ///		Make sure any changes made here are reflected in that file.
    ///		</summary>
    public class ProcessNextStateControl : System.Web.UI.UserControl {
      
        protected Welririx.UI.Web.Controls.EditBox ebLicType;
      
        protected Welririx.UI.Web.Controls.EditBox ebCategory;
      
        protected Welririx.UI.Web.Controls.EditBox ebPriority;
      
        protected Welririx.UI.Web.Controls.EditBox ebNumOfRec;
      
        protected Welririx.UI.Web.Controls.Label Label1;
      
        protected Welririx.UI.Web.Controls.Label lbRecordTitle;

        /// <summary>
        /// Filled from the enum names, so each item's value and text equal a
        /// ProcessLicenseNextStateFilterBy member name.
        /// </summary>
        protected Welririx.UI.Web.Controls.DropDownBox ddbFilterBy;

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
            foreach (string filterBy in Enum.GetNames(typeof(ProcessLicenseNextStateFilterBy)))
                this.ddbFilterBy.AddItem(new Welririx.UI.Web.Controls.DropDownItem { Value = filterBy, Text = filterBy });

            this.Load += new System.EventHandler(this.Page_Load);

        }

    }
}
