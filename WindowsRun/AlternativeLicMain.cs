using System;
using Microsoft.Win32;
using WindowsRun.GSlicWSReference;

namespace WindowsRun
{
    /// <summary>Second, independent licence check (Checker's fallback): the licence key installed for
    /// the software (value LicenseKey under Software\ssDarkness\&lt;software&gt;, current user or machine)
    /// must be confirmed for this machine by the licensing web service.</summary>
    public class AlternativeLicMain
    {
        /// <summary>
        /// These properties keep their defaults unless isLicenseValid reaches the end successfully.
        /// A failed call sets only LastError.
        /// </summary>
        public string UserName { get; private set; } = "";
        public long IdUser { get; private set; } = -1;
        public string LeaseDate { get; private set; } = "";
        public int VersionCode { get; private set; }
        public string UpdateAllow { get; private set; } = "";
        public int AddonCode { get; private set; }
        public string LastError { get; private set; } = "";

        public bool isLicenseValid(string softwareName)
        {
            string path = @"Software\ssDarkness\" + softwareName;
            // The current-user hive is tried first and the local-machine hive only when it yields
            // nothing. A LicenseKey value that is not a string counts as missing.
            string licenseKey = ReadLicenseKey(Registry.CurrentUser, path) ?? ReadLicenseKey(Registry.LocalMachine, path);
            if (string.IsNullOrEmpty(licenseKey))
            {
                LastError = "No licence installed for " + softwareName + ": no LicenseKey under " + path;
                return false;
            }

            string answer;
            try
            {
                // The machine name is sent with the key, so the service decides whether the key is
                // valid on this computer. Any exception, such as a timeout or a SOAP fault, is
                // reported as an unreachable server.
                answer = new GSlicensingWS(Utility.LicensingServiceUrl).ValidateLicense(softwareName, licenseKey, Environment.MachineName);
            }
            catch (Exception e)
            {
                LastError = "Licence server not reached: " + e.Message;
                return false;
            }

            // idUser|userName|leaseDate|versionCode|updateAllow|addonCode
            string[] fields = (answer ?? "").Split('|');
            // A null or empty answer splits into a single field and is treated as a refusal.
            // Fields after the sixth are ignored.
            if (fields.Length < 6)
            {
                LastError = "The licence of " + softwareName + " was refused by the licence server";
                return false;
            }
            // Convert throws FormatException on a non-numeric id, version or addon field. That
            // exception is not caught here and reaches the caller.
            IdUser = Convert.ToInt64(fields[0]);
            UserName = fields[1];
            LeaseDate = fields[2];
            VersionCode = Convert.ToInt32(fields[3]);
            UpdateAllow = fields[4];
            AddonCode = Convert.ToInt32(fields[5]);
            LastError = "";
            return true;
        }

        private static string ReadLicenseKey(RegistryKey hive, string path)
        {
            // The subkey is opened read-only. OpenSubKey returns null when the path does not
            // exist, and the method then returns null.
            using (RegistryKey key = hive.OpenSubKey(path, false))
            {
                return key == null ? null : key.GetValue("LicenseKey") as string;
            }
        }
    }
}
