// Conditions on a licence or endorsement, their types, and supervisor approvals.
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;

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
		internal const long InvalidApprovalCode = 1275613, NoSuchEmployee = 1275614, ConditionTypeNotOfLicense = 1275615, SupervisorApprovalRequired = 1275616;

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

		/// <summary>The approval code the stored condition has ("" for a new one).</summary>
		internal string StoredApprovalCode
		{
			get { DataRow row = IsStored ? StoredRow : null; return row == null ? "" : row["ApprovalCode"].CastToString(); }
		}

		/// <summary>Saves the condition when its approval code is one of the agency's approval codes and whom it is assigned to is an employee.</summary>
		public override Result Update()
		{
			string code = ApprovalCode.Code.Trim();
			if (code.Length > 0 && !DataStore.Current.Select("ApprovalCode", null).Any(r => string.Equals(r["Code"].CastToString(), code, StringComparison.OrdinalIgnoreCase)))
				return new Result(InvalidApprovalCode, ResultSeverity.Error, "Invalid approval code " + code);
			string assignedTo = AssignedTo.EmployeeID.Trim();
			if (assignedTo.Length > 0 && AssignedTo.LoadByKey().IsNoDataFound)
				return new Result(NoSuchEmployee, ResultSeverity.Error, "No employee has the ID " + assignedTo);
			return base.Update();
		}

		internal Result Delete() { return DeleteRow(); }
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
		public DateTime EffectiveDate { get; set; }
		public DateTime ExpireDate { get; set; }
		public bool IsEffective { get { return Effective.On(EffectiveDate, ExpireDate); } }
		public ILicenseProcessState AddOnProcessState { get; set; }
		public Result ValidateConditionType() { throw new NotImplementedException("ConditionType.ValidateConditionType"); }

		/// <summary>Loads the condition type of the code set (of the licence type set, if one is); without a code, the one of the key set.</summary>
		public override Result Load()
		{
			if (Code.Trim().Length == 0) return LoadByKey();
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "ConditionType.Code", ComparisonOperator.Equals, Code.Trim()));
			if (LicenseType.LicenseTypeKey > 1)
				where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "ConditionType.LicenseTypeKey", ComparisonOperator.Equals, LicenseType.LicenseTypeKey));
			DataRow row = DataStore.Current.Select("ConditionType", where).FirstOrDefault();
			if (row == null) return Result.NoDataFound;
			ConditionTypeKey = Converter.CastToInt(row["ConditionTypeKey"]);
			return LoadByKey();
		}
	}

	/// <summary>The condition types of a licence type.</summary>
	public class ConditionTypeCollection : ComponentCollection<ConditionType>, IConditionTypeCollection
	{
		public int LicenseType { get { return ParentKeyInt; } set { ParentKey = value; } }
		protected override string ParentColumn { get { return "LicenseTypeKey"; } }
	}

	/// <summary>A supervisor's approval (of a billing account transfer or a milestone override); the change applets keep one to fill.</summary>
	public class SupervisorApproval : Component, ISupervisorApproval
	{
		public int SupervisorApprovalKey { get; set; } = 1;
		public IAccessUser Supervisor { get; set; }
		public ILicenseProcessState MilestoneFrom { get; set; }
		public ILicenseProcessState MilestoneTo { get; set; }
		/// <summary>The licence a milestone override moved, and when.</summary>
		public ILicenseApplication License { get; set; }
		public DateTime ApprovalDateTime { get; set; }
	}
}
