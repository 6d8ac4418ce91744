// The business license application component: changes after the start: sites copied, group add links, billing account transfer, licences at an address, payments, delete.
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
		public Result CopySites(ILicenseApplication target, bool copySites, bool associatedPropertiesOnly) { throw new NotImplementedException("LicenseApplication.CopySites"); }
		public Result DeleteBusinessLicense() { throw new NotImplementedException("LicenseApplication.DeleteBusinessLicense"); }
		public Result GroupAddParentChildLinks(ILicenseApplication source) { throw new NotImplementedException("LicenseApplication.GroupAddParentChildLinks"); }
		public Result VoidPayment(Welririx.CDR.IFeePayment payment) { throw new NotImplementedException("LicenseApplication.VoidPayment"); }
		public Result ProcessBillingAccountTransfer(ISupervisorApproval approval, BillingAccountChangeTransferType transferType) { throw new NotImplementedException("LicenseApplication.ProcessBillingAccountTransfer"); }
		public Result LoadAPInfoByAddressKey(out Welririx.Core.Data.Paging.DataSetPager data) { throw new NotImplementedException("LicenseApplication.LoadAPInfoByAddressKey"); }
	}
}
