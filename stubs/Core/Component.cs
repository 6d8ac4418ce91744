// Stand-in of the Welririx platform (Welririx.Core.Business): the base of the business components.
// A component's fields are its public properties. A property of a plain type (text, number, date,
// flag, enumeration) is the column of the same name of the component's table (the table named after
// the class); a property that holds another component is the column that holds that component's key
// (named after the property, the property plus "Key", or the other table's key column); a property
// that holds a collection holds the rows of another table that point back to this component.
// Load, save and delete work on the data store's rows; referenced components load with their parent
// (a few levels deep) and collections load when first read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
	public abstract class Component : IComponent
	{
		const int MaxDepth = 3;
		enum Kind { Value, Reference, Collection }

		sealed class Field
		{
			public PropertyInfo Property;
			public Kind Kind;
			/// <summary>The property's name (for an explicit interface implementation, its name in the interface).</summary>
			public string Name;
		}

		static readonly Dictionary<Type, List<Field>> fieldsOf = new Dictionary<Type, List<Field>>();
		static readonly Dictionary<Type, Component> prototypes = new Dictionary<Type, Component>();
		[ThreadStatic] static List<Type> constructing;
		static int transactions;

		bool loaded;

		/// <summary>The agency's child components (enhanced components), as DictionaryEntry items.</summary>
		public ComponentList Children { get; private set; }
		/// <summary>Whether the component's row is in the store (loaded or saved).</summary>
		public bool IsStored { get; internal set; }

		protected Component()
		{
			Children = new ComponentList(null);
			AutoLoad = true;
			CreateParts();
		}

		#region Mapping
		/// <summary>The store table of the component.</summary>
		protected virtual string TableName { get { return GetType().Name; } }
		/// <summary>The property that LoadByID matches (the component's code); by default the key.</summary>
		protected virtual string IDProperty { get { return KeyProperty; } }
		/// <summary>The property that holds the key: the one named like the table's key column (without a table, the first "...Key" number).</summary>
		protected virtual string KeyProperty
		{
			get
			{
				if (HasTable) return DataStore.KeyColumn(Table);
				Field f = FieldsOf(Kind.Value).FirstOrDefault(x => x.Name.EndsWith("Key", StringComparison.Ordinal) && x.Property.PropertyType == typeof(int));
				return f == null ? null : f.Name;
			}
		}

		internal string StoreTableName { get { return TableName; } }
		public bool HasTable { get { return DataStore.Current != null && DataStore.Current.Data.Tables.Contains(TableName); } }
		protected DataTable Table { get { return DataStore.Current.Table(TableName); } }

		static List<Field> Fields(Type type)
		{
			List<Field> list;
			lock (fieldsOf)
			{
				if (fieldsOf.TryGetValue(type, out list)) return list;
				list = new List<Field>();
				foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
				{
					bool explicitImpl = p.Name.Contains(".");
					if (!explicitImpl && (p.GetGetMethod() == null)) continue;
					string name = explicitImpl ? p.Name.Substring(p.Name.LastIndexOf('.') + 1) : p.Name;
					Type d = p.DeclaringType;
					if (d == typeof(Component) || d == typeof(ComponentCollectionBase) || (d.IsGenericType && d.GetGenericTypeDefinition() == typeof(ComponentCollection<>))) continue;
					if (!p.CanRead || p.GetIndexParameters().Length > 0) continue;
					Type t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
					if (typeof(IComponentCollection).IsAssignableFrom(t)) list.Add(new Field { Property = p, Kind = Kind.Collection, Name = name });
					else if (typeof(IComponent).IsAssignableFrom(t)) list.Add(new Field { Property = p, Kind = Kind.Reference, Name = name });
					else if (t == typeof(string) || t.IsPrimitive || t.IsEnum || t == typeof(decimal) || t == typeof(DateTime)) list.Add(new Field { Property = p, Kind = Kind.Value, Name = name });
				}
				fieldsOf[type] = list;
			}
			return list;
		}

		IEnumerable<Field> FieldsOf(Kind kind) { return Fields(GetType()).Where(f => f.Kind == kind); }

		/// <summary>The mapped property of that name (an explicit interface implementation by its interface name).</summary>
		static PropertyInfo Property(Type type, string name)
		{
			Field f = Fields(type).FirstOrDefault(x => x.Name == name);
			return f != null ? f.Property : type.GetProperty(name);
		}

		static void SetProperty(object target, PropertyInfo p, object value)
		{
			MethodInfo set = p.GetSetMethod(true);
			if (set != null) set.Invoke(target, new[] { value });
		}

		/// <summary>The class of a component-typed property: the class itself, or for an interface the class of its name without the "I".</summary>
		static Type ConcreteType(Type t)
		{
			if (!t.IsInterface) return t.IsAbstract ? null : t;
			string name = t.Namespace + "." + (t.Name.StartsWith("I") ? t.Name.Substring(1) : t.Name);
			Type c = Welririx.UI.Web.Shell.FindType(name);
			return c != null && t.IsAssignableFrom(c) ? c : null;
		}

		/// <summary>Fills the empty text fields with "" and creates the referenced components and collections.</summary>
		void CreateParts()
		{
			if (constructing == null) constructing = new List<Type>();
			constructing.Add(GetType());
			try
			{
				foreach (Field f in Fields(GetType()))
				{
					if (f.Property.GetSetMethod(true) == null || (f.Kind == Kind.Value && f.Property.PropertyType != typeof(string))) continue;
					object current = f.Property.GetValue(this);
					ComponentCollectionBase own = current as ComponentCollectionBase;
					if (own != null && own.Owner == null) own.Owner = this;
					if (current != null) continue;
					if (f.Kind == Kind.Value)
					{
						SetProperty(this, f.Property, "");
						continue;
					}
					Type c = ConcreteType(f.Property.PropertyType);
					if (c == null || (f.Kind == Kind.Reference && constructing.Contains(c))) continue;
					object part = Activator.CreateInstance(c);
					ComponentCollectionBase coll = part as ComponentCollectionBase;
					if (coll != null) coll.Owner = this;
					SetProperty(this, f.Property, part);
				}
			}
			finally { constructing.RemoveAt(constructing.Count - 1); }
		}

		/// <summary>A new empty component of the type of <paramref name="like"/>.</summary>
		static IComponent NewPart(object like, Type declared)
		{
			Type c = like != null ? like.GetType() : ConcreteType(declared);
			return c == null ? null : (IComponent)Activator.CreateInstance(c);
		}

		/// <summary>The column of <paramref name="table"/> that holds the key of the component in property <paramref name="p"/>.</summary>
		static string ReferenceColumn(DataTable table, string name, object child)
		{
			if (table.Columns.Contains(name)) return name;
			if (table.Columns.Contains(name + "Key")) return name + "Key";
			Component c = child as Component;
			if (c != null && c.HasTable)
			{
				string key = DataStore.KeyColumn(c.Table);
				if (table.Columns.Contains(key)) return key;
			}
			return null;
		}

		/// <summary>Converts a stored or posted value to <paramref name="type"/>.</summary>
		public static object ConvertTo(object value, Type type)
		{
			if (value == null || value == DBNull.Value) return null;
			Type u = Nullable.GetUnderlyingType(type) ?? type;
			if (u.IsInstanceOfType(value)) return value;
			if (u.IsEnum)
				return value is string ? Enum.Parse(u, (string)value, true) : Enum.ToObject(u, Convert.ToInt64(value, CultureInfo.InvariantCulture));
			if (value is Enum) value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), CultureInfo.InvariantCulture);
			if (u == typeof(string)) return Convert.ToString(value, CultureInfo.InvariantCulture);
			if (value is string && ((string)value).Trim().Length == 0) return null;
			if (u == typeof(bool) && value is string)
			{
				object b;
				return Welririx.UI.Web.Shell.TryConvert(value, typeof(bool), out b) ? b : null;
			}
			return Convert.ChangeType(value, u, CultureInfo.InvariantCulture);
		}

		static object ToColumn(object value, DataColumn column)
		{
			if (value == null || (value is string && ((string)value).Length == 0) || (value is DateTime && (DateTime)value == NullDefault.DateTimeDefault))
				return DBNull.Value;
			if (value is Enum && column.DataType == typeof(string)) return value.ToString();
			return ConvertTo(value, column.DataType);
		}

		static bool SameKey(object a, object b)
		{
			if (a == null || b == null || a == DBNull.Value || b == DBNull.Value) return false;
			if (a is Enum) a = Convert.ToInt64(a, CultureInfo.InvariantCulture);
			if (b is Enum) b = Convert.ToInt64(b, CultureInfo.InvariantCulture);
			return string.Equals(Convert.ToString(a, CultureInfo.InvariantCulture).Trim(), Convert.ToString(b, CultureInfo.InvariantCulture).Trim(), StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Whether a key holds no record: null, empty, or the platform's empty key 1 (and 0).</summary>
		public static bool IsEmptyKey(object key)
		{
			if (key == null || key == DBNull.Value) return true;
			if (key is string) return ((string)key).Trim().Length == 0;
			try { return Convert.ToInt64(key, CultureInfo.InvariantCulture) <= ApplicationConstantsEmptyKey; }
			catch (InvalidCastException) { return false; }
			catch (FormatException) { return false; }
		}

		const long ApplicationConstantsEmptyKey = 1;
		#endregion

		#region Key and state
		public virtual object PrimaryKey
		{
			get { string k = KeyProperty; PropertyInfo p = k == null ? null : Property(GetType(), k); return p == null ? null : p.GetValue(this); }
			set
			{
				PropertyInfo p = KeyProperty == null ? null : Property(GetType(), KeyProperty);
				if (p == null) throw new NotImplementedException(GetType().Name + " has no key property " + KeyProperty);
				SetProperty(this, p, ConvertTo(value, p.PropertyType) ?? Prototype(GetType()).PrimaryKey);
			}
		}

		public virtual bool IsLoaded { get { return loaded; } }
		public virtual bool ProcessCollectionsRecursively { get; set; }
		public virtual bool AutoLoad { get; set; }

		/// <summary>No data miners are set up: nothing to run.</summary>
		public virtual Result ProcessesDataMiners(string eventName, string category) { return Result.Success; }

		static Component Prototype(Type t)
		{
			Component c;
			lock (prototypes)
				if (!prototypes.TryGetValue(t, out c)) prototypes[t] = c = (Component)Activator.CreateInstance(t);
			return c;
		}

		/// <summary>Sets every plain field to the value a new component has.</summary>
		internal void ResetValues()
		{
			Component fresh = Prototype(GetType());
			foreach (Field f in FieldsOf(Kind.Value))
				if (f.Property.GetSetMethod(true) != null) SetProperty(this, f.Property, f.Property.GetValue(fresh));
		}

		/// <summary>Empties the component: plain fields as new, references to new empty components, collections emptied.</summary>
		public virtual Result Clear()
		{
			ResetValues();
			foreach (Field f in FieldsOf(Kind.Reference))
			{
				object old = f.Property.GetValue(this);
				if (old != null || f.Property.GetSetMethod(true) != null) SetProperty(this, f.Property, NewPart(old, f.Property.PropertyType));
			}
			foreach (Field f in FieldsOf(Kind.Collection))
			{
				IComponent c = f.Property.GetValue(this) as IComponent;
				if (c != null) c.Clear();
			}
			loaded = false;
			IsStored = false;
			return Result.Success;
		}

		/// <summary>Whether a plain field has been given a value other than a new component's.</summary>
		protected bool HasValue(string property)
		{
			PropertyInfo p = Property(GetType(), property);
			return p != null && !Equals(p.GetValue(this), p.GetValue(Prototype(GetType())));
		}
		#endregion

		#region Load
		/// <summary>Loads by the key when one is set, else by the ID field (the component's code).</summary>
		public virtual Result Load() { return IsEmptyKey(PrimaryKey) && IDProperty != KeyProperty ? LoadByID() : LoadByKey(); }

		public virtual Result LoadByKey() { return LoadBy(KeyProperty, PrimaryKey); }

		/// <summary>Loads the row whose ID field (the component's code) matches the one set.</summary>
		public virtual Result LoadByID()
		{
			PropertyInfo p = Property(GetType(), IDProperty);
			return LoadBy(IDProperty, p == null ? null : p.GetValue(this));
		}

		/// <summary>Loads the first row of the table whose <paramref name="column"/> holds <paramref name="value"/>.</summary>
		protected Result LoadBy(string column, object value)
		{
			DataRow row = FindRow(column, value);
			if (row == null) { loaded = false; return Result.NoDataFound; }
			Fill(row, 0, new List<string>(), null);
			return Result.Success;
		}

		DataRow FindRow(string column, object value)
		{
			if (IsEmptyKey(value) && column == KeyProperty) return null;
			if (value == null) return null;
			return DataStore.Current.Select(TableName, null).FirstOrDefault(r => SameKey(r[column], value));
		}

		/// <summary>The stored row of this component.</summary>
		protected DataRow StoredRow { get { return FindRow(KeyProperty, PrimaryKey); } }

		/// <summary>Fills the fields from <paramref name="row"/>; references load <paramref name="depth"/> levels down, except the column <paramref name="skip"/>.</summary>
		internal void Fill(DataRow row, int depth, List<string> chain, string skip)
		{
			ResetValues();
			DataTable t = row.Table;
			foreach (Field f in Fields(GetType()))
			{
				if (f.Kind == Kind.Value)
				{
					if (t.Columns.Contains(f.Name) && row[f.Name] != DBNull.Value && f.Property.GetSetMethod(true) != null)
						SetProperty(this, f.Property, ConvertTo(row[f.Name], f.Property.PropertyType));
				}
				else if (f.Kind == Kind.Reference)
				{
					object old = f.Property.GetValue(this);
					string col = ReferenceColumn(t, f.Name, old);
					if (col == null || col == skip || f.Property.GetSetMethod(true) == null) continue;
					Component child = NewPart(old, f.Property.PropertyType) as Component;
					if (child == null) continue;
					SetProperty(this, f.Property, child);
					object v = row[col];
					if (v == DBNull.Value) continue;
					child.PrimaryKey = v;
					string id = child.TableName + ":" + v;
					if (depth < MaxDepth && child.HasTable && !chain.Contains(id))
					{
						DataRow r = child.FindRow(child.KeyProperty, child.PrimaryKey);
						if (r != null)
						{
							chain.Add(id);
							child.Fill(r, depth + 1, chain, null);
							chain.Remove(id);
						}
					}
				}
				else
				{
					ComponentCollectionBase c = f.Property.GetValue(this) as ComponentCollectionBase;
					if (c != null && AutoLoad) c.Reset();
				}
			}
			loaded = true;
			IsStored = true;
			Loaded();
		}

		/// <summary>Points the reference stored in <paramref name="column"/> at <paramref name="owner"/>.</summary>
		internal void LinkTo(Component owner, DataTable table, string column)
		{
			foreach (Field f in FieldsOf(Kind.Reference))
				if (f.Property.PropertyType.IsInstanceOfType(owner) && f.Property.GetSetMethod(true) != null && ReferenceColumn(table, f.Name, f.Property.GetValue(this)) == column)
					SetProperty(this, f.Property, owner);
		}

		/// <summary>Sets whether the component counts as loaded (after a check against the store).</summary>
		protected void SetLoaded(bool isLoaded) { loaded = isLoaded; if (!isLoaded) IsStored = false; else IsStored = StoredRow != null; }

		/// <summary>Called after the fields have been filled from the store.</summary>
		protected virtual void Loaded() { }
		#endregion

		#region Save
		/// <summary>Saves the component: inserts it with a new key when it is not stored yet, else updates its row; then its collections when <see cref="ProcessCollectionsRecursively"/>.</summary>
		public virtual Result Update()
		{
			Result r = Result.Success;
			DataTable t = Table;
			DataRow row = IsStored ? StoredRow : null;
			if (row == null)
			{
				PropertyInfo key = Property(GetType(), KeyProperty);
				if (key != null && (key.PropertyType == typeof(int) || key.PropertyType == typeof(long)))
					PrimaryKey = DataStore.Current.NextKey(TableName);
				else if (StoredRow != null)
					return new Result(2, ResultSeverity.Error, TableName + " " + PrimaryKey + " already exists");
				row = t.NewRow();
				WriteTo(row);
				t.Rows.Add(row);
			}
			else WriteTo(row);
			IsStored = true;
			loaded = true;
			// the agency's extensions of the component (its enhanced children) are saved with it, under its key
			foreach (DictionaryEntry e in Children)
				if (e.Value is AgencyExtension) { ((AgencyExtension)e.Value).PrimaryKey = PrimaryKey; r += ((AgencyExtension)e.Value).Update(); }
			if (ProcessCollectionsRecursively)
				foreach (Field f in FieldsOf(Kind.Collection))
				{
					IComponent c = f.Property.GetValue(this) as IComponent;
					if (c != null) r += c.Update();
				}
			return r;
		}

		void WriteTo(DataRow row)
		{
			DataTable t = row.Table;
			foreach (Field f in Fields(GetType()))
			{
				if (f.Kind == Kind.Value)
				{
					if (t.Columns.Contains(f.Name) && !t.Columns[f.Name].ReadOnly)
						row[f.Name] = ToColumn(f.Property.GetValue(this), t.Columns[f.Name]);
				}
				else if (f.Kind == Kind.Reference)
				{
					IComponent child = f.Property.GetValue(this) as IComponent;
					string col = ReferenceColumn(t, f.Name, child);
					if (col == null || col == KeyProperty) continue;
					object key = child == null ? null : child.PrimaryKey;
					row[col] = IsEmptyKey(key) ? DBNull.Value : ToColumn(key, t.Columns[col]);
				}
			}
		}

		/// <summary>Deletes the component's row.</summary>
		protected internal Result DeleteRow()
		{
			DataRow row = StoredRow;
			if (row == null) return Result.NoDataFound;
			row.Delete();
			IsStored = false;
			loaded = false;
			return Result.Success;
		}

		/// <summary>Writes <paramref name="value"/> into the column <paramref name="column"/> of the stored row.</summary>
		internal void SetColumn(string column, object value)
		{
			DataRow row = StoredRow;
			if (row != null && row.Table.Columns.Contains(column)) row[column] = IsEmptyKey(value) && column.EndsWith("Key") ? DBNull.Value : ToColumn(value, row.Table.Columns[column]);
		}

		/// <summary>The outermost transaction accepts the changes before it and keeps those within it until commit or rollback.</summary>
		public virtual Result BeginTransaction(string name)
		{
			if (transactions++ == 0) DataStore.Current.Data.AcceptChanges();
			return Result.Success;
		}

		public virtual Result CommitTransaction(string name)
		{
			if (transactions > 0 && --transactions == 0) DataStore.Current.Data.AcceptChanges();
			return Result.Success;
		}

		public virtual Result RollBackTransaction(string name)
		{
			if (transactions > 0 && --transactions == 0) DataStore.Current.Data.RejectChanges();
			return Result.Success;
		}
		#endregion

		#region Copy
		/// <summary>
		/// Copies the plain fields of <paramref name="source"/> (its key only with <paramref name="copyKeys"/>),
		/// its references as copies of the same records, and with <paramref name="copyChildren"/> its collections' items.
		/// </summary>
		public Result CopyFields(IComponent source, bool copyKeys, bool copyChildren)
		{
			Component src = source as Component;
			if (src == null) return new Result(3, ResultSeverity.Error, "Nothing to copy from");
			foreach (Field f in Fields(GetType()))
			{
				PropertyInfo sp = Property(src.GetType(), f.Name);
				if (sp == null) continue;
				object v = sp.GetValue(src);
				if (f.Kind == Kind.Value)
				{
					if ((copyKeys || f.Name != KeyProperty) && f.Property.GetSetMethod(true) != null) SetProperty(this, f.Property, v);
				}
				else if (f.Kind == Kind.Reference)
				{
					Component from = v as Component;
					if (from == null || f.Property.GetSetMethod(true) == null) continue;
					Component copy = (Component)NewPart(from, f.Property.PropertyType);
					foreach (Field cf in copy.FieldsOf(Kind.Value))
						if (cf.Property.GetSetMethod(true) != null) SetProperty(copy, cf.Property, cf.Property.GetValue(from));
					foreach (Field cf in copy.FieldsOf(Kind.Reference))
						if (cf.Property.GetSetMethod(true) != null) SetProperty(copy, cf.Property, cf.Property.GetValue(from));
					copy.loaded = from.loaded;
					copy.IsStored = from.IsStored;
					SetProperty(this, f.Property, copy);
				}
				else if (copyChildren)
				{
					ComponentCollectionBase to = f.Property.GetValue(this) as ComponentCollectionBase;
					IEnumerable items = v as IEnumerable;
					if (to == null || items == null) continue;
					to.Clear();
					foreach (object item in items)
					{
						Component c = (Component)NewPart(item, null);
						c.CopyFields((IComponent)item, copyKeys, true);
						to.Add(c);
					}
				}
			}
			if (copyKeys) { IsStored = src.IsStored; loaded = src.loaded; }
			return Result.Success;
		}
		#endregion

		/// <summary>Whether a date holds no value (the platform's null date).</summary>
		public static bool IsEmptyValue(DateTime value) { return value == NullDefault.DateTimeDefault; }
		public virtual Result RemoveAgencyChildren() { Children.Clear(); return Result.Success; }
	}

	/// <summary>The non-generic side of a collection, for the component that owns it.</summary>
	public abstract class ComponentCollectionBase : Component
	{
		/// <summary>The component whose rows the collection holds.</summary>
		public Component Owner { get; internal set; }
		/// <summary>Forgets the items, so that they load anew when next read.</summary>
		internal abstract void Reset();
		public abstract Result Add(IComponent component);
	}

	/// <summary>
	/// A collection of components of class <typeparamref name="T"/>: the rows of T's table whose
	/// <see cref="ParentColumn"/> (by default the owner's key column) holds the owner's key. It loads when
	/// first read (when its owner is loaded and auto-loads); saving it deletes the items removed and saves
	/// each item linked to the owner.
	/// </summary>
	public class ComponentCollection<T> : ComponentCollectionBase, IComponentCollection, IEnumerable where T : Component
	{
		readonly List<T> items = new List<T>();
		readonly List<T> removed = new List<T>();
		bool itemsLoaded;
		object parentKey;

		protected override string TableName { get { return ((Component)Prototype).StoreTableName; } }
		static T prototype;
		static T Prototype { get { return prototype ?? (prototype = Activator.CreateInstance<T>()); } }

		/// <summary>The item column that holds the owner's key.</summary>
		protected virtual string ParentColumn
		{
			get { return Owner != null && Owner.HasTable ? DataStore.KeyColumn(DataStore.Current.Table(Owner.StoreTableName)) : null; }
		}

		/// <summary>The key of the owner whose items a Load reads: the one set, else the owner's.</summary>
		protected object ParentKey
		{
			get { return parentKey ?? (Owner == null ? null : Owner.PrimaryKey); }
			set { parentKey = value; }
		}

		protected int ParentKeyInt { get { return Converter.CastToInt(ParentKey); } }

		public override object PrimaryKey { get { return ParentKey; } set { ParentKey = value; } }
		public override bool IsLoaded { get { return itemsLoaded; } }

		void EnsureLoaded()
		{
			if (!itemsLoaded && Owner != null && Owner.IsLoaded && Owner.AutoLoad) Load();
		}

		internal override void Reset() { items.Clear(); removed.Clear(); itemsLoaded = false; }

		public int Count { get { EnsureLoaded(); return items.Count; } }
		public T this[int index] { get { EnsureLoaded(); return items[index]; } }
		public IEnumerator GetEnumerator() { EnsureLoaded(); return items.ToList().GetEnumerator(); }
		protected IEnumerable<T> Items { get { EnsureLoaded(); return items.ToList(); } }

		public override Result Add(IComponent component)
		{
			EnsureLoaded();
			T item = component as T;
			if (item == null) return new Result(4, ResultSeverity.Error, "A " + typeof(T).Name + " collection cannot hold " + (component == null ? "nothing" : component.GetType().Name));
			if (!items.Contains(item)) items.Add(item);
			removed.Remove(item);
			itemsLoaded = true;
			return Result.Success;
		}

		public Result Remove(IComponent component)
		{
			EnsureLoaded();
			T item = component as T;
			if (item == null || !items.Remove(item)) return Result.NoDataFound;
			if (item.IsStored) removed.Add(item);
			return Result.Success;
		}

		public Result RemoveByKey(object key)
		{
			T item = Items.FirstOrDefault(i => Equals(Convert.ToString(i.PrimaryKey, CultureInfo.InvariantCulture), Convert.ToString(key, CultureInfo.InvariantCulture)));
			return item == null ? Result.NoDataFound : Remove(item);
		}

		/// <summary>The item of that key.</summary>
		protected Result FindItem<TI>(object key, ref TI found) where TI : class
		{
			T item = Items.FirstOrDefault(i => Equals(Convert.ToString(i.PrimaryKey, CultureInfo.InvariantCulture), Convert.ToString(key, CultureInfo.InvariantCulture)));
			if (item == null) return Result.NoDataFound;
			found = item as TI;
			return Result.Success;
		}

		/// <summary>Empties the collection (nothing is deleted from the store).</summary>
		public override Result Clear()
		{
			items.Clear();
			itemsLoaded = true;
			return Result.Success;
		}

		/// <summary>Loads the items of the owner (or of the parent key set).</summary>
		public override Result Load()
		{
			if (ParentColumn == null || IsEmptyKey(ParentKey)) { Reset(); itemsLoaded = true; return Result.NoDataFound; }
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("", TableName + "." + ParentColumn, ComparisonOperator.Equals, ParentKey));
			return Load(where);
		}

		public override Result LoadByKey() { return Load(); }

		/// <summary>Loads the items whose rows meet <paramref name="criteria"/>.</summary>
		public virtual Result Load(DBOperativeCollection criteria)
		{
			Reset();
			itemsLoaded = true;
			foreach (DataRow row in DataStore.Current.Select(TableName, criteria))
				items.Add(ItemOf(row));
			return items.Count == 0 ? Result.NoDataFound : Result.Success;
		}

		/// <summary>A new item filled from <paramref name="row"/>, linked to the owner.</summary>
		protected T ItemOf(DataRow row)
		{
			T item = Activator.CreateInstance<T>();
			string parent = ParentColumn;
			item.Fill(row, 1, new List<string>(), Owner != null ? parent : null);
			if (Owner != null && parent != null) item.LinkTo(Owner, row.Table, parent);
			return item;
		}

		/// <summary>Deletes the removed items and saves each item, linked to the owner.</summary>
		public override Result Update()
		{
			Result r = Result.Success;
			foreach (T item in removed) r += item.DeleteRow();
			removed.Clear();
			string parent = ParentColumn;
			foreach (T item in items.ToList())
			{
				item.ProcessCollectionsRecursively = ProcessCollectionsRecursively;
				r += item.Update();
				if (parent != null) item.SetColumn(parent, ParentKey);
			}
			return r;
		}

		/// <summary>One more than the largest item key (at least 2).</summary>
		protected int NextItemKey
		{
			get { return Math.Max(2, Items.Select(i => Converter.CastToInt(i.PrimaryKey)).DefaultIfEmpty(0).Max() + 1); }
		}
	}

	/// <summary>A code of one of the agency's code tables (a capacity, a site relationship, ...): the code is its key.</summary>
	public class ComponentCode : Component, IComponentCode
	{
		public string Code { get; set; }
		public override object PrimaryKey { get { return Code; } set { Code = Convert.ToString(value, CultureInfo.InvariantCulture) ?? ""; } }
		public override bool IsLoaded { get { return Code.Length > 0; } }
		protected override string TableName { get { return "Code"; } }
		protected override string KeyProperty { get { return "Code"; } }
		public override Result LoadByKey() { return Code.Length > 0 ? Result.Success : Result.NoDataFound; }
		public override Result Update() { return Result.Success; }
	}
}
