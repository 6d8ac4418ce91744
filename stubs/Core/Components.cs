// Stand-in of the Welririx platform (Welririx.Core.Business, Welririx.Core): business components.
// The factory creates a component from the class of its full name by reflection; an applet keeps
// the components it works on in its ComponentList under ids.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Welririx.Core.Business
{
	/// <summary>A component that can be loaded and cleared.</summary>
	public interface IReadOnlyComponent
	{
		bool IsLoaded { get; }
		Result Load();
		Result Clear();
	}

	/// <summary>A business component.</summary>
	public interface IComponent : IReadOnlyComponent
	{
		object PrimaryKey { get; set; }
		/// <summary>Whether the component's child collections load when first read.</summary>
		bool AutoLoad { get; set; }
		/// <summary>Whether Update also saves the component's child collections.</summary>
		bool ProcessCollectionsRecursively { get; set; }
		Result LoadByKey();
		Result LoadByID();
		Result Update();
		/// <summary>Runs the data miners configured for an event of the component.</summary>
		Result ProcessesDataMiners(string eventName, string category);
		Result BeginTransaction(string name);
		Result CommitTransaction(string name);
		Result RollBackTransaction(string name);
	}

	/// <summary>A component that is a collection of components.</summary>
	public interface IComponentCollection
	{
		Result Add(IComponent component);
		Result Remove(IComponent component);
	}

	/// <summary>A code-table component: a code with a description.</summary>
	public interface IComponentCode : IComponent
	{
		string Code { get; set; }
	}

	/// <summary>An agency's extension of a component: a child component added by the agency's setup.</summary>
	public interface IEnhancedComponent : IComponent
	{
		string MonikerName { get; }
		string ParentProperty { get; set; }
		string ChildProperty { get; set; }
		Result CopyFrom(IEnhancedComponent source);
	}

	/// <summary>How a component's batch update treats it.</summary>
	[Flags]
	public enum ComponentBatchFlags
	{
		None = 0,
		UpdateEvenIfClean = 1
	}

	/// <summary>The platform's name of a component class whose class name differs from it.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class MonikerAttribute : Attribute
	{
		public MonikerAttribute(string name) { Name = name; }
		public string Name { get; private set; }
	}

	/// <summary>The components an applet works on, by id. Enumerated directly it gives DictionaryEntry items (id, component).</summary>
	public class ComponentList : IEnumerable<IComponent>
	{
		readonly Hashtable items = new Hashtable();
		readonly object user;
		int children;

		public ComponentList(object user) { this.user = user; }

		public int Count { get { return items.Count; } }

		public Result Add(IComponent component, string id) { items[id] = component; return Result.Success; }
		public Result Add(string id, IComponent component) { return Add(component, id); }
		/// <summary>Creates the component of that class and keeps it under <paramref name="id"/>.</summary>
		public Result Add(string moniker, string id) { items[id] = ServerApplication.NewComponent(moniker, null, user); return Result.Success; }
		/// <summary>Keeps the id <paramref name="id"/> for a component to come.</summary>
		public Result Add(string id) { throw new NotImplementedException("ComponentList.Add(id)"); }
		/// <summary>Keeps a component under an id of its own.</summary>
		public Result Add(IComponent component) { return Add(component, "child" + (++children).ToString(CultureInfo.InvariantCulture)); }
		public IComponent GetByID(string id) { return (IComponent)items[id]; }
		public IComponent GetById(string id) { return GetByID(id); }
		public T GetById<T>(string id) { return (T)items[id]; }
		public Result RemoveByID(string id) { items.Remove(id); return Result.Success; }
		public Result Remove(IComponent component)
		{
			foreach (DictionaryEntry e in items)
				if (e.Value == component) { items.Remove(e.Key); break; }
			return Result.Success;
		}
		public void Clear() { items.Clear(); }

		public IDictionaryEnumerator GetEnumerator() { return items.GetEnumerator(); }
		IEnumerator<IComponent> IEnumerable<IComponent>.GetEnumerator() { foreach (IComponent c in items.Values) yield return c; }
		IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
	}

	/// <summary>An agency's page extension: a page the agency adds for a component, with the components it shows.</summary>
	public class AgencyPageExtension
	{
		/// <summary>The agency's class the page shows (its extension component's moniker).</summary>
		public string ClassName { get; set; }
		public IComponent ParentComponent { get; set; }
		public IComponent ChildComponent { get; set; }
	}

	public class AgencyPageExtensionColl : CollectionBase
	{
		public AgencyPageExtension this[int index] { get { return (AgencyPageExtension)List[index]; } }
		public int Add(AgencyPageExtension extension) { return List.Add(extension); }
	}

	/// <summary>
	/// An agency's extension of a component (an enhanced component, one of its parent's Children): the agency's
	/// fields, the columns of the data file's table named by its moniker, whose key column holds the parent's key.
	/// </summary>
	public class AgencyExtension : Component, IEnhancedComponent
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		object parentKey;

		public string MonikerName { get; set; }
		public string ParentProperty { get; set; }
		public string ChildProperty { get; set; }
		protected override string TableName { get { return MonikerName; } }
		public override object PrimaryKey { get { return parentKey; } set { parentKey = value; } }
		public override bool IsLoaded { get { return Row != null; } }

		/// <summary>The agency's fields: the table's columns but its key.</summary>
		public IEnumerable<string> FieldNames
		{
			get { foreach (System.Data.DataColumn c in Table.Columns) if (c.ColumnName != Welririx.Core.Data.DataStore.KeyColumn(Table)) yield return c.ColumnName; }
		}

		public bool HasField(string name) { return HasTable && Table.Columns.Contains(name) && name != Welririx.Core.Data.DataStore.KeyColumn(Table); }

		/// <summary>A field's value (null when it has none); a value set is taken as the column's type.</summary>
		public object this[string field]
		{
			get { object v; return values.TryGetValue(field, out v) ? v : null; }
			set { values[field] = value is string && ((string)value).Trim().Length == 0 ? null : ConvertTo(value, Table.Columns[field].DataType); }
		}

		System.Data.DataRow Row
		{
			get { return HasTable ? Welririx.Core.Data.DataStore.Current.Select(TableName, null).FirstOrDefault(r => Convert.ToString(r[0], CultureInfo.InvariantCulture) == Convert.ToString(parentKey, CultureInfo.InvariantCulture)) : null; }
		}

		/// <summary>Reads the fields of the parent's row (none: all empty).</summary>
		public override Result LoadByKey()
		{
			values.Clear();
			System.Data.DataRow row = Row;
			if (row == null) return Result.NoDataFound;
			foreach (string f in FieldNames) values[f] = row[f] == DBNull.Value ? null : row[f];
			return Result.Success;
		}

		/// <summary>The fields whose value differs from the stored one: name, stored value, value.</summary>
		public IEnumerable<object[]> Changes()
		{
			System.Data.DataRow row = Row;
			foreach (string f in FieldNames)
			{
				object before = row == null || row[f] == DBNull.Value ? null : row[f];
				if (!Equals(before, this[f])) yield return new[] { f, before, this[f] };
			}
		}

		/// <summary>Writes the fields to the parent's row (added when it has none).</summary>
		public override Result Update()
		{
			System.Data.DataRow row = Row;
			if (row == null)
			{
				row = Table.NewRow();
				row[0] = parentKey;
				Table.Rows.Add(row);
			}
			foreach (string f in FieldNames) row[f] = this[f] ?? DBNull.Value;
			return Result.Success;
		}

		public Result CopyFrom(IEnhancedComponent source) { throw new NotImplementedException("AgencyExtension.CopyFrom"); }
	}

	/// <summary>The pages of an applet and the components they show, for the platform's page services.</summary>
	public class BusObjPageCollection : CollectionBase
	{
		public int Add(BusObjPageItem item) { return List.Add(item); }
	}

	public class BusObjPageItem
	{
		public string Page { get; private set; }
		public string Moniker { get; private set; }
		public string ComponentId { get; private set; }
		public BusObjPageItem(string page, string moniker, string componentId) { Page = page; Moniker = moniker; ComponentId = componentId; }
	}
}

