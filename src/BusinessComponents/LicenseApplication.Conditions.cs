// The business license application component: conditions.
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
		public Result AddCondition(ICondition condition) { throw new NotImplementedException("LicenseApplication.AddCondition"); }
		public Result UpdateCondition(ICondition condition) { throw new NotImplementedException("LicenseApplication.UpdateCondition"); }
		public Result UpdateConditionWithNoNextState(ICondition condition) { throw new NotImplementedException("LicenseApplication.UpdateConditionWithNoNextState"); }
		public Result DeleteCondition(ICondition condition) { throw new NotImplementedException("LicenseApplication.DeleteCondition"); }
	}
}
