/*
 * Holds the filter settings for a license next-state batch: license type, category, priority, a
 * record count and which of these to filter by.
 */
namespace Welririx.CDR.BusinessLicense
{
	using System;
	using System.Web;
	using System.Xml.Serialization;

	using Welririx.ExchangeTypes;
	using Welririx.Core;
	using Welririx.MultiValueCollection;
	using Welririx.Exceptions;
	using Welririx.Core.Object;
	using Welririx.Core.Business;
	using Welririx.Security;
	using Welririx.SearchManager;
	using Welririx.CDR.Common;
	using Welririx.Core.BatchProcessing;
	using Welririx.Core.AccessControl;
	
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	/// <summary>
	/// BusinessLicenseNextStateBatchConfig
	/// </summary>
	[Serializable]
	public class BusinessLicenseNextStateBatchConfig
	{
		public string LicenseType = string.Empty;
		public string LicenseCategory = string.Empty;
		public string Priority = string.Empty;
		public int nNumOfRecsToCommit = 0;
		/// <summary>
		/// Filters by license type by default. ProcessNextStateControl fills its drop-down from
		/// this enum's names.
		/// </summary>
		public ProcessLicenseNextStateFilterBy FilterBy = ProcessLicenseNextStateFilterBy.LicenseType;

	}

}
