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

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>An endorsement of a licence (table Endorsement), of an endorsement type of the licence's type.</summary>
	public class Endorsement : Component, IEndorsement
	{
		public int EndorsementKey { get; set; } = 1;
		public ILicenseApplication LicenseApplication { get; set; }
		public IEndorsementType EndorsementType { get; set; }
		public ILicenseProcessState ProcessState { get; set; }
		public LicenseEndorsementStatus Status { get; set; }
		public IAddress Address { get; set; }
		public string Location { get; set; }
		public string Comments { get; set; }
		public IEmployee InitiatedBy { get; set; }
		public bool IsComputerGenerated { get; set; }
		public IConditionCollection Conditions { get; private set; }
		public IInspectionCollection Inspections { get; private set; }
		public IReviewCollection Reviews { get; private set; }
		public IEndorsementActivityCollection EndorsementActivities { get; private set; }

		public Result CopyFrom(IEndorsement source) { return CopyFields(source, false, false); }
		public Result CopyFrom(IEndorsement source, bool copyKeys) { return CopyFields(source, copyKeys, false); }
		public Result CopyFrom(IEndorsement source, bool copyKeys, bool copyChildren) { return CopyFields(source, copyKeys, copyChildren); }
		/// <summary>Copies the endorsement's agency detail (its child components).</summary>
		public Result CopyEndorsementDetail(IEndorsement source)
		{
			Component from = source as Component;
			if (from != null) foreach (System.Collections.DictionaryEntry e in from.Children) Children.Add((IComponent)e.Value);
			return Result.Success;
		}
		public Result Add(bool processNextState) { throw new NotImplementedException("Endorsement.Add"); }
		public Result DeleteEndorsement() { throw new NotImplementedException("Endorsement.DeleteEndorsement"); }
		public Result ProcessNextState() { throw new NotImplementedException("Endorsement.ProcessNextState"); }
		public Result ProcessNextState(bool statusChecked) { throw new NotImplementedException("Endorsement.ProcessNextState"); }
		public Result UpdateProcessState(IStatusLog statusLog) { throw new NotImplementedException("Endorsement.UpdateProcessState"); }
		public bool CheckEndorsementStatus(bool showAll, ref DataTable status) { throw new NotImplementedException("Endorsement.CheckEndorsementStatus"); }
	}

	public class EndorsementCollection : ComponentCollection<Endorsement>, IEndorsementCollection
	{
		public int LicenseApplication { get { return ParentKeyInt; } set { ParentKey = value; } }
		public Result TransferEndorsements(ILicenseApplication source, ILicenseApplication target) { throw new NotImplementedException("EndorsementCollection.TransferEndorsements"); }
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
	}

	public class EndorsementTypeCollection : ComponentCollection<EndorsementType>, IEndorsementTypeCollection { }
}
