// Inspections and reviews of a licence, inspection types and periodic inspection schedules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;

namespace Welririx.CDR.BusinessLicense
{
	public interface IInspectionBase : IComponent
	{
		int InspectionKey { get; set; }
		ILicenseApplication LicenseApplication { get; set; }
	}

	public interface IInspection : IInspectionBase
	{
	}

	public interface IInspectionCollection : IComponent, IComponentCollection, IEnumerable
	{
	}

	public interface IReviewBase : IComponent
	{
		int ReviewKey { get; set; }
		ILicenseApplication LicenseApplication { get; set; }
	}

	public interface IReview : IReviewBase
	{
	}

	public interface IReviewCollection : IComponent, IComponentCollection, IEnumerable
	{
	}

	public interface IInspectionType : IComponent
	{
		int InspectionTypeKey { get; set; }
		string Code { get; set; }
		ILicenseType LicenseType { get; set; }
	}

	public interface IInspectionTypeCollection : IComponent, IComponentCollection, IEnumerable
	{
	}

	public interface IReviewType : IComponent
	{
		int ReviewTypeKey { get; set; }
		string Code { get; set; }
		ILicenseType LicenseType { get; set; }
	}

	public interface IPeriodicInspectionSchedule : IComponent
	{
		int PeriodicInspectionScheduleKey { get; set; }
		ILicenseApplication LicenseApplication { get; set; }
		IInspectionType InspectionType { get; set; }
		IPeriodicInspectionScheduleSetup PeriodicInspectionScheduleSetup { get; set; }
		ITimeSchedule TimeSchedule { get; set; }
		DateTime NextScheduled { get; set; }
		Result Add();
	}

	public interface IPeriodicInspectionScheduleCollection : IComponent, IComponentCollection, IEnumerable
	{
	}

	public interface IPeriodicInspectionScheduleSetup : IComponent
	{
		int PeriodicInspectionScheduleSetupKey { get; set; }
		IInspectionType InspectionType { get; set; }
	}

