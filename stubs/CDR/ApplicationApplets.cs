// Stand-in of Welririx CDR (the maker's common CDR product): the base applets that CDR modules
// derive their start, viewer, change and group-add applets from.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR
{
	/// <summary>Base of the CDR applets that work on one application: its applicants, billing account and sites.</summary>
	public class ApplicationAppletBase : ChildVisualApplet
	{
		/// <summary>The result codes of the CDR applets and components.</summary>
		public static class ResultCodesApplet
		{
			public const long ApplicationInUse = 2290901L;
			public const long NULLComponent = 2290902L;
		}

		/// <summary>The id (in CompList) of the application the applet works on.</summary>
		protected string MainComponent { get; set; }
		/// <summary>What moves to the new billing account when the account changes.</summary>
		protected BillingAccountChangeTransferType ChangeAccountTransferType { get; set; }
		/// <summary>Whether the agency has the CDR Billing product.</summary>
		protected bool HasCDRBillingLicense { get { return CurrentUser.HasPurchasedServerLicense("CDR Billing"); } }

		/// <summary>Replaces the child applet of the user-control container <paramref name="containerId"/>.</summary>
		protected Result ChangeContainerChild(string containerId, EventDelegate callback, string moniker, string bind, bool isAsync, params object[] args)
		{
			UserControlContainer container = FindControl(containerId) as UserControlContainer;
			if (container != null && !string.IsNullOrEmpty(container.AppletId)) RemoveChild(container.AppletId);
			return AddChildAppletEx(callback, moniker, containerId, bind, args);
		}
		/// <summary>The responsible account holder is a billing role: shown with the CDR Billing product, for an application type that invoices one.</summary>
		protected bool UsesRespAccountHolder(ICommonApplicationType applicationType)
		{
			return HasCDRBillingLicense && applicationType != null && applicationType.RespAccountHolder != CDRRespAccountHolder.ACDRRespAccountHolder_CM_None;
		}

		protected Result SetRespAccountHolderCheckBoxProperties(ICommonApplicationType applicationType, string checkBoxId)
		{
			return SetControlAttribute(checkBoxId, "Visible", UsesRespAccountHolder(applicationType));
		}

		/// <summary>Shows the checkbox (checked as the applicant is) when the application type uses a responsible account holder.</summary>
		protected Result SetRespAccountHolderCheckBoxProperties(ICommonApplicationType applicationType, ICommonApplicant applicant, string checkBoxId, bool hasTypeChanged)
		{
			bool show = UsesRespAccountHolder(applicationType);
			if (!show && applicant != null) applicant.IsRespAccountHolder = false;
			Result r = SetControlAttribute(checkBoxId, "Visible", show);
			if (show && applicant != null) r += SetControlValue(checkBoxId, applicant.IsRespAccountHolder);
			return r;
		}

		protected Result ShowHideRespAccountHolderGridColumn(string gridId, ICommonApplicationType applicationType, string title, string columnId)
		{
			Grid grid = FindControl(gridId) as Grid;
			return grid == null ? Result.Success : ShowHideRespAccountHolderGridColumn(grid.State, applicationType, title, columnId);
		}

		protected Result ShowHideRespAccountHolderGridColumn(GridState grid, ICommonApplicationType applicationType, string title, string columnId)
		{
			GridColumn column = grid.Columns.FirstOrDefault(c => c.ID == columnId);
			if (column != null)
			{
				column.Visible = UsesRespAccountHolder(applicationType);
				if (!string.IsNullOrEmpty(title)) column.Text = title;
			}
			return Result.Success;
		}
		/// <summary>Whether moving fee transactions to another billing account needs a supervisor's approval.</summary>
		protected bool TransferRequiresApproval() { throw new NotImplementedException("ApplicationAppletBase.TransferRequiresApproval"); }
		/// <summary>Sets the application's billing account from its responsible account holder or site: billing accounts belong to CDR Billing, without it there is none to set.</summary>
		protected Result UpdateAccountKey(ICommonApplication application)
		{
			if (!HasCDRBillingLicense) return Result.Success;
			throw new NotImplementedException("ApplicationAppletBase.UpdateAccountKey (CDR Billing)");
		}
	}

	/// <summary>Texts the CDR applets show.</summary>
	public static class Texts
	{
		public const string SELECT = "Select";
	}

	/// <summary>Base of an applet that starts a new application.</summary>
	public class CDRStartApplicationAppletBase : ApplicationAppletBase
	{
		/// <summary>The id (in CompList) of the primary applicant.</summary>
		protected string PrimaryApplicantId { get; set; }
		/// <summary>The id of the applicants grid.</summary>
		protected string ApplicantsGrid { get; set; }
		/// <summary>Whether the applet shows its result in a window of its own.</summary>
		public bool PerformToWindow { get; set; }

		protected virtual Result HasResponsibleAccountHolderChanged(ref bool changed) { throw new NotImplementedException("CDRStartApplicationAppletBase.HasResponsibleAccountHolderChanged"); }
		protected Result SetCurrentTab(string tabPane, string tabPage) { return Page.AddCommand(new CmdSetCurrentTab(tabPane, tabPage)); }
		/// <summary>Leaves the start page for the user's home page: the applet closes.</summary>
		protected Result ReturnToHomePage() { return CloseView(); }

		/// <summary>Removes the applicants whose rows the user deleted in the grid <paramref name="gridId"/>.</summary>
		protected Result DeleteApplicant(IComponentCollection applicants, string gridId)
		{
			GridState grid = GetControlValue(gridId) as GridState;
			if (grid == null) return Result.NoDataFound;
			Result r = Result.Success;
			foreach (object key in grid.DeletedKeys)
				foreach (IComponent applicant in ((IEnumerable)applicants).Cast<IComponent>().Where(a => Equals(Convert.ToString(a.PrimaryKey), Convert.ToString(key))).ToList())
					r += applicants.Remove(applicant);
			grid.AcceptEdits();
			return r;
		}

		/// <summary>Empties the primary applicant (and the contact entry that shows it) when the application has none.</summary>
		protected Result ResetAccountHolder(ICommonApplication application, string primaryApplicantId)
		{
			ICommonApplicant primary = CompList.GetById(primaryApplicantId) as ICommonApplicant;
			Result r = Result.Success;
			if (primary != null)
			{
				r += primary.Clear();
				primary.IsPrimary = true;
			}
			VisualDelegate contact = FindChild("Welririx.Resources.ContactControlApplet");
			if (contact != null) r += CallChildApplet(contact, "LoadContact", 0);
			return r;
		}
	}

	/// <summary>Base of an application viewer.</summary>
	public class ApplicationViewerBaseApplet : InfoViewerApplet
	{
		/// <summary>The client-id prefix of the viewer's tab pane.</summary>
		protected string TabDecorator { get; set; }
		protected string DecoratorTabPane { get; set; }
		/// <summary>The viewer's tabs by title.</summary>
		protected HybridDictionary TabIds { get; set; } = new HybridDictionary();
		protected bool UseDefaultTab { get; set; }
		protected bool HasViewAccess { get; set; }
		protected bool UseCDRBilling { get; set; }
		protected string CurrentFeesSubtab { get; set; }
		protected bool HasCDRBillingLicense { get { return CurrentUser.HasPurchasedServerLicense("CDR Billing"); } }

		/// <summary>The header text the platform adds to the module's own: none.</summary>
		protected virtual Result SetHeaderAreaText() { return Result.Success; }
		protected virtual Result SetAccessOnFeesArea() { throw new NotImplementedException("ApplicationViewerBaseApplet.SetAccessOnFeesArea"); }
		protected virtual Result SetAccessFromApType(TabPane tabs) { throw new NotImplementedException("ApplicationViewerBaseApplet.SetAccessFromApType"); }
		public virtual Result OnApplicationReload(params object[] values) { throw new NotImplementedException("ApplicationViewerBaseApplet.OnApplicationReload"); }
		protected virtual IApplication GetCDRApplicationObject() { throw new NotImplementedException("ApplicationViewerBaseApplet.GetCDRApplicationObject"); }

		/// <summary>Keeps the tab <paramref name="title"/>: its client id and the rule that fills it.</summary>
		protected Result AddTabId(string title, string clientId, string rule)
		{
			TabIds[title] = new TabStruct { ClientId = clientId, Rule = rule };
			return Result.Success;
		}

		/// <summary>The fees tab: the application's fees (LicenseApplViewerTabAllFees.ascx), with the access the module gives the fees area.</summary>
		public virtual Result Rule_swpFees(params object[] keys)
		{
			if (UseCDRBilling) throw new NotImplementedException("ApplicationViewerBaseApplet.Rule_swpFees (CDR Billing)");
			SaveStateValue("CurrentTab", "Fees");
			Result r = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/LicenseApplViewerTabAllFees.ascx");
			AddTabId("Fees", (string)keys[0], "Rule_swpFees");
			return r.IsSuccess ? r + RefreshFeeGrids() + SetAccessOnFeesArea() : r;
		}

		/// <summary>Reloads the fees after a payment or a fee change (nothing when the fee screen was closed with "Close").</summary>
		public virtual Result UpdateFees(params object[] values)
		{
			IApplication application = GetCDRApplicationObject();
			if (application == null || Equals(UnwrapArray(values), "Close")) return Result.Success;
			return application.LoadByKey() + SetHeaderAreaText();
		}
		/// <summary>Reloads the application's fees, which the fee grids show.</summary>
		protected Result RefreshFeeGrids()
		{
			IApplication application = GetCDRApplicationObject();
			return application == null ? Result.Success : application.Fees.Load();
		}
		/// <summary>The search group box of a viewer's search page: the browser collapses and expands it, nothing to keep here.</summary>
		protected Result RegisterSearchGB() { return Result.Success; }
		protected Result CollapseSearchGB() { return Result.Success; }
		/// <summary>The constraints set at the milestone <paramref name="milestoneKey"/> (<typeparamref name="T"/>: the module's constraint collection, loaded by the milestone's key).</summary>
		protected T GetConstraints<T>(int milestoneKey) where T : IEnumerable
		{
			IComponent constraints = ServerApplication.NewComponent(typeof(T).Namespace + "." + typeof(T).Name.Substring(1), null, CurrentUser);
			constraints.PrimaryKey = milestoneKey;
			constraints.Load();
			return (T)constraints;
		}
		/// <summary>Shows the number of the billing account <paramref name="account"/>: billing accounts belong to CDR Billing, without it there is none to show.</summary>
		protected Result SetAccountNumber(int account)
		{
			if (!HasCDRBillingLicense) return Result.Success;
			throw new NotImplementedException("ApplicationViewerBaseApplet.SetAccountNumber (CDR Billing)");
		}
		protected string GetResponsibleAccountHolderName() { throw new NotImplementedException("ApplicationViewerBaseApplet.GetResponsibleAccountHolderName"); }
		protected Result ShowHideRespAccountHolderGridColumn(Grid grid, ICommonApplicationType applicationType, string title, string columnId) { throw new NotImplementedException("ApplicationViewerBaseApplet.ShowHideRespAccountHolderGridColumn"); }

		/// <summary>A value passed as a one-element array (as the platform passes event arguments) gives its element.</summary>
		protected object UnwrapArray(object value)
		{
			object[] array = value as object[];
			while (array != null && array.Length == 1)
			{
				value = array[0];
				array = value as object[];
			}
			return value;
		}
	}

	/// <summary>Base of an applet that changes an application's applicants.</summary>
	public class CDRChangeApplicantsAppletBase : ApplicationAppletBase
	{
		/// <summary>The ids (in CompList) of the application and of the applicant being changed.</summary>
		protected string ApplicationComponentId { get; set; }
		protected string ApplicantComponentId { get; set; }
		/// <summary>Called with the applicant when the change is saved.</summary>
		protected EventDelegate SetParentValues { get; set; }
		protected CDRApplicantChangeAction ApplicantChangeAction { get; set; }
		/// <summary>The confirmation page the change opens, if any.</summary>
		protected string _ChangeApplicantURL { get; set; }

		protected virtual Result CheckContinue() { throw new NotImplementedException("CDRChangeApplicantsAppletBase.CheckContinue"); }
		public virtual Result ChangeAccount() { throw new NotImplementedException("CDRChangeApplicantsAppletBase.ChangeAccount"); }
		public virtual Result OnCheckApplicantOk() { throw new NotImplementedException("CDRChangeApplicantsAppletBase.OnCheckApplicantOk"); }
		public virtual Result OnCheckApplicantCancel() { throw new NotImplementedException("CDRChangeApplicantsAppletBase.OnCheckApplicantCancel"); }
		protected virtual Result CheckOtherPrimaryAccountHolders(ICommonApplication application, ICommonApplicant applicant) { throw new NotImplementedException("CDRChangeApplicantsAppletBase.CheckOtherPrimaryAccountHolders"); }
		protected virtual Result CheckBeforeAddOrUpdate() { throw new NotImplementedException("CDRChangeApplicantsAppletBase.CheckBeforeAddOrUpdate"); }

		protected Result OnCheckApplicantOk(ICommonApplication application, ICommonApplicant applicant, short accountType) { throw new NotImplementedException("CDRChangeApplicantsAppletBase.OnCheckApplicantOk"); }
		protected Result OnCheckApplicantCancel(ICommonApplicant applicant) { throw new NotImplementedException("CDRChangeApplicantsAppletBase.OnCheckApplicantCancel"); }
		protected Result OnPrimaryCheckYesClick(ICommonApplication application, ICommonApplicant applicant) { throw new NotImplementedException("CDRChangeApplicantsAppletBase.OnPrimaryCheckYesClick"); }
		protected Result OnPrimaryCheckNoClick(ICommonApplicant applicant) { throw new NotImplementedException("CDRChangeApplicantsAppletBase.OnPrimaryCheckNoClick"); }
		/// <summary>
		/// The applicant becomes the application's responsible account holder and the other applicants no longer are;
		/// the billing account would move with the holder only with CDR Billing, which is not purchased: nothing moves.
		/// </summary>
		protected Result OnRespAccountCheckYesClick(ICommonApplication application, ICommonApplicant applicant, short accountType)
		{
			foreach (ICommonApplicant other in ((IEnumerable)application.ContactLinks).Cast<ICommonApplicant>())
				if (other != applicant && !Equals(Convert.ToString(other.PrimaryKey), Convert.ToString(applicant.PrimaryKey))) other.IsRespAccountHolder = false;
			applicant.IsRespAccountHolder = true;
			return Result.Success;
		}
		/// <summary>The applicant does not become the responsible account holder; the confirmation closes.</summary>
		protected Result OnRespAccountCheckNoClick(ICommonApplicant applicant)
		{
			applicant.IsRespAccountHolder = false;
			CloseWindow();
			return Result.Success;
		}
		/// <summary>The user confirmed the new responsible account holder: the confirmation closes and the applet saves the change (its OnCloseAndReload).</summary>
		protected Result RespAccountCheckYesClickHandler()
		{
			ICommonApplication application = CompList.GetById(ApplicationComponentId) as ICommonApplication;
			ICommonApplicant applicant = CompList.GetById(ApplicantComponentId) as ICommonApplicant;
			if (application == null || applicant == null) return new Result(ResultCodesApplet.NULLComponent, ResultSeverity.Error, "No application or applicant to save");
			Result r = OnRespAccountCheckYesClick(application, applicant, application.CommonApplicationType.AccountType);
			if (!r.IsSuccess) return r;
			CloseWindow();
			return r + (Shell.Invoke(this, "OnCloseAndReload", new object[] { IsModalWindow }) as Result ?? Result.Success);
		}
		protected Result CheckApplicantOkHandler() { throw new NotImplementedException("CDRChangeApplicantsAppletBase.CheckApplicantOkHandler"); }
		protected Result PrimaryCheckYesClickHandler() { throw new NotImplementedException("CDRChangeApplicantsAppletBase.PrimaryCheckYesClickHandler"); }
		/// <summary>Closes the change without saving.</summary>
		protected Result CloseAndCancel() { return CloseView(false); }
		/// <summary>The title of the confirmation window that a result of ValidateApplicants opens.</summary>
		protected string GetConfirmApplicantChangeWindowTitle(long code)
		{
			switch (code)
			{
				case 2290981L: return "Confirm Primary Applicant Change";
				case 2290982L: return "Confirm Responsible Account Holder Change";
				case 2290983L: return "Confirm Primary Account Holder Change";
				default: return "Confirm Applicant Change";
			}
		}
		/// <summary>The text shown for an applicant rule's result.</summary>
		protected string GetValidationMessage(ICommonApplication application, Result result) { return result.Description; }
		/// <summary>
		/// Saves the applicant into the application's applicants (replacing the one of its key when
		/// <paramref name="edit"/>), hands it to the caller's SetParentValues and closes.
		/// </summary>
		protected Result ApplicantEditSave(bool edit)
		{
			ICommonApplication application = CompList.GetById(ApplicationComponentId) as ICommonApplication;
			ICommonApplicant applicant = CompList.GetById(ApplicantComponentId) as ICommonApplicant;
			if (application == null || applicant == null) return new Result(ResultCodesApplet.NULLComponent, ResultSeverity.Error, "No application or applicant to save");
			Result r = Result.Success;
			if (edit) r += application.ContactLinks.RemoveByKey(applicant.PrimaryKey);
			if (applicant.IsPrimary)
				foreach (ICommonApplicant other in ((IEnumerable)application.ContactLinks).Cast<ICommonApplicant>()) other.IsPrimary = false;
			applicant.CommonApplication = application;
			r += application.ContactLinks.Add(applicant);
			if (!r.IsSuccess) return r;
			if (SetParentValues != null) r += SetParentValues(applicant);
			return r + CloseModalView(true, applicant);
		}
		/// <summary>Validates the contact entries of the page; the applicant being changed must have a contact.</summary>
		protected Result ValidateContact()
		{
			Result r = ValidateChildApplets();
			if (!r.IsSuccess) return r;
			ICommonApplicant applicant = CompList.GetById(ApplicantComponentId) as ICommonApplicant;
			if (applicant == null || applicant.Contact.ContactKey <= ApplicationConstants.EmptyKey)
				return new Result(ResultCodesApplet.NULLComponent, ResultSeverity.Error, "A contact is required");
			return Result.Success;
		}

		/// <summary>Checks the applicant change against the application's applicants (CDRUtils.ValidateApplicants).</summary>
		protected Result ValidateApplicant(ICommonApplication application, ICommonApplicant applicant)
		{
			return CDRUtils.ValidateApplicants(application, application.CommonApplicationType, applicant, ApplicantChangeAction);
		}

		/// <summary>Deletes the applicants whose rows the user deleted in the grid <paramref name="gridId"/>.</summary>
		protected Result DeleteApplicants(IComponentCollection applicants, string gridId)
		{
			GridState grid = GetControlValue(gridId) as GridState;
			if (grid == null) return Result.NoDataFound;
			Result r = Result.Success;
			foreach (object key in grid.DeletedKeys)
				foreach (ICommonApplicant applicant in ((IEnumerable)applicants).Cast<ICommonApplicant>().Where(a => Equals(Convert.ToString(a.PrimaryKey), Convert.ToString(key))).ToList())
				{
					r += applicant.Delete();
					r += applicants.Remove(applicant);
				}
			grid.AcceptEdits();
			return r;
		}

		/// <summary>
		/// Whether adding or replacing the applicant on the applications <paramref name="applicationKeys"/> needs a
		/// supervisor's approval (code 2290971): only a responsible account holder of CDR Billing moves billing
		/// accounts; otherwise NoDataFound.
		/// </summary>
		protected Result IsApprovalNeeded<T>(ICommonApplicant applicant, ArrayList applicationKeys, CDRApplicantChangeAction action)
		{
			if (!HasCDRBillingLicense || !applicant.IsRespAccountHolder) return Result.NoDataFound;
			throw new NotImplementedException("CDRChangeApplicantsAppletBase.IsApprovalNeeded (CDR Billing)");
		}

		/// <summary>
		/// Removes the applicant's contact from each application of <paramref name="applicationKeys"/>; an application
		/// that does not have the contact, or has it as its primary applicant, goes to <paramref name="failedApplications"/>.
		/// </summary>
		protected Result RemoveApplicants<T>(ICommonApplicant applicant, ArrayList applicationKeys, IComponentCollection failedApplications) where T : class
		{
			Result r = Result.Success;
			foreach (object key in applicationKeys)
			{
				ICommonApplication application = NewComponent<T>() as ICommonApplication;
				application.PrimaryKey = key;
				Result step = application.LoadByKey();
				ICommonApplicant link = step.IsNoDataFound ? null : ((IEnumerable)application.ContactLinks).Cast<ICommonApplicant>().FirstOrDefault(a => a.Contact.ContactKey == applicant.Contact.ContactKey);
				if (link == null || link.IsPrimary)
				{
					r += failedApplications.Add(application);
					continue;
				}
				step = application.BeginTransaction("RemoveApplicant");
				step += link.Delete();
				step += step.IsSuccess ? application.CommitTransaction("RemoveApplicant") : application.RollBackTransaction("RemoveApplicant");
				if (!step.IsSuccess) r += failedApplications.Add(application);
			}
			return r;
		}

		/// <summary>
		/// Saves the applicant being changed into the application's applicants: a new one (key 1) is added, an
		/// existing one takes the changed values; a primary applicant makes the others non-primary.
		/// </summary>
		protected Result AddOrUpdateContactLinkInformation()
		{
			ICommonApplication application = CompList.GetById(ApplicationComponentId) as ICommonApplication;
			ICommonApplicant applicant = CompList.GetById(ApplicantComponentId) as ICommonApplicant;
			if (application == null || applicant == null) return new Result(ResultCodesApplet.NULLComponent, ResultSeverity.Error, "No application or applicant to save");
			Result r = Result.Success;
			ICommonApplicant link = Component.IsEmptyKey(applicant.PrimaryKey) ? null
				: ((IEnumerable)application.ContactLinks).Cast<ICommonApplicant>().FirstOrDefault(a => Equals(Convert.ToString(a.PrimaryKey), Convert.ToString(applicant.PrimaryKey)));
			if (link == null)
			{
				link = applicant;
				r += application.ContactLinks.Add(applicant);
			}
			else if (link != applicant) r += link.CopyFrom(applicant);
			link.CommonApplication = application;
			if (link.IsPrimary)
				foreach (ICommonApplicant other in ((IEnumerable)application.ContactLinks).Cast<ICommonApplicant>().Where(a => a != link)) other.IsPrimary = false;
			return r.IsSuccess ? r + application.ContactLinks.Update() : r;
		}
		protected Result ChangeAccountAndUpdate(ICommonApplication application, ICommonApplicant applicant) { throw new NotImplementedException("CDRChangeApplicantsAppletBase.ChangeAccountAndUpdate"); }
	}

	/// <summary>Base of an applet that changes an application's sites.</summary>
	public class CDRChangeSiteAppletBase : ApplicationAppletBase
	{
		protected virtual void ChangeAccount() { throw new NotImplementedException("CDRChangeSiteAppletBase.ChangeAccount"); }
		/// <summary>Whether the site change changes the application's billing account.</summary>
		protected Result HasAccountChanged(ICommonApplication application, short accountTypeConfiguration) { throw new NotImplementedException("CDRChangeSiteAppletBase.HasAccountChanged"); }
	}

	/// <summary>Base of an applet that creates a group of applications from one.</summary>
	public class BaseApplicationGroupAddApplet : ApplicationAppletBase
	{
		public virtual Result OnCreateApplicationGroup() { throw new NotImplementedException("BaseApplicationGroupAddApplet.OnCreateApplicationGroup"); }
		protected virtual Result CheckContinue() { throw new NotImplementedException("BaseApplicationGroupAddApplet.CheckContinue"); }
		protected Result NeedPrimaryApplicant(ICommonApplication source, ICommonApplicationType applicationType) { throw new NotImplementedException("BaseApplicationGroupAddApplet.NeedPrimaryApplicant"); }
		protected string GetEditApplicantWindowTitle() { throw new NotImplementedException("BaseApplicationGroupAddApplet.GetEditApplicantWindowTitle"); }
		/// <summary>Gives the new application the agency's own data (agency child components) of the source when <paramref name="copy"/>.</summary>
		protected Result CreateAgencyApplicationData(ICommonApplication target, ICommonApplication source, bool copy)
		{
			Component from = source as Component, to = target as Component;
			if (copy && from != null && to != null)
				foreach (DictionaryEntry e in from.Children) to.Children.Add((IComponent)e.Value);
			return Result.Success;
		}
		protected Result CopyStartDetails<T>(IComponentCollection target, IComponentCollection source, bool copy) { return new CopyEnhancedCompDetails(this).CopyStartDetails<T>(target, source, copy); }
		/// <summary>
		/// Copies the agency data (agency child components) of each detail of <paramref name="source"/> to the detail of
		/// <paramref name="target"/> copied from it (CopyStartDetails copies them in the source's order), and saves them.
		/// </summary>
		protected Result CopyDetails(IComponentCollection target, IComponentCollection source)
		{
			Component[] from = ((IEnumerable)source).Cast<Component>().ToArray(), to = ((IEnumerable)target).Cast<Component>().ToArray();
			for (int i = 0; i < Math.Min(from.Length, to.Length); i++)
				foreach (DictionaryEntry e in from[i].Children)
					if (!((System.Collections.Generic.IEnumerable<IComponent>)to[i].Children).Contains((IComponent)e.Value)) to[i].Children.Add((IComponent)e.Value);
			return ((IComponent)target).Update();
		}
		/// <summary>Shows the user the errors of <paramref name="result"/>.</summary>
		protected Result HandleUserErrors(Result result)
		{
			if (!result.IsSuccess) OpenErrorBox(result);
			return result;
		}
	}

	/// <summary>Copies an application's agency-defined detail components (enhanced components) to another application.</summary>
	public class CopyEnhancedCompDetails
	{
		readonly ChildVisualApplet applet;

		public CopyEnhancedCompDetails(ChildVisualApplet applet) { this.applet = applet; }

		/// <summary>
		/// Copies the details of <paramref name="source"/> to <paramref name="target"/>, with their values only when <paramref name="copy"/>
		/// (else a detail of the same type without them); <typeparamref name="T"/> is the detail-type collection.
		/// </summary>
		public Result CopyStartDetails<T>(IComponentCollection target, IComponentCollection source, bool copy)
		{
			Result r = Result.Success;
			foreach (Component detail in ((IEnumerable)source).Cast<Component>())
			{
				Component copied = (Component)Activator.CreateInstance(detail.GetType());
				r += copied.CopyFields(detail, false, false);
				if (copy) foreach (DictionaryEntry e in detail.Children) copied.Children.Add((IComponent)e.Value);
				else copied.ResetValues();
				r += target.Add(copied);
			}
			return r;
		}
	}
}
