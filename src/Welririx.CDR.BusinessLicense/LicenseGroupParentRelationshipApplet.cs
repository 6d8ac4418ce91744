/*
 * Lets a user link one or more license applications to a parent application in a modal window.
 * InitView loads the chosen applications and an empty relationship object into CompList under the
 * ids that the page's bound controls expect, then opens the page; OnParentChildSave later reads
 * both back by those ids. On save, each application is checked by ValidateNewRelationShip against
 * the parent number typed into ebAppNo. It then gets a new link from AddRelationship or, when
 * already linked to that parent, has comments appended by UpdateRelationship, all inside one
 * transaction that is committed or rolled back together. The popup helpers hand a selected grid
 * key back to the control that opened them through a per-instance session entry.
 */
namespace Welririx.CDR.BusinessLicense
{
    using System;
    using System.Collections;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Interface;
    using Welririx.Core.Diagnostics;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;

	public class LicenseGroupParentRelationshipApplet: ChildVisualApplet
	{
        /// <summary>
        /// Error codes that ValidateNewRelationShip writes to its errorCode parameter;
        /// OnParentChildSave branches on them, and None and AlreadyParent are the only codes that
        /// still allow a commit.
        /// </summary>
        private struct ValidationErrors
        {
            public const int None = 0;
            public const int NoAppExists = 1;
            public const int SelfRelationship = 2;
            public const int AlreadyChild = 3;
            public const int AlreadyParent = 4;
            public const int Expired = 5;
        }

        /// <summary>
        /// Fallback messages, used only when LoadLocalString finds no localized text under the key
        /// of the same name; the {0} and {1} slots are filled by string.Format in
        /// ValidateNewRelationShip.
        /// </summary>
        const string NoAppExists = "Application does not exist.";
        const string SelfRelationship = "Cannot set the parent relationship with itself. (Application #{0})";
        const string AlreadyChild = "Cannot set Application #{0} as a parent because it is already associated as a child to Application #{1}.";
        const string AlreadyParent = "Application is already set as the parent.";
        const string Expired = "Expired application";
        
        const string PAGETITLE = "Parent Relationship";
        const string COLLECTIONMONIKER = "Welririx.CDR.BusinessLicense.LicenseApplicationCollection";
        const string LicenseApplicationS = "LicenseApplications";
        const string COMPONENTMONIKER = "Welririx.CDR.BusinessLicense.ParentChildRelationship";
        /// <summary>
        /// Must match the first segment of the page's Bind paths, such as
        /// ParentChildRelationship.ParentApplication.LicenseNumber, so the edit box reads and
        /// writes the relationship registered under this id.
        /// </summary>
        const string BOUNDCOMPONENT = "ParentChildRelationship";
        const string APPLICATIONMONIKER = "Welririx.CDR.BusinessLicense.LicenseApplication";


		#region Public Member Functions
        protected override string PageUrl
        {
            get { return PagePath + "/LicenseGroupParentRelationship.aspx"; }
        }
        //Returns the key to the current session opener record
        protected string SessionPopupSource
        {
            // The key is scoped to this applet instance, so two open instances do not overwrite
            // each other's popup source.
            get { return VContext.InstanceId + "_SOURCE"; }
        }

