using System;
using WindowsRun;
using Xunit;

namespace Tests.WindowsRun
{
    public class CheckerTests
    {
        static CheckerTests()
        {
            // The licence service and the time server are set to this machine, on closed ports.
            Environment.SetEnvironmentVariable("HISTRA_LICENSING_URL", "http://127.0.0.1:9/");
            Environment.SetEnvironmentVariable("HISTRA_NTP_HOST", "127.0.0.1");
        }

        [Fact]
        public void InitTakesTheFingerprintWithoutWmi()
        {
            var checker = new Checker();
            Assert.True(checker.Init());
            Assert.Equal(Environment.MachineName, checker.DiscoveredMachineName);
        }

        [Fact]
        public void WithoutAnInstalledLicenceTheCheckRefusesAndSaysWhy()
        {
            var checker = new Checker();
            checker.Init();
            Assert.False(checker.isLicenseValid(true));
            Assert.False(checker.LicenseIsInstalled);
            Assert.StartsWith("No licence installed for HiStrA Arches and Vaults", checker.LastError);
        }

        [Fact]
        public void UnreachableTimeServerGivesTheLocalClock()
        {
            DateTime before = DateTime.Now;
            DateTime serverTime = new Checker().GetDateTimeServer();
            Assert.InRange(serverTime, before, DateTime.Now);
        }
    }
}
