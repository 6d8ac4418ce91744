/*
 * Plain serializable settings for the business license batch task: two integer counts and four
 * string criteria, where a new instance starts with zero counts and empty strings.
 */
namespace Welririx.CDR.BusinessLicense
{
    using System;

    /// <summary>
    /// Settings of the business license batch task.
    /// </summary>
    [Serializable]
    public class BusinessLicenseBatchConfig
    {
        public int nNumOfDays;
        public int nNumOfRecsToCommit;
        public string LicenseType = string.Empty;
        public string LicenseCategory = string.Empty;
        public string Priority = string.Empty;
        public string Licensee = string.Empty;

        public BusinessLicenseBatchConfig()
        { }
    }
}
