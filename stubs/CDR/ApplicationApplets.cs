// Stand-in of Welririx CDR (the maker's common CDR product): the base applets that CDR modules
// derive their start, viewer, change and group-add applets from.
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR
{
	/// <summary>Base of an applet that starts a new application.</summary>
	public class CDRStartApplicationAppletBase : ChildVisualApplet
	{
		protected virtual Result HasResponsibleAccountHolderChanged(ref bool changed) { throw new NotImplementedException("CDRStartApplicationAppletBase.HasResponsibleAccountHolderChanged"); }
	}

	/// <summary>Base of an application viewer.</summary>
	public class ApplicationViewerBaseApplet : InfoViewerApplet
	{
		protected virtual Result SetHeaderAreaText() { throw new NotImplementedException("ApplicationViewerBaseApplet.SetHeaderAreaText"); }
		protected virtual Result SetAccessOnFeesArea() { throw new NotImplementedException("ApplicationViewerBaseApplet.SetAccessOnFeesArea"); }
		protected virtual Result SetAccessFromApType(TabPane tabs) { throw new NotImplementedException("ApplicationViewerBaseApplet.SetAccessFromApType"); }
		public virtual Result OnApplicationReload(params object[] values) { throw new NotImplementedException("ApplicationViewerBaseApplet.OnApplicationReload"); }
		protected virtual IApplication GetCDRApplicationObject() { throw new NotImplementedException("ApplicationViewerBaseApplet.GetCDRApplicationObject"); }
	}

	/// <summary>Base of an applet that changes an application's applicants.</summary>
	public class CDRChangeApplicantsAppletBase : ChildVisualApplet
	{
		protected virtual Result CheckContinue() { throw new NotImplementedException("CDRChangeApplicantsAppletBase.CheckContinue"); }
		public virtual Result ChangeAccount() { throw new NotImplementedException("CDRChangeApplicantsAppletBase.ChangeAccount"); }
		public virtual Result OnCheckApplicantOk() { throw new NotImplementedException("CDRChangeApplicantsAppletBase.OnCheckApplicantOk"); }
		public virtual Result OnCheckApplicantCancel() { throw new NotImplementedException("CDRChangeApplicantsAppletBase.OnCheckApplicantCancel"); }
		protected virtual Result CheckOtherPrimaryAccountHolders(ICommonApplication application, ICommonApplicant applicant) { throw new NotImplementedException("CDRChangeApplicantsAppletBase.CheckOtherPrimaryAccountHolders"); }
		protected virtual Result CheckBeforeAddOrUpdate() { throw new NotImplementedException("CDRChangeApplicantsAppletBase.CheckBeforeAddOrUpdate"); }
	}

	/// <summary>Base of an applet that changes an application's sites.</summary>
	public class CDRChangeSiteAppletBase : ChildVisualApplet
	{
		protected virtual void ChangeAccount() { throw new NotImplementedException("CDRChangeSiteAppletBase.ChangeAccount"); }
	}

	/// <summary>Base of an applet that creates a group of applications from one.</summary>
	public class BaseApplicationGroupAddApplet : ChildVisualApplet
	{
		public virtual Result OnCreateApplicationGroup() { throw new NotImplementedException("BaseApplicationGroupAddApplet.OnCreateApplicationGroup"); }
		protected virtual Result CheckContinue() { throw new NotImplementedException("BaseApplicationGroupAddApplet.CheckContinue"); }
	}
}
