/*
 * Adds one fee from the agency's fee codes to a license, optionally tied to an endorsement. The
 * endorsement key goes into applet state before the base InitView loads the license, opens the
 * page and calls FillPage, which fills the code list and shows or hides the endorsement box.
 * Picking a code fills the description and amount; OnSave parses the amount and hands all four
 * values to AddFee.
 */
using System;
using System.Collections;
using System.Globalization;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>Adds a fee from the agency's fee codes to a license, or to one of its endorsements.</summary>
	public class LicenseFeeCreateApplet : LicenseFeeAppletBase
	{
		private const string m_EndorsementKey = "EndorsementKey";

		protected override string PageUrl { get { return PagePath + "/LicenseFeeCreate.aspx"; } }
		protected override string WindowTitle { get { return "Add Fee"; } }

		/// <summary>A fee of the endorsement <paramref name="endorsementKey"/> of the license.</summary>
		public Result InitView(object licenseKey, object endorsementKey)
		{
			// Saved before InitView because FillPage reads it; a null key converts to 0.
			SaveStateValue(m_EndorsementKey, Convert.ToInt32(endorsementKey, CultureInfo.InvariantCulture));
			return InitView(licenseKey);
		}

		protected override Result FillPage()
		{
			DropDownBox codes = (DropDownBox)FindControl("ddFeeCode");
			IComponent feeCodes = NewComponent("Welririx.CDR.FeeCodeCollection");
			feeCodes.Load();
			foreach (FeeCode code in (IEnumerable)feeCodes)
				codes.AddItem(new DropDownItem { Value = code.Code, Text = code.Code + " - " + code.Description });
			int endorsementKey = EndorsementKey;
			// Keys 0 and 1 hide the endorsement box; key 7 would show '7 ' followed by its type
			// code.
			if (endorsementKey > 1)
			{
				IEndorsement endorsement = (IEndorsement)NewComponent("Welririx.CDR.BusinessLicense.Endorsement");
				endorsement.EndorsementKey = endorsementKey;
				endorsement.LoadByKey();
				SetControlValue("ebEndorsement", endorsementKey + " " + endorsement.EndorsementType.Code);
			}
			else ShowControl("ebEndorsement", false);
			return Result.Success;
		}

		int EndorsementKey { get { object key = GetStateValue(m_EndorsementKey); return key == null ? 0 : (int)key; } }

		/// <summary>The fee code picked gives the fee's description and amount.</summary>
		public Result OnFeeCodeChange()
		{
			FeeCode code = (FeeCode)NewComponent("Welririx.CDR.FeeCode");
			code.Code = Convert.ToString(GetControlValue("ddFeeCode"), CultureInfo.InvariantCulture);
			// An empty or unknown code stops here, leaving the description and amount unchanged.
			if (code.Code.Length == 0 || code.LoadByID().IsNoDataFound) return SetValidationMessage("ddFeeCode", "Select a fee code.");
			SetControlValue("ebDescription", code.Description);
			// Two decimals in invariant culture: 12.5 shows as '12.50', which OnSave parses back.
			return SetControlValue("ebAmount", code.Amount.ToString("0.00", CultureInfo.InvariantCulture));
		}

		public Result OnSave()
		{
			decimal amount;
			if (!decimal.TryParse(Convert.ToString(GetControlValue("ebAmount"), CultureInfo.InvariantCulture), NumberStyles.Number, CultureInfo.InvariantCulture, out amount))
				return SetValidationMessage("ebAmount", "The amount is not a number.");
			// The endorsement key is 0 when only the license key was given.
			return Done(License.Application.AddFee(Convert.ToString(GetControlValue("ddFeeCode"), CultureInfo.InvariantCulture),
				Convert.ToString(GetControlValue("ebDescription"), CultureInfo.InvariantCulture), amount, EndorsementKey));
		}
	}
}
