// Stand-in of Welririx Professional License (the maker's product for contractors' and other professional
// licenses): the license record the module reads, from the store's ProfessionalLicense table.
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.ProfessionalLicensing
{
	/// <summary>A professional (contractor) license: its number, holder, type and expiry date.</summary>
	public interface IProfessionalLicense : IComponent
	{
		int ProfessionalLicenseKey { get; set; }
		string LicenseNumber { get; set; }
		string Holder { get; set; }
		string LicenseType { get; set; }
		DateTime ExpireDate { get; set; }
		Result LoadByID();
	}

	/// <summary>A professional license of the store (table ProfessionalLicense); its ID is its number.</summary>
	public class ProfessionalLicense : Component, IProfessionalLicense
	{
		public int ProfessionalLicenseKey { get; set; } = 1;
		public string LicenseNumber { get; set; }
		public string Holder { get; set; }
		public string LicenseType { get; set; }
		public DateTime ExpireDate { get; set; }

		protected override string IDProperty { get { return "LicenseNumber"; } }
	}
}
