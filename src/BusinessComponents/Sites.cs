// The licence's associated properties (sites): address, parcel, property, asset or building part.
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Property;
using Welririx.AssetManagement;
using System.Collections.Generic;
using System.Linq;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// A site of a licence, where the Type chooses which of its references holds the site's own
	/// record: Address, Parcel, Property (also for a development project) or, for any other type,
	/// Asset.
	/// </summary>
	public interface IAssociatedProperty : IComponent
	{
		int AssociatedPropertyKey { get; set; }
		ILicenseApplication LicenseApplication { get; set; }
		ApplicationSiteOption Type { get; set; }
		/// <summary>
		/// AssociatedSiteView filters on this flag and sets it when a site is added through it, so
		/// the flag decides which of the two views shows a site.
		/// </summary>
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

	/// <summary>
	/// Both the stored collection and AssociatedSiteView implement this, so callers can take either
	/// one; LicenseApplication is the licence's key, not the licence component.
	/// </summary>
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

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>A site of a licence (table AssociatedProperty): an address, parcel, property or asset; linked sites come from the primary site.</summary>
	public class AssociatedProperty : Component, IAssociatedProperty
	{
		public int AssociatedPropertyKey { get; set; } = 1;
		public ILicenseApplication LicenseApplication { get; set; }
		public ApplicationSiteOption Type { get; set; }
		public bool isLinkedLocation { get; set; }
		public IAddress Address { get; set; }
		public IParcel Parcel { get; set; }
		public IPropertyInformation Property { get; set; }
		public IAsset Asset { get; set; }
		public Welririx.AssetManagement.Building.IFloorDetail BuildingFloor { get; set; }
		public Welririx.AssetManagement.Building.IRoomDetail BuildingRoom { get; set; }
		public double LinearFromFeet { get; set; }
		public double LinearToFeet { get; set; }
		public double LinearFromMeters { get; set; }
		public double LinearToMeters { get; set; }
		public IComponentCode SiteRelationship { get; set; }
		public IComponentCode SiteStatus { get; set; }
		public DateTime StartDateTime { get; set; }
		public DateTime EndDateTime { get; set; }
		public string Comments { get; set; }

		public Result Add() { return Update(); }
		public Result CopyFrom(IAssociatedProperty source) { return CopyFields(source, true, false); }
		public Result DeleteAssociatedProperty() { return DeleteRow(); }

		/// <summary>The key of the site's own record, by its kind.</summary>
		internal int SiteKey
		{
			get
			{
				// Each case reads only the reference of its kind. A Parcel site returns
				// Parcel.ParcelKey even when Address is also set, and a site whose matching
				// reference is null throws a NullReferenceException.
				switch (Type)
				{
					case ApplicationSiteOption.Address: return Address.AddressKey;
					case ApplicationSiteOption.Parcel: return Parcel.ParcelKey;
					case ApplicationSiteOption.Property:
					case ApplicationSiteOption.DevelopmentProject: return Property.PropertyKey;
					default: return Asset.AssetKey;
				}
			}
		}
	}

	/// <summary>The sites of a licence.</summary>
	public class AssociatedPropertyCollection : ComponentCollection<AssociatedProperty>, IAssociatedPropertyCollection
	{
		/// <summary>The sites of a licence hold its key, also when the collection is loaded on its own.</summary>
		protected override string ParentColumn { get { return "LicenseKey"; } }
		/// <summary>
		/// The key is stored as the parent key, and ParentColumn maps it to LicenseKey, so Load
		/// reads only the rows of this licence.
		/// </summary>
		public int LicenseApplication { get { return ParentKeyInt; } set { ParentKey = value; } }
		public int NextAvailableKey { get { return NextItemKey; } }
		IAssociatedProperty IAssociatedPropertyCollection.this[int index] { get { return this[index]; } }
		public Result FindByKey(object key, ref IAssociatedProperty property) { return FindItem(key, ref property); }
	}

	/// <summary>The associated (entered) or the linked sites among a licence's sites: a view that adds to and removes from them.</summary>
	public class AssociatedSiteView : Component, IAssociatedPropertyCollection
	{
		/// <summary>
		/// The shared collection that really holds the sites; the view keeps no items of its own.
		/// </summary>
		readonly IAssociatedPropertyCollection sites;
		readonly bool linked;

		public AssociatedSiteView(IAssociatedPropertyCollection sites, bool linked) { this.sites = sites; this.linked = linked; }

		/// <summary>
		/// Each access filters the shared collection into a new list. With flags [false, true,
		/// false] and linked false, this[1] is the shared collection's third site, because indexes
		/// count only the sites that match.
		/// </summary>
		List<IAssociatedProperty> Items { get { return sites.Cast<IAssociatedProperty>().Where(p => p.isLinkedLocation == linked).ToList(); } }
		public int LicenseApplication { get { return sites.LicenseApplication; } set { sites.LicenseApplication = value; } }
		public int Count { get { return Items.Count; } }
		/// <summary>
		/// Keys come from the shared collection, so sites added through either view get keys that
		/// do not clash.
		/// </summary>
		public int NextAvailableKey { get { return sites.NextAvailableKey; } }
		public IAssociatedProperty this[int index] { get { return Items[index]; } }
		public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
		/// <summary>
		/// The flag is set before delegating so that the added site shows in this view. A component
		/// that is not an IAssociatedProperty makes the cast throw.
		/// </summary>
		public Result Add(IComponent component) { ((IAssociatedProperty)component).isLinkedLocation = linked; return sites.Add(component); }
		/// <summary>
		/// Remove, RemoveByKey and FindByKey act on the whole shared collection without the filter,
		/// so they also reach sites of the other view.
		/// </summary>
		public Result Remove(IComponent component) { return sites.Remove(component); }
		public Result RemoveByKey(object key) { return sites.RemoveByKey(key); }
		public Result FindByKey(object key, ref IAssociatedProperty property) { return sites.FindByKey(key, ref property); }
		public override Result Clear()
		{
			Result r = Result.Success;
			// Items is a copy, so removing from sites while looping does not disturb the
			// enumeration. The results are combined with +=, and only this view's sites are
			// removed.
			foreach (IAssociatedProperty p in Items) r += sites.Remove(p);
			return r;
		}
		/// <summary>
		/// This loads the whole shared collection, so loading one view also loads the other.
		/// </summary>
		public override Result Load() { return sites.Load(); }
		/// <summary>
		/// Nothing is stored here and success is returned; additions and removals already sit in
		/// the shared collection.
		/// </summary>
		public override Result Update() { return Result.Success; }
		public override bool IsLoaded { get { return sites.IsLoaded; } }
	}
}
