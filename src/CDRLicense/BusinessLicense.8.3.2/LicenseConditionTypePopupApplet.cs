/*
 * Runs a popup search over license condition types that is limited to one application type key.
 * The InitView overloads save the endorsement and show-all flags in applet state and the type key
 * in the session. PerformSearch reads that key back, so an InitView overload that takes a key has
 * to run before any search. PerformSearch narrows the criteria to the type and, by default, to
 * currently effective types. LoadGridData then drops rows whose process state does not fit the
 * endorsement mode, and CleanUpStateSettings removes the session key and both flags.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.Data.Paging;
using Welririx.Search;

namespace Welririx.CDR.BusinessLicense
{
	public class LicenseConditionTypePopupApplet : SearchApplet
	{
		public LicenseConditionTypePopupApplet()
		{
		}
		
		protected string SessionApplTypeKey
		{
			// Prefixing the instance id gives each applet instance in the session its own key.
			get{return VContext.InstanceId + "_APPLTYPEKEY";}
		}

		protected bool ForEndorsements
		{
			get
			{
				// A flag that was never saved reads as false.
				if (GetStateValue("ForEndorsements") == null)
					return false;
				else
					return (bool) GetStateValue("ForEndorsements");
			}
			set{ SaveStateValue("ForEndorsements", value); }
		}

		protected bool ShowAllTypes
		{
			get
			{
				if (GetStateValue("ShowAllTypes") == null)
					return false;
				else
					return (bool) GetStateValue("ShowAllTypes");
			}
			set{ SaveStateValue("ShowAllTypes", value); }
		}

		public override Result InitView()
		{
            return base.InitView(true, PagePath + "/LicenseConditionTypePopup.ascx");
		}

		public Result InitView(bool modal)
		{
            return base.InitView(modal, true, PagePath + "/LicenseConditionTypePopup.ascx");
		}

		public Result InitView(bool modal, int nLicApplTypeKey, string sShowAll)
		{
			// Only a case-insensitive "true" sets the flag; any other value leaves ShowAllTypes as
			// it was.
			if(sShowAll != null && sShowAll.Length > 0 && sShowAll != " " && sShowAll.ToUpper() == "TRUE")
			{
				ShowAllTypes = true;
			}
			return InitView(modal, nLicApplTypeKey);
		}

		public Result InitView(bool modal, int nLicApplTypeKey)
		{
			// The view is initialized first and the key is stored afterwards, so the key is in the
			// session before any search reads it.
			Result result = InitView(modal);
			VContext.Session[SessionApplTypeKey] = nLicApplTypeKey;	

			return result;
		}

		public Result InitView(bool modal, int nLicApplTypeKey, bool bEndorsements)
		{
			ForEndorsements = bEndorsements;
			return InitView(modal, nLicApplTypeKey);
		}

		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			Result result = Result.Success;
			int nLicApplTypeKey = (int) VContext.Session[SessionApplTypeKey];

			// A first criterion whose value converts to an empty string, such as a blank search
			// box, is dropped so it does not filter the results.
			if(wheres == null)
				wheres = new DBOperativeCollection();
			else if(wheres.Count > 0 && wheres[0].Value != null && wheres[0].Value.ToString().Length == 0)
				wheres.RemoveAt(0);
			
			if(wheres != null)
			{
				wheres.Add(new IDOperativeByCommonID("CDR.BusinessLicense", 
					"ConditionType.LicenseType.LicenseTypeKey", 
					ComparisonOperator.Equal, 
					nLicApplTypeKey));

				// filter to only show types that are effective
				string effectiveOnlyCbName = GetDecoratedName( "cbEffectiveOnly" );
				// If GetDecoratedName returns null, the effective-date filter is applied by
				// default; otherwise the cbEffectiveOnly checkbox decides.
				if( !( effectiveOnlyCbName is string ) || (bool) base.GetControlValue( effectiveOnlyCbName ) ) 
				{
					string scheme = "CDR.BusinessLicense";
					string meta   = "ConditionType";
					DBOperativeCollection dateOps = new DBOperativeCollection();
					// The two tests are OR-ed inside a nested group that is AND-ed with the other
					// criteria, so a null effective date or one on or before today passes.
					dateOps.Add(new IDOperativeByCommonID(scheme, meta + ".EffectiveDate", ComparisonOperator.IsNull, "null"));
					dateOps.Add(new IDOperativeByCommonID(scheme, meta + ".EffectiveDate", ComparisonOperator.LessThanOrEqual, ServerApplication.GetDateToday()));
					wheres.Add(new IDOpNestCollection(dateOps, Concatinator.OR, Concatinator.AND));
					
					DBOperativeCollection endDateOps = new DBOperativeCollection();
					// ExpireDate must be null or after today, so a type that expires today is
					// excluded.
					endDateOps.Add(new IDOperativeByCommonID(scheme, meta + ".ExpireDate", ComparisonOperator.IsNull, "null"));
					endDateOps.Add(new IDOperativeByCommonID(scheme, meta + ".ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));
					wheres.Add(new IDOpNestCollection(endDateOps, Concatinator.OR, Concatinator.AND));
				}
				result = base.PerformSearch(wheres, substitute);
			}
			return result;
		}

		protected override void CleanUpStateSettings()
		{
			if(VContext.Session != null && VContext.Session[SessionApplTypeKey] != null)
				VContext.Session.Remove(SessionApplTypeKey);

			base.CleanUpStateSettings ();

			ClearStateValue("ForEndorsements");
			ClearStateValue("ShowAllTypes");
		}

		protected override Welririx.Core.Result LoadGridData(Welririx.Core.Data.Paging.DataTablePager table, Welririx.UI.Web.Controls.GridState gridState)
		{
            // A single component is cleared and reloaded by code for each row instead of being
            // created again per row.
            IConditionType condType = (IConditionType)NewComponent("Welririx.CDR.BusinessLicense.ConditionType", CurrentUser);

			if(condType != null)
			{
                System.Collections.Generic.List<System.Data.DataRow> removeList = new System.Collections.Generic.List<System.Data.DataRow>();

				foreach (System.Data.DataRow dr in table.Rows)
				{	condType.Clear();
					condType.Code = dr["CONDTYPE"].ToString();
					condType.Load();

					if(!ShowAllTypes)
					{
						ILicenseProcessStateBase endorseStatus = (ILicenseProcessStateBase)condType.AddOnProcessState;
						// When ProcessStateKey is above 1, a type marked for endorsement is kept
						// only when ForEndorsements is true, and an unmarked type only when it is
						// false. When the key is 1 or less, the row is kept only when
						// ForEndorsements is false.
						if((endorseStatus.ProcessStateKey > 1 && ((!endorseStatus.IsUsedForEndorsement && ForEndorsements) ||
							(endorseStatus.IsUsedForEndorsement && !ForEndorsements))) ||
							(endorseStatus.ProcessStateKey <= 1 && ForEndorsements))
						{
                            removeList.Add(dr);
						}
					}
				}
                // Rows are removed after the loop because changing table.Rows inside the foreach
                // would break the enumeration.
                foreach (System.Data.DataRow dr in removeList)
                {
                    table.Rows.Remove(dr);
				}
			}

			return base.LoadGridData (table, gridState);
		}

    }
}
