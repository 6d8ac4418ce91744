// Licence details (agency-defined detail records), their types and change log.
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using System.Linq;

namespace Welririx.CDR.BusinessLicense
{
	public interface ILicenseDetail : IComponent
	{
		int LicenseDetailKey { get; set; }
		ILicenseApplication LicenseApplication { get; set; }
		ILicenseDetailType LicenseDetailType { get; set; }
		Result CopyFrom(ILicenseDetail source);
		Result AddApplicationDetail();
		Result UpdateApplicationDetail();
		Result RemoveAgencyChildren();
	}

	public interface ILicenseDetailCollection : IComponent, IComponentCollection, IEnumerable
	{
		ILicenseDetail this[int index] { get; }
		Result GetSortedListByDisplayOrder(out ILicenseDetailCollection sorted);
		Result RemoveByKey(object key);
	}

	public interface ILicenseDetailType : IComponent
	{
		int LicenseDetailTypeKey { get; set; }
		string Description { get; set; }
		/// <summary>The class of the agency's detail component.</summary>
		string ClassName { get; set; }
		bool IsShownInStartApplication { get; set; }
		bool IsEffective { get; }
		ILicenseProcessState AddOnProcessState { get; set; }
		IHandlerFormula AddOnConditionFormula { get; set; }
		IAccessItem AccessItem { get; set; }
	}

	public interface ILicenseDetailTypeCollection : IComponent, IComponentCollection, IEnumerable
	{
	}

	/// <summary>The change log of one licence detail: set LicenseDetail, then load.</summary>
	public interface ILicenseDetailLogCollection : IComponent, IComponentCollection, IEnumerable
	{
		int LicenseDetail { get; set; }
	}
}

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>A detail record of a licence (table LicenseDetail), of a detail type of its licence type.</summary>
	public class LicenseDetail : Component, ILicenseDetail
	{
		public int LicenseDetailKey { get; set; } = 1;
		public ILicenseApplication LicenseApplication { get; set; }
		public ILicenseDetailType LicenseDetailType { get; set; }
		public Result CopyFrom(ILicenseDetail source) { return CopyFields(source, false, false); }
		public Result AddApplicationDetail() { return Update(); }
		public Result UpdateApplicationDetail() { return Update(); }
	}

	public class LicenseDetailCollection : ComponentCollection<LicenseDetail>, ILicenseDetailCollection
	{
		ILicenseDetail ILicenseDetailCollection.this[int index] { get { return this[index]; } }
		internal int NextKey { get { return NextItemKey; } }

		/// <summary>The details in the display order of their types.</summary>
		public Result GetSortedListByDisplayOrder(out ILicenseDetailCollection sorted)
		{
			LicenseDetailCollection list = new LicenseDetailCollection();
			foreach (LicenseDetail d in Items.OrderBy(d => ((LicenseDetailType)d.LicenseDetailType).DisplayOrder)) list.Add(d);
			sorted = list;
			return Result.Success;
		}
	}

	/// <summary>A kind of detail a licence type asks for (table LicenseDetailType).</summary>
	public class LicenseDetailType : Component, ILicenseDetailType
	{
		public int LicenseDetailTypeKey { get; set; } = 1;
		public ILicenseType LicenseType { get; set; }
		public string Description { get; set; }
		public string ClassName { get; set; }
		public bool IsShownInStartApplication { get; set; }
		public int DisplayOrder { get; set; }
		public DateTime EffectiveDate { get; set; }
		public DateTime ExpireDate { get; set; }
		public bool IsEffective { get { return Effective.On(EffectiveDate, ExpireDate); } }
		public ILicenseProcessState AddOnProcessState { get; set; }
		public IHandlerFormula AddOnConditionFormula { get; set; }
		public IAccessItem AccessItem { get; set; }
	}

	public class LicenseDetailTypeCollection : ComponentCollection<LicenseDetailType>, ILicenseDetailTypeCollection { }

	/// <summary>Whether a setup record is in effect today: from its effective date (if any) until before its expire date (if any).</summary>
	static class Effective
	{
		public static bool On(DateTime effective, DateTime expire)
		{
			DateTime today = ServerApplication.GetDateToday();
			return (Component.IsEmptyValue(effective) || effective.Date <= today) && (Component.IsEmptyValue(expire) || expire.Date > today);
		}
	}
}
