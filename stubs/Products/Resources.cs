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

	/// <summary>A recurring schedule.</summary>
	public interface ITimeSchedule : IComponent
	{
		int TimeScheduleKey { get; set; }
		DateTime StartingDate { get; set; }
		DateTime NextScheduleDate { get; set; }
	}
}
