namespace Welririx.CDR.BusinessLicense
{
	using System;
	
	using Welririx.UI.Web;
	using Welririx.UI.Web.Events;
    
	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.Core.Business;

	using Welririx.UI.Web.Controls;
	using Welririx.Core.Interoperability;
	using Welririx.Core.Container;

	/// <summary>
	/// A base applet that changes License Information.
	/// </summary>

	public class LicenseChangeAPInfoApplet : Welririx.UI.Web.ChildVisualApplet
	{
		/// <summary>
		/// Id of the license application component in CompList. SetDefaultValues adds it under this
		/// id and every handler fetches it by the same id, so the two must stay equal.
		/// </summary>
		const string m_APLICENSE = "LicenseApplication";
		const string m_LicenseContact = "LicenseContact";
		const string _IsTypeOfBusinessRequired = "IsTypeOfBusinessRequired";
		
		/// <summary>
		/// Gets the session variable name for the popup source
		/// </summary>
		protected string SessionPopupSource
		{
			get
			{
				// Prefixing with the instance id gives each applet instance its own session entry
				// for the control that opened a popup.
				return ((Welririx.Core.Context)base.VContext).InstanceId + "_SOURCE";
			}
		}

	    protected bool IsTypeOfBusinessRequired
		{
			get
			{
				// Defaults to false when nothing was saved, which is the case unless the
				// type-of-business constraint was Mandatory at initial load.
				bool _val = false;
				if ( GetStateValue(_IsTypeOfBusinessRequired) != null )
					_val = (bool)GetStateValue(_IsTypeOfBusinessRequired);
				return _val;
			}	
			set
			{
				SaveStateValue(_IsTypeOfBusinessRequired, value);
			}	
		}
		
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			
			// Drops the flag set by InitialLoadCheckConstraints together with the base state.
			ClearStateValue(_IsTypeOfBusinessRequired);
		}
		
		/// <summary>
		/// Sets the default view values for the associated view when initially loaded.
		/// </summary>
		/// <returns>Result contains success, failure or error status and message</returns>
		protected override Welririx.Core.Result SetDefaultValues()
		{
			Welririx.Core.Result _result = Welririx.Core.Result.Success;

			try
			{
				// Call the Base method
				_result = base.SetDefaultValues();
			
				// Check if the component list has already been created
				if(base.CompList != null)
				{
					// Clear out any previously created components.
					base.CompList.Clear();
				}

				// Registered under m_APLICENSE, which InitView, the save handler and the popup
				// handlers use to retrieve it.
				base.CompList.Add(base.NewComponent(@"Welririx.CDR.BusinessLicense.LicenseApplication", this.Context.CurrentUser), m_APLICENSE);

			}
			catch(System.Exception ex)
			{
				base.OpenErrorBox(ex);
			}

			return _result;
		}

		/// <summary>
		/// Loads data from the database and initializes the properties of the various controls on the page.
		/// Called on initial load.
		/// </summary>
		/// <returns>Returns success if data successfully loaded.</returns> 
		protected override Welririx.Core.Result InitialLoad()
		{
			// Instantiate a Result object to capture content returned.
			// By default, success is returned.
			Welririx.Core.Result _result = Welririx.Core.Result.Success;

			// Call the base method to carry out a default load.
			_result += base.InitialLoad();
			
			// validate applet constraints 
			_result = InitialLoadCheckConstraints();

			return _result;
		}

