// Stand-in of the Welririx platform (Welririx.Core.Data): search criteria. A DBOperativeCollection
// holds conditions on "Table.Field" ids and nested groups; the data store evaluates them against
// its rows (DataStore.Matches). The several spellings of one operator mean the same thing.
using System;
using System.Collections;
using System.Data;
using System.Globalization;

namespace Welririx.Core.Data
{
	public enum ComparisonOperator
	{
		Equals = 0, Equal = 0, EqualTo = 0, EqualsTo = 0, Eq = 0, EQ = 0, eEqual = 0,
		NotEqual = 1,
		LessThan = 2, LT = 2,
		LessThanOrEqual = 3, LessThanEqual = 3, LessEqualThan = 3,
		GreaterThan = 4,
		GreaterThanOrEqual = 5, GT_EQ = 5, eGreaterOrEqualTo = 5,
		IsNull = 6, eIsNull = 6, Is = 6,
		Like = 7, eLike = 7,
		BeginWith = 8,
		Contains = 9,
		NotIn = 10, eNotIn = 10,
		In = 11
	}

	public enum Concatinator
	{
		None = 0, Empty = 0,
		And = 1, AND = 1, eAND = 1,
		Or = 2, OR = 2, eOR = 2
	}

	/// <summary>One condition or group of conditions of a search; a bare one names a field (to sort or return by).</summary>
	public class IDOperative
	{
		public string Package { get; protected set; }
		public string CommonID { get; protected set; }
		public virtual object Value { get; set; }
		/// <summary>How this condition joins the one before it (None means And).</summary>
		public Concatinator Concatinator { get; set; }

		protected IDOperative() { }
		public IDOperative(string package, string commonId) { Package = package; CommonID = commonId; }

		/// <summary>A field named without a condition matches every row.</summary>
		public virtual bool Matches(DataRow row) { return true; }
	}

	/// <summary>A condition on the field "Table.Field" (or "Table.Child.Field" through a key link).</summary>
	public class IDOperativeByCommonID : IDOperative
	{
		public ComparisonOperator Operator { get; private set; }
		/// <summary>The "Table.Field" id the condition is evaluated on.</summary>
		public string QualifiedCommonID { get { return CommonID; } set { CommonID = value; } }

		public IDOperativeByCommonID(string package, string commonId, ComparisonOperator op, object value)
		{
			Package = package; CommonID = commonId; Operator = op; Value = value;
		}
		/// <summary>A field named without a condition (a field to return); it matches every row.</summary>
		public IDOperativeByCommonID(string package, string commonId) : this(package, commonId, ComparisonOperator.IsNull, null) { Selects = true; }

		public bool Selects { get; private set; }
		public string Table { get { int i = CommonID.IndexOf('.'); return i < 0 ? CommonID : CommonID.Substring(0, i); } }
		public string Field { get { int i = CommonID.LastIndexOf('.'); return CommonID.Substring(i + 1); } }

		public override bool Matches(DataRow row)
		{
			if (Selects) return true;
			object cell = DataStore.Current.FieldValue(row, CommonID);
			return Compare(cell, Operator, Value);
		}

		public static bool Compare(object cell, ComparisonOperator op, object value)
		{
			bool isNull = cell == null || cell == DBNull.Value || (cell is string && ((string)cell).Length == 0);
			if (op == ComparisonOperator.IsNull) return isNull;
			if (op == ComparisonOperator.NotIn || op == ComparisonOperator.In)
			{
				bool found = false;
				IEnumerable list = value is string ? ((string)value).Split(',') : value as IEnumerable;
				if (list != null)
					foreach (object v in list)
						if (!isNull && Ordered(cell, v) == 0) { found = true; break; }
				return op == ComparisonOperator.In ? found : !found;
			}
			if (isNull) return op == ComparisonOperator.NotEqual && value != null;
			string text = Convert.ToString(cell, CultureInfo.InvariantCulture);
			string pattern = Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
			switch (op)
			{
				case ComparisonOperator.Contains: return text.IndexOf(pattern, StringComparison.OrdinalIgnoreCase) >= 0;
				case ComparisonOperator.BeginWith: return text.StartsWith(pattern, StringComparison.OrdinalIgnoreCase);
				case ComparisonOperator.Like: return Like(text, pattern);
				case ComparisonOperator.Equals: return Ordered(cell, value) == 0;
				case ComparisonOperator.NotEqual: return Ordered(cell, value) != 0;
				case ComparisonOperator.LessThan: return Ordered(cell, value) < 0;
				case ComparisonOperator.LessThanOrEqual: return Ordered(cell, value) <= 0;
				case ComparisonOperator.GreaterThan: return Ordered(cell, value) > 0;
				case ComparisonOperator.GreaterThanOrEqual: return Ordered(cell, value) >= 0;
			}
			return false;
		}

