// The business license application component: conditions.
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.BusinessLicense
{
	public partial class LicenseApplication
	{
		/// <summary>
		/// Adds a condition of a type of the licence's type that is in effect, applied now by the current user's employee
		/// (approved now as well when it has an approval code).
		/// </summary>
		public Result AddCondition(ICondition condition)
		{
			Condition c = (Condition)condition;
			ConditionType type = (ConditionType)c.ConditionType;
			if (type.ConditionTypeKey <= 1 || type.LoadByKey().IsNoDataFound || type.LicenseType.LicenseTypeKey != LicenseType.LicenseTypeKey)
				return new Result(Condition.ConditionTypeNotOfLicense, ResultSeverity.Error, "Condition Type is not defined for the specified Application Type");
			if (!type.IsEffective)
				return new Result(Condition.ConditionTypeNotOfLicense, ResultSeverity.Error, "Condition type " + type.Code + " is not in effect");
			c.License = this;
			c.AppliedBy = CurrentEmployee();
			c.AppliedDateTime = ServerApplication.GetDateNow();
			c.IsComputerGenerated = false;
			c.IsSupervisorRequired = type.IsSupervisorApprovalRequired;
			Result r = StampApproval(c);
			if (r.IsSuccess) r = c.Update();
			if (r.IsSuccess && Conditions.IsLoaded) Conditions.Add(c);
			return r;
		}

		/// <summary>Saves a condition of the licence (see <see cref="UpdateConditionWithNoNextState"/>), then moves the licence on when every check of its milestone passes.</summary>
		public Result UpdateCondition(ICondition condition)
		{
			Result r = UpdateConditionWithNoNextState(condition);
			return r.IsSuccess ? r + ProcessNextState() : r;
		}

		/// <summary>Saves a condition of the licence; an approval code it did not have before approves it now.</summary>
		public Result UpdateConditionWithNoNextState(ICondition condition)
		{
			Condition c = (Condition)condition;
			c.License = this;
			Result r = StampApproval(c);
			return r.IsSuccess ? c.Update() : r;
		}

		/// <summary>Deletes a condition of the licence.</summary>
		public Result DeleteCondition(ICondition condition)
		{
			Condition c = (Condition)condition;
			Result r = c.LoadByKey();
			if (r.IsNoDataFound || c.License.LicenseKey != LicenseKey)
				return new Result(Result.NO_DATA_FOUND, ResultSeverity.Error, "License " + LicenseNumber + " has no condition " + c.ConditionKey);
			r = c.Delete();
			if (r.IsSuccess) Conditions.Load();
			return r;
		}

		/// <summary>
		/// A condition whose approval code is new (or that is not yet approved) is approved now, by the current user's
		/// employee unless its type needs a supervisor, whose approval the caller sets.
		/// </summary>
		static Result StampApproval(Condition c)
		{
			string code = c.ApprovalCode.Code.Trim();
			if (code.Length == 0 || (c.IsApproved && string.Equals(code, c.StoredApprovalCode, StringComparison.OrdinalIgnoreCase))) return Result.Success;
			c.IsApproved = true;
			c.ApprovedDateTime = ServerApplication.GetDateNow();
			if (!c.ConditionType.IsSupervisorApprovalRequired) c.ApprovedBy = CurrentEmployee();
			else if (c.ApprovedBy.EmployeeID.Trim().Length == 0)
				return new Result(Condition.SupervisorApprovalRequired, ResultSeverity.Error, "A supervisor must approve conditions of type " + c.ConditionType.Code);
			return Result.Success;
		}

		/// <summary>The current user's employee record (a copy of its own).</summary>
		static Welririx.Core.AccessControl.IEmployee CurrentEmployee()
		{
			Welririx.Core.AccessControl.Employee e = new Welririx.Core.AccessControl.Employee();
			e.EmployeeID = Welririx.UI.Web.Shell.CurrentUser.Employee.EmployeeID;
			e.LoadByKey();
			return e;
		}
	}
}
