// The business license application component. Its fields hold values; its rules (load, save,
// numbering, status and milestone, sites, contacts, ...) come with the jobs that run through them.
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.BusinessLicense
{
	public class LicenseApplication : Component, ILicenseApplication
	{
		public IAssociatedPropertyCollection AssociatedProperties { get; private set; }
		public IAssociatedPropertyCollection AssociatedSites { get; private set; }
		public IAssociatedPropertyCollection LinkedSites { get; private set; }
		public ILicenseContactCollection LicenseContacts { get; private set; }
		public IEndorsementCollection Endorsements { get; private set; }
		public IConditionCollection Conditions { get; private set; }
		public IInspectionCollection Inspections { get; private set; }
		public IReviewCollection Reviews { get; private set; }
		public ILicenseDetailCollection LicenseDetails { get; private set; }
		public IPeriodicInspectionScheduleCollection PeriodicInspections { get; private set; }
		public IParentChildRelationshipCollection ParentRelationships { get; private set; }
		public IParentChildRelationshipCollection ChildrenRelationships { get; private set; }
		public Result ClearAgencyChildren() { throw new NotImplementedException("LicenseApplication.ClearAgencyChildren"); }
		public Result CheckInDatabase() { throw new NotImplementedException("LicenseApplication.CheckInDatabase"); }
		public Result CopyFrom(ILicenseApplication source, bool copyKeys) { throw new NotImplementedException("LicenseApplication.CopyFrom"); }
		public Result CopySites(ILicenseApplication target, bool copySites, bool associatedPropertiesOnly) { throw new NotImplementedException("LicenseApplication.CopySites"); }
		public Result AddBusinessLicense() { throw new NotImplementedException("LicenseApplication.AddBusinessLicense"); }
		public Result UpdateLicense() { throw new NotImplementedException("LicenseApplication.UpdateLicense"); }
		public Result DeleteBusinessLicense() { throw new NotImplementedException("LicenseApplication.DeleteBusinessLicense"); }
		public Result AddStartLicenseDetails() { throw new NotImplementedException("LicenseApplication.AddStartLicenseDetails"); }
		public Result FillLinkedProperties() { throw new NotImplementedException("LicenseApplication.FillLinkedProperties"); }
		public Result isAssocPropADuplicate(IAssociatedProperty property) { throw new NotImplementedException("LicenseApplication.isAssocPropADuplicate"); }
		public Result GroupAddParentChildLinks(ILicenseApplication source) { throw new NotImplementedException("LicenseApplication.GroupAddParentChildLinks"); }
		public Result AddCondition(ICondition condition) { throw new NotImplementedException("LicenseApplication.AddCondition"); }
		public Result UpdateCondition(ICondition condition) { throw new NotImplementedException("LicenseApplication.UpdateCondition"); }
		public Result UpdateConditionWithNoNextState(ICondition condition) { throw new NotImplementedException("LicenseApplication.UpdateConditionWithNoNextState"); }
		public Result DeleteCondition(ICondition condition) { throw new NotImplementedException("LicenseApplication.DeleteCondition"); }
		public Result VoidPayment(Welririx.CDR.IFeePayment payment) { throw new NotImplementedException("LicenseApplication.VoidPayment"); }
		public Result ProcessNextState() { throw new NotImplementedException("LicenseApplication.ProcessNextState"); }
		public Result ProcessNextState(ISupervisorApproval approval) { throw new NotImplementedException("LicenseApplication.ProcessNextState"); }
		public Result GetNextProcessState(out ILicenseProcessState nextState) { throw new NotImplementedException("LicenseApplication.GetNextProcessState"); }
		public bool IsCurrentMilestoneValid() { throw new NotImplementedException("LicenseApplication.IsCurrentMilestoneValid"); }
		public Result CheckLicenseStatus(bool showAll, ref System.Data.DataTable status, System.Collections.ArrayList statusCodes) { throw new NotImplementedException("LicenseApplication.CheckLicenseStatus"); }
		public Result UpdateProcessState(IStatusLog statusLog) { throw new NotImplementedException("LicenseApplication.UpdateProcessState"); }
		public Result UpdateStatusMilestoneForMultipleApplications(System.Collections.ArrayList licenses, IStatusLog statusLog, bool mixedTypes) { throw new NotImplementedException("LicenseApplication.UpdateStatusMilestoneForMultipleApplications"); }
		public Result ProcessBillingAccountTransfer(ISupervisorApproval approval, Welririx.CDR.BillingAccountChangeTransferType transferType) { throw new NotImplementedException("LicenseApplication.ProcessBillingAccountTransfer"); }
		public Result LoadAPInfoByAddressKey(out Welririx.Core.Data.Paging.DataSetPager data) { throw new NotImplementedException("LicenseApplication.LoadAPInfoByAddressKey"); }
		public Welririx.CDR.IApplication Application { get; private set; }
		public Welririx.CDR.ICommonApplicationType CommonApplicationType { get; private set; }
		public Welririx.CDR.ICommonApplicantCollection ContactLinks { get; private set; }
		public Result GetPrimaryApplicant(ref Welririx.CDR.ICommonApplicant primary) { throw new NotImplementedException("LicenseApplication.GetPrimaryApplicant"); }
		public int LicenseKey { get; set; }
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
		public Welririx.Property.IAddress Address { get; set; }
		public Welririx.AssetManagement.IAsset Asset { get; set; }
		public Welririx.AssetManagement.Building.IFloorDetail BuildingFloor { get; set; }
		public Welririx.AssetManagement.Building.IRoomDetail BuildingRoom { get; set; }
		public double LinearFromFeet { get; set; }
		public double LinearToFeet { get; set; }
		public double LinearFromMeters { get; set; }
		public double LinearToMeters { get; set; }
	}
}
