// Stand-in of Welririx CDR (the maker's common CDR product): the shared helpers of the CDR modules
// (filter codes, applicant validation, responsible account holder).
using System;
using Welririx.Core;

namespace Welririx.CDR
{
	public static class CDRUtils
	{
		/// <summary>Whether <paramref name="code"/> is one of the filter codes of the group allowed for the application type.</summary>
		public static bool ValidateFilterCode(CDRProductFamily family, CDRFilterCodeGroupType group, string applicationType, string code, User user) { throw new NotImplementedException("CDRUtils.ValidateFilterCode"); }
		/// <summary>Checks an applicant change against the application type's rules; the result code tells which confirmation the change needs.</summary>
		public static Result ValidateApplicants(ICommonApplication application, ICommonApplicationType applicationType, ICommonApplicant applicant, CDRApplicantChangeAction action) { throw new NotImplementedException("CDRUtils.ValidateApplicants"); }
		/// <summary>Makes <paramref name="applicant"/> the application's responsible account holder.</summary>
		public static Result SetRespAccountHolder(ICommonApplication application, ICommonApplicant applicant, short accountType) { throw new NotImplementedException("CDRUtils.SetRespAccountHolder"); }
	}
}