		/// <summary>
		/// Initialize the view for a particular license
		/// </summary>
		/// <param name="oKey">primary key of license to retrieve</param>
		/// <returns>Opens/Updates view with relevant information</returns>
		public override Welririx.Core.Result InitView(object oKey)
		{
			// Instantiate a Result object to capture content returned.
			Welririx.Core.Result _result = Welririx.Core.Result.Success;

			// Errors are shown in an error box instead of being propagated. The returned result is
			// Success if the cast or lookup throws, or the failed load result if loading fails.
			try
			{
				// oKey must be a boxed int. Any other type makes the unboxing cast throw, and the
				// catch below handles it.
				int p_key = (int)oKey;
				
				// Retrieve an instance of the License Application component
				// from the component collection and initialize it with data
				// for the specified license key.
				ILicenseApplication _oLicApp = (ILicenseApplication)base.CompList.GetByID(m_APLICENSE);

				((ILicenseApplicationBase)_oLicApp).LicenseKey = p_key;
							

				// Load the data for the specified license
				_result = ((IComponent)_oLicApp).LoadByKey();

				// If successful, then we want to display the view
				if (_result.IsSuccess)
				{
					// Display the controls for updating Licenses
					_result = base.OpenWindow(PagePath + "/LicenseChangeAPInfo.aspx", 800, 636);
				}
				else
				{
					// Throw an exception if the loading of the data failed.
					throw new Exception(_result.Description);
				}
			}
			catch(System.Exception ex)
			{
				// Display the error message.
				base.OpenErrorBox(ex);
			}

			return _result;
		}

		/// <summary>
		/// Opens the category filter popup with the current license type and category code. Nothing
		/// opens when the component is absent.
		/// </summary>
		public Welririx.Core.Result OnLicenseCategoryPopup()
		{
			Welririx.Core.Result _result = Welririx.Core.Result.Success;
			LicenseApplication _licApp = (LicenseApplication)base.CompList.GetByID(m_APLICENSE);
				
			
			if ( _licApp == null )
					return _result;

			// Must be stored before the popup opens, because OnFilterCodePopupClosed reads and
			// removes this entry to find the control to fill.
			base.VContext.Session[SessionPopupSource] = base.VContext.SourceID;

			_result = base.CallChildApplet(@"Welririx.CDR.BusinessLicense.LicenseFilterCodePopupApplet",
																	new Welririx.UI.Web.Events.EventDelegate(this.OnFilterCodePopupClosed),
																	new Object[] {CDRFilterCodeGroupType.Category,
																					_licApp.LicenseType.LicenseType,
																					_licApp.LicenseCategory.Code
																																				});
			return _result;
		}

		/// <summary>
		/// info[0] is the chosen code. With null or empty info nothing is set and the session entry
		/// stays in place.
		/// </summary>
		public Welririx.Core.Result OnFilterCodePopupClosed(params object[] info)
		{
			// Instantiate a Result object to capture content returned.
			Welririx.Core.Result _result = Welririx.Core.Result.Success;

			// If we have data from the popup, set the value in the
			// control that opened the popup.
			if (info != null && info.Length > 0)
			{
				string srcKey = (string)base.VContext.Session[SessionPopupSource];
				// Removed before use so that each popup has to store its own source.
				base.VContext.Session.Remove(SessionPopupSource);
				
				base.SetControlValue(srcKey, info[0].ToString());
				
				_result  = base.Page.AddCommand(new CmdSetFocus(srcKey));
			}
			return _result;
		}

		/// <summary>
		/// Validates the licensee contact and stores its key on the license.
		/// </summary>
		/// <returns></returns>
		private Welririx.Core.Result CallContactOnClose()
		{
			// Retrieve the licence applicatation component from the collection.
			ILicenseApplication _licApp = (ILicenseApplication)base.CompList.GetByID(m_APLICENSE);
				
			string _moniker = "";
			string _bind = "";
			Result _result = Welririx.Core.Result.Success;

			_moniker = @"Welririx.Resources.ContactControlApplet";
			_bind = "LicenseApplication.Licensee.ContactKey";
				

			// With no component or no child delegates, Success is returned unchanged.
			if ( _licApp == null || ChildDelegates.Count <= 0 )
					return _result;

			// Only the first delegate matching both the contact control moniker and the licensee
			// bind is handled. The loop stops after it in every case.
			foreach(VisualDelegate _visDeleg in ChildDelegates)
			{
				if ( _visDeleg != null && 
						(_visDeleg.Moniker.CompareTo(_moniker) == 0) && 
						(_visDeleg.Bind.CompareTo(_bind) == 0))
				{
					_result = base.CallChildApplet(_visDeleg, "OnValidate");
					// Anything other than success with Information severity stops before the
					// contact key is copied. OnChangeAPInfoSave checks the same two conditions and
					// then skips the update.
					if ( !_result.IsSuccess || _result.Severity != ResultSeverity.Information)
						break;
					// Copies the child applet's PrimaryKey into
					// LicenseApplication.Licensee.ContactKey on the component.
					if ( _visDeleg.Bind != null && _visDeleg.Bind.Length > 0)
						SetComponentProperty(_visDeleg.Bind, base.GetDelegateProperty(_visDeleg, "PrimaryKey"));

					break;
				}
			}
			
			return _result;
		}		
		
