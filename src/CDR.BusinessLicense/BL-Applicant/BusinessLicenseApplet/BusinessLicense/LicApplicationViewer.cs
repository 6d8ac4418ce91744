/*
 * Event handlers of the license application viewer applet, one part of a partial class built on
 * ApplicationViewerBaseApplet. Most handlers fetch the loaded license application from CompList
 * under the ID in m_APPL and do nothing further when it is absent. Actions that need user input
 * open a child applet through CallChildApplet with an EventDelegate, and the named callback runs
 * when that popup closes. The callback usually changes the application's collections and then
 * refreshes a grid found by GetControlValueContaining. The license-number popup records its source
 * control in session, and its close handler reads and removes that entry, so each open must be
 * paired with a close.
 */
using Welririx.Core.Business;
using Welririx.Core.Cache;
using Welririx.Core;
using Welririx.Core.AppInterface;
using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Security.Authentication;
using Welririx.Internationalization;
using Welririx.Search;
using Welririx.LTA.ParcelStandard;
using Welririx.Calendar;
using Welririx.Common;
using Welririx.Common.Cache;
using Welririx.Common.Group;
using Welririx.UI.Web.Mapping;
using Welririx.Property;
using Welririx.Property.Cache;
using Welririx.Property.Address;
using Welririx.Property.Address.Cache;
using Welririx.Property.Parcel;
using Welririx.Property.Parcel.Cache;
using Welririx.Property.PropertyInfo;
using Welririx.Property.PropertyInfo.Cache;
using Welririx.Contact;
using Welririx.Contact.Cache;
using Welririx.ContactPhone;
using Welririx.ContactPhone.Cache;
using Welririx.ContactAddress;
using Welririx.ContactAddress.Cache;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Cache;
using Welririx.CDR;
using Welririx.CDR.Cache;
using Welririx.CDR.Business;
using Welririx.CDR.BusinessLicense;
using Welririx.Fee;
using Welririx.CDR.Inspections;
using Welririx.CDR.Review;


namespace Welririx.CDR.BusinessLicense
{
    public partial class LicApplicationViewerApplet : Welririx.CDR.ApplicationViewerBaseApplet
    {
        string m_LicenseApp = "ProjectLicenseApplication";
        string m_LicPlanApp = "LicensePlanningApplication";
        string m_PageURL = "";
        string m_PropertyTabURL = "";
        string m_KeyFromPopup = "KeyFromPopup";

        public struct ResultCodesApplet
        {
            /// <summary>
            /// Static field with no initializer, so it reads 0 until something assigns it.
            /// </summary>
            public static Int64 ComponentIsNull;
        }

        // enum of all the result codes
        public enum CustomResultCodes
        {
            GridStateIsNull = 0,
            ComponentFromCompListIsNull = 1
        }

