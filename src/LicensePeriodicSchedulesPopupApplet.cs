/*
 * Runs a popup search over periodic inspection schedule setups. InitView(bool, int) stores a
 * license type key in session under an instance-specific name; PerformSearch reads it to filter by
 * type and, when the effective-only box is checked or absent, keeps only schedules in effect
 * today. CleanUpStateSettings removes the session entry.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.Data.Paging;


namespace Welririx.CDR.BusinessLicense
{
   public class LicensePeriodicSchedulesPopupApplet : SearchApplet
   {
      public LicensePeriodicSchedulesPopupApplet()
      {
         DefaultTitle = "Periodic Inspection Schedules Popup";
      }

      /// <summary>
      /// Prefixing the instance id keeps separate applet instances in one session from sharing the
      /// key.
      /// </summary>
      protected string SessionApplTypeKey
      {
         get {return VContext.InstanceId + "_APPLTYPEKEY";}
      }
      /// <summary>
      /// Neither this overload nor InitView(bool) writes the session key that PerformSearch
      /// unboxes; only InitView(bool, int) does.
      /// </summary>
      public override Result InitView()
      {
         return (base.InitView(true, PagePath + "/LicensePeriodicSchedulesPopup.ascx"));
      }
      public Result InitView(bool modal)
      {
         return (base.InitView(modal, true, PagePath + "/LicensePeriodicSchedulesPopup.ascx"));
      }
      /// <summary>
      /// The key is stored after the view opens, and is stored whatever the result.
      /// </summary>
      public Result InitView(bool modal, int nApplTypeKey)
      {
         Result result = InitView(modal);
         VContext.Session[SessionApplTypeKey] = nApplTypeKey;
         return result;
      }

      protected override Result PerformSearch(Welririx.Core.Data.DBOperativeCollection wheres, bool substitute)
      {
         Result result = Result.Success;
         // Read before anything else; unboxing throws if the session entry is missing.
         int nLicenseTypeKey = (int)VContext.Session[SessionApplTypeKey];
         if (wheres == null)
         {
            wheres = new DBOperativeCollection();
         }
         else if (wheres.Count > 0 && wheres[0].Value != null && wheres[0].Value.ToString().Length == 0)
         {
            wheres.RemoveAt(0);
         }
         else if (wheres.Count > 0)
         {
            IDOperativeByCommonID ddo = wheres[0] as IDOperativeByCommonID;
					
            ddo.QualifiedCommonID = "InspectionType.Code";
         }
         // all the rest of the search conditions are based on UI components
         if (wheres != null)
         {
            // Keys of 0 or 1 add no type filter, so every license type is listed.
            if (nLicenseTypeKey > 1)
            {
               wheres.Add(new IDOperativeByCommonID("CDR.BusinessLicense", 
                  "PeriodicInspectionScheduleSetup.LicenseType.LicenseTypeKey" 
                  , ComparisonOperator.Equal,	
                  nLicenseTypeKey));
            }
            string sEffective = GetDecoratedName("ckEffectiveOnly");

				
            //if we don't find the control assume it's visible
            if (sEffective == null || (bool)GetControlValue(sEffective))
            {
               const string sPKGNME = "CDR.BusinessLicense";                                      // Package Name
               const string sIDNME = "PeriodicInspectionScheduleSetup.EffectiveDate";
               DBOperativeCollection opdts = new DBOperativeCollection();
               opdts.Add(new IDOperativeByCommonID(sPKGNME, sIDNME, ComparisonOperator.IsNull, "null"));
               opdts.Add(new IDOperativeByCommonID(sPKGNME, sIDNME, ComparisonOperator.LessThanOrEqual, ServerApplication.GetDateToday()));
               wheres.Add(new IDOpNestCollection(opdts, Concatinator.Or, Concatinator.And));

               const string sPKGNME2 = "CDR.BusinessLicense";                                      // Package Name
               const string sIDNME2 = "PeriodicInspectionScheduleSetup.ExpireDate";
               DBOperativeCollection opdts2 = new DBOperativeCollection();
               opdts2.Add(new IDOperativeByCommonID(sPKGNME2, sIDNME2, ComparisonOperator.IsNull, "null"));
               opdts2.Add(new IDOperativeByCommonID(sPKGNME2, sIDNME2, ComparisonOperator.GreaterThanOrEqual, ServerApplication.GetDateToday()));
               wheres.Add(new IDOpNestCollection(opdts2, Concatinator.Or, Concatinator.And));
            }

            result = base.PerformSearch(wheres, substitute);
         }
         return result;
      }

      protected override void CleanUpStateSettings()
      {
         if (VContext.Session != null && VContext.Session[SessionApplTypeKey] != null)
         {
            VContext.Session.Remove(SessionApplTypeKey);
         }
         base.CleanUpStateSettings();
      }
      /// <summary>
      /// Returns the base loader's result combined with a success result.
      /// </summary>
      protected override Result LoadGridData(DataTablePager table, GridState gridState)
      {
         Result result = Result.Success;

         result = result + base.LoadGridData(table, gridState);

         return result;
      }

   }
}
