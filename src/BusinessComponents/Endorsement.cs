// Endorsements of a licence, their types and activities (inspections, reviews, conditions), and their codes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Property;
using Welririx.Core.AccessControl;

namespace Welririx.CDR.BusinessLicense
{
	public interface IEndorsement : IComponent
	{
		int EndorsementKey { get; set; }
		ILicenseApplication LicenseApplication { get; set; }
		IEndorsementType EndorsementType { get; set; }
		ILicenseProcessState ProcessState { get; set; }
		LicenseEndorsementStatus Status { get; set; }
		IAddress Address { get; set; }
		string Location { get; set; }
		string Comments { get; set; }
		IEmployee InitiatedBy { get; set; }
		bool IsComputerGenerated { get; set; }
		IConditionCollection Conditions { get; }
		IInspectionCollection Inspections { get; }
		IReviewCollection Reviews { get; }
		IEndorsementActivityCollection EndorsementActivities { get; }
		Result Add(bool processNextState);
		Result DeleteEndorsement();
		Result CopyFrom(IEndorsement source);
		Result CopyFrom(IEndorsement source, bool copyKeys);
		Result CopyFrom(IEndorsement source, bool copyKeys, bool copyChildren);
		Result CopyEndorsementDetail(IEndorsement source);
		Result ProcessNextState();
		Result ProcessNextState(bool statusChecked);
		Result UpdateProcessState(IStatusLog statusLog);
		bool CheckEndorsementStatus(bool showAll, ref DataTable status);
	}

	public interface IEndorsementCollection : IComponent, IComponentCollection, IEnumerable
	{
		/// <summary>The licence whose endorsements a Load reads.</summary>
		int LicenseApplication { get; set; }
		int Count { get; }
		Result RemoveByKey(object key);
		Result TransferEndorsements(ILicenseApplication source, ILicenseApplication target);
	}

	public interface IEndorsementType : IComponent
	{
		int EndorsementTypeKey { get; set; }
		string Code { get; set; }
		ILicenseType LicenseType { get; set; }
		string DetailPageName { get; set; }
		string StandardOperatingProcedure { get; set; }
		bool IsEffective { get; }
	}

	public interface IEndorsementTypeCollection : IComponent, IComponentCollection, IEnumerable
	{
	}

	/// <summary>An inspection, review or condition done for an endorsement.</summary>
	public interface IEndorsementActivity : IComponent
	{
		int ActivityKey { get; set; }
		EndorsementActivityType ActivityType { get; set; }
		IEndorsement Endorsement { get; set; }
		Result AddEndorsementActivity(ILicenseApplication license, ICondition condition);
	}

	public interface IEndorsementActivityCollection : IComponent, IComponentCollection, IEnumerable
	{
		int Count { get; }
		Result Load(DBOperativeCollection criteria);
	}

	/// <summary>The milestones of one endorsement type: set EndorsementType, then load.</summary>
	public interface IEndorsementProcessStateCollection : IComponent, IComponentCollection, IEnumerable
	{
		int EndorsementType { get; set; }
	}

	public enum LicenseEndorsementStatus
	{
		Created,
		Pending,
		Open,
		Processing,
		Issued,
		Complete,
		Closed,
		Rejected,
		Withdrawn,
		OBSOLETE
	}

	/// <summary>What an endorsement activity is: an inspection (In), a review (Rv) or a condition (Nt).</summary>
	public enum EndorsementActivityType
	{
		In,
		Rv,
		Nt
	}

