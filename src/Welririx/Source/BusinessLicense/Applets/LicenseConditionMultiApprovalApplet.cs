/*
 * Approves or rejects a batch of license conditions in one modal window and applies one shared set
 * of approval values to every condition. InitView with a key list loads the license and each
 * condition, then opens the approval page; the other InitView opens the supervisor login page for
 * an instance that receives the conditions directly. When any condition's type requires a
 * supervisor, OnConditionSave hands the batch to a child instance of this same applet, whose
 * OnConditionSuperSave checks the supervisor's credentials before writing. Both save paths update
 * the conditions inside one named transaction, commit, then advance the license application to its
 * next state. Components are shared through the component list under fixed IDs, and small settings
 * through applet state and the session.
 */
using System;
using System.Collections;
using System.Web;
using Welririx.Core;
using Welririx.CDR;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Resources;

namespace Welririx.CDR.BusinessLicense
{
  public class LicenseConditionMultiApprovalApplet : ChildVisualApplet 
  {
    #region Constructors
    public LicenseConditionMultiApprovalApplet()
      : base()
    {
    }
#endregion

    #region Protected Properties

    private const string m_Conditions = "Conditions";
    private const string m_Condition = "Condition";
    private const string m_APPL = "LicenseApplication";
    /// <summary>
    /// Key for the supervisor approval component that SetDefaultValues registers and both save
    /// paths look up.
    /// </summary>
    private const string m_SupervisorApproval = "SupervisorApproval";
    private const string m_PageNav = "PageNav";

    protected override string PageUrl
    {
      get { return this.PagePath + "/LicenseConditionMultiApproval.aspx"; }
    }

    /// <summary>
    /// Session key unique to this applet instance; it holds the source control ID saved before the
    /// condition type popup opens, and CleanUpStateSettings removes it.
    /// </summary>
    protected string SessionPopupSource
    {
      get { return this.VContext.InstanceId + "_SOURCE"; }
    }

    #endregion

    #region Applet Method
    private Result CreateConditionCollection(ArrayList keys)
    {
      Result result = Result.Success;
      IConditionCollection conditionCol = (IConditionCollection)this.CompList.GetByID(m_Conditions);

      if (conditionCol != null)
      {
        // Each entry must be a boxed int, or the foreach cast throws.
        foreach (int key in keys)
        {
          ICondition conditionCopy = (ICondition)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.Condition", null, this.CurrentUser);
          conditionCopy.ConditionKey = key;
          result = conditionCopy.LoadByKey();
          // Stops at the first condition that fails to load; conditions loaded before it stay in
          // the collection, and the failure is returned.
          if (!result.IsSuccess)
            break;
          conditionCol.Add(conditionCopy);
        }
      }
      return result;
    }

    /// <summary>
    /// Entry point for the supervisor step: takes the conditions, the shared approval values and
    /// the license from the parent instance and shows the supervisor login page, 400 by 166,
    /// instead of the approval page.
    /// </summary>
    public Result InitView(IConditionCollection oConditions, ICondition oConditionValues, ILicenseApplication oLicense)
    {
      Result result = Result.Success;

      //Add conditions to Component List
      CompList.Add(m_Conditions, oConditions);
      CompList.Add(m_Condition, oConditionValues);
      CompList.Add(m_APPL, oLicense);

      //Open a modal window for supervisor
      result = base.OpenModalWindow(PagePath + "/LicenseConditionSupervisor.aspx", 400, 166, "Supervisor Approval");

      return result;
    }

    public Result InitView(ArrayList keyList, Object objLicKey)
    {
      Result result = Result.Success;

      try
      {
        // objLicKey must be a boxed int, because it is cast to int below.
        SaveStateValue("LicenseKey", objLicKey);
        ICondition conditionValues = (ICondition)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.Condition", null, this.CurrentUser);
        ILicenseApplication license = (ILicenseApplication)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication", null, this.CurrentUser);
        IConditionCollection conditionColList = (IConditionCollection)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.ConditionCollection", null, this.CurrentUser);

        if (conditionColList != null)
          CompList.Add(conditionColList, m_Conditions);

        if (license != null)
          CompList.Add(license, m_APPL);

        // This empty condition collects the approval code and comments entered once;
        // UpdateCondition later copies them onto each loaded condition.
        if (conditionValues != null)
          CompList.Add(conditionValues, m_Condition);

        license.LicenseKey = (int)objLicKey;
        result = license.LoadByKey();

        // The load results are combined, so the approval window opens only when the license and
        // every condition loaded.
        result += CreateConditionCollection(keyList);
        if (result.IsSuccess)
        {
          result = base.OpenModalWindow(this.PageUrl, 600, 436, "Approve Conditions");
        }
      }
      catch (Exception ex)
      {
        // Errors are shown in an error box, and the result so far is returned.
        base.OpenErrorBox(ex);
      }

      return result;
    }

