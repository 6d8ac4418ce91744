// The licence's contacts (licensee and other applicants).
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data.Paging;
using System.Linq;
using Welririx.Resources;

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

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>An applicant of a licence (table LicenseContact): a contact in a role; the licensee is the primary applicant.</summary>
	public class LicenseContact : Component, ILicenseContact
	{
		public int ApplicantKey { get; set; } = 1;
		public ILicenseApplication LicenseApplication { get; set; }
		public IContact Contact { get; set; }
		public OtherContactType ContactType { get; set; }
		public IComponentCode Capacity { get; set; }
		public bool IsLicensee { get; set; }
		public bool IsRespAccountHolder { get; set; }
		public ComponentBatchFlags BatchFlags { get; set; }

		/// <summary>The licence, as the common CDR code sees it.</summary>
		ICommonApplication ICommonApplicant.CommonApplication { get { return LicenseApplication; } set { LicenseApplication = value as ILicenseApplication; } }
		/// <summary>The primary applicant of a licence is its licensee.</summary>
		bool ICommonApplicant.IsPrimary { get { return IsLicensee; } set { IsLicensee = value; } }

		/// <summary>The same contact in the same role.</summary>
		public bool CompareApplicant(ICommonApplicant other)
		{
			LicenseContact o = other as LicenseContact;
			return o != null && o.Contact.ContactKey == Contact.ContactKey && o.ContactType == ContactType && o.IsLicensee == IsLicensee;
		}

		/// <summary>Saves the applicant; the licensee's contact becomes the licence's licensee (saved with the licence).</summary>
		public override Result Update()
		{
			Result r = base.Update();
			if (r.IsSuccess && IsLicensee && LicenseApplication != null) LicenseApplication.Licensee.ContactKey = Contact.ContactKey;
			return r;
		}

		public Result CopyFrom(ICommonApplicant source) { return CopyFields(source, true, false); }
		public Result CopyFrom(ILicenseContact source, bool copyKeys) { return CopyFields(source, copyKeys, false); }
		public Result CopyFrom(ILicenseContact source, bool copyKeys, bool copyChildren) { return CopyFields(source, copyKeys, copyChildren); }
		public Result Delete() { return DeleteRow(); }
		public Result DeleteLicenseContact() { return DeleteRow(); }

		/// <summary>The licences of which the contractor whose id is set in Contact is an applicant (NoDataFound when none).</summary>
		public Result LoadLicenseInfoByContractorID(out DataSetPager data)
		{
			Welririx.Core.Data.DBOperativeCollection where = new Welririx.Core.Data.DBOperativeCollection();
			where.Add(new Welririx.Core.Data.IDOperativeByCommonID("CDR.BusinessLicense", "LicenseContact.Contact.ContractorId", Welririx.Core.Data.ComparisonOperator.Equals, Contact.Identity.ContractorId));
			ArrayList keys = new ArrayList(Welririx.Core.Data.DataStore.Current.Select("LicenseContact", where).Select(r => r["LicenseKey"]).Distinct().ToArray());
			return Welririx.CDR.BusinessLicense.LicenseApplication.APInfo(Welririx.Core.Data.DataStore.Current.Select("LicenseApplication", null).Where(r => keys.Contains(r["LicenseKey"])), out data);
		}
		public void Dispose() { }
	}

	/// <summary>The applicants of a licence; also its common CDR contact links.</summary>
	public class LicenseContactCollection : ComponentCollection<LicenseContact>, ILicenseContactCollection, ICommonApplicantCollection
	{
		/// <summary>Whether the applicants are read a page at a time (all are read here).</summary>
		public bool AutoPage { get; set; }

		public Result FindByKey(object key, ref ILicenseContact contact) { return FindItem(key, ref contact); }

		public Result CopyFrom(ILicenseContactCollection source) { return CopyFrom(source, true); }

		/// <summary>Adds a copy of each applicant of <paramref name="source"/>.</summary>
		public Result CopyFrom(ILicenseContactCollection source, bool copyKeys)
		{
			Result r = Result.Success;
			foreach (LicenseContact c in source)
			{
				LicenseContact copy = new LicenseContact();
				r += copy.CopyFrom(c, copyKeys);
				r += Add(copy);
			}
			return r;
		}

		/// <summary>The applicant who is the responsible account holder (NoDataFound when none is).</summary>
		public Result GetRespAccountHolder(out ILicenseContact holder)
		{
			holder = Items.FirstOrDefault(c => c.IsRespAccountHolder);
			return holder == null ? Result.NoDataFound : Result.Success;
		}
	}
}
