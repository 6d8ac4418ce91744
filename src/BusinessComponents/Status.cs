// Status codes and their links, the status log, milestones (process states) and their status checks.
using System;
using System.Collections;
using System.Linq;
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

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>A status code (table StatusCode, keyed by its code).</summary>
	public class StatusCode : Component, IStatusCode
	{
		public string Code { get; set; }
		public string Description { get; set; }
		protected override string KeyProperty { get { return "Code"; } }
	}

	/// <summary>The agency's status codes.</summary>
	public class StatusCodeCollection : ComponentCollection<StatusCode>, IStatusCodeCollection
	{
		/// <summary>Loads every status code.</summary>
		public override Result Load() { return Load(new DBOperativeCollection()); }
	}

	/// <summary>A status code allowed for a licence type (table StatusCodeLink).</summary>
	public class StatusCodeLink : Component, IStatusCodeLink
	{
		public int StatusCodeLinkKey { get; set; } = 1;
		public ILicenseType LicenseTypeKey { get; set; }
		public IStatusCode StatusCode { get; set; }
	}

	public class StatusCodeLinkCollection : ComponentCollection<StatusCodeLink>, IStatusCodeLinkCollection
	{
		public int LicenseTypeKey { get { return ParentKeyInt; } set { ParentKey = value; } }
		protected override string ParentColumn { get { return "LicenseTypeKey"; } }

		/// <summary>Loads the links of the licence type set, or every link when no type is set.</summary>
		public override Result Load() { return IsEmptyKey(ParentKey) ? Load((DBOperativeCollection)null) : base.Load(); }
	}

	/// <summary>A change of status and milestone of a licence or an endorsement (table StatusLog).</summary>
	public class StatusLog : Component, IStatusLog
	{
		public int StatusLogKey { get; set; } = 1;
		public ILicenseApplication License { get; set; }
		public IEndorsement Endorsement { get; set; }
		public ILicenseProcessState ProcessState { get; set; }
		public IStatusCode BusinessLicenseStatus { get; set; }
		public DateTime LogDateTime { get; set; }
		public string UserName { get; set; }
		public string Comments { get; set; }
	}

	/// <summary>The status log of a licence (its status and milestone history).</summary>
	public class StatusLogCollection : ComponentCollection<StatusLog> { }

	/// <summary>A milestone of a licence type (table LicenseProcessState).</summary>
	public class LicenseProcessState : Component, ILicenseProcessState
	{
		public int ProcessStateKey { get; set; } = 1;
		public string Code { get; set; }
		public string Comments { get; set; }
		public ILicenseType LicenseType { get; set; }
		public IStatusCode BusinessLicenseStatus { get; set; }
		public bool IsInitialProcessState { get; set; }
		public bool IsCompletedProcessState { get; set; }
		public bool IsUsedForEndorsement { get; set; }
		public IProcessStateStatusCheckCollection ProcessStateStatusChecks { get; private set; }

		/// <summary>Loads the milestone of the code set (of the licence type set, if one is); without a code, the one of the key set.</summary>
		public override Result Load()
		{
			if (Code.Trim().Length == 0) return LoadByKey();
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseProcessState.Code", ComparisonOperator.Equals, Code.Trim()));
			if (LicenseType.LicenseTypeKey > 1)
				where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseProcessState.LicenseTypeKey", ComparisonOperator.Equals, LicenseType.LicenseTypeKey));
			if (ForEndorsement)
				where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseProcessState.IsUsedForEndorsement", ComparisonOperator.Equals, true));
			System.Data.DataRow row = DataStore.Current.Select("LicenseProcessState", where).FirstOrDefault();
			if (row == null) return Result.NoDataFound;
			ProcessStateKey = Converter.CastToInt(row["ProcessStateKey"]);
			return LoadByKey();
		}

		public override Result LoadByID() { return Load(); }

		/// <summary>Whether only the milestones used for endorsements load by code.</summary>
		protected virtual bool ForEndorsement { get { return false; } }
	}

	/// <summary>An endorsement's milestone: by its code only the milestones used for endorsements load.</summary>
	public class EndorsementMilestone : LicenseProcessState
	{
		protected override string TableName { get { return "LicenseProcessState"; } }
		protected override bool ForEndorsement { get { return true; } }
	}

	/// <summary>A check a licence must pass before it leaves a milestone (table ProcessStateStatusCheck).</summary>
	public class ProcessStateStatusCheck : Component, IProcessStateStatusCheck
	{
		public int ProcessStateStatusCheckKey { get; set; } = 1;
		public LicenseProcessStateCheckType CheckType { get; set; }
		public string Description { get; set; }
		public DateTime EffectiveDate { get; set; }
		public DateTime ExpireDate { get; set; }
		public bool IsEffective { get { return Effective.On(EffectiveDate, ExpireDate); } }
		public IHandlerFormula CheckFormula { get; set; }
		public IProcessStateCaseStatusCheckCollection ProcessStateCaseStatusChecks { get; private set; }
	}

	public class ProcessStateStatusCheckCollection : ComponentCollection<ProcessStateStatusCheck>, IProcessStateStatusCheckCollection
	{
		public int ProcessState { get { return ParentKeyInt; } set { ParentKey = value; } }
		protected override string ParentColumn { get { return "ProcessStateKey"; } }
	}

	/// <summary>A case status that a status check looks for (table ProcessStateCaseStatusCheck).</summary>
	public class ProcessStateCaseStatusCheck : Component, IProcessStateCaseStatusCheck
	{
		public int ProcessStateCaseStatusCheckKey { get; set; } = 1;
		public string CaseInfoStatus { get; set; }
	}

	public class ProcessStateCaseStatusCheckCollection : ComponentCollection<ProcessStateCaseStatusCheck>, IProcessStateCaseStatusCheckCollection { }
}
