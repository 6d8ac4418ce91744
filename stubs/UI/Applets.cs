// Stand-in of the Welririx platform (Welririx.UI.Web): the kinds of applet besides the plain child
// applet — one contained in another applet's page, an information viewer with previous/next
// navigation, and a browser detail panel.
using System;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	/// <summary>An applet shown inside a user-control container of another applet's page.</summary>
	public class ContainedVisualApplet : ChildVisualApplet
	{
		public virtual Result InitViewEx(object vals, UserControlContainer container) { throw new NotImplementedException("ContainedVisualApplet.InitViewEx"); }
		protected virtual Result LoadPrimaryComponent() { throw new NotImplementedException("ContainedVisualApplet.LoadPrimaryComponent"); }
	}

	/// <summary>An applet that views one record of a list and steps to the previous or next one.</summary>
	public class InfoViewerApplet : ChildVisualApplet
	{
		public virtual Result InitInfoViewer(object vals, string id) { throw new NotImplementedException("InfoViewerApplet.InitInfoViewer"); }
		public virtual Result InfoNextButtonClicked(object val, bool windowClosed) { throw new NotImplementedException("InfoViewerApplet.InfoNextButtonClicked"); }
		public virtual Result InfoPreviousButtonClicked(object val, bool windowClosed) { throw new NotImplementedException("InfoViewerApplet.InfoPreviousButtonClicked"); }
		protected virtual Result DeleteGridRows(GridState state) { throw new NotImplementedException("InfoViewerApplet.DeleteGridRows"); }
	}

	/// <summary>A detail panel shown in a browser (map or list) beside the record.</summary>
	public class BrowserDetailApplet : ChildVisualApplet
	{
	}
}
