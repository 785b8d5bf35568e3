/*
 * Extends ProgressBar with a caption drawn over the bar. After the base control handles a message
 * whose number matches an ActivityResolver lookup, the caption is drawn followed by valuePerc
 * scaled by a looked-up number; position, font size, style and flags also come from lookups.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BaseLibNet2020;

namespace TeltaZo
{
    public class ProgressBarWithCaption : ProgressBar
    {
        private string _Text;

        public ProgressBarWithCaption()
        {
        }

        public string text
        {
            get
            {
                return _Text;
            }

            set
            {
                _Text = value;
                // Repaints at once so the new caption appears without waiting for a value change.
                Refresh();
            }
        }

        public double valuePerc
        {
            get
            {
                // Divides by Maximum only, so Value 30 with Maximum 120 gives 0.25; a zero Maximum
                // yields NaN or infinity rather than throwing.
                return Value / (double)Maximum;
            }

            set
            {
                // The fraction scales the Minimum..Maximum span, e.g. 0.5 over 0 to 200 gives 100
                // before the looked-up offset is added, with (int) truncating; MathUti.Range
                // receives Minimum and Maximum as bounds.
                Value = MathUti.Range(Minimum + (int)(value * (Maximum - Minimum) + BaseLibNet2020.ActivityResolver.GetInt32(6000)), Minimum, Maximum);
            }
        }

        protected override void WndProc(ref Message m)
        {
            // The base call runs first, so default painting finishes before the caption is drawn
            // over it.
            base.WndProc(ref m);
            if ((BaseLibNet2020.ActivityResolver.GetInt32(6008) == m.Msg))
            {
                if (!string.IsNullOrEmpty(text))
                {
                    TextFormatFlags flags = (TextFormatFlags)BaseLibNet2020.ActivityResolver.GetInt32(6012);
                    Graphics g = Graphics.FromHwnd(Handle);
                    try
                    {
                        g.SmoothingMode = (SmoothingMode)BaseLibNet2020.ActivityResolver.GetInt32(6016);

                        SolidBrush brush = new SolidBrush(ForeColor);
                        try
                        {
                            TextRenderer.DrawText(g, text + valuePerc * BaseLibNet2020.ActivityResolver.GetInt32(6020), new Font("Microsoft Sans Serif", BaseLibNet2020.ActivityResolver.GetInt32(6028), (FontStyle)BaseLibNet2020.ActivityResolver.GetInt32(6036)), new Rectangle(BaseLibNet2020.ActivityResolver.GetInt32(6040), BaseLibNet2020.ActivityResolver.GetInt32(6044), Width, Height), Color.Black, flags);
                        }

                        finally
                        {
                            if (brush != null)
                            {
                                brush.Dispose();
                            }
                        }
                    }

                    finally
                    {
                        if (g != null)
                        {
                            g.Dispose();
                        }
                    }
                }
            }
        }
    }
}
