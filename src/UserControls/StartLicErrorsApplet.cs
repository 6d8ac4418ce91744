/*
 * Shows license application validation errors in a modal grid. InitView takes three parallel
 * hashtables keyed 0..n-1: error codes, field names and messages. It copies them into new tables,
 * saves them in applet state and opens the errors page. When that page loads, InitialLoad reads
 * the tables back and adds one grid row per index, turning each code into a readable label.
 * CleanUpStateSettings removes the saved tables.
 */
namespace Welririx.CDR.BusinessLicense
{
    using System;
    using System.Collections;
    using Welririx.Core;
    using Welririx.Core.Data;
    using Welririx.Core.Data.SearchBuilder;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Events;
    using Welririx.UI.Web.Controls;

    using Welririx.Core.Logging;
    using Welririx.Common.CustomData;

    using Welririx.Core.Data.Search;
    using Welririx.Common.WorkflowEngine;


    using Welririx.Core.Data.SystemMetadata;

    using Welririx.Common.MilestoneList;
    using Welririx.Core.Package;

    using Welririx.Logging.Automation;

    using Welririx.CDR;

    public class StartLicErrorsApplet : ChildVisualApplet
    {
        #region Constructors

        public StartLicErrorsApplet()
            : base()
        { }
        #endregion
        /// <summary>
        /// ValidationErrorList must hold at least three tables, each keyed by the ints 0 to n-1,
        /// where n is the count of the first. A missing key copies as null, which InitialLoad
        /// cannot turn into text.
        /// </summary>
        public Result InitView(string sPrimarySite, Hashtable[] ValidationErrorList)
        {
            Hashtable[] arErrorList = new Hashtable[] { new Hashtable(), new Hashtable(), new Hashtable() };
            if (arErrorList != null && ValidationErrorList != null)
            {
                // The first table's count bounds the loop. For example, with 2 errors, keys 0 and
                // 1 are copied from each of the three tables.
                int iCount = ValidationErrorList[0].Count;
                for (int i = 0; i < iCount; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        arErrorList[j][i] = ValidationErrorList[j][i];
                    }
                }
            }
            // Saved under the key that InitialLoad reads and CleanUpStateSettings clears.
            SaveStateValue("ValidationErrorList", arErrorList);
            // Opens StartLicErrors.aspx under this applet's page path as a 510 by 336 modal
            // window.
            return this.OpenModalWindow(this.PagePath + "/StartLicErrors.aspx", 510, 336, "License Application Errors");
        }


        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("ValidationErrorList");            
        }

        protected override Result InitialLoad()
        {
            // The grid ID is decorated with this applet's prefix; if no grid is found, nothing is
            // filled and Success is still returned.
            Grid Grid = (Grid)this.FindControl(GetDecoratedName("gdErrors"));
            Hashtable[] arErrorList = (Hashtable[])this.GetStateValue("ValidationErrorList");
            if (Grid != null && arErrorList != null)
            {
                for (int i = 0; i < arErrorList[0].Count; i++)
                {
                    // The row key is the index as text, such as "0", "1".
                    string key = Grid.AddRow(i.ToString());
                    string strField = arErrorList[1][i].ToString();
                    string msg = arErrorList[2][i].ToString();
                    // The message is appended only when it is non-empty. For example, field
                    // "Licensee" with message "required" gives "Licensee: required", while an
                    // empty message leaves just "Licensee".
                    if (msg.Length > 0)
                        strField += ": " + msg;
                    // Values in the first table must be BusinessLicenseApplet.eValidationErrors
                    // values, or the cast throws.
                    Grid.SetCellData(key, "colError", ValidationErrorsToString((BusinessLicenseApplet.eValidationErrors)arErrorList[0][i]));
                    Grid.SetCellData(key, "colDescription", strField);

                }
            }

            return Result.Success;
        }

        /// <summary>
        /// Maps each listed error kind to a fixed label; any other value falls through to "Invalid
        /// Value".
        /// </summary>
        private string ValidationErrorsToString(BusinessLicenseApplet.eValidationErrors valError)
        {
            string sInvalidField = "Invalid Value";
            {
                if (valError == BusinessLicenseApplet.eValidationErrors.LicenseTypeError)
                {
                    sInvalidField = "License Type";
                }
                else if (valError == BusinessLicenseApplet.eValidationErrors.PrimaryContactError)
                {
                    sInvalidField = "Licensee";
                }
                else if (valError == BusinessLicenseApplet.eValidationErrors.ContactError)
                {
                    sInvalidField = "Applicant";
                }
                else if (valError == BusinessLicenseApplet.eValidationErrors.PrimarySiteError)
                {
                    sInvalidField = "Primary address";

                }
                else if (valError == BusinessLicenseApplet.eValidationErrors.AssociatedSiteError)
                {
                    sInvalidField = "Associated Site";
                }
                else if (valError == BusinessLicenseApplet.eValidationErrors.ConstraintError)
                {
                    sInvalidField = "Constraint";
                }
                else if (valError == BusinessLicenseApplet.eValidationErrors.AgencyError)
                {
                    sInvalidField = "Agency";
                }
                else if (valError == BusinessLicenseApplet.eValidationErrors.LicenseError)
                {
                    sInvalidField = "Add License Application";
                }
                else if (valError == BusinessLicenseApplet.eValidationErrors.EndorsementError)
                {
                    sInvalidField = "Endorsement";
                }
                else
                {
                    sInvalidField = "Invalid Value";
                }
            }
            return sInvalidField;
        }
    }

}
