// The business license application component (table LicenseApplication): its fields, its sites,
// applicants, endorsements and details, and the rules that start it (numbering, initial milestone and
// status, status log). Rules that other jobs run through come with those jobs.
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Property;

namespace Welririx.CDR.BusinessLicense
{
	public partial class LicenseApplication : Component, ILicenseApplication
	{
		public int LicenseKey { get; set; } = 1;
		public string LicenseNumber { get; set; }
		public string BusinessName { get; set; }
		public string DBAName { get; set; }
		public string Comments { get; set; }
		public string Location { get; set; }
		public DateTime LicenseDateTime { get; set; }
		public DateTime ExpireDateTime { get; set; }
		public LicenseBusinessType TypeOfBusiness { get; set; }
		public ILicenseType LicenseType { get; set; }
		public ILicenseCategory LicenseCategory { get; set; }
		public IStatusCode BusinessLicenseStatus { get; set; }
		public ILicenseProcessState ProcessState { get; set; }
		public Welririx.CDR.IPriority Priority { get; set; }
		public Welririx.Resources.IContact Licensee { get; set; }
		public IAddress Address { get; set; }
		public Welririx.AssetManagement.IAsset Asset { get; set; }
		public Welririx.AssetManagement.Building.IFloorDetail BuildingFloor { get; set; }
		public Welririx.AssetManagement.Building.IRoomDetail BuildingRoom { get; set; }
		public double LinearFromFeet { get; set; }
		public double LinearToFeet { get; set; }
		public double LinearFromMeters { get; set; }
		public double LinearToMeters { get; set; }
		public Welririx.CDR.IApplication Application { get; private set; }

		public IAssociatedPropertyCollection AssociatedProperties { get; private set; }
		/// <summary>The sites entered for the licence (not linked from its primary site).</summary>
		public IAssociatedPropertyCollection AssociatedSites { get { return new AssociatedSiteView(AssociatedProperties, false); } }
		/// <summary>The sites linked from the licence's primary site.</summary>
		public IAssociatedPropertyCollection LinkedSites { get { return new AssociatedSiteView(AssociatedProperties, true); } }
		public ILicenseContactCollection LicenseContacts { get; private set; }
		public IEndorsementCollection Endorsements { get; private set; }
		public IConditionCollection Conditions { get; private set; }
		public IInspectionCollection Inspections { get; private set; }
		public IReviewCollection Reviews { get; private set; }
		public ILicenseDetailCollection LicenseDetails { get; private set; }
		public IPeriodicInspectionScheduleCollection PeriodicInspections { get; private set; }
		public IParentChildRelationshipCollection ParentRelationships { get; private set; }
		public IParentChildRelationshipCollection ChildrenRelationships { get; private set; }
		public StatusLogCollection StatusLogs { get; private set; }

		/// <summary>The licence type, as the common CDR code sees it.</summary>
		public Welririx.CDR.ICommonApplicationType CommonApplicationType { get { return LicenseType; } }
		/// <summary>The applicants, as the common CDR code sees them.</summary>
		public Welririx.CDR.ICommonApplicantCollection ContactLinks { get { return (Welririx.CDR.ICommonApplicantCollection)LicenseContacts; } }
		/// <summary>The applicants other than the licensee (the applicants grid where a milestone restricts the licensee).</summary>
		public System.Collections.Generic.List<ILicenseContact> AdditionalContacts { get { return LicenseContacts.Cast<ILicenseContact>().Where(c => !c.IsLicensee).ToList(); } }

		public Result ClearAgencyChildren() { return RemoveAgencyChildren(); }

		/// <summary>The licence's key; a licence number given names the licence by its ID (LoadByID).</summary>
		public override object PrimaryKey
		{
			get { return base.PrimaryKey; }
			set { int key; if (value is string && !int.TryParse((string)value, out key)) LicenseNumber = (string)value; else base.PrimaryKey = value; }
		}

		/// <summary>Loads the licence of the key set; a key that no licence has is an error.</summary>
		public override Result LoadByKey()
		{
			Result r = base.LoadByKey();
			return r.IsNoDataFound && LicenseKey > 1 ? new Result(Result.NO_DATA_FOUND, ResultSeverity.Error, "License " + LicenseKey + " does not exist") : r;
		}

		/// <summary>Saves the licence's changes with its sites, applicants, endorsements and details; a licensee changed on the licence becomes the licensee applicant's contact.</summary>
		public Result UpdateLicense()
		{
			ILicenseContact licensee = LicenseContacts.Cast<ILicenseContact>().FirstOrDefault(c => c.IsLicensee);
			if (licensee != null && !IsEmptyKey(Licensee.ContactKey) && licensee.Contact.ContactKey != Licensee.ContactKey)
			{
				licensee.Contact.ContactKey = Licensee.ContactKey;
				licensee.Contact.LoadByKey();
			}
			Result r = BeginTransaction("UpdateLicense");
			ProcessCollectionsRecursively = true;
			Result step = Update();
			if (!step.IsSuccess) { RollBackTransaction("UpdateLicense"); return step; }
			return r + CommitTransaction("UpdateLicense");
		}

