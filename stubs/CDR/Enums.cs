// Stand-in of Welririx CDR (the maker's common CDR product): the enumerations CDR modules share.
// Several spellings of one meaning (from the product's versions) carry the same value.
using System;

namespace Welririx.CDR
{
	/// <summary>The setting of a constraint (how a field or area behaves at a milestone or for an application type).</summary>
	public enum CDRConstraintsEnum
	{
		// no constraint: visible, editable, optional
		Optional = 0,
		OFF = 0,
		// the constraint is switched on (in the start applet: the field must be filled)
		Enabled = 1,
		Required = 2,
		Mandatory = 2,
		MANDATORY = 2,
		// visible, not editable
		Disabled = 3,
		// no setting: the field is shown as the page has it
		VisibleDisabled = 7,
		// read only
		ReadOnly = 4,
		READONLY = 4,
		DisplayOnly = 4,
		NotEditable = 4,
		NoEdit = 4,
		// hidden
		InvisibleDisabled = 5,
		Invisible = 5,
		Hide = 5,
		HIDE = 5,
		Hidden = 5,
		NoDisplay = 5,
		NoShow = 5,
		FullCheck = 6,
		// site constraints of an application type
		STCT_SITE_OPTIONAL = 10,
		STCT_SITE_REQUIRED = 11,
		STCT_SITE_NOT_ALLOWED = 12,
		STCT_ADDRESS_ONLY = 13,
		// primary site constraints
		PrimarySite = 20,
		AssociatedSite = 21,
		PrimarySiteDisplayOnly = 22,
		NotApplicableToParcel = 23,
		DoesNotApplyToState = 24,
		// contact management
		ACDRConstraintsEnum_CM_Restrict = 30,
		ACDRConstraintsEnum_CM_Prohibit = 31
	}

	/// <summary>The field or area a constraint applies to.</summary>
	public enum CDRConstraintControlEnum
	{
		PrimarySite = 1,
		SITECONSTRAINT = 1,
		LICENSE_ADDRESS_BOX = 1,
		Default = 1,
		AssociatedSite = 2,
		ASSOCSITECONSTRAINT = 2,
		AssocPropertyArea = 2,
		LinkSiteArea = 3,
		LinkedSite = 3,
		LicenseCategory = 4,
		LicCategoryCode = 4,
		JobDescCategory = 4,
		TypeOfBusiness = 5,
		TypeOfBus = 5,
		JobDescTypeOfBusiness = 5,
		BusinessName = 6,
		ChangeBusinessName = 6,
		JobDescBusinessName = 6,
		DBAName = 7,
		JobDescDBAName = 7,
		Priority = 8,
		PriorityCode = 8,
		JobDescPriority = 8,
		Description = 9,
		DescOfWork = 9,
		JobDescComments = 9,
		Applicant = 10,
		JobDescPrimaryApplicant = 10,
		Endorsements = 11,
		ctlLicenseEndorsements = 11,
		LICENSE_VIEW_ENDORSEMENTS_TAB = 11,
		LICENSE_SELECT_PRIMARY_APPLICANT_BOX = 12,
		LICENSE_MANUALLY_ADD_PRIMARY_APPLICANT_BOX = 13,
		EditApplPeopleArea = 14,
		AddLicenseeArea = 15,
		JobDescProfessionalLics = 16,
		AssetConstraint = 17,
		ACDRConstraintControlEnum_CM_Applicants = 18,
		ACDRConstraintControlEnum_CM_Licensee = 19
	}

	/// <summary>What kind of site an application has.</summary>
	public enum ApplicationSiteOption
	{
		Address,
		Parcel,
		Property,
		AddressParcel,
		Asset,
		LinearAsset,
		DevelopmentProject,
		Mailing,
		Statistical
	}

	/// <summary>The CDR product an application belongs to.</summary>
	public enum CDRProductFamily
	{
		Building = 1,
		CodeEnforcement = 2,
		Planning = 3,
		Project = 4,
		Projects = 4,
		BusinessLicense = 5,
		Business_License = 5,
		LIC = 5,
		LicenseApplication = 5,
		Licensing = 5,
		CDR = 5,
		TradeLicense = 6,
		PropertyUse = 7,
		Land = 8
	}

	/// <summary>The group of a filter code (codes allowed per application type).</summary>
	public enum CDRFilterCodeGroupType
	{
		// license categories allowed for a license type
		LicenseCategory = 1,
		Category = 1,
		LicenseProcess = 1,
		Business = 1,
		BusinessLicenseType = 1
	}

	/// <summary>The tab a start applet opens on.</summary>
	public enum CDRStartTab
	{
		Sites = 0,
		Applicants = 1,
		Contacts = 1,
		LicenseInformation = 2,
		JobDescription = 2,
		LicenseDetails = 3,
		Details = 3,
		Endorsements = 4
	}

	/// <summary>The role of a contact on an application.</summary>
	public enum OtherContactType
	{
		// no filter
		Any = 0,
		All = 0,
		Licensee = 1,
		AssocLicensee = 2,
		Licensed = 3,
		LicensedVending = 4,
		ContactOnlyIndividual = 5,
		legalAgent = 6,
		OtherContact = 7,
		MailingAddress = 8,
		FormerApplicant = 9
	}

	public enum CDRApplicantChangeAction
	{
		Change = 0,
		Add = 1,
		Remove = 2,
		Replace = 3,
		ChangeSource = 4,
		ChangeContactType = 5
	}

	public enum CDRProcessStateEnum
	{
		New = 1
	}

	/// <summary>Who an application type makes the responsible (billing) account holder.</summary>
	public enum CDRRespAccountHolder
	{
		ACDRRespAccountHolder_CM_None = 0,
		// the applicant marked as responsible account holder is invoiced
		ACDRRespAccountHolder_CM_Invoicee = 1,
		Yes = 1
	}

	/// <summary>How an application type finds its billing account.</summary>
	public enum CDRAccountTypeConfiguration
	{
		AccountByPrimaryAddress = 1
	}

	/// <summary>What moves to the new billing account when an application's account changes.</summary>
	public enum BillingAccountChangeTransferType
	{
		None = 0,
		// no fee transactions move
		Standard = 1,
		Original = 1,
		AllTransactions = 2,
		All = 2,
		// unpaid fee balances move
		UnpaidBalances = 3,
		Unbilled = 3
	}
}
