// Stand-in of Welririx CDR (the maker's common CDR product): the common application interfaces that
// CDR modules share (application, applicants, application type, template setup, related links,
// attachments, bonds, priority) and small shared types.
using System;
using System.Collections;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;

namespace Welririx.CDR
{
	/// <summary>Marks a start applet that starts an application from a location (address, parcel, asset).</summary>
	public interface ILocationBasedStartProcess { }

	/// <summary>The CDR application record behind every module's application (key, account, fees, attachments).</summary>
	public partial interface IApplication : IComponent
	{
		int ApplicationKey { get; set; }
		CDRProductFamily CDRProductFamily { get; set; }
		/// <summary>The billing account key.</summary>
		int Account { get; set; }
		decimal TotalUnpaidFees { get; }
		decimal TotalOverpayments { get; }
		IFeeCollection Fees { get; }
		IFeePaymentCollection FeePayments { get; }
		IApplicationAttachmentCollection ApplicationAttachments { get; }
		Result GroupAddAttachments(IApplication source);
		Result LoadFeeTransactionsBilling(ref DataTable transactions);
	}

	/// <summary>What every module's application offers the common CDR code.</summary>
	public interface ICommonApplication : IComponent
	{
		IApplication Application { get; }
		ICommonApplicationType CommonApplicationType { get; }
		ICommonApplicantCollection ContactLinks { get; }
		Result GetPrimaryApplicant(ref ICommonApplicant primary);
	}

	/// <summary>An applicant (contact link) of an application.</summary>
	public interface ICommonApplicant : IComponent
	{
		ICommonApplication CommonApplication { get; set; }
		IContact Contact { get; set; }
		bool IsPrimary { get; set; }
		bool IsRespAccountHolder { get; set; }
		bool CompareApplicant(ICommonApplicant other);
		Result CopyFrom(ICommonApplicant source);
		Result Delete();
	}

	public interface ICommonApplicantCollection : IComponent, IComponentCollection, IEnumerable
	{
		Result RemoveByKey(object key);
	}

	/// <summary>What every module's application type offers the common CDR code.</summary>
	public interface ICommonApplicationType : IComponent
	{
		string ApplicationType { get; set; }
		CDRRespAccountHolder RespAccountHolder { get; set; }
		short AccountType { get; set; }
	}

	/// <summary>The agency's setup of a CDR product (loaded by its product family).</summary>
	public interface ITemplateSetup : IComponent
	{
		CDRProductFamily CDRProductFamily { get; set; }
		ApplicationSiteOption PropertyOption { get; set; }
		bool ShowAsset { get; set; }
		CDRStartTab StartTab { get; set; }
		bool IsAutomaticConfirmationOn { get; set; }
	}

	/// <summary>A link between two applications of any CDR products.</summary>
	public interface IApplicationRelatedLink : IComponent
	{
		IApplication Application1 { get; set; }
		IApplication Application2 { get; set; }
		Result AddLink();
	}

	public interface IApplicationRelatedLinkCollection : IComponent, IComponentCollection, IEnumerable
	{
		Result Load(DBOperativeCollection criteria);
	}

	public interface IAttachment : IComponent
	{
		int AttachmentKey { get; set; }
		string AttachmentID { get; set; }
	}

	/// <summary>The link between an application and an attachment.</summary>
	public interface IApplicationAttachment : IComponent
	{
		IAttachment Attachment { get; }
	}

	public interface IApplicationAttachmentCollection : IComponent, IComponentCollection, IEnumerable { }

	public interface IBondApplication : IComponent
	{
		int BondApplicationKey { get; set; }
		Result DeleteBondApplication();
	}

	public interface IPriority : IComponent
	{
		string Code { get; set; }
	}

	public interface IFeePayment : IComponent
	{
		int PaymentKey { get; set; }
		PaymentStatus PaymentStatus { get; set; }
	}