		/// <summary>Whether the licence is in the store: it counts as loaded when it is.</summary>
		public Result CheckInDatabase()
		{
			SetLoaded(LicenseKey > 1 && StoredRow != null);
			return IsLoaded ? Result.Success : Result.NoDataFound;
		}

		public Result CopyFrom(ILicenseApplication source, bool copyKeys) { return CopyFields(source, copyKeys, false); }

		/// <summary>The licensee: the applicant marked as licensee (NoDataFound when none is).</summary>
		public Result GetPrimaryApplicant(ref Welririx.CDR.ICommonApplicant primary)
		{
			primary = LicenseContacts.Cast<ILicenseContact>().FirstOrDefault(c => c.IsLicensee);
			return primary == null ? Result.NoDataFound : Result.Success;
		}

		#region Start
		/// <summary>
		/// Saves a new licence: its number from the agency's number setup, the initial milestone of its type
		/// and that milestone's status, the CDR application record, the licence with its sites, applicants,
		/// endorsements and details, and a status-log entry. Nothing is kept when a step fails.
		/// </summary>
		public Result AddBusinessLicense()
		{
			Result r = BeginTransaction("AddBusinessLicense");
			string number;
			Result step = NextLicenseNumber(out number);
			if (step.IsSuccess) step = SetInitialMilestone();
			if (step.IsSuccess)
			{
				LicenseNumber = number;
				LicenseDateTime = ServerApplication.GetDateNow();
				ILicenseContact licensee = LicenseContacts.Cast<ILicenseContact>().FirstOrDefault(c => c.IsLicensee);
				if (licensee != null) Licensee.ContactKey = licensee.Contact.ContactKey;
				Application.CDRProductFamily = CDRProductFamily.BusinessLicense;
				step = Application.Update();
			}
			if (step.IsSuccess)
			{
				ProcessCollectionsRecursively = true;
				step = Update();
			}
			if (step.IsSuccess) step = LogStatus("License created");
			if (!step.IsSuccess)
			{
				RollBackTransaction("AddBusinessLicense");
				LicenseNumber = "";
				LicenseKey = 1;
				return step;
			}
			return r + CommitTransaction("AddBusinessLicense");
		}

		/// <summary>The next number of the number setup of the licence's type, else of the default setup (one without a type).</summary>
		Result NextLicenseNumber(out string number)
		{
			number = "";
			DataTable setups = DataStore.Current.Data.Tables["NumberSetup"];
			if (setups == null || setups.Rows.Count == 0)
				return new Result((long)Welririx.Core.Results.NumberGenSetupNotFound, ResultSeverity.Error, "No license number setup");
			DataRow[] rows = DataStore.Current.Select("NumberSetup", null);
			DataRow setup = rows.FirstOrDefault(s => s["LicenseTypeKey"] != DBNull.Value && Converter.CastToInt(s["LicenseTypeKey"]) == LicenseType.LicenseTypeKey)
				?? rows.FirstOrDefault(s => s["LicenseTypeKey"] == DBNull.Value);
			if (setup == null)
				return new Result((long)Welririx.Core.Results.NoDefaultNumberGenSetup, ResultSeverity.Error, "No license number setup for " + LicenseType.LicenseType);
			int next = Converter.CastToInt(setup["NextNumber"]);
			number = setup["Prefix"].CastToString() + next.ToString(new string('0', Math.Max(1, Converter.CastToInt(setup["Digits"]))), CultureInfo.InvariantCulture);
			setup["NextNumber"] = next + 1;
			return Result.Success;
		}

		/// <summary>The milestone of the licence's type marked initial, and its status.</summary>
		Result SetInitialMilestone()
		{
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseProcessState.LicenseTypeKey", ComparisonOperator.Equals, LicenseType.LicenseTypeKey));
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseProcessState.IsInitialProcessState", ComparisonOperator.Equals, true));
			DataRow row = DataStore.Current.Select("LicenseProcessState", where).FirstOrDefault();
			if (row == null)
				return new Result((long)Results.InitialMilestoneFailed, ResultSeverity.Error, "License type " + LicenseType.LicenseType + " has no initial milestone");
			ProcessState.ProcessStateKey = Converter.CastToInt(row["ProcessStateKey"]);
			Result r = ProcessState.LoadByKey();
			BusinessLicenseStatus.Code = ProcessState.BusinessLicenseStatus.Code;
			return r + BusinessLicenseStatus.LoadByKey();
		}

