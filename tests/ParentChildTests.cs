/*
 * Checks parent and child license links on licenses 1401 to 1405, made three ways: through the
 * single-link editor, through the group editor that gives several licenses one parent, and through
 * ParentChildRelationship directly. Save types a number, fires OnParentChildSave and returns the
 * single validation text for that box. Links reloads a license and reads its relationship
 * collections, so each check sees the stored state from either end. Refused saves are checked by
 * comparing the ParentChildRelationship row count before and after.
 */
using System.Collections;
using System.Data;
using System.Linq;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.BusinessLicense.Tests
{
	/// <summary>J24: link parent and child licenses, one or several at once.</summary>
	public class ParentChildTests
	{
		/// <summary>The numbers of the parents (or the children) of the licence of that key, as the licence reads them.</summary>
		internal static string[] Links(int key, bool parents)
		{
			// Uses a fresh object per call, loaded by key, so links saved earlier in the test are
			// read back from the store.
			LicenseApplication license = new LicenseApplication { LicenseKey = key };
			license.LoadByKey();
			return (parents ? license.ParentRelationships : license.ChildrenRelationships).Cast<IParentChildRelationship>()
				.Select(l => (parents ? l.ParentApplication : l.ChildApplication).LicenseNumber).OrderBy(n => n).ToArray();
		}

		static DataRow[] Rows { get { return DataStore.Current.Select("ParentChildRelationship", null); } }

		/// <summary>Types <paramref name="number"/> into <paramref name="box"/>, saves and gives the validation message shown (null when none).</summary>
		static string Save(string box, string number, params object[] args)
		{
			// Clearing first keeps a message from an earlier attempt from being returned by this
			// save.
			Shell.Messages.Clear();
			Session.Set(box, number);
			Session.Fire("OnParentChildSave", args);
			// Messages read "validation <box>: <text>", and 13 is the length of "validation " plus
			// ": ". For ebLicNo the text therefore starts at index 20. SingleOrDefault gives null
			// when there is no message and throws if there are two.
			return Shell.Messages.Where(m => m.StartsWith("validation " + box + ": ")).Select(m => m.Substring(13 + box.Length)).SingleOrDefault();
		}

		[Fact]
		public void ATypedParentIsStoredAndBothLicensesShowTheLink()
		{
			Session.Start();
			// With false as the fourth argument the parent editor page opens. The test further
			// down passes true and gets the child editor page.
			Session.Open("LicenseParentChildRelationApplet", 0, 1401, false, true);
			Assert.EndsWith("/LicenseViewerRelationshipEditorParent.aspx", Shell.Active.Page.ViewPage);
			Assert.Null(Save("ebLicNo", "BL-91402", "Parent"));

			// A successful save closes the editor.
			Assert.Null(Shell.Active);
			Assert.Equal(new[] { "BL-91402" }, Links(1401, true));
			// BL-91402's children are now the new link to BL-91401 plus BL-91405, which it already
			// had.
			Assert.Equal(new[] { "BL-91401", "BL-91405" }, Links(1402, false));
		}

		[Fact]
		public void TheOwnNumberAnUnknownOneOrALinkedLicenseIsRefusedAndNothingSaved()
		{
			Session.Start();
			int before = Rows.Length;
			Session.Open("LicenseParentChildRelationApplet", 0, 1405, false, true);
			Assert.Equal("Cannot set a relationship of the license with itself.", Save("ebLicNo", "BL-91405", "Parent"));
			Assert.Equal("Application does not exist.", Save("ebLicNo", "BL-99999", "Parent"));
			Assert.Equal("Application is already set as the parent.", Save("ebLicNo", "BL-91402", "Parent"));
			// A new session drops the open editor before the child side is checked.
			Session.Start();
			Session.Open("LicenseParentChildRelationApplet", 0, 1402, true, true);
			Assert.EndsWith("/LicenseViewerRelationshipEditorChild.aspx", Shell.Active.Page.ViewPage);
			Assert.Equal("Application is already set as a child.", Save("ebLicNo", "BL-91405", "Child"));
			// After a refused save the editor stays open.
			Assert.NotNull(Shell.Active);
			Assert.Equal(before, Rows.Length);
		}

		[Fact]
		public void EachSelectedLicenseBecomesAChildOfTheTypedParent()
		{
			Session.Start();
			// The group editor takes an ArrayList of license keys, and each listed license becomes
			// a child of the typed parent.
			Session.Open("LicenseGroupParentRelationshipApplet", new ArrayList { 1403, 1405 });
			Assert.Null(Save("ebAppNo", "BL-91401"));

			Assert.Null(Shell.Active);
			Assert.Equal(new[] { "BL-91401" }, Links(1403, true));
			// License 1405 already had BL-91402 as its parent, so it now has two parents.
			Assert.Equal(new[] { "BL-91401", "BL-91402" }, Links(1405, true));
			Assert.Equal(new[] { "BL-91403", "BL-91405" }, Links(1401, false));
		}

		[Fact]
		public void AGroupMistakeRollsBackEveryLinkOfTheGroup()
		{
			Session.Start();
			int before = Rows.Length;
			// BL-91401 is linked first, then BL-91403 fails: nothing stays
			Session.Open("LicenseGroupParentRelationshipApplet", new ArrayList { 1401, 1403 });
			Assert.Equal("Cannot set the parent relationship with itself. (Application #BL-91403)", Save("ebAppNo", "BL-91403"));
			Assert.Equal("Application does not exist.", Save("ebAppNo", "BL-99999"));
			// An expired parent is refused as well. The row count shows that none of these
			// attempts left a link behind.
			Assert.Equal("Expired application", Save("ebAppNo", "BL-91404"));
			Assert.Equal(before, Rows.Length);
			Session.Start();
			Session.Open("LicenseGroupParentRelationshipApplet", new ArrayList { 1402 });
			Assert.Equal("Application is already set as a child.", Save("ebAppNo", "BL-91405"));
			Assert.Equal(before, Rows.Length);
		}

		[Fact]
		public void AnExistingParentGetsTheNewCommentAppended()
		{
			Session.Start();
			int before = Rows.Length;
			Session.Open("LicenseGroupParentRelationshipApplet", new ArrayList { 1405 });
			Session.Set("HTMLComments1", "Moved");
			Assert.Null(Save("ebAppNo", "BL-91402"));
			Assert.Equal(before, Rows.Length);
			// BL-91402 is already 1405's parent, so no row is added. Instead the comment is
			// appended to relationship 1401 after two <BR> tags.
			Assert.Equal("Same owner<BR><BR>Moved", Rows.Single(r => (int)r["ParentChildRelationshipKey"] == 1401)["Comments"]);
		}

		[Fact]
		public void ALinkJoinsTwoStoredLicensesOnceAndIsUpdatedOrDeletedThroughTheLicense()
		{
			Session.Start();
			ParentChildRelationship link = null;
			// The add helper builds a new link from a parent number and a child key and returns
			// whether AddParentChildRelationship succeeded. The link variable keeps the last link
			// built.
			System.Func<string, int, bool> add = (parent, child) =>
			{
				link = new ParentChildRelationship();
				link.ParentApplication.LicenseNumber = parent;
				link.ChildApplication.LicenseKey = child;
				return link.AddParentChildRelationship().IsSuccess;
			};
			// These are refused in turn: an unknown parent, a license as its own parent, an
			// existing link, and the reverse of an existing link. BL-91403 as parent of 1401 is
			// then accepted.
			Assert.False(add("BL-99999", 1401));
			Assert.False(add("BL-91401", 1401));
			Assert.False(add("BL-91402", 1405));
			Assert.False(add("BL-91405", 1402));
			Assert.True(add("BL-91403", 1401));

			link.ParentApplication.LicenseNumber = "BL-91404";
			// Changing the parent number on the stored link and updating it replaces BL-91403 with
			// BL-91404.
			Assert.True(link.UpdateParentChildRelationship().IsSuccess);
			Assert.Equal(new[] { "BL-91404" }, Links(1401, true));

			LicenseApplication child = new LicenseApplication { LicenseKey = 1401 };
			child.LoadByKey();
			// The link is removed from the loaded child's collection. Update then runs with
			// ProcessCollectionsRecursively set, after which 1401 has no parents.
			Assert.True(child.ParentRelationships.RemoveByKey(link.ParentChildRelationshipKey).IsSuccess);
			child.ProcessCollectionsRecursively = true;
			Assert.True(child.Update().IsSuccess);
			Assert.Empty(Links(1401, true));
		}
	}
}