	public interface IFeePaymentCollection : IComponent, IComponentCollection, IEnumerable { }

	/// <summary>The fees of an application: set Application (its key), then load.</summary>
	public interface IFeeCollection : IComponent, IComponentCollection, IEnumerable
	{
		int Application { get; set; }
		int Count { get; }
	}

	public enum PaymentStatus
	{
		Awaiting,
		Paid,
		Void,
		Reversed
	}

	/// <summary>The agency's setup of a CDR product (table TemplateSetup, keyed by the product family).</summary>
	public class TemplateSetup : Component, ITemplateSetup
	{
		public CDRProductFamily CDRProductFamily { get; set; }
		public ApplicationSiteOption PropertyOption { get; set; }
		public bool ShowAsset { get; set; }
		public CDRStartTab StartTab { get; set; }
		public bool IsAutomaticConfirmationOn { get; set; }
	}

	/// <summary>The CDR application record behind a module's application (table Application).</summary>
	public partial class Application : Component, IApplication
	{
		public int ApplicationKey { get; set; } = 1;
		public CDRProductFamily CDRProductFamily { get; set; }
		public int Account { get; set; } = 1;
		/// <summary>What is still due on the fees.</summary>
		public decimal TotalUnpaidFees { get { decimal t = 0; foreach (Fee f in Fees) t += Math.Max(0, f.Amount - f.AmountPaid); return t; } }
		/// <summary>What was paid beyond the fees.</summary>
		public decimal TotalOverpayments { get { decimal t = 0; foreach (Fee f in Fees) t += Math.Max(0, f.AmountPaid - f.Amount); return t; } }
		public IFeeCollection Fees { get; private set; }
		public FeeTransactionCollection FeeTransactions { get; private set; }
		public DepositAccountCollection DepositAccounts { get; private set; }
		public IFeePaymentCollection FeePayments { get; private set; }
		public IApplicationAttachmentCollection ApplicationAttachments { get; private set; }
		/// <summary>Links this application to the attachments of <paramref name="source"/> (the files are shared, not copied); the links are saved with the application.</summary>
		public Result GroupAddAttachments(IApplication source)
		{
			Result r = Result.Success;
			foreach (IApplicationAttachment link in source.ApplicationAttachments)
			{
				ApplicationAttachment copy = new ApplicationAttachment();
				copy.Attachment.AttachmentKey = link.Attachment.AttachmentKey;
				copy.Attachment.LoadByKey();
				r += ApplicationAttachments.Add(copy);
			}
			return r;
		}
		/// <summary>Saves the application's row and its attachment links.</summary>
		public override Result Update()
		{
			Result r = base.Update();
			return r.IsSuccess ? r + ApplicationAttachments.Update() : r;
		}
		public Result LoadFeeTransactionsBilling(ref DataTable transactions) { throw new NotImplementedException("Application.LoadFeeTransactionsBilling"); }
	}

	/// <summary>An attachment (a stored file) of any CDR product (table Attachment).</summary>
	public class Attachment : Component, IAttachment
	{
		public int AttachmentKey { get; set; } = 1;
		public string AttachmentID { get; set; }
		public string Description { get; set; }
	}

	/// <summary>The link between an application and an attachment (table ApplicationAttachment).</summary>
	public class ApplicationAttachment : Component, IApplicationAttachment
	{
		public int ApplicationAttachmentKey { get; set; } = 1;
		public IAttachment Attachment { get; private set; }
	}

	/// <summary>The attachment links of an application (rows of ApplicationAttachment by ApplicationKey).</summary>
	public class ApplicationAttachmentCollection : ComponentCollection<ApplicationAttachment>, IApplicationAttachmentCollection { }

	/// <summary>A bond posted for an application (no bonds are kept here: no table).</summary>
	public class BondApplication : Component, IBondApplication
	{
		public int BondApplicationKey { get; set; } = 1;
		public Result DeleteBondApplication() { throw new NotImplementedException("BondApplication.DeleteBondApplication"); }
	}

