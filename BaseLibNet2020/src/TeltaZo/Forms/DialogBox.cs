/*
 * Shows caller-supplied content in a modal dialog. A DialogBoxControl subclass overrides virtual
 * members to supply the title, an optional description, button texts and OK/Cancel handlers, and
 * Show wraps it in a private DialogBox form. Show links the content and the form both ways and
 * builds any custom buttons before ShowDialog. SetupDialogBox then arranges the buttons on Load
 * and again on every Resize. The OK and Cancel clicks, and a user close through the window frame,
 * ask the content through a ref flag whether to close; the shared _closedByCustomBtn flag keeps a
 * close started by those buttons from asking Cancel a second time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.XtraEditors;

namespace TeltaZo.Forms
{
    public class DialogBox: XtraForm
    {
        /// <summary>
        /// Base for dialog content: each virtual member returns a default that a subclass
        /// overrides, and the form reads these values during Show, SetupDialogBox and the button
        /// clicks.
        /// </summary>
        public class DialogBoxControl : XtraUserControl
        {
            /// <summary>
            /// Set by Show before the dialog opens; Close and EnableButtons dereference it, so they
            /// only work on a control that has been passed to Show.
            /// </summary>
            internal DialogBox host;

            readonly bool _append = false;
            readonly bool _custBtnsCentered = false;

            public DialogBoxControl()
            { }

            public virtual string title
            {
                get { return "Dialog Box"; }
            }

            public virtual string description
            {
                get { return null; }
            }

            public virtual bool hasCancel
            {
                get { return true; }
            }

            /// <summary>
            /// Null or empty keeps the designer text on the OK button.
            /// </summary>
            public virtual string okText
            {
                get { return string.Empty; }
            }

            public virtual HorizontalAlignment buttonsAlignment
            {
                get { return HorizontalAlignment.Right; }
            }

            /// <summary>
            /// True gives a sizable border with minimize and maximize boxes and docks the content
            /// to fill; false gives a fixed dialog sized to the content on Load.
            /// </summary>
            public virtual bool resizeable
            {
                get { return false; }
            }

            /// <summary>
            /// close arrives as true; an override sets it to false to keep the dialog open.
            /// </summary>
            public virtual void OK(ref bool close)
            { }

            /// <summary>
            /// Same contract as OK, but called both by the Cancel button and when the user closes
            /// the window through its frame, so setting close to false vetoes either one.
            /// </summary>
            public virtual void Cancel(ref bool close)
            { }

            /// <summary>
            /// Called by Show before the form exists, so host is still unset here.
            /// </summary>
            public virtual void OnInit()
            { }

            /// <summary>
            /// Null means no custom buttons; otherwise one button is built per string, and its
            /// array position becomes its index.
            /// </summary>
            public virtual string[] customButtonsText
            {
                get { return null; }
            }

            /// <summary>
            /// False replaces the designer OK and Cancel buttons with the custom ones; true keeps
            /// them, and they follow the custom buttons in the layout list.
            /// </summary>
            public virtual bool appendCustomButtons
            {
                get { return _append; }
            }

            /// <summary>
            /// Takes effect only with appendCustomButtons and Left or Right alignment, where the
            /// custom buttons are centered in the space the OK and Cancel buttons leave free.
            /// </summary>
            public virtual bool customButtonsCentered
            {
                get { return _custBtnsCentered; }
            }

            public virtual int customOkButtonIndex
            {
                get { return 0; }
            }

            public virtual int customCancelButtonIndex
            {
                get { return 0; }
            }

            /// <summary>
            /// Zero or less means each custom button takes the OK button's width.
            /// </summary>
            public virtual int customButtonsSize
            {
                get { return 0; }
            }

            /// <summary>
            /// Its return value becomes the form's DialogResult after any custom click, so it
            /// decides how the dialog ends.
            /// </summary>
            public virtual DialogResult CustomOnClick(int btnIndex)
            {
                return DialogResult.OK;
            }

            /// <summary>
            /// Setting DialogResult on a form shown with ShowDialog closes it with that result.
            /// </summary>
            protected void Close(DialogResult dialogResult = DialogResult.OK)
            {
                host.DialogResult = dialogResult;
            }

            /// <summary>
            /// Covers the custom buttons when they exist, plus the designer OK and Cancel buttons
            /// even if they were removed from the panel.
            /// </summary>
            protected void EnableButtons(bool enable)
            {
                if (host._dialogBoxControlButtons != null)
                {
                    foreach (var btn in host._dialogBoxControlButtons)
                        btn.Enabled = enable;
                }

                host._btnOK.Enabled = enable;
                host._btnCancel.Enabled = enable;
            }
        }

        DialogBoxControl _dialogBoxControl;
        /// <summary>
        /// Set only by the OK and Cancel handlers, so that OnFormClosing does not call Cancel again
        /// for a close those buttons already approved.
        /// </summary>
        bool _closedByCustomBtn;
        /// <summary>
        /// Stays null when the content supplies no custom button texts; SetupDialogBox reads null
        /// as meaning the designer buttons are in use.
        /// </summary>
        List<SimpleButton> _dialogBoxControlButtons;
        System.ComponentModel.IContainer components;
        private SimpleButton _btnCancel;
        private SimpleButton _btnOK;
        private PanelControl panel;
        private PanelControl pnBottom;
        public PanelControl botPanel;
        private DevExpress.XtraEditors.LabelControl labTitle;

        #region Constructor

        /// <summary>
        /// Private, so instances come only from Show.
        /// </summary>
        private DialogBox()
        {
            InitializeComponent();

            // The title label takes its colors from the current skin.
            var skin = CommonSkins.GetSkin(UserLookAndFeel.Default);

            labTitle.Dock = DockStyle.Top;
            labTitle.BackColor = skin.Colors.GetColor(CommonColors.Control);
            labTitle.ForeColor = skin.Colors.GetColor(CommonColors.ControlText);

            AutoSize = true;
        }

        private void _btnOK_Click(object sender, EventArgs e)
        {
            bool close = true;
            _dialogBoxControl.OK(ref close);

            if (close)
            {
                _closedByCustomBtn = true;
                DialogResult = DialogResult.OK;
            }
        }

        private void _btnCancel_Click(object sender, EventArgs e)
        {
            bool close = true;
            _dialogBoxControl.Cancel(ref close);

            if (close)
            {
                _closedByCustomBtn = true;
                DialogResult = DialogResult.Cancel;
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);

            // Only a user close through the frame that the OK or Cancel button did not start goes
            // to the content's Cancel; closes for any other reason pass through.
            if (e.CloseReason != CloseReason.UserClosing || _closedByCustomBtn)
                return;

            bool close = true;

            _dialogBoxControl.Cancel(ref close);

            if (!close)
                e.Cancel = true;
        }
        #endregion

        #region Custom buttons

        /// <summary>
        /// Create custom buttons
        /// </summary>
        void AddCustomButton()
        {
            var buttonsText = _dialogBoxControl.customButtonsText;
            if (buttonsText == null)
                return;

            _dialogBoxControlButtons = new List<SimpleButton>();

            // The OK button's top offset (7 in the designer) serves as both the outer margin and
            // the gap between buttons.
            int margin = _btnOK.Top;
            int spacing = margin;
            int xPos = spacing;

            if (!_dialogBoxControl.appendCustomButtons)
            {
                panel.Controls.Clear();
                // Without append mode the designer OK and Cancel buttons are removed, and the
                // panel is resized to fit the custom row. For example, 3 buttons of width 75 (the
                // OK width when customButtonsSize is not set) and top 7 give 3*75 + 7*2 + 2*7 = 253.
                panel.Width = (_dialogBoxControl.customButtonsSize > 0 ? _dialogBoxControl.customButtonsSize : _btnOK.Width) * buttonsText.Length + spacing * (buttonsText.Length - 1) + 2 * margin;
            }

            int btnIndex = 0;

            foreach (var btnText in buttonsText)
            {
                SimpleButton btn = new SimpleButton();
                btn.Left = xPos;
                btn.Top = _btnOK.Top;
                btn.Width = _dialogBoxControl.customButtonsSize > 0 ? _dialogBoxControl.customButtonsSize : _btnOK.Width;
                btn.Height = _btnOK.Height;
                btn.Text = btnText;
                // The index in Tag tells the click handler which button fired, and lets
                // SetupDialogBox tell custom buttons (Tag set) from the designer ones (Tag null).
                btn.Tag = btnIndex;

                // btn is declared inside the loop, so each handler captures its own button.
                btn.Click += new EventHandler(delegate
                {
                    int custBtnIndex = (int)btn.Tag;

                    if (!_dialogBoxControl.appendCustomButtons)
                    {
                        if (custBtnIndex == _dialogBoxControl.customOkButtonIndex)
                            DialogResult = DialogResult.OK;
                    }

                    if (!_dialogBoxControl.appendCustomButtons)
                    {
                        if (custBtnIndex == _dialogBoxControl.customCancelButtonIndex)
                            DialogResult = DialogResult.Cancel;
                    }

                    // The result from CustomOnClick is what the form ends with; DialogResult.None
                    // keeps the dialog open.
                    DialogResult = _dialogBoxControl.CustomOnClick(custBtnIndex);
                });

                _dialogBoxControlButtons.Add(btn);
                panel.Controls.Add(btn);

                // With width 75 and spacing 7, the buttons start at 7, 89 and 171.
                xPos += btn.Width + spacing;
                btnIndex++;
            }
        }

        #endregion

        /// <summary>
        /// Runs on Load and on every Resize, so it must be repeatable: it repositions the existing
        /// buttons each time and creates none.
        /// </summary>
        void SetupDialogBox()
        {
            Size controlSize = _dialogBoxControl.Size;
            labTitle.Width = controlSize.Width;

            // In append mode this is the same list object as the field, so the Contains checks
            // below keep repeated calls from adding OK and Cancel more than once.
            List<SimpleButton> buttons = _dialogBoxControlButtons ?? new List<SimpleButton>();

            // With no custom buttons, or in append mode, the designer OK button and the optional
            // Cancel button join the list after any custom ones; in replace mode only the custom
            // buttons are laid out.
            if (_dialogBoxControlButtons == null || _dialogBoxControl.appendCustomButtons)
            {
                if (!buttons.Contains(_btnOK))
                    buttons.Add(_btnOK);

                if (_dialogBoxControl.hasCancel)
                {
                    if (!buttons.Contains(_btnCancel))
                        buttons.Add(_btnCancel);
                }
                else
                {
                    _btnCancel.Visible = false;
                }
            }

            var alignment = _dialogBoxControl.buttonsAlignment;

            // A single button is centered whatever alignment was requested.
            if (buttons.Count == 1)
                alignment = HorizontalAlignment.Center;

            var centeredButtons = new List<SimpleButton>();

            switch (alignment)
            {
                case HorizontalAlignment.Left:
                    // Buttons run left to right, starting 8 pixels in, with 8 pixels between them.
                    int xPos = 8;

                    foreach (var btn in buttons)
                    {
                        btn.Anchor = (AnchorStyles.Top | AnchorStyles.Left);

                        // Appended custom buttons that are to be centered are set aside here and
                        // placed after the switch.
                        if (btn.Tag != null && _dialogBoxControl.appendCustomButtons && _dialogBoxControl.customButtonsCentered)
                        {
                            centeredButtons.Add(btn);
                            continue;
                        }

                        btn.Left = xPos;
                        xPos += btn.Width + 8;
                    }
                    break;

                case HorizontalAlignment.Right:
                    {
                        int xRight = panel.Width - 8;

                        // Buttons are placed from the right edge inward, so the last one in the
                        // list ends up rightmost. With panel width 168 and two buttons 75 wide,
                        // Cancel gets Left 85 and OK gets Left 2.
                        var rightToLeft = new List<SimpleButton>(buttons);
                        rightToLeft.Reverse();

                        foreach (var btn in rightToLeft)
                        {
                            btn.Anchor = (AnchorStyles.Top | AnchorStyles.Right);

                            if (btn.Tag != null && _dialogBoxControl.appendCustomButtons && _dialogBoxControl.customButtonsCentered)
                            {
                                centeredButtons.Add(btn);
                                continue;
                            }

                            btn.Left = xRight - btn.Width;
                            xRight -= btn.Width + 8;
                        }
                        break;
                    }
                case HorizontalAlignment.Center:
                    {
                        int pw = panel.Width;

                        foreach (var btn in buttons)
                        {
                            btn.Anchor = AnchorStyles.Top;
                            pw -= btn.Width;
                        }

                        // The free width is split into equal shares: half a share at each edge and
                        // a full share between buttons. A 168-wide panel with two buttons 75 wide
                        // leaves 18, so baseX is 9 and the buttons land at 4 and 88.
                        double baseX = (double)pw / (double)buttons.Count;
                        double x = baseX / 2;

                        foreach (var btn in buttons)
                        {
                            btn.Left = (int)x;

                            // Every button moves x forward, so the next button is placed after it.
                            x = x + btn.Width + baseX;
                        }
                        break;
                    }
            }

            // This list is only filled with Left or Right alignment in append mode with
            // customButtonsCentered; the Center case never adds to it.
            if (centeredButtons.Count > 0)
            {
                if (_dialogBoxControl.appendCustomButtons)
                {
                    if (_dialogBoxControl.customButtonsCentered && alignment != HorizontalAlignment.Center)
                    {
                        int leftLimit = 8;
                        int rightLimit = controlSize.Width - 8;

                        // Designer buttons (Tag null) already placed on one side narrow the span
                        // the centered group may use.
                        if (alignment == HorizontalAlignment.Left)
                        {
                            foreach (var btn in buttons)
                            {
                                if (btn.Tag == null)
                                    leftLimit = Math.Max(leftLimit, btn.Left + btn.Width + 8);
                            }
                        }
                        else if (alignment == HorizontalAlignment.Right)
                        {
                            foreach (var btn in buttons)
                            {
                                if (btn.Tag == null)
                                    rightLimit = Math.Min(rightLimit, btn.Left - 8);
                            }
                        }

                        int centeredWidth = 0;

                        foreach (var btn in centeredButtons)
                        {
                            if (centeredWidth > 0)
                                centeredWidth += 8;

                            centeredWidth += btn.Width;
                        }

                        // Centers the group in the free span. Limits of 8 and 300 with two buttons
                        // 75 wide give centeredWidth 158 and startX 8 + 146 - 79 = 75.
                        int startX = leftLimit + (rightLimit - leftLimit) / 2 - centeredWidth / 2;

                        foreach (var btn in centeredButtons)
                        {
                            btn.Left = startX;
                            startX += btn.Width + 8;
                        }
                    }
                }
            }
        }

        #region Public methods

        /// <summary>
        /// Returns the result of ShowDialog. padding offsets the content from the form's top-left
        /// corner and is added on both sides of the width.
        /// </summary>
        public static DialogResult Show(DialogBoxControl control, int padding = 0)
        {
            control.AutoSize = true;
            control.Top = padding;
            control.Left = padding;
            // OnInit runs before any of the content's other virtual members are read below.
            control.OnInit();

            var dlg = new DialogBox();

            dlg.botPanel.Dock = DockStyle.Bottom;
            dlg.botPanel.Left = 0;
            // Fits one row of buttons with equal margins above and below: 2*7 + 23 = 37 with the
            // designer values, which the panel's minimum size raises to 40.
            dlg.botPanel.Height = 2 * dlg._btnOK.Top + dlg._btnOK.Height;

            if (!control.resizeable)
                dlg.SizeGripStyle = SizeGripStyle.Hide;
            else
                dlg.SizeGripStyle = SizeGripStyle.Show;

            dlg.FormBorderStyle = control.resizeable ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog;

            if (!string.IsNullOrEmpty(control.okText))
                dlg._btnOK.Text = control.okText;

            if (!string.IsNullOrEmpty(control.description))
            {
                dlg.labTitle.Top = padding;
                dlg.labTitle.Left = padding;
                dlg.labTitle.Visible = true;
                dlg.labTitle.Text = control.description;

                // Moves the content below the description label so the two do not overlap.
                control.Top = control.Top + dlg.labTitle.Height;
            }

            dlg.panel.Dock = DockStyle.Fill;

            // The two-way link lets the form call the content's handlers, and lets the content
            // reach the form's buttons and result.
            control.host = dlg;
            dlg._dialogBoxControl = control;

            if (control.resizeable)
            {
                Size controlSize = control.Size;
                Rectangle clientRect = dlg.ClientRectangle;
                Size clientSize = clientRect.Size;

                control.Dock = DockStyle.Fill;
                dlg.botPanel.Dock = DockStyle.Bottom;

                dlg.AutoSize = false;
                dlg.ControlBox = true;
                dlg.MaximizeBox = true;
                dlg.MinimizeBox = true;

                // Keeps the form's non-client frame, the outer size minus the client size, and
                // adds the room the content and the bottom panel need.
                dlg.Width = dlg.Width - clientSize.Width + controlSize.Width + 2 * padding;
                dlg.Height = dlg.Height - clientSize.Height + (controlSize.Height + dlg.botPanel.Height);

                Rectangle workingArea = Screen.GetWorkingArea(control);
                // Centers the form using the working area's size.
                dlg.Left = (workingArea.Width - dlg.Width) / 2;
                workingArea = Screen.GetWorkingArea(control);
                dlg.Top = (workingArea.Height - dlg.Height) / 2;
            }

            // The designer's fill panel is hidden so it takes no part in the layout.
            dlg.pnBottom.Visible = false;

            // Add the content first, then the form's own controls
            var formControls = new List<Control>();

            // WinForms docks controls from the end of the collection backwards, so the content at
            // index 0 is laid out last and a Fill-docked control gets the space left by the title
            // and the bottom panel.
            foreach (Control myControl in dlg.Controls)
                formControls.Add(myControl);

            dlg.Controls.Clear();
            dlg.Controls.Add(control);

            foreach (var myControl in formControls)
                dlg.Controls.Add(myControl);

            dlg.Text = control.title;

            // For a fixed dialog, sizing waits for Load and uses the content's size at that point.
            // The bottom panel goes just under the content, and the form's height is set to end at
            // the panel's bottom edge.
            dlg.Load += delegate
            {
                Size controlSize = control.Size;
                Rectangle clientRect = dlg.ClientRectangle;
                Size clientSize = clientRect.Size;

                if (!control.resizeable)
                {
                    dlg.botPanel.Top = control.Top + control.Height + padding;
                    dlg.botPanel.Width = controlSize.Width + 2 * padding;

                    dlg.Width = dlg.Width - clientSize.Width + controlSize.Width + 2 * padding;
                    dlg.Height = dlg.Height - clientSize.Height + (dlg.botPanel.Top + dlg.botPanel.Height);

                    Rectangle workingArea = Screen.GetWorkingArea(control);
                    dlg.Left = (workingArea.Width - dlg.Width) / 2;
                    workingArea = Screen.GetWorkingArea(control);
                    dlg.Top = (workingArea.Height - dlg.Height) / 2;
                }

                dlg.SetupDialogBox();
            };

            // Button positions depend on the panel width, so each resize lays them out again.
            dlg.Resize += delegate
            {
                dlg.SetupDialogBox();
            };

            // Custom buttons must exist before ShowDialog raises Load, where SetupDialogBox lays
            // them out.
            dlg.AddCustomButton();

            return dlg.ShowDialog();
        }

        #endregion

        #region Dispose
        /// <summary>
        /// Disposes the designer components container, then lets the base form dispose its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Designer layout: a bottom panel holding a right-docked button panel 168 wide, with OK at
        /// (7,7) and Cancel at (88,7), both 75x23, plus a hidden fill panel and a hidden
        /// description label docked at the top.
        /// </summary>
        private void InitializeComponent()
        {
            this.botPanel = new DevExpress.XtraEditors.PanelControl();
            this.panel = new DevExpress.XtraEditors.PanelControl();
            this._btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this._btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.pnBottom = new DevExpress.XtraEditors.PanelControl();
            this.labTitle = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.botPanel)).BeginInit();
            this.botPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panel)).BeginInit();
            this.panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnBottom)).BeginInit();
            this.SuspendLayout();
            // 
            // botPanel
            // 
            this.botPanel.Controls.Add(this.panel);
            this.botPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.botPanel.Location = new System.Drawing.Point(0, 274);
            this.botPanel.MinimumSize = new System.Drawing.Size(0, 40);
            this.botPanel.Name = "botPanel";
            this.botPanel.Size = new System.Drawing.Size(741, 40);
            this.botPanel.TabIndex = 1;
            // 
            // panel
            // 
            this.panel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panel.Controls.Add(this._btnCancel);
            this.panel.Controls.Add(this._btnOK);
            this.panel.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel.Location = new System.Drawing.Point(571, 2);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(168, 36);
            this.panel.TabIndex = 0;
            // 
            // _btnCancel
            // 
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.None;
            this._btnCancel.Location = new System.Drawing.Point(88, 7);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.TabIndex = 1;
            this._btnCancel.Text = "Cancel";
            this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
            // 
            // _btnOK
            // 
            this._btnOK.Location = new System.Drawing.Point(7, 7);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new System.Drawing.Size(75, 23);
            this._btnOK.TabIndex = 0;
            this._btnOK.Text = "Ok";
            this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
            // 
            // pnBottom
            // 
            this.pnBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnBottom.Location = new System.Drawing.Point(0, 0);
            this.pnBottom.Name = "pnBottom";
            this.pnBottom.Size = new System.Drawing.Size(741, 274);
            this.pnBottom.TabIndex = 0;
            // 
            // labTitle
            // 
            this.labTitle.Appearance.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.labTitle.Appearance.Options.UseFont = true;
            this.labTitle.Appearance.Options.UseTextOptions = true;
            this.labTitle.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.labTitle.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.labTitle.AutoEllipsis = true;
            this.labTitle.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.labTitle.Location = new System.Drawing.Point(0, 0);
            this.labTitle.Margin = new System.Windows.Forms.Padding(0);
            this.labTitle.Name = "labTitle";
            this.labTitle.Padding = new System.Windows.Forms.Padding(8, 4, 8, 4);
            this.labTitle.Size = new System.Drawing.Size(741, 30);
            this.labTitle.TabIndex = 2;
            this.labTitle.Text = "Description";
            this.labTitle.Visible = false;
            // 
            // DialogBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(741, 314);
            this.ControlBox = false;
            this.Controls.Add(this.botPanel);
            this.Controls.Add(this.pnBottom);
            this.Controls.Add(this.labTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(200, 100);
            this.Name = "DialogBox";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DialogBox";
            ((System.ComponentModel.ISupportInitialize)(this.botPanel)).EndInit();
            this.botPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panel)).EndInit();
            this.panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnBottom)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
