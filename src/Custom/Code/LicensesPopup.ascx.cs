/*
 * Code-behind for a license search popup user control. OnInit calls InitializeComponent before
 * base initialization. That method binds the search edit boxes and result grid columns to
 * LicenseApplication properties, fills the applicant-type drop-down with "All" and three fixed
 * types, marks gridColumn1 as the grid's key column and attaches Page_Load to the Load event.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.ExceptionHandling;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.Search.UI.Web.Controls;


namespace Welririx.CDR.BusinessLicense
{
   /// <summary>
   /// InitializeComponent dereferences these control fields without null checks, so every one it
   /// touches must already be assigned when OnInit runs.
   /// </summary>
   public abstract class LicensesPopup : System.Web.UI.UserControl
   {
      protected EditBox ebAPNo;
      protected GridColumn gridColumn1;
      protected GridColumn gridColumn2;
      protected GridColumn gridColumn3;
      protected GridColumn gridColumn4;
      protected GridColumn gridColumn5;
      protected GridColumn gridColumn10;
      /// <summary>
      /// Bound to LicenseKey but is not the key column; the grid's key column is gridColumn1, which
      /// is bound to LicenseNumber.
      /// </summary>
      protected GridColumn gcApplKey;
      protected UserControlContainer uccAddress;
      protected MenuCommand mcChangeSiteProperty;
      protected MenuCommand mcChangeLicenseInfo;
      protected MenuCommand mcChangeStatus;
      protected MenuCommand mcChangeApplicant;
      protected MenuCommand mcChangeApplicants;
      protected MenuCommand mcChangeStatusState;
      protected Button button1;
      protected Button button2;
      protected DropDownItem ddiApplicantTypeNone;
      protected DropDownItem ddiCapacityNone;
      protected Button button3;
      protected DropDownItem ddiApplStatusStopWork;
      protected EditBox ebApNumber;
      protected EditBox ebPriority;
      protected EditBox ebApplType;
      protected EditBox ebProcessState;
      /// <summary>
      /// Holds the "All" item first, then Licensee, AssocLicensee and OtherContact; its default
      /// value "All" matches the first item's value.
      /// </summary>
      protected DropDownBox ddbApplicantType;
      protected EditBox ebCapacityType;
      protected EditBox ebLastName;
      protected EditBox ebFirstName;
      protected SearchRange srPermitIssuedDate;
      protected SearchRange srExpireDate;
      protected GroupBox gbSearchCriteria;
      /// <summary>
      /// Its KeyColumn is gridColumn1, so a selected row's key is the license number.
      /// </summary>
      protected Grid gdSearch;
      protected Button button4;
      protected SearchGridLayout RG;
      protected NavigationBar nbSearchTradeAppl;
      protected EditBox ebLicenseCategory;
      protected EditBox ebLicenseeLastName;
      protected EditBox ebLicenseeFirstName;
      protected SearchRange srLicenseDate;
      protected SearchRange srInactiveDate;
      protected Label lblAddress;
      protected UserControlContainer UserControlContainer2;
      protected MapDrawer MapDrawer1;
      protected EditBox ebBusinessName;
      protected EditBox ebApplStatus;
      protected GridColumn gridColumn6;
      /// <summary>
      /// Attached to Load in InitializeComponent; its body is empty.
      /// </summary>
      private void Page_Load(object sender, System.EventArgs e)
      {
      }
      #region Web Form Designer generated code
      /// <summary>
      /// InitializeComponent runs before base.OnInit so the bindings, drop-down items and Load
      /// handler are in place before base initialization continues and before Load fires.
      /// </summary>
      override protected void OnInit(EventArgs e)
      {
         //
         // CODEGEN: This call is required by the ASP.NET Web Form Designer.
         //
         this.InitializeComponent();
         base.OnInit(e);
      }

      /// <summary>
      ///		Required method for Designer support - do not modify
      ///		the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.ID = "LicensesPopup";
         this.ebApNumber.Bind = "LicenseApplication.LicenseNumber";
         this.ebApplType.Bind = "LicenseApplication.LicenseType.LicenseType";
         this.ebLicenseCategory.Bind = "LicenseApplication.LicenseCategory";
         this.ebBusinessName.Bind = "LicenseApplication.BusinessName";
         this.ebApplStatus.Bind = "LicenseApplication.BusinessLicenseStatus";
         this.ddbApplicantType.AddItem(this.ddiApplicantTypeNone);
         this.ddiApplicantTypeNone.Value = "All";
         this.ddiApplicantTypeNone.Text = "All";
         foreach (string type in new[] { "Licensee", "AssocLicensee", "OtherContact" })
            this.ddbApplicantType.AddItem(new DropDownItem { Value = type, Text = type });
         this.ddbApplicantType.DefaultValue = "All";
         this.gdSearch.KeyColumn = "gridColumn1";
         this.gridColumn1.Bind = "LicenseApplication.LicenseNumber";
         this.gridColumn2.Bind = "LicenseApplication.LicenseType.LicenseType";
         this.gridColumn3.Bind = "LicenseApplication.BusinessName";
         this.gridColumn4.Bind = "LicenseApplication.BusinessLicenseStatus";
         this.gridColumn5.Bind = "LicenseApplication.LicenseProcessState.Code";
         this.gridColumn6.Bind = "LicenseApplication.ExpireDateTime";
         this.gridColumn10.Bind = "LicenseApplication.Address.StreetName";
         this.gcApplKey.Bind = "LicenseApplication.LicenseKey";
         this.Load += new System.EventHandler(this.Page_Load);
      }
      #endregion

      private void ebWorkType_TextChanged(object sender, System.EventArgs e)
      {

      }

   }
}
