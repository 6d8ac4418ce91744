// The licence's professional licenses: the ones it requires (table LicenseRequiredLicense) and the contractor
// licenses associated with it (table LicenseContractorLicense, each pointing at a record of the Professional
// License product).
using System;
using System.Collections;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.ProfessionalLicensing;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>A professional license that a licence requires: its type and why.</summary>
	public interface ILicenseRequiredLicense : IComponent
	{
		int LicenseRequiredLicenseKey { get; set; }
		string LicenseType { get; set; }
		string Comments { get; set; }
	}

	public interface ILicenseRequiredLicenseCollection : IComponent, IComponentCollection, IEnumerable
	{
		int Count { get; }
	}

	/// <summary>A contractor license associated with a licence.</summary>
	public interface ILicenseContractorLicense : IComponent
	{
		int LicenseContractorLicenseKey { get; set; }
		IProfessionalLicense ProfessionalLicense { get; set; }
	}

	public interface ILicenseContractorLicenseCollection : IComponent, IComponentCollection, IEnumerable
	{
		int Count { get; }
		Result AddContractorLicense(string licenseNumber);
		Result RemoveByKey(object key);
	}

	public class LicenseRequiredLicense : Component, ILicenseRequiredLicense
	{
		public int LicenseRequiredLicenseKey { get; set; } = 1;
		public string LicenseType { get; set; }
		public string Comments { get; set; }
	}

	/// <summary>The professional licenses a licence requires.</summary>
	public class LicenseRequiredLicenseCollection : ComponentCollection<LicenseRequiredLicense>, ILicenseRequiredLicenseCollection
	{
	}

	public class LicenseContractorLicense : Component, ILicenseContractorLicense
	{
		public int LicenseContractorLicenseKey { get; set; } = 1;
		public IProfessionalLicense ProfessionalLicense { get; set; }
	}

	/// <summary>The contractor licenses associated with a licence.</summary>
	public class LicenseContractorLicenseCollection : ComponentCollection<LicenseContractorLicense>, ILicenseContractorLicenseCollection
	{
		public const long ContractorLicenseNotFound = 1275201;
		public const long ContractorLicenseExpired = 1275202;
		public const long ContractorLicenseAlreadyAssociated = 1275203;

		/// <summary>
		/// Associates the contractor license of that number with the licence: it must be a license of the
		/// Professional License product, not expired (it counts through its expiry date), and not associated yet.
		/// </summary>
		public Result AddContractorLicense(string licenseNumber)
		{
			ProfessionalLicense license = new ProfessionalLicense();
			license.LicenseNumber = (licenseNumber ?? "").Trim();
			Result r = license.LicenseNumber.Length == 0 ? Result.NoDataFound : license.LoadByID();
			if (r.IsNoDataFound)
				return new Result(ContractorLicenseNotFound, ResultSeverity.Error, "No contractor license of this number was found.");
			if (!r.IsSuccess) return r;
			if (!IsEmptyValue(license.ExpireDate) && license.ExpireDate.Date < ServerApplication.GetDateNow().Date)
				return new Result(ContractorLicenseExpired, ResultSeverity.Error, "Expired contractor license");
			if (Items.Any(c => c.ProfessionalLicense.ProfessionalLicenseKey == license.ProfessionalLicenseKey))
				return new Result(ContractorLicenseAlreadyAssociated, ResultSeverity.Error, "This contractor license is already associated with the license.");
			LicenseContractorLicense link = new LicenseContractorLicense();
			link.LicenseContractorLicenseKey = NextItemKey;
			link.ProfessionalLicense = license;
			return Add(link);
		}
	}

	public partial class LicenseApplication
	{
		/// <summary>The professional licenses the licence requires.</summary>
		public ILicenseRequiredLicenseCollection RequiredLicenses { get; private set; }
		/// <summary>The contractor licenses associated with the licence.</summary>
		public ILicenseContractorLicenseCollection ContractorLicenses { get; private set; }
	}
}
