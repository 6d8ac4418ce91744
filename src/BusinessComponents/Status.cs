// Status codes and their links, the status log, milestones (process states) and their status checks.
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.BusinessLicense
{
	public interface IStatusCode : IComponent
	{
		string Code { get; set; }
	}

	public interface IStatusCodeCollection : IComponent, IComponentCollection, IEnumerable
	{
	}

	/// <summary>A status code allowed for a licence type.</summary>
	public interface IStatusCodeLink : IComponent
	{
		ILicenseType LicenseTypeKey { get; set; }
		IStatusCode StatusCode { get; set; }
	}

	/// <summary>The status code links of one licence type: set LicenseTypeKey, then load.</summary>
	public interface IStatusCodeLinkCollection : IComponent, IComponentCollection, IEnumerable
	{
		int LicenseTypeKey { get; set; }
		Result Load(DBOperativeCollection criteria);
	}

	/// <summary>A change of status and milestone, logged for a licence or an endorsement.</summary>
	public interface IStatusLog : IComponent
	{
		ILicenseApplication License { get; set; }
		IEndorsement Endorsement { get; set; }
	}

	/// <summary>A milestone's own fields.</summary>
	public interface ILicenseProcessStateBase : IComponent
	{
		int ProcessStateKey { get; set; }
		string Code { get; set; }
		string Comments { get; set; }
		ILicenseType LicenseType { get; set; }
		IStatusCode BusinessLicenseStatus { get; set; }
		bool IsInitialProcessState { get; set; }
		bool IsCompletedProcessState { get; set; }
		bool IsUsedForEndorsement { get; set; }
	}

	public interface ILicenseProcessState : ILicenseProcessStateBase
	{
		IProcessStateStatusCheckCollection ProcessStateStatusChecks { get; }
	}

	public interface IProcessStateStatusCheck : IComponent
	{
		LicenseProcessStateCheckType CheckType { get; set; }
		bool IsEffective { get; }
		IHandlerFormula CheckFormula { get; set; }
		IProcessStateCaseStatusCheckCollection ProcessStateCaseStatusChecks { get; }
	}

	/// <summary>The status checks of one milestone: set ProcessState, then load.</summary>
	public interface IProcessStateStatusCheckCollection : IComponent, IComponentCollection, IEnumerable
	{
		int ProcessState { get; set; }
	}

	/// <summary>A case status that a milestone's status check looks for.</summary>
	public interface IProcessStateCaseStatusCheck : IComponent
	{
		string CaseInfoStatus { get; set; }
	}

	public interface IProcessStateCaseStatusCheckCollection : IComponent, IComponentCollection, IEnumerable
	{
	}

	/// <summary>What a milestone's status check looks at.</summary>
	public enum LicenseProcessStateCheckType
	{
		CaseInformation,
		StatusEndorsement,
		StatusConditionPass,
		StatusConditionFail,
		StatusFeePass,
		StatusInspectionPass,
		StatusReviewPass,
		RenewalDateFormula
	}

	/// <summary>The older names of the status check types.</summary>
	public static class ProcessStateChecks
	{
		public const LicenseProcessStateCheckType CheckOpenCase = LicenseProcessStateCheckType.CaseInformation;
		public const LicenseProcessStateCheckType CheckConditions = LicenseProcessStateCheckType.StatusConditionPass;
		public const LicenseProcessStateCheckType CheckConditionsStatus = LicenseProcessStateCheckType.StatusConditionFail;
		public const LicenseProcessStateCheckType CheckFees = LicenseProcessStateCheckType.StatusFeePass;
		public const LicenseProcessStateCheckType CheckInspections = LicenseProcessStateCheckType.StatusInspectionPass;
		public const LicenseProcessStateCheckType CheckReviews = LicenseProcessStateCheckType.StatusReviewPass;
		public const LicenseProcessStateCheckType CheckEndorsements = LicenseProcessStateCheckType.StatusEndorsement;
		public const LicenseProcessStateCheckType CheckEndorsementStatus = LicenseProcessStateCheckType.StatusEndorsement;
	}

	/// <summary>What the next-milestone list of the scheduled task is filtered by.</summary>
	public enum ProcessLicenseNextStateFilterBy
	{
		LicenseType
	}
}