	public enum CDRLicenseMessages
	{
		LICENSE_UNABLETO_UPDATE_ENDR_STAT_MILESTONE = 1275101
	}
}

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// An endorsement of a licence (table Endorsement), of an endorsement type of the licence's type. Its milestones
	/// are the milestones of the licence type used for endorsements, linked like the licence's (ProcessStateLink); its
	/// conditions, reviews and inspections are the records its activities name, its fees those that name it.
	/// </summary>
	public class Endorsement : Component, IEndorsement
	{
		/// <summary>The endorsement's milestone has no next one (callers pass over this code).</summary>
		public const long NoNextState = 4100987;
		const long NotEndorsementMilestone = 1275102;
		const string Passed = "Successful", Failed = "Failed";

		public int EndorsementKey { get; set; } = 1;
		public ILicenseApplication LicenseApplication { get; set; }
		public IEndorsementType EndorsementType { get; set; }
		public ILicenseProcessState ProcessState { get; set; } = new EndorsementMilestone();
		/// <summary>A new endorsement is pending.</summary>
		public LicenseEndorsementStatus Status { get; set; } = LicenseEndorsementStatus.Pending;
		public IAddress Address { get; set; }
		public string Location { get; set; }
		public string Comments { get; set; }
		public IEmployee InitiatedBy { get; set; }
		public bool IsComputerGenerated { get; set; }
		public IConditionCollection Conditions { get; private set; } = new EndorsementConditionCollection();
		public IInspectionCollection Inspections { get; private set; } = new EndorsementInspectionCollection();
		public IReviewCollection Reviews { get; private set; } = new EndorsementReviewCollection();
		public IEndorsementActivityCollection EndorsementActivities { get; private set; }
		/// <summary>The fees that name the endorsement.</summary>
		public ComponentCollection<Welririx.CDR.Fee> Fees { get; private set; }
		/// <summary>The changes of the endorsement's milestone and status.</summary>
		public ComponentCollection<StatusLog> StatusLogs { get; private set; }

		/// <summary>Copies the endorsement with its key (the one it is edited as).</summary>
		public Result CopyFrom(IEndorsement source) { return CopyFields(source, true, false); }
		public Result CopyFrom(IEndorsement source, bool copyKeys) { return CopyFields(source, copyKeys, false); }
		public Result CopyFrom(IEndorsement source, bool copyKeys, bool copyChildren) { return CopyFields(source, copyKeys, copyChildren); }
		/// <summary>Copies the endorsement's agency detail (its child components).</summary>
		public Result CopyEndorsementDetail(IEndorsement source)
		{
			Component from = source as Component;
			if (from != null) foreach (System.Collections.DictionaryEntry e in from.Children) Children.Add((IComponent)e.Value);
			return Result.Success;
		}

		/// <summary>Saves the endorsement; a new one without a milestone starts at the initial endorsement milestone of its type's licence type.</summary>
		public override Result Update()
		{
			if (!IsStored && ProcessState.ProcessStateKey <= 1)
			{
				DataRow initial = Milestones(EndorsementType.LicenseType.LicenseTypeKey).FirstOrDefault(m => Equals(m["IsInitialProcessState"], true));
				if (initial != null) { ProcessState.ProcessStateKey = (int)initial["ProcessStateKey"]; ProcessState.LoadByKey(); }
			}
			return base.Update();
		}

		/// <summary>Stores the new endorsement of its licence and logs it; with <paramref name="processNextState"/> it then moves on when its checks pass.</summary>
		public Result Add(bool processNextState)
		{
			Result r = BeginTransaction("AddEndorsement");
			Result step = Update();
			if (step.IsSuccess) step = LogStatus(null, "Endorsement created");
			if (!step.IsSuccess) { RollBackTransaction("AddEndorsement"); return step; }
			r += CommitTransaction("AddEndorsement");
			if (processNextState)
			{
				int key = ProcessState.ProcessStateKey;
				Result next = ProcessNextState();
				if (next.Code == NoNextState) ProcessState.ProcessStateKey = key;
				else if (!next.IsSuccess) return next;
			}
			return r;
		}

		/// <summary>Deletes the endorsement; one with activities stays, marked obsolete.</summary>
		public Result DeleteEndorsement()
		{
			if (EndorsementActivities.Count == 0) return DeleteRow();
			Status = LicenseEndorsementStatus.OBSOLETE;
			return Update();
		}

		/// <summary>Moves the endorsement to its next milestone when every check of its milestone passes (it stays otherwise).</summary>
		public Result ProcessNextState()
		{
			DataTable status = null;
			if (CheckEndorsementStatus(false, ref status)) return Result.Success;
			return ProcessNextState(true);
		}

		/// <summary>Moves the endorsement to the milestone that follows its own (<paramref name="statusChecked"/>: its checks have passed) and logs it.</summary>
		public Result ProcessNextState(bool statusChecked)
		{
			if (!statusChecked) return ProcessNextState();
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "ProcessStateLink.ProcessStateKey", ComparisonOperator.Equals, ProcessState.ProcessStateKey));
			LicenseProcessState current = CurrentMilestone();
			DataRow link = current == null ? null : DataStore.Current.Select("ProcessStateLink", where).FirstOrDefault();
			if (link == null)
			{
				// a last milestone is processed: it is cleared (its caller loads the current one again)
				if (current != null) ProcessState.ProcessStateKey = 0;
				return new Result(NoNextState, ResultSeverity.Error, "Endorsement milestone " + ProcessState.Code + " has no next milestone");
			}
			string from = ProcessState.Code;
			ProcessState.ProcessStateKey = Converter.CastToInt(link["NextProcessStateKey"]);
			Result r = ProcessState.LoadByKey() + BeginTransaction("ProcessNextState");
			Result step = Update();
			if (step.IsSuccess) step = LogStatus(null, "Milestone " + from + " completed");
			if (!step.IsSuccess) { RollBackTransaction("ProcessNextState"); return step; }
			return r + CommitTransaction("ProcessNextState");
		}

		/// <summary>
		/// Saves the endorsement with the endorsement milestone of its licence's type whose code its milestone holds, and
		/// its status, and logs the change in <paramref name="statusLog"/> (with its comments).
		/// </summary>
		public Result UpdateProcessState(IStatusLog statusLog)
		{
			if (!LicenseApplication.IsLoaded) LicenseApplication.LoadByKey();
			int type = LicenseApplication.LicenseType.LicenseTypeKey;
			LicenseProcessState state = new LicenseProcessState();
			state.LicenseType.LicenseTypeKey = type;
			state.Code = ProcessState.Code;
			Result r = state.Load();
			if (!r.IsSuccess || r.IsNoDataFound || state.LicenseType.LicenseTypeKey != type || !state.IsUsedForEndorsement)
				return new Result(NotEndorsementMilestone, ResultSeverity.Error, "Milestone " + ProcessState.Code + " is not an endorsement milestone of license type " + LicenseApplication.LicenseType.LicenseType);
			ProcessState = state;
			r = BeginTransaction("UpdateProcessState");
			Result step = Update();
			if (step.IsSuccess) step = LogStatus((StatusLog)statusLog, null);
			if (!step.IsSuccess) { RollBackTransaction("UpdateProcessState"); return step; }
			return r + CommitTransaction("UpdateProcessState");
		}

		/// <summary>
		/// The checks of the endorsement's milestone that are in effect, each computed from the endorsement's own records:
		/// a row per check (key 0) and a row per record it looks at. Columns: status, title, itemDescription, itemStatus,
		/// type (Condition, Fee, Review, Inspection), key, dpDesc, processStateKey (the check's key), assignedTo, dueDate,
		/// sop, itemType. Without <paramref name="showAll"/> only what fails is listed. True when something fails.
		/// </summary>
		public bool CheckEndorsementStatus(bool showAll, ref DataTable status)
		{
			status = new DataTable("EndorsementStatus");
			foreach (string c in new[] { "status", "title", "itemDescription", "itemStatus", "type", "key", "dpDesc", "processStateKey", "assignedTo", "dueDate", "sop", "itemType" })
				status.Columns.Add(c, c == "key" || c == "processStateKey" ? typeof(int) : typeof(string));
			LicenseProcessState milestone = CurrentMilestone();
			bool failing = false;
			if (milestone == null) return failing;
			foreach (ProcessStateStatusCheck check in milestone.ProcessStateStatusChecks)
			{
				if (!check.IsEffective) continue;
				string type;
				List<object[]> items = CheckItems(check.CheckType, out type);
				int failed = items.Count(i => (string)i[0] != Passed);
				// a review or inspection must have been done to have passed
				bool none = items.Count == 0 && (type == "Review" || type == "Inspection");
				failing |= failed > 0 || none;
				if (showAll || failed > 0 || none)
					status.Rows.Add(failed > 0 || none ? Failed : Passed, check.Description, "", none ? "None on file" : failed > 0 ? failed + " of " + items.Count + " not met" : "Met",
						type, 0, "", check.ProcessStateStatusCheckKey, "", "", "", "");
				foreach (object[] i in items.Where(i => showAll || (string)i[0] != Passed))
					status.Rows.Add(i[0], check.Description, i[1], i[2], type, i[3], "", check.ProcessStateStatusCheckKey, i[4], i[5], "", type);
			}
			return failing;
		}

		/// <summary>The endorsement's records a check looks at (status, description, item status, key, assigned to, due date), and their kind.</summary>
		List<object[]> CheckItems(LicenseProcessStateCheckType check, out string type)
		{
			List<object[]> items = new List<object[]>();
			switch (check)
			{
				case LicenseProcessStateCheckType.StatusConditionPass:
					type = "Condition";
					foreach (Condition c in Conditions)
						items.Add(Item(c.IsApproved, ((ConditionType)c.ConditionType).Description, c.IsApproved ? "Approved" : "Not approved", c.ConditionKey, "", DateTime.MinValue));
					break;
				case LicenseProcessStateCheckType.StatusFeePass:
					type = "Fee";
					foreach (Welririx.CDR.Fee f in Fees)
						items.Add(Item(f.AmountPaid >= f.Amount, f.Description, f.AmountPaid >= f.Amount ? "Paid" : "Due " + (f.Amount - f.AmountPaid).ToString("0.00", CultureInfo.InvariantCulture), f.FeeKey, "", DateTime.MinValue));
					break;
				case LicenseProcessStateCheckType.StatusReviewPass:
					type = "Review";
					foreach (Review v in Reviews)
						items.Add(Item(v.Status == "Passed", v.Description, v.Status, v.ReviewKey, v.AssignedTo, v.DueDate));
					break;
				case LicenseProcessStateCheckType.StatusInspectionPass:
					type = "Inspection";
					foreach (Inspection i in Inspections)
						items.Add(Item(i.Status == "Passed", i.Description, i.Status, i.InspectionKey, i.AssignedTo, i.ScheduledDate));
					break;
				case LicenseProcessStateCheckType.StatusConditionFail:
					// a condition left unapproved fails the milestone (this build's conditions have no other failed state)
					type = "Condition";
					foreach (Condition c in Conditions)
						items.Add(Item(c.IsApproved, ((ConditionType)c.ConditionType).Description, c.IsApproved ? "Approved" : "Not approved", c.ConditionKey, "", DateTime.MinValue));
					break;
				case LicenseProcessStateCheckType.StatusEndorsement:
					// the endorsement's own status: issued or complete
					type = "Endorsement";
					items.Add(Item(Status == LicenseEndorsementStatus.Issued || Status == LicenseEndorsementStatus.Complete, ((EndorsementType)EndorsementType).Description, Status.ToString(), EndorsementKey, "", DateTime.MinValue));
					break;
				case LicenseProcessStateCheckType.CaseInformation:
					// the open Code Enforcement cases at the endorsement's site: that product is not purchased, so none is open
					type = "Open Case";
					break;
				case LicenseProcessStateCheckType.RenewalDateFormula:
					// the next renewal date comes from the check's formula: no formula handler is set up, so nothing to meet
					type = "Next Renewal Date";
					break;
				default:
					throw new NotImplementedException("Endorsement.CheckEndorsementStatus: " + check + " checks");
			}
			return items;
		}

		static object[] Item(bool passed, string description, string itemStatus, int key, string assignedTo, DateTime due)
		{
			string dueDate = IsEmptyValue(due) || due == DateTime.MinValue ? "" : due.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			return new object[] { passed ? Passed : Failed, description, itemStatus, key, assignedTo, dueDate };
		}

		/// <summary>The endorsement's milestone, when it is an endorsement milestone of its licence's type.</summary>
		LicenseProcessState CurrentMilestone()
		{
			if (!LicenseApplication.IsLoaded) LicenseApplication.LoadByKey();
			LicenseProcessState current = new LicenseProcessState();
			current.ProcessStateKey = ProcessState.ProcessStateKey;
			Result r = current.LoadByKey();
			return r.IsSuccess && !r.IsNoDataFound && current.IsUsedForEndorsement && current.LicenseType.LicenseTypeKey == LicenseApplication.LicenseType.LicenseTypeKey ? current : null;
		}

		/// <summary>The endorsement milestones of a licence type (rows of LicenseProcessState).</summary>
		internal static IEnumerable<DataRow> Milestones(int licenseTypeKey)
		{
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseProcessState.LicenseTypeKey", ComparisonOperator.Equals, licenseTypeKey));
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseProcessState.IsUsedForEndorsement", ComparisonOperator.Equals, true));
			return DataStore.Current.Select("LicenseProcessState", where);
		}

		/// <summary>Logs the endorsement's milestone and status (in <paramref name="log"/> when given, with its comments unless others are given).</summary>
		Result LogStatus(StatusLog log, string comments)
		{
			log = log ?? new StatusLog();
			log.License = LicenseApplication;
			log.Endorsement = this;
			log.ProcessState = ProcessState;
			log.BusinessLicenseStatus.Code = Status.ToString();
			log.LogDateTime = ServerApplication.GetDateNow();
			log.UserName = Welririx.UI.Web.Shell.CurrentUser == null ? "" : Welririx.UI.Web.Shell.CurrentUser.UserName;
			if (comments != null) log.Comments = comments;
			return log.Update();
		}

		/// <summary>Criteria on <paramref name="keyField"/> for the records that the activities of that type of the endorsement <paramref name="owner"/> name.</summary>
		internal static DBOperativeCollection ActivityCriteria(Component owner, EndorsementActivityType type, string keyField)
		{
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "EndorsementActivity.EndorsementKey", ComparisonOperator.Equals, owner == null ? null : owner.PrimaryKey));
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "EndorsementActivity.ActivityType", ComparisonOperator.Equals, type.ToString()));
			DBOperativeCollection records = new DBOperativeCollection();
			records.Add(new IDOperativeByCommonID("CDR.BusinessLicense", keyField, ComparisonOperator.In, DataStore.Current.Select("EndorsementActivity", where).Select(r => r["ActivityKey"]).ToList()));
			return records;
		}
	}

	/// <summary>The endorsements of a licence (set LicenseApplication, then load), or endorsements gathered to transfer.</summary>
	public class EndorsementCollection : ComponentCollection<Endorsement>, IEndorsementCollection
	{
		const long NotTransferable = 1275103;

		public int LicenseApplication { get { return ParentKeyInt; } set { ParentKey = value; } }
		protected override string ParentColumn { get { return "LicenseKey"; } }

		/// <summary>
		/// Moves the endorsements of the collection from <paramref name="source"/> to <paramref name="target"/>, a licence of the
		/// same type; only endorsements of the source past Created and Pending move.
		/// </summary>
		public Result TransferEndorsements(ILicenseApplication source, ILicenseApplication target)
		{
			if (source.LicenseKey <= 1 || target.LicenseKey <= 1 || source.LicenseKey == target.LicenseKey || source.LicenseType.LicenseTypeKey != target.LicenseType.LicenseTypeKey)
				return new Result(NotTransferable, ResultSeverity.Error, "Endorsements move only to another license of the same type");
			foreach (Endorsement e in Items)
			{
				if (e.LicenseApplication.LicenseKey != source.LicenseKey)
					return new Result(NotTransferable, ResultSeverity.Error, "Endorsement " + e.EndorsementKey + " is not an endorsement of license " + source.LicenseNumber);
				if (e.Status == LicenseEndorsementStatus.Created || e.Status == LicenseEndorsementStatus.Pending)
					return new Result(NotTransferable, ResultSeverity.Error, "Endorsement " + e.EndorsementKey + " is " + e.Status + ": it cannot be transferred");
			}
			Result r = Result.Success;
			foreach (Endorsement e in Items)
			{
				e.LicenseApplication = target;
				r += e.Update();
			}
			return r;
		}
	}

	/// <summary>A kind of endorsement a licence type offers (table EndorsementType).</summary>
	public class EndorsementType : Component, IEndorsementType
	{
		public int EndorsementTypeKey { get; set; } = 1;
		public string Code { get; set; }
		public string Description { get; set; }
		public ILicenseType LicenseType { get; set; }
		public string DetailPageName { get; set; }
		public string StandardOperatingProcedure { get; set; }
		public DateTime EffectiveDate { get; set; }
		public DateTime ExpireDate { get; set; }
		public bool IsEffective { get { return Effective.On(EffectiveDate, ExpireDate); } }
		protected override string IDProperty { get { return "Code"; } }

		/// <summary>Loads the type of the code set, of the licence type set when one is.</summary>
		public override Result LoadByID()
		{
			if (LicenseType.LicenseTypeKey <= 1) return base.LoadByID();
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "EndorsementType.Code", ComparisonOperator.Equals, Code.Trim()));
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "EndorsementType.LicenseTypeKey", ComparisonOperator.Equals, LicenseType.LicenseTypeKey));
			DataRow row = DataStore.Current.Select("EndorsementType", where).FirstOrDefault();
			if (row == null) return Result.NoDataFound;
			EndorsementTypeKey = (int)row["EndorsementTypeKey"];
			return LoadByKey();
		}
	}

	public class EndorsementTypeCollection : ComponentCollection<EndorsementType>, IEndorsementTypeCollection { }

	/// <summary>The endorsement milestones of the licence type of an endorsement type (set EndorsementType, then load).</summary>
	public class EndorsementProcessStateCollection : ComponentCollection<LicenseProcessState>, IEndorsementProcessStateCollection
	{
		public int EndorsementType { get { return ParentKeyInt; } set { ParentKey = value; } }
		protected override string ParentColumn { get { return null; } }

		public override Result Load()
		{
			EndorsementType type = new EndorsementType();
			type.EndorsementTypeKey = EndorsementType;
			Result r = type.LoadByKey();
			if (!r.IsSuccess || r.IsNoDataFound) { Clear(); return Result.NoDataFound; }
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseProcessState.ProcessStateKey", ComparisonOperator.In,
				Endorsement.Milestones(type.LicenseType.LicenseTypeKey).Select(m => m["ProcessStateKey"]).ToList()));
			return Load(where);
		}
	}

	/// <summary>An endorsement's link to a condition (Nt), review (Rv) or inspection (In) of its licence (table EndorsementActivity).</summary>
	public class EndorsementActivity : Component, IEndorsementActivity
	{
		public int EndorsementActivityKey { get; set; } = 1;
		/// <summary>The key of the condition, review or inspection.</summary>
		public int ActivityKey { get; set; }
		public EndorsementActivityType ActivityType { get; set; }
		public IEndorsement Endorsement { get; set; }

		/// <summary>Adds the new condition to the licence and links it to the endorsement.</summary>
		public Result AddEndorsementActivity(ILicenseApplication license, ICondition condition)
		{
			Result r = BeginTransaction("AddEndorsementActivity");
			Result step = license.AddCondition(condition);
			if (step.IsSuccess)
			{
				ActivityType = EndorsementActivityType.Nt;
				ActivityKey = condition.ConditionKey;
				step = Update();
			}
			if (!step.IsSuccess) { RollBackTransaction("AddEndorsementActivity"); return step; }
			return r + CommitTransaction("AddEndorsementActivity");
		}
	}

	public class EndorsementActivityCollection : ComponentCollection<EndorsementActivity>, IEndorsementActivityCollection { }

	/// <summary>The conditions an endorsement's activities name.</summary>
	public class EndorsementConditionCollection : ConditionCollection
	{
		protected override string ParentColumn { get { return null; } }
		public override Result Load() { return Load(Endorsement.ActivityCriteria(Owner, EndorsementActivityType.Nt, "Condition.ConditionKey")); }
	}

	/// <summary>The reviews an endorsement's activities name.</summary>
	public class EndorsementReviewCollection : ReviewCollection
	{
		protected override string ParentColumn { get { return null; } }
		public override Result Load() { return Load(Endorsement.ActivityCriteria(Owner, EndorsementActivityType.Rv, "Review.ReviewKey")); }
	}

	/// <summary>The inspections an endorsement's activities name.</summary>
	public class EndorsementInspectionCollection : InspectionCollection
	{
		protected override string ParentColumn { get { return null; } }
		public override Result Load() { return Load(Endorsement.ActivityCriteria(Owner, EndorsementActivityType.In, "Inspection.InspectionKey")); }
	}
}
