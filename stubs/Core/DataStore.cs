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

		public DataRow[] Select(string table, DBOperativeCollection where)
		{
			return Table(table).Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && (where == null || where.Matches(r))).ToArray();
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
				current = Follow(current, parts[i]);
			if (current == null) return null;
			string field = parts[parts.Length - 1];
			if (!current.Table.Columns.Contains(field))
				throw new NotImplementedException("DataStore.FieldValue: " + current.Table.TableName + " has no field " + field + " (" + commonId + ")");
			return current[field];
		}

		/// <summary>
		/// The row that the segment <paramref name="segment"/> of a field path leads to from <paramref name="row"/>:
		/// through a relation of the schema whose child column is the segment (or the segment plus "Key"),
		/// else to the table of that name through its key column, else through a column "XKey" to table X.
		/// </summary>
		DataRow Follow(DataRow row, string segment)
		{
			foreach (DataRelation rel in row.Table.ParentRelations)
			{
				string col = rel.ChildColumns[0].ColumnName;
				if (col == segment || col == segment + "Key")
				{
					object v = row[col];
					return v == DBNull.Value ? null : rel.ParentTable.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted && r[rel.ParentColumns[0]].Equals(v));
				}
			}
			DataTable other = Data.Tables[segment];
			string key;
			if (other != null) key = KeyColumn(other);
			else if (segment.EndsWith("Key") && row.Table.Columns.Contains(segment) && (other = Data.Tables[segment.Substring(0, segment.Length - 3)]) != null) key = segment;
			else throw new NotImplementedException("DataStore.FieldValue: no link from " + row.Table.TableName + " to " + segment);
			string otherKey = KeyColumn(other);
			if (!row.Table.Columns.Contains(key)) return null;
			object value = row[key];
			return other.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted && r[otherKey].Equals(value));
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
