/*
 * Defines the serializable filter settings for the periodic license inspection batch and the
 * applet that edits them. The applet receives the settings as XML through TaskConfig during
 * InitViewEx, keeps the deserialized object in applet state under "ConfigData", and shows it in
 * the PeriodicInspControl edit boxes through SetFieldValues on first load. OnValidate reads the
 * boxes back through GetFieldValues and has ValidateTypes check the license type and its
 * inspection type. Only after that check passes is the object saved to state, where the TaskConfig
 * getter serializes it. The inspection type popup stores its source control in the session so that
 * InspectionTypePopupClosed can write the chosen code there.
 */
namespace Welririx.CDR.BusinessLicense
{
	using System;
	using System.Web;
	using System.Text;
	using System.IO;
	using System.Xml.Serialization;

	using Welririx.ExchangeTypes;
	using Welririx.Core;
	using Welririx.MultiValueCollection;
	using Welririx.Exceptions;
	using Welririx.Core.Object;
	using Welririx.Core.Business;
	using Welririx.Security;
	using Welririx.SearchManager;
	using Welririx.CDR.Common;
	using Welririx.Core.BatchProcessing;
	using Welririx.Core.AccessControl;
	
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	#region PeriodicLicenseBatchConfig
	/// <summary>
	/// config class - filtering criteria for periodic license processing batch
	/// </summary>
	[Serializable]
	public class PeriodicLicenseBatchConfig
	{
		/// <summary>
		/// Empty by default. A blank license type, or a single space, is accepted by ValidateTypes
		/// without a lookup.
		/// </summary>
		public string LicenseType = string.Empty;
		/// <summary>
		/// Blank is accepted once the license type exists. Otherwise it must exactly equal the code
		/// of one of that license type's inspection types.
		/// </summary>
		public string InspectionType = string.Empty;
		/// <summary>
		/// Read from ebNumOfDays, which PeriodicInspControl sets to the Number data type.
		/// </summary>
		public int nNumOfDays = 0;
		/// <summary>
		/// Read from ebNumOfRec, also set up as a Number box.
		/// </summary>
		public int nNumOfRecsToCommit = 0;
	}
	#endregion

	/// <summary>
	/// Task configuration applet for the periodic license inspection batch
	/// </summary>
	public class PeriodicInspControlApplet : ContainedVisualApplet, ITaskApplet
	{
		#region Member Variables

		private string m_strCallersUCCID = null;

		string m_PeriodicConfigPageName = "PeriodicInspControl.ascx"; 

		/// <summary>
		/// Config control for the periodic batch
		/// provides filtering fields to used for the batch
		/// </summary>
        private PeriodicLicenseBatchConfig m_PeriodicConfig = new PeriodicLicenseBatchConfig();

		/// <summary>
		/// Result code for the error returned when the inspection type does not belong to the
		/// entered license type.
		/// </summary>
		public int m_nInvalidInspType = 100;
		/// <summary>
		/// Result code for the error returned when the entered license type code matches no license
		/// type.
		/// </summary>
		public int m_nInvalidLicType = 200;

		#endregion

		#region CONSTRUCTOR DECLARATION

		/// <summary>
		/// PeriodicInspControlApplet constructor
		/// </summary>
		public PeriodicInspControlApplet() 															
		{	 
		}
		#endregion

		#region PROPERTY DECLARATIONS

		/// <summary>
		/// Session key for the control that opened the popup. The InstanceId prefix gives each
		/// applet instance in a session its own entry.
		/// </summary>
		protected string SessionPopupSource
		{
			get{return VContext.InstanceId+"_SOURCE";}			
		}

		/// <summary>
		/// Overrides the base applet PageUrl.  PageUrl defaults to "DefaultPage.ascx" - by overriding
		/// PageUrl the applet will now load the specified view.
		/// </summary>
		protected override string PageUrl
		{
			get 
			{ 
				return PagePath + "/" + m_PeriodicConfigPageName;  
			}
		}

		#endregion

		#region ITaskApplet Implementation

		public string TaskConfig
		{
			get
			{
				// Yields an empty string when state holds no config, since nothing is written to
				// the builder. The XML comes from the state copy, not from whatever the field held
				// before.
				XmlSerializer x = new XmlSerializer( typeof( PeriodicLicenseBatchConfig) );
				StringBuilder stringBuilder = new StringBuilder();
				StringWriter writer = new StringWriter( stringBuilder );
				
				m_PeriodicConfig = (PeriodicLicenseBatchConfig)GetStateValue("ConfigData");
				if(m_PeriodicConfig != null)
				{
					x.Serialize(writer, m_PeriodicConfig);
				}

				return stringBuilder.ToString(); 
			}
			set
			{
				XmlSerializer x = new XmlSerializer( typeof( PeriodicLicenseBatchConfig) );
				StringReader reader = null;
                
				// When the string is empty, the field is kept as it was, so the default or
				// previously loaded object is the one saved below.
				if (value.Length>0)
				{
					reader = new StringReader( value );
					m_PeriodicConfig = (PeriodicLicenseBatchConfig) x.Deserialize ( reader );
				} 
				// State is the single place that SetFieldValues, GetFieldValues and the getter
				// read from, so the new config must be stored there.
				SaveStateValue("ConfigData", m_PeriodicConfig) ;
			}
		}

