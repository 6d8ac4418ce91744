namespace Welririx.CDR.BusinessLicense
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// Marked serializable so the fields can be written by serializers that require the attribute.
	/// Both strings start empty rather than null, and the record count starts at zero until it is
	/// set.
	/// </summary>
	[Serializable]
	public class PreparePeriodicLicenseBatchConfig
	{
		public string LicenseType = string.Empty;
		public string InspectionType = string.Empty;
		public int	  nNumOfRecsToCommit = 0;
	}

	/// <summary>
	///		Summary description for LicPreparePeriodicInspControl.
	/// </summary>
	public class LicPreparePeriodicInspControl : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.EditBox APTypeEditBox;
		protected Welririx.UI.Web.Controls.EditBox ebInspType;
		protected Welririx.UI.Web.Controls.EditBox ebNumOfRec;
		protected Welririx.UI.Web.Controls.Label lbRecordTitle;

		
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Designer setup runs first, so ebNumOfRec is numeric and Page_Load is hooked up before
		/// base initialization runs.
		/// </summary>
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
