/*
 * Applet behind the batch task settings page; it keeps a BusinessLicenseBatchConfig in applet
 * state under "ConfigData". The config comes in as XML through InitViewEx, and the TaskConfig
 * setter deserializes and stores it. SetDefaultValues also adds a LicenseApplication component,
 * and InitialLoad copies the config into that component and into the numeric boxes. OnValidate
 * checks the page and then reads the controls back into the stored config. Reading TaskConfig
 * serializes the stored config back to XML, and CleanUpStateSettings drops it.
 */
namespace Welririx.CDR.BusinessLicense
{
	using System;
	using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Security;
    using Welririx.Core.Helpers;
    using Welririx.Core.Serialization;
    using Welririx.Core.Cache;

    using Welririx.UI.Web;
	using Welririx.UI.Web.Events;

	using Welririx.UI.Web.Controls;
    using Welririx.Core.BatchProcessing;

	using Welririx.Core.Logging;
	using Welririx.Common.CustomData;

    using Welririx.Core.Data;
    using Welririx.Core.Data.Search;
    using Welririx.Common.WorkflowEngine;

    using Welririx.Common.Wizard;
    using Welririx.Common.Exceptions;
    using Welririx.Common.CustomComponents;
    using Welririx.Core.Package;
    using Welririx.Resources;
    using Welririx.Common.AgencyProfile;

	/// <summary>
	/// Summary description for Task Schedule Control applet.
	/// </summary>
    public class TaskScheduleControlApplet : ContainedVisualApplet, ITaskApplet
	{
		
        #region Data Members
        /// <summary>
        /// Takes the calling container's UniqueID, or the id passed to the string overload of
        /// InitViewEx.
        /// </summary>
        private string m_strCallersUCCID;
        /// <summary>
        /// Returned by TaskConfigPageName and combined with PagePath to build PageUrl.
        /// </summary>
        private string m_TaskConfigPageName  = "TaskScheduleControl.ascx";
        /// <summary>
        /// Starts as a default instance, so an empty config string still leaves an object to store
        /// in state.
        /// </summary>
        private BusinessLicenseBatchConfig m_TaskConfig = new BusinessLicenseBatchConfig();
        /// <summary>
        /// Result code that OnValidate returns, as an Error with an empty message, when page
        /// validation fails.
        /// </summary>
        private long INVALID_DATA = 101;
        #endregion //Data Members

        #region Constructors

        public TaskScheduleControlApplet() : base() 
		{ }

        #endregion Constructors

