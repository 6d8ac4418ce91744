// The business license application component: what the license viewer shows of it besides its own records (its event log).
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.BusinessLicense
{
	public partial class LicenseApplication
	{
		/// <summary>The licence's event log.</summary>
		public LogCollection EventLogs { get; private set; }
	}
}
