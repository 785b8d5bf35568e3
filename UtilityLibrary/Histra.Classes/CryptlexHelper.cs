using System;
using System.Collections.Generic;
using Cryptlex;

namespace Histra.Classes
{
    /// <summary>
    /// The licence of this machine as Cryptlex's activation service knows it. Activate sends a
    /// licence key to the service; a genuine licence fills in the holder, the expiry dates and the
    /// modules (hasModule) from the licence metadata. licenseStatus starts as not activated.
    /// </summary>
    public class CryptlexHelper
    {
        public enum LicenseStatusEnum
        {
            StatusLPNotActivated,
            StatusLPGenuineGenuineLicense,
            StatusLPGenuineLicenseExpired,
            StatusLPServerUnreachable
        }

        /// <summary>The module keys of the licence metadata.</summary>
        public static readonly string[] Modules = { "HB-RST", "HB-B1", "HB-B2", "HB-B3", "HB-RAIL", "HB-ROAD", "HB-IMP-EXP", "HB-R", "H-RST", "H-IMP-EXP", "H-R", "H-AV", "H-F", "H-D", "H-AD", "H-B", "H-DEV" };

        public LicenseStatusEnum licenseStatus = LicenseStatusEnum.StatusLPNotActivated;
        public string name = "";
        public string type = "";
        public string subscriptionId = "";
        public DateTime expires;
        public DateTime updateExpires;
        /// <summary>How long the program may still run without reaching the service.</summary>
        public TimeSpan serverCheckExpires;
        public Dictionary<string, bool> hasModule = new Dictionary<string, bool>();

        public CryptlexHelper(string productId)
        {
            LexActivator.SetProductId(productId);
            foreach (string module in Modules)
                hasModule[module] = false;
        }

        /// <summary>
        /// Checks licenseKey: with online the key is activated on the service, otherwise the
        /// activation already on this machine is checked.
        /// </summary>
        public void Activate(string licenseKey, bool online)
        {
            try
            {
                LexActivator.SetLicenseKey(licenseKey);
                licenseStatus = ToStatus(online ? LexActivator.ActivateLicense() : LexActivator.IsLicenseGenuine());
                if (licenseStatus == LicenseStatusEnum.StatusLPGenuineGenuineLicense)
                    ReadLicense();
            }
            catch (LexActivatorException)
            {
                licenseStatus = LicenseStatusEnum.StatusLPNotActivated;
            }
        }

        private static LicenseStatusEnum ToStatus(LexStatus status)
        {
            switch (status)
            {
                case LexStatus.Ok: return LicenseStatusEnum.StatusLPGenuineGenuineLicense;
                case LexStatus.Expired: return LicenseStatusEnum.StatusLPGenuineLicenseExpired;
                case LexStatus.ServerUnreachable: return LicenseStatusEnum.StatusLPServerUnreachable;
                default: return LicenseStatusEnum.StatusLPNotActivated;
            }
        }

        private void ReadLicense()
        {
            name = LexActivator.GetLicenseUserName();
            type = LexActivator.GetLicenseMetadata("type");
            subscriptionId = LexActivator.GetLicenseMetadata("subscriptionId");
            expires = LexActivator.GetLicenseExpiryDate();
            updateExpires = DateTime.Parse(LexActivator.GetLicenseMetadata("updateExpires"), System.Globalization.CultureInfo.InvariantCulture);
            serverCheckExpires = LexActivator.GetServerSyncGraceExpiryDate() - DateTime.UtcNow;
            foreach (string module in Modules)
                hasModule[module] = LexActivator.GetLicenseMetadata(module) == "true";
        }
    }
}
