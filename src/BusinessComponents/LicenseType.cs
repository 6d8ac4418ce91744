// The licence types, categories and the constraints a type sets per milestone.
using System;
using System.Collections;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using System.Linq;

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

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>A licence type (table LicenseType); its code is its ID.</summary>
	public class LicenseType : Component, ILicenseType
	{
		public int LicenseTypeKey { get; set; } = 1;
		/// <summary>The type's code (explicit: a class cannot have a member of its own name).</summary>
		string ILicenseType.LicenseType { get; set; }
		public string Description { get; set; }
		public string StandardOperatingProcedure { get; set; }
		public DateTime EffectiveDate { get; set; }
		public DateTime ExpireDate { get; set; }
		public bool HasSupervisorOverride { get; set; }
		public CDRAccountTypeConfiguration AccountTypeConfiguration { get; set; }
		public CDRRespAccountHolder RespAccountHolder { get; set; }
		public short AccountType { get; set; }
		/// <summary>The common CDR name of the type's code.</summary>
		string ICommonApplicationType.ApplicationType { get { return ((ILicenseType)this).LicenseType; } set { ((ILicenseType)this).LicenseType = value; } }
		public ILicenseCategoryCollection LicenseCategories { get; private set; }
		public ILicenseDetailTypeCollection LicenseDetailTypes { get; private set; }
		public IEndorsementTypeCollection EndorsementTypes { get; private set; }
		public IInspectionTypeCollection LicenseInspectionTypes { get; private set; }
		public ReviewTypeCollection LicenseReviewTypes { get; private set; }
		public IPeriodicInspectionScheduleSetupCollection PeriodicInspectionScheduleSetups { get; private set; }

		protected override string IDProperty { get { return "LicenseType"; } }

		/// <summary>Loads the type of the key set, or without one the type of the code set.</summary>
		public override Result Load() { return IsEmptyKey(LicenseTypeKey) && ((ILicenseType)this).LicenseType.Trim().Length > 0 ? LoadByID() : LoadByKey(); }

		/// <summary>The type's constraint on <paramref name="control"/> (Optional when it sets none).</summary>
		public CDRConstraintsEnum GetConstraintSetting(CDRConstraintControlEnum control)
		{
			Constraint constraint = new Constraint();
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType", ComparisonOperator.Equals, control));
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.LicenseTypeKey", ComparisonOperator.Equals, LicenseTypeKey));
			Result r = constraint.Load(where);
			return r.IsSuccess && !r.IsNoDataFound ? constraint.Setting : CDRConstraintsEnum.Optional;
		}
	}

	/// <summary>The constraints set at one milestone (the rows of Constraint whose MilestoneKey is the key loaded).</summary>
	public class ConstraintCollection : ComponentCollection<Constraint>, IConstraintCollection
	{
		protected override string ParentColumn { get { return "MilestoneKey"; } }
	}

	/// <summary>The setting a licence type gives one control or area (table Constraint).</summary>
	public class Constraint : Component, IConstraint
	{
		public int ConstraintKey { get; set; } = 1;
		public ILicenseType LicenseTypeKey { get; set; }
		public CDRConstraintControlEnum ConstraintControlType { get; set; }
		public CDRConstraintsEnum Setting { get; set; }

		/// <summary>Loads the first constraint that meets <paramref name="criteria"/>.</summary>
		public Result Load(DBOperativeCollection criteria)
		{
			System.Data.DataRow row = DataStore.Current.Select("Constraint", criteria).FirstOrDefault();
			if (row == null) { Clear(); return Result.NoDataFound; }
			ConstraintKey = Converter.CastToInt(row["ConstraintKey"]);
			return LoadByKey();
		}
	}
}

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>A licence category (table LicenseCategory, keyed by its code).</summary>
	public class LicenseCategory : Component, ILicenseCategory
	{
		public string Code { get; set; }
		public string Description { get; set; }
		public string DPDescription { get; set; }
		public DateTime EffectiveDate { get; set; }
		public DateTime ExpireDate { get; set; }
		protected override string KeyProperty { get { return "Code"; } }

		/// <summary>Stores the new category and links it to the licence type (none when the key is empty).</summary>
		public Result Add(int licenseTypeKey) { return Save(licenseTypeKey); }
		/// <summary>Saves the category's fields and keeps it linked to the licence type.</summary>
		public Result Update(int licenseTypeKey) { return Save(licenseTypeKey); }

		Result Save(int licenseTypeKey)
		{
			Result r = Update();
			if (r.IsSuccess && !IsEmptyKey(licenseTypeKey) && Links(licenseTypeKey).Length == 0)
			{
				DataTable t = DataStore.Current.Table("LicenseTypeCatLink");
				DataRow link = t.NewRow();
				link["LicenseTypeCatLinkKey"] = DataStore.Current.NextKey("LicenseTypeCatLink");
				link["LicenseTypeKey"] = licenseTypeKey;
				link["LicenseCategory"] = Code;
				t.Rows.Add(link);
			}
			return r;
		}

		/// <summary>Deletes the category and its links to licence types.</summary>
		public Result Delete()
		{
			foreach (DataRow link in Links(0)) link.Delete();
			return DeleteRow();
		}

		/// <summary>The category's links (table LicenseTypeCatLink), to the type of that key or to any type (0).</summary>
		DataRow[] Links(int licenseTypeKey)
		{
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseTypeCatLink.LicenseCategory", ComparisonOperator.Equals, Code));
			if (licenseTypeKey > 0)
				where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseTypeCatLink.LicenseTypeKey", ComparisonOperator.Equals, licenseTypeKey));
			return DataStore.Current.Select("LicenseTypeCatLink", where);
		}
	}

	/// <summary>
	/// Licence categories: those of a licence type are the ones its links (table LicenseTypeCatLink) name.
	/// Criteria on LicenseTypeCatLink fields select the linked categories; others select categories directly.
	/// </summary>
	public class LicenseCategoryCollection : ComponentCollection<LicenseCategory>, ILicenseCategoryCollection
	{
		/// <summary>No column of a category holds the type's key: the links do.</summary>
		protected override string ParentColumn { get { return null; } }

		/// <summary>Loads the categories linked to the owning licence type.</summary>
		public override Result Load()
		{
			if (IsEmptyKey(ParentKey)) { Clear(); return Result.NoDataFound; }
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseTypeCatLink.LicenseTypeKey", ComparisonOperator.Equals, ParentKey));
			return Load(where);
		}

		public override Result Load(DBOperativeCollection criteria)
		{
			if (criteria == null || criteria.FirstTable() != "LicenseTypeCatLink") return base.Load(criteria);
			DBOperativeCollection linked = new DBOperativeCollection();
			linked.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseCategory.Code", ComparisonOperator.In,
				DataStore.Current.Select("LicenseTypeCatLink", criteria).Select(r => r["LicenseCategory"]).ToList()));
			return base.Load(linked);
		}
	}
}