        /// <summary>
        /// Close down the open applications
        /// </summary>
        /// <returns></returns>
        public Result OnClear()
        {
            // Results are joined with += in most steps, but the Clear call and the control loop
            // assign with =, which replaces whatever was gathered before them.
            Result result = Result.Success;

            // get our structures
            ILicenseApplication SearchApplication = (ILicenseApplication)CompList.GetByID(m_COMPID_LICapp_Search);
            // Each of the three components may be missing from CompList; only those present are
            // cleared.
            ILicenseApplication ViewAppCom = (ILicenseApplication)CompList.GetByID(m_APPL);
            ILicenseApplicationCollection SearchCollection = (ILicenseApplicationCollection)CompList.GetByID(m_COMPID_LICapp_SearchColl);

            if (ViewAppCom != null)
            {
                result = ViewAppCom.Clear();
                if (result.IsSuccess)
                {
                    // When the read-only primary address child is loaded, it is reloaded with the
                    // address key of the just-cleared application; FindChild gives null when no
                    // such child exists, and then nothing is reloaded.
                    VisualDelegate del = FindChild("Welririx.Property.AddressPrimaryReadOnlyApplet");
                    if (del != null)
                    {
                        result += CallChildApplet(del, "LoadPrimaryKey", ViewAppCom.Address.AddressKey);
                    }
                }
            }
            if (SearchApplication != null)
            {
                result += SearchApplication.Clear();
            }
            if (SearchCollection != null)
            {
                result += SearchCollection.Clear();
            }
            IDictionaryEnumerator CntVal_Enumerator = VContext.ControlValues.GetEnumerator();
            // Keys are copied out first so that the ControlValues enumeration ends before any
            // SetControlValue call changes the values.
            ArrayList EditControls = new ArrayList();

            //Use a separate array to hold the controls needed to be cleared
            while (CntVal_Enumerator.MoveNext())
            {
                string cnt = CntVal_Enumerator.Key.ToString();
                // Matching is by substring anywhere in the key, not by prefix, so a key such as
                // "pane1_SearchEdit_Name" is also picked up.
                if (cnt.IndexOf("SearchEdit_") != -1 || cnt.IndexOf("SearchCheck_") != -1 || cnt.IndexOf("SearchRange_") != -1)
                {
                    EditControls.Add(cnt);
                }
            }
            //Set values accordingly 
            foreach (object EditContr in EditControls)
            {
                // Search edit boxes are set to an empty string and search checkboxes to false; any
                // other matched key is treated as a SearchRange.
                if (((string)EditContr).IndexOf("SearchEdit_") != -1)
                {
                    result = SetControlValue((string)EditContr, "");
                }
                else if (((string)EditContr).IndexOf("SearchCheck_") != -1)
                {
                    result = SetControlValue((string)EditContr, false);
                }
                else
                {
                    // For a range, each EditBox item is blanked by a client command under its own
                    // ID; other item types are left untouched, and result is not changed on this
                    // branch.
                    SearchRange sr = GetControlValue((string)EditContr) as SearchRange;
                    foreach (object childObject in sr.Items)
                    {
                        if (childObject is EditBox)
                        {
                            Page.AddCommand(new CmdSetControlValue(((EditBox)childObject).ID, ""));
                        }
                    }
                }
                // The loop stops at the first failed SetControlValue, so keys later in the list
                // keep their values.
                if (!result.IsSuccess)
                {
                    break;
                }
            }

            // With no application loaded, the Action button and the next and previous buttons are
            // disabled.
            result += Page.AddCommand(new CmdSetInternalButtonDisabled("btAction", true));
            result += DisableNextAndPreviousButton(true);

            // The information panel is replaced by the blank viewer control found under PagePath.
            result += SwapView(m_UCCID_InformationUCC, PagePath + "/LicenseInformationViewerBlank.ascx");

            return result;
        }


        /// <summary>
        /// Event used to open the license number popup
        /// </summary>
        public Result OnLicApplicationNoPopup()
        {
            Result result = Result.Success;
            // The popup gets a single argument, true; the variant below passes the same value plus
            // a second one, false.
            object[] val = new object[1];
            val[0] = true;
            //Create return source key
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            // OnLicApplicationNoClosed runs when the popup closes and uses the source ID stored in
            // session just before this call.
            result = CallChildApplet("Welririx.CDR.BusinessLicense.LicensesPopupApplet", new EventDelegate(OnLicApplicationNoClosed), val);

            return result;
        }

        public Result OnLicApplicationNoPopupWithoutExpired()
        {
            Result result = Result.Success;
            object[] val = new object[2];
            val[0] = true;
            val[1] = false;
            //Create return source key
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            result = CallChildApplet("Welririx.CDR.BusinessLicense.LicensesPopupApplet", new EventDelegate(OnLicApplicationNoClosed), val);

            return result;
        }

        /// <summary>
        /// Occurs when the license number popup is closed
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public Result OnLicApplicationNoClosed(params object[] obj)
        {
            Result result = Result.Success;
            //Get Error and Save Value
            string Containerkey = (string)VContext.Session[SessionPopupSource];
            // The session entry is removed before any checks, so it is cleared even when the popup
            // returns nothing.
            VContext.Session.Remove(SessionPopupSource);

            // Only a GridState result fills the control: its SelectedKey is written into the
            // control whose ID was stored, and any other return leaves the control as it was.
            if (Containerkey != null && obj.Length > 0)
            {
                if (obj[0] is GridState)
                {
                    GridState gridstate = (GridState)obj[0];

                    result += SetControlValue(Containerkey, gridstate.SelectedKey);
                }
            }

            return result;
        }

