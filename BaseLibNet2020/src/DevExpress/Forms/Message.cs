/*
 * Shows a modal message or error dialog with a caller-defined row of buttons. The static ShowMsg
 * and ShowError helpers, and the instance Error and Msg methods, each build or forward a button
 * list and end in the private ShowMsg. That method lays out the text, icon and one SimpleButton
 * per non-empty caption, sizes the form, and returns the result of ShowDialog. While the dialog is
 * open, Button_Click reports presses through OnButtonPressed, and Message_Shown restores the
 * default and cancel buttons and wraps the option check box below the buttons if they overlap.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Forms
{
    public class Message : FormBase
    {
        /// <summary>
        /// A caption plus the DialogResult its button gives ShowDialog; the parameterless and
        /// caption-only constructors leave result at DialogResult.None. ShowMsg drops entries whose
        /// caption is null or empty.
        /// </summary>
        public class Button
        {
            public string caption;

            public DialogResult result;

            public Button()
            {
            }

            public Button(string _sCaption)
            {
                this.caption = _sCaption;
            }

            public Button(string _sCaption, DialogResult _drResult)
            {
                this.caption = _sCaption;
                this.result = _drResult;
            }
        }

        /// <summary>
        /// iButton is the zero-based position of the pressed button in the filtered button list.
        /// </summary>
        public delegate void ButtonPressedEventHandler(object sender, int iButton);

        /// <summary>
        /// Error makes ShowMsg also write the joined caption, title and text through
        /// Trace.TraceError; Info only shows the dialog.
        /// </summary>
        internal enum MessageKind
        {
            Error,
            Info
        }

        private Container components = null;

        /// <summary>
        /// The constructor sets this to true so that the first ToggleDetails call in ShowMsg flips
        /// it to false, hiding the details and shrinking the form by 150.
        /// </summary>
        private bool detailsVisible = false;

        private Panel pnlDetails;

        private SimpleButton btnExtraLeft;

        private SimpleButton btnExtraRight;

        private PanelControl pnlMessage;

        internal Label lblText;

        internal PictureBox picIcon;

        private Panel pnlButtons;

        private SimpleButton btnDetails;

        private MemoEdit memoDetails;

        /// <summary>
        /// Set by ShowMsg after empty captions are removed, and read by UpdateLayout for the
        /// minimum width.
        /// </summary>
        private int buttonCount;

        private string application;

        private SimpleButton btnDefault;

        private CheckEdit chkOption;

        private SimpleButton btnCancel;

        private int defaultButton;

        internal Label lblTitle;

        /// <summary>
        /// Filled by ShowMsg with the buttons it creates; Message_Shown reads it to find the
        /// leftmost button.
        /// </summary>
        private List<SimpleButton> buttonControls;

        public event Message.ButtonPressedEventHandler OnButtonPressed;

        public static void ShowMsg(string sApplication, string title, string text)
        {
            List<Message.Button> vButtons = new List<Message.Button>();
            vButtons.Add(new Message.Button("OK", DialogResult.OK));
            new Message(sApplication).ShowMsg(Message.MessageKind.Info, null, title, text, vButtons, 0, 0, 0, SystemIcons.Information);
        }

        public static void ShowMsg(string text)
        {
            // Reaches the three-argument ShowMsg with a null title, so the title label is hidden
            // and the text moves up.
            Message.ShowMsg(null, text);
        }

        public static void ShowMsg(string application, string text)
        {
            Message.ShowMsg(application, null, text);
        }

        public static void ShowError(string text)
        {
            Message.ShowError(null, text);
        }

        public static void ShowError(string application, string text)
        {
            List<Message.Button> vButtons = new List<Message.Button>();
            vButtons.Add(new Message.Button("OK", DialogResult.OK));
            // Goes through the instance Error, which passes a null title, so only the text is
            // shown.
            new Message(application).Error(null, text, vButtons, 0, 0, 0, SystemIcons.Error);
        }

        public static void ShowError(string application, string title, string text)
        {
            List<Message.Button> vButtons = new List<Message.Button>();
            vButtons.Add(new Message.Button("OK", DialogResult.OK));
            new Message(application).ShowMsg(Message.MessageKind.Error, null, title, text, vButtons, 0, 0, 0, SystemIcons.Error);
        }

        public static DialogResult ShowMsg(string application, string title, string text, List<Message.Button> vButtons, int wButtonSize, int iDefault, int iCancel, Icon icon)
        {
            return new Message(application).ShowMsg(Message.MessageKind.Info, null, title, text, vButtons, wButtonSize, iDefault, iCancel, icon);
        }

        public static DialogResult ShowError(string application, string title, string text, List<Message.Button> vButtons, int wButtonSize, int iDefault, int iCancel, Icon icon)
        {
            return new Message(application).ShowMsg(Message.MessageKind.Error, null, title, text, vButtons, wButtonSize, iDefault, iCancel, icon);
        }

        public static DialogResult ShowMsg(string application, string title, string text, Icon icon)
        {
            List<Message.Button> vButtons = new List<Message.Button>();
            vButtons.Add(new Message.Button("OK", DialogResult.OK));
            // application is passed both as the application and as the caption, so it appears
            // twice in the window title.
            return new Message(application).ShowMsg(Message.MessageKind.Info, application, title, text, vButtons, 0, 0, 0, icon);
        }

        public Message(string _sApplication)
        {
            this.detailsVisible = true;
            this.defaultButton = 0;
            this.InitializeComponent();
            this.application = _sApplication;
        }

        /// <summary>
        /// Appends part to target, putting separator only between non-empty pieces; null or empty
        /// parts are skipped. target must not be null. Example: starting from "", appending null,
        /// "Save", "Disk full" with " | " gives "Save | Disk full".
        /// </summary>
        private static void AppendPart(ref string target, string separator, string part)
        {
            if (string.IsNullOrEmpty(part))
            {
                return;
            }
            if (target.Length > 0)
            {
                target += separator;
            }
            target += part;
        }

        private DialogResult ShowMsg(Message.MessageKind kind, string caption, string title, string text, List<Message.Button> vButtons, int buttonSize, int defaultIndex, int cancelIndex, Icon icon)
        {
            if (kind == Message.MessageKind.Error)
            {
                string log = string.Empty;
                Message.AppendPart(ref log, " | ", caption);
                Message.AppendPart(ref log, " | ", title);
                Message.AppendPart(ref log, " | ", text);
                Trace.TraceError("Message: " + log);
            }
            // defaultIndex and cancelIndex are zero-based list positions, compared below against
            // Tag - 1.
            this.defaultButton = defaultIndex;
            if (title != null)
            {
                this.lblTitle.Text = title;
            }
            else
            {
                this.lblTitle.Visible = false;
                // Moves the text up into the space the hidden title would have used.
                this.lblText.Top = this.lblText.Top - 20;
            }
            this.ToggleDetails(null, EventArgs.Empty);
            if (buttonSize == 0)
            {
                buttonSize = 75;
            }
            // Loops backwards so RemoveAt does not shift entries that are still to be checked; the
            // list passed in loses these entries.
            for (int i = vButtons.Count - 1; i >= 0; i--)
            {
                if (string.IsNullOrEmpty(vButtons[i].caption))
                {
                    vButtons.RemoveAt(i);
                }
            }
            this.buttonCount = vButtons.Count;
            // The window title is the product name, then application and caption, each after " - "
            // when non-empty.
            string windowTitle = Application.ProductName;
            Message.AppendPart(ref windowTitle, " - ", this.application);
            Message.AppendPart(ref windowTitle, " - ", caption);
            this.Text = windowTitle;
            this.lblText.Text = text + "\r\n";
            this.picIcon.Image = (icon != null) ? icon.ToBitmap() : null;
            // Shrinks or grows btnDetails to buttonSize while keeping its right edge: with width
            // 100 and size 75, Left moves 25 to the right.
            this.btnDetails.Left = this.btnDetails.Left + (this.btnDetails.Width - buttonSize);
            this.btnDetails.Width = buttonSize;
            this.btnExtraRight.Width = buttonSize;
            this.btnExtraRight.Left = this.btnDetails.Left;
            this.btnExtraLeft.Width = buttonSize;
            this.btnExtraLeft.Left = this.btnExtraRight.Left - buttonSize - 6;
            this.buttonControls = new List<SimpleButton>();
            // Because btnDetails.Width now equals buttonSize, this is btnDetails.Left; the extra
            // step is undone on the first loop pass, so the last button takes the btnDetails slot.
            int left = this.btnDetails.Left + this.btnDetails.Width - buttonSize;
            left += 6 + buttonSize;
            this.btnDetails.Visible = false;
            // Places buttons from right to left, each 6 + buttonSize further left. With three
            // buttons, size 75 and btnDetails.Left 300, list items 2, 1 and 0 land at 300, 219 and
            // 138 with Tags 3, 2 and 1.
            for (int m = 0; m < vButtons.Count; m++)
            {
                left -= 6 + buttonSize;
                Message.Button button = vButtons[vButtons.Count - m - 1];
                SimpleButton simpleButton = new SimpleButton();
                this.btnDetails.Parent.Controls.Add(simpleButton);
                simpleButton.Left = left;
                simpleButton.Top = this.btnDetails.Top;
                simpleButton.Width = buttonSize;
                simpleButton.Height = this.btnDetails.Height;
                simpleButton.Visible = true;
                simpleButton.Text = button.caption;
                simpleButton.Anchor = this.btnDetails.Anchor;
                simpleButton.Click += new EventHandler(this.Button_Click);
                simpleButton.Tag = vButtons.Count - m;
                simpleButton.DialogResult = button.result;
                simpleButton.TabIndex = vButtons.Count - m;
                // Tag is the one-based list position. When defaultIndex equals cancelIndex, as in
                // the helpers that pass 0 and 0, only the default is set, so there is no cancel
                // button.
                if (Convert.ToInt32(simpleButton.Tag) - 1 == this.defaultButton)
                {
                    this.btnDefault = simpleButton;
                    this.AcceptButton = this.btnDefault;
                    simpleButton.NotifyDefault(true);
                }
                else if (Convert.ToInt32(simpleButton.Tag) - 1 == cancelIndex)
                {
                    this.btnCancel = simpleButton;
                    this.CancelButton = this.btnCancel;
                }
                this.buttonControls.Add(simpleButton);
            }
            // Fits one button width more than the row needs plus 6 per gap; two buttons of 75 need
            // at least 3 * 75 + 12 = 237.
            this.Width = Math.Max(this.Width, (this.buttonCount + 1) * buttonSize + this.buttonCount * 6);
            this.UpdateLayout(this, EventArgs.Empty);
            // ShowDialog returns the DialogResult of the clicked button.
            return this.ShowDialog();
        }

        public void Error(string caption, string text)
        {
            List<Message.Button> vButtons = new List<Message.Button>();
            vButtons.Add(new Message.Button("OK", DialogResult.OK));
            this.ShowMsg(Message.MessageKind.Error, caption, null, text, vButtons, 0, 0, 0, SystemIcons.Hand);
        }

        public DialogResult Error(string caption, string text, List<Message.Button> vButtons, int wButtonSize, int iDefault, int iCancel, Icon icon)
        {
            return this.ShowMsg(Message.MessageKind.Error, caption, null, text, vButtons, wButtonSize, iDefault, iCancel, icon);
        }

        public DialogResult Msg(string caption, string text, List<Message.Button> vButtons, int wButtonSize, int iDefault, int iCancel, Icon icon)
        {
            return this.ShowMsg(Message.MessageKind.Info, caption, null, text, vButtons, wButtonSize, iDefault, iCancel, icon);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Control positions and sizes come from the form resources. This wires
        /// lblTitle.SizeChanged to UpdateLayout, the btnDetails click to ToggleDetails and Shown to
        /// Message_Shown.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Message));
            this.pnlDetails = new Panel();
            this.btnExtraLeft = new SimpleButton();
            this.btnExtraRight = new SimpleButton();
            this.pnlMessage = new PanelControl();
            this.lblTitle = new Label();
            this.lblText = new Label();
            this.picIcon = new PictureBox();
            this.pnlButtons = new Panel();
            this.chkOption = new CheckEdit();
            this.btnDetails = new SimpleButton();
            this.memoDetails = new MemoEdit();
            this.pnlDetails.SuspendLayout();
            ((ISupportInitialize)this.pnlMessage).BeginInit();
            this.pnlMessage.SuspendLayout();
            ((ISupportInitialize)this.picIcon).BeginInit();
            this.pnlButtons.SuspendLayout();
            ((ISupportInitialize)this.chkOption.Properties).BeginInit();
            ((ISupportInitialize)this.memoDetails.Properties).BeginInit();
            this.SuspendLayout();
            this.pnlDetails.Controls.Add(this.btnExtraLeft);
            this.pnlDetails.Controls.Add(this.btnExtraRight);
            resources.ApplyResources(this.pnlDetails, "pnlDetails");
            this.pnlDetails.Name = "pnlDetails";
            resources.ApplyResources(this.btnExtraLeft, "btnExtraLeft");
            this.btnExtraLeft.AllowFocus = false;
            this.btnExtraLeft.Name = "btnExtraLeft";
            resources.ApplyResources(this.btnExtraRight, "btnExtraRight");
            this.btnExtraRight.AllowFocus = false;
            this.btnExtraRight.Name = "btnExtraRight";
            this.pnlMessage.Controls.Add(this.lblTitle);
            this.pnlMessage.Controls.Add(this.lblText);
            this.pnlMessage.Controls.Add(this.picIcon);
            resources.ApplyResources(this.pnlMessage, "pnlMessage");
            this.pnlMessage.Name = "pnlMessage";
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.BackColor = Color.Transparent;
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.SizeChanged += new EventHandler(this.UpdateLayout);
            resources.ApplyResources(this.lblText, "lblText");
            this.lblText.BackColor = Color.Transparent;
            this.lblText.Name = "lblText";
            resources.ApplyResources(this.picIcon, "picIcon");
            this.picIcon.Name = "picIcon";
            this.picIcon.TabStop = false;
            this.pnlButtons.Controls.Add(this.chkOption);
            this.pnlButtons.Controls.Add(this.btnDetails);
            resources.ApplyResources(this.pnlButtons, "pnlButtons");
            this.pnlButtons.Name = "pnlButtons";
            resources.ApplyResources(this.chkOption, "chkOption");
            this.chkOption.Name = "chkOption";
            this.chkOption.Properties.Caption = resources.GetString("chkOption.Properties.Caption");
            resources.ApplyResources(this.btnDetails, "btnDetails");
            this.btnDetails.AllowFocus = false;
            this.btnDetails.Name = "btnDetails";
            this.btnDetails.Click += new EventHandler(this.ToggleDetails);
            resources.ApplyResources(this.memoDetails, "memoDetails");
            this.memoDetails.Name = "memoDetails";
            this.memoDetails.Properties.ReadOnly = true;
            this.Appearance.BackColor = Color.White;
            this.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.memoDetails);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.pnlMessage);
            this.Controls.Add(this.pnlDetails);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.LookAndFeel.SkinName = "Office 2019 Colorful";
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Message";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Shown += new EventHandler(this.Message_Shown);
            this.pnlDetails.ResumeLayout(false);
            ((ISupportInitialize)this.pnlMessage).EndInit();
            this.pnlMessage.ResumeLayout(false);
            this.pnlMessage.PerformLayout();
            ((ISupportInitialize)this.picIcon).EndInit();
            this.pnlButtons.ResumeLayout(false);
            ((ISupportInitialize)this.chkOption.Properties).EndInit();
            ((ISupportInitialize)this.memoDetails.Properties).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Grows the message panel to hold the wider label beside the icon with a 12-pixel margin,
        /// and to hold the button row. It then grows the form by the same amounts and moves the
        /// details memo and panel down by the height change. Because of the Math.Max calls it never
        /// shrinks anything.
        /// </summary>
        private void UpdateLayout(object sender, EventArgs e)
        {
            int labelWidth = Math.Max(this.lblTitle.Width, this.lblText.Width);
            int width = Math.Max(this.pnlMessage.Width, labelWidth + this.picIcon.Left + this.picIcon.Width + 12);
            int height = Math.Max(this.pnlMessage.Height, this.lblText.Height + this.lblText.Top + 12);
            width = Math.Max(width, (this.buttonCount + 1) * this.btnDetails.Width + 12);
            this.Width = this.Width + (width - this.pnlMessage.Width);
            this.Height = this.Height + (height - this.pnlMessage.Height);
            this.memoDetails.Top = this.memoDetails.Top + (height - this.pnlMessage.Height);
            this.pnlDetails.Top = this.pnlDetails.Top + (height - this.pnlMessage.Height);
            this.pnlMessage.Height = height;
        }

        /// <summary>
        /// Each call flips the details area and changes the form height by 150 in the matching
        /// direction; the button text shows which way the next click goes.
        /// </summary>
        private void ToggleDetails(object sender, EventArgs e)
        {
            this.detailsVisible = !this.detailsVisible;
            this.memoDetails.Visible = this.detailsVisible;
            this.pnlDetails.Visible = this.detailsVisible;
            int sign;
            if (!this.detailsVisible)
            {
                sign = -1;
            }
            else
            {
                sign = 1;
            }
            this.Height = this.Height + sign * 150;
            string detailsCaption = "Details";
            this.btnDetails.Text = this.detailsVisible ? "<< " + detailsCaption : detailsCaption + " >>";
        }

        private void Button_Click(object sender, EventArgs e)
        {
            SimpleButton buttonPressed = sender as SimpleButton;
            if (buttonPressed == null)
            {
                return;
            }
            int buttonNumber = Convert.ToInt32(buttonPressed.Tag);
            // Created buttons have Tags from 1 upward, so 0 means a control without a list
            // position.
            if (buttonNumber == 0)
            {
                return;
            }
            // Copying the delegate first means that a handler removed between the null check and
            // the call cannot cause a null call.
            Message.ButtonPressedEventHandler buttonPressedEventHandler = this.OnButtonPressed;
            if (buttonPressedEventHandler == null)
            {
                return;
            }
            buttonPressedEventHandler(buttonPressed, buttonNumber - 1);
        }

        private void Message_Shown(object sender, EventArgs e)
        {
            if (this.btnDefault != null)
            {
                this.btnDefault.Focus();
            }
            // Sets these again from the fields saved by ShowMsg once the form is visible.
            this.AcceptButton = this.btnDefault;
            this.CancelButton = this.btnCancel;
            // Finds the leftmost button; with no buttons it stays 0, so the check box test below
            // always succeeds and the check box is always moved.
            int buttonsLeft = 0;
            for (int i = 0; i < this.buttonControls.Count; i++)
            {
                int left = this.buttonControls[i].Left;
                if (i == 0 || buttonsLeft > left)
                {
                    buttonsLeft = left;
                }
            }
            if (this.chkOption.Visible && this.buttonControls != null)
            {
                // If the check box reaches within 6 pixels of the buttons, it drops one button row
                // plus 6 lower, and the panel and form grow by the same amount.
                if (this.chkOption.Left + this.chkOption.Width >= buttonsLeft - 6)
                {
                    int rowHeight = this.btnDetails.Height;
                    this.chkOption.Top = this.chkOption.Top + (6 + this.btnDetails.Height);
                    this.pnlButtons.Height = this.pnlButtons.Height + rowHeight;
                    this.Height = this.Height + rowHeight;
                    this.chkOption.Top = this.chkOption.Top;
                    this.pnlButtons.Height = this.pnlButtons.Height + 6;
                    this.Height = this.Height + 6;
                }
            }
            this.Activate();
        }
    }
}
