// Licence details (agency-defined detail records), their types and change log.
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;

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