		/// <summary>
		/// Components are cleared before closing, so this applet's list holds no license data
		/// afterwards.
		/// </summary>
		public void OnChangeAPInfoCancel()
		{
			//  Clear all components
			base.CompList.Clear();
			
			base.CloseView();
		}
		
		/// <summary>
		/// Performs the save operation when the save button is clicked for the "change license information" page.
		/// </summary>
		/// <returns>Result contains success, failure or error status and message</returns>
		public Welririx.Core.Result OnChangeAPInfoSave()
		{
			// Instantiate a Result object to capture content returned.
			Welririx.Core.Result _result = Welririx.Core.Result.Success;
			
			// Retrieve the licence applicatation component from the collection.
			LicenseApplication _licApp = (LicenseApplication)base.CompList.GetByID(m_APLICENSE);
				
			if (_licApp != null)
			{
				// Validate License Category/Type combo
				
				bool _IsValidRecord = true;

				// A code that is blank after trimming is not checked. A non-blank code must be
				// valid for the current license type.
				if ( _licApp.LicenseCategory.Code.Trim() != ""  && !CDRUtils.ValidateFilterCode( CDRProductFamily.BusinessLicense, CDRFilterCodeGroupType.Category, _licApp.LicenseType.LicenseType, 
																								 _licApp.LicenseCategory.Code, CurrentUser ))
				{
					string s_ErrorText = "Invalid License Category" ;
					_result += this.SetValidationMessage(this.GetDecoratedName("ebLicenseCategory"), s_ErrorText);
					_IsValidRecord = false ;
				}



				// Validate the data belonging to the page controls.
				if (this.ValidatePageControls())
				{
					// The category check and ValidatePageControls both run before this point, and
					// saving needs both to pass.
					if (_IsValidRecord)
					{
						// The flag is set only when the type-of-business constraint was Mandatory
						// at initial load. This returns without saving, while _result still holds
						// the category result.
						if ( IsTypeOfBusinessRequired && _licApp.TypeOfBusiness == LicenseBusinessType.Undefined)
						{
							base.SetValidationMessage(base.GetDecoratedName("ddTypeOfBusiness"), "Required field");
							return _result; 

						}
					

						// Runs last so that the licensee contact key is on the component before
						// UpdateLicense.
						_result = this.CallContactOnClose();
						if (_result.IsSuccess && _result.Severity == ResultSeverity.Information)
						{
							// Call the UpdateLicense method on the component.
							_result = _licApp.UpdateLicense();

							if (_result.IsSuccess)
							{
								// The key and number are handed to CloseView for the parent
								// refresh and the success message, which ends with the license
								// number.
								int p_iLicenseKey = _licApp.LicenseKey ;

								string s_licNumber = _licApp.LicenseNumber;
								
								// Dismiss the view following success of saving operation.
								// Use the primary key of the AP (current license)as the data to pass back to
								// the BusinessLicenseViewerApplet when the view is closed.
								base.CloseView(p_iLicenseKey, 
													null,
													true,  //refresh parent
													true, //refresh view
													p_iLicenseKey,
													"Successfully changed the License Information for License #",
													s_licNumber,
													"",
													"Welririx.CDR.BusinessLicense.BusinessLicenseViewerApplet",
													p_iLicenseKey);
							}
						}
					}
				}
			}

			return _result;
		}

