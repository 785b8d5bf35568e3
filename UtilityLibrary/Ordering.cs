using System;
using System.IO;
using EventLoggerAndDebug;
using Histra.Classes;
using UtilityLibrary.Tipi;

namespace UtilityLibrary
{
    /// <summary>
    /// The licence of the program: the Cryptlex licence (newlic) of the key stored in the
    /// settings, the version it grants and the module flags. Without a genuine licence the
    /// program runs as Demo with every module off.
    /// </summary>
    public static class Ordering
    {
        public const string productId = "histra-structural-analysis";

        public static CryptlexHelper newlic = new CryptlexHelper(productId);
        /// <summary>The licence key the user gave, kept in the settings file.</summary>
        public static string newLicenseKey = "";
        /// <summary>The settings file read and written by ReadSettings and WriteSettings.</summary>
        public static string SettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "HistraSoftware", "Histra", "Settings.txt");

        public static bool IsActiveted { get; set; }

        public static VersionCodeEnum Version = VersionCodeEnum.Demo;
        /// <summary>Modules: railway and road bridges, arches and vaults, fibre sections, reinforcements, DXF, reports, seismic vulnerability, 64-bit solver, export, import, Adaptic solver, building, developer.</summary>
        public static bool RailB, RoadB, AV, F, RST, D, R, SV, S64, Export, Import, Ad, B, Dev;
        /// <summary>Largest number of bridge spans licensed; 0 is no limit.</summary>
        public static int Nb;

        public static class VersioningMethods
        {
            public static VersionCodeEnum Version
            {
                get { return Ordering.Version; }
            }
        }

        /// <summary>
        /// Checks the licence of the stored key on this machine and sets the version and modules
        /// from it. Returns whether the licence is genuine.
        /// </summary>
        public static bool CheckLicense(out string userName, out string updateAllow, out string leaseDate, out long idUser)
        {
            ReadSettings();
            IsActiveted = false;
            if (!string.IsNullOrEmpty(newLicenseKey))
            {
                newlic.Activate(newLicenseKey, false);
                IsActiveted = newlic.licenseStatus == CryptlexHelper.LicenseStatusEnum.StatusLPGenuineGenuineLicense;
            }
            if (!IsActiveted)
            {
                SetDemoInfo();
                userName = "Demo";
                updateAllow = "";
                leaseDate = "";
                idUser = 0;
                return false;
            }
            SetModules();
            userName = newlic.name;
            updateAllow = newlic.updateExpires.ToShortDateString();
            leaseDate = newlic.expires.ToShortDateString();
            long id;
            idUser = long.TryParse(newlic.subscriptionId, out id) ? id : 0;
            return true;
        }

        /// <summary>
        /// Checks the stored key on the activation service. Returns whether there is a key to
        /// check (the licence is then decided here); idSystemIdentified tells that this machine
        /// holds a genuine licence that can still run offline for newlic.serverCheckExpires.
        /// </summary>
        public static bool newLicenseActive(bool online, out bool idSystemIdentified)
        {
            idSystemIdentified = false;
            if (string.IsNullOrEmpty(newLicenseKey))
                return false;
            newlic.Activate(newLicenseKey, online);
            IsActiveted = newlic.licenseStatus == CryptlexHelper.LicenseStatusEnum.StatusLPGenuineGenuineLicense;
            idSystemIdentified = IsActiveted && newlic.serverCheckExpires > TimeSpan.Zero;
            return IsActiveted;
        }

        private static void SetModules()
        {
            RailB = newlic.hasModule["HB-RAIL"];
            RoadB = newlic.hasModule["HB-ROAD"];
            RST = newlic.hasModule["HB-RST"] || newlic.hasModule["H-RST"];
            Import = Export = newlic.hasModule["HB-IMP-EXP"] || newlic.hasModule["H-IMP-EXP"];
            R = newlic.hasModule["HB-R"] || newlic.hasModule["H-R"];
            AV = newlic.hasModule["H-AV"];
            F = newlic.hasModule["H-F"];
            D = newlic.hasModule["H-D"];
            Ad = newlic.hasModule["H-AD"];
            B = newlic.hasModule["H-B"];
            Dev = newlic.hasModule["H-DEV"];
            SV = true;
            S64 = true;
            Nb = newlic.hasModule["HB-B1"] ? 1 : newlic.hasModule["HB-B2"] ? 2 : newlic.hasModule["HB-B3"] ? 3 : 0;
            VersionCodeEnum v;
            Version = Enum.TryParse(newlic.type, true, out v) ? v : VersionCodeEnum.v2018;
        }

        /// <summary>The Demo version: no module, no 64-bit solver.</summary>
        public static void SetDemoInfo()
        {
            Version = VersionCodeEnum.Demo;
            RailB = RoadB = AV = F = RST = D = R = SV = S64 = Export = Import = Ad = B = Dev = false;
            Nb = 0;
        }

        /// <summary>"Licence type (subscription)" of the title bars, or the version without a licence.</summary>
        public static string GetOrder()
        {
            return IsActiveted ? newlic.type + " (" + newlic.subscriptionId + ")" : Version.ToString();
        }

        /// <summary>Names the running edition after the licensed version (Software.NameHiStrA_Small) and returns it.</summary>
        public static string GetVersion()
        {
            Software.NameHiStrA_Small = Software.NameHiStrA + " " + Version;
            return Software.NameHiStrA_Small;
        }

        /// <summary>Developers' licences unlock the options still under test.</summary>
        public static bool OneOfUs()
        {
            return IsActiveted && Dev;
        }

        public static void CommandNotEnabled()
        {
            MessageBoxWindow.Show("Command not enabled by your license.", Software.NameHiStrA, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
        }

        /// <summary>Reads the licence key from the settings file (nothing when there is none).</summary>
        public static void ReadSettings()
        {
            if (!File.Exists(SettingsFile))
                return;
            foreach (string line in File.ReadAllLines(SettingsFile))
            {
                int i = line.IndexOf('=');
                if (i > 0 && line.Substring(0, i) == "newLicenseKey")
                    newLicenseKey = line.Substring(i + 1);
            }
        }

        /// <summary>
        /// Writes the licence key to the settings file. The activation state is not kept: the
        /// licence of the key is checked anew each time.
        /// </summary>
        public static void WriteSettings()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            File.WriteAllLines(SettingsFile, new[] { "newLicenseKey=" + newLicenseKey });
        }
    }
}
