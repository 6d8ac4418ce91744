// The licence application (the business licence itself) and its parent/child links: interfaces and codes.
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Property;
using Welririx.AssetManagement;
using Welririx.Resources;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>The licence application's own fields.</summary>
	public interface ILicenseApplicationBase : IComponent
	{
		int LicenseKey { get; set; }
		string LicenseNumber { get; set; }
		string BusinessName { get; set; }
		string DBAName { get; set; }
		string Comments { get; set; }
		string Location { get; set; }
		DateTime LicenseDateTime { get; set; }
		DateTime ExpireDateTime { get; set; }
		LicenseBusinessType TypeOfBusiness { get; set; }
		ILicenseType LicenseType { get; set; }
		ILicenseCategory LicenseCategory { get; set; }
		IStatusCode BusinessLicenseStatus { get; set; }
		ILicenseProcessState ProcessState { get; set; }
		IPriority Priority { get; set; }
		IContact Licensee { get; set; }
		IAddress Address { get; set; }
		IAsset Asset { get; set; }
		Welririx.AssetManagement.Building.IFloorDetail BuildingFloor { get; set; }
		Welririx.AssetManagement.Building.IRoomDetail BuildingRoom { get; set; }
		double LinearFromFeet { get; set; }
		double LinearToFeet { get; set; }
		double LinearFromMeters { get; set; }
		double LinearToMeters { get; set; }
	}

	public interface ILicenseApplication : ILicenseApplicationBase, ICommonApplication
	{
		IAssociatedPropertyCollection AssociatedProperties { get; }
		IAssociatedPropertyCollection AssociatedSites { get; }
		IAssociatedPropertyCollection LinkedSites { get; }
		ILicenseContactCollection LicenseContacts { get; }
		IEndorsementCollection Endorsements { get; }
		IConditionCollection Conditions { get; }
		IInspectionCollection Inspections { get; }
		IReviewCollection Reviews { get; }
		ILicenseDetailCollection LicenseDetails { get; }
		IPeriodicInspectionScheduleCollection PeriodicInspections { get; }
		IParentChildRelationshipCollection ParentRelationships { get; }
		IParentChildRelationshipCollection ChildrenRelationships { get; }
		ILicenseRequiredLicenseCollection RequiredLicenses { get; }
		ILicenseContractorLicenseCollection ContractorLicenses { get; }

		Result ClearAgencyChildren();
		Result CheckInDatabase();
		Result CopyFrom(ILicenseApplication source, bool copyKeys);
		Result CopySites(ILicenseApplication target, bool copySites, bool associatedPropertiesOnly);
		Result AddBusinessLicense();
		Result UpdateLicense();
		Result DeleteBusinessLicense();
		Result AddStartLicenseDetails();
		Result FillLinkedProperties();
		Result isAssocPropADuplicate(IAssociatedProperty property);
		Result GroupAddParentChildLinks(ILicenseApplication source);
		Result AddCondition(ICondition condition);
		Result UpdateCondition(ICondition condition);
		Result UpdateConditionWithNoNextState(ICondition condition);
		Result DeleteCondition(ICondition condition);
		Result VoidPayment(IFeePayment payment);
		Result ProcessNextState();
		Result ProcessNextState(ISupervisorApproval approval);
		Result GetNextProcessState(out ILicenseProcessState nextState);
		bool IsCurrentMilestoneValid();
		Result CheckLicenseStatus(bool showAll, ref DataTable status, ArrayList statusCodes);
		Result UpdateProcessState(IStatusLog statusLog);
		Result UpdateStatusMilestoneForMultipleApplications(ArrayList licenses, IStatusLog statusLog, bool mixedTypes);
		Result ProcessBillingAccountTransfer(ISupervisorApproval approval, BillingAccountChangeTransferType transferType);
		Result LoadAPInfoByAddressKey(out DataSetPager data);
	}

	public interface ILicenseApplicationCollection : IComponent, IComponentCollection, IEnumerable
	{
		int Count { get; }
		ILicenseApplication this[int index] { get; }
		Result LoadByLinkedAssociatedAddress(DBOperativeCollection keys, DBOperativeCollection criteria, DBOperativeCollection addressTree, DBOperativeCollection addressTidman, int maxRows);
		Result UpdateLicensee(IContact licensee, ISupervisorApproval approval, BillingAccountChangeTransferType transferType, ref ILicenseApplicationCollection failedApplications);
	}

	/// <summary>A link between a parent licence and a child licence.</summary>
	public interface IParentChildRelationship : IComponent
	{
		int ParentChildRelationshipKey { get; set; }
		ILicenseApplication ParentApplication { get; set; }
		ILicenseApplication ChildApplication { get; set; }
		IComponentCode Capacity { get; set; }
		string Comments { get; set; }
		Result AddParentChildRelationship();
		Result UpdateParentChildRelationship();
	}

	/// <summary>The parent or child links of one licence: set ParentApplication or ChildApplication, then load.</summary>
	public interface IParentChildRelationshipCollection : IComponent, IComponentCollection, IEnumerable
	{
		int ParentApplication { get; set; }
		int ChildApplication { get; set; }
		Result RemoveByKey(object key);
	}

	/// <summary>The licence's event log entry.</summary>
	public interface ILog : IComponent
	{
		int LogKey { get; set; }
		ILicenseApplication LicenseApplication { get; set; }
		Result AddLog();
		Result UpdateLog();
	}

	public enum LicenseBusinessType
	{
		Undefined = 0,
		None = 0,
		Blank = 0,
		Retail = 1,
		Wholesale = 2,
		Service = 3,
		Manufacturing = 4
	}

	/// <summary>Result codes of the licence application's own rules.</summary>
	public enum Results : long
	{
		InitialMilestoneFailed = 1275001,
		DetailNotCreated = 1275002,
		DetailCollNotCreated = 1275003,
		DetailNotCorrect = 1275004,
		AgencyNotCreated = 1275005,
		ParentNotCorrect = 1275006
	}
}

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>A link between a parent licence and a child licence (table ParentChildRelationship).</summary>
	public class ParentChildRelationship : Component, IParentChildRelationship
	{
		public int ParentChildRelationshipKey { get; set; } = 1;
		public ILicenseApplication ParentApplication { get; set; }
		public ILicenseApplication ChildApplication { get; set; }
		public IComponentCode Capacity { get; set; }
		public string Comments { get; set; }

		/// <summary>Loads the link by its key, else the link between the parent and the child set (by key or number).</summary>
		public override Result Load()
		{
			if (!IsEmptyKey(ParentChildRelationshipKey)) return LoadByKey();
			if (!ParentApplication.Load().IsSuccess || !ChildApplication.Load().IsSuccess) return Result.NoDataFound;
			DataRow link = Links(ParentApplication.LicenseKey, ChildApplication.LicenseKey).FirstOrDefault();
			if (link == null) return Result.NoDataFound;
			ParentChildRelationshipKey = Converter.CastToInt(link["ParentChildRelationshipKey"]);
			return LoadByKey();
		}

		/// <summary>Stores a new link (a new row each time, so one link can join a parent to several children in turn).</summary>
		public Result AddParentChildRelationship()
		{
			Result r = Validate(false);
			if (!r.IsSuccess) return r;
			ParentChildRelationshipKey = 1;
			return Update();
		}

		/// <summary>Saves the link's changes; a licence number typed in replaces the licence of that side.</summary>
		public Result UpdateParentChildRelationship()
		{
			Result r = Validate(true);
			return r.IsSuccess ? Update() : r;
		}

		/// <summary>
		/// Both licences exist (found by key, or by the number typed when <paramref name="byNumber"/> or no key is set),
		/// they differ, and no other link joins them either way.
		/// </summary>
		Result Validate(bool byNumber)
		{
			foreach (ILicenseApplication license in new[] { ParentApplication, ChildApplication })
			{
				if (byNumber && !string.IsNullOrEmpty(license.LicenseNumber)) license.LicenseKey = 1;
				if (!license.Load().IsSuccess || license.LicenseKey <= 1)
					return new Result((long)Results.ParentNotCorrect, ResultSeverity.Error, "License " + license.LicenseNumber + " does not exist");
			}
			int parent = ParentApplication.LicenseKey, child = ChildApplication.LicenseKey;
			if (parent == child)
				return new Result((long)Results.ParentNotCorrect, ResultSeverity.Error, "A license cannot be its own parent");
			if (Links(parent, child).Concat(Links(child, parent)).Any(l => Converter.CastToInt(l["ParentChildRelationshipKey"]) != ParentChildRelationshipKey))
				return new Result((long)Results.ParentNotCorrect, ResultSeverity.Error, "License " + ParentApplication.LicenseNumber + " and license " + ChildApplication.LicenseNumber + " are already linked");
			return Result.Success;
		}

		static DataRow[] Links(int parent, int child)
		{
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "ParentChildRelationship.ParentApplication", ComparisonOperator.Equals, parent));
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "ParentChildRelationship.ChildApplication", ComparisonOperator.Equals, child));
			return DataStore.Current.Select("ParentChildRelationship", where);
		}
	}

	/// <summary>
	/// The links of one licence: its parents (the links where it is the child) or its children (where it is the parent).
	/// Setting ChildApplication or ParentApplication names the licence a load reads; by default it is the owning
	/// licence, as its ParentRelationships or ChildrenRelationships.
	/// </summary>
	public class ParentChildRelationshipCollection : ComponentCollection<ParentChildRelationship>, IParentChildRelationshipCollection
	{
		string column;

		public int ParentApplication { get { return column == "ParentApplication" ? ParentKeyInt : 1; } set { column = "ParentApplication"; ParentKey = value; } }
		public int ChildApplication { get { return column == "ChildApplication" ? ParentKeyInt : 1; } set { column = "ChildApplication"; ParentKey = value; } }

		protected override string ParentColumn
		{
			get
			{
				ILicenseApplication owner = Owner as ILicenseApplication;
				return column ?? (owner != null && owner.ParentRelationships == this ? "ChildApplication" : "ParentApplication");
			}
		}

		public override Result LoadByID() { return Load(); }
	}
}
