/*
 * Hosts a popup that edits a batch configuration of license type, category, priority, filter and
 * commit count, and exchanges it with its caller as XML. The configuration travels through session
 * state under the "ConfigData" key. TaskConfig or an InitViewEx overload loads the XML into that
 * state, and InitialLoad copies the state onto the page controls. On validation the control values
 * are checked against lookup components, copied back into the object and saved to state, and the
 * controls are then refreshed. CleanUpStateSettings removes the state and the popup-source session
 * entry when the applet is done.
 */
#region

using System;
using System.IO;
using System.Xml.Serialization;

using Welririx.UI.Web.Controls;

using Welririx.Core;
using Welririx.Core.BatchProcessing;
using Welririx.Core.AppletDirectory;

#endregion

namespace Welririx.CDR.BusinessLicense
{
  /// <summary>
  /// A CAE for the Process Next State Control popup.
  /// </summary>
  public class ProcessNextStateControlApplet : Welririx.UI.Web.ContainedVisualApplet, ITaskApplet
  {
    /// <summary>
    /// Holds the unique ID of the container or caller that opened the popup; both InitViewEx paths
    /// set it before or after base initialization.
    /// </summary>
    private string m_strCallersUCCID = null;

    /// <summary>
    /// The user control loaded by PageUrl and reported through TaskConfigPageName.
    /// </summary>
    readonly string m_NextStateConfigPageName = "ProcessNextStateControl.ascx";

    /// <summary>
    /// Working copy of the configuration; most methods reload it from the "ConfigData" state value
    /// before use, so the field starts as an empty instance only until state is read.
    /// </summary>
    BusinessLicenseNextStateBatchConfig m_NextStateConfig = new BusinessLicenseNextStateBatchConfig();
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ProcessNextStateControlApplet"/> class.
    /// </summary>
    public ProcessNextStateControlApplet()
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// The session key to indicate where we came from.
    /// </summary>
    protected string SessionPopupSource
    {
      get
      {
        // Scoped by instance ID so that two open instances of this popup do not overwrite each
        // other's source entry; for example, instance "A7" would use "A7_SOURCE".
        return ((Context)this.VContext).InstanceId + "_SOURCE";
      }
    }

    protected override string PageUrl
    {
      get
      {
        return base.PagePath + "/" + m_NextStateConfigPageName; ;
      }
    }
    #endregion

    #region ITaskApplet Methods

    /// <summary>
    /// Gets or sets the Task Config.
    /// </summary>
    /// <value>The task config.</value>
    public string TaskConfig
    {
      get
      {
        // The getter reloads the field from state as a side effect, so later code sees whatever
        // was last saved rather than any unsaved edits.
        XmlSerializer xmlTaskConfig = new XmlSerializer(typeof(BusinessLicenseNextStateBatchConfig));
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        StringWriter sw = new StringWriter(sb);

        m_NextStateConfig = (BusinessLicenseNextStateBatchConfig)GetStateValue("ConfigData");
        if (m_NextStateConfig != null)
        {
          xmlTaskConfig.Serialize(sw, m_NextStateConfig);
        }

        // When no configuration is in state, nothing is serialized and the caller receives an
        // empty string.
        return sb.ToString();
      }
      set
      {
        XmlSerializer xmlTaskConfig = new XmlSerializer(typeof(BusinessLicenseNextStateBatchConfig));
        StringReader sr = null;
        // An empty value leaves the current field unchanged, yet it is still saved below, so state
        // always ends up holding some configuration object.
        if (value.Length > 0)
        {
          sr = new StringReader(value);
          m_NextStateConfig = (BusinessLicenseNextStateBatchConfig)xmlTaskConfig.Deserialize(sr);
        }
        this.SaveStateValue("ConfigData", m_NextStateConfig);
      }
    }

    public string TaskConfigPageName
    {
      get
      {
        return m_NextStateConfigPageName;
      }
    }
    #endregion

    #region Overrides

    /// <summary>
    /// Removes the applet's state from the session.  
    /// </summary>
    protected override void CleanUpStateSettings()
    {
      // Base cleanup runs first, and then this applet's own state and session entries are removed.
      base.CleanUpStateSettings();

      this.ClearStateValue("ConfigData");

      // remove the session value from "where we came from"
      this.VContext.Session.Remove(this.SessionPopupSource);
    }