		/// <summary>Logs the licence's current milestone and status.</summary>
		Result LogStatus(string comments)
		{
			StatusLog log = new StatusLog();
			log.License = this;
			log.ProcessState = ProcessState;
			log.BusinessLicenseStatus = BusinessLicenseStatus;
			log.LogDateTime = ServerApplication.GetDateNow();
			log.UserName = Welririx.UI.Web.Shell.CurrentUser == null ? "" : Welririx.UI.Web.Shell.CurrentUser.UserName;
			log.Comments = comments;
			return log.Update();
		}

		/// <summary>Adds the details that the licence type asks for at the start (shown at start, in effect, at no or the initial milestone) and the licence lacks.</summary>
		public Result AddStartLicenseDetails()
		{
			Result r = Result.Success;
			foreach (ILicenseDetailType type in LicenseType.LicenseDetailTypes)
			{
				if (!type.IsShownInStartApplication || !type.IsEffective) continue;
				if (!type.AddOnProcessState.IsInitialProcessState && type.AddOnProcessState.Code.Trim() != "") continue;
				if (LicenseDetails.Cast<ILicenseDetail>().Any(d => d.LicenseDetailType.LicenseDetailTypeKey == type.LicenseDetailTypeKey)) continue;
				LicenseDetail detail = new LicenseDetail();
				detail.LicenseApplication = this;
				detail.LicenseDetailType = type;
				detail.LicenseDetailKey = ((LicenseDetailCollection)LicenseDetails).NextKey;
				r += LicenseDetails.Add(detail);
			}
			return r;
		}

		/// <summary>The parcels of the primary address become the licence's linked sites.</summary>
		public Result FillLinkedProperties()
		{
			Result r = Result.Success;
			if (Address.AddressKey <= 1) return r;
			if (!Address.IsLoaded) r += Address.LoadByKey();
			foreach (IAddressParcelLink link in Address.AddressParcelLinks)
			{
				if (link.Parcel.ParcelKey <= 1 || AssociatedProperties.Cast<IAssociatedProperty>().Any(p => p.isLinkedLocation && p.Type == ApplicationSiteOption.Parcel && p.Parcel.ParcelKey == link.Parcel.ParcelKey))
					continue;
				AssociatedProperty site = new AssociatedProperty();
				site.AssociatedPropertyKey = AssociatedProperties.NextAvailableKey;
				site.Type = ApplicationSiteOption.Parcel;
				site.Parcel = link.Parcel;
				site.isLinkedLocation = true;
				site.LicenseApplication = this;
				r += AssociatedProperties.Add(site);
			}
			return r;
		}

		/// <summary>Success when another site of the licence is the same record as <paramref name="property"/>, else NoDataFound.</summary>
		public Result isAssocPropADuplicate(IAssociatedProperty property)
		{
			AssociatedProperty p = property as AssociatedProperty;
			if (p == null) return Result.NoDataFound;
			bool duplicate = AssociatedProperties.Cast<AssociatedProperty>().Any(s => s != p && s.AssociatedPropertyKey != p.AssociatedPropertyKey
				&& s.Type == p.Type && s.SiteKey == p.SiteKey && Math.Round(s.LinearFromFeet, 4) == Math.Round(p.LinearFromFeet, 4) && Math.Round(s.LinearToFeet, 4) == Math.Round(p.LinearToFeet, 4));
			return duplicate ? Result.Success : Result.NoDataFound;
		}
		#endregion

	}

	/// <summary>A list of licences.</summary>
	public class LicenseApplicationCollection : ComponentCollection<LicenseApplication>, ILicenseApplicationCollection
	{
		ILicenseApplication ILicenseApplicationCollection.this[int index] { get { return this[index]; } }

		/// <summary>
		/// Loads the licences that meet <paramref name="criteria"/>, in number order, at most <paramref name="maxRows"/>
		/// (<paramref name="keys"/> names the key returned; the address criteria come from an address search on the page).
		/// </summary>
		public Result LoadByLinkedAssociatedAddress(DBOperativeCollection keys, DBOperativeCollection criteria, DBOperativeCollection addressTree, DBOperativeCollection addressTidman, int maxRows)
		{
			if (addressTree.Count > 0 || addressTidman.Count > 0) throw new NotImplementedException("LicenseApplicationCollection.LoadByLinkedAssociatedAddress (address criteria)");
			Clear();
			foreach (DataRow row in DataStore.Current.Select("LicenseApplication", criteria).OrderBy(r => r["LicenseNumber"].CastToString()).Take(maxRows)) Add(ItemOf(row));
			return Count == 0 ? Result.NoDataFound : Result.Success;
		}
		public Result UpdateLicensee(Welririx.Resources.IContact licensee, ISupervisorApproval approval, BillingAccountChangeTransferType transferType, ref ILicenseApplicationCollection failedApplications) { throw new NotImplementedException("LicenseApplicationCollection.UpdateLicensee"); }
	}
}
