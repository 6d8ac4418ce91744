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

	/// <summary>An employee (table Employee, keyed by the employee ID).</summary>
	public class Employee : Component, IEmployee
	{
		public string EmployeeID { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public bool IsSupervisor { get; set; }
		public DateTime ExpireDate { get; set; }
		protected override string KeyProperty { get { return "EmployeeID"; } }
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
	/// data file's Users table, whose access rights come from its AccessRights table.
	/// </summary>
	public class AccessUser : Component, IAccessUser
	{
		List<string> rights;

		public string UserName { get; set; }
		public virtual IEmployee Employee { get { throw new NotImplementedException("AccessUser.Employee"); } }
		public Result ComparePassword(string password, ref bool matches) { throw new NotImplementedException("AccessUser.ComparePassword"); }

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
