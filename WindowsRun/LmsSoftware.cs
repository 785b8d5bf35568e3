using System;

namespace WindowsRun
{
    /// <summary>A software product as the licence server describes it: its registry key and the name
    /// of its licence files.</summary>
    public class LmsSoftware
    {
        public string name { get; set; }
        public string registerKey { get; set; }
        public string fileNameWithoutExtension { get; set; }
    }

    public enum LicenseStatusEnum
    {
        Deactivated,
        Activated
    }

    /// <summary>One licence as the licence server holds it.</summary>
    public class LicenseModel
    {
        public long idLicense { get; set; }
        public string nameMachine { get; set; }
        public LicenseStatusEnum LicenseStatusEnum { get; set; }
        public DateTime leaseDate { get; set; }

        /// <summary>The lease date as yyyyMMdd.</summary>
        public int getIntLeaseDate()
        {
            return leaseDate.Year * 10000 + leaseDate.Month * 100 + leaseDate.Day;
        }
    }
}
