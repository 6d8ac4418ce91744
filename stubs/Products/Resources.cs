// Stand-in of Welririx Resources (the maker's contact and scheduling product): the components the module uses.
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Resources
{
	public interface IContact : IComponent
	{
		int ContactKey { get; set; }
		IContactIdentity Identity { get; }
		Result CopyFrom(IContact source);
	}

	/// <summary>The identity (name, ids) of a contact.</summary>
	public interface IContactIdentity
	{
		string LastName { get; set; }
		string ContractorId { get; set; }
	}

	/// <summary>A contact of the store (table Contact).</summary>
	public class Contact : Component, IContact
	{
		public Contact() { Identity = new ContactIdentity(this); }

		public int ContactKey { get; set; } = 1;
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string ContractorId { get; set; }
		public IContactIdentity Identity { get; private set; }
		public Result CopyFrom(IContact source) { return CopyFields(source, true, false); }

		/// <summary>The identity fields are the contact's own.</summary>
		sealed class ContactIdentity : IContactIdentity
		{
			readonly Contact contact;
			public ContactIdentity(Contact contact) { this.contact = contact; }
			public string LastName { get { return contact.LastName; } set { contact.LastName = value; } }
			public string ContractorId { get { return contact.ContractorId; } set { contact.ContractorId = value; } }
		}
	}

	/// <summary>A recurring schedule.</summary>
	public interface ITimeSchedule : IComponent
	{
		int TimeScheduleKey { get; set; }
		DateTime StartingDate { get; set; }
		DateTime NextScheduleDate { get; set; }
	}
}
