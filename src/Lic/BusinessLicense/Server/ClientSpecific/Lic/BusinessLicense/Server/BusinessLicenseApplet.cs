using Welririx.CDR;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;
using Welririx.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.DetailPages;
using Welririx.UI.Web.Events;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Welririx.CDR.BusinessLicense
{
	#region public partial class BusinessLicenseApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
	/// <summary>
	///Provides a starting point for writing client specific extension.
	///To extend/change this applet's behaviour the preferred way it to write a class inheriting from this applet
	///</summary>
	public partial class BusinessLicenseApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
	{
		#region Properties

		/// <summary>
		/// Site save in viewState
		/// </summary>
		protected string PrimarySite
		{
			// The value is kept in view state so it survives between requests.
			get { return (string)this.GetStateValue("PrimarySite"); }
			set { this.SaveStateValue("PrimarySite", value); }
		}
		#endregion

		#region Result Event Handlers
		public Result OnApplicantRowAdd()
		{
			Result result = Result.Success;
			try
			{
				//Validate the child applets to verify that we have the necessary information in the applicant
				//grid row to change the applicant details.
				result = ValidateChildApplets();
				// A warning from validation ends the handler here and is returned to the caller.
				// An error skips the remaining steps through the IsSuccess checks.
				if (result.Severity == ResultSeverity.Warning)
					return result;

				//Get the primary applicant
				if (result.IsSuccess)
				{
					result = SetPrimaryApplicant();
				}

				if (result.IsSuccess)
				{
					// Keys are renumbered before the edit applet opens, so existing rows have
					// distinct keys above 1.
					this.MakeKey();
					ILicenseApplication curLicApp = (ILicenseApplication)this.CompList.GetByID(m_CDRLICENSE);

					string sMoniker = "Welririx.CDR.BusinessLicense.LicenseApplicantEditApplet";
					result = CallChildApplet(sMoniker,
						new EventDelegate(this.OnLicApplicantEditSave),
						curLicApp, new EventDelegate(this.SaveApplicantValues));
				}
			}
			catch (Exception x)
			{
				// An exception is turned into an error result rather than propagated.
				result = new Result(1L, ResultSeverity.Error, x);
			}
			return result;
		}

		/// <summary>
		/// Called by LicenseContactEditApplet on Save
		/// </summary>
		/// <param name="args">LicenseContactEditApplet event parameter delegate arguments</param>
		/// <returns>Handler result</returns>
		public Result OnLicenseContactEditSave(params object[] args)
		{
			Result result = Result.Success;
			try
			{
				if (args.Length > 0)
				{
					// args[0] is the save flag and args[1] the edited contact. The grid is
					// reloaded whenever any argument was passed, saved or not.
					if ((bool)args[0] == true)
					{
						ILicenseContact objLicenseContact = (ILicenseContact)args[1];
						
						ILicenseApplication curLicApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
						if (objLicenseContact != null && curLicApp != null)
						{
							result = curLicApp.LicenseContacts.Add(objLicenseContact);
						}
					}
										
					// += keeps a failure from the Add as well as from the reload.
					result += LoadApplicantsGrid();
				}
			}
			catch(Exception e)
			{
				result = new Result(1L, ResultSeverity.Error, e);
			}
			return result;
		}

		/// <summary>
		/// Moke a copy of the applicants in the license to be used in the BusinessLicenseEdit applet
		/// </summary>
		/// <param name="args"></param>
		/// <returns></returns>
		public Result SaveApplicantValues(params object[] args)
		{
			Result result = Result.Success;
			ILicenseApplication curLicApp = CompList.GetById<ILicenseApplication>(m_CDRLICENSE);
			if (curLicApp != null)
			{
				ILicenseContactCollection licApplicants = this.NewComponent<ILicenseContactCollection>();
				if (licApplicants != null)
				{
					licApplicants.CopyFrom(curLicApp.LicenseContacts);
					CompList.Add(licApplicants, m_COMPID_TEMPAPPLICANTS);
				}
			}
			return result;
		}

		/// <summary>
		/// Event handler for when an applicant row change is chosen.
		/// </summary>
		/// <param name="key">The adhoc location key, or whatever key was specified as the 'onlink' attribute on the vefglue applet ccg service grid control</param>
		/// <returns></returns>
		public Result OnApplicantRowChange(object key)
		{
			Result result = Result.Success;

			try
			{
				//Validate the child applets to verify that we have the necessary information in the applicant
				//grid row to change the applicant details.
				result = ValidateChildApplets();
				if (result.Severity == ResultSeverity.Warning)
					return result;

				//Get the primary applicant
				ILicenseApplication license = (ILicenseApplication)this.CompList.GetByID(m_CDRLICENSE);
				if (result.IsSuccess && license != null)
				{
					#region Finding the applicant to be updated
					ILicenseContact licCur = null;
					result = license.LicenseContacts.FindByKey(key, ref licCur);
					#endregion

					if (result.IsSuccess)
					{
						result = SetPrimaryApplicant();
					}

					if (result.IsSuccess && licCur != null)
					{
						string sMoniker = "Welririx.CDR.BusinessLicense.LicenseApplicantEditApplet";
						result = CallChildApplet(sMoniker,
							new EventDelegate(OnLicApplicantEditSave),
							licCur, license, new EventDelegate(this.SaveApplicantValues));
					}
				}
			}
			catch (Exception x)
			{
				// After an exception, the error box is shown and the last result set before the
				// throw is returned.
				this.OpenErrorBox(x);
			}

			return result;
		}

		/// <summary>
		/// Loads the applicant with the selected key into the license contact component.
		/// </summary>
		/// <param name="nSelectedKey">Applicant key of the selected grid row</param>
		private void GetSelectedGridItem(int nSelectedKey)
		{
			// Keys of 1 or less are ignored, since MakeKey never assigns them.
			if (nSelectedKey > 1)
			{
				ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
				foreach (ILicenseContact curContact in license.LicenseContacts)
				{
					if (curContact.ApplicantKey == nSelectedKey)
					{
						SetApplicantInfo(curContact);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Copies the given applicant into the license contact component.
		/// </summary>
		/// <param name="anContact">Applicant to copy</param>
		protected void SetApplicantInfo(ILicenseContact anContact)
		{
			ILicenseContact licContact = (ILicenseContact)CompList.GetByID(m_LicenseContact);
			licContact.CopyFrom(anContact, true, false);
			// After the copy, the contact is reloaded by key, and ApplicantKey is set explicitly
			// so the component matches the selected grid row.
			licContact.Contact.ContactKey = anContact.Contact.ContactKey;
			licContact.Contact.LoadByKey();
			licContact.ApplicantKey = anContact.ApplicantKey;
		}

		/// <summary>
		/// Event handler that is called when LicApplicantEdit Applet is finished.
		/// </summary>
		/// <param name="args">Event arguments</param>
		/// <returns> Handler result </returns>
		public Result OnLicApplicantEditSave(params object[] args)
		{
			Result result = Result.Success;

			// The contact links are rebuilt from the copy stored under m_COMPID_TEMPAPPLICANTS by
			// SaveApplicantValues. If no copy is present, only the grid is reloaded.
			ICommonApplication curLicApp = CompList.GetById<ICommonApplication>(m_CDRLICENSE);
			ILicenseContactCollection licApplicants = CompList.GetById<ILicenseContactCollection>(m_COMPID_TEMPAPPLICANTS);
			if (curLicApp != null && licApplicants != null)
			{
				ICommonApplicant tmpPrimaryApplicant = null;
				// The links are cleared before re-adding so the application ends up with exactly
				// the contacts in the stored copy.
				result = curLicApp.ContactLinks.Clear();
				foreach (ILicenseContact curContact in licApplicants)
				{
					curContact.LicenseApplication = curLicApp as ILicenseApplication;
					curLicApp.ContactLinks.Add(curContact);
				}

				//Get the new primary applicant
				if (result.IsSuccess)
					result = curLicApp.GetPrimaryApplicant(ref tmpPrimaryApplicant);

				if (result.IsSuccess && tmpPrimaryApplicant != null) //Found a Primary Applicant
				{
					// The old primary is removed first so m_COMPID_PRIMARY holds only the newly
					// found primary applicant.
					CompList.RemoveByID(m_COMPID_PRIMARY);
					CompList.Add(tmpPrimaryApplicant, m_COMPID_PRIMARY);

					//Update the Account Holder applet
					VisualDelegate vdContactApplet = FindChild("Welririx.Resources.ContactControlApplet");
					if (vdContactApplet != null) //Accountholder Applet Exists
					{
						// This cast requires the primary applicant to be an ILicenseContact.
						result = CallChildApplet(vdContactApplet, "LoadContact", ((ILicenseContact)tmpPrimaryApplicant).Contact.ContactKey);
					}

				}
				else //Empty the account holder applet if first applicant deleted and there is no primary Applicant.
				{
					result = ResetAccountHolder(curLicApp, m_COMPID_PRIMARY);
				}
				// The copy is dropped after use, so a later call without a fresh copy only reloads
				// the grid.
				CompList.RemoveByID(m_COMPID_TEMPAPPLICANTS);
			}
			
			result += LoadApplicantsGrid();
	
			return result;
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Method to display a error/info msg box to the calling applet.
		/// </summary>
		/// <param name="sMsgID">String id in the ccg message string bundle</param>
		/// <returns>Result</returns>
		private Result DisplayMessage(string sMsgID)
		{
			Result result = Result.Success;
			string sUserMessage = null;

			if (ServerApplication.Strings != null)
			{
				result = ServerApplication.Strings.LoadLocalString(ref sUserMessage, this, sMsgID);
			}

			// No box is shown if the strings are unavailable or the loaded message is null or
			// empty. In the unavailable case the result is still Success.
			if (result.IsSuccess && sUserMessage != null && sUserMessage.Length > 0)
			{
				this.OpenMessageBox(sUserMessage);
			}

			return result;
		}

		/// <summary>
		/// Updates collection of license contact with applicant that was modified
		/// </summary>
		/// <param name="objLic">License contact object to be updated</param>
		/// <returns>Operation result.</returns>
		private Result UpdateContactFromCollection(ILicenseContact objLic)
		{
			Result result = Result.Success;

			ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
			if (license != null)
			{
				foreach (ILicenseContact curContact in license.LicenseContacts)
				{
					if (objLic.ApplicantKey == curContact.ApplicantKey)
					{
						// The loop breaks right after Remove, because the collection has just
						// changed under the enumerator. objLic is added even when no matching key
						// was found, so this also works as an insert.
						license.LicenseContacts.Remove(curContact);
						break;
					}
				}
				license.LicenseContacts.Add(objLic);
			}

			return result;
		}

		/// <summary>
		/// Checks to see if the same contact with same capacity exists
		/// </summary>
		/// <param name="objCur">Contact to be updated or added.</param>
		/// <param name="sMode">Add, Edit or Copy.</param>
		/// <returns>Operation result.</returns>
		private Result CheckForDuplicates(ILicenseContact objCur, string sMode)
		{
			// The result is inverted: Success means a duplicate was found, and NoDataFound means
			// none was.
			Result result = Result.NoDataFound;

			ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
			if (license != null)
			{
				foreach (ILicenseContact licCont in license.LicenseContacts)
				{
					// Capacity codes are trimmed on both sides, so padding differences do not hide
					// a match.
					string sCurrentCapacity = objCur.Capacity.Code.Trim();
					string sCont = licCont.Capacity.Code.Trim();

					if (sMode == "Add")
					{
						if (objCur.Contact.ContactKey > 1 && sCurrentCapacity == sCont &&
							objCur.Contact.ContactKey == licCont.Contact.ContactKey)
						{
							result = Result.Success;
							break;
						}
					}
					else
					{
						// Outside "Add" mode, a row with the same ApplicantKey is the row being
						// edited, so it is not counted as its own duplicate. In both modes, a
						// contact key of 1 or less never counts as a duplicate.
						if (objCur.Contact.ContactKey > 1 && sCurrentCapacity == sCont &&
							objCur.Contact.ContactKey == licCont.Contact.ContactKey && objCur.ApplicantKey != licCont.ApplicantKey)
						{
							result = Result.Success;
							break;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Deletes the matching applets for the applicant.
		/// </summary>
		/// <param name="sMoniker">Applet Moniker</param>
		/// <param name="sBind">Keybind</param>
		/// <returns>Operation result.</returns>
		private Result DeleteChildApplet(string sMoniker, string sBind)
		{
			Result result = Result.Success;

			// Matching delegates are collected first and removed afterwards, so ChildDelegates is
			// not changed while being enumerated.
			VisualDelegateCollection vdList = new VisualDelegateCollection();
			foreach (VisualDelegate vdCur in ChildDelegates)
			{
				if (vdCur != null && vdCur.Moniker.CompareTo(sMoniker) == 0 && vdCur.Bind.CompareTo(sBind) == 0)
				{
					vdList.Add(vdCur);
				}
			}

			foreach (VisualDelegate vdCurDel in vdList)
			{
				RemoveChild(vdCurDel.AppletID);
			}
			return result;
		}

		/// <summary>
		/// Set primary key on receiving applet
		/// </summary>
		/// <param name="sMoniker">Applet Moniker</param>
		/// <param name="sBind">Keybind</param>
		/// <param name="oPrimary">Primary Key</param>
		/// <returns>Operation result.</returns>
		private Result SetPrimaryKey(string sMoniker, string sBind, object oPrimary )
		{
			Result result = Result.Success;

			foreach (VisualDelegate vdCur in ChildDelegates)
			{
				// Only the first delegate matching both moniker and bind gets the key.
				if (vdCur != null && vdCur.Moniker.CompareTo(sMoniker) == 0 && vdCur.Bind.CompareTo(sBind)==0)
				{
					SetDelegateProperty(vdCur, "PrimaryKey", oPrimary);   
					break;
				}
			}

			return result;
		}

		#endregion

		#region Event handlers
		/// <summary>
		/// Validate when an applicant is deleteed
		/// </summary>
		/// <returns></returns>
		public Result OnApplicantRowDelete()
		{
			ILicenseApplication curLicApp = CompList.GetById<ILicenseApplication>(m_CDRLICENSE);

			return this.DeleteApplicant(curLicApp.LicenseContacts, "gLicApplicantGrid");
		}

		/// <summary>
		/// Event handler to accept new reload from ApplicantChange Applet
		/// </summary>
		/// <param name="keys">Key (bool to indicate if grid should be reloaded</param>
		/// <returns>Event handler result</returns>
		public Result OnOtherContactsReload(params object[] keys)
		{
			Result result = Result.Success;

			// keys[0] must be a boxed bool. The applicant child applets are removed whether or not
			// the grid is reloaded.
			bool bReload = (Boolean)keys[0];
			if (bReload)
			{
				#region Refresh Grid
				GridState gsCheckStatus = (GridState)GetControlValueContaining("gLicApplicantGrid");
				if (gsCheckStatus != null)
				{
					ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
					if (licApp != null)
					{
						// Keys are renumbered only for a loaded application before the grid
						// refresh.
						if (licApp.IsLoaded)
						{
							this.MakeKey();
						}
						
						gsCheckStatus.Refresh(true);
					}
				}
				#endregion
			}
			this.RemoveApplicantChildApplets();

			return result;
		}

		/// <summary>
		/// This function will always create keys for all the applicants in the license.
		/// </summary>
		private void MakeKey()
		{
			// Applicant keys are renumbered from 2 upward in enumeration order, overwriting any
			// existing values. For example, three contacts get keys 2, 3 and 4. Checks such as
			// nSelectedKey > 1 rely on real keys never being 1 or less.
			int nCurKey = 1;

			ILicenseApplication curLicApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
			if (curLicApp != null)
			{
				foreach (ILicenseContact curContact in curLicApp.LicenseContacts)
				{
					nCurKey++;
					curContact.ApplicantKey = nCurKey;
				}
			}
		}

		/// <summary>
		/// Start Type Popup Search
		/// </summary>
		public void APTypePopupSearch()
		{
			ILicenseApplication curLicApp = (ILicenseApplication)this.CompList.GetByID(m_CDRLICENSE);
			// Request the version tag
			string versionTag = "/License/Start License/Start License";
			// The session records the current source before the popup opens.
			this.VContext.Session[SessionPopupSource] = VContext.SourceID;

			CallChildApplet("Welririx.CDR.BusinessLicense.LicenseTypePopupApplet",
				new EventDelegate(LicenseTypePopupClosed), true, @versionTag,
				curLicApp.LicenseType.LicenseType);
		}

		/// <summary>
		/// Event Handler that is called when LicenseTypePopupApplet is finished.
		/// </summary>
		/// <param name="val">Parameter to contain selected value from popup applet</param>
		/// <returns>Handler result</returns>
		public Result LicenseTypePopupClosed(params object[] val)
		{
			Result result = Result.Success;
			// ValidationType is set before the checks, so ValidatePageControls below runs as a
			// type change.
			this.ValidationType = "TypeChange";
			try
			{
				ILicenseApplication curLicApp = (ILicenseApplication)this.CompList.GetByID(m_CDRLICENSE);

				if (curLicApp != null)
				{
					if (val != null)
					{
						if (val.Length > 0) //Search and selection performed
						{
							GridState gsState = (GridState)val[0];
							// Only the first selected row is used.
							if (gsState != null && gsState.SelectedRows.Count > 0)
							{
								curLicApp.LicenseType.LicenseType = (string)gsState.SelectedRows[0].Cells["LicenseType.LicenseType"].Value;
								// On failed validation the new type stays assigned, but
								// LicenseTypeChange is not run.
								if (!ValidatePageControls())
								{
									result = SetSingleControlValidationMessage(GetDecoratedName("ebLicenseType"));
									return result;
								}
								LicenseTypeChange(curLicApp); 
							}
						}
						else// Use Code
						{
							// An empty array means no search was made, so the type is taken from
							// the edit box. A null array changes nothing.
							curLicApp.LicenseType.LicenseType = (string)this.GetControlValue(GetDecoratedName("ebLicenseType"));
						}
					}
				}
			}
			catch (Exception x)
			{
				result = new Result(-1L, ResultSeverity.Error, x);
			}
			return result;
		}

		/// <summary>
		/// Check Status Popup Search
		/// </summary>
		public Result OnCheckLicenseStatus()
		{
			Result result = Result.Success;

			ILicenseApplication curLicApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
			if (curLicApp != null)
			{
				// Nothing opens for a license key of 1 or less.
				if (curLicApp.LicenseKey > 1)
				{
					result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseCheckLicenseStatusApplet",
						null, true, curLicApp.LicenseKey);
				}
			}
			return result;
		}

		/// <summary>
		/// Clear Entered form
		/// </summary>
		/// <returns>status</returns>
		public Result NewApp()
		{
			Result result = Result.Success;
			// Outside a popup, the page first returns home. The new applet keeps the same popup
			// mode.
			if (!IsPopup)
			{
				OnHomeClick();
			}
			result = CallChildApplet("Welririx.CDR.BusinessLicense.BusinessLicenseApplet", null, this.IsPopup);
			return result;
		}

		public Result OnLicenseInfoViewer()
		{
			Result result = Result.Success;

			ILicenseApplication curLicApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
			if (curLicApp != null)
			{
				if (curLicApp.LicenseKey > 1)
				{
					result = CallChildApplet("Welririx.CDR.BusinessLicense.LicApplicationViewerApplet",
						null, curLicApp.LicenseKey);
				}
			}
			return result;
		}

		/// <summary>
		/// Event handler for when the applicant modal window is closed
		/// </summary>
		/// <returns></returns>
		public Result OnApplicantModalClose()
		{
			Result result = this.CloseView(false);
			this.RemoveApplicantChildApplets();
			return result;
		}

		/// <summary>
		/// Validate that all applicants are added
		/// </summary>
		/// <returns> Result.</returns>
		public Result OnApplicantFinishClick()
		{
			Result result = Result.Success;
			//check if main validation is fine (this will ensure that more warnings than errors are shown)
			if (!this.ValidatePageControls() && this.ValidationInProgress)
			{
				// The three hashtables are parallel and keyed by entry index. The count of the
				// first table is the next free key. With 2 stored errors, the new entry goes in at
				// key 2 in all three tables. The tables must stay the same size, or Hashtable.Add
				// will throw on an existing key.
				Hashtable[] savedErrorHT = (Hashtable[])GetStateValue(m_ValidationErrorList);
				int count = savedErrorHT[0].Count;
				savedErrorHT[0].Add(count, eValidationErrors.ValueError);
				savedErrorHT[1].Add(count, "Applicant Tab");
				savedErrorHT[2].Add(count, "");
			}

			ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
			if (license != null)
			{
				object tmp = null;
				result = ServerApplication.InvokeAllAgencyEvents("Welririx.CDR.BusinessLicense.LicenseApplication", "CustomValidate", CurrentUser, ref tmp, license);
				//should not have been called unless our validation fails for values
				if (this.ValidationInProgress && !result.IsSuccess)
				{
					Hashtable[] savedErrorHT = (Hashtable[])GetStateValue(m_ValidationErrorList);
					int count = savedErrorHT[0].Count;
					savedErrorHT[0].Add(count, eValidationErrors.AgencyError);
					savedErrorHT[1].Add(count, "Applicant");
					savedErrorHT[2].Add(count, result.Description);
				}
			}

			return result;
		}

		/// <summary>
		/// Displays LicenseFee Pay for app 
		/// </summary>
		/// <returns></returns>
		public Result PayFee()
		{
			Result result = Result.Success;
			ILicenseApplication curLicApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);

			if (curLicApp != null)
			{
				if (curLicApp.LicenseKey > 1)
				{
					result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseFeePayApplet",
						null, curLicApp.LicenseKey);

				}
			}
			return result;
		}

		/// <summary>
		/// Event handler for the new application with same information checkbox change
		/// </summary>
		/// <returns></returns>
		public Result NewAppSameInfo()
		{
			Result result = Result.Success;
			ILicenseApplication curApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
			if (curApp != null && curApp.LicenseKey > 1)
			{
				result = curApp.LoadByKey();
				// The license is reloaded by key before copying. NoDataFound stops the copy.
				if (result.IsSuccess && !result.IsNoDataFound)
				{
					ILicenseDetailCollection licDtlCol = (ILicenseDetailCollection)NewComponent("Welririx.CDR.BusinessLicense.LicenseDetailCollection");

					// copy the license details
					CopyEnhancedCompDetails copyDetails = new CopyEnhancedCompDetails(this);
					result = copyDetails.CopyStartDetails<ILicenseDetailTypeCollection>(licDtlCol, curApp.LicenseDetails, true);

					//copy the endorsements
					IEndorsementCollection userEndorsements = (IEndorsementCollection)NewComponent("Welririx.CDR.BusinessLicense.EndorsementCollection");
					IEndorsement endorsement;
					foreach (IEndorsement endo in curApp.Endorsements)
					{
						// Only user-entered endorsements are carried to the new application;
						// computer-generated ones are left out.
						if (!endo.IsComputerGenerated)
						{
							endorsement = (IEndorsement)NewComponent("Welririx.CDR.BusinessLicense.Endorsement");
							endorsement.CopyFrom(endo, true, false);
							userEndorsements.Add(endorsement);
						}
					}
					result = CallChildApplet("Welririx.CDR.BusinessLicense.BusinessLicenseApplet",
						null, this.IsPopup, curApp, licDtlCol, userEndorsements);
				}
			}
			return result;
		}

		/// <summary>
		/// Calls the PageExtensionEngine with every agency PageExtension of start application needed for page
		/// </summary>
		/// <returns>Operation result</returns>
		public Result AddAgencyDetailRecords()
		{
			Result result = Result.Success;
			AgencyPageExtensionColl swpExt = null;
			ArrayList alClassName = new ArrayList();
			ArrayList alCompName = new ArrayList();

			ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
			if (licApp != null)
			{
				bool bClassFound = false;
				alCompName = new ArrayList();
				ILicenseDetailCollection licDetCol;
				// Details are processed in display order, and only those shown in the start
				// application that have a class name get an extension.
				result = licApp.LicenseDetails.GetSortedListByDisplayOrder(out licDetCol);

				if (result.IsSuccess && licDetCol != null)
				{
					foreach (ILicenseDetail licDet in licDetCol)
					{
						if (licDet.LicenseDetailType.IsShownInStartApplication && licDet.LicenseDetailType.ClassName.Length > 0)
						{
							alClassName.Add(licDet.LicenseDetailType.ClassName);
							alCompName.Add(licDet);
							bClassFound = true;
						}
					}

					if (bClassFound)
					{
						//get the AgencyPageExtensionCollection
						result = ServerApplication.GetPageExtensionCollection(alClassName, out swpExt);

						if (swpExt != null)
						{
							int nIndex = 0;
							foreach (AgencyPageExtension curApgExt in swpExt)
							{
								// alCompName is parallel to alClassName. Each extension gets its
								// detail by position, so swpExt must come back in the same order
								// and count as the class names.
								curApgExt.ParentComponent = (IComponent)alCompName[nIndex++];
							}

							// call the PageExtensionEngine with every PageExtension needed for this page
							CmdSwapAgencyView swapView;
							result += ServerControlUtils.SwapPageExtension(swpExt, VContext, GetDecoratedName("uccDetailSwap"), out swapView); 
						}
					}
				}
			}
			else
			{
				result = new Result(this, 1L, ResultSeverity.Error, "License application missing from component list");
			}

			return result;
		}

		/// <summary>
		/// Calls the PageExtensionEngine with every agency PageExtension of start application needed for page
		/// </summary>
		/// <returns>Operation result</returns>
		public Result ReloadAgencyDetailRecords(bool bFirstLoadedFromRuleSwp)
		{
			Result result = Result.Success;
			ILicenseApplication licApp = (ILicenseApplication)CompList.GetByID(m_CDRLICENSE);
			if (licApp != null)
			{
				AgencyPageExtensionColl swpExt = null;
				ArrayList alClassName = new ArrayList();
				ArrayList alCompName = new ArrayList();

				bool bClassFound = false;

				//Inital List
				ILicenseDetailTypeCollection initialLicDetTypes = (ILicenseDetailTypeCollection)NewComponent("Welririx.CDR.BusinessLicense.LicenseDetailTypeCollection");

				foreach (ILicenseDetailType licDetTyp in licApp.LicenseType.LicenseDetailTypes)
				{
					if (licDetTyp.IsShownInStartApplication)
					{
						// A detail type is initially wanted only if it is shown in the start
						// application, its add-on state is initial or has a blank code, it is
						// effective, and any condition formula returns a boolean true. A failing
						// call or a non-boolean result leaves it out.
						if (licDetTyp.AddOnProcessState.IsInitialProcessState ||
							licDetTyp.AddOnProcessState.Code.Trim() == "")
						{
							if (licDetTyp.IsEffective)
							{
								// check the add on condition formula
								if (licDetTyp.AddOnConditionFormula.HandlerKey > 1)
								{
									bool bAdd = false;
									object oResult = null;
									// result is overwritten for each formula. The outcome of the
									// last formula invoked decides whether the add and remove
									// passes below run at all.
									result = ServerApplication.InvokeSpecificEvent(licDetTyp.AddOnConditionFormula.HandlerKey, CurrentUser.UserInfo, ref oResult, licApp);
									if (result.IsSuccess && oResult != null && oResult.GetType() == typeof(bool))
									{
										bAdd = (bool) oResult;
									}
									
									if (bAdd)
									{
										initialLicDetTypes.Add(licDetTyp);
									}
								}
								else
								{
									initialLicDetTypes.Add(licDetTyp);
								}
							}
						}
					}
				}

				//ADD
				//Creating new associated details to the application for those that have applieCondition true.
				bool bAdded = false;
				if (result.IsSuccess)
				{
					foreach (ILicenseDetailType licDetTyp in initialLicDetTypes)
					{
						bool bInsert = true;
						// check to see if the detail exists already on the applicaton
						foreach (ILicenseDetail licDet in licApp.LicenseDetails)
						{
							// Types already present on the application are not added again, so
							// repeated reloads do not duplicate details.
							if (licDet.LicenseDetailType.LicenseDetailTypeKey == licDetTyp.LicenseDetailTypeKey)
							{
								bInsert = false;
								break;
							}
						}

						// detail does not exist.insert it to the application 
						if (bInsert)
						{
							ILicenseDetail newLicenseDetail = (ILicenseDetail)this.NewComponent("Welririx.CDR.BusinessLicense.LicenseDetail");
							if (newLicenseDetail != null)
							{
								newLicenseDetail.LicenseApplication = licApp;
								newLicenseDetail.LicenseDetailType.LicenseDetailTypeKey = licDetTyp.LicenseDetailTypeKey;
								if (result.IsSuccess)
									result = licApp.LicenseDetails.Add(newLicenseDetail);

								// The add loop stops at the first failed Add. bAdded is not set
								// for that detail.
								if (result.HasFailed)
									break;
								bAdded = true;
							}
						}
					}
					#region KeyFix
					//Update Detail keys to ensure they are unique Note that this can lead to creation of new records in App.
					if (!bFirstLoadedFromRuleSwp)
					{
						// Detail keys are renumbered the same way, so three details become 2, 3
						// and 4. This is skipped on the first load from the rule swap. The removal
						// pass below reads keys only after this renumbering.
						int nCurKey = 1;
						foreach (ILicenseDetail licDet in licApp.LicenseDetails)
						{
							nCurKey++;
							licDet.LicenseDetailKey = nCurKey;
						}
					}
					#endregion
					//REMOVE
					ArrayList alRemovedKeys = new ArrayList();
					foreach (ILicenseDetail licDet in licApp.LicenseDetails)
					{
						bool bRemove = true;
						foreach (ILicenseDetailType curDetTyp in initialLicDetTypes)
						{
							if (licDet.LicenseDetailType.LicenseDetailTypeKey == curDetTyp.LicenseDetailTypeKey)
							{
								bRemove = false;
								break;
							}
						}
						if (bRemove)
						{
							// A removal also counts as a change, so the page is recreated when
							// details disappear as well as when they are added.
							bAdded = true;
							alRemovedKeys.Add(licDet.LicenseDetailKey);
						}
					}

					foreach (object oKey in alRemovedKeys)
					{
						// Only Int32 keys are removed. Any other boxed value is skipped.
						if (oKey is Int32)
						{
							int nRemKey = Converter.CastToInt(oKey);
							licApp.LicenseDetails.RemoveByKey(nRemKey);
						}
					}

					//Recreate Page if Added or First Load from Rule Swp
					#region Recreate Page
					if (bAdded || bFirstLoadedFromRuleSwp)
					{
						// On the first load from the rule swap the tab is not refilled; only the
						// page extensions are swapped in.
						if (!bFirstLoadedFromRuleSwp)
						{
							result = FillTab(GetDecoratedName("tpApplInfo"), "tpgApplDetails",
								PagePath + @"/StartLicDetailsTab.ascx");
						}

						alCompName = new ArrayList();
						ILicenseDetailCollection licDetCol;
						result = licApp.LicenseDetails.GetSortedListByDisplayOrder(out licDetCol);

						if (result.IsSuccess && licDetCol != null)
						{
							foreach (ILicenseDetail licDet in licDetCol)
							{
								if (licDet.LicenseDetailType.IsShownInStartApplication && licDet.LicenseDetailType.ClassName.Length > 0)
								{
									alClassName.Add(licDet.LicenseDetailType.ClassName);
									alCompName.Add(licDet);
									bClassFound = true;
								}
							}

							if (bClassFound)
							{
								//get the AgencyPageExtensionCollection
								result = ServerApplication.GetPageExtensionCollection(alClassName, out swpExt);

								if (swpExt != null && result.IsSuccess)
								{
									int nIndex = 0;
									foreach (AgencyPageExtension curApgExt in swpExt)
									{
										curApgExt.ParentComponent = (IComponent)alCompName[nIndex++];
									}

									// call the PageExtensionEngine with every PageExtension needed for this page
									CmdSwapAgencyView swapView;
									result += ServerControlUtils.SwapPageExtension(swpExt, VContext, GetDecoratedName("uccDetailSwap"), out swapView); 
								}
							}
						}
					}
					#endregion
				}
			}
			else
			{
				result = new Result(this, 4L, ResultSeverity.Error, "BusinessLicense application missing from component list");
			}
			return result;
		}
		#endregion
	}
	#endregion
}