    /// <summary>
    /// Sets the applet's default field values on load.
    /// </summary>
    /// <returns>An instance of the of the <see cref="Welririx.Core.Result"/> object.</returns>
    protected override Result SetDefaultValues()
    {
      Result result = Result.Success;

      result = base.SetDefaultValues();

      // Seeds state with the field when the applet runs without a caller-supplied configuration,
      // so InitialLoad and later reads find an object.
      if (m_NextStateConfig != null)
      {
        //As when standalone.
        this.SaveStateValue("ConfigData", m_NextStateConfig);
      }

      return result;
    }

    /// <summary>
    /// Intitial required loading of the the view.
    /// </summary>
    /// <returns>The result.</returns>
    protected override Result InitialLoad()
    {
      Result result = Result.Success;

      // Fills the controls from state; SetFieldValues re-reads state itself, so the field check
      // here only guards the call.
      if (m_NextStateConfig != null)
      {
        //As when standalone.
        result = this.SetFieldValues();
      }

      return result;
    }

    /// <summary>
    /// Initializes the view - by loading and parsing 
    /// the calling point data (encoding within the 
    /// passed argument key).
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="ucc">The UCC.</param>
    /// <returns>
    ///   An instance of the <see cref="Welririx.Core.Result"/>
    /// </returns>
    public override Result InitViewEx(object key, UserControlContainer ucc)
    {
      Result result = Result.Success;

      result = base.InitViewEx(key, ucc);

      // Recorded even when base initialization fails, because it does not depend on the result.
      m_strCallersUCCID = ucc.UniqueID;

      // A non-empty string key is treated as serialized configuration XML and goes through the
      // TaskConfig setter, which deserializes it and stores it in state.
      if (result.IsSuccess && key != null && key is string && key.ToString().Length > 0)
      {
        this.TaskConfig = (string)key;
      }

      return result;
    }

    #endregion

    #region ITaskApplet Members
    public Result InitViewEx(object key, string id, string sConfig)
    {
      Result result = Result.Success;

      // A null configuration skips both the caller ID and the config load, and only the base
      // initialization below runs.
      if (sConfig != null)
      {
        m_strCallersUCCID = id;
        if (result.IsSuccess && sConfig != null)
        {
          // The configuration is stored before base initialization, so state already holds it when
          // the base class starts its view setup.
          this.TaskConfig = sConfig;
        }
      }
      if (result.IsSuccess)
      {
        result = base.InitViewEx(key, id);
      }
      return result;
    }

    public Result InitViewEx(object p_Key, string p_Id, string p_sConfig, int taskKey)
    {
      // The task key is not used; the call simply forwards to the three-argument overload.
      return this.InitViewEx(p_Key, p_Id, p_sConfig);
    }
    #endregion

    #region Command Call Back handlers

    /// <summary>
    /// OnValidate() logic - to perform any specific validation behavior
    /// that must be answered if validation is successful (for example, 
    /// should we reset the callers value?).
    /// </summary>
    /// <returns>The <see cref="Welririx.Core.Result"/>.</returns>
    public override Result OnValidate()
    {
      Result result = Result.Success;

      // When control-level validation fails, nothing is read back and Success is returned with the
      // configuration left unchanged.
      if (this.ValidatePageControls())
      {                
        result = GetFieldValues();
      }

      return result;
    }
    #endregion

    #region private methods

    private Result ValidateLicenseType(out bool bValid)
    {
      bValid = true;
      Result result = Result.Success;

      // GetDecoratedName maps the logical control name to the name used on the page.
      string sLicTypeValue = this.GetControlValue(GetDecoratedName("ebLicType")).ToString();            

      if (!string.IsNullOrEmpty(sLicTypeValue.Trim()))
      {                                         
        ILicenseType licType = ServerApplication.NewComponent<ILicenseType>();
        if (licType != null)
        {
          licType.LicenseType = sLicTypeValue;
          result = licType.LoadByID();
        }
        // A successful lookup that found no row means the code does not exist, so the field gets a
        // localized message and the out flag is cleared.
        if (result.IsSuccess && result.IsNoDataFound)
        {
          string sLicTypeError = this.LoadLocalString("InvalidLicType");
          result = this.SetValidationMessage(GetDecoratedName("ebLicType"), sLicTypeError);
          bValid = false;
        }
        else if(result.IsSuccess)
        {     
          // The type is copied from the loaded component rather than taken straight from the
          // control text.
          if (IsValueChanged(m_NextStateConfig.LicenseType, licType.LicenseType))
          {
            m_NextStateConfig.LicenseType = licType.LicenseType;            
          }
        }
      }
      else
      {
        // Clearing the control clears the stored type, and the display is refreshed only when a
        // value was actually removed.
        if (m_NextStateConfig.LicenseType != "")
        {
          m_NextStateConfig.LicenseType = "";
          this.UpdateDisplayForDataError();
        }
      }
            
      return result;
    }

