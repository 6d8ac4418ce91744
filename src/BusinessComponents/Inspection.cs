// Inspections and reviews of a licence, inspection types and periodic inspection schedules.
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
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

	/// <summary>An inspection of a licence (table Inspection).</summary>
	public class Inspection : Component, IInspection
	{
		public int InspectionKey { get; set; } = 1;
		public ILicenseApplication LicenseApplication { get; set; }
		public string Description { get; set; }
		public string Status { get; set; }
		public string AssignedTo { get; set; }
		public DateTime ScheduledDate { get; set; }
		public int SeriesNumber { get; set; }
		public bool IsPartial { get; set; }
	}

	public class InspectionCollection : ComponentCollection<Inspection>, IInspectionCollection { }

	/// <summary>A review of a licence (table Review).</summary>
	public class Review : Component, IReview
	{
		public int ReviewKey { get; set; } = 1;
		public ILicenseApplication LicenseApplication { get; set; }
		public string Description { get; set; }
		public string Status { get; set; }
		public string AssignedTo { get; set; }
		public DateTime DueDate { get; set; }
		public int SeriesNumber { get; set; }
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