    protected override Result InitialLoad()
    {
      Result result = Result.Success;
      try
      {
        result = base.InitialLoad();
      }
      catch (Exception ex)
      {
        base.OpenErrorBox(ex);
      }

      return result;
    }

    public Result LicConditionTypePopup()
    {
      Result result = Result.Success;
      object[] args = new object[3];
      args[0] = true; // multiple val.

      ILicenseApplication oLicenseApplication = (ILicenseApplication)CompList.GetByID(m_APPL);
      if (oLicenseApplication != null)
      {
        if (!oLicenseApplication.IsLoaded)
        {
          // Loaded on demand so the license type key below can be read.
          oLicenseApplication.LoadByKey();
        }
        args[1] = oLicenseApplication.LicenseType.LicenseTypeKey;
      }

      //Hide the last column "Endorsement"
      args[2] = false;

      //Show the last column "Endorsement"
      if (GetStateValue("EndorsementKey") != null)
      {
        // EndorsementKey starts at 1 in SetDefaultValues, so the endorsement column stays hidden
        // unless a larger key has been stored.
        if ((int)GetStateValue("EndorsementKey") > 1)
        {
          args[2] = true;
        }
      }

      // Stores the source control ID under this instance's session key before the popup opens.
      VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;

      // ConditionPopupClosed receives the popup's grid selection when the popup closes.
      result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseConditionTypePopupApplet",
                    ConditionPopupClosed, args);
      return result;
    }

    /// <summary>
    /// True as soon as one condition's type requires supervisor approval; an empty collection gives
    /// false.
    /// </summary>
    private bool CheckApproval(IConditionCollection oConditions)
    {
      bool bApprovalRequired = false;

      foreach (ICondition condition in oConditions)
      {
        if (condition.ConditionType.IsSupervisorApprovalRequired)
        {
          bApprovalRequired = true;
          break;
        }
      }
      return bApprovalRequired;
    }

    /// <summary>
    /// Callback from the supervisor child: when the child returns false as its first value, this
    /// window closes too; true or no value leaves it open.
    /// </summary>
    public Result SupervisorDelegate(params object[] vals)
    {
      Result result = Result.Success;

      if (vals.Length > 0)
      {
        if (!(bool)vals[0])
        {
          result = OnCloseCondition();
        }
      }
      return result;
    }


