// Licence details (agency-defined detail records), their types and change log.
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using System.Linq;

namespace Welririx.CDR.BusinessLicense
{
	public interface ILicenseDetail : IComponent
	{
		int LicenseDetailKey { get; set; }
		ILicenseApplication LicenseApplication { get; set; }
		ILicenseDetailType LicenseDetailType { get; set; }
		Result CopyFrom(ILicenseDetail source);
		Result AddApplicationDetail();
		Result UpdateApplicationDetail();
		Result RemoveAgencyChildren();
	}

	public interface ILicenseDetailCollection : IComponent, IComponentCollection, IEnumerable
	{
		ILicenseDetail this[int index] { get; }
		Result GetSortedListByDisplayOrder(out ILicenseDetailCollection sorted);
		Result RemoveByKey(object key);
	}

	public interface ILicenseDetailType : IComponent
	{
		int LicenseDetailTypeKey { get; set; }
		string Description { get; set; }
		/// <summary>The class of the agency's detail component.</summary>
		string ClassName { get; set; }
		bool IsShownInStartApplication { get; set; }
		bool IsEffective { get; }
		ILicenseProcessState AddOnProcessState { get; set; }
		IHandlerFormula AddOnConditionFormula { get; set; }
		IAccessItem AccessItem { get; set; }
	}

	public interface ILicenseDetailTypeCollection : IComponent, IComponentCollection, IEnumerable
	{
	}

	/// <summary>The change log of one licence detail: set LicenseDetail, then load.</summary>
	public interface ILicenseDetailLogCollection : IComponent, IComponentCollection, IEnumerable
	{
		int LicenseDetail { get; set; }
	}
}

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// A detail record of a licence (table LicenseDetail), of a detail type of its licence type. The agency's
	/// fields of its type (the type's ClassName) load with it as its agency child (an AgencyExtension).
	/// </summary>
	public class LicenseDetail : Component, ILicenseDetail
	{
		public int LicenseDetailKey { get; set; } = 1;
		public ILicenseApplication LicenseApplication { get; set; }
		public ILicenseDetailType LicenseDetailType { get; set; }
		public string Comments { get; set; }
		public Result CopyFrom(ILicenseDetail source) { return CopyFields(source, false, false); }
		public Result AddApplicationDetail() { return Update(); }

		/// <summary>The agency's extension of the detail's type, when its ClassName names one that is set up.</summary>
		protected override void Loaded()
		{
			string className = LicenseDetailType.ClassName;
			if (className.Length == 0 || !DataStore.Current.Data.Tables.Contains(className)) return;
			AgencyExtension fields = new AgencyExtension { MonikerName = className, ParentProperty = "LicenseDetailKey", PrimaryKey = LicenseDetailKey };
			fields.LoadByKey();
			Children.Add(fields, className);
		}

		/// <summary>Saves the detail and its agency fields; each field whose value changed gets a row in the detail's log.</summary>
		public Result UpdateApplicationDetail()
		{
			Result r = BeginTransaction("UpdateApplicationDetail");
			DataRow stored = StoredRow;
			if (stored != null && !Equals(stored["Comments"] == DBNull.Value ? "" : stored["Comments"], Comments))
				r += Log("Comments", stored["Comments"], Comments);
			foreach (DictionaryEntry child in Children)
			{
				AgencyExtension fields = child.Value as AgencyExtension;
				if (fields == null) continue;
				foreach (object[] change in fields.Changes().ToList()) r += Log((string)change[0], change[1], change[2]);
				r += fields.Update();
			}
			r += Update();
			if (!r.IsSuccess) { RollBackTransaction("UpdateApplicationDetail"); return r; }
			return r + CommitTransaction("UpdateApplicationDetail");
		}

		Result Log(string field, object before, object after)
		{
			LicenseDetailLog log = new LicenseDetailLog();
			log.LicenseDetailKey = LicenseDetailKey;
			log.FieldName = field;
			log.OldValue = Text(before);
			log.NewValue = Text(after);
			log.UserName = Welririx.UI.Web.Shell.CurrentUser == null ? "" : Welririx.UI.Web.Shell.CurrentUser.UserName;
			log.LogDateTime = ServerApplication.GetDateNow();
			return log.Update();
		}

		static string Text(object value)
		{
			if (value is DateTime) return ((DateTime)value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			return value == null || value == DBNull.Value ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>A change of a field of a licence detail (table LicenseDetailLog).</summary>
	public class LicenseDetailLog : Component
	{
		public int LicenseDetailLogKey { get; set; } = 1;
		public int LicenseDetailKey { get; set; }
		public string FieldName { get; set; }
		public string OldValue { get; set; }
		public string NewValue { get; set; }
		public string UserName { get; set; }
		public DateTime LogDateTime { get; set; }
	}

	/// <summary>The change log of one licence detail, oldest first.</summary>
	public class LicenseDetailLogCollection : ComponentCollection<LicenseDetailLog>, ILicenseDetailLogCollection
	{
		public int LicenseDetail { get { return ParentKeyInt; } set { ParentKey = value; } }
		protected override string ParentColumn { get { return "LicenseDetailKey"; } }
	}

	public class LicenseDetailCollection : ComponentCollection<LicenseDetail>, ILicenseDetailCollection
	{
		ILicenseDetail ILicenseDetailCollection.this[int index] { get { return this[index]; } }
		internal int NextKey { get { return NextItemKey; } }

		/// <summary>The details in the display order of their types.</summary>
		public Result GetSortedListByDisplayOrder(out ILicenseDetailCollection sorted)
		{
			LicenseDetailCollection list = new LicenseDetailCollection();
			foreach (LicenseDetail d in Items.OrderBy(d => ((LicenseDetailType)d.LicenseDetailType).DisplayOrder)) list.Add(d);
			sorted = list;
			return Result.Success;
		}
	}

	/// <summary>A kind of detail a licence type asks for (table LicenseDetailType).</summary>
	public class LicenseDetailType : Component, ILicenseDetailType
	{
		public int LicenseDetailTypeKey { get; set; } = 1;
		public ILicenseType LicenseType { get; set; }
		public string Description { get; set; }
		public string ClassName { get; set; }
		public bool IsShownInStartApplication { get; set; }
		public int DisplayOrder { get; set; }
		public DateTime EffectiveDate { get; set; }
		public DateTime ExpireDate { get; set; }
		public bool IsEffective { get { return Effective.On(EffectiveDate, ExpireDate); } }
		public ILicenseProcessState AddOnProcessState { get; set; }
		public IHandlerFormula AddOnConditionFormula { get; set; }
		public IAccessItem AccessItem { get; set; }
	}

	public class LicenseDetailTypeCollection : ComponentCollection<LicenseDetailType>, ILicenseDetailTypeCollection { }

	/// <summary>Whether a setup record is in effect today: from its effective date (if any) until before its expire date (if any).</summary>
	static class Effective
	{
		public static bool On(DateTime effective, DateTime expire)
		{
			DateTime today = ServerApplication.GetDateToday();
			return (Component.IsEmptyValue(effective) || effective.Date <= today) && (Component.IsEmptyValue(expire) || expire.Date > today);
		}
	}
}