		/// <summary>SQL LIKE with % and _ (also * and ?); a pattern without a wildcard matches the start.</summary>
		public static bool Like(string text, string pattern)
		{
			pattern = pattern.Replace('*', '%').Replace('?', '_');
			if (pattern.IndexOf('%') < 0 && pattern.IndexOf('_') < 0) pattern += "%";
			string rx = "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$";
			return System.Text.RegularExpressions.Regex.IsMatch(text, rx, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
		}

		/// <summary>Compares a stored value with a criterion, in the stored value's type.</summary>
		public static int Ordered(object cell, object value)
		{
			if (value == null || value == DBNull.Value) return 1;
			try
			{
				if (cell is DateTime) return ((DateTime)cell).CompareTo(Convert.ToDateTime(value, CultureInfo.InvariantCulture));
				if (cell is bool) return ((bool)cell).CompareTo(ToBool(value));
				if (cell is int || cell is long || cell is short || cell is decimal || cell is double || cell is float)
					return Convert.ToDecimal(cell).CompareTo(Convert.ToDecimal(value, CultureInfo.InvariantCulture));
			}
			catch (FormatException) { }
			catch (InvalidCastException) { }
			return string.Compare(Convert.ToString(cell, CultureInfo.InvariantCulture), Convert.ToString(value, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
		}

		static bool ToBool(object v)
		{
			if (v is bool) return (bool)v;
			string s = Convert.ToString(v).Trim();
			return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("y", StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>A group of conditions joined by <see cref="Inner"/>, joined to what comes before by <see cref="Outer"/>.</summary>
	public class IDOpNestCollection : IDOperative
	{
		public DBOperativeCollection Operatives { get; private set; }
		public Concatinator Inner { get; private set; }

		public IDOpNestCollection(DBOperativeCollection operatives, Concatinator inner, Concatinator outer)
		{
			Operatives = operatives ?? new DBOperativeCollection(); Inner = inner; Concatinator = outer;
		}

		public override bool Matches(DataRow row) { return Operatives.Matches(row, Inner); }
	}

	public class DBOperativeCollection : CollectionBase
	{
		public IDOperative this[int index] { get { return (IDOperative)List[index]; } }
		public int Add(IDOperative op) { return List.Add(op); }
		/// <summary>Adds <paramref name="ops"/> as one group of conditions joined by And.</summary>
		public int Add(DBOperativeCollection ops) { return Add(new IDOpNestCollection(ops, Concatinator.And, Concatinator.None)); }

		/// <summary>Each condition is joined to the one before by its own concatenator, or else by <paramref name="join"/> (And by default).</summary>
		public bool Matches(DataRow row) { return Matches(row, Concatinator.And); }

		public bool Matches(DataRow row, Concatinator join)
		{
			bool? acc = null;
			foreach (IDOperative op in List)
			{
				bool m = op.Matches(row);
				Concatinator c = op.Concatinator != Concatinator.None ? op.Concatinator : join;
				acc = !acc.HasValue ? m : (c == Concatinator.Or ? acc.Value || m : acc.Value && m);
			}
			return acc ?? true;
		}

		/// <summary>The table the conditions are about: that of the first field named.</summary>
		public string FirstTable()
		{
			foreach (IDOperative op in List)
			{
				if (op is IDOperativeByCommonID) return ((IDOperativeByCommonID)op).Table;
				string t = op is IDOpNestCollection ? ((IDOpNestCollection)op).Operatives.FirstTable() : null;
				if (t != null) return t;
			}
			return null;
		}
	}
}