		/// <summary>
		/// Passes a single true argument. The source control is saved in session for PopupClosed.
		/// </summary>
		public Welririx.Core.Result BusinessLicensesPopup()
		{
			Welririx.Core.Result _result = Welririx.Core.Result.Success;
			
			object[] _params = new object[1];

			_params[0] = true;

			base.VContext.Session[SessionPopupSource] = base.VContext.SourceID;

			//Open popup.
			_result = base.CallChildApplet(@"Welririx.CDR.BusinessLicense.LicensesPopupApplet",									 
				 							   new Welririx.UI.Web.Events.EventDelegate(this.PopupClosed),
												  _params);

			return _result;
		}

		/// <summary>
		/// Only a GridState in info[0] is handled. Other payloads leave the session entry in place
		/// and return Success.
		/// </summary>
		public Result PopupClosed(params object[] info)
		{
			if (info != null && info.Length > 0)
			{
				if (info[0] is GridState)
				{
					string srcKey = (string)base.VContext.Session[SessionPopupSource];
					base.VContext.Session.Remove(SessionPopupSource);
					GridState _gridState = info[0] as GridState;

					if (_gridState != null)
					{
						// Do Nothing if no row is selected, otherwise scan the selected rows.
						if (_gridState.SelectedRows.Count > 0)
						{
							foreach (GridState.GridRow _gridRow in _gridState.SelectedRows)
							{
								foreach (GridState.GridCell _gridCell in _gridRow.Cells)
								{
									if (_gridCell.Column.ID != null)
									{
										if (_gridCell.Column.Bind.CompareTo(@"BusinessLicense.LicenseKey") == 0)
										{
											int _licKey = Int32.Parse(_gridCell.Value.ToString());

											if (_licKey <= 1)
												break;

											ILicenseApplication _licApp = (ILicenseApplication)base.CompList.GetByID(m_APLICENSE);

											if (_licApp == null)
												break;

											break;
										}
									}
								}
							}
						}
						// Runs even when no row is selected, so the source control always gets
						// SelectedKey converted to a string.
						return base.SetControlValue(srcKey, Converter.CastToString(_gridState.SelectedKey));
					}
				}
			}

			return Welririx.Core.Result.Success;
		}

		/// <summary>
		/// Stores no session source. APTypePopupClosed writes the type name to the current SourceID
		/// instead.
		/// </summary>
		public void APTypePopupSearch()
		{
			string _source = @"/License/Start License/Start License";

			// Open the popup.
			base.CallChildApplet(@"Welririx.CDR.BusinessLicense.LicenseTypePopupApplet",
				new Welririx.UI.Web.Events.EventDelegate(this.APTypePopupClosed),
				new object[] {true,_source });
		}

		/// <summary>
		/// Int32.Parse throws if a key cell is not numeric. A key cell and a name cell are handled
		/// independently for each selected row.
		/// </summary>
		public Result APTypePopupClosed(params object[] val)
		{
			if (val != null && val.Length > 0)
			{
				if (val[0] is GridState)
				{
					GridState _gridState = val[0] as GridState;

					if (_gridState != null)
					{
						// Do Nothing if no row is selected, otherwise scan the selected rows.
						if (_gridState.SelectedRows.Count > 0)
						{
							foreach (GridState.GridRow _gridRow in _gridState.SelectedRows)
							{
								foreach (GridState.GridCell _gridCell in _gridRow.Cells)
								{
									if (_gridCell.Column.ID != null)
									{
										if (_gridCell.Column.Bind.CompareTo("LicenseType.LicenseTypeKey") == 0)
										{
											int TypeKey = Int32.Parse(_gridCell.Value.ToString());
											// Keys of 1 or less leave LicenseTypeKey unchanged.
											if (TypeKey > 1)
											{
												ILicenseApplication _liapp = (ILicenseApplication)base.CompList.GetByID(m_APLICENSE);
												if (_liapp != null)
													_liapp.LicenseType.LicenseTypeKey = TypeKey;
											}
										}
										else if (_gridCell.Column.Bind.CompareTo("LicenseType.LicenseType") == 0)
										{
											// Read the license type from the selected column and set it on the main screen.
											base.SetControlValue(base.VContext.SourceID, _gridCell.Value.ToString());
										}
									}
								}
							}
						}
					}
				}
			}

			return Welririx.Core.Result.Success;
		}

