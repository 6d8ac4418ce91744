// Conditions on a licence or endorsement, their types, and supervisor approvals.
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;

namespace Welririx.CDR.BusinessLicense
{
	public interface ICondition : IComponent
	{
		int ConditionKey { get; set; }
		ILicenseApplication License { get; set; }
		IConditionType ConditionType { get; set; }
		IComponentCode ApprovalCode { get; set; }
		bool IsApproved { get; set; }
		bool IsSupervisorRequired { get; set; }
		bool IsComputerGenerated { get; set; }
		IEmployee AppliedBy { get; set; }
		IEmployee ApprovedBy { get; set; }
		IEmployee AssignedTo { get; set; }
		DateTime AppliedDateTime { get; set; }
		DateTime ApprovedDateTime { get; set; }
		string Comments { get; set; }
	}

	public interface IConditionCollection : IComponent, IComponentCollection, IEnumerable
	{
	}

	public interface IConditionType : IComponent
	{
		int ConditionTypeKey { get; set; }
		string Code { get; set; }
		ILicenseType LicenseType { get; set; }
		bool IsSupervisorApprovalRequired { get; set; }
		ILicenseProcessState AddOnProcessState { get; set; }
		Result ValidateConditionType();
	}

	/// <summary>The condition types of one licence type: set LicenseType, then load.</summary>
	public interface IConditionTypeCollection : IComponent, IComponentCollection, IEnumerable
	{
		int LicenseType { get; set; }
	}

	/// <summary>The supervisor's approval fields: who approved and from which milestone to which.</summary>
	public interface ISupervisorApprovalBase : IComponent
	{
		int SupervisorApprovalKey { get; set; }
		IAccessUser Supervisor { get; set; }
		ILicenseProcessState MilestoneFrom { get; set; }
		ILicenseProcessState MilestoneTo { get; set; }
	}

	public interface ISupervisorApproval : ISupervisorApprovalBase
	{
	}
}

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>A condition on a licence (table Condition).</summary>
	public class Condition : Component, ICondition
	{
		public int ConditionKey { get; set; } = 1;
		public ILicenseApplication License { get; set; }
		public IConditionType ConditionType { get; set; }
		public IComponentCode ApprovalCode { get; set; }
		public bool IsApproved { get; set; }
		public bool IsSupervisorRequired { get; set; }
		public bool IsComputerGenerated { get; set; }
		public IEmployee AppliedBy { get; set; }
		public IEmployee ApprovedBy { get; set; }
		public IEmployee AssignedTo { get; set; }
		public DateTime AppliedDateTime { get; set; }
		public DateTime ApprovedDateTime { get; set; }
		public string Comments { get; set; }
	}

	public class ConditionCollection : ComponentCollection<Condition>, IConditionCollection { }

	/// <summary>A kind of condition a licence type sets (table ConditionType).</summary>
	public class ConditionType : Component, IConditionType
	{
		public int ConditionTypeKey { get; set; } = 1;
		public string Code { get; set; }
		public string Description { get; set; }
		public ILicenseType LicenseType { get; set; }
		public bool IsSupervisorApprovalRequired { get; set; }
		public ILicenseProcessState AddOnProcessState { get; set; }
		public Result ValidateConditionType() { throw new NotImplementedException("ConditionType.ValidateConditionType"); }
	}

	/// <summary>A supervisor's approval (of a billing account transfer or a milestone override); the change applets keep one to fill.</summary>
	public class SupervisorApproval : Component, ISupervisorApproval
	{
		public int SupervisorApprovalKey { get; set; } = 1;
		public IAccessUser Supervisor { get; set; }
		public ILicenseProcessState MilestoneFrom { get; set; }
		public ILicenseProcessState MilestoneTo { get; set; }
	}
}
