/*
 * A collapsible WinForms user control. A caption bar holds a toggle button, and clicking the
 * button shows or hides the inner panel that holds the child controls. Open reads and writes the
 * inner panel's visibility, and each change runs expanderButtonLayout, which swaps the button
 * image and sets the height to either the remembered open height or the collapsed height. While
 * the control is created and open, every resize records the new height for reopening. A nested
 * designer exposes the inner panel as a drop target at design time.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace TeltaZo
{
    [Designer(typeof(ExpanderControlDesigner))]
    public class Expander : UserControl
    {
        /// <summary>
        /// Collapsed height is the total height minus the inner panel's height, measured once in
        /// the constructor. With the designer sizes 85 and 50 this gives 35, the caption bar's
        /// height.
        /// </summary>
        private int _closedHeight;
        /// <summary>
        /// Height restored on opening; it starts at 18 and is overwritten by OnResize while the
        /// control is open.
        /// </summary>
        private int _savedHeight;
        private IContainer components;
        private BarCaption barCaption;
        private ExpanderButton expanderButton;
        private PanelControl bottomPanel;
        public PanelControl innerPanel;

        public class ExpanderControlDesigner : ParentControlDesigner
        {
            private static string[] _skipPropertyes;

            static ExpanderControlDesigner()
            {
                string[] skip = new string[2];
                skip[0] = "AccessibleDescription";
                skip[1] = "AccessibleName";
                _skipPropertyes = skip;
            }

            public override void Initialize(IComponent component)
            {
                base.Initialize(component);
                // Only an Expander gets its inner panel enabled as a design surface named
                // "DropZone", so controls dropped in the designer land in innerPanel.
                if (Control as Expander != null)
                {
                    EnableDesignMode(((Expander)Control).innerPanel, "DropZone");
                }
            }

            /// <summary>
            /// Sizable from every edge; Moveable is not among these flags.
            /// </summary>
            public override SelectionRules SelectionRules => SelectionRules.LeftSizeable | SelectionRules.TopSizeable | SelectionRules.RightSizeable | SelectionRules.BottomSizeable;

            protected override void PreFilterProperties(IDictionary properties)
            {
                base.PreFilterProperties(properties);
                string[] skipPropertyes = _skipPropertyes;
                int i = 0;
                // Each listed name is removed from the property grid if present; names that are
                // absent are skipped.
                while (i < skipPropertyes.Length)
                {
                    string s = skipPropertyes[i];
                    if (properties.Contains(s))
                    {
                        properties.Remove(s);
                    }

                    i++;
                }
            }
        }

        public class ExpanderButton : SimpleButton
        {
            //Proprietà  per disegnare l'outlook bar di windows 2000
            protected override BaseStyleControlViewInfo CreateViewInfo()
            {
                return new ExpanderButtonViewInfo(this);
            }
        }

        public class ExpanderButtonViewInfo : SimpleButtonViewInfo
        {
            public ExpanderButtonViewInfo(ExpanderButton owner) : base((SimpleButton)owner)
            {
            }

            protected override DevExpress.Utils.Drawing.ObjectState CalcButtonState(EditorButtonObjectInfoArgs buttonInfo, DevExpress.Utils.Drawing.ObjectState state)
            {
                // Hands back the state it receives without further calculation.
                return state;
            }
        }
        public Expander()
        {

            _savedHeight = 18;
            InitializeComponent();
            // Overrides the AutoSize = true set in InitializeComponent, so the Height assignments
            // in expanderButtonLayout are kept.
            AutoSize = false;
            BorderStyle = BorderStyle.None;
            int height = this.Height;
            Size innerSize = this.innerPanel.Size;
            // Must be measured before expanderButtonLayout runs, because that call changes Height.
            this._closedHeight = height - innerSize.Height;
            this.expanderButtonLayout();
        }

        /// <summary>
        /// Hidden from the property grid but still serialized, so the designer persists the open
        /// height.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int SavedHeight
        {
            get
            {
                return _savedHeight;
            }

            set
            {
                _savedHeight = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(null)]
        [Description("Caption of the expander")]
        [Browsable(true)]
        [Category("TeltaZo")]
        public override string Text {
            get
            {
                // Text is stored in the caption bar, not in the control itself.
                return barCaption.Text;
            }
            set
            {
                barCaption.Text = value;
            }
        }


        [Description("Controls contaner")]
        [Category("TeltaZo")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PanelControl DropZone => innerPanel;

        [Browsable(true)]
        [Description("Open/Close the expander")]
        [Category("TeltaZo")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool Open
        {
            get
            {
                return innerPanel.Visible;
            }
            set
            {
                // Visibility must change first, because the layout reads Open to pick the image
                // and height.
                innerPanel.Visible = value;
                this.expanderButtonLayout();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Since Text reads barCaption.Text, this gives the caption its own value back.
            barCaption.Text = this.Text;
        }

        private void expanderButtonLayout()
        {
            var imageOptions = expanderButton.ImageOptions;
            System.Drawing.Bitmap image;
            if (!this.Open)
            {
                image = global::BaseLibNet2020.Properties.Resources.CfgNoProcessOpen_16_16;
            }
            else
            {
                image = global::BaseLibNet2020.Properties.Resources.CfgProcessOpen_16_16;
            }


            imageOptions.Image = image;

            // For example, if the control is open with SavedHeight 120, Height becomes 120; if it
            // is closed, Height becomes _closedHeight.
            this.Height = this.Open ? this.SavedHeight : this._closedHeight;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Skips resizes before the handle exists, so InitializeComponent and the constructor's
            // layout do not overwrite SavedHeight. Resizes while closed, including the collapse
            // itself, are also ignored, so the open height survives.
            if (this.Created)
            {
                if (this.Open)
                {
                    this.SavedHeight = this.Height;
                }
            }

        }



        private void expanderButton_Click(object sender, EventArgs e)
        {

            this.Open = this.Open == false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Adding innerPanel before barCaption means the top-docked caption takes its 35-pixel
        /// strip first and innerPanel fills the rest of bottomPanel.
        /// </summary>
        private void InitializeComponent()
        {
            barCaption = new BarCaption();
            expanderButton = new ExpanderButton();
            bottomPanel = new PanelControl();
            innerPanel = new PanelControl();
            ((ISupportInitialize)barCaption).BeginInit();
            barCaption.SuspendLayout();
            ((ISupportInitialize)bottomPanel).BeginInit();
            bottomPanel.SuspendLayout();
            ((ISupportInitialize)innerPanel).BeginInit();
            SuspendLayout();
            barCaption.Appearance.Options.UseTextOptions = true;
            barCaption.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
            barCaption.BorderStyle = BorderStyles.NoBorder;
            barCaption.Controls.Add(expanderButton);
            barCaption.Dock = DockStyle.Top;
            barCaption.Location = new Point(0, 0);
            barCaption.Name = "barCaption";
            barCaption.Size = new Size(340, 35);
            barCaption.TabIndex = 0;
            expanderButton.Dock = DockStyle.Left;
            expanderButton.ImageOptions.Image = global::BaseLibNet2020.Properties.Resources.CfgNoProcessOpen_16_16;
            expanderButton.ImageOptions.ImageToTextAlignment = ImageAlignToText.LeftCenter;
            expanderButton.Location = new Point(0, 0);
            expanderButton.Name = "expanderButton";
            expanderButton.PaintStyle = PaintStyles.Light;
            expanderButton.ShowFocusRectangle = DefaultBoolean.False;
            expanderButton.Size = new Size(20, 20);
            expanderButton.TabIndex = 0;
            expanderButton.Click += new EventHandler(expanderButton_Click);
            bottomPanel.Controls.Add(innerPanel);
            bottomPanel.Controls.Add(barCaption);
            bottomPanel.Dock = DockStyle.Fill;
            bottomPanel.Location = new Point(0, 0);
            bottomPanel.Name = "bottomPanel";
            bottomPanel.Size = new Size(340, 85);
            bottomPanel.TabIndex = 0;
            innerPanel.BorderStyle = BorderStyles.NoBorder;
            innerPanel.Dock = DockStyle.Fill;
            innerPanel.Location = new Point(0, 35);
            innerPanel.Name = "innerPanel";
            innerPanel.Size = new Size(340, 50);
            innerPanel.TabIndex = 1;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            Controls.Add(bottomPanel);
            Name = "Expander";
            Size = new Size(340, 85);
            ((ISupportInitialize)barCaption).EndInit();
            barCaption.ResumeLayout(false);
            ((ISupportInitialize)bottomPanel).EndInit();
            bottomPanel.ResumeLayout(false);
            ((ISupportInitialize)innerPanel).EndInit();
            ResumeLayout(false);
        }
    }
}
