using System;

namespace WindowsRun
{
    /// <summary>The properties of one WMI Win32_BIOS instance.</summary>
    public class W32Bios
    {
        /// <summary>
        /// Every value type is nullable and every reference may be null, because WMI can omit any
        /// Win32_BIOS property. getBiosInfo casts each property directly into these fields, so each
        /// field type has to match the WMI property type.
        /// </summary>
        public UInt16[] BiosCharacteristics { get; set; }
        public string[] BIOSVersion { get; set; }
        public string BuildNumber { get; set; }
        public string Caption { get; set; }
        public string CodeSet { get; set; }
        public string CurrentLanguage { get; set; }
        public string Description { get; set; }
        public string IdentificationCode { get; set; }
        public UInt16? InstallableLanguages { get; set; }
        public DateTime? InstallDate { get; set; }
        public string LanguageEdition { get; set; }
        public string[] ListOfLanguages { get; set; }
        public string Manufacturer { get; set; }
        public string Name { get; set; }
        public string OtherTargetOS { get; set; }
        public bool? PrimaryBIOS { get; set; }
        public string ReleaseDate { get; set; }
        public string SerialNumber { get; set; }
        public string SMBIOSBIOSVersion { get; set; }
        public UInt16? SMBIOSMajorVersion { get; set; }
        public UInt16? SMBIOSMinorVersion { get; set; }
        public bool? SMBIOSPresent { get; set; }
        public string SoftwareElementID { get; set; }
        public UInt16? SoftwareElementState { get; set; }
        public string Status { get; set; }
        public UInt16? TargetOperatingSystem { get; set; }
        public string Version { get; set; }
    }
}
