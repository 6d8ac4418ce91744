using System;
using Welririx.Core;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// The license category picker that the license screens open with the filter code group, the license
	/// type and the category entered: the license category popup of that type, searched for that category.
	/// OnSelect hands back {code, "", 1}.
	/// </summary>
	public class LicenseFilterCodePopupApplet : LicenseCategoryPopupApplet
	{
		public Result InitView(CDRFilterCodeGroupType groupType, string applicationType, string code)
		{
			return InitView(applicationType, code);
		}
	}
}