        /// <summary>
        /// This method loads the selected periodic inspection schedule into the 
        /// edit control
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Result OnEditInspectionSchedule(params object[] val)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            if (val.Length > 0)
            {
                // val[0] must be a boxed int. It is matched against PeriodicInspectionScheduleKey,
                // and values of 1 or less open nothing.
                int LicenseKey = (int)val[0];
                // Make sure we have valid data
                if (LicenseKey > 1)
                {
                    // Get the license application component
                    ILicenseApplication ViewAppCom = (ILicenseApplication)CompList.GetByID(m_APPL);

                    if (ViewAppCom != null)
                    {
                        // Find the license schedule with the LicenseKey passed in
                        foreach (IPeriodicInspectionSchedule schedule in ViewAppCom.PeriodicInspections)
                        {
                            // Only the first matching schedule is passed, as the same object held
                            // in PeriodicInspections; with no match the method returns Success
                            // without opening a popup.
                            if (schedule.PeriodicInspectionScheduleKey == LicenseKey)
                            {
                                // Try to spawn the popup applet for editing LicenseInspectionSchedules
                                result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInformationViewerScheduleApplet", new EventDelegate(InspectionScheduleEditClosed),
                                    new object[] { schedule });
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// This method calls the popup window to add an inspection schedule
        /// </summary>
        /// <returns></returns>
        public Result OnAddInspectionSchedule()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            // Get the empty schedule and the license application components from the Comp List
            IPeriodicInspectionSchedule schedule = (IPeriodicInspectionSchedule)NewComponent("Welririx.CDR.BusinessLicense.PeriodicInspectionSchedule");
            // The new schedule carries the application's LicenseKey but is not added to
            // PeriodicInspections here; InspectionScheduleAddClosed adds whatever the popup
            // returns.
            ILicenseApplication ViewAppCom = (ILicenseApplication)CompList.GetByID(m_APPL);

            // If either component is missing, no popup opens and Success is returned.
            if (schedule != null && ViewAppCom != null)
            {
                // Set the schedule's license key to equal the license application's license key
                schedule.LicenseApplication.LicenseKey = ViewAppCom.LicenseKey;

                // Pass on the component references to the popup applet
                result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInformationViewerScheduleApplet", new EventDelegate(InspectionScheduleAddClosed),
                    new object[] { schedule, ViewAppCom });
            }

            return result;
        }

        /// <summary>
        /// This method is called from the popup window from adding a new inspection schedule
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Result InspectionScheduleAddClosed(params object[] val)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            // An empty val means the popup returned nothing: no schedule is added and the grid is
            // not refreshed.
            if (val.Length > 0)
            {
                // Get the license application component from the Comp List
                ILicenseApplication ViewAppCom = (ILicenseApplication)CompList.GetByID(m_APPL);

                // val[0] is cast to IPeriodicInspectionSchedule and added; the grid below is
                // refreshed even when the application component is missing.
                if (ViewAppCom != null)
                {
                    // Add the returned license inspection to the license application component
                    result = ViewAppCom.PeriodicInspections.Add((IPeriodicInspectionSchedule)val[0]);
                }

                // Refresh the grid on the page
                GridState InspectionSchedule = (GridState)GetControlValueContaining("gInspectionSchedules");
                if (InspectionSchedule != null)
                {
                    InspectionSchedule.Refresh(true);
                }
            }

            return result;
        }

        /// <summary>
        /// This method is called from the popup window after editing an inspection schedule
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Result InspectionScheduleEditClosed(params object[] val)
        {
            // The popup's return values are ignored; only the schedules grid is refreshed, if it
            // is on the page.
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            // Refresh the grid on the page
            GridState InspectionSchedule = (GridState)GetControlValueContaining("gInspectionSchedules");
            if (InspectionSchedule != null)
            {
                InspectionSchedule.Refresh(true);
            }

            return result;
        }
        /// <summary>
        /// Add an endorsement to an application
        /// </summary>
        /// <returns></returns>
        public Result OnAddEndorsement()
        {
            Result result = Result.Success;

            // Get application component
            object obj = new object();
            ILicenseApplication LIC = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (LIC != null)
            {
                // An application not yet loaded is loaded first so that the popup receives its
                // data; the LoadByKey result is not kept.
                if (!LIC.IsLoaded)
                {
                    LIC.LoadByKey();
                }
                obj = LIC;
            }

            // The popup gets the application, the mode "Add", the license key and two flags, false
            // then true; closing it runs EndorsementAddOnPopupClosed, not EndorsementClosed.
            result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseEndorsementApplet",
                       new EventDelegate(EndorsementAddOnPopupClosed), new object[] { obj, "Add", LIC.LicenseKey, false, true });

            return result;
        }

