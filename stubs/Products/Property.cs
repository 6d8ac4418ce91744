// Stand-in of Welririx Property (the maker's address, parcel and property product): the components
// and controls the module uses.
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Property
{
	public interface IAddress : IComponent
	{
		int AddressKey { get; set; }
		IAddressParcelLinkCollection AddressParcelLinks { get; }
	}

	public interface IParcel : IComponent
	{
		int ParcelKey { get; set; }
		string ParcelID { get; set; }
		IAddressParcelLinkCollection AddressParcelLinks { get; }
	}

	public interface IPropertyInformation : IComponent
	{
		int PropertyKey { get; set; }
		string PropertyID { get; set; }
	}

	/// <summary>A link between an address and a parcel.</summary>
	public interface IAddressParcelLink : IComponent
	{
		IAddress Address { get; set; }
		IParcel Parcel { get; set; }
	}

	public interface IAddressParcelLinkCollection : IComponent, IComponentCollection, IEnumerable { }

	/// <summary>The contacts (owners) of an address.</summary>
	public interface IAddressContactLinkCollection : IComponent, IComponentCollection, IEnumerable
	{
		/// <summary>Adds the current owners of the address to <paramref name="contacts"/>.</summary>
		Result GetCurrentOwners(ArrayList contacts, int addressKey);
	}

	/// <summary>The contacts (owners) of a parcel.</summary>
	public interface IParcelContactLinkCollection : IComponent, IComponentCollection, IEnumerable
	{
		Result GetCurrentOwners(ArrayList contacts, int parcelKey, ref int primaryOwner);
	}

	/// <summary>The contacts (owners) of a property.</summary>
	public interface IPropertyInformationContactCollection : IComponent, IComponentCollection, IEnumerable
	{
		Result GetCurrentOwners(ArrayList contacts, int propertyKey, ref int primaryOwner);
	}

	/// <summary>The address entry control of a page: a container that holds the address entry applet.</summary>
	public class AddressControl : Welririx.UI.Web.Controls.UserControlContainer
	{
		public enum ControlType
		{
			Edit,
			DisplayOnly
		}

		public AddressControl() { AppletMoniker = "Welririx.Property.AddressFullApplet"; }
		public ControlType Type { get; set; }
	}

	/// <summary>An address of the store (table Address); the platform names it Welririx.Property.Address, a name the product also gives a namespace.</summary>
	[Moniker("Welririx.Property.Address")]
	public class AddressRecord : Component, IAddress
	{
		protected override string TableName { get { return "Address"; } }
		public int AddressKey { get; set; } = 1;
		public string HouseNumber { get; set; }
		public string StreetName { get; set; }
		public string City { get; set; }
		public IAddressParcelLinkCollection AddressParcelLinks { get; private set; }
	}

	/// <summary>A parcel of the store (table Parcel); the platform names it Welririx.Property.Parcel, a name the product also gives a namespace.</summary>
	[Moniker("Welririx.Property.Parcel")]
	public class ParcelRecord : Component, IParcel
	{
		string parcelID = "";

		protected override string TableName { get { return "Parcel"; } }
		public int ParcelKey { get; set; } = 1;
		/// <summary>The parcel's id; an id entered picks the parcel of the store that has it (an id no parcel has: none, key 1 and no id), as the product's parcel entry does.</summary>
		public string ParcelID
		{
			get { return parcelID; }
			set
			{
				if ((value ?? "") == parcelID) return;
				System.Data.DataRow row = System.Linq.Enumerable.FirstOrDefault(Welririx.Core.Data.DataStore.Current.Select("Parcel", null), r => string.Equals(Convert.ToString(r["ParcelID"]), (value ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
				parcelID = row == null ? "" : Convert.ToString(row["ParcelID"]);
				ParcelKey = row == null ? 1 : Convert.ToInt32(row["ParcelKey"]);
			}
		}
		public IAddressParcelLinkCollection AddressParcelLinks { get; private set; }
	}

	/// <summary>A property (development project) of the store (table PropertyInformation).</summary>
	public class PropertyInformation : Component, IPropertyInformation
	{
		string propertyID = "";

		public int PropertyKey { get; set; } = 1;
		/// <summary>The property's id; an id entered picks the property of the store that has it (an id no property has: none, key 1 and no id).</summary>
		public string PropertyID
		{
			get { return propertyID; }
			set
			{
				if ((value ?? "") == propertyID) return;
				System.Data.DataRow row = System.Linq.Enumerable.FirstOrDefault(Welririx.Core.Data.DataStore.Current.Select("PropertyInformation", null), r => string.Equals(Convert.ToString(r["PropertyID"]), (value ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
				propertyID = row == null ? "" : Convert.ToString(row["PropertyID"]);
				PropertyKey = row == null ? 1 : Convert.ToInt32(row["PropertyKey"]);
			}
		}
	}

	public class AddressParcelLink : Component, IAddressParcelLink
	{
		public int AddressParcelLinkKey { get; set; } = 1;
		public IAddress Address { get; set; }
		public IParcel Parcel { get; set; }
	}

	/// <summary>The parcels of an address (or the addresses of a parcel).</summary>
	public class AddressParcelLinkCollection : ComponentCollection<AddressParcelLink>, IAddressParcelLinkCollection { }
}
