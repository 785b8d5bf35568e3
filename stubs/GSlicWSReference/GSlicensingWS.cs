// Stand-in for the licensing web service client (the SOAP service reference WindowsRun.GSlicWSReference,
// licensingws.asmx): a licence server that cannot be had here. It always refuses (empty answer) and makes
// no network call.
namespace WindowsRun.GSlicWSReference
{
    public class GSlicensingWS
    {
        public GSlicensingWS(string url)
        {
            Url = url;
        }

        public string Url { get; set; }

        /// <summary>Server date for the token, encrypted; empty when the service refuses.</summary>
        public string GunT(string token)
        {
            return string.Empty;
        }

        /// <summary>The licence of the key on this machine, '|'-joined; empty when the service refuses.</summary>
        public string ValidateLicense(string softwareName, string licenseKey, string machineName)
        {
            return string.Empty;
        }
    }
}
