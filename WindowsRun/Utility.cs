using System;
using Microsoft.Win32;

namespace WindowsRun
{
    public static class Utility
    {
        /// <summary>Base address of the licence server's REST service, from the setting (environment
        /// variable) HISTRA_LICENSING_URL; unset, no request can be made.</summary>
        public static string LicensingServiceUrl { get { return Environment.GetEnvironmentVariable("HISTRA_LICENSING_URL"); } }

        /// <summary>Time (NTP) server, from the setting (environment variable) HISTRA_NTP_HOST.</summary>
        public static string NtpServer { get { return Environment.GetEnvironmentVariable("HISTRA_NTP_HOST"); } }

        public static bool Is64BitOperatingSystem { get { return Environment.Is64BitOperatingSystem; } }

        public static bool Is64BitProcess { get { return Environment.Is64BitProcess; } }

        public static string getSoftwareIdByNameUrl(string softwareName)
        {
            return LicensingServiceUrl + "software?name=" + Uri.EscapeDataString(softwareName);
        }

        public static string getSingleLicense(string id)
        {
            return LicensingServiceUrl + "license?id=" + Uri.EscapeDataString(id);
        }

        public enum RegHive
        {
            HKEY_CURRENT_USER = RegistryHive.CurrentUser,
            HKEY_LOCAL_MACHINE = RegistryHive.LocalMachine
        }

        /// <summary>Registry values read through the 64-bit or the 32-bit view, whatever the bitness
        /// of the process.</summary>
        public static class RegistryWOW6432
        {
            public static string GetRegKey64(RegHive hive, string path, string valueName)
            {
                return GetRegKey(hive, RegistryView.Registry64, path, valueName);
            }

            public static string GetRegKey32(RegHive hive, string path, string valueName)
            {
                return GetRegKey(hive, RegistryView.Registry32, path, valueName);
            }

            /// <summary>The value as a string; null when the key or the value is missing.</summary>
            private static string GetRegKey(RegHive hive, RegistryView view, string path, string valueName)
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey((RegistryHive)hive, view))
                using (RegistryKey key = baseKey.OpenSubKey(path, false))
                {
                    object value = key == null ? null : key.GetValue(valueName);
                    return value == null ? null : value.ToString();
                }
            }
        }
    }
}