    public Result OnConditionSave()
    {
      Result result = Result.Success;

      ILicenseApplication oAPPL = (ILicenseApplication)CompList.GetByID(m_APPL);
      ICondition oCondition = (ICondition)CompList.GetByID(m_Condition);
      IConditionCollection oConditions = (IConditionCollection)CompList.GetByID(m_Conditions);

      // Does nothing and returns success if any of the three components is missing or page
      // validation fails.
      if (oAPPL != null && oConditions != null && oCondition != null)
      {
        if (this.ValidatePageControls())
        {
          try
          {
            if (CheckApproval(oConditions))
            {
              ISupervisorApproval oSupervisorApp = (ISupervisorApproval)CompList.GetByID(m_SupervisorApproval);
              // Clears the supervisor approval details before the supervisor step starts.
              oSupervisorApp.Clear();

              //Since one of the condition required supervisor approval
              //Open the supervisor window for approval again
              result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseConditionMultiApprovalApplet", SupervisorDelegate, oConditions, oCondition, oAPPL);
              // Returns without writing anything; the child's OnConditionSuperSave saves the
              // conditions after the supervisor check.
              return result;
            }

            // Every update below shares the MultiApproval transaction, so a failure rolls all of
            // them back.
            result = oConditions.BeginTransaction("MultiApproval");
            foreach (ICondition oCurCondition in oConditions)
            {
              // After the first failed update, the remaining conditions are skipped.
              if (result.IsSuccess)
              {
                // Passing no supervisor makes UpdateCondition record the current user as approver.
                result += UpdateCondition(oCurCondition, oCondition, null);
              }
            }

            if (result.IsSuccess)
            {
              result = oConditions.CommitTransaction("MultiApproval");
              if (result.IsSuccess)
              {
                // The license application moves to its next state only after a successful commit.
                result = oAPPL.ProcessNextState();
              }
            }
            else
            {
              result += oConditions.RollBackTransaction("MultiApproval");
            }

            if (result.IsSuccess)
            {
              result = CloseModalView(true, false);
            }
          }
          catch (Exception ex)
          {
            base.OpenErrorBox(ex);
            // An exception also rolls back the transaction after the error box is shown.
            result += oConditions.RollBackTransaction("MultiApproval");
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Saves, then on success empties the component list and closes; on failure the window stays
    /// open.
    /// </summary>
    public Result OnConditionSaveClose()
    {
      Result result = Result.Success;

      result = OnConditionSave();
      if (result.IsSuccess)
      {
        CompList.Clear();
        result = OnCloseCondition();
      }
      return result;
    }

    public Result OnCloseCondition()
    {
      Result result = Result.Success;
      CompList.Clear();
      result = CloseModalView(true, false);
      return result;
    }

    public Result ConditionPopupClosed(params object[] val)
    {
      if ((val != null) && (val.Length > 0) && (val[0] is GridState))
      {
        GridState gs = val[0] as GridState;
        ICondition oCondition = (ICondition)CompList.GetByID(m_Condition);
        if (oCondition != null)
        {
          if (gs.SelectedRows.Count > 0)
          {
            // With several selected rows, each row overwrites the values set by the row before it,
            // so the last row wins.
            foreach (GridState.GridRow row in gs.SelectedRows)
            {
              foreach (GridState.GridCell cell in row.Cells)
              {
                if ((cell.Column).ID != null)
                {
                  if (cell.Column.Bind.CompareTo("ConditionType.ConditionTypeKey") == 0)
                  {
                    // Keys of 1 or less are ignored and leave the current condition type
                    // unchanged.
                    int typeKey = int.Parse((cell.Value).ToString());
                    if (typeKey > 1)
                      oCondition.ConditionType.ConditionTypeKey = typeKey;
                  }
                  else if (cell.Column.Bind.CompareTo("ConditionType.Code") == 0)
                  {
                    // Writes the chosen code into the control named by the current source ID.
                    this.SetControlValue(this.VContext.SourceID, (cell.Value).ToString());
                  }
                }
              }
            }
          }
        }
      }
      
      // Returns success whatever the popup sent, including nothing.
      return Result.Success;
    }

    public void OnConditionSuperClose()
    {
      this.CloseModalView(true, true);
    }

    public Result OnConditionSuperSave()
    {
      Result result = Result.Success;
      bool bSuccess = true;

      string strCurMode = (string)GetStateValue("CurrentMode");
      ISupervisorApproval oSupervisorApp = (ISupervisorApproval)CompList.GetByID(m_SupervisorApproval);
      ICondition oCondition = (ICondition)CompList.GetByID(m_Condition);
      ILicenseApplication oAPPL = (ILicenseApplication)CompList.GetByID(m_APPL);

      if (oSupervisorApp != null && oCondition != null && oAPPL != null)
      {
        // In Add mode the shared condition values are marked unapproved before any check runs.
        if (strCurMode == "Add")
        {
          oCondition.IsApproved = false;
        }

        // A blank or single-space user name fails with a validation message, and no load is tried.
        if (oSupervisorApp.Supervisor.UserName.Length > 0 && oSupervisorApp.Supervisor.UserName.CompareTo(" ") != 0)
        {
          result = oSupervisorApp.Supervisor.Load();
          if (result.IsSuccess)
          {
            if (!oSupervisorApp.Supervisor.Employee.IsSupervisor)
            {
              SetValidationMessage("ebUserName", "This user name does not belong to a supervisor");
              bSuccess = false;
            }
            else
            {
              // A separate AccessUser is loaded by the same name for the expiry and password
              // checks.
              AccessUser oTempSupervisor = (AccessUser)ServerApplication.NewComponent("Welririx.Core.AccessControl.AccessUser", null, this.CurrentUser);
              if (oTempSupervisor != null)
              {
                string password = (string)GetControlValue("ebPassword");
                bool bPasswordMatch = true;
                oTempSupervisor.UserName = oSupervisorApp.Supervisor.UserName;
                oTempSupervisor.Load();
                 
                // The supervisor counts as not expired when the expiry date equals
                // DateTime.MinValue, the default value, or lies in the future.
                if (oTempSupervisor.Employee.ExpireDate.CompareTo(new DateTime(1, 1, 1)) == 0
                    || oTempSupervisor.Employee.ExpireDate.CompareTo(DateTime.Now) > 0)
                {
                  // The match is read from bPasswordMatch; a mismatch is flagged only when the
                  // call itself succeeded.
                  result += oTempSupervisor.ComparePassword(password, ref bPasswordMatch);
                  if (result.IsSuccess && (!bPasswordMatch))
                  {
                    bSuccess = false;
                    SetValidationMessage("ebPassword", "Invalid Password");
                  }
                }
                else
                {
                  SetValidationMessage("ebUserName", "This supervisor has expired");
                  bSuccess = false;
                }
              }
              else
                bSuccess = false;
            }
          }
        }
        else
        {
          SetValidationMessage("ebUserName", "A supervisor user name is required");
          bSuccess = false;
        }

        IConditionCollection conditionCol = (IConditionCollection)CompList.GetByID(m_Conditions);
        // Conditions are written only when the call results and every credential check succeeded.
        if (result.IsSuccess)
        {
          if (bSuccess && conditionCol != null)
          {
            result = conditionCol.BeginTransaction("MultiUpdate");

            // Unlike OnConditionSave, every condition is updated even after one fails; the
            // combined result then decides between commit and rollback.
            foreach (ICondition curCond in conditionCol)
            {
              // The supervisor is passed so that conditions whose type needs one record the
              // supervisor as approver.
              result += UpdateCondition(curCond, oCondition, oSupervisorApp);
            }

            if (result.IsSuccess)
            {
              result += conditionCol.CommitTransaction("MultiUpdate");
              if (result.IsSuccess)
              {
                result = oAPPL.ProcessNextState();
              }
            }
            else
            {
              result += conditionCol.RollBackTransaction("MultiUpdate");
            }
          }
        }

        // The window closes only on full success; otherwise it stays open and shows the validation
        // messages.
        if (result.IsSuccess)
        {
          if (bSuccess)
          {
            result = CloseModalView(true, false);
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Copies the shared approval code onto one condition and appends the shared comments: existing
    /// "A" and new "B" give "A&lt;br /&gt;&lt;br /&gt;B", while empty shared comments leave the
    /// condition's comments alone.
    /// </summary>
    private Result UpdateCondition(ICondition Condition, ICondition ConditionValues, ISupervisorApproval SupervisorApproval)
    {
      Result result = Result.Success;
      Condition.ApprovalCode = ConditionValues.ApprovalCode;

      if (ConditionValues.Comments.Length > 0)
      {
        if (Condition.Comments.Length > 0) //append comments
          Condition.Comments = string.Format("{0}<br /><br />{1}", Condition.Comments, ConditionValues.Comments);
        else //Set Comments
          Condition.Comments = ConditionValues.Comments;
      }


      // A non-empty approval code approves the condition now; an empty one clears any earlier
      // approval.
      if (ConditionValues.ApprovalCode.Code.Length > 0)
      {
        //save approval condition
        if (Condition.ConditionType.IsSupervisorApprovalRequired && SupervisorApproval != null)
        {
          // The supervisor is credited only for condition types that require one and only when a
          // supervisor was passed; otherwise the current user's employee is.
          Condition.ApprovedBy = SupervisorApproval.Supervisor.Employee;
        }
        else
        {
          Condition.ApprovedBy = this.CurrentUser.Employee;
        }
        Condition.IsApproved = true;
        Condition.ApprovedDateTime = System.DateTime.Now;
      }
      else
      {
        Condition.ConditionType.LoadByKey();
        Condition.ApprovedDateTime = DateTime.MinValue;
        Condition.ApprovedBy.EmployeeID = "";
        Condition.IsApproved = false;
      }

      // Each condition is written separately; the caller's transaction groups the writes.
      result += Condition.Update();
      return result;
    }

    /// <summary>
    /// Clears the state keys this applet uses and removes the session popup source entry only when
    /// one is present.
    /// </summary>
    protected override void CleanUpStateSettings()
    {
      base.CleanUpStateSettings();
      this.ClearStateValue("CurrentMode");
      this.ClearStateValue("ApplicationKey");
      this.ClearStateValue("LicenseKey");
      this.ClearStateValue("EndorsementKey");
      this.ClearStateValue("InitialCondKey");
      this.ClearStateValue("OrigApprCode");
      this.ClearStateValue("OrigApprBy");
      this.ClearStateValue("ViewPage");
      this.ClearStateValue("SelectedKey");

      if (VContext.Session[this.SessionPopupSource] != null)
      {
        VContext.Session.Remove(this.SessionPopupSource);
      }
    }

    /// <summary>
    /// Sets an empty mode and an ApplicationKey and EndorsementKey of 1, runs the base defaults,
    /// then empties the component list and registers a new supervisor approval component, so
    /// earlier components are dropped.
    /// </summary>
    protected override Result SetDefaultValues()
    {
      Result result = Welririx.Core.Result.Success;

      try
      {
        SaveStateValue("CurrentMode", string.Empty);
        SaveStateValue("ApplicationKey", 1);
        SaveStateValue("EndorsementKey", 1);

        result = base.SetDefaultValues();
        if (CompList != null)
          CompList.Clear();

        ISupervisorApproval supervisorApp = (ISupervisorApproval)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.SupervisorApproval", null, this.CurrentUser);
        if (supervisorApp != null)
          CompList.Add(supervisorApp, m_SupervisorApproval);
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
      }

      return result;
    }
    #endregion
  }
}
