using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using System.Windows.Forms;
using BaseLibNet2020;

namespace TeltaZo
{
    /// <summary>
    /// Control used like a label or a separator with a text on it
    /// </summary>
    public class BarCaption : PanelControl
    {
        /// <summary>
        /// The caption text is kept here rather than in the base class, so Text get and set never
        /// touch the panel's own caption.
        /// </summary>
        private string _Text;
        LabelControl miniLabel = new LabelControl();

        /// <summary>
        /// Create a new instance
        /// </summary>
        public BarCaption()
        {
            // The inner label's dock, text and auto-size mode all come from the shared value
            // tables, not from literals.
            miniLabel.Dock = (DockStyle)ActivityResolver.GetInt32(888);
            miniLabel.Text = EmulatorFactory.GetString(874);
            // Setting Parent adds the label to this panel's child controls.
            miniLabel.Parent = this;
            miniLabel.AutoSizeMode = (LabelAutoSizeMode)ActivityResolver.GetInt32(892);
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Repaint once loading finishes, because the caption depends on the font and skin
            // resolved by then.
            Invalidate();
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return _Text; }
            set 
            { 
                // Storing the value triggers UpdateBounds and Invalidate, so a new caption
                // is painted straight away.
                _Text = value;
                UpdateBounds();
                Invalidate();
            }
        }

        [Browsable(true)]
        public override Font Font
        {
          // Font is read from and written to Appearance.Font, and is copied to the inner label, so
          // painting and the label use the same font.
          get { return Appearance.Font; }
          set
          {
            Appearance.Font = value;
            miniLabel.Appearance.Font = value;
            Invalidate();
          }
        }

        protected override void OnFontChanged (EventArgs e)
        {
            base.OnFontChanged(e);
            
            // Copy the font to the label whenever it changes, so the text painted in OnPaint,
            // which uses the label's font, stays in step.
            miniLabel.Appearance.Font = Appearance.Font;
            Invalidate();
        }

        public override void EndInit()
        {
            base.EndInit();
            // Re-sync the label font after designer initialization, since properties set during
            // BeginInit/EndInit may skip the setter.
            miniLabel.Appearance.Font = Font;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The DevExpress horizontal alignment is mapped to a StringAlignment through table
            // values; any alignment not matched by the first two comparisons falls to the third
            // value.
            HorzAlignment hAlignment = Appearance.TextOptions.HAlignment;
            FillGroup(this, miniLabel.Font, Text, (StringAlignment)((int)hAlignment == ActivityResolver.GetInt32(860) ? ActivityResolver.GetInt32(876) : (int)hAlignment == ActivityResolver.GetInt32(864) ? ActivityResolver.GetInt32(872) : ActivityResolver.GetInt32(868)), Padding, e);
        }

        /// <summary>
        /// Left empty so that no caption-draw event is raised; the caption is drawn only by
        /// FillGroup.
        /// </summary>
        protected override void RaiseCustomDrawCaption(GroupCaptionCustomDrawEventArgs e)
        {
        }

        #region StaticMethods

        /// <summary>
        /// Draw a gradient text into the control giving them text, font, text alignament..
        /// </summary>
        /// <param name="c">control to draw into</param>
        /// <param name="font">font used to draw the text, if null it will be used the default font of the control</param>
        /// <param name="text">text to draw</param>
        /// <param name="alignment">text alignament</param>
        /// <param name="padding">padding for the text</param>
        /// <param name="e">system PaintEventArgs</param>
        public static void FillGroup(Control c, Font font, string text, StringAlignment alignment, Padding padding, PaintEventArgs e)
        {
            // The bar is drawn with the current skin's tab header line element, so it follows the
            // application look and feel.
            SkinElement skin = TabSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default)[TabSkins.SkinTabHeaderLine]; 
            // A null font falls back to the control's own font.
            Font fnt = (font == null) ? c.Font : font;
            SymbolResolver.SortBookmark(skin, fnt, text, new Rectangle(ActivityResolver.GetInt32(880), ActivityResolver.GetInt32(884), c.Size.Width, c.Size.Height), alignment, padding, e);
        }

        #endregion
    }

}
