using System;

namespace Examples
{
    /// <summary>Runs the licence check: Examples.exe WindowsRun [software name]. The licence service and
    /// the time server are read from HISTRA_LICENSING_URL and HISTRA_NTP_HOST.</summary>
    public static class WindowsRunExample
    {
        public static void Run(string[] args)
        {
            var checker = new WindowsRun.Checker();
            Console.WriteLine("Hardware fingerprint taken: " + checker.Init() + " (machine " + checker.DiscoveredMachineName + ")");
            bool valid = args.Length > 0 ? checker.isLicenseValid(args[0]) : checker.isLicenseValid(true);
            Console.WriteLine("Licence valid: " + valid + ", installed: " + checker.LicenseIsInstalled + ", clock check: " + checker.IsLicenseOut);
            Console.WriteLine("Last error: " + checker.LastError);
            Console.WriteLine("Trusted time: " + checker.GetDateTimeServer());
        }
    }
}
