// The business license application component: milestones, status and status checks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.BusinessLicense
{
	public partial class LicenseApplication
	{
		const long MilestoneNotOfType = 1275601, StatusCodeNotFound = 1275602, NoNextMilestone = 1275617;
		const string Passed = "Successful", Failed = "Failed";

		/// <summary>
		/// Moves the licence to the next milestone of its current one, with that milestone's status, and logs
		/// the move, when every check of the current milestone passes; otherwise the licence stays. A stored licence
		/// works from its stored record of its key, so fields the caller's copy holds are not written back.
		/// </summary>
		public Result ProcessNextState()
		{
			Result stored = LicenseKey > 1 ? LoadByKey() : Result.Success;
			if (!stored.IsSuccess) return stored;
			if (!IsCurrentMilestoneValid())
				return new Result(MilestoneNotOfType, ResultSeverity.Information, "License " + LicenseNumber + " has no milestone of its type");
			DataTable failing = null;
			Result r = CheckLicenseStatus(false, ref failing, new ArrayList());
			if (!r.IsSuccess || failing.Rows.Count > 0) return r;
			ILicenseProcessState next;
			r = GetNextProcessState(out next);
			if (next == null) return r;
			string from = ProcessState.Code;
			ProcessState = next;
			BusinessLicenseStatus.Code = next.BusinessLicenseStatus.Code;
			r = BusinessLicenseStatus.LoadByKey();
			r += BeginTransaction("ProcessNextState");
			Result step = Update();
			if (step.IsSuccess) step = LogStatus("Milestone " + from + " completed");
			if (!step.IsSuccess) { RollBackTransaction("ProcessNextState"); return step; }
			return r + CommitTransaction("ProcessNextState");
		}

		/// <summary>
		/// A supervisor's override: moves the licence to the next milestone of its current one, with that milestone's status,
		/// whatever its checks say; the approval (supervisor, milestones, when) is stored and the move logged
		/// (from the stored licence of its key, as above).
		/// </summary>
		public Result ProcessNextState(ISupervisorApproval approval)
		{
			Result stored = LicenseKey > 1 ? LoadByKey() : Result.Success;
			if (!stored.IsSuccess) return stored;
			ILicenseProcessState next;
			GetNextProcessState(out next);
			if (next == null || ProcessState.IsCompletedProcessState)
				return new Result(NoNextMilestone, ResultSeverity.Error, "License " + LicenseNumber + " has no next milestone");
			SupervisorApproval record = (SupervisorApproval)approval;
			record.License = this;
			record.MilestoneFrom = ProcessState;
			record.MilestoneTo = next;
			record.ApprovalDateTime = ServerApplication.GetDateNow();
			string from = ProcessState.Code;
			ProcessState = next;
			BusinessLicenseStatus.Code = next.BusinessLicenseStatus.Code;
			Result r = BusinessLicenseStatus.LoadByKey();
			r += BeginTransaction("ProcessNextStateOverride");
			Result step = Update();
			if (step.IsSuccess) step = record.Update();
			if (step.IsSuccess) step = LogStatus("Milestone " + from + " overridden by supervisor " + approval.Supervisor.UserName);
			if (!step.IsSuccess) { RollBackTransaction("ProcessNextStateOverride"); return step; }
			return r + CommitTransaction("ProcessNextStateOverride");
		}

		/// <summary>The milestone that follows the licence's current one (NoDataFound and null when none does).</summary>
		public Result GetNextProcessState(out ILicenseProcessState nextState)
		{
			nextState = null;
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "ProcessStateLink.ProcessStateKey", ComparisonOperator.Equals, ProcessState.ProcessStateKey));
			DataRow link = DataStore.Current.Select("ProcessStateLink", where).FirstOrDefault();
			if (link == null) return Result.NoDataFound;
			LicenseProcessState next = new LicenseProcessState();
			next.ProcessStateKey = Converter.CastToInt(link["NextProcessStateKey"]);
			Result r = next.LoadByKey();
			if (r.IsSuccess && !r.IsNoDataFound) nextState = next;
			return r;
		}

		/// <summary>Whether the licence's milestone is a stored milestone of the licence's type.</summary>
		public bool IsCurrentMilestoneValid()
		{
			return CurrentMilestone() != null;
		}

		LicenseProcessState CurrentMilestone()
		{
			LicenseProcessState current = new LicenseProcessState();
			current.ProcessStateKey = ProcessState.ProcessStateKey;
			Result r = current.LoadByKey();
			return r.IsSuccess && !r.IsNoDataFound && current.LicenseType.LicenseTypeKey == LicenseType.LicenseTypeKey ? current : null;
		}

		/// <summary>
		/// The checks of the licence's current milestone that are in effect, each computed from the licence's own
		/// records: a row per check (key 0) and a row per record it looks at, then a row per required field left
		/// empty. Columns: status, title, itemDescription, itemStatus, type, key, dpDesc, processStateKey (the
		/// check's key, linking its records to it), assignedTo, dueDate, sop, inspRevType, seriesNum, isPartial.
		/// Without <paramref name="showAll"/> only what fails is listed.
		/// </summary>
		public Result CheckLicenseStatus(bool showAll, ref DataTable status, ArrayList statusCodes)
		{
			status = new DataTable("LicenseStatus");
			foreach (string c in new[] { "status", "title", "itemDescription", "itemStatus", "type", "key", "dpDesc", "processStateKey", "assignedTo", "dueDate", "sop", "inspRevType", "seriesNum", "isPartial" })
				status.Columns.Add(c, c == "key" || c == "processStateKey" ? typeof(int) : typeof(string));
			LicenseProcessState milestone = CurrentMilestone();
			if (milestone == null) return Result.NoDataFound;
			foreach (ProcessStateStatusCheck check in milestone.ProcessStateStatusChecks)
			{
				if (!check.IsEffective) continue;
				List<object[]> items = CheckItems(check.CheckType);
				int failed = items.Count(i => (string)i[0] != Passed);
				// an inspection or review must have been done to have passed
				bool none = items.Count == 0 && (check.CheckType == LicenseProcessStateCheckType.StatusInspectionPass || check.CheckType == LicenseProcessStateCheckType.StatusReviewPass);
				int checkKey = check.ProcessStateStatusCheckKey;
				if (showAll || failed > 0 || none)
					status.Rows.Add(failed > 0 || none ? Failed : Passed, check.Description, "", none ? "None on file" : failed > 0 ? failed + " of " + items.Count + " not met" : "Met",
						TypeName(check.CheckType), 0, "", checkKey, "", "", "", "", "", "");
				foreach (object[] i in items.Where(i => showAll || (string)i[0] != Passed))
					status.Rows.Add(i[0], check.Description, i[1], i[2], TypeName(check.CheckType), i[3], "", checkKey, i[4], i[5], "", i[6], i[7], i[8]);
			}
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "ProcessStateRequiredField.ProcessStateKey", ComparisonOperator.Equals, milestone.ProcessStateKey));
			foreach (DataRow field in DataStore.Current.Select("ProcessStateRequiredField", where))
				if (!IsFilled(field["Field"].CastToString()))
					status.Rows.Add(Failed, "Required field", field["Description"], "Required", "Required", 0, "", milestone.ProcessStateKey, "", "", "", "", "", "");
			return Result.Success;
		}

		/// <summary>The licence's records a check of <paramref name="type"/> looks at: status, description, item status, key, assigned to, due date, type, series number, partial.</summary>
		List<object[]> CheckItems(LicenseProcessStateCheckType type)
		{
			List<object[]> items = new List<object[]>();
			switch (type)
			{
				case LicenseProcessStateCheckType.StatusConditionPass:
					foreach (Condition c in Conditions)
						items.Add(Item(c.IsApproved, ((ConditionType)c.ConditionType).Description, c.IsApproved ? "Approved" : "Not approved", c.ConditionKey, "", DateTime.MinValue, c.ConditionType.Code, "", ""));
					break;
				case LicenseProcessStateCheckType.StatusFeePass:
					foreach (Welririx.CDR.Fee f in Application.Fees)
						items.Add(Item(f.AmountPaid >= f.Amount, f.Description, f.AmountPaid >= f.Amount ? "Paid" : "Due " + (f.Amount - f.AmountPaid).ToString("0.00", CultureInfo.InvariantCulture), f.FeeKey, "", DateTime.MinValue, "", "", ""));
					break;
				case LicenseProcessStateCheckType.StatusReviewPass:
					foreach (Review v in Reviews)
						items.Add(Item(v.Status == "Passed", v.Description, v.Status, v.ReviewKey, v.AssignedTo, v.DueDate, v.ReviewType.Code, v.SeriesNumber.ToString(CultureInfo.InvariantCulture), ""));
					break;
				case LicenseProcessStateCheckType.StatusInspectionPass:
					foreach (Inspection i in Inspections)
						items.Add(Item(i.Status == "Passed", i.Description, i.Status, i.InspectionKey, i.AssignedTo, i.ScheduledDate, i.InspectionType.Code, i.SeriesNumber.ToString(CultureInfo.InvariantCulture), i.IsPartial ? "Yes" : "No"));
					break;
				case LicenseProcessStateCheckType.StatusEndorsement:
					foreach (Endorsement e in Endorsements)
						items.Add(Item(e.Status == LicenseEndorsementStatus.Issued || e.Status == LicenseEndorsementStatus.Complete, ((EndorsementType)e.EndorsementType).Description,
							e.Status.ToString(), e.EndorsementKey, "", DateTime.MinValue, e.EndorsementType.Code, "", ""));
					break;
				case LicenseProcessStateCheckType.StatusConditionFail:
					// a condition left unapproved fails the milestone (this build's conditions have no other failed state)
					foreach (Condition c in Conditions)
						items.Add(Item(c.IsApproved, ((ConditionType)c.ConditionType).Description, c.IsApproved ? "Approved" : "Not approved", c.ConditionKey, "", DateTime.MinValue, c.ConditionType.Code, "", ""));
					break;
				case LicenseProcessStateCheckType.CaseInformation:
					// the open Code Enforcement cases at the licence's sites: that product is not purchased, so none is open
				case LicenseProcessStateCheckType.RenewalDateFormula:
					// the next renewal date comes from the check's formula: no formula handler is set up, so nothing to meet
					break;
				default:
					throw new NotImplementedException("LicenseApplication.CheckLicenseStatus: " + type + " checks");
			}
			return items;
		}

		/// <summary>The type the check-status grids know a check by: "Open Case", "Next Renewal Date", else the check type's name.</summary>
		static string TypeName(LicenseProcessStateCheckType type)
		{
			if (type == LicenseProcessStateCheckType.CaseInformation) return "Open Case";
			return type == LicenseProcessStateCheckType.RenewalDateFormula ? "Next Renewal Date" : type.ToString();
		}

		static object[] Item(bool passed, string description, string itemStatus, int key, string assignedTo, DateTime due, string type, string seriesNum, string isPartial)
		{
			string dueDate = IsEmptyValue(due) || due == DateTime.MinValue ? "" : due.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			return new object[] { passed ? Passed : Failed, description, itemStatus, key, assignedTo, dueDate, type, seriesNum, isPartial };
		}

		/// <summary>Whether the licence's field of that name holds a value (a text, or a record).</summary>
		bool IsFilled(string field)
		{
			object value = GetType().GetProperty(field).GetValue(this);
			IComponent record = value as IComponent;
			return record != null ? !IsEmptyKey(record.PrimaryKey) : value != null && Convert.ToString(value, CultureInfo.InvariantCulture).Trim().Length > 0;
		}

		/// <summary>
		/// Saves the licence with the milestone of its type whose code its milestone holds and the status it holds
		/// (that milestone's status when none), and logs the change with the comments of <paramref name="statusLog"/>.
		/// </summary>
		public Result UpdateProcessState(IStatusLog statusLog)
		{
			LicenseProcessState state = new LicenseProcessState();
			state.LicenseType.LicenseTypeKey = LicenseType.LicenseTypeKey;
			state.Code = ProcessState.Code;
			Result r = state.Load();
			if (!r.IsSuccess || r.IsNoDataFound || state.LicenseType.LicenseTypeKey != LicenseType.LicenseTypeKey)
				return new Result(MilestoneNotOfType, ResultSeverity.Error, "Milestone " + ProcessState.Code + " is not a milestone of license type " + LicenseType.LicenseType);
			ProcessState = state;
			if (BusinessLicenseStatus.Code.Trim().Length == 0) BusinessLicenseStatus.Code = state.BusinessLicenseStatus.Code;
			r = BusinessLicenseStatus.LoadByKey();
			if (r.IsNoDataFound)
				return new Result(StatusCodeNotFound, ResultSeverity.Error, "Status code " + BusinessLicenseStatus.Code + " does not exist");
			r += BeginTransaction("UpdateProcessState");
			Result step = Update();
			if (step.IsSuccess) step = LogStatus(((StatusLog)statusLog).Comments);
			if (!step.IsSuccess) { RollBackTransaction("UpdateProcessState"); return step; }
			return r + CommitTransaction("UpdateProcessState");
		}

		/// <summary>
		/// Gives each licence of <paramref name="licenses"/> (keys) the milestone code and status code this licence holds
		/// (either may be empty: the licence's milestone stays; its status follows the milestone), each logged; all or none.
		/// </summary>
		public Result UpdateStatusMilestoneForMultipleApplications(ArrayList licenses, IStatusLog statusLog, bool mixedTypes)
		{
			string milestone = ProcessState.Code.Trim(), code = BusinessLicenseStatus.Code.Trim();
			Result r = BeginTransaction("UpdateStatusMilestoneForMultipleApplications");
			foreach (object key in licenses)
			{
				LicenseApplication license = new LicenseApplication();
				license.LicenseKey = Converter.CastToInt(key);
				Result step = license.LoadByKey();
				if (step.IsSuccess)
				{
					if (milestone.Length > 0) license.ProcessState.Code = milestone;
					license.BusinessLicenseStatus.Code = code;
					StatusLog log = new StatusLog();
					log.Comments = ((StatusLog)statusLog).Comments;
					step = license.UpdateProcessState(log);
				}
				if (!step.IsSuccess)
				{
					RollBackTransaction("UpdateStatusMilestoneForMultipleApplications");
					return new Result(step.Code, step.Severity, "License " + license.LicenseNumber + ": " + step.Description);
				}
			}
			return r + CommitTransaction("UpdateStatusMilestoneForMultipleApplications");
		}
	}
}