        #region Properties
        /// <summary>
        /// For example, PagePath "/BL" gives "/BL/TaskScheduleControl.ascx".
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                return this.PagePath + "/" + m_TaskConfigPageName;
            }
        }

        /// <summary>
        /// Overridden from Welririx.Core.BatchProcessing.ITaskApplet interface.
        /// </summary>
        public string TaskConfig
        {
            get
            {
                System.Xml.Serialization.XmlSerializer serializer =
                    new System.Xml.Serialization.XmlSerializer(typeof(BusinessLicenseBatchConfig));
                System.Text.StringBuilder xmlText = new System.Text.StringBuilder();
                System.IO.StringWriter writer = new System.IO.StringWriter(xmlText);

                // Re-reads the config from state and replaces the field, so the XML reflects the
                // last values GetFieldValues saved. If state holds nothing, the getter returns an
                // empty string.
                m_TaskConfig = (BusinessLicenseBatchConfig)GetStateValue("ConfigData");

                // serialize the contents of this object if not null.
                if (m_TaskConfig != null)
                {
                    serializer.Serialize(writer, m_TaskConfig);
                }
                return xmlText.ToString();

            }

            // An empty string skips deserialization and stores the current m_TaskConfig unchanged;
            // malformed XML makes XmlSerializer throw.
            set
            {
                System.Xml.Serialization.XmlSerializer serializer =
                    new System.Xml.Serialization.XmlSerializer(typeof(BusinessLicenseBatchConfig));

                System.IO.StringReader reader = null;

                // make sure string is not blank 
                if (value.Length > 0)
                {
                    reader = new System.IO.StringReader(value);

                    // Convert xml into object.
                    m_TaskConfig = (BusinessLicenseBatchConfig)serializer.Deserialize(reader);
                }
                // store the batch config object
                this.SaveStateValue("ConfigData", m_TaskConfig);

            }
        }

        /// <summary>
        /// Overridden from Welririx.Core.BatchProcessing.ITaskApplet interface.
        /// </summary>
        public string TaskConfigPageName
        {
            get
            {
                return m_TaskConfigPageName;
            }
        }
        #endregion // Properties

        #region Methods
        #region Protected Methods
        /// <summary>
        /// The base cleanup runs first, then the stored config is removed.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            this.ClearStateValue("ConfigData");
        }

        /// <summary>
        /// Adds the component under the id "LicenseApplication", which SetFieldValues later looks
        /// up, so this must run before InitialLoad.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;

            result = base.SetDefaultValues();

            if (m_TaskConfig != null)
            {
                this.SaveStateValue("ConfigData", m_TaskConfig);
                base.CompList.Add(NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication"), "LicenseApplication");
            }
            return result;
        }

        /// <summary>
        /// Copies the stored config into the form only when a config object is present.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            if (m_TaskConfig != null)
            {
                result = SetFieldValues();
            }
            return result;
        }

        /// <summary>
        /// To initialize the Applet
        /// </summary>
        public override Result InitViewEx(object key, UserControlContainer ucc)
        {
            Result result = Result.Success;
            result = base.InitViewEx(key, ucc);
            this.m_strCallersUCCID = ucc.UniqueID;

            // Base initialization runs first. The key is used as config XML only if it succeeds
            // and the key is a non-empty string.
            if (result.IsSuccess && key != null && key is string && ((string)key).Length > 0)
                this.TaskConfig = (string)key;
            return result;
        }

        /// <summary>
        /// Unlike the other overload, this one stores the config before base initialization. A null
        /// sConfig leaves both the caller id and the config untouched.
        /// </summary>
        public Result InitViewEx(object key, string id, string sConfig)
        {
            Result result = Result.Success;

            if (sConfig != null)
            {
                this.m_strCallersUCCID = id;
                if (result.IsSuccess && sConfig != null)
                    this.TaskConfig = sConfig;
            }

            if (result.IsSuccess)
                result = base.InitViewEx(key, id);

            return result;
        }

        /// <summary>
        /// Forwards to the three-argument overload, ignoring taskKey.
        /// </summary>
        public Result InitViewEx(object p_Key, string p_Id, string p_sConfig, int taskKey)
        {
            return InitViewEx(p_Key, p_Id, p_sConfig);
        }

        /// <summary>
        /// Values are copied from the controls only after the page controls validate; otherwise
        /// nothing is read and INVALID_DATA is returned.
        /// </summary>
        public override Result OnValidate()
        {
            Result result = Result.Success;
            if (ValidatePageControls())
            {
                result = GetFieldValues();
            }
            else
            {
            result = new Result(INVALID_DATA, ResultSeverity.Error, "");
            }

            return result;
        }

        #endregion
        #region Private Methods
        /// <summary>
        /// The two numeric boxes must hold values that unbox to int, or the casts throw.
        /// </summary>
        private Result GetFieldValues()
        {
            Result result = Result.Success;
            m_TaskConfig = (BusinessLicenseBatchConfig)GetStateValue("ConfigData");
            if (m_TaskConfig != null)
            {
                m_TaskConfig.LicenseType = (string)GetControlValue(GetDecoratedName("APTypeEditBox"));
                m_TaskConfig.LicenseCategory = (string)GetControlValue(GetDecoratedName("ebLicenseCategory"));
                m_TaskConfig.Priority = (string)GetControlValue(GetDecoratedName("ebPriority"));
                m_TaskConfig.Licensee = (string)GetControlValue(GetDecoratedName("ebLicenseeLastName"));
                m_TaskConfig.nNumOfRecsToCommit = (int)GetControlValue(GetDecoratedName("ebNumOfRec"));
                m_TaskConfig.nNumOfDays = (int)GetControlValue(GetDecoratedName("ebNumOfDays"));

                // Writing the config back to state is what makes the TaskConfig getter return the
                // edited values.
                this.SaveStateValue("ConfigData", m_TaskConfig);
            }
            return result;
        }

        /// <summary>
        /// Needs the LicenseApplication component from SetDefaultValues, since GetByID result is
        /// used without a null check. The criteria go into the component so the bound edit boxes
        /// show them.
        /// </summary>
        private Result SetFieldValues()
        {
            Result result = Result.Success;

            m_TaskConfig = (BusinessLicenseBatchConfig)GetStateValue("ConfigData");
            if (m_TaskConfig != null)
            {

                ILicenseApplication bizApplication = (ILicenseApplication)CompList.GetByID("LicenseApplication");
                bizApplication.LicenseType.LicenseType = m_TaskConfig.LicenseType;
                bizApplication.LicenseCategory.Code = m_TaskConfig.LicenseCategory;
                bizApplication.Priority.Code = m_TaskConfig.Priority;
                bizApplication.Licensee.Identity.LastName = m_TaskConfig.Licensee;
                // The numeric boxes have no binding, so their values are set directly as text.
                SetControlValue("ebNumOfRec", m_TaskConfig.nNumOfRecsToCommit.ToString());
                SetControlValue("ebNumOfDays", m_TaskConfig.nNumOfDays.ToString());
            }
            return result;
        }

        #endregion
        #endregion // Methods
    }
}
