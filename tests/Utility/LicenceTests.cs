using System;
using System.IO;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.Utility
{
    /// <summary>
    /// This shares the collection with the dialog tests because both change Ordering's static
    /// state.
    /// </summary>
    [Collection("Ordering")]
    public class LicenceTests
    {
        public LicenceTests()
        {
            // xUnit builds a new instance per test, so every test gets its own settings file.
            Ordering.SettingsFile = Path.Combine(Path.GetTempPath(), "histra-settings-" + Guid.NewGuid(), "Settings.txt");
        }

        [Fact]
        public void SettingsAreWrittenAndReadBack()
        {
            Ordering.newLicenseKey = "ABCD-1234";
            Ordering.WriteSettings();
            // The key is cleared so the assert proves ReadSettings loaded it again.
            Ordering.newLicenseKey = "";
            Ordering.ReadSettings();
            Assert.Equal("ABCD-1234", Ordering.newLicenseKey);
        }

        [Theory]
        [InlineData("ABCD-1234")]
        public void CheckLicenseOnThisMachineFindsNoLicence(string storedKey)
        {
            Ordering.newLicenseKey = storedKey;
            Ordering.WriteSettings();

            bool licensed = Ordering.CheckLicense(out string user, out string updateAllow, out string leaseDate, out long idUser);
            bool fromServer = Ordering.newLicenseActive(true, out bool idSystemIdentified);

            Assert.False(licensed);
            Assert.False(fromServer || idSystemIdentified);
            Assert.False(Ordering.IsActiveted);
            Assert.False(Ordering.S64);
            // Without a licence, the version falls back to Demo.
            Assert.Equal(VersionCodeEnum.Demo, Ordering.Version);
            Assert.Equal("Demo", user);
            Assert.Equal(0, idUser);
        }
    }
}
