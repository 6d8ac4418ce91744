/*
 * Runs the license detail viewer: it loads one LicenseDetail by key, registers it in CompList
 * under m_DETAIL_ID and opens LicenseViewerDetail.aspx. Update rights, computed by HasAccess,
 * decide whether both save buttons are disabled on first load and again after each previous or
 * next move. The Details tab can host page extensions named by the detail type, and the Comments
 * control is shown only with View rights. Saving updates the detail and then advances the parent
 * application's state, and a save and close or a plain close asks a LicApplicationViewerApplet
 * parent to reload its application.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.CDR;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	
	public class LicenseViewerDetailApplet : InfoViewerApplet
	{
		/// <summary>
		/// Component ID under which the loaded detail is kept; the page's bind paths start with it.
		/// </summary>
		private const string m_DETAIL_ID = "LicenseDetail";
		/// <summary>
		/// These identifiers match the page's button and navigation bar IDs.
		/// </summary>
		private const string SaveButtonSessionIdentifier = "btnSave";
		private const string NavigationBarIdentifier = "nbDetail";
		private const string SaveCloseButtonSessionIdentifier = "btnSaveClose";
		#region Session Identifier Properties

		/// <summary>
		/// Per-instance key, the applet instance ID followed by _SOURCE.
		/// </summary>
		protected string SessionPopupSource
		{
			get
			{
				return VContext.InstanceId + "_SOURCE";
			}
		}
		#endregion
		
		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();						
			return result;
		}


		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings (final);
		}



		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues ();

			if(result.IsSuccess)
			{
				// Custom validation is set only when the base defaults succeeded.
				PageValidationMode = PageValidationMode.Custom;
			}

			return result;

		}
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
		}

		private Result DisableSaveButton(bool disable)
		{
			Result result = Result.Success;

			// Both save buttons are switched together, through page commands rather than through
			// the controls themselves.
			result += Page.AddCommand ( new CmdSetInternalButtonDisabled ( SaveButtonSessionIdentifier, disable ) );
			result += Page.AddCommand ( new CmdSetInternalButtonDisabled ( SaveCloseButtonSessionIdentifier, disable ) );

			return result;
		}
		/// <summary>
		/// Depth-first search that returns the given control itself or the first NavigationBar
		/// among its descendants, or null.
		/// </summary>
		private NavigationBar findNavBar(System.Web.UI.Control cont)
		{
			if (cont is NavigationBar)
				return cont as NavigationBar;
			if (cont.HasControls())
			{
				for (int i = 0; i < cont.Controls.Count; i++)
				{
					NavigationBar ret = findNavBar(cont.Controls[i]);
					if (ret != null)
						return ret;
				}
			}
			return null;
		}
		#region Initialization
		public override Result InitView( object vals )
		{
			Result result = Result.Success;
 
			InitInfoViewer( vals, m_DETAIL_ID );

			try
			{
				ILicenseDetail dtl = (ILicenseDetail)NewComponent("Welririx.CDR.BusinessLicense.LicenseDetail");
				if(dtl != null)
				{
					// vals must print as an integer; int.Parse throws otherwise, and the catch
					// turns that into an error box.
					dtl.LicenseDetailKey = int.Parse(vals.ToString());				
					result = dtl.LoadByKey();

					if (result.IsSuccess)
					{
						// The detail is registered, and the window opened, only after it loads
						// successfully.
						CompList.Add(dtl, m_DETAIL_ID);
						OpenWindow( PagePath + "/LicenseViewerDetail.aspx", 685, 536 );
					}
				}
			}
			catch ( Exception ex)
			{
				OpenErrorBox ( ex );
			}
				
			return result;
		}

	
		protected override Result InitialLoad()
		{	
			Result result = Result.Success;

			try
			{
				ILicenseDetail detail = (ILicenseDetail)CompList.GetByID ( m_DETAIL_ID );

				// Save is disabled when the user lacks Update rights for this detail;
				// base.InitialLoad still runs, and its result is what is returned.
				result += DisableSaveButton ( !HasAccess ( "Update", detail) );
		
			}
			catch ( Exception ex)
			{
				OpenErrorBox ( ex );
			}

			return base.InitialLoad ();
		}
		#endregion
		#region Button Controls

		public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			Result result = Result.Success;
		
			ILicenseDetail detail = (ILicenseDetail)CompList.GetByID(m_DETAIL_ID);

			if ( detail != null )
			{
				// A non-empty value means a move to another record, so the current detail's agency
				// children are removed before the base class moves.
				if ( val != null  && val.ToString().Length > 0 )
				{
					result += detail.RemoveAgencyChildren ();
				}
				 
				result += base.InfoPreviousButtonClicked ( val, windowClosed );
		
				if ( val != null  && val.ToString().Length > 0 )
				{
					// After the move the window is rebound, both tabs are refreshed and save
					// rights are checked again for the detail now shown.
					result += ToWindow ( VContext.Data );
					if(result.IsSuccess)
					{
						Rule_swpDetails ();
						OnSelectComments();

						result += DisableSaveButton ( !HasAccess ( "Update", detail) );
					}
				}
			}
			return result;
		}

		public override Result InfoNextButtonClicked(object val, bool windowClosed)
		{	
			Result result = Result.Success;

			ILicenseDetail detail = (ILicenseDetail)CompList.GetByID(m_DETAIL_ID);

			if ( detail != null )
			{
				// Mirrors the previous-button path for the next record.
				if ( val != null  && val.ToString().Length > 0 )
				{
					result += detail.RemoveAgencyChildren ();
				}
				 
				result += base.InfoNextButtonClicked ( val, windowClosed );
		
				if ( val != null  && val.ToString().Length > 0 )
				{
					result += ToWindow ( VContext.Data );
					if(result.IsSuccess)
					{
						Rule_swpDetails ();
						OnSelectComments();

						result += DisableSaveButton ( !HasAccess ( "Update", detail) );
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Grants access only when both checks pass. The detail type's access path has its last
		/// part replaced by UpdateView, so parts ending in View become parts ending in Update. The
		/// fixed path CDR/Business License/Status Codes/License Detail/UpdateView/Status/status
		/// code must also be allowed. If the access path cannot be read, a message box shows and
		/// the result is false.
		/// </summary>
		public bool HasAccess( string UpdateView, ILicenseDetail dtl)
		{
			bool bAllow = false;

			System.Collections.Generic.IList<string> accessParts;
			System.Collections.Generic.IList<string> weRequire = new System.Collections.Generic.List<string>();
			weRequire.Add("CDR");
			weRequire.Add("Business License");
			weRequire.Add("Status Codes");
			weRequire.Add("License Detail");
			weRequire.Add(UpdateView);
			weRequire.Add("Status");
			weRequire.Add(dtl.LicenseApplication.BusinessLicenseStatus.Code);

			Result result = CurrentUser.GetAccessPath( dtl.LicenseDetailType.AccessItem.AccessId, out accessParts);
			if ( result.IsSuccess )
			{
				int n = accessParts.Count - 1; // delete last the view value
				accessParts.RemoveAt( n );
				accessParts.Add( UpdateView );

				if (CurrentUser.HasAccess( accessParts ) && CurrentUser.HasAccess( weRequire ))
				{
					bAllow = true;					
				}
			}
			else
			{
				OpenMessageBox("There was a problem getting the access id from the license detail type. " + result.Description );
			}
			
			return bAllow;
		}

		public Result OnClose()
		{
			Result result = Result.Success;
			// Only a LicApplicationViewerApplet parent is asked to reload before the window
			// closes.
			if (ParentDelegate != null && ParentDelegate.Moniker == "Welririx.CDR.BusinessLicense.LicApplicationViewerApplet")
				result += CallParentDelegate("OnApplicationReload", null);			
			result += CloseModalView();
			return result;
		}	
		#endregion
		#region Tabs


		public Result Rule_swpDetails()
		{
			Result result = Result.Success;
			string DETAILS = "tbDetail"; 
		
			// The details tab is filled first, and extensions are added only when that succeeds.
			result += FillTab ( GetDecoratedName ("tpViewerDetail"), DETAILS, PagePath + "/LicenseViewerDetailsTab.ascx" );

			if (result.IsSuccess)
			{
				ILicenseDetail dtl = (ILicenseDetail)CompList.GetByID(m_DETAIL_ID);
				// Extensions load only when the detail type names a class and the user has View
				// rights; they go into the UserControlUcc container, which is given this applet's
				// instance ID and moniker.
				if (dtl.LicenseDetailType.ClassName.Length > 0)
				{
					AgencyPageExtensionColl exs;
					System.Collections.ArrayList ls = new System.Collections.ArrayList();
					ls.Add(dtl.LicenseDetailType.ClassName);
					if (HasAccess("View", dtl))
					{
						result = ServerApplication.GetPageExtensionCollection( ls, out exs );
						if ( null != exs )
						{
							// find controls for adding page extensions
							object ucc = FindControl("UserControlUcc");
							if (null != ucc)
							{
								Welririx.UI.Web.Controls.UserControlContainer ucc1 = ucc as Welririx.UI.Web.Controls.UserControlContainer;
								ucc1.AppletId = this.VContext.InstanceId;

								ucc1.AppletMoniker = "Welririx.CDR.BusinessLicense.LicenseViewerDetailApplet";
								result += Welririx.UI.Web.ServerControlUtils.AddPageExtensionCollection( exs, "LicenseViewerDetail.aspx", (System.Web.UI.Control)ucc ); 
							}
						}
					}
				}
			}			

			return result;

		}


		public Result Rule_swpComments()
		{
			Result result = Result.Success;
            string COMMENTS = "tbComment";

			result += FillTab ( GetDecoratedName ("tpViewerDetail"), COMMENTS, PagePath + "/LicenseViewerDetailCommentsTab.ascx" );

			return result;
		}


		/// <summary>
		/// Sets the comments control's visibility from View rights: directly when the control
		/// exists, by a client attribute when only its name resolves, and otherwise it fills the
		/// comments tab and calls itself again.
		/// </summary>
		public Result OnSelectComments()
		{
			Result result = Result.Success;

			ILicenseDetail detail = (ILicenseDetail)CompList.GetByID(m_DETAIL_ID);

			object oComment = FindControl("hcComments");
			
			HTMLComments hComment = oComment as HTMLComments;
			
			if ( hComment != null )
				hComment.Visible = HasAccess ( "View", detail );
			else
			{
				string hname = GetDecoratedName ( "hcComments" );
				if ( hname != null )
					result += SetControlAttribute( hname, "visible", HasAccess ( "View", detail ) );
				else
				{
					Rule_swpComments();
					OnSelectComments();
				}
			}
 
			return result;
		}
		#endregion

		#region Save\Cancel

		public Result OnClickSaveAndClose()
		{
			Result result = Result.Success;
			
			// This marker string must equal the one OnSave compares against.
			result += OnSave ( "Save&Close" );

			return result;		
		}

		/// <summary>
		/// Runs only when page validation passes. The detail is saved first, and the application is
		/// loaded if needed before ProcessNextState. DefaultSaveRule runs only after both succeed,
		/// and its result replaces the accumulated one.
		/// </summary>
		public Result OnSave(params object[] objValues)
		{
			Result result = Result.Success;
			
			if ( ValidatePageControls() )
			{
				ILicenseDetail detail = (ILicenseDetail)CompList.GetByID ( m_DETAIL_ID );

				if ( detail != null )
				{
					string buttonPushed = NullDefault.StringDefault;
					if (objValues != null && objValues.Length > 0)
						buttonPushed = Converter.CastToString(objValues[0]);
										
					result = detail.UpdateApplicationDetail();
					if ( result.IsSuccess )
					{
						if ( !detail.LicenseApplication.IsLoaded )
							detail.LicenseApplication.Load();
						result += detail.LicenseApplication.ProcessNextState();
						if(result.IsSuccess)
						{
							result = DefaultSaveRule();
															
						}
						
					}

					// The page is marked clean only on success, and only a successful save
					// carrying the Save&Close marker closes the window.
					if ( result.IsSuccess )
						IsClean = true;


					if ((result.IsSuccess) && buttonPushed.Equals("Save&Close"))	// save & close
					{
						
						if (ParentDelegate != null && ParentDelegate.Moniker == "Welririx.CDR.BusinessLicense.LicApplicationViewerApplet")
							result += CallParentDelegate("OnApplicationReload", null);
						result += CloseModalView();
					}
				}
			}   
			return result;
		}
				
		#endregion

	}
}
