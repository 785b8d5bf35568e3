using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using UtilityLibrary;
using Xunit;

namespace Tests.Utility
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, which keeps Ordering's static state
    /// from being shared.
    /// </summary>
    [Collection("Ordering")]
    public class LicenceDialogTests
    {
        private static frmActiveLicense OpenDialog()
        {
            // A new folder each time keeps settings from other runs from being read.
            Ordering.SettingsFile = Path.Combine(Path.GetTempPath(), "histra-settings-" + Guid.NewGuid(), "Settings.txt");
            Ordering.newLicenseKey = "ABCD-1234";
            Ordering.WriteSettings();
            var w = new frmActiveLicense();
            w.Prepare(SystemIcons.Application, new Bitmap(120, 30), true);
            w.Show();
            // The token box must show the key saved just before.
            Assert.Equal("ABCD-1234", w.Controls.Find("token_Txb", true)[0].Text);
            return w;
        }

        private static void Click(Form w, string button)
        {
            ((Button)w.Controls.Find(button, true)[0]).PerformClick();
        }

        [Theory]
        [InlineData("close_Btn", true)]
        [InlineData("closeAndStart_Btn", false)]
        public void ClosingSavesTheNotActivatedState(string button, bool dontRun)
        {
            frmActiveLicense w = OpenDialog();
            Click(w, button);
            Assert.True(w.IsDisposed);
            Assert.Equal(dontRun, w.dontRun);
            Assert.False(Ordering.IsActiveted);
            // Closing either way must leave only the key line in the settings file.
            Assert.Equal("newLicenseKey=ABCD-1234", File.ReadAllText(Ordering.SettingsFile).Trim());
        }
    }
}
