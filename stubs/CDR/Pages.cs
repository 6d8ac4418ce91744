// Stand-in of Welririx CDR (the maker's common CDR product): the confirmation page that its applicant change
// opens (CDRCommonApplet/RespAccountHolderCheck.aspx): a question and Yes / No buttons that fire the applet's rules.
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR
{
	/// <summary>Asks whether the applicant replaces the application's responsible account holder.</summary>
	public class RespAccountHolderCheck : Page
	{
		protected Label lblQuestion;
		protected Button btYes;
		protected Button btNo;

		protected override void OnInit(EventArgs e)
		{
			lblQuestion.Text = "Another applicant is the responsible account holder. Make this applicant the responsible account holder?";
			btYes.Text = "Yes";
			btYes.ClickRuleId = "OnRespAccountCheckYesClick";
			btNo.Text = "No";
			btNo.ClickRuleId = "OnRespAccountCheckNoClick";
			base.OnInit(e);
		}
	}
}
