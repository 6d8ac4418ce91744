// Stand-in of Welririx CDR (the maker's common CDR product): the shared helpers of the CDR modules
// (filter codes, applicant validation, responsible account holder).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;

namespace Welririx.CDR
{
	public static class CDRUtils
	{
		/// <summary>
		/// Whether <paramref name="code"/> is one of the filter codes of the group allowed for the application type:
		/// the license categories linked to the license type (table LicenseTypeCatLink).
		/// </summary>
		public static bool ValidateFilterCode(CDRProductFamily family, CDRFilterCodeGroupType group, string applicationType, string code, User user)
		{
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("CDR", "LicenseTypeCatLink.LicenseType.LicenseType", ComparisonOperator.Equals, applicationType));
			where.Add(new IDOperativeByCommonID("CDR", "LicenseTypeCatLink.LicenseCategory", ComparisonOperator.Equals, code));
			return DataStore.Current.Select("LicenseTypeCatLink", where).Length > 0;
		}
		/// <summary>
		/// Checks an applicant change against the application's applicants: the same contact in the same
		/// role twice is an error; a new primary applicant while another is primary asks to confirm the change
		/// (code 2290981); a new responsible account holder while another is one asks to confirm (2290982).
		/// </summary>
		public static Result ValidateApplicants(ICommonApplication application, ICommonApplicationType applicationType, ICommonApplicant applicant, CDRApplicantChangeAction action)
		{
			List<ICommonApplicant> others = ((IEnumerable)application.ContactLinks).Cast<ICommonApplicant>()
				.Where(a => a != applicant && !Equals(Convert.ToString(a.PrimaryKey), Convert.ToString(applicant.PrimaryKey))).ToList();
			if (others.Any(a => a.CompareApplicant(applicant)))
				return new Result(2290980L, ResultSeverity.Error, "The contact is already an applicant in that role");
			if (applicant.IsPrimary && others.Any(a => a.IsPrimary))
				return new Result(2290981L, ResultSeverity.Information, "Another applicant is the primary applicant");
			if (applicant.IsRespAccountHolder && others.Any(a => a.IsRespAccountHolder))
				return new Result(2290982L, ResultSeverity.Information, "Another applicant is the responsible account holder");
			return Result.Success;
		}
		/// <summary>Makes <paramref name="applicant"/> the application's responsible account holder.</summary>
		public static Result SetRespAccountHolder(ICommonApplication application, ICommonApplicant applicant, short accountType) { throw new NotImplementedException("CDRUtils.SetRespAccountHolder"); }
	}
}