		public string TaskConfigPageName
		{
			get { return m_PeriodicConfigPageName ; }
		}
		#endregion   

		#region Lifecycle Events
		/// <summary>
		/// When the batch applet is finished, we need to clear the TaskConfig from the session managed
		/// state value and any session variables we stuck in there.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			
			ClearStateValue("ConfigData");
			// Also removes the popup source entry, which remains if a popup was opened and not
			// closed.
			VContext.Session.Remove(SessionPopupSource);
			
		}

		/// <summary>
		/// Set the default values on the applet 
		/// </summary>
		/// <returns></returns>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			result = base.SetDefaultValues();
			
			//store state values in case they were set by another applet (external)
			if (m_PeriodicConfig != null)
			{
				// Copies the field, possibly already set through TaskConfig before the base
				// initialization ran, into state for later reads.
				SaveStateValue("ConfigData", m_PeriodicConfig);
			}

			return result;
		}

		/// <summary>
		/// This method is called the first time you load the applet. It fills the controls
		/// from the stored batch configuration.
		/// </summary>
		/// <returns></returns>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			if ( m_PeriodicConfig != null)
			{
				// The field check only guards the call; SetFieldValues reloads the config from
				// state.
				result = SetFieldValues();
			}

			return result;
		}
		#endregion

		#region MethodCallHandlers
        public override Result InitViewEx(object key, UserControlContainer ucc)
		{
			Result result = Result.Success;
			result = base.InitViewEx (key, ucc);
			this.m_strCallersUCCID = ((System.Web.UI.Control)ucc).UniqueID;

			// A non-empty string key is used as serialized task config, applied after the base
			// initialization here but before it in the three-argument overload.
			if ( result.IsSuccess &&  key != null && key is string && ((string)key).Length > 0)
			{
				// instead of Key, we will pass Task Config
				this.TaskConfig = (string) key;
			}

			return result;
		}
		public Result InitViewEx(object key, string id, string sConfig)
		{
			Result result = Result.Success;

			// A null sConfig means the caller id is not stored and no config is applied; the base
			// initialization still runs.
			if (sConfig != null)
			{
				this.m_strCallersUCCID = id;
				if ( result.IsSuccess &&  sConfig != null)
				{
					// Applying the config before base.InitViewEx means the field and state already
					// hold it during the base initialization.
					this.TaskConfig = (string) sConfig;
				}
			}
			if(result.IsSuccess)
			{
				result = base.InitViewEx (key, id);
			}
			return result;
		}

		public Result InitViewEx(object p_Key, string p_Id, string p_sConfig, int taskKey)
		{
			// taskKey is not used; the call only forwards to the three-argument overload.
			return InitViewEx(p_Key,p_Id,p_sConfig);
		}
		#endregion

		#region Validate Handler
		public override Result OnValidate()
		{
			Result result = Result.Success;
			// When ValidatePageControls returns false, the boxes are not read or checked and
			// Success is still returned.
			if (ValidatePageControls())
			{
				result = GetFieldValues();
			}
			return result;
		}
		#endregion
	
		#region Popups Handlers

		/// <summary>
		/// Opens the inspection type popup for the entered license type
		/// </summary>
		/// <returns></returns>
		public Result OnInspectionTypePopup()
		{
			Result result = Result.Success;
   
			ILicenseType compLicenseType = (ILicenseType)NewComponent("Welririx.CDR.BusinessLicense.LicenseType");
			if(compLicenseType != null)
			{
				// The popup lists the inspection types of the entered license type, so that type
				// is loaded first; a failed load keeps the popup closed.
				compLicenseType.LicenseType = (string)GetControlValue(GetDecoratedName("APTypeEditBox")); 
				result = compLicenseType.LoadByID();
			}
			if(result.IsSuccess)
			{
				// This Source ID is used to determine which field is to be
				// populated when the popup closes
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionTypePopupApplet", 
					new EventDelegate(this.InspectionTypePopupClosed), 
					true, compLicenseType.LicenseTypeKey, true);
			} 
			return result;
		}

		public  Result InspectionTypePopupClosed(params object[] info)
		{
			// Acts only when the popup returned a GridState and a source control is still recorded
			// for this instance.
			if (info != null && info.Length > 0 && (info[0] is GridState
				&& VContext.Session[SessionPopupSource] != null)  )
			{
				string  contSource = (string)VContext.Session[SessionPopupSource] ;
				// The entry is removed before filling, so one popup opening fills a control at
				// most once.
				VContext.Session.Remove(SessionPopupSource);

				GridState returnGridState = info[0] as GridState ;
				if(returnGridState != null && returnGridState.SelectedRows.Count > 0)
				{
					foreach(GridState.GridRow selRow in returnGridState.SelectedRows)
					{
						foreach(GridState.GridCell gridcell in selRow.Cells)
						{
							// Only cells bound to InspectionType.Code are used; with several
							// selected rows, each overwrites the control and the last row's code
							// stays.
							if(gridcell.Column.ID != null && gridcell.Column.Bind.CompareTo("InspectionType.Code") == 0) 
							{								
								SetControlValue(contSource, gridcell.Value.ToString());
							}
						}// end foreach - cells
					}
				}
			}
			// Success is returned whether or not a control was filled.
			return Result.Success;
		}
		#endregion

		#region Private Functions

			/// <summary>
			/// Validates inspection and license types
			/// </summary>
			/// <returns></returns>
			private Result ValidateTypes()
			{
				Result result = Result.Success;
				
				bool foundInspType = false;
				String licType = (string)GetControlValue(GetDecoratedName("APTypeEditBox")); 
				String inspType = (string)GetControlValue(GetDecoratedName("ebInspType")); 
 
				// Null, empty or a single-space license type returns Success with no lookup and no
				// inspection type check.
				if (licType != null && licType.Length>0 && licType.CompareTo(" ")!=0 )
				{
					ILicenseType compLicenseType = (ILicenseType)NewComponent("Welririx.CDR.BusinessLicense.LicenseType");
					if(compLicenseType != null)
					{
						compLicenseType.LicenseType = licType; 
						result = compLicenseType.LoadByID();
						if(result.IsSuccess && !result.IsNoDataFound) 
						{
							// With no inspection type entered, any license type that was found is
							// accepted.
							if (inspType != null && inspType.Length>0 && inspType.CompareTo(" ")!=0 )
							{
								foreach (IInspectionType type in compLicenseType.LicenseInspectionTypes)
								{
									// The match is exact and case-sensitive. For example, if the
									// license type has inspection types A and B and C is entered,
									// foundInspType stays false and an error Result with code 100
									// is returned.
									if (type.Code == inspType)
									{
										foundInspType = true; 
										break;
									}
								}
							}
							else 
								foundInspType = true;
				
							if (foundInspType == false)
							{
								string resultMessage = "";
								LoadLocalString(ref resultMessage, "InvalidInspType");
								result = new Result(m_nInvalidInspType, ResultSeverity.Error, resultMessage);
							}
						}
						else if (result.IsNoDataFound)
						{
							// Reached when no license type has the entered code. Any other failed
							// load skips both branches and its Result is returned as is.
							string resultMessage = "";
							LoadLocalString(ref resultMessage, "InvalidLicType");
							result = new Result(m_nInvalidLicType, ResultSeverity.Error, resultMessage);
						}
					}
				}
				return result;
			}

			private Result GetFieldValues()
			{
				Result result = Result.Success;
				
				// Works on the state copy. With none held, no box is read and Success is returned.
				m_PeriodicConfig = (PeriodicLicenseBatchConfig)GetStateValue("ConfigData");
				if( m_PeriodicConfig != null )
				{
					m_PeriodicConfig.LicenseType = (string) GetControlValue(GetDecoratedName("APTypeEditBox")); 
					m_PeriodicConfig.InspectionType = (string) GetControlValue(GetDecoratedName("ebInspType")); 
					// The casts need the boxes to return boxed ints; both are Number boxes in
					// PeriodicInspControl.
					m_PeriodicConfig.nNumOfDays = (int)GetControlValue(GetDecoratedName("ebNumOfDays")); 
					m_PeriodicConfig.nNumOfRecsToCommit = (int)GetControlValue(GetDecoratedName("ebNumOfRec")); 
		
					// ValidateTypes reads the license and inspection type boxes again rather than
					// these fields.
					result = ValidateTypes();

					if(result.IsSuccess)
					{
						// The config is saved to state only after ValidateTypes passes.
						SaveStateValue("ConfigData", m_PeriodicConfig);
					}
				}

				return result;
			}

			private Result SetFieldValues()
			{	
				Result result = Result.Success;
				
				m_PeriodicConfig = (PeriodicLicenseBatchConfig)GetStateValue("ConfigData");
				if (m_PeriodicConfig != null)
				{
					SetControlValue("APTypeEditBox", m_PeriodicConfig.LicenseType); 
					SetControlValue("ebInspType", m_PeriodicConfig.InspectionType); 
					SetControlValue("ebNumOfRec", m_PeriodicConfig.nNumOfRecsToCommit.ToString()); 
					// The two counts are written to the boxes as text.
					SetControlValue("ebNumOfDays", m_PeriodicConfig.nNumOfDays.ToString()); 	
				}

				return result;
			}
		#endregion
	}

}
