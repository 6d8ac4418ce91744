// Endorsements of a licence, their types and activities (inspections, reviews, conditions), and their codes.
using System;
using System.Collections;
using System.Data;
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
