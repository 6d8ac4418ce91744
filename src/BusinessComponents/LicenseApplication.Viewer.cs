// The business license application component: what the license viewer shows of it besides its own records (its logs).
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.BusinessLicense
{
	public partial class LicenseApplication
	{
		/// <summary>The licence's event log.</summary>
		public LogCollection EventLogs { get; private set; }
		/// <summary>The licence's status and milestone changes.</summary>
		public StatusLogCollection StatusLogs { get; private set; }
	}
}
