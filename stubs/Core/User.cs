// Stand-in of the Welririx platform (Welririx.Core): the signed-in user. The user and the access
// rights come from the data file's Users and AccessRights tables. Product licences ("CDR Billing",
// "Asset Management", ...) are the maker's purchase checks: this stand-in answers "not purchased";
// only a test's own call may grant one.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core.Data;

namespace Welririx.Core
{
	public class User
	{
		readonly List<string> rights = new List<string>();
		readonly HashSet<string> purchased = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		public string UserName { get; private set; }
		public DataRow Row { get; private set; }
		public User UserInfo { get { return this; } }

		User(string name) { UserName = name; }

		/// <summary>Signs in the user of that name from the data store's Users table.</summary>
		public static User SignIn(DataStore store, string userName)
		{
			DataRow row = store.Table("Users").Rows.Cast<DataRow>()
				.FirstOrDefault(r => string.Equals((string)r["UserName"], userName, StringComparison.OrdinalIgnoreCase));
			if (row == null) throw new InvalidOperationException("No user " + userName + " in the data file");
			User u = new User((string)row["UserName"]) { Row = row };
			foreach (DataRow r in store.Table("AccessRights").Rows)
				if (string.Equals((string)r["UserName"], u.UserName, StringComparison.OrdinalIgnoreCase))
					u.rights.Add(((string)r["Path"]).Trim('/'));
			return u;
		}

		/// <summary>A right covers its own path and every path below it.</summary>
		public bool HaveAccRight(string path)
		{
			string p = (path ?? "").Trim('/');
			return rights.Any(r => string.Equals(p, r, StringComparison.OrdinalIgnoreCase)
				|| p.StartsWith(r + "/", StringComparison.OrdinalIgnoreCase));
		}

		public bool HasAccess(params string[] parts) { return HaveAccRight(string.Join("/", parts)); }

		/// <summary>The maker's product licences: not purchased here.</summary>
		public bool HasPurchasedServerLicense(string product) { return purchased.Contains(product); }
		public bool HasLicense(string product) { return purchased.Contains(product); }

		/// <summary>For tests only: grants a product licence to this user object.</summary>
		public void GrantProductLicenseForTest(string product) { purchased.Add(product); }
	}
}