namespace Welririx.Core
{
	using Welririx.Core.Business;

	public static class ServerApplication
	{
		/// <summary>The module's local strings.</summary>
		public static LocalStrings Strings { get; } = new LocalStrings();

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

		public static T NewComponent<T>() where T : class { return NewComponent<T>(Welririx.UI.Web.Shell.CurrentUser); }

		public static DateTime GetDateNow() { return DateTime.Now; }
		public static DateTime GetDateToday() { return DateTime.Today; }

		/// <summary>The agency's page extensions for the named classes: one for each class set up (a table of the data file holds its fields).</summary>
		public static Result GetPageExtensionCollection(ArrayList classNames, out AgencyPageExtensionColl extensions)
		{
			extensions = new AgencyPageExtensionColl();
			foreach (object name in classNames)
				if (Welririx.Core.Data.DataStore.Current.Data.Tables.Contains(Convert.ToString(name)))
					extensions.Add(new AgencyPageExtension { ClassName = Convert.ToString(name) });
			return Result.Success;
		}

		/// <summary>Runs the agency's handlers of an event; none are set up here, which the platform reports as information.</summary>
		public static Result InvokeAllAgencyEvents(string moniker, string eventName, User user, ref object returned, params object[] args)
		{
			return new Result(0, ResultSeverity.Information, "No agency event is set up for " + moniker + " " + eventName);
		}

		/// <summary>Runs one handler formula; none are set up here, which the platform reports as information.</summary>
		public static Result InvokeSpecificEvent(object handlerKey, IUserInfo user, ref object returned, params object[] args)
		{
			return new Result(0, ResultSeverity.Information, "No handler is set up for " + handlerKey);
		}

		public static void LogEntry(ResultSeverity severity, string message)
		{
			System.Diagnostics.Trace.WriteLine(severity + ": " + message);
		}
	}
}
