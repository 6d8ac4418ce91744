/*
 * Drives the change-status/milestone form for a single license or for a set of licenses.
 * SetDefaultValues registers a license application and a status log, and InitialLoad adds the
 * status codes linked to the license type. One of the two InitView overloads then opens the
 * matching page and records the mode, type and keys in state values. Those values persist through
 * SaveStateSettings/RetrieveStateSettings until CleanUpStateSettings clears them. The popup
 * handlers store the raising control's ID in the session under a per-instance key, and their close
 * callbacks write the chosen key back into that control. Save checks the new status code against
 * the links for the stored type, then updates one license or every accessible license in the set.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;


namespace Welririx.CDR.BusinessLicense
{
	public class LicenseChangeStatusStateApplet : Welririx.UI.Web.ChildVisualApplet
	{
		/// <summary>
		/// The key is built from the instance ID, so two open instances in one session keep
		/// separate slots; an instance ID of "A1" gives "A1_SOURCE".
		/// </summary>
		protected string SessionPopupSource 
		{
			get {return (VContext as Context).InstanceId+"_SOURCE";}
		}
		/// <summary>
		/// CompList ID of the license application; the page binds its edit boxes through this same
		/// name.
		/// </summary>
		private const string m_APLICENSE					= "LicenseApplication";
		private const string m_STATLOG						= "StatusLog";
		private const string m_CurLicenseStatus				= "CurAPTRADELicenseStatus";
		private const string m_CurProcessState				= "CurAPTRADEProcessState";
		/// <summary>
		/// CompList ID for the status codes collected in InitialLoad.
		/// </summary>
		private const string m_STATUS						= "StatusCode";
		/// <summary>
		/// Cached copies of two state values, read back in RetrieveStateSettings and written out in
		/// SaveStateSettings.
		/// </summary>
		private string m_CurLicenseStatusVar				= "";
		private string m_CurProcessStateVar					= "";
		
		protected override Result SetDefaultValues()
		{
			Result oResult = Result.Success;
			try
			{
				oResult = base.SetDefaultValues();
							
				// Clearing first leaves exactly the two components below under their fixed IDs,
				// whatever an earlier load put in the list.
				if (this.CompList != null) this.CompList.Clear();
				this.CompList.Add(this.NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication", this.Context.CurrentUser), m_APLICENSE);
				this.CompList.Add(this.NewComponent("Welririx.CDR.BusinessLicense.StatusLog", this.Context.CurrentUser), m_STATLOG);
			}
			catch (Exception ex) { OpenErrorBox(ex); }

			return oResult;
		}

		protected override Result RetrieveStateSettings()
		{
			Result oResult = base.RetrieveStateSettings();
			m_CurLicenseStatusVar = (string)GetStateValue(m_CurLicenseStatus);
			m_CurProcessStateVar = (string)GetStateValue(m_CurProcessState);

			return oResult;
		}

		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
			SaveStateValue(m_CurLicenseStatus, m_CurLicenseStatusVar);
			SaveStateValue(m_CurProcessState, m_CurProcessStateVar);
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			// Removes every state key the two InitView overloads can save, plus the popup session
			// slot, so the next use of the applet starts clean.
			ClearStateValue(m_CurLicenseStatus);
			ClearStateValue(m_CurProcessState);
			ClearStateValue("CurrentPage");
			ClearStateValue("MultiKeys");
			ClearStateValue("ChangeMode");
			ClearStateValue("SameType");
			ClearStateValue("APType");
			VContext.Session.Remove(SessionPopupSource);
		}

		protected override Result InitialLoad()
		{
			Result oResult = Result.Success;

			oResult += base.InitialLoad();

			IStatusCodeCollection oOldStatantCode = (IStatusCodeCollection)this.NewComponent("Welririx.CDR.BusinessLicense.StatusCodeCollection");
			IStatusCodeLinkCollection oStateLink =  (IStatusCodeLinkCollection)this.NewComponent("Welririx.CDR.BusinessLicense.StatusCodeLinkCollection");

			// The collection is added under m_STATUS whenever all three components exist; if the
			// link load fails it is added empty.
			ILicenseApplication oApp = (ILicenseApplication)this.CompList.GetByID(m_APLICENSE);
			if(oApp != null && oOldStatantCode != null && oStateLink != null)
			{
				// Links are filtered by the license type key, so only codes allowed for that type
				// are copied into the collection.
				oStateLink.LicenseTypeKey = oApp.LicenseType.LicenseTypeKey;
				oResult +=  oStateLink.Load();
				if(oResult.IsSuccess)
				{
					foreach(IStatusCodeLink oLink in oStateLink)
					{                        
						oOldStatantCode.Add(oLink.StatusCode);
					}
				}
				this.CompList.Add(oOldStatantCode, m_STATUS);

			}
			return oResult;
		}

		public override Welririx.Core.Result InitView(object objKey)
		{
			Welririx.Core.Result oResult = Result.Success;

			try
			{
				// objKey must be a boxed int; any other type throws here, and the catch reports it
				// through OpenErrorBox.
				int nKey = (int)objKey;

				ILicenseApplication oApp = (ILicenseApplication)CompList.GetByID(m_APLICENSE);
				oApp.LicenseKey = nKey;
				oResult = oApp.LoadByKey();

				if (oResult.IsSuccess)
				{
					// Kept in m_CurProcessStateVar so SaveStateSettings carries the loaded
					// milestone code into later requests.
					m_CurProcessStateVar = oApp.ProcessState.Code.ToString();
					oResult = OpenWindow(PagePath + "/LicenseChangeStatusState.aspx", 800, 636);

					//Save the current page in case of grid
					SaveStateValue("CurrentPage", "LicenseChangeStatusState.aspx");
					SaveStateValue("ChangeMode", "Single");//Single license mode
					SaveStateValue("APType", oApp.LicenseType.LicenseTypeKey);

				}
				else
				{
					// Throwing sends a failed load to the same OpenErrorBox path as an exception;
					// oResult still holds the failure and is returned.
					throw new Exception(oResult.Description);
				}

			}
			catch(Exception ex){ OpenErrorBox(ex); }
			return oResult;
		}

        /// <summary>
        /// Multi-select entry point. The multi page opens only when bSameType is true, and every
        /// state value is saved only if oResult.IsSuccess. A failed open therefore leaves the
        /// earlier state untouched, as does the different-types result.
        /// </summary>
        public Result InitView(ArrayList oKeys, bool bSameType, int nApTypeKey)
		{
			Result oResult = Result.Success;

			if(bSameType)
			{
                oResult = this.OpenWindow(this.PagePath + "/LicenseChangeMultiStatusMilestone.aspx", 800, 636);
				this.SaveStateValue("CurrentPage", "LicenseChangeMultiStatusMilestone.aspx");
			}
			else
			{
                oResult = new Result(this, 470238379622941L, ResultSeverity.Grave, "Milestone and License Status cannot be changed for selected licenses with different license types");			
			}
			if(oResult.IsSuccess)
			{
				//Save the current keys in case of multi select mode
				this.SaveStateValue("MultiKeys", oKeys);
				this.SaveStateValue("ChangeMode", "Multiple");//Multiple license mode
				this.SaveStateValue("SameType", bSameType);
				this.SaveStateValue("APType", nApTypeKey);
			}
			return oResult;
		}

		//Updating the Text Box is driven by javascript but because the apt is not autopostback the 
		// oncontrolevent is triggered even though the autopostback is false. so this procedure if for 
		// changing the process state if it is changed by the user in the textfield.		
		public Result OnProcessStateTextChanged()
		{
			Result oResult = Result.Success;
			// The edit box value drives everything below; an empty code skips the lookup and
			// returns success.
			string strProcStateCode = (string)this.GetControlValueContaining("ebProcessStatus");

			if(strProcStateCode.Length > 0)
			{
				ILicenseApplication oApp = (ILicenseApplication)this.CompList.GetByID(m_APLICENSE);
				if (oApp != null)
				{
					ILicenseProcessState oState = (ILicenseProcessState)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.LicenseProcessState", null, CurrentUser);
					if(oState != null)
					{
						// The process state is looked up by license type plus code. Its status
						// code is copied to ebApplicationState only when the load found a row and
						// the code is not blank, so a code of "  " passes the Length check but
						// fails the Trim check.
						oState.LicenseType.LicenseTypeKey = oApp.LicenseType.LicenseTypeKey;
						oState.Code = strProcStateCode;
						oResult = oState.Load();

						if(oResult.IsSuccess && !oResult.IsNoDataFound && oState.BusinessLicenseStatus.Code.Length > 0 && oState.BusinessLicenseStatus.Code.Trim() != "")
						{
							this.SetControlValue("ebApplicationState", oState.BusinessLicenseStatus.Code);			
						}
					}
					else
					{
						this.OpenMessageBox("Cannot create ProcessState Object");
					}
				}
			}
			return oResult;

		}

		public void OnChangeStateStatusCancel()
		{
			// The components are dropped before closing, so nothing edited on the page is kept.
			this.CompList.Clear();
			this.CloseView();
		}
		public Result OnChangeStateStatusSave()
		{
			Result oResult = Result.Success;

			ILicenseApplication oApp = (ILicenseApplication)this.CompList.GetByID(m_APLICENSE);

			if(oApp != null)
			{
				// A code with a process state key of 1 or less means the user typed a code without
				// picking a row. oState is loaded first to check that the code exists for this
				// license type, and only then does the license reload its own process state by ID.
				if(oApp.ProcessState.Code.Length > 0 && oApp.ProcessState.Code != " " && oApp.ProcessState.ProcessStateKey <= 1)
				{
					ILicenseProcessState oState = (ILicenseProcessState)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.LicenseProcessState", null, CurrentUser);
					if(oState != null)
					{
						oState.Code = oApp.ProcessState.Code;
						oState.LicenseType = oApp.LicenseType;
						Welririx.Core.Result oLoadResult = oState.LoadByID();
						if(oLoadResult.IsSuccess && !oLoadResult.IsNoDataFound)
							oApp.ProcessState.LoadByID();
					}
				}
				if(this.ValidatePageControls())
				{
					bool bCheckExisting = false;
					string strmode = (string)this.GetStateValue("ChangeMode");

                    IStatusCodeLinkCollection oStateLink = (IStatusCodeLinkCollection)this.NewComponent("Welririx.CDR.BusinessLicense.StatusCodeLinkCollection");
					if(oStateLink != null)
					{
						// All links are loaded unfiltered; the loop below keeps only those
						// matching the APType key stored by InitView.
						oStateLink.Load();
						string strNewCode = oApp.BusinessLicenseStatus.Code;
						int nApTypeKey = Welririx.Core.Converter.CastToInt(this.GetStateValue("APType"));
						// A non-empty code is accepted only if some link pairs it with the stored
						// type. With APType 5 and code "X", a link of type 5 with code "X" is
						// required.
						if(strNewCode.Length > 0)
						{
							foreach(IStatusCodeLink oLink in oStateLink)
							{
								if(oLink.LicenseTypeKey.LicenseTypeKey == nApTypeKey)
								{
									if(oLink.StatusCode.Code == strNewCode)
									{
										bCheckExisting = true;
										break;
									}
								}
							}
						}
						else if(strNewCode.Length == 0 && strmode.CompareTo("Multiple") == 0)
						{
							bCheckExisting  = true;
						}
						if(bCheckExisting)
						{
							IStatusLog oStatusLog = (IStatusLog)this.CompList.GetByID(m_STATLOG);
							if(oApp != null && oStatusLog != null)
							{
								if(strmode.CompareTo("Single") == 0)
								{
									// Single mode updates the one loaded license with the status
									// log. On success CloseView receives the key, a confirmation
									// text with the license number, and the viewer applet name
									// with that key.
									oResult = oApp.UpdateProcessState(oStatusLog);
									if(oResult.IsSuccess)
									{
										int nApKey = oApp.LicenseKey;
										string strApNbr = oApp.LicenseNumber;
										CloseView(nApKey, null, true, true, nApKey, "Successfully changed the License Status and Milestone for License #", strApNbr, "", "Welririx.CDR.BusinessLicense.LicApplicationViewerApplet", nApKey);
									}
								}
								else //multiple application mode
								{
									ArrayList arrLicensesWithAccess = new ArrayList();
									ArrayList arrLicensesWithoutAccess = new ArrayList();
									if(arrLicensesWithAccess != null && arrLicensesWithoutAccess != null)
									{
										//Get if it if the same type
										bool bSameType = (bool)this.GetStateValue("SameType");
										ArrayList arrKeys = (ArrayList)this.GetStateValue("MultiKeys");

										// Each key is loaded as a fresh license so access can be
										// checked against its own type name and current status
										// code. Only keys passing both access paths are collected.
										for(int i=0; i<arrKeys.Count; i++)
										{
											ILicenseApplication oLicApp =  (ILicenseApplication)this.NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication");
											if(oLicApp != null)
											{
												oLicApp.LicenseKey = Welririx.Core.Converter.CastToInt(arrKeys[i]);
												oLicApp.LoadByKey();

                                                bool bAccess = this.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + oLicApp.LicenseType.LicenseType + "/License/View License/Action Menu/Change Appl Status and State", "CDR/Business License/Status Codes/License/View License/Action Menu/Change Appl Status and State/Status/" + oLicApp.BusinessLicenseStatus.Code);
												if(bAccess)
												{
													arrLicensesWithAccess.Add(oLicApp.LicenseKey);
												}
											}

										}
										// A shortfall only shows a message and does not stop the
										// update: with 3 keys and 2 accessible, the message
										// appears and the 2 accessible licenses are still updated.
										if(arrLicensesWithAccess.Count < arrKeys.Count)
										{
											this.OpenMessageBox("User has insufficient access to change all the applications' status");
										}
										// The update acts on the accessible keys only, and
										// receives the inverse of the stored SameType flag.
										oResult = oApp.UpdateStatusMilestoneForMultipleApplications(arrLicensesWithAccess, oStatusLog, !bSameType);
										if(oResult.IsSuccess)
										{
											oResult =  CloseView(true, "Save");
										}
									}
								}

							}
						}
						else
						{
							this.SetValidationMessage("ebApplicationState", "Invalid Status Code");
						}

					}
				}
			}


			return oResult;
		}


		public Result OnApplicationStatusPopup()
		{
			Result oResult = Result.Success;
			string strAppTypeDesc = string.Empty;
            // A type key of 1 or less skips the type lookup, so the popup receives an empty
            // description.
            int nLicenseType = (int)GetStateValue("APType");
			if(nLicenseType > 1)
			{
				ILicenseType oAppType = (ILicenseType)NewComponent("Welririx.CDR.BusinessLicense.LicenseType");
				if(oAppType != null)
				{
					oAppType.LicenseTypeKey = nLicenseType;
					oAppType.LoadByKey();
					strAppTypeDesc = oAppType.LicenseType;
				}
				else
				{
					oResult = new Result(this, 0, ResultSeverity.Fatal, "OnApplicationStatusPopup: Unable to create an ApplicationType object.");
				}
			}
			if (oResult.IsSuccess)
			{
				// The control that raised the event is remembered so OnApplicationStatusPopupClose
				// knows which edit box to fill.
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				oResult = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseStatusCodeAppPopupApplet", new EventDelegate	(this.OnApplicationStatusPopupClose), true, strAppTypeDesc, false);
			}

			return oResult;
		}

		public Result OnApplicationStatusPopupClose(params object[] info)
		{
			Result oResult = Result.Success;
			// The close handler acts only for a GridState with a pending source. The slot is
			// removed at once so a stale entry cannot redirect a later popup.
			if(info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
			{
				string strTargetEditBox = VContext.Session[SessionPopupSource].ToString();
				VContext.Session.Remove(SessionPopupSource);

				GridState oGSState = info[0] as GridState;
				if (oGSState.SelectedKey != null)
				{
					// The selected grid key is written as a string into the control recorded
					// before the popup opened.
					oResult = SetControlValue(strTargetEditBox, Welririx.Core.Converter.CastToString(oGSState.SelectedKey));
				}
			}
			return oResult;
		}

		//Process state popup
        public Result ProcessStatePopup()
        {
            Result oResult = Result.Success;
            int nLicenseType = (int)GetStateValue("APType");
            // Same session slot as the status popup; PopupClosed reads and clears it.
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            oResult = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseProcessStatePopupApplet", new EventDelegate(this.PopupClosed), nLicenseType);

            return oResult;
        }

        public Result PopupClosed(params object[] info)
        {
            Result oResult = Result.Success;
            if (info != null && info.Length > 0 && info[0] is GridState &&
                VContext.Session[SessionPopupSource] != null)
            {
                string strTargetEditBox = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);

                GridState oGSState = info[0] as GridState;
                if (oGSState != null && oGSState.SelectedRows.Count > 0)
                {
                    foreach (Welririx.UI.Web.Controls.GridState.GridRow dr in oGSState.SelectedRows)
                    {
                        foreach (Welririx.UI.Web.Controls.GridState.GridCell oCell in dr.Cells)
                        {

                            // Only the cell bound to the process state key matters; its value must
                            // parse as an int, or int.Parse throws.
                            if (oCell.Column.ID != null)
                            {

                                if (oCell.Column.Bind.CompareTo("LicenseProcessState.ProcessStateKey") == 0)
                                {
                                    string strKey = oCell.Value.ToString();

                                    int nStateKey = int.Parse(strKey);
                                    // Keys of 1 or less are ignored, matching the <= 1 test in
                                    // OnChangeStateStatusSave. For a larger key, the license's
                                    // process state key is set and the state is loaded so its
                                    // status code can fill ebApplicationState.
                                    if (nStateKey > 1)
                                    {
                                        ILicenseApplication oApp = (ILicenseApplication)this.CompList.GetByID(m_APLICENSE);

                                        if (oApp != null)
                                        {
                                            oApp.ProcessState.ProcessStateKey = nStateKey;

                                            ILicenseProcessState oState = (ILicenseProcessState)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.LicenseProcessState", null, CurrentUser);
                                            if (oState != null)
                                            {
                                                oState.ProcessStateKey = nStateKey;
                                                oResult = oState.LoadByKey();
                                                if (oResult.IsSuccess && !oResult.IsNoDataFound && oState.BusinessLicenseStatus.Code.Length > 0 && oState.BusinessLicenseStatus.Code.Trim() != "")
                                                {
                                                    this.SetControlValue("ebApplicationState", oState.BusinessLicenseStatus.Code);
                                                }
                                                // Both breaks leave only the cell loop, so the
                                                // remaining selected rows are still scanned.
                                                break;
                                            }
                                            else
                                            {
                                                this.OpenMessageBox("Cannot create ProcessState Object");
                                                break;
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
                
                // After the row scan, the selected key is also written into the control that
                // opened the popup, and that result is returned instead of oResult.
                if (oGSState.SelectedKey != null)
                {
                    return SetControlValue(strTargetEditBox, Welririx.Core.Converter.CastToString(oGSState.SelectedKey));
                }
            }
            return oResult;
        }
	}
}
