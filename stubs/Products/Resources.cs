// Stand-in of Welririx Resources (the maker's contact and scheduling product): the components the module uses
// and its time-scheduling applet.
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

	/// <summary>A recurring schedule (table TimeSchedule): from its starting date, every Interval days, weeks, months or years.</summary>
	public class TimeSchedule : Component, ITimeSchedule
	{
		public int TimeScheduleKey { get; set; } = 1;
		public DateTime StartingDate { get; set; }
		public DateTime NextScheduleDate { get; set; }
		public string Recurrence { get; set; }
		public int Interval { get; set; }
	}
}

namespace Welririx.Resources
{
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// Stand-in of Welririx Resources' time-scheduling applet: the recurrence of the time schedule its container
	/// binds (starting date, every N days, weeks, months or years), edited in the container; OnValidate writes the
	/// entry into that schedule and saves it. PrimaryKey is the schedule edited.
	/// </summary>
	public class TimeSchedulingApplet : ContainedVisualApplet
	{
		TimeSchedule schedule;

		public object PrimaryKey { get { return schedule; } }

		public Result InitViewEx(object[] args, UserControlContainer container, object bound)
		{
			schedule = bound as TimeSchedule ?? new TimeSchedule();
			Result r = ShowInContainer("TimeScheduling.ascx");
			SetControlValue("ebStartingDate", Component.IsEmptyValue(schedule.StartingDate) ? null : (object)schedule.StartingDate);
			SetControlValue("ddRecurrence", schedule.Recurrence.Length > 0 ? schedule.Recurrence : null);
			SetControlValue("ebInterval", schedule.Interval > 0 ? (object)schedule.Interval : null);
			return r;
		}

		/// <summary>A starting date and a whole number of at least 1 are needed (Error); the entry is saved (Information).</summary>
		public override Result OnValidate()
		{
			object start = GetControlValue("ebStartingDate"), interval = GetControlValue("ebInterval");
			if (!(start is DateTime)) { SetValidationMessage("ebStartingDate", "Enter the starting date"); return new Result(9, ResultSeverity.Error, "No starting date"); }
			if (!(interval is int) || (int)interval < 1) { SetValidationMessage("ebInterval", "Enter how often (1 or more)"); return new Result(9, ResultSeverity.Error, "No interval"); }
			schedule.StartingDate = (DateTime)start;
			schedule.Recurrence = Convert.ToString(GetControlValue("ddRecurrence"));
			schedule.Interval = (int)interval;
			Result r = schedule.Update();
			return r.IsSuccess ? new Result(0, ResultSeverity.Information, "Time schedule " + schedule.TimeScheduleKey + " saved") : r;
		}
	}

	/// <summary>The user control of the time-scheduling applet.</summary>
	public class TimeScheduling : System.Web.UI.UserControl
	{
		protected EditBox ebStartingDate;
		protected DropDownBox ddRecurrence;
		protected EditBox ebInterval;

		protected override void OnInit(EventArgs e)
		{
			ebStartingDate.DataType = DataType.Date;
			ebInterval.DataType = DataType.Number;
			foreach (string r in new[] { "Days", "Weeks", "Months", "Years" }) ddRecurrence.AddItem(new DropDownItem { Value = r, Text = r });
			ddRecurrence.DefaultValue = "Years";
			base.OnInit(e);
		}
	}
}
