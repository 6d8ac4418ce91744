// Stand-in of the Welririx platform (Welririx.UI.Web): the kinds of applet besides the plain child
// applet — one contained in another applet's page, an information viewer with previous/next
// navigation, and a browser detail panel.
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	/// <summary>An applet shown inside a user-control container of another applet's page.</summary>
	public class ContainedVisualApplet : ChildVisualApplet
	{
		/// <summary>Shows the applet's user control in the container.</summary>
		public virtual Result InitViewEx(object vals, UserControlContainer container)
		{
			Container = container;
			return ShowInContainer(PageUrl);
		}
		protected virtual Result LoadPrimaryComponent() { throw new NotImplementedException("ContainedVisualApplet.LoadPrimaryComponent"); }
		/// <summary>Whether a task setting differs from the value the user chose.</summary>
		protected bool IsValueChanged(object setting, object value) { return !string.Equals(Convert.ToString(setting), Convert.ToString(value)); }
		/// <summary>Shows the contained view's data error state.</summary>
		protected void UpdateDisplayForDataError() { IsClean = false; }
	}

	/// <summary>An applet that views one record of a list and steps to the previous or next one.</summary>
	public class InfoViewerApplet : ChildVisualApplet
	{
		/// <summary>Starts viewing: the key (or list of keys) of the records to step through, and the ID of the component in CompList that shows them.</summary>
		public virtual Result InitInfoViewer(object vals, string id)
		{
			SaveStateValue("InfoViewerKeys", vals);
			SaveStateValue("InfoViewerComponent", id);
			return Result.Success;
		}
		public virtual Result InfoNextButtonClicked(object val, bool windowClosed) { throw new NotImplementedException("InfoViewerApplet.InfoNextButtonClicked"); }
		public virtual Result InfoPreviousButtonClicked(object val, bool windowClosed) { throw new NotImplementedException("InfoViewerApplet.InfoPreviousButtonClicked"); }
		protected virtual Result DeleteGridRows(GridState state) { throw new NotImplementedException("InfoViewerApplet.DeleteGridRows"); }
		/// <summary>Whether the viewer shows its own page (rather than a panel of another page).</summary>
		public bool InViewPage { get { throw new NotImplementedException("InfoViewerApplet.InViewPage"); } }
		/// <summary>The save the viewer's Save button does when the applet sets none of its own.</summary>
		protected Result DefaultSaveRule() { throw new NotImplementedException("InfoViewerApplet.DefaultSaveRule"); }
		protected Result RemoveExtensionChild(AgencyPageExtension extension) { throw new NotImplementedException("InfoViewerApplet.RemoveExtensionChild"); }
	}

	/// <summary>A detail panel shown in a browser (map or list) beside the record.</summary>
	public class BrowserDetailApplet : ChildVisualApplet
	{
		/// <summary>The key of the record the panel shows.</summary>
		public object PrimaryKey { get; set; }

		/// <summary>The browser starts the panel by InitViewEx(key, container id, ...).</summary>
		internal override string EntryMethod { get { return "InitViewEx"; } }

	}
}
