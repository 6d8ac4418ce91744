// Stand-in of the Welririx platform (Welririx.Core.Business, Welririx.Core): business components.
// The factory creates a component from the class of its full name by reflection; an applet keeps
// the components it works on in its ComponentList under ids.
using System;
using System.Collections;
using System.Globalization;

namespace Welririx.Core.Business
{
	/// <summary>A business component.</summary>
	public interface IComponent
	{
	}

	/// <summary>The components an applet works on, by id.</summary>
	public class ComponentList
	{
		readonly Hashtable items = new Hashtable();
		readonly object user;

		public ComponentList(object user) { this.user = user; }

		public Result Add(IComponent component, string id) { items[id] = component; return Result.Success; }
		/// <summary>Creates the component of that class and keeps it under <paramref name="id"/>.</summary>
		public Result Add(string moniker, string id) { items[id] = ServerApplication.NewComponent(moniker, null, user); return Result.Success; }
		public IComponent GetByID(string id) { return (IComponent)items[id]; }
		public IComponent GetById(string id) { return GetByID(id); }
		public Result RemoveByID(string id) { items.Remove(id); return Result.Success; }
		public void Clear() { items.Clear(); }
	}
}

namespace Welririx.Core
{
	using Welririx.Core.Business;

	public static class ServerApplication
	{
		/// <summary>Creates the component of that full class name.</summary>
		public static IComponent NewComponent(string moniker, object container, object user)
		{
			Type t = Welririx.UI.Web.Shell.FindType(moniker);
			if (t == null) throw new NotImplementedException("Component " + moniker + " is not in this build");
			return (IComponent)Activator.CreateInstance(t);
		}

		public static IComponent NewComponent(string moniker) { return NewComponent(moniker, null, null); }

		/// <summary>Creates the component of an interface type: the class of the same name without the "I".</summary>
		public static T NewComponent<T>(object user) where T : class
		{
			Type i = typeof(T);
			string moniker = i.Namespace + "." + (i.IsInterface && i.Name.StartsWith("I") ? i.Name.Substring(1) : i.Name);
			return NewComponent(moniker, null, user) as T;
		}

		public static DateTime GetDateNow() { return DateTime.Now; }
		public static DateTime GetDateToday() { return DateTime.Today; }
	}
}