		/// <summary>
		/// For each of six fields, loads the constraint for that control type at the current
		/// process state and applies its setting to the control. This runs only when
		/// ProcessStateKey is above 1. An Enabled setting, or no data found, leaves the control as
		/// the page built it.
		/// </summary>
		private Welririx.Core.Result InitialLoadCheckConstraints()
		{
			// Instantiate a Result object to capture content returned.
			Welririx.Core.Result _result = Welririx.Core.Result.Success;

			ILicenseApplication _oLicApp = (ILicenseApplication)base.CompList.GetByID(m_APLICENSE);

			if ( _oLicApp != null && ((ILicenseProcessStateBase)_oLicApp.ProcessState).ProcessStateKey > 1)
			{
				// One constraint component is reused for all six lookups. Each lookup starts with
				// Clear and a fresh operative collection, so no earlier criteria or setting
				// carries over.
				IConstraint _constr = (IConstraint)Welririx.Core.ServerApplication.NewComponent(@"Welririx.CDR.BusinessLicense.Constraint", null, base.CurrentUser);

						
				if ( _constr != null )
				{
					DBOperativeCollection _operativeColl = new DBOperativeCollection();

					_operativeColl.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, (int)CDRConstraintControlEnum.PriorityCode));
					_operativeColl.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, (int)((ILicenseProcessStateBase)_oLicApp.ProcessState).ProcessStateKey));
						
					_result = _constr.Load(_operativeColl);

					if (_result.IsSuccess && _result.IsNoDataFound == false && _constr.Setting != CDRConstraintsEnum.Enabled)
					{
						EditBox _ct = (EditBox)base.FindControl("PriorityEditBox");
						if (_ct != null)
						{
							switch ( _constr.Setting )
							{
								case CDRConstraintsEnum.Mandatory :
									_ct.Required = true;
									break;

								case CDRConstraintsEnum.Invisible :
									_ct.Visible = false;
									break;

								case CDRConstraintsEnum.NotEditable :
									_ct.Enabled = true;
									break;

								case CDRConstraintsEnum.Disabled :
									_ct.Enabled = false;
									break;
							}
						}
					}
					_operativeColl = new DBOperativeCollection();
					_constr.Clear();

					_operativeColl.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, (int)CDRConstraintControlEnum.LicCategoryCode));
					_operativeColl.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, (int)((ILicenseProcessStateBase)_oLicApp.ProcessState).ProcessStateKey));
						
					_result = _constr.Load(_operativeColl);

					if (_result.IsSuccess && _result.IsNoDataFound == false && _constr.Setting != CDRConstraintsEnum.Enabled)
					{
						EditBox _ct = (EditBox)base.FindControl("ebLicenseCategory");
						if (_ct != null)
						{
							switch ( _constr.Setting )
							{
								case CDRConstraintsEnum.Mandatory :
									_ct.Required = true;
									break;

								case CDRConstraintsEnum.Invisible :
									_ct.Visible = false;
									break;

								case CDRConstraintsEnum.NotEditable :
									_ct.Enabled = true;
									break;

								case CDRConstraintsEnum.Disabled :
									_ct.Enabled = false;
									break;
							}
						}
					}
					_operativeColl = new DBOperativeCollection();
					_constr.Clear();

					_operativeColl.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, (int)CDRConstraintControlEnum.TypeOfBus));
					_operativeColl.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, (int)((ILicenseProcessStateBase)_oLicApp.ProcessState).ProcessStateKey));
						
					_result = _constr.Load(_operativeColl);

					if (_result.IsSuccess && _result.IsNoDataFound == false && _constr.Setting != CDRConstraintsEnum.Enabled)
					{
						DropDownBox _ct = (DropDownBox)base.FindControl("ddTypeOfBusiness");
						if (_ct != null)
						{
							switch ( _constr.Setting )
							{
								case CDRConstraintsEnum.Mandatory :
									_ct.Required = true;
									// Only this Mandatory case also records the flag, because
									// OnChangeAPInfoSave checks type of business itself.
									IsTypeOfBusinessRequired = true;
									break;

								case CDRConstraintsEnum.Invisible :
									_ct.Visible = false;
									break;

								case CDRConstraintsEnum.NotEditable :
									_ct.Enabled = true;
									break;

								case CDRConstraintsEnum.Disabled :
									_ct.Enabled = false;
									break;
							}
						}
					}
					_operativeColl = new DBOperativeCollection();
					_constr.Clear();

					_operativeColl.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, (int)CDRConstraintControlEnum.ChangeBusinessName));
					_operativeColl.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, (int)((ILicenseProcessStateBase)_oLicApp.ProcessState).ProcessStateKey));
						
					_result = _constr.Load(_operativeColl);

					if (_result.IsSuccess && _result.IsNoDataFound == false && _constr.Setting != CDRConstraintsEnum.Enabled)
					{
						EditBox _ct = (EditBox)base.FindControl("ebBusinessName");
						if (_ct != null)
						{
							switch ( _constr.Setting )
							{
								case CDRConstraintsEnum.Mandatory :
									_ct.Required = true;
									break;

								case CDRConstraintsEnum.Invisible :
									_ct.Visible = false;
									break;

								case CDRConstraintsEnum.NotEditable :
									_ct.Enabled = true;
									break;

								case CDRConstraintsEnum.Disabled :
									_ct.Enabled = false;
									break;
							}
						}
					}
					_operativeColl = new DBOperativeCollection();
					_constr.Clear();

					_operativeColl.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, (int)CDRConstraintControlEnum.DBAName));
					_operativeColl.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, (int)((ILicenseProcessStateBase)_oLicApp.ProcessState).ProcessStateKey));
						
					_result = _constr.Load(_operativeColl);

					if (_result.IsSuccess && _result.IsNoDataFound == false && _constr.Setting != CDRConstraintsEnum.Enabled)
					{
						EditBox _ct = (EditBox)base.FindControl("ebDBAName");
						if (_ct != null)
						{
							switch ( _constr.Setting )
							{
								case CDRConstraintsEnum.Mandatory :
									_ct.Required = true;
									break;

								case CDRConstraintsEnum.Invisible :
									_ct.Visible = false;
									break;

								case CDRConstraintsEnum.NotEditable :
									_ct.Enabled = true;
									break;

								case CDRConstraintsEnum.Disabled :
									_ct.Enabled = false;
									break;
							}
						}
					}
					_operativeColl = new DBOperativeCollection();
					_constr.Clear();

					_operativeColl.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, (int)CDRConstraintControlEnum.DescOfWork));
					_operativeColl.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, (int)((ILicenseProcessStateBase)_oLicApp.ProcessState).ProcessStateKey));
						
					_result = _constr.Load(_operativeColl);

					if (_result.IsSuccess && _result.IsNoDataFound == false && _constr.Setting != CDRConstraintsEnum.Enabled)
					{
						HTMLComments _ct = (HTMLComments)base.FindControl("HTMLDescOfWork");
						GroupBox _gb = (GroupBox)base.FindControl("GroupBox2");
						// Both controls must be found. Invisible hides the group box along with
						// the editor.
						if (_ct != null && _gb != null)
						{
							switch ( _constr.Setting )
							{
								case CDRConstraintsEnum.Mandatory :
									_ct.Required = true;
									break;

								case CDRConstraintsEnum.Invisible :
									_ct.Visible = false;
									_gb.Visible = false;
									break;

								case CDRConstraintsEnum.NotEditable :
									_ct.Enabled = true;
									break;

								case CDRConstraintsEnum.Disabled :
									_ct.Enabled = false;
									break;
							}
						}
					}
				}
			}

			return _result;
		}
	}
}
