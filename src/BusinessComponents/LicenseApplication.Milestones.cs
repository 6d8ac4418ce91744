// The business license application component: milestones, status and status checks.
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.BusinessLicense
{
	public partial class LicenseApplication
	{
		public Result ProcessNextState() { throw new NotImplementedException("LicenseApplication.ProcessNextState"); }
		public Result ProcessNextState(ISupervisorApproval approval) { throw new NotImplementedException("LicenseApplication.ProcessNextState"); }
		public Result GetNextProcessState(out ILicenseProcessState nextState) { throw new NotImplementedException("LicenseApplication.GetNextProcessState"); }
		public bool IsCurrentMilestoneValid() { throw new NotImplementedException("LicenseApplication.IsCurrentMilestoneValid"); }
		public Result CheckLicenseStatus(bool showAll, ref DataTable status, ArrayList statusCodes) { throw new NotImplementedException("LicenseApplication.CheckLicenseStatus"); }
		public Result UpdateProcessState(IStatusLog statusLog) { throw new NotImplementedException("LicenseApplication.UpdateProcessState"); }
		public Result UpdateStatusMilestoneForMultipleApplications(ArrayList licenses, IStatusLog statusLog, bool mixedTypes) { throw new NotImplementedException("LicenseApplication.UpdateStatusMilestoneForMultipleApplications"); }
	}
}
