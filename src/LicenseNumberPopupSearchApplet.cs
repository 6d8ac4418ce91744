/*
 * Runs a license-number popup search that is always limited to one license type and to licenses
 * that have not expired. InitView saves the type key in applet state, PerformSearch reads it back
 * to add the filters, and CleanUpStateSettings clears it, so InitView must run before any search.
 */
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;


namespace Welririx.CDR.BusinessLicense
{
   public class LicenseNumberPopupSearchApplet : SearchApplet
   {
      private const string m_License = "LicenseApplication";

      /// <summary>
      /// The argument must be a boxed int; any other type makes the cast throw before the view
      /// opens.
      /// </summary>
      public override Result InitView(object oLicenseTypeKey)
      {
         this.SaveStateValue("LicenseTypeKey", (int)oLicenseTypeKey);

         return (base.InitView(true, true	, PagePath + "/LicenseNumberPopupSearch.ascx"));
      }

      protected override void  CleanUpStateSettings()
      {
         if (VContext.Session != null)
         {
            ClearStateValue("LicenseTypeKey");
         }
         base.CleanUpStateSettings();
      }


      protected override Result PerformSearch(DBOperativeCollection wheres, 
	      bool substitute)
      {
	      Result result = Result.Success;

         // A null collection is replaced with an empty one. A first condition whose value converts
         // to an empty string is dropped, for example an untouched text box, so it does not become
         // an empty-value filter. A null value is kept.
         if (wheres == null)
         {
            wheres = new DBOperativeCollection();
         }
         else if (wheres.Count > 0 && wheres[0].Value != null && wheres[0].Value.ToString().Length == 0)
         {
            wheres.RemoveAt(0);
         }

         if (wheres != null)
         {
            // Unboxing throws if InitView has not stored the key or cleanup already removed it.
            int nLicenseTypeKey = (int)GetStateValue("LicenseTypeKey");

            wheres.Add(new IDOperativeByCommonID("CDR.BusinessLicense", 
               m_License + ".LicenseType.LicenseTypeKey" 
               , ComparisonOperator.Equal,	
               nLicenseTypeKey));

            const string sPKGNME = "CDR.BusinessLicense";                                      // Package Name
            const string sIDNME = m_License + ".ExpireDateTime";
            DBOperativeCollection opdts = new DBOperativeCollection();
            opdts.Add(new IDOperativeByCommonID(sPKGNME, sIDNME, ComparisonOperator.IsNull, "null"));
            opdts.Add(new IDOperativeByCommonID(sPKGNME, sIDNME, ComparisonOperator.GreaterThanOrEqual, ServerApplication.GetDateToday()));
            // The null check and the date check are joined with Or, and the group with And. A
            // license with no expiry date or one expiring today is kept; one that expired
            // yesterday is excluded.
            wheres.Add(new IDOpNestCollection(opdts, Concatinator.Or, Concatinator.And));
            
            result = base.PerformSearch(wheres, substitute);
         }
         return result;
      }
   }
}