	/// <summary>A link between two applications of any CDR products (table ApplicationRelatedLink).</summary>
	public class ApplicationRelatedLink : Component, IApplicationRelatedLink
	{
		public int ApplicationRelatedLinkKey { get; set; } = 1;
		public IApplication Application1 { get; set; }
		public IApplication Application2 { get; set; }
		public Result AddLink() { return Update(); }
	}

	public class ApplicationRelatedLinkCollection : ComponentCollection<ApplicationRelatedLink>, IApplicationRelatedLinkCollection { }

	/// <summary>A fee charged on an application (table Fee).</summary>
	public partial class Fee : Component
	{
		public int FeeKey { get; set; } = 1;
		public string Description { get; set; }
		public decimal Amount { get; set; }
		public decimal AmountPaid { get; set; }
		public decimal UnpaidAmount { get { return Amount - AmountPaid; } }
	}

	/// <summary>The fees of an application (rows of Fee by ApplicationKey).</summary>
	public class FeeCollection : ComponentCollection<Fee>, IFeeCollection
	{
		public int Application { get { return ParentKeyInt; } set { ParentKey = value; } }
		protected override string ParentColumn { get { return "ApplicationKey"; } }
	}

	/// <summary>A charge, payment, refund, ... on a fee of an application (table FeeTransaction).</summary>
	public partial class FeeTransaction : Component
	{
		public int FeeTransactionKey { get; set; } = 1;
		public int FeeKey { get; set; }
		public string TransactionType { get; set; }
		public string Description { get; set; }
		public decimal Amount { get; set; }
		public DateTime TransactionDateTime { get; set; }
		public string UserName { get; set; }
	}

	/// <summary>The fee transactions of an application (rows of FeeTransaction by ApplicationKey).</summary>
	public class FeeTransactionCollection : ComponentCollection<FeeTransaction>
	{
		protected override string ParentColumn { get { return "ApplicationKey"; } }
	}

	/// <summary>A deposit account that pays an application's fees (table DepositAccount).</summary>
	public class DepositAccount : Component
	{
		public int DepositAccountKey { get; set; } = 1;
		public string AccountNumber { get; set; }
		public string Description { get; set; }
		public decimal Balance { get; set; }
		public DateTime OpenedDate { get; set; }
	}

	/// <summary>The deposit accounts of an application (rows of DepositAccount by ApplicationKey).</summary>
	public class DepositAccountCollection : ComponentCollection<DepositAccount>
	{
		protected override string ParentColumn { get { return "ApplicationKey"; } }
	}

	/// <summary>A priority code of the agency (table Priority, keyed by its code).</summary>
	public class Priority : Component, IPriority
	{
		public string Code { get; set; }
		public string Description { get; set; }
		protected override string KeyProperty { get { return "Code"; } }
	}

	public static class ApplicationConstants
	{
		/// <summary>The key of no record: real keys are greater.</summary>
		public const int EmptyKey = 1;
	}

	/// <summary>The settings of the related-applications grid of a viewer.</summary>
	public class RelatedApplications
	{
		public string GridTitle { get; set; }
		public bool bGridCanAdd { get; set; }
		public bool bGridCanUpdate { get; set; }
		public bool bGridCanDelete { get; set; }
		public FamilyStruct[] Families { get; set; }
	}

	/// <summary>What the user may do with the related applications of one product family.</summary>
	public struct FamilyStruct
	{
		public CDRProductFamily Family { get; set; }
		public bool bCanAdd { get; set; }
		public bool bCanEdit { get; set; }
		public bool bCanDelete { get; set; }
	}

	/// <summary>A tab of a viewer: its client id and the rule (event method) that fills it.</summary>
	public struct TabStruct
	{
		public string ClientId { get; set; }
		public string Rule { get; set; }
	}
}
