// Stand-in of Welririx Core.AccessControl (the maker's user and employee administration): the user
// and employee components the module uses.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Core.AccessControl
{
	public interface IEmployeeBase : IComponent
	{
		string EmployeeID { get; set; }
		bool IsSupervisor { get; set; }
		DateTime ExpireDate { get; set; }
	}

	public interface IEmployee : IEmployeeBase { }

	/// <summary>An employee of the agency (table Employee, keyed by the employee ID), the user of UserName.</summary>
	public class Employee : Component, IEmployee
	{
		public string EmployeeID { get; set; }
		public string UserName { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public bool IsSupervisor { get; set; }
		public DateTime ExpireDate { get; set; }

		/// <summary>Loads the employee record of the user <paramref name="userName"/>.</summary>
		public Result LoadByUserName(string userName) { return LoadBy("UserName", userName); }
	}

	/// <summary>An item of the access-rights tree (a node of an access path).</summary>
	public interface IAccessItem : IComponent
	{
		int AccessId { get; set; }
	}

	public class AccessItem : Component, IAccessItem
	{
		public int AccessId { get; set; } = 1;
	}

	public interface IAccessUserBase : IComponent
	{
		string UserName { get; set; }
		IEmployee Employee { get; }
	}

	/// <summary>A user of the system, as a component (another user than the signed-in one, e.g. a supervisor).</summary>
	public interface IAccessUser : IAccessUserBase
	{
		Result ComparePassword(string password, ref bool matches);
		bool HaveAccRight(string path);
		bool HasAccess(params string[] parts);
	}

	/// <summary>
	/// The user component (created by name as Welririx.Core.AccessControl.AccessUser): a user of the
	/// data file's Users table (keyed by the user name), whose access rights come from its AccessRights table.
	/// </summary>
	public class AccessUser : Component, IAccessUser
	{
		List<string> rights;

		public string UserName { get; set; }
		protected override string TableName { get { return "Users"; } }

		/// <summary>The user's employee record (an empty one when the user has none).</summary>
		public virtual IEmployee Employee
		{
			get
			{
				Employee employee = new Employee();
				employee.LoadByUserName(UserName);
				return employee;
			}
		}

		/// <summary>Whether <paramref name="password"/> is the stored user's password (a user without one matches none).</summary>
		public Result ComparePassword(string password, ref bool matches)
		{
			DataRow row = StoredRow;
			if (row == null) return Result.NoDataFound;
			matches = row["Password"] != DBNull.Value && (string)row["Password"] == (password ?? "");
			return Result.Success;
		}

		/// <summary>A right covers its own path and every path below it.</summary>
		public bool HaveAccRight(string path)
		{
			if (rights == null)
				rights = DataStore.Current.Table("AccessRights").Rows.Cast<DataRow>()
					.Where(r => string.Equals((string)r["UserName"], UserName, StringComparison.OrdinalIgnoreCase))
					.Select(r => ((string)r["Path"]).Trim('/')).ToList();
			string p = (path ?? "").Trim('/');
			return rights.Any(r => string.Equals(p, r, StringComparison.OrdinalIgnoreCase)
				|| p.StartsWith(r + "/", StringComparison.OrdinalIgnoreCase));
		}

		public bool HasAccess(params string[] parts) { return HaveAccRight(string.Join("/", parts)); }
	}
}