        /// <summary>
        /// keys holds boxed int license keys; foreach unboxes each one, so a non-int element throws
        /// and lands in the catch. Keys that fail to load or find no row are skipped silently, so
        /// the collection may hold fewer applications than keys, or none. r ends as
        /// OpenModalWindow's result; if either component cannot be created, no window opens and the
        /// last r is returned.
        /// </summary>
        public Result InitView(ArrayList keys)
        {
            Result r = Result.Success;
            try
            {
                IParentChildRelationship pcrel = (IParentChildRelationship)NewComponent(COMPONENTMONIKER);
                if (pcrel != null)
                {
                    ILicenseApplicationCollection applications = (ILicenseApplicationCollection)NewComponent(COLLECTIONMONIKER);
                    if (applications != null)
                    {
                        ILicenseApplication appl;
                        foreach (int appkey in keys)
                        {
                            appl = (ILicenseApplication)NewComponent(APPLICATIONMONIKER);
                            if (appl != null)
                            {
                                appl.LicenseKey = appkey;
                                r = appl.LoadByKey();
                                if (r.IsSuccess && !r.IsNoDataFound)
                                    applications.Add(appl);
                            }
                        }
                        // Both components must be registered before the window opens, because the
                        // page binds to them and OnParentChildSave fetches them by these ids.
                        CompList.Add(applications, LicenseApplicationS);
                        CompList.Add(pcrel, BOUNDCOMPONENT);
                        r = OpenModalWindow(this.PageUrl, 600, 366, PAGETITLE);
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return r;
        }
        //INHERITED FUNCTIONS
        //InitialLoad Handles the loading of the page with its data
        protected override Result InitialLoad()
        {
            Result r = Result.Success;
            try
            {
                r = base.InitialLoad();
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return r;
        }
        //END INHERITED FUNCTIONS
        //Handles the Expanded Applications Required Popup, passing it along to another function because this popup type is used in multiple places.
        public Result ApplicationsPopupWithoutExpired()
        {
            Result r = Result.Success;
            // Differs from ApplicationsPopup only in passing a second argument, false, to the
            // popup applet.
            object[] args = new object[2] { true, false };
            // Remembers which control opened the popup so PopupClosed can write the selection back
            // to it.
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            r = CallChildApplet("Welririx.CDR.BusinessLicense.LicensesPopupApplet", new EventDelegate(PopupClosed), args);
            return r;
        }
        //Handles the original Applications Required Popup, passing it along to another function because this popup type is used in multiple places.
        public Result ApplicationsPopup()
        {
            Result r = Result.Success;

            object[] args = new object[1] { true };
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            r = CallChildApplet("Welririx.CDR.BusinessLicense.LicensesPopupApplet", new EventDelegate(PopupClosed), args);
            return r;
        }
        //Handles the closing of an application popup window.
        public Result PopupClosed(params object[] info)
        {
            // Only a GridState result is handled; anything else, including an empty or null info
            // array, returns Success and leaves the session entry for CleanUpStateSettings to
            // remove.
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                string retControl = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);

                GridState grdState = info[0] as GridState;
                if (grdState != null)
                {
                    // has row(s) been selected?
                    if (grdState.SelectedRows.Count > 0)
                    {
                        GridState.GridRow row;
                        // loop thru applications selected
                        foreach (GridState.GridRow selectedRow in grdState.SelectedRows)
                        {
                            row = (GridState.GridRow)selectedRow;
                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                if (cell.Column.ID != null)
                                {
                                    if (cell.Column.Bind.CompareTo("LicenseApplication.LicenseKey") == 0)
                                    {
                                        int licKey = Convert.ToInt32(cell.Value.ToString());
                                        break;
                                    }
                                }
                            }
                        }

                    }
                    // The value written back is the grid's SelectedKey converted to a string, not
                    // a value read from the selected rows' cells; the result of SetControlValue
                    // becomes this method's result.
                    return SetControlValue(retControl, Converter.CastToString(grdState.SelectedKey));            
                }
            }
            return Result.Success;
        }
        /// <summary>
        /// Checks run in a fixed order and stop at the first failure: the added number must load,
        /// must differ from app's own number, must not be expired, must not already be one of app's
        /// children, and must not already be app's parent. errorMsg and errorCode are reset on
        /// entry, so callers must read them after each call. A passing check returns the Load
        /// result with code None.
        /// </summary>
        public Result ValidateNewRelationShip(ILicenseApplication app, string addedNumber,  ref string errorMsg, ref int errorCode)
        {
            Result r = Result.Success;
            ILicenseApplication addedApp = (ILicenseApplication)NewComponent(APPLICATIONMONIKER);
            addedApp.LicenseNumber = addedNumber;
            errorMsg = "";
            errorCode = (int)ValidationErrors.None;

            r = addedApp.Load();
            // A missing application is reported before the self-check, so an unknown number never
            // reaches the later rules.
            if (r.IsNoDataFound)
            {
                // Localized text wins; the constant is used only when no localized string exists.
                Result res = LoadLocalString(ref errorMsg, "NoAppExists");
                if (res.IsNoDataFound)
                    errorMsg = NoAppExists;

                errorCode = (int)ValidationErrors.NoAppExists;
                return r;
            }
            if (app.LicenseNumber == addedNumber)
            {
                Result res = LoadLocalString(ref errorMsg, "SelfRelationship");
                if (res.IsNoDataFound)
                    errorMsg = SelfRelationship;
                errorMsg = string.Format(errorMsg, app.LicenseNumber);
                errorCode = (int)ValidationErrors.SelfRelationship;
                // Self, child and parent conflicts return a new Result with code 100 that carries
                // r's severity, description and exception and is combined with r; the caller tells
                // these cases apart by errorCode, not by this result.
                Result final = new Result(100, r.Severity, r.Description, r.Exception);
                final += r;
                return final;
            }

            DateTime today =DateTime.Now;
            // An expiry date whose date part equals DateTime.MinValue's skips the expiry rule
            // entirely.
            DateTime nullDate = DateTime.Parse("01/01/0001");
            if (addedApp.ExpireDateTime.Date != nullDate.Date)
            {
                // The comparison is by date only and uses >=, so an application whose expiry date
                // is today already counts as expired. This case returns Result.NoDataFound rather
                // than the Load result.
                if (today.Date >= addedApp.ExpireDateTime.Date)
                {
                    Result res = LoadLocalString(ref errorMsg, "Expired");
                    if (res.IsNoDataFound)
                        errorMsg = Expired;
                    errorCode = (int)ValidationErrors.Expired;
                    return Result.NoDataFound;
                }
            }


            // Rejects a proposed parent that is already listed as a child of app. The message puts
            // app's number in slot {0} and the added number in slot {1}.
            foreach (IParentChildRelationship rel in app.ChildrenRelationships)
            {
                if (rel.ChildApplication.LicenseNumber == addedNumber)
                {
                    Result res = LoadLocalString(ref errorMsg, "AlreadyChild");
                    if (res.IsNoDataFound)
                        errorMsg = AlreadyChild;
                    errorMsg = string.Format(errorMsg, app.LicenseNumber , addedNumber);
                    errorCode = (int)ValidationErrors.AlreadyChild;
                    Result final = new Result(100, r.Severity, r.Description, r.Exception);
                    final += r;
                    return final;
                }
            }
            // A match here is not treated as a blocking error by OnParentChildSave, which switches
            // to UpdateRelationship; the message is left unformatted because its template has no
            // slots.
            foreach (IParentChildRelationship rel in app.ParentRelationships)
            {
                if (rel.ParentApplication.LicenseNumber == addedNumber)
                {
                    Result res = LoadLocalString(ref errorMsg, "AlreadyParent");
                    if (res.IsNoDataFound)
                        errorMsg = AlreadyParent;
                    errorCode = (int)ValidationErrors.AlreadyParent;
                    Result final = new Result(100, r.Severity, r.Description, r.Exception);
                    final += r;
                    return final;
                }
            }
            return r;
        }
        /// <summary>
        /// The same relation object is passed for every application in the save loop, so its child
        /// key is overwritten with the current app's key before each insert. After a successful
        /// insert, app's parent list is cleared and reloaded by its child key.
        /// </summary>
        public Result AddRelationship(ILicenseApplication app, IParentChildRelationship relation)
        {
            Result r = Result.Success;
            relation.ChildApplication.LicenseKey = app.LicenseKey;
            r = relation.AddParentChildRelationship();
            if (r.IsSuccess)
            {
                // Force regeneration of the list of parents the next time the BO needs to display it.
                app.ParentRelationships.Clear();
                app.ParentRelationships.ChildApplication = app.LicenseKey;
                app.ParentRelationships.LoadByID();
            }
            return r;
        }
        /// <summary>
        /// Acts only when comments were typed; with empty comments it returns Success without
        /// touching storage. It loads the stored link for this parent and app, appends the new
        /// comments after two HTML line breaks and saves. If the stored link is not found, nothing
        /// is written and r stays Success. The error branch applies only when a relationship object
        /// cannot be created.
        /// </summary>
        public Result UpdateRelationship(ILicenseApplication app, IParentChildRelationship relation)
        {
            Result r = Result.Success;

            if (relation.Comments.Length > 0)
            {
                IParentChildRelationship exist = (IParentChildRelationship)NewComponent(COMPONENTMONIKER);
                if (exist != null)
                {
                    exist.ParentApplication = relation.ParentApplication;
                    exist.ChildApplication = app;
                    Result retVal = exist.Load();
                    if (retVal.IsSuccess && !retVal.IsNoDataFound)
                    {
                        // Example: stored comments "A" and typed comments "B" give "A<BR><BR>B".
                        exist.Comments = exist.Comments + "<BR><BR>" + relation.Comments;
                        r = exist.Update();
                        if (r.IsSuccess)
                        {
                            // Force regeneration of the list of parents the next time the BO needs to display it.
                            app.ParentRelationships.Clear();
                            app.ParentRelationships.ChildApplication = app.LicenseKey;
                            app.ParentRelationships.LoadByID();
                        }
                    }
                }
                else
                    r = new Result(100, ResultSeverity.Error, "UpdateRelationship: Unable to allocate a ParentChildRelationship object.");
            }
            return r;
        }
        #region OnClickEvents


        /// <summary>
        /// Nothing happens if page validation fails. The loop stops at the first application with a
        /// blocking error, and if that error has a message it is shown against the ebAppNo box.
        /// </summary>
        public Result OnParentChildSave() 
        {
            Result r = Result.Success;
            IParentChildRelationship relation = (IParentChildRelationship)CompList.GetByID(BOUNDCOMPONENT);
            ILicenseApplicationCollection Apps = (ILicenseApplicationCollection)CompList.GetByID(LicenseApplicationS);
            string errormsg = "";
            int errorcode = (int)ValidationErrors.None;
            if (this.ValidatePageControls())
            {
                // All adds and updates for every application share the "UpdateParent" transaction,
                // so the batch is stored together or not at all.
                Apps.BeginTransaction("UpdateParent");
                
                foreach (ILicenseApplication app in Apps)
                {
                    r = ValidateNewRelationShip(app, relation.ParentApplication.LicenseNumber, ref errormsg, ref errorcode);
                    if (r.IsSuccess && errorcode == (int)ValidationErrors.None)
                    {
                        r = AddRelationship(app, relation);
                    }
                    else if (errorcode == (int)ValidationErrors.AlreadyParent)
                    {
                        r = UpdateRelationship(app, relation);
                    }
                    else if (errormsg.Length > 0)
                    {
                        SetValidationMessage(GetDecoratedName("ebAppNo"), errormsg);
                        break;
                    }
                    else
                        break;
                }
                // The test uses r and errorcode as left by the last step of the loop; any other
                // code rolls back every insert and update made in the loop, and the rollback
                // result is added to r. With an empty collection the loop does not run, so the
                // transaction is committed and the window closed.
                if (r.IsSuccess && (errorcode == (int)ValidationErrors.None || errorcode == (int)ValidationErrors.AlreadyParent))
                {
                    r = Apps.CommitTransaction("UpdateParent");
                    if (r.IsSuccess)
                        r = this.CloseModalView(true);
                }
                else
                    r += Apps.RollBackTransaction("UpdateParent");
            }
            return r; 
        }
        
        /// <summary>
        /// Closes the window with the same CloseModalView(true) call a successful save uses,
        /// without writing anything.
        /// </summary>
        public Result OnRelationClose() 
        {
            Result r = Result.Success;
            r = this.CloseModalView(true);
            return r; 
        }
        #endregion

        /// <summary>
        /// Also drops the popup-source entry so it does not outlive the applet when a popup never
        /// returned a grid.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            VContext.Session.Remove(SessionPopupSource);
        }
		#endregion //Public Member Functions
	}
}
