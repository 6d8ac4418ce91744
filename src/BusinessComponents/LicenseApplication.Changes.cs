// The business license application component: changes after the start: its ID (the number), sites copied, group add links, billing account transfer, licences at an address, payments, delete.
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.BusinessLicense
{
	public partial class LicenseApplication
	{
		/// <summary>The licence's ID is its number: Load with no key set loads the licence of the number set.</summary>
		protected override string IDProperty { get { return "LicenseNumber"; } }

		/// <summary>
		/// Gives <paramref name="target"/> this licence's primary site (unless <paramref name="associatedPropertiesOnly"/>,
		/// and only when this licence has one) and, with <paramref name="copySites"/>, copies of its entered sites;
		/// the parcels of the target's primary address become its linked sites.
		/// </summary>
		public Result CopySites(ILicenseApplication target, bool copySites, bool associatedPropertiesOnly)
		{
			Result r = Result.Success;
			if (!associatedPropertiesOnly && (Address.AddressKey > 1 || Asset.AssetKey > 1))
			{
				target.Address.AddressKey = Address.AddressKey;
				target.Asset.AssetKey = Asset.AssetKey;
				target.BuildingFloor.FloorDetailKey = BuildingFloor.FloorDetailKey;
				target.BuildingRoom.RoomDetailKey = BuildingRoom.RoomDetailKey;
				target.LinearFromFeet = LinearFromFeet;
				target.LinearToFeet = LinearToFeet;
				target.LinearFromMeters = LinearFromMeters;
				target.LinearToMeters = LinearToMeters;
			}
			if (copySites)
				foreach (IAssociatedProperty site in AssociatedSites)
				{
					AssociatedProperty copy = new AssociatedProperty();
					r += copy.CopyFields(site, false, false);
					copy.AssociatedPropertyKey = target.AssociatedProperties.NextAvailableKey;
					copy.LicenseApplication = target;
					r += target.AssociatedProperties.Add(copy);
				}
			return r + target.FillLinkedProperties();
		}


		/// <summary>The licences a group add has made from this licence (as its source) so far.</summary>
		readonly System.Collections.Generic.List<int> groupCopies = new System.Collections.Generic.List<int>();

		/// <summary>
		/// Links this (new, saved) licence to the parents and the children of <paramref name="source"/>, as the source is
		/// linked; the source's links to the licences of the group add (this one and those before it) are not copied.
		/// </summary>
		public Result GroupAddParentChildLinks(ILicenseApplication source)
		{
			Result r = Result.Success;
			System.Collections.Generic.List<int> copies = ((LicenseApplication)source).groupCopies;
			copies.Add(LicenseKey);
			foreach (IParentChildRelationship link in source.ParentRelationships)
				if (!copies.Contains(link.ParentApplication.LicenseKey)) r += AddLink(link.ParentApplication.LicenseKey, LicenseKey, link);
			foreach (IParentChildRelationship link in source.ChildrenRelationships)
				if (!copies.Contains(link.ChildApplication.LicenseKey)) r += AddLink(LicenseKey, link.ChildApplication.LicenseKey, link);
			return r;
		}

		static Result AddLink(int parent, int child, IParentChildRelationship like)
		{
			ParentChildRelationship link = new ParentChildRelationship();
			link.ParentApplication.LicenseKey = parent;
			link.ChildApplication.LicenseKey = child;
			link.Capacity.Code = like.Capacity.Code;
			link.Comments = like.Comments;
			return link.AddParentChildRelationship();
		}

		/// <summary>The status of a licence kept for its fees after a delete, and the result of deleting it again.</summary>
		const string DeletedStatus = "DELETED";
		const long CannotDelete = 6012;

		/// <summary>
		/// Deletes the licence with the records that name it (applicants, sites, endorsements, details, conditions, reviews,
		/// inspections, status log) and its CDR application record. A licence with fees is kept for them, marked deleted (its
		/// status becomes DELETED, logged); one marked deleted already cannot be deleted (6012).
		/// </summary>
		public Result DeleteBusinessLicense()
		{
			if (BusinessLicenseStatus.Code == DeletedStatus)
				return new Result(CannotDelete, ResultSeverity.Error, "License " + LicenseNumber + " is kept for its fees and is marked deleted already");
			Welririx.CDR.FeeCollection fees = new Welririx.CDR.FeeCollection();
			fees.Application = Application.ApplicationKey;
			fees.Load();
			Result r = BeginTransaction("DeleteBusinessLicense");
			Result step;
			if (fees.Count > 0)
			{
				BusinessLicenseStatus.Code = DeletedStatus;
				step = BusinessLicenseStatus.LoadByKey();
				if (step.IsNoDataFound) step = new Result(CannotDelete, ResultSeverity.Error, "The status " + DeletedStatus + " is not set up");
				if (step.IsSuccess) step = Update();
				if (step.IsSuccess) step = LogStatus("License marked as deleted");
			}
			else
			{
				foreach (DataTable t in DataStore.Current.Data.Tables)
					if (t.TableName != TableName && t.Columns.Contains("LicenseKey"))
						foreach (DataRow row in t.Rows.Cast<DataRow>().Where(x => x.RowState != DataRowState.Deleted && Equals(x["LicenseKey"], LicenseKey)).ToList())
							row.Delete();
				foreach (DataRow row in DataStore.Current.Table("Application").Rows.Cast<DataRow>().Where(x => x.RowState != DataRowState.Deleted && Equals(x["ApplicationKey"], Application.ApplicationKey)).ToList())
					row.Delete();
				step = DeleteRow();
			}
			if (!step.IsSuccess)
			{
				RollBackTransaction("DeleteBusinessLicense");
				return step;
			}
			return r + CommitTransaction("DeleteBusinessLicense");
		}
		/// <summary>Voids the payment (awaiting confirmation) of the licence's fees.</summary>
		public Result VoidPayment(Welririx.CDR.IFeePayment payment) { return Application.VoidPayment(payment.PaymentKey); }
		public Result ProcessBillingAccountTransfer(ISupervisorApproval approval, BillingAccountChangeTransferType transferType) { throw new NotImplementedException("LicenseApplication.ProcessBillingAccountTransfer"); }

		/// <summary>The licences at the address set in Address (NoDataFound when none): one row each, as <see cref="APInfo"/> gives it.</summary>
		public Result LoadAPInfoByAddressKey(out Welririx.Core.Data.Paging.DataSetPager data)
		{
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.AddressKey", ComparisonOperator.Equals, Address.AddressKey));
			return APInfo(DataStore.Current.Select("LicenseApplication", where), out data);
		}

		/// <summary>The list of the licences <paramref name="licenses"/> (rows of LicenseApplication): key, number, type, business name, status (LICSTATUS) and milestone.</summary>
		internal static Result APInfo(System.Collections.Generic.IEnumerable<DataRow> licenses, out Welririx.Core.Data.Paging.DataSetPager data)
		{
			Welririx.Core.Data.Paging.DataTablePager table = new Welririx.Core.Data.Paging.DataTablePager("LicenseAPInfo");
			table.Columns.Add("LicenseKey", typeof(int));
			foreach (string column in new[] { "LicenseNumber", "LicenseType", "BusinessName", "LICSTATUS", "Milestone" }) table.Columns.Add(column, typeof(string));
			foreach (DataRow r in licenses)
				table.Rows.Add(r["LicenseKey"], r["LicenseNumber"], DataStore.Current.FieldValue(r, "LicenseType.LicenseType"), r["BusinessName"],
					r["BusinessLicenseStatus"], DataStore.Current.FieldValue(r, "LicenseProcessState.Code"));
			data = new Welririx.Core.Data.Paging.DataSetPager();
			data.Tables.Add(table);
			return table.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
		}
	}
}
