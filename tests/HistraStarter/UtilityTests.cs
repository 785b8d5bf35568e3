using System;
using Microsoft.Win32;
using Xunit;

namespace Tests.HistraStarter
{
    using Utility = global::HistraStarter.Utility;

    /// <summary>
    /// Both classes share this collection, so xUnit does not run them in parallel. Otherwise this
    /// class could see the 2.3.1 entry registered by VersionComparisonTests.
    /// </summary>
    [Collection("HistraStarter registry")]
    public class UtilityTests
    {
        [Fact]
        public void NothingIsInstalledHere()
        {
            Assert.False(Utility.IsHistraInstalled());
            Assert.Equal("0.0.0", Utility.GetInstalledVersion(Utility.SoftwareName));
            Assert.Equal("", Utility.ReadHistraDir(""));
        }

        [Fact]
        public void StartProgramRunsAProgramAndReportsAFailingExit()
        {
            // Success returns an empty string. The exit code 1 of "false" is reported at the end
            // of the text.
            Assert.Equal("", Utility.StartProgram("true", "/bin"));
            Assert.EndsWith("exitCode = 1", Utility.StartProgram("false", "/bin"));
        }
    }

    /// <summary>Registers an installed version 2.3.1 (Mono's file-backed registry) for the time of each test.</summary>
    [Collection("HistraStarter registry")]
    public class VersionComparisonTests : IDisposable
    {
        private const string Product = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products\TestsHistraStarter";

        public VersionComparisonTests()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Product + @"\InstallProperties"))
            {
                key.SetValue("DisplayName", "HISTRA Bridges");
                key.SetValue("DisplayVersion", "2.3.1");
            }
        }

        public void Dispose()
        {
            // Removing the whole product key leaves nothing installed for the next test.
            Registry.LocalMachine.DeleteSubKeyTree(Product);
        }

        [Theory]
        [InlineData("2.4.0", "after")]
        [InlineData("10.0.0", "after")]
        [InlineData("2.3.1", "equal")]
        [InlineData("2.3.0", "before")]
        [InlineData("1.9.9", "before")]
        public void PackageVersionIsComparedWithTheInstalledOne(string packageVersion, string expected)
        {
            Assert.Equal(expected, Utility.CompareVersion(packageVersion).ToString());
        }

        [Fact]
        public void AnInstalledSolverDoesNotCountAsTheProgram()
        {
            // This key is a sibling of Product, not a child, so Dispose does not remove it. If its
            // 3.0.0 counted, 2.4.0 would compare as "before".
            const string Solver = Product + "Solver";
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Solver + @"\InstallProperties"))
            {
                key.SetValue("DisplayName", "HISTRA Bridges Solver x64");
                key.SetValue("DisplayVersion", "3.0.0");
            }
            try
            {
                Assert.Equal("after", Utility.CompareVersion("2.4.0").ToString());
            }
            finally
            {
                // The key is deleted in finally so that a failed assertion does not leave the
                // solver registered.
                Registry.LocalMachine.DeleteSubKeyTree(Solver);
            }
        }
    }
}
