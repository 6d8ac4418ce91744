// Stand-in of the maker's other products' entry applets that the module embeds in its pages (the
// address entry of Welririx Property, the contact entry of Welririx Resources): plain stand-ins.
// Each shows one edit box in its container; the user types a record's key or the start of its text,
// and OnValidate picks the one record of the store that matches, as the real applets let the user
// pick one. PrimaryKey is the record picked (1: none); a valid entry (a record, or none where none is
// allowed) validates as Information, as the real entry applets report it.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	public abstract class RecordPickerApplet : ContainedVisualApplet
	{
		bool required;

		/// <summary>The record picked (1 when none).</summary>
		public int PrimaryKey { get; protected set; }

		protected abstract string Table { get; }
		protected abstract string What { get; }
		/// <summary>The edit box of the applet's user control.</summary>
		protected abstract string Box { get; }
		protected abstract string Url { get; }
		protected abstract string Text(DataRow row);
		protected virtual bool Selectable(DataRow row) { return true; }

		protected RecordPickerApplet() { PrimaryKey = 1; }

		/// <summary>Shown in its container, with the record of the bound key when there is one.</summary>
		public Result InitViewEx(object[] args, UserControlContainer container, object bound)
		{
			Result r = ShowInContainer(Url);
			Show(Converter.CastToInt(bound));
			return r;
		}

		public Result SetRequired(bool isRequired) { required = isRequired; return Result.Success; }

		protected void Show(int key)
		{
			DataRow row = key > 1 ? DataStore.Current.Select(Table, null).FirstOrDefault(r => Converter.CastToInt(r[Table + "Key"]) == key) : null;
			PrimaryKey = row == null ? 1 : key;
			SetControlValue(Box, row == null ? "" : Text(row));
		}

		/// <summary>
		/// Picks the record the box names. Error when none or several match, or when required and empty;
		/// else Information (the record picked, or none).
		/// </summary>
		public override Result OnValidate()
		{
			string text = Convert.ToString(GetControlValue(Box), CultureInfo.InvariantCulture).Trim();
			int key = 1;
			if (text.Length > 0)
			{
				List<DataRow> rows = DataStore.Current.Select(Table, null).Where(Selectable).ToList();
				List<DataRow> hits = rows.Where(r => Convert.ToString(r[Table + "Key"], CultureInfo.InvariantCulture) == text).ToList();
				if (hits.Count == 0) hits = rows.Where(r => Text(r).StartsWith(text, StringComparison.OrdinalIgnoreCase)).ToList();
				if (hits.Count != 1)
				{
					string message = hits.Count == 0 ? "No " + What + " matches \"" + text + "\"" : hits.Count + " " + What + "es match \"" + text + "\": " + string.Join("; ", hits.Select(Text));
					SetValidationMessage(Box, message);
					return new Result(7, ResultSeverity.Error, message);
				}
				key = Converter.CastToInt(hits[0][Table + "Key"]);
			}
			bool isRequired = required || (Container != null && Container.Required);
			if (key <= 1 && isRequired)
			{
				SetValidationMessage(Box, What + " is required");
				return new Result(8, ResultSeverity.Error, What + " is required");
			}
			Show(key);
			return new Result(0, ResultSeverity.Information, key > 1 ? What + " " + key + " picked" : "No " + What + " picked");
		}

		/// <summary>The user control of a picker: one edit box.</summary>
		public abstract class PickerControl : System.Web.UI.UserControl { }
	}
}

namespace Welririx.Property
{
	using Welririx.UI.Web;

	/// <summary>Stand-in of Welririx Property's address entry applet (key or "house number street").</summary>
	public class AddressFullApplet : RecordPickerApplet
	{
		protected override string Table { get { return "Address"; } }
		protected override string What { get { return "Address"; } }
		protected override string Box { get { return "ebAddress"; } }
		protected override string Url { get { return "AddressFull.ascx"; } }
		protected override string Text(DataRow row) { return row["HouseNumber"] + " " + row["StreetName"] + ", " + row["City"]; }

		public Result ClearAddress() { Show(1); return Result.Success; }
		public Result ClearAddress(bool notify) { return ClearAddress(); }
	}

	public class AddressFull : RecordPickerApplet.PickerControl
	{
		protected EditBox ebAddress;
	}
}

namespace Welririx.Resources
{
	using Welririx.UI.Web;

	/// <summary>Stand-in of Welririx Resources' contact entry applet (key or "last name, first name"); licensed: contractors only.</summary>
	public class ContactControlApplet : RecordPickerApplet
	{
		/// <summary>Only licensed contacts (contractors, with a contractor id) can be picked.</summary>
		public bool IsLicensed { get; set; }

		protected override string Table { get { return "Contact"; } }
		protected override string What { get { return "Contact"; } }
		protected override string Box { get { return "ebContact"; } }
		protected override string Url { get { return "ContactControl.ascx"; } }
		protected override string Text(DataRow row) { return row["LastName"] + ", " + row["FirstName"]; }
		protected override bool Selectable(DataRow row) { return !IsLicensed || Convert.ToString(row["ContractorId"]).Length > 0; }

		public Result LoadContact(int key) { Show(key); return Result.Success; }
	}

	public class ContactControl : RecordPickerApplet.PickerControl
	{
		protected EditBox ebContact;
	}
}
