// Stand-in of the Welririx platform (Welririx.UI.Web): what an applet sees of its request — its
// instance id, the control that raised the event, the posted control values, the session — and the
// page commands (focus, message boxes, tabs, ...) it sends back to the browser.
using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.Core;

namespace Welririx.UI.Web
{
	public class VisualContext
	{
		public string InstanceId { get; internal set; }
		public string Moniker { get; internal set; }
		/// <summary>The control that raised the current event.</summary>
		public string SourceID { get; set; }
		/// <summary>The posted values of the open page's controls, by (decorated) control name.</summary>
		public Hashtable ControlValues { get; private set; }
		public Hashtable Session { get { return Shell.Session; } }
		public object Data { get; set; }
		public PageContext Page { get; internal set; }

		public VisualContext() { ControlValues = new Hashtable(); }
	}

	/// <summary>The applet's page as the browser shows it: its url and the commands sent to it.</summary>
	public class PageContext
	{
		public string ViewPage { get; internal set; }
		public Welririx.UI.Web.Controls.CommandCollection Commands { get; private set; }

		public PageContext() { ViewPage = ""; Commands = new Welririx.UI.Web.Controls.CommandCollection(); }

		public Result AddCommand(Welririx.UI.Web.Controls.Command command)
		{
			Commands.Items.Add(command);
			Shell.Messages.Add(command.ToString());
			return Result.Success;
		}
	}

	/// <summary>Who opened an applet, and the method of the opener to call back when it closes.</summary>
	public class ParentDelegate
	{
		public string Moniker { get; internal set; }
		public string AppletID { get; internal set; }
		public ChildVisualApplet Applet { get; internal set; }
		public Welririx.UI.Web.Events.EventDelegate Callback { get; internal set; }
	}
}

namespace Welririx.UI.Web.Events
{
	/// <summary>A callback an applet hands a child; the child's closing values are its arguments.</summary>
	public delegate Result EventDelegate(params object[] values);
}