	public interface IPeriodicInspectionScheduleSetupCollection : IComponent, IComponentCollection, IEnumerable
	{
	}
}

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>A kind of inspection of a licence type (table InspectionType); its code is its ID.</summary>
	public class InspectionType : Component, IInspectionType
	{
		public int InspectionTypeKey { get; set; } = 1;
		public string Code { get; set; }
		public string Description { get; set; }
		public ILicenseType LicenseType { get; set; }
		protected override string IDProperty { get { return "Code"; } }
	}

	/// <summary>The inspection types of a licence type.</summary>
	public class InspectionTypeCollection : ComponentCollection<InspectionType>, IInspectionTypeCollection { }

	/// <summary>A kind of review of a licence type (table ReviewType); its code is its ID.</summary>
	public class ReviewType : Component, IReviewType
	{
		public int ReviewTypeKey { get; set; } = 1;
		public string Code { get; set; }
		public string Description { get; set; }
		public ILicenseType LicenseType { get; set; }
		protected override string IDProperty { get { return "Code"; } }
	}

	/// <summary>The review types of a licence type.</summary>
	public class ReviewTypeCollection : ComponentCollection<ReviewType> { }

	/// <summary>
	/// What an inspection and a review of a licence share: the licence, a type of the licence's type, an assignee, a
	/// date and a description when created (Scheduled); the result (Passed or Failed, what the status checks count),
	/// its date and a comment when done.
	/// </summary>
	public abstract class LicenseActivity : Component
	{
		public const string Scheduled = "Scheduled", Passed = "Passed", Failed = "Failed";
		public const long NoTypeChosen = 1275801, TypeNotOfLicenseType = 1275802, NotAResult = 1275803;

		public ILicenseApplication LicenseApplication { get; set; }
		public string Description { get; set; }
		public string Status { get; set; }
		public string AssignedTo { get; set; }
		public int SeriesNumber { get; set; }
		public DateTime ResultDate { get; set; }
		public string Comments { get; set; }

		/// <summary>"inspection" or "review".</summary>
		protected abstract string Noun();
		/// <summary>The table of the activity's types.</summary>
		protected abstract string TypeTable();
		protected abstract string TypeCode();
		protected abstract int TypeKey();
		/// <summary>Points the activity at the stored type of that key.</summary>
		protected abstract Result SetType(int typeKey);
		protected abstract EndorsementActivityType ActivityType();

		/// <summary>
		/// Stores the new activity for its licence: the type chosen must be one of the licence type's; the activity is
		/// Scheduled, numbered after the licence's others of its type, and described as its type when no description is
		/// given. With <paramref name="endorsement"/> it is linked to that endorsement too.
		/// </summary>
		public Result Add(IEndorsement endorsement)
		{
			string code = (TypeCode() ?? "").Trim();
			if (code.Length == 0) return new Result(NoTypeChosen, ResultSeverity.Error, "Select the " + Noun() + " type.");
			LicenseApplication license = new LicenseApplication();
			license.LicenseKey = LicenseApplication.LicenseKey;
			Result r = license.LoadByKey();
			if (!r.IsSuccess || r.IsNoDataFound) return r;
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", TypeTable() + ".LicenseTypeKey", ComparisonOperator.Equals, license.LicenseType.LicenseTypeKey));
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", TypeTable() + ".Code", ComparisonOperator.Equals, code));
			DataRow type = DataStore.Current.Select(TypeTable(), where).FirstOrDefault();
			if (type == null)
				return new Result(TypeNotOfLicenseType, ResultSeverity.Error, code + " is not one of the " + Noun() + " types of license type " + ((ILicenseType)license.LicenseType).LicenseType);
			r = SetType(Converter.CastToInt(type[TypeTable() + "Key"]));
			if ((Description ?? "").Trim().Length == 0) Description = type["Description"].CastToString();
			Status = Scheduled;
			where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", TableName + ".LicenseKey", ComparisonOperator.Equals, license.LicenseKey));
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", TableName + "." + TypeTable() + "Key", ComparisonOperator.Equals, TypeKey()));
			SeriesNumber = DataStore.Current.Select(TableName, where).Count() + 1;
			r += BeginTransaction("Add" + TableName);
			Result step = Update();
			if (step.IsSuccess && endorsement != null)
			{
				EndorsementActivity link = new EndorsementActivity();
				link.Endorsement = endorsement;
				link.ActivityType = ActivityType();
				link.ActivityKey = Converter.CastToInt(PrimaryKey);
				step = link.Update();
			}
			if (!step.IsSuccess) { RollBackTransaction("Add" + TableName); return step; }
			return r + CommitTransaction("Add" + TableName);
		}

		/// <summary>Records the result of each activity: Passed or Failed, its date (today when none) and a comment; all or none.</summary>
		public static Result RecordResults(IEnumerable<LicenseActivity> activities, string status, DateTime date, string comments)
		{
			if (status != Passed && status != Failed)
				return new Result(NotAResult, ResultSeverity.Error, "Choose the result: " + Passed + " or " + Failed + ".");
			if (IsEmptyValue(date) || date == DateTime.MinValue) date = ServerApplication.GetDateNow().Date;
			List<LicenseActivity> list = activities.ToList();
			if (list.Count == 0) return Result.NoDataFound;
			Result r = list[0].BeginTransaction("RecordResults");
			foreach (LicenseActivity a in list)
			{
				a.Status = status;
				a.ResultDate = date;
				a.Comments = comments;
				Result step = a.Update();
				if (!step.IsSuccess) { list[0].RollBackTransaction("RecordResults"); return step; }
			}
			return r + list[0].CommitTransaction("RecordResults");
		}
	}

	/// <summary>An inspection of a licence (table Inspection), of one of the licence type's inspection types.</summary>
	public class Inspection : LicenseActivity, IInspection
	{
		public int InspectionKey { get; set; } = 1;
		public IInspectionType InspectionType { get; set; }
		public DateTime ScheduledDate { get; set; }
		public bool IsPartial { get; set; }

		protected override string Noun() { return "inspection"; }
		protected override string TypeTable() { return "InspectionType"; }
		protected override string TypeCode() { return InspectionType.Code; }
		protected override int TypeKey() { return InspectionType.InspectionTypeKey; }
		protected override Result SetType(int typeKey) { InspectionType.InspectionTypeKey = typeKey; return InspectionType.LoadByKey(); }
		protected override EndorsementActivityType ActivityType() { return EndorsementActivityType.In; }
	}

	public class InspectionCollection : ComponentCollection<Inspection>, IInspectionCollection { }

	/// <summary>A review of a licence (table Review), of one of the licence type's review types.</summary>
	public class Review : LicenseActivity, IReview
	{
		public int ReviewKey { get; set; } = 1;
		public IReviewType ReviewType { get; set; }
		public DateTime DueDate { get; set; }

		protected override string Noun() { return "review"; }
		protected override string TypeTable() { return "ReviewType"; }
		protected override string TypeCode() { return ReviewType.Code; }
		protected override int TypeKey() { return ReviewType.ReviewTypeKey; }
		protected override Result SetType(int typeKey) { ReviewType.ReviewTypeKey = typeKey; return ReviewType.LoadByKey(); }
		protected override EndorsementActivityType ActivityType() { return EndorsementActivityType.Rv; }
	}

	public class ReviewCollection : ComponentCollection<Review>, IReviewCollection { }

	/// <summary>A licence's periodic inspection (table PeriodicInspectionSchedule): its inspection type, the setup it follows and its recurrence.</summary>
	public class PeriodicInspectionSchedule : Component, IPeriodicInspectionSchedule
	{
		public int PeriodicInspectionScheduleKey { get; set; } = 1;
		public ILicenseApplication LicenseApplication { get; set; }
		public IInspectionType InspectionType { get; set; }
		public IPeriodicInspectionScheduleSetup PeriodicInspectionScheduleSetup { get; set; }
		public ITimeSchedule TimeSchedule { get; set; }
		public DateTime EffectiveDate { get; set; }
		public DateTime ExpireDate { get; set; }
		public string AssignedTo { get; set; }
		public bool IsAutoAssign { get; set; }
		public bool IsOnHold { get; set; }
		public DateTime NextScheduled { get; set; }
		public string Comments { get; set; }
		/// <summary>Stores the new schedule on its licence.</summary>
		public Result Add() { return Update(); }
	}

	public class PeriodicInspectionScheduleCollection : ComponentCollection<PeriodicInspectionSchedule>, IPeriodicInspectionScheduleCollection { }

	/// <summary>A periodic inspection a licence type sets up (table PeriodicInspectionScheduleSetup), in effect from EffectiveDate until ExpireDate.</summary>
	public class PeriodicInspectionScheduleSetup : Component, IPeriodicInspectionScheduleSetup
	{
		public int PeriodicInspectionScheduleSetupKey { get; set; } = 1;
		public ILicenseType LicenseType { get; set; }
		public IInspectionType InspectionType { get; set; }
		public string Description { get; set; }
		public DateTime EffectiveDate { get; set; }
		public DateTime ExpireDate { get; set; }
	}

	/// <summary>The periodic inspection setups of a licence type.</summary>
	public class PeriodicInspectionScheduleSetupCollection : ComponentCollection<PeriodicInspectionScheduleSetup>, IPeriodicInspectionScheduleSetupCollection { }
}
