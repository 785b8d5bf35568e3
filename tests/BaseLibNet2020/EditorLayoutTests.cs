using System;
using System.Windows.Forms;
using Xunit;

namespace Tests.BaseLibNet2020
{
    public class EditorLayoutTests
    {
        // Under Mono a null caption crashed the window's creation and NumericUpDown reports a 4 px
        // preferred height.
        [Fact]
        public void CheckEditWithoutCaptionAndSpinEditShowOnAForm()
        {
            Ui.Run(() =>
            {
                var form = new Form();
                var check = new global::TeltaZo.CheckEdit();
                var spin = new global::TeltaZo.SpinEdit { Top = 30 };
                form.Controls.Add(check);
                form.Controls.Add(spin);
                Assert.NotEqual(IntPtr.Zero, check.Handle);
                form.Show();
                Assert.True(spin.Height > spin.Font.Height);
                form.Dispose();
            });
        }
    }
}
