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

	/// <summary>The address entry control of a page.</summary>
	public class AddressControl : System.Web.UI.WebControls.WebControl
	{
		public enum ControlType
		{
			Edit,
			DisplayOnly
		}

		public bool Required { get; set; }
		public ControlType Type { get; set; }
	}
}
