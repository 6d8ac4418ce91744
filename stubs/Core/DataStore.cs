// Stand-in of the Welririx platform (Welririx.Core.Data): the data store. The tables live in one
// System.Data.DataSet read from the data file (DataSet XML with its schema) at start; searches and
// component loads evaluate DBOperativeCollection criteria against its rows, and saves land in it.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Welririx.Core.Data
{
	public class DataStore
	{
		/// <summary>The store the platform works on (set by the host at start).</summary>
		public static DataStore Current { get; set; }

		public DataSet Data { get; private set; }
		/// <summary>Where <see cref="Save"/> writes; read instead of the shipped file when it exists.</summary>
		public string WorkFile { get; private set; }

		public DataStore(DataSet data, string workFile)
		{
			Data = data; WorkFile = workFile;
		}

		/// <summary>Reads the working file when there is one, else the shipped data file.</summary>
		public static DataStore Open(string dataFile, string workFile)
		{
			DataSet ds = new DataSet("Welririx");
			string from = !string.IsNullOrEmpty(workFile) && File.Exists(workFile) ? workFile : dataFile;
			ds.ReadXml(from, XmlReadMode.ReadSchema);
			return new DataStore(ds, workFile);
		}

		public void Save()
		{
			if (!string.IsNullOrEmpty(WorkFile))
				Data.WriteXml(WorkFile, XmlWriteMode.WriteSchema);
		}

		public DataTable Table(string name)
		{
			DataTable t = Data.Tables[name];
			if (t == null) throw new InvalidOperationException("The data store has no table " + name);
			return t;
		}

		/// <summary>
		/// The rows of <paramref name="table"/> that meet <paramref name="where"/>, each once. Where the criteria reach
		/// into a collection ("LicenseApplication.LicenseContacts.IsLicensee"), a row meets them when one of its
		/// child rows (the same one for every criterion on that collection) does, as a search's join does.
		/// </summary>
		public DataRow[] Select(string table, DBOperativeCollection where)
		{
			DataTable t = Table(table);
			List<string> paths = new List<string>();
			if (where != null) CollectionPaths(t, where, paths);
			try { return t.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && (where == null || Joins(r, where, paths, 0))).ToArray(); }
			finally { joined.Clear(); }
		}

		/// <summary>The child row chosen for each collection path while a row is tested.</summary>
		readonly Dictionary<string, DataRow> joined = new Dictionary<string, DataRow>();

		bool Joins(DataRow row, DBOperativeCollection where, List<string> paths, int i)
		{
			if (i == paths.Count) return where.Matches(row);
			List<DataRow> children = ChildRows(row, paths[i]);
			if (children.Count == 0) children.Add(null);
			foreach (DataRow child in children)
			{
				joined[paths[i]] = child;
				if (Joins(row, where, paths, i + 1)) return true;
			}
			joined.Remove(paths[i]);
			return false;
		}

		/// <summary>The paths ("LicenseContacts") of the collections that the criteria's fields go through.</summary>
		void CollectionPaths(DataTable t, DBOperativeCollection where, List<string> paths)
		{
			foreach (IDOperative op in where)
			{
				if (op is IDOpNestCollection) { CollectionPaths(t, ((IDOpNestCollection)op).Operatives, paths); continue; }
				if (op.CommonID == null) continue;
				string[] parts = op.CommonID.Split('.');
				DataTable current = t;
				string path = null;
				for (int i = parts[0].Equals(t.TableName, StringComparison.OrdinalIgnoreCase) ? 1 : 0; i < parts.Length - 1 && current != null; i++)
				{
					path = path == null ? parts[i] : path + "." + parts[i];
					string column, otherColumn; bool many;
					if (!Link(current, parts[i], out current, out column, out otherColumn, out many)) break;
					if (many && !paths.Contains(path)) paths.Add(path);
				}
			}
		}

		/// <summary>The child rows of the collection at <paramref name="path"/> from <paramref name="row"/>.</summary>
		List<DataRow> ChildRows(DataRow row, string path)
		{
			DataRow current = row;
			string[] parts = path.Split('.');
			for (int i = 0; i < parts.Length - 1 && current != null; i++)
				current = Follow(current, parts[i], string.Join(".", parts, 0, i + 1));
			DataTable other; string column, otherColumn; bool many;
			if (current == null || !Link(current.Table, parts[parts.Length - 1], out other, out column, out otherColumn, out many)
				|| !current.Table.Columns.Contains(column) || current[column] == DBNull.Value)
				return new List<DataRow>();
			return RowsOf(other, otherColumn, current[column]).ToList();
		}

		/// <summary>The key column of a table: its primary key, else the column named after the table plus "Key".</summary>
		public static string KeyColumn(DataTable t)
		{
			if (t.PrimaryKey.Length > 0) return t.PrimaryKey[0].ColumnName;
			if (t.Columns.Contains(t.TableName + "Key")) return t.TableName + "Key";
			return t.Columns[0].ColumnName;
		}

		/// <summary>
		/// The value of "Table.Field" for a row. Where the id names another table, the row's column of
		/// that table's key leads to its row ("LicenseType.LicenseType" from a LicenseApplication row).
		/// </summary>
		public object FieldValue(DataRow row, string commonId)
		{
			string[] parts = commonId.Split('.');
			if (parts.Length == 1) return row.Table.Columns.Contains(parts[0]) ? row[parts[0]] : null;
			DataRow current = row;
			int start = parts[0].Equals(row.Table.TableName, StringComparison.OrdinalIgnoreCase) ? 1 : 0;
			for (int i = start; i < parts.Length - 1 && current != null; i++)
				current = Follow(current, parts[i], string.Join(".", parts, start, i - start + 1));
			if (current == null) return null;
			string field = parts[parts.Length - 1];
			if (!current.Table.Columns.Contains(field))
				throw new NotImplementedException("DataStore.FieldValue: " + current.Table.TableName + " has no field " + field + " (" + commonId + ")");
			return current[field];
		}

		/// <summary>
		/// The row that the segment <paramref name="segment"/> (at <paramref name="path"/>) of a field path leads to
		/// from <paramref name="row"/>; for a collection, the child row chosen in the search's join, else its first.
		/// </summary>
		DataRow Follow(DataRow row, string segment, string path)
		{
			DataTable other; string column, otherColumn; bool many;
			if (!Link(row.Table, segment, out other, out column, out otherColumn, out many))
				throw new NotImplementedException("DataStore.FieldValue: no link from " + row.Table.TableName + " to " + segment);
			DataRow chosen;
			if (many && joined.TryGetValue(path, out chosen)) return chosen;
			if (!row.Table.Columns.Contains(column) || row[column] == DBNull.Value) return null;
			return RowsOf(other, otherColumn, row[column]).FirstOrDefault();
		}

		/// <summary>
		/// How a segment of a field path leads from table <paramref name="t"/> to table <paramref name="other"/> (rows whose
		/// <paramref name="otherColumn"/> holds this row's <paramref name="column"/>): through a relation of the schema whose
		/// child column is the segment (or the segment plus "Key"), else to the table of that name through its key column,
		/// else through a column "XKey" to table X, else (<paramref name="many"/>) to the rows of the table named by the
		/// segment in the plural ("LicenseContacts", "AssociatedProperties") that hold this table's key.
		/// </summary>
		bool Link(DataTable t, string segment, out DataTable other, out string column, out string otherColumn, out bool many)
		{
			many = false;
			foreach (DataRelation rel in t.ParentRelations)
			{
				string col = rel.ChildColumns[0].ColumnName;
				if (col == segment || col == segment + "Key")
				{
					other = rel.ParentTable; column = col; otherColumn = rel.ParentColumns[0].ColumnName;
					return true;
				}
			}
			other = Data.Tables[segment];
			if (other != null) { column = otherColumn = KeyColumn(other); return true; }
			if (segment.EndsWith("Key") && t.Columns.Contains(segment) && (other = Data.Tables[segment.Substring(0, segment.Length - 3)]) != null)
			{
				column = segment; otherColumn = KeyColumn(other);
				return true;
			}
			string singular = segment.EndsWith("ies") ? segment.Substring(0, segment.Length - 3) + "y" : segment.TrimEnd('s');
			other = Data.Tables[singular];
			column = otherColumn = KeyColumn(t);
			return many = other != null && other != t && other.Columns.Contains(column);
		}

		static IEnumerable<DataRow> RowsOf(DataTable t, string column, object value)
		{
			return t.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && r[column].Equals(value));
		}

		/// <summary>The table whose field "Table.Link...Field" names (the table the last link leads to).</summary>
		public DataTable TableOf(string commonId)
		{
			string[] parts = commonId.Split('.');
			DataTable t = Table(parts[0]);
			for (int i = 1; i < parts.Length - 1; i++)
			{
				string column, otherColumn; bool many;
				if (!Link(t, parts[i], out t, out column, out otherColumn, out many))
					throw new NotImplementedException("DataStore.TableOf: no link to " + parts[i] + " (" + commonId + ")");
			}
			return t;
		}

		/// <summary>The next free key of a table (one above the largest, at least 2: key 1 is the platform's empty key).</summary>
		public int NextKey(string table)
		{
			DataTable t = Table(table);
			string key = KeyColumn(t);
			int max = 0;
			foreach (DataRow r in t.Rows)
				if (r.RowState != DataRowState.Deleted && r[key] != DBNull.Value) max = Math.Max(max, Convert.ToInt32(r[key]));
			return Math.Max(max + 1, 2);
		}
	}
}
