/*
 * Drives a modal window for adding or editing one contact on a license application, built on the
 * shared change-applicants base class. One pair of InitView overloads starts a new blank contact
 * and the other edits a copy of an existing one; both register the contact and the application in
 * the component list under the same IDs that SetDefaultValues hands to the base class. On save,
 * page and child-applet checks run first, then the applicant rules may open a second confirmation
 * window whose Yes/No handlers here finish or cancel the change. Edit, CurrentPage and the other
 * values live in applet state and are cleared when the applet is cleaned up.
 */
using System;
using System.Text.RegularExpressions;
using Welririx.Core;
using Welririx.CDR;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Util;
using Welririx.Core.Validation;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
  public class LicenseApplicantEditApplet : CDRChangeApplicantsAppletBase
  {
    #region Component IDs
    private const string m_CONTACT = "LicenseContact";
    private const string m_PRIMARY = "Primary";
    private const string m_LICENSE = "LicenseApplication";
    #endregion
    #region FSM Variables
    private const string m_EDIT = "Edit";
    #endregion
    #region LastContactKey
    private const string m_LASTCONTACTKEY = "LastContactKey";
    #endregion
    #region Capacity
    private const string m_CAPACITY = "Capacity";
    #endregion

    protected string CapacityCode
    {
      get { return (string)GetStateValue(m_CAPACITY); }
      set { SaveStateValue(m_CAPACITY, value); }
    }
    protected int LastContactKey
    {
      get { return (int)GetStateValue(m_LASTCONTACTKEY); }
      set { SaveStateValue(m_LASTCONTACTKEY, value); }
    }
    protected override string PageUrl
    {
      get { return this.PagePath + "/LicenseApplicantEdit.aspx"; }
    }
    /// <summary>
    /// True when the window edits an existing contact (set by the two-argument InitView), false for
    /// a new one; it is passed to the base save as the edit flag, and SaveApplicant adds the
    /// contact to the application's list only when it is false.
    /// </summary>
    protected bool Edit
    {
      get { return (bool)GetStateValue(m_EDIT); }
      set { SaveStateValue(m_EDIT, value); }
    }
    private const string RespAcctHolderCBCtrlId = "cbRespAccountHolder";
    private const string m_CURRENTPAGE = "CurrentPage";

    /// <summary>
    /// Holds the edit page name while this window is showing and the confirmation page URL once one
    /// is opened; InitialLoad sets up its controls only while it still equals the edit page name.
    /// </summary>
    protected string CurrentPage
    {
      get { return GetStateValue<string>(m_CURRENTPAGE); }
      set { SaveStateValue(m_CURRENTPAGE, value); }
    }

    #region Event Handling

    /// <summary>
    /// Called when the user declines in the confirmation window: the base handler works on the
    /// edited contact and, if it succeeds, this window closes and cancels; any exception becomes an
    /// error result with code -1.
    /// </summary>
    public Result OnPrimaryCheckNoClick()
    {
      Result ret = Result.Success;
      try
      {
        ret = OnPrimaryCheckNoClick(this.CompList.GetById<ICommonApplicant>(m_CONTACT));
        if (ret.IsSuccess)
          ret = CloseAndCancel();
      }
      catch (Exception ex)
      {
        ret = new Result(-1, ResultSeverity.Error, ex);
      }
      return ret;
    }

    /// <summary>
    /// Confirms the change: the base handler receives both the application and the contact, then on
    /// success the modal view closes under the ApplicantEditSave name with true as its flag.
    /// </summary>
    public Result OnPrimaryCheckYesClick()
    {
      Result ret = Result.Success;
      try
      {
        ICommonApplication oLicense = this.CompList.GetById<ICommonApplication>(m_LICENSE);
        ICommonApplicant oLicenseContact = this.CompList.GetById<ICommonApplicant>(m_CONTACT);

        ret = OnPrimaryCheckYesClick(oLicense, oLicenseContact);
        if (ret.IsSuccess)
          ret = this.CloseModalView("ApplicantEditSave", true);
      }
      catch (Exception ex)
      {
        ret = new Result(-1, ResultSeverity.Error, ex);
      }
      return ret;
    }

    /// <summary>
    /// Same flow as the primary confirmation but for the responsible account holder question; it
    /// also passes the application type's account type and closes with false instead of true.
    /// </summary>
    public Result OnRespAccountCheckYesClick()
    {
      Result ret = Result.Success;
      ICommonApplication oLicense = this.CompList.GetById<ICommonApplication>(m_LICENSE);
      ICommonApplicant oLicenseContact = this.CompList.GetById<ICommonApplicant>(m_CONTACT);
      ret = this.OnRespAccountCheckYesClick(oLicense, oLicenseContact, oLicense.CommonApplicationType.AccountType);
      if (ret.IsSuccess)
        ret = this.CloseModalView("ApplicantEditSave", false);
      return ret;
    }

    public Result OnRespAccountCheckNoClick()
    {
      Result ret = Result.Success;
      try
      {
        ret = OnRespAccountCheckNoClick(this.CompList.GetById<ICommonApplicant>(m_CONTACT));
        if (ret.IsSuccess)
          ret = CloseAndCancel();
      }
      catch (Exception ex)
      {
        ret = new Result(-1, ResultSeverity.Error, ex);
      }
      return ret;
    }

    /// <summary>
    /// Runs the base OK handler on the components this applet registered, then closes the same way
    /// as a confirmed primary change.
    /// </summary>
    public override Result OnCheckApplicantOk()
    {
      Result ret = Result.Success;
      ICommonApplication oLicense = this.CompList.GetById<ICommonApplication>(m_LICENSE);
      ICommonApplicant oLicenseContact = this.CompList.GetById<ICommonApplicant>(m_CONTACT);
      ret = this.OnCheckApplicantOk(oLicense, oLicenseContact, oLicense.CommonApplicationType.AccountType);
      if (ret.IsSuccess)
        ret = this.CloseModalView("ApplicantEditSave", true);
      return ret;
    }

    public override Result OnCheckApplicantCancel()
    {
      return OnCheckApplicantCancel(this.CompList.GetById<ICommonApplicant>(m_CONTACT));
    }

    #endregion

    /// <summary>
    /// Clears the state values this class adds, then lets the base class clear its own.
    /// </summary>
    protected override void CleanUpStateSettings()
    {
      this.ClearStateValue(m_EDIT);
      this.ClearStateValue(m_LASTCONTACTKEY);
      this.ClearStateValue(m_CAPACITY);
      this.ClearStateValue(m_CURRENTPAGE);
      base.CleanUpStateSettings();
    }

    /// <summary>
    /// The component IDs handed to the base here must match the keys InitView uses with
    /// CompList.Add, or the base handlers would look up the wrong entries.
    /// </summary>
    protected override Result SetDefaultValues()
    {
      Edit = false;
      LastContactKey = 1;
      CapacityCode = "";
      CurrentPage = "LicenseApplicantEdit.aspx";
      base.ApplicationComponentId = m_LICENSE;
      base.ApplicantComponentId = m_CONTACT;
      return base.SetDefaultValues();
    }

    /// <summary>
    /// Edit entry point with a parent callback: stores the callback and marks the change as
    /// ChangeSource before the shared edit setup runs.
    /// </summary>
    public Result InitView(ILicenseContact oApplicant, ILicenseApplication license, EventDelegate SetValues)
    {
      base.SetParentValues = SetValues;
      base.ApplicantChangeAction = CDRApplicantChangeAction.ChangeSource;
      return InitView(oApplicant, license);
    }

    /// <summary>
    /// Edits a copy rather than the passed contact: a new LicenseContact component takes the
    /// contact details, the capacity code and the other fields, so changes made in the window go to
    /// the copy.
    /// </summary>
    public Result InitView(ILicenseContact LicenseContact, ILicenseApplication oLicense)
    {
      Result result = Welririx.Core.Result.Success;
      Edit = true;

      ILicenseContact contact = (ILicenseContact)NewComponent("Welririx.CDR.BusinessLicense.LicenseContact");
      contact.LicenseApplication = oLicense;
      contact.Contact.CopyFrom(LicenseContact.Contact);
      contact.Capacity.Code = LicenseContact.Capacity.Code;
      contact.CopyFrom(LicenseContact);
      // Set after CopyFrom, so whatever contact type was copied is replaced by LicensedVending.
      contact.ContactType = OtherContactType.LicensedVending;

      CompList.Add(m_CONTACT, contact);
      CompList.Add(m_LICENSE, oLicense);

      result = InitView();
      return result;
    }
    /// <summary>
    /// Add entry point with a parent callback; marks the change as ChangeContactType.
    /// </summary>
    public Result InitView(ILicenseApplication license, EventDelegate SetValues)
    {
      base.SetParentValues = SetValues;
      base.ApplicantChangeAction = CDRApplicantChangeAction.ChangeContactType;
      return InitView(license);
    }

    /// <summary>
    /// Starts a new contact with ApplicantKey 0 that is not yet in the application's contact list.
    /// </summary>
    public Result InitView(ILicenseApplication oLicense)
    {
      Result result = Welririx.Core.Result.Success;
      Edit = false;

      ILicenseContact contact = (ILicenseContact)NewComponent("Welririx.CDR.BusinessLicense.LicenseContact");
      contact.LicenseApplication = oLicense;
      contact.ApplicantKey = 0;
      contact.ContactType = OtherContactType.LicensedVending;

      CompList.Add(m_CONTACT, contact);
      CompList.Add(m_LICENSE, oLicense);

      result = InitView();
      return result;
    }
    /// <summary>
    /// Opens the edit page as an 800 by 636 modal window.
    /// </summary>
    public override Result InitView()
    {
      return OpenModalWindow(this.PageUrl, 800, 636, "License Applicant");
    }
    protected override Result InitialLoad()
    {
      Result result = Result.Success;

      ICommonApplicant oLicenseContact = CompList.GetById<ICommonApplicant>(m_CONTACT);
      ICommonApplication oLicense = CompList.GetById<ICommonApplication>(m_LICENSE);

      // Setup happens only when both components are registered and the window is still the edit
      // page, not a confirmation page opened from it.
      if (oLicenseContact != null && oLicense != null && CurrentPage == "LicenseApplicantEdit.aspx")
      {
        string sourceId = "uccLicenseContactSwap";
        string contactKey = "LicenseContact.Contact.ContactKey";
        string appletPath = @"Welririx.Resources.ContactControlApplet";

        result = SetRespAccountHolderCheckBoxProperties(oLicense.CommonApplicationType, RespAcctHolderCBCtrlId);
        // Marks the contact's application type as having a responsible account holder before the
        // child contact control is added.
        oLicenseContact.CommonApplication.CommonApplicationType.RespAccountHolder = CDRRespAccountHolder.Yes;
        result = AddChildAppletEx(null, appletPath, sourceId, contactKey, new object[] { true, false });

        result += base.InitialLoad();
        // Removes the "---" placeholder entry from the applicant type drop-down.
        result += Page.AddCommand(new CmdRemoveDropDownSelection(GetDecoratedName("ddbApplicantType"), "---"));
      }
      return result;
    }

    /// <summary>
    /// Numbers contacts in list order starting at 2: for three contacts the counter goes from 1 to
    /// 2, 3 and 4, so every earlier key, including the 0 of a new contact, is replaced.
    /// </summary>
    private void MakeKey(ILicenseContactCollection applicants)
    {
      int nCounter = 1;
      foreach (ILicenseContact item in applicants)
      {
        nCounter++;
        item.ApplicantKey = nCounter;
      }
    }

    private Result SaveApplicant(ILicenseApplication license, ILicenseContact contact)
    {
      Result result = Result.Success;


      // When editing, the contact is not added again; only new contacts join the list.
      if (!Edit)
      {
        result = license.LicenseContacts.Add(contact);
      }

      if (result.IsSuccess)
      {
        MakeKey(license.LicenseContacts);
        result += CloseModalView(true, false);
      }
      return result;
    }

    public Result OnLicApplicantEditSave()
    {
      Result result = Result.Success;

      ICommonApplicant oLicenseContact = CompList.GetById<ICommonApplicant>(m_CONTACT);
      ICommonApplication oLicense = CompList.GetById<ICommonApplication>(m_LICENSE);
      // Reset on each attempt, so a URL from an earlier save cannot open a confirmation window
      // now.
      _ChangeApplicantURL = string.Empty;

      if (this.ValidatePageControls())
      {
        result = ValidateChildApplets();
        // A warning from the child applets is treated like a failure: the save stops and returns
        // warning 2290971.
        if (!(result.IsSuccess) || result.Severity == ResultSeverity.Warning)
        {
          return new Result(2290971L, ResultSeverity.Warning, "ValidateChildApplet failed");
        }
        // Applicant rules are checked only when the contact key is above 1 and the child result
        // does not carry code 1274994; otherwise nothing is saved and the child result is
        // returned.
        if (result.IsSuccess && oLicenseContact.Contact.ContactKey > 1 && result.Code != 1274994L)
        {
          result = CDRUtils.ValidateApplicants(oLicense, oLicense.CommonApplicationType, oLicenseContact, ApplicantChangeAction);
          if (result.IsSuccess)
          {
            string changeApplicantTitle = string.Empty;
            // Code 2290981 leads to the change-applicant confirmation page and 2290982 to the
            // responsible account holder page; any other code opens no window.
            switch (result.Code)
            {
              case 2290981L:
                // The regex replaces the last path segment of PagePath, so "Web/BusinessLicense"
                // becomes "Web/CDRCommonApplet/ChangeApplicantCheck.aspx".
                _ChangeApplicantURL = Regex.Replace(this.PagePath, @"([^/]+)$", "CDRCommonApplet/ChangeApplicantCheck.aspx");
                changeApplicantTitle = GetConfirmApplicantChangeWindowTitle(2290981L);
                break;
              case 2290982L:
                _ChangeApplicantURL = Regex.Replace(this.PagePath, @"([^/]+)$", "CDRCommonApplet/RespAccountHolderCheck.aspx");
                changeApplicantTitle = GetConfirmApplicantChangeWindowTitle(2290982L);
                break;
            }

            if (!string.IsNullOrEmpty(_ChangeApplicantURL))
            {
              CurrentPage = _ChangeApplicantURL;
              result = OpenModalWindow(_ChangeApplicantURL, 600, 236, changeApplicantTitle);
              if (result.IsSuccess)
              {
                // Replaces the window's success with warning 2290971, so the check below skips the
                // save and the confirmation handlers above finish it instead.
                result = new Result(2290971L, ResultSeverity.Warning,
                                    "Displaying Change Contacts confirmation message box for EditContacts.");
              }
            }

            // Saves directly only when no confirmation window was needed.
            if (result.IsSuccess && result.Code != 2290971L)
            {
              result = ApplicantEditSave();
            }
          }
        }
      }
      return result;
    }

    public Result ApplicantEditSave()
    {
      return base.ApplicantEditSave(Edit);
    }

    public Result OnApplicantModalClose()
    {
      Result result = Result.Success;

      result = CloseModalView();

      return result;
    }

    /// <summary>
    /// Tells the child contact control whether the contact is of the Licensed type; any other type,
    /// including the LicensedVending set by InitView, sends false.
    /// </summary>
    public Result OnSelectApplicantType()
    {
      Result result = Result.Success;
      bool bVal = false;
      ILicenseContact oLicenseContact = (ILicenseContact)CompList.GetByID(m_CONTACT);
      VisualDelegate child =  FindChild("Welririx.Resources.ContactControlApplet");
      if (child != null && oLicenseContact != null)
      {
        if (oLicenseContact.ContactType == OtherContactType.Licensed)
          bVal = true;
        SetDelegateProperty(child, "IsLicensed", bVal);
      }
      return result;
    }
  }
}
