using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using TeltaZo;
using Xunit;

namespace Tests.BaseLibNet2020
{
    /// <summary>
    /// One STA thread takes queued actions in order and runs them. The static constructor starts it
    /// once, on first use of Ui.
    /// </summary>
    static class Ui
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        static Ui()
        {
            // The queue is never completed, so this thread lives as long as the process.
            // IsBackground keeps it from holding the test run open.
            var thread = new Thread(() => { foreach (Action a in queue.GetConsumingEnumerable()) a(); }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Runs body on the one thread all these tests build their forms on (Windows Forms under
        /// Mono wants a single UI thread) and rethrows what it throws.
        /// </summary>
        public static void Run(Action body)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                // The catch keeps the UI thread alive for later tests. Setting done in finally
                // keeps Wait from hanging when body throws.
                queue.Add(() => { try { body(); } catch (Exception e) { error = e; } finally { done.Set(); } });
                // Calling Run from inside a Run body would deadlock. The single UI thread would be
                // waiting for an action queued behind itself.
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Runs action on the first open form of type T once it shows (from a timer of the modal
        /// loop), so ShowDialog returns without a user.
        /// </summary>
        public static void OnShown<T>(Action<T> action) where T : Form
        {
            // Call this before ShowDialog, which blocks. A Windows Forms timer ticks on the UI
            // thread's message loop, so it fires inside the modal loop. It retries every 50 ms
            // until a visible T exists and never stops if none appears.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += delegate
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                // The timer is stopped and disposed before action runs. Action may close the
                // dialog, and stopping first means action runs only once.
                timer.Stop();
                timer.Dispose();
                action(form);
            };
            timer.Start();
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            // The library's recursive search is tried first. The fallback searches all
            // descendants, and First throws when neither finds a T.
            return ControlUti.FindControlRecursive(parent, name) as T ?? parent.Controls.Find(name, true).OfType<T>().First();
        }
    }

    public class FormsTests
    {
        [Fact]
        public void MessageBoxTogglesItsDetailsPaneAndReturnsThePressedButton()
        {
            Ui.Run(() =>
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
                    // Opening the pane must make the form exactly 150 pixels taller.
                    detailsShown = hiddenAtFirst && details.Visible && m.Height == height + 150;
                    // Pressing No closes the dialog, and ShowMsg has to return that button's
                    // result.
                    m.Controls.Find("pnlButtons", true)[0].Controls.OfType<DevExpress.XtraEditors.SimpleButton>().First(b => b.Text == "No").PerformClick();
                });
                var buttons = new List<DevExpress.Forms.Message.Button> { new DevExpress.Forms.Message.Button("Yes", DialogResult.Yes), new DevExpress.Forms.Message.Button("No", DialogResult.No) };

                var result = DevExpress.Forms.Message.ShowMsg("Tests", "Title", "Text", buttons, 0, 0, 1, null);

                Assert.True(detailsShown);
                Assert.Equal(DialogResult.No, result);
            });
        }
    }
}

namespace Tests.BaseLibNet2020
{
    public class DialogAndLayoutTests
    {
        class Hosted : global::TeltaZo.Forms.DialogBox.DialogBoxControl
        {
            public int okCalls;
            public override string title => "Hosted";
            /// <summary>
            /// Setting close to true lets the dialog close with OK.
            /// </summary>
            public override void OK(ref bool close) { okCalls++; close = true; }
        }

        [Fact]
        public void DialogBoxHostsTheControlAndClosesThroughItsOk()
        {
            Ui.Run(() =>
            {
                var hosted = new Hosted();
                bool hostedShown = false;
                Ui.OnShown<global::TeltaZo.Forms.DialogBox>(d =>
                {
                    hostedShown = hosted.FindForm() == d && hosted.Visible;
                    Ui.Find<DevExpress.XtraEditors.SimpleButton>(d, "_btnOK").PerformClick();
                });

                var result = global::TeltaZo.Forms.DialogBox.Show(hosted, 8);

                Assert.True(hostedShown);
                // The result and the single OK call are checked in one comparison.
                Assert.Equal((DialogResult.OK, 1), (result, hosted.okCalls));
            });
        }

        class Vetoing : global::TeltaZo.Forms.DialogBox.DialogBoxControl
        {
            public int cancelCalls;
            /// <summary>
            /// Setting close to false vetoes closing, so the dialog must stay open.
            /// </summary>
            public override void Cancel(ref bool close) { cancelCalls++; close = false; }
        }

        [Fact]
        public void DialogBoxStaysOpenWhenTheContentVetoesCancel()
        {
            Ui.Run(() =>
            {
                var hosted = new Vetoing();
                bool openAfterCancel = false;
                Ui.OnShown<global::TeltaZo.Forms.DialogBox>(d =>
                {
                    Ui.Find<DevExpress.XtraEditors.SimpleButton>(d, "_btnCancel").PerformClick();
                    // After the vetoed Cancel, DialogResult is still None. The OK click below then
                    // closes the dialog so that Show returns.
                    openAfterCancel = d.DialogResult == DialogResult.None;
                    Ui.Find<DevExpress.XtraEditors.SimpleButton>(d, "_btnOK").PerformClick();
                });

                var result = global::TeltaZo.Forms.DialogBox.Show(hosted, 8);

                Assert.True(openAfterCancel);
                // Cancel ran exactly once, and the dialog still ended with OK.
                Assert.Equal((DialogResult.OK, 1), (result, hosted.cancelCalls));
            });
        }
    }
}