    /// <summary>
    /// Follows the same pattern as ValidateLicenseType, using LoadByKey on a category component
    /// keyed by Code.
    /// </summary>
    private Result ValidateLicenseCategory(out bool bValid)
    {
      bValid = true;
      Result result = Result.Success;

      string sLicCatValue = this.GetControlValue(GetDecoratedName("ebCategory")).ToString();

      if (!string.IsNullOrEmpty(sLicCatValue.Trim()))
      {              
        ILicenseCategory licCat = ServerApplication.NewComponent<ILicenseCategory>();
        if (licCat != null)
        {
          licCat.Code = sLicCatValue;
          result = licCat.LoadByKey();
          if (result.IsSuccess && result.IsNoDataFound)
          {
            string sLicCatErrorAr = this.LoadLocalString("InvalidCategory");
            result = this.SetValidationMessage(GetDecoratedName("ebCategory"), sLicCatErrorAr);
            bValid = false;
          }
          else if (result.IsSuccess)
          {                        
            // The category is written only when IsValueChanged reports a difference.
            if (IsValueChanged(m_NextStateConfig.LicenseCategory, licCat.Code))
            {
              m_NextStateConfig.LicenseCategory = licCat.Code;
            }
          }
        }          
      }
      else
      {
        // A blank category control clears any stored category and refreshes the display once.
        if (m_NextStateConfig.LicenseCategory != "")
        {            
          m_NextStateConfig.LicenseCategory = "";
          this.UpdateDisplayForDataError();
        }
      }
      
      return result;
    }

    /// <summary>
    /// Follows the same pattern as the other lookups: blank clears the value, an unknown code
    /// reports an error, and a known code is copied.
    /// </summary>
    private Result ValidatePriority(out bool bValid)
    {
      bValid = true;
      Result result = Result.Success;

      string sPriorityCode = this.GetControlValue(GetDecoratedName("ebPriority")).ToString();
      
      if (!string.IsNullOrEmpty(sPriorityCode.Trim()))
      {
        IPriority objPriorityComp = ServerApplication.NewComponent<IPriority>();
        if (objPriorityComp != null)
        {
          objPriorityComp.Code = sPriorityCode;
          result = objPriorityComp.LoadByKey();
          if (result.IsSuccess && result.IsNoDataFound)
          {
            string sLicTypeError = this.LoadLocalString("InvalidPriority");
            result = this.SetValidationMessage(GetDecoratedName("ebPriority"), sLicTypeError);
            bValid = false;
          }
          else if (result.IsSuccess)
          {
            if (IsValueChanged(m_NextStateConfig.Priority, objPriorityComp.Code))
            {
              m_NextStateConfig.Priority = objPriorityComp.Code;
            }
          }
        }          
      }
      else
      {
        // Clearing only when non-empty avoids an extra display refresh when the priority was
        // already blank.
        if (m_NextStateConfig.Priority != "")
        {
          m_NextStateConfig.Priority = "";
          this.UpdateDisplayForDataError();
        }
      }
      return result;
    }

