using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Creates an inspection or a review of a license (the license viewers and the license search pass its number) or of
	/// an endorsement (the endorsement viewer passes it): one of the license type's inspection or review types, its
	/// assignee, date and description. Closes with the license key and the new record's key (the viewers reload the
	/// license, the search shows its update message).
	/// </summary>
	public abstract class CreateLicenseActivityApplet : ChildVisualApplet
	{
		private const string m_APPL = "LicenseApplication";
		private const string m_Endorsement = "Endorsement";

		/// <summary>"Inspection" or "Review": the component created, its name in the page's binds, and the page.</summary>
		protected abstract string Kind { get; }

		protected override string PageUrl { get { return PagePath + "/CreateLicense" + Kind + ".aspx"; } }

		/// <summary>Opens the screen for the license of that number.</summary>
		public Result InitView(string licenseNumber)
		{
			ILicenseApplication license = (ILicenseApplication)NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication");
			license.LicenseNumber = licenseNumber;
			Result r = license.Load();
			return r.IsSuccess ? r + Open(license, null) : r;
		}

		/// <summary>Opens the screen for the endorsement, on its license.</summary>
		public Result InitView(IEndorsement endorsement)
		{
			ILicenseApplication license = (ILicenseApplication)NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication");
			license.LicenseKey = endorsement.LicenseApplication.LicenseKey;
			Result r = license.LoadByKey();
			return r.IsSuccess ? r + Open(license, endorsement) : r;
		}

		Result Open(ILicenseApplication license, IEndorsement endorsement)
		{
			CompList.Add(license, m_APPL);
			if (endorsement != null) CompList.Add(endorsement, m_Endorsement);
			LicenseActivity activity = (LicenseActivity)NewComponent("Welririx.CDR.BusinessLicense." + Kind);
			activity.LicenseApplication = license;
			CompList.Add(activity, Kind);
			return OpenModalWindow(PageUrl, 600, 420, "Create " + Kind);
		}

		/// <summary>Stores the new record; a type not chosen or not of the license's type leaves a message on the type box.</summary>
		public Result OnSave()
		{
			if (!ValidatePageControls()) return Result.Success;
			LicenseActivity activity = (LicenseActivity)CompList.GetByID(Kind);
			Result r = activity.Add((IEndorsement)CompList.GetByID(m_Endorsement));
			if (r.Code == LicenseActivity.NoTypeChosen || r.Code == LicenseActivity.TypeNotOfLicenseType)
				return SetValidationMessage("eb" + Kind + "Type", r.Description);
			if (!r.IsSuccess) return r;
			ILicenseApplication license = (ILicenseApplication)CompList.GetByID(m_APPL);
			return CloseModalView(new object[] { license.LicenseKey, activity.PrimaryKey });
		}

		public Result OnCancel()
		{
			return CloseModalView(new object[] { null });
		}
	}

	/// <summary>Creates an inspection of a license or an endorsement.</summary>
	public class CreateLicenseInspectionApplet : CreateLicenseActivityApplet
	{
		protected override string Kind { get { return "Inspection"; } }
	}

	/// <summary>Creates a review of a license or an endorsement.</summary>
	public class CreateLicenseReviewApplet : CreateLicenseActivityApplet
	{
		protected override string Kind { get { return "Review"; } }
	}
}
