using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TeltaZo;
using Xunit;

namespace Tests.BaseLibNet2020
{
    static class Ui
    {
        /// <summary>
        /// Runs action on the first open form of type T once it shows (from a timer of the modal
        /// loop), so ShowDialog returns without a user.
        /// </summary>
        public static void OnShown<T>(Action<T> action) where T : Form
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                timer.Stop();
                timer.Dispose();
                action(form);
            };
            timer.Start();
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return ControlUti.FindControlRecursive(parent, name) as T ?? parent.Controls.Find(name, true).OfType<T>().First();
        }
    }

    public class FormsTests
    {
        [Fact]
        public void MessageBoxTogglesItsDetailsPaneAndReturnsThePressedButton()
        {
            bool detailsShown = false;
            Ui.OnShown<DevExpress.Forms.Message>(m =>
            {
                var details = Ui.Find<Control>(m, "memoDetails");
                bool hiddenAtFirst = !details.Visible;
                int height = m.Height;
                // ShowMsg hides the details button; shown again, it opens the pane.
                var toggle = Ui.Find<DevExpress.XtraEditors.SimpleButton>(m, "btnDetails");
                toggle.Visible = true;
                toggle.PerformClick();
                detailsShown = hiddenAtFirst && details.Visible && m.Height == height + 150;
                m.Controls.Find("pnlButtons", true)[0].Controls.OfType<DevExpress.XtraEditors.SimpleButton>().First(b => b.Text == "No").PerformClick();
            });
            var buttons = new List<DevExpress.Forms.Message.Button> { new DevExpress.Forms.Message.Button("Yes", DialogResult.Yes), new DevExpress.Forms.Message.Button("No", DialogResult.No) };

            var result = DevExpress.Forms.Message.ShowMsg("Tests", "Title", "Text", buttons, 0, 0, 1, null);

            Assert.True(detailsShown);
            Assert.Equal(DialogResult.No, result);
        }
    }
}