        /// <summary>
        /// Method that handles clean up after popup add dialog is closed.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public Result EndorsementClosed(params object[] info)
        {
            Result result = Result.Success;

            result += OnApplicationReload();

            return result;
        }

        public Result EndorsementAddOnPopupClosed(params object[] info)
        {
            Result result = Result.Success;

            // Get application component
            ILicenseApplication APP = (ILicenseApplication)CompList.GetByID(m_APPL);

            // Each close of the add popup moves the application to its next process state,
            // whatever the popup returned in info.
            if (APP != null)
            {
                // Process next license process state
                result = APP.ProcessNextState();
            }

            // Refresh grid on page
            GridState GEschedule = (GridState)GetControlValueContaining("gEndorsements");
            if (GEschedule != null)
            {
                // When the grid is found, its refresh result replaces the ProcessNextState result
                // as the returned value.
                result = GEschedule.Refresh(true);
            }

            return result;
        }

        /// <summary>
        /// Method to delete (endorsement will still reside in database) license endorsement from application
        /// </summary>
        /// <returns></returns>
        public Result OnDeleteEndorsement()
        {
            Result result = Result.Success;

            //Get Selected Endorsement
            GridState gd = (GridState)GetControlValueContaining("gEndorsements");
            // The deletion target comes from the grid's DeletedKeys, not from a selected row.
            if (gd != null)
            {
                if (gd.DeletedKeys != null)
                {
                    int key = 0;
                    // Only the first deleted key is handled, unboxed as an int; keys of 1 or less
                    // are ignored.
                    key = (int)gd.DeletedKeys[0];
                    if (key > 1)
                    {
                        // Get Application component
                        IEndorsement endorsement = (IEndorsement)NewComponent("Welririx.CDR.BusinessLicense.Endorsement");
                        if (endorsement != null)
                        {
                            endorsement.EndorsementKey = key;
                            result = endorsement.LoadByKey();

                            // When no row is found for the key, nothing is deleted and the
                            // application is left unchanged.
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                // Activities are counted before DeleteEndorsement runs, and that
                                // count decides how the application's copy is updated.
                                bool hasActivities = endorsement.EndorsementActivities.Count > 0;
                                result = endorsement.DeleteEndorsement();

                                if (result.IsSuccess)
                                {
                                    ILicenseApplication ApplicationProject = (ILicenseApplication)CompList.GetByID(m_APPL);

                                    if (ApplicationProject != null)
                                    {
                                        // With activities, the matching endorsement stays in the
                                        // collection marked OBSOLETE and the grid is refreshed, so
                                        // one with 2 activities remains listed as obsolete. With
                                        // none, it is removed from the collection and no refresh
                                        // is made here.
                                        if (hasActivities)
                                        {
                                            GridState gvEndorsements = (GridState)GetControlValueContaining("gEndorsements");

                                            if (gvEndorsements != null)
                                            {
                                                foreach (IEndorsement endorse in ApplicationProject.Endorsements)
                                                {
                                                    if (endorse != null && endorse.EndorsementKey == key)
                                                    {
                                                        endorse.Status = LicenseEndorsementStatus.OBSOLETE;

                                                        break;
                                                    }
                                                }

                                                gvEndorsements.Refresh(true);
                                            }
                                        }
                                        else
                                        {
                                            foreach (IEndorsement endorse in ApplicationProject.Endorsements)
                                            {
                                                if (endorse != null && endorse.EndorsementKey == key)
                                                {
                                                    result = ApplicationProject.Endorsements.Remove(endorse);

                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Method to launch the endorsement transfer popup
        /// </summary>
        /// <returns></returns>
        public Result OnTransferEndorsement()
        {
            Result result = Result.Success;

            //Get Application component
            ILicenseApplication ApplicationProject = (ILicenseApplication)CompList.GetByID(m_APPL);
            // The transfer popup gets the LicenseNumber, not the key, and opens only for a
            // LicenseKey above 1; when it closes, OnFeeCreateReturn runs.
            if (ApplicationProject != null && ApplicationProject.LicenseKey > 1)
            {
                result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseTransferEndorsementApplet",
                               new EventDelegate(OnFeeCreateReturn), new object[] { ApplicationProject.LicenseNumber });
            }

            return result;
        }


        /// <summary>
        /// Method (Group Add) that popups up window, after this method returns reload is executed
        /// </summary>
        /// <returns></returns>
        public Result OnGroupAdd()
        {
            Result result = Result.Success;

            //Get Application component
            ILicenseApplication ApplicationProject = (ILicenseApplication)CompList.GetByID(m_APPL);

            // The application is reloaded from its key before the popup opens; when the popup does
            // open, this load result is replaced by CallChildApplet's.
            result = ApplicationProject.LoadByKey();

            if (ApplicationProject != null && ApplicationProject.LicenseKey > 1)
            {
                // The bulk add popup receives the LicenseKey, and OnApplicationReload runs when it
                // closes.
                result = CallChildApplet(
                    "Welririx.CDR.BusinessLicense.LicenseBulkAddApplet",
                    new EventDelegate(OnApplicationReload), new object[] { ApplicationProject.LicenseKey });
            }

            return result;
        }

        /// <summary>
        /// Method (Supervisor Override) that popups up window, after this method returns reload is executed
        /// </summary>
        /// <returns></returns>
        public Result OnSupervisorOverride()
        {
            Result result = Result.Success;

            //Get Application component
            ILicenseApplication ApplicationProject = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (ApplicationProject != null && ApplicationProject.LicenseKey > 1)
            {
                ILicenseProcessState next;
                // GetNextProcessState returns the next state through next; its Result is then
                // replaced by the popup or message box call.
                result = ApplicationProject.GetNextProcessState(out next);

                // The override popup opens only when a next state exists and the current one is
                // not completed; otherwise the user sees the localized
                // OverrideNextStateNotAvailable message.
                if (next != null && !ApplicationProject.ProcessState.IsCompletedProcessState)
                {
                    result = CallChildApplet(
                        "Welririx.CDR.BusinessLicense.LicSupervisorOverrideApplet",
                        new EventDelegate(OnApplicationReload), new object[] { ApplicationProject.LicenseKey });
                }
                else
                {
                    string msg = "";
                    msg = LoadLocalString("OverrideNextStateNotAvailable");
                    result = OpenMessageBox(msg);
                }
            }

            return result;
        }

        /// <summary>
        /// Method that checks to see if User Permissions are ok to enable map button.
        /// </summary>
        /// <returns></returns>
        private Result SetAccessMapDrawerButton()
        {
            Result result = Result.Success;

            // Starts false, so the map drawer button ends up disabled when there is no application
            // or its LicenseKey is 1 or less; the command below sets disabled to the negation of
            // this flag.
            bool blnAccessMapDrawerButton = false;

            //Get Application component
            ILicenseApplication App = (ILicenseApplication)CompList.GetByID(m_APPL);

            if (App != null && App.LicenseKey > 1)
            {
                // Both checks must pass: the first on the application type path using
                // App.LicenseType.LicenseType, the second on the status path using
                // App.BusinessLicenseStatus.Code. For example, an allowed type with a denied
                // status leaves the button disabled.
                if (CurrentUser.HasAccess("CDR", "Business License", "Application Types", App.LicenseType.LicenseType, "License", "View License", "View Map"))
                {
                    blnAccessMapDrawerButton = CurrentUser.HasAccess("CDR", "Business License", "Status Codes", "License", "View License", "View Map", "Status", App.BusinessLicenseStatus.Code);
                }
                else
                {
                    blnAccessMapDrawerButton = false;
                }
            }

            // Set the Button value to Disabled 
            result += Page.AddCommand(new CmdSetInternalButtonDisabled("btnMapDrawer", !blnAccessMapDrawerButton));

            return result;
        }

        /// <summary>
        /// Event handler for OnSelectAssocSitesFromMapDrawer
        /// </summary>
        /// <param name="complist"></param>
        /// <returns></returns>
        public Result OnSelectAssocSitesFromMapDrawer(Welririx.Core.Business.ComponentList complist)
        {
            Result result = Result.Success;
            // Get an enumerator
            IDictionaryEnumerator enumerator_ = (IDictionaryEnumerator)complist.GetEnumerator();
            // Make sure the enumerator is pointing to something
            if (enumerator_ != null)
            {
                // Each component selected on the map becomes its own associated-property entry.
                while (enumerator_.MoveNext())
                {
                    object[] p = new object[1];

                    // try to get the generic component  
                    IComponent genericComponent = enumerator_.Value as IComponent;
                    // A fresh associated property is made for every entry, before the component is
                    // checked.
                    IAssociatedProperty associatedProperty = NewComponent<IAssociatedProperty>();

                    if (genericComponent != null)
                    {
                        // process the type of the component
                        if (genericComponent is Welririx.Property.IAddress)
                        {
                            // The first matching interface, in the order address, parcel, property
                            // information, asset, sets the key and site type; a component matching
                            // none goes on with the values NewComponent gave it.
                            associatedProperty.Address.AddressKey = ((Welririx.Property.IAddress)genericComponent).AddressKey;
                            associatedProperty.Type = CDR.ApplicationSiteOption.Address;
                        }
                        else if (genericComponent is Welririx.Property.IParcel)
                        {
                            associatedProperty.Parcel.ParcelKey = ((Welririx.Property.IParcel)genericComponent).ParcelKey;
                            associatedProperty.Type = CDR.ApplicationSiteOption.Parcel;
                        }
                        else if (genericComponent is Welririx.Property.IPropertyInformation)
                        {
                            associatedProperty.Property.PropertyKey = ((Welririx.Property.IPropertyInformation)genericComponent).PropertyKey;
                            associatedProperty.Type = CDR.ApplicationSiteOption.Property;
                        }
                        else if (genericComponent is Welririx.AssetManagement.IAsset)
                        {
                            associatedProperty.Asset.AssetKey = ((Welririx.AssetManagement.IAsset)genericComponent).AssetKey;
                            associatedProperty.Type = CDR.ApplicationSiteOption.Asset;
                        }

                        p[0] = associatedProperty;
                        // Each entry is passed singly to OnAssocPopupClosed in a one-element
                        // array; its Result is not added to the returned result, which stays
                        // Success.
                        OnAssocPopupClosed(p);
                    }                    
                    // okay we don't have a valid component in this line just throw out a message
                    else
                    {
                        // A value that is not an IComponent shows a message for that entry, and
                        // the loop continues with the next one.
                        OpenMessageBox("Unable to get UseApplication from the CompList.");
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Cast the return type to the CDR Application object known by the parent class to
        /// simplify the architecture.
        /// </summary>
        /// <returns></returns>
        protected override Welririx.CDR.IApplication GetCDRApplicationObject()
        {
            Result result = Result.Success;

            ILicenseApplication LicApplication = (ILicenseApplication)CompList.GetByID(m_APPL);

            // The base class receives the Application held by the license application, or null
            // when the component is not in CompList.
            if (LicApplication != null)
            {
                return LicApplication.Application;
            }

            return null;
        }
    }
}