    private Result ValidateFilterBy(out bool bValidate)
    {
      Result result = Result.Success;
      bValidate = true;

      // Enum.IsDefined with a string matches member names exactly and is case-sensitive, so a
      // wrong-case or unknown name is rejected here.
      if (!Enum.IsDefined(typeof(ProcessLicenseNextStateFilterBy), this.GetControlValueContaining<string>("ddbFilterBy")))
      {
        string sFilterByDDBError = this.LoadLocalString("InvalidFilterBy");

        result = this.SetValidationMessage(GetDecoratedName("ddbFilterBy"), sFilterByDDBError);

        bValidate = false;
      }
      else
      {
        // Parsing with ignoreCase false matches the IsDefined check above, so any name that passed
        // that check parses here.
        ProcessLicenseNextStateFilterBy eFilterBy = (ProcessLicenseNextStateFilterBy)Enum.Parse(typeof(ProcessLicenseNextStateFilterBy), this.GetControlValueContaining<string>("ddbFilterBy"), false);

        if (IsValueChanged(m_NextStateConfig.FilterBy.ToString(), eFilterBy.ToString()))
        {
          m_NextStateConfig.FilterBy = eFilterBy;
        }
      }

      return result;
    }

    /// <summary>
    /// Validates the license type, license category, priority, filter and
    /// number of records to commit, and copies them into the configuration.
    /// </summary>
    /// <param name="bValid">if set to <c>true</c> [b valid].</param>
    /// <returns></returns>
    private Result ValidateValues(out bool bValid)
    {
      Result result = Result.Success;
      bValid = true;
      
      bool bLicenseValid = true;
      bool bLicenseCatValid = true;
      bool bPriorityValid = true;
      bool bFilterValid = true;

      // Every validator runs even after one fails, so each invalid field gets its own message, and
      // their Results are combined with +=.
      result += this.ValidateLicenseType(out bLicenseValid);
      result += this.ValidateLicenseCategory(out bLicenseCatValid);
      result += this.ValidatePriority(out bPriorityValid);

      result += this.ValidateFilterBy(out bFilterValid);

      // The commit count is copied without a range check here, so any limits depend on page-level
      // validation.
      m_NextStateConfig.nNumOfRecsToCommit = (int)this.GetControlValue(GetDecoratedName("ebNumOfRec"));

      // Combines the four flags; for example, an unknown priority alone makes the whole set
      // invalid.
      bValid = bLicenseValid && bLicenseCatValid && bPriorityValid && bFilterValid;

      return result;
    }

    /// <summary>
    /// Gets the configuration values from the page and saves them to
    /// the state manager.
    /// </summary>
    /// <returns>An instance of the <see cref="Welririx.Core.Result"/>.</returns>
    private Result GetFieldValues()
    {
      Result result = Result.Success;

      // Starts from the saved state, so the controls' values are applied on top of the last stored
      // configuration.
      m_NextStateConfig = (BusinessLicenseNextStateBatchConfig)this.GetStateValue("ConfigData");
      if (m_NextStateConfig != null)
      {
        bool bValid = true;
        result = this.ValidateValues(out bValid);

        // State is saved only when every call succeeded and every field is valid; otherwise the
        // earlier stored configuration remains in place.
        if (result.IsSuccess)
        {
            if (bValid)
            {
                this.SaveStateValue("ConfigData", m_NextStateConfig);

                // Writes the accepted values back to the controls, so a cleared or normalized
                // value becomes visible.
                result = this.SetFieldValues();             
            }
        }
      }

      return result;
    }

    /// <summary>
    /// Sets the config values onto the page.
    /// </summary>
    /// <returns>An instance of the <see cref="Welririx.Core.Result"/>.</returns>
    private Result SetFieldValues()
    {
      Result result = Result.Success;

      // Reads from state and not from the field, so the controls always show what was last saved.
      this.m_NextStateConfig = (BusinessLicenseNextStateBatchConfig)GetStateValue("ConfigData");
      if (this.m_NextStateConfig != null)
      {                       
        this.SetControlValue(GetDecoratedName("ebLicType"), m_NextStateConfig.LicenseType);        
        this.SetControlValue(GetDecoratedName("ebCategory"), m_NextStateConfig.LicenseCategory);        
        this.SetControlValue(GetDecoratedName("ebPriority"), m_NextStateConfig.Priority);
        // The numeric count and the enum are written as strings; the filter text matches the enum
        // member names that ValidateFilterBy accepts.
        this.SetControlValue(GetDecoratedName("ebNumOfRec"), m_NextStateConfig.nNumOfRecsToCommit.ToString());        
        this.SetControlValue(GetDecoratedName("ddbFilterBy"), m_NextStateConfig.FilterBy.ToString());
      }

      return result;
    }
    #endregion
  }
}
