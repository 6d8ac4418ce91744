// Stand-in of the maker's other products' viewers that the module opens: Welririx Property's address, parcel
// and property viewers, Welririx GIS's license notifications, Welririx Resources' contact information.
// Plain stand-ins: each shows one record of the store, a read-only box per field that holds a value; the viewers open a
// window and close (OnClose, or the host's close); the contact information shows in its container.
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	/// <summary>A viewer of another product: a window showing the record of the store whose column holds a value.</summary>
	public abstract class RecordViewerApplet : ChildVisualApplet
	{
		protected abstract string Table { get; }
		protected abstract string What { get; }

		/// <summary>Opens the window on the record of <paramref name="table"/> whose <paramref name="column"/> holds <paramref name="value"/>.</summary>
		protected Result ShowRecord(string column, object value)
		{
			string text = Convert.ToString(value, CultureInfo.InvariantCulture);
			DataRow row = DataStore.Current.Select(Table, null).FirstOrDefault(r => Convert.ToString(r[column], CultureInfo.InvariantCulture) == text);
			if (row == null) return new Result(6, ResultSeverity.Error, "No " + What + " " + text + " in the store");
			Result r = OpenWindow("~/ProductRecordViewer.aspx", 600, 400, What + " " + text);
			foreach (DataColumn c in row.Table.Columns.Cast<DataColumn>().Where(c => row[c] != DBNull.Value))
				View.Controls.Add(new EditBox { ID = c.ColumnName, Value = row[c], Enabled = false });
			return r;
		}

		/// <summary>The window's Close button.</summary>
		public Result OnClose() { return CloseView(); }
	}

	/// <summary>The window of a viewer of another product: its fields, added by the viewer, and a Close button.</summary>
	public class ProductRecordViewer : Page
	{
		protected Button btClose;

		protected override void OnInit(EventArgs e)
		{
			btClose.Text = "Close";
			btClose.ClickRuleId = "OnClose";
			base.OnInit(e);
		}
	}
}

namespace Welririx.Property
{
	using Welririx.UI.Web;

	/// <summary>Stand-in of Welririx Property's address viewer.</summary>
	public class AddressViewerApplet : RecordViewerApplet
	{
		protected override string Table { get { return "Address"; } }
		protected override string What { get { return "Address"; } }
		public Result InitView(object key, bool popup) { return ShowRecord("AddressKey", key); }
	}

	/// <summary>Stand-in of Welririx Property's parcel viewer.</summary>
	public class ParcelViewerApplet : RecordViewerApplet
	{
		protected override string Table { get { return "Parcel"; } }
		protected override string What { get { return "Parcel"; } }
		public Result InitView(object key, bool popup) { return ShowRecord("ParcelKey", key); }
	}

	/// <summary>Stand-in of Welririx Property's property viewer.</summary>
	public class PropertyViewerApplet : RecordViewerApplet
	{
		protected override string Table { get { return "PropertyInformation"; } }
		protected override string What { get { return "Property"; } }
		public Result InitView(object key, bool popup) { return ShowRecord("PropertyKey", key); }
	}
}

namespace Welririx.GIS
{
	using Welririx.UI.Web;

	/// <summary>Stand-in of Welririx GIS's license notifications: the license of the number given.</summary>
	public class LicNotificationsApplet : RecordViewerApplet
	{
		protected override string Table { get { return "LicenseApplication"; } }
		protected override string What { get { return "License"; } }
		public Result InitView(string licenseNumber) { return ShowRecord("LicenseNumber", licenseNumber); }
	}
}

namespace Welririx.Resources
{
	using Welririx.UI.Web;

	/// <summary>Stand-in of Welririx Resources' contact information: the contact of the bound key, read-only, in its container.</summary>
	public class ContactInfoApplet : RecordPickerApplet
	{
		protected override string Table { get { return "Contact"; } }
		protected override string What { get { return "Contact"; } }
		protected override string Box { get { return "ebContactInfo"; } }
		protected override string Url { get { return "ContactInfo.ascx"; } }
		protected override string Text(DataRow row) { return row["LastName"] + ", " + row["FirstName"]; }

		/// <summary>Shows the contact of <paramref name="key"/>.</summary>
		public Result LoadPrimaryKey(int key) { Show(key); return Result.Success; }

		/// <summary>A viewer: it keeps the contact it shows and picks no other, whatever its box holds.</summary>
		public override Result OnValidate() { return new Result(0, ResultSeverity.Information, What + " " + PrimaryKey + " shown"); }
	}

	/// <summary>The contact information: one box, not editable.</summary>
	public class ContactInfo : RecordPickerApplet.PickerControl
	{
		protected EditBox ebContactInfo;

		protected override void OnInit(EventArgs e)
		{
			ebContactInfo.Enabled = false;
			base.OnInit(e);
		}
	}
}
