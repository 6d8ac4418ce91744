// Stand-in of the maker's other products' search applets that the module's searches use (the address
// search of Welririx Property, embedded in a search page; the property lookup of Welririx CDR): plain
// stand-ins over the store's records.
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Property
{
	/// <summary>
	/// Stand-in of Welririx Property's address search, shown in a container of a search page: a house number and a
	/// street. It hands the search its criteria on the address under the field path the search names.
	/// </summary>
	public class AddressSearchApplet : ContainedVisualApplet
	{
		public Result InitViewEx(object[] args, UserControlContainer container, object bound) { return ShowInContainer("AddressSearch.ascx"); }

		/// <summary>Adds "house number is" and "street starts with" criteria on <paramref name="commonIdPath"/> for the boxes posted with a value.</summary>
		public override Result GetSearchParams(IDictionaryEnumerator controlValues, string package, string commonIdPath, object orWheres, DBOperativeCollection wheres, object notWheres)
		{
			while (controlValues.MoveNext())
			{
				string id = controlValues.Key.ToString(), value = Convert.ToString(controlValues.Value).Trim();
				if (value.Length == 0) continue;
				if (id.EndsWith("ebHouseNumber")) wheres.Add(new IDOperativeByCommonID(package, commonIdPath + ".HouseNumber", ComparisonOperator.Equals, value));
				else if (id.EndsWith("ebStreetName")) wheres.Add(new IDOperativeByCommonID(package, commonIdPath + ".StreetName", ComparisonOperator.Like, value));
			}
			return Result.Success;
		}

		public override Result GetSearchParams(IDictionaryEnumerator controlValues, string package, string commonIdPath, object orWheres, DBOperativeCollection wheres, object notWheres, bool exact)
		{
			return GetSearchParams(controlValues, package, commonIdPath, orWheres, wheres, notWheres);
		}
	}

	public class AddressSearch : System.Web.UI.UserControl
	{
		protected EditBox ebHouseNumber;
		protected EditBox ebStreetName;
	}
}

namespace Welririx.CDR
{
	/// <summary>Stand-in of Welririx CDR's property lookup: the system popup search of the properties by their ID.</summary>
	public class PropertySearchPopupApplet : Welririx.Search.SystemPopupSearchApplet
	{
		public Result InitView(bool modal) { return InitView("Welririx.Property.PropertyInformation", "PropertyInformation.PropertyID"); }
	}
}
