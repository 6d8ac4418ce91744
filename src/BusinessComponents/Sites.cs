// The licence's associated properties (sites): address, parcel, property, asset or building part.
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Property;
using Welririx.AssetManagement;

namespace Welririx.CDR.BusinessLicense
{
	public interface IAssociatedProperty : IComponent
	{
		int AssociatedPropertyKey { get; set; }
		ILicenseApplication LicenseApplication { get; set; }
		ApplicationSiteOption Type { get; set; }
		bool isLinkedLocation { get; set; }
		IAddress Address { get; set; }
		IParcel Parcel { get; set; }
		IPropertyInformation Property { get; set; }
		IAsset Asset { get; set; }
		Welririx.AssetManagement.Building.IFloorDetail BuildingFloor { get; set; }
		Welririx.AssetManagement.Building.IRoomDetail BuildingRoom { get; set; }
		double LinearFromFeet { get; set; }
		double LinearToFeet { get; set; }
		double LinearFromMeters { get; set; }
		double LinearToMeters { get; set; }
		IComponentCode SiteRelationship { get; set; }
		IComponentCode SiteStatus { get; set; }
		DateTime StartDateTime { get; set; }
		DateTime EndDateTime { get; set; }
		string Comments { get; set; }
		Result Add();
		Result CopyFrom(IAssociatedProperty source);
		Result DeleteAssociatedProperty();
	}

	public interface IAssociatedPropertyCollection : IComponent, IComponentCollection, IEnumerable
	{
		/// <summary>The licence whose sites a Load reads.</summary>
		int LicenseApplication { get; set; }
		int Count { get; }
		int NextAvailableKey { get; }
		IAssociatedProperty this[int index] { get; }
		Result RemoveByKey(object key);
		Result FindByKey(object key, ref IAssociatedProperty property);
	}
}
