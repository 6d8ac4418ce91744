// The licence's contacts (licensee and other applicants).
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data.Paging;

namespace Welririx.CDR.BusinessLicense
{
	public interface ILicenseContact : IComponent, ICommonApplicant, IDisposable
	{
		int ApplicantKey { get; set; }
		ILicenseApplication LicenseApplication { get; set; }
		OtherContactType ContactType { get; set; }
		IComponentCode Capacity { get; set; }
		bool IsLicensee { get; set; }
		ComponentBatchFlags BatchFlags { get; set; }
		Result CopyFrom(ILicenseContact source, bool copyKeys);
		Result CopyFrom(ILicenseContact source, bool copyKeys, bool copyChildren);
		Result DeleteLicenseContact();
		Result LoadLicenseInfoByContractorID(out DataSetPager data);
	}

	public interface ILicenseContactCollection : IComponent, IComponentCollection, IEnumerable
	{
		bool AutoPage { get; set; }
		int Count { get; }
		Result FindByKey(object key, ref ILicenseContact contact);
		Result CopyFrom(ILicenseContactCollection source);
		Result CopyFrom(ILicenseContactCollection source, bool copyKeys);
		Result GetRespAccountHolder(out ILicenseContact holder);
	}
}
