// The licence types, categories and the constraints a type sets per milestone.
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.BusinessLicense
{
	public interface ILicenseType : ICommonApplicationType
	{
		int LicenseTypeKey { get; set; }
		/// <summary>The type's code.</summary>
		string LicenseType { get; set; }
		string Description { get; set; }
		string StandardOperatingProcedure { get; set; }
		DateTime ExpireDate { get; set; }
		bool HasSupervisorOverride { get; set; }
		CDRAccountTypeConfiguration AccountTypeConfiguration { get; set; }
		ILicenseCategoryCollection LicenseCategories { get; }
		ILicenseDetailTypeCollection LicenseDetailTypes { get; }
		IEndorsementTypeCollection EndorsementTypes { get; }
		IInspectionTypeCollection LicenseInspectionTypes { get; }
		IPeriodicInspectionScheduleSetupCollection PeriodicInspectionScheduleSetups { get; }
		CDRConstraintsEnum GetConstraintSetting(CDRConstraintControlEnum control);
	}

	public interface ILicenseCategory : IComponent
	{
		string Code { get; set; }
		string Description { get; set; }
		string DPDescription { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
		Result Add(int licenseTypeKey);
		Result Update(int licenseTypeKey);
		Result Delete();
	}

	public interface ILicenseCategoryCollection : IComponent, IComponentCollection, IEnumerable
	{
		Result Load(DBOperativeCollection criteria);
	}

	/// <summary>The setting a licence type gives one control or area at one milestone.</summary>
	public interface IConstraint : IComponent
	{
		CDRConstraintControlEnum ConstraintControlType { get; set; }
		CDRConstraintsEnum Setting { get; set; }
		Result Load(DBOperativeCollection criteria);
	}

	public interface IConstraintCollection : IComponent, IComponentCollection, IEnumerable
	{
	}
}
