/*
 * Edits a Color as a data field. A borderless inner ButtonEdit fills most of the control, and
 * pressing its button, or clicking with the mouse button read from the table, raises
 * OnPropertiesChanged. The back color is chosen from color and bkColor each time either one
 * changes. Height is pinned to the height a TextEdit gets on a temporary form, measured once and
 * cached in a static field shared by every instance. EditValue returns the color and accepts only
 * values that pass a check before conversion.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Web.Helpers;
using BaseLibNet2020;

namespace TeltaZo
{
	/// <summary>
	/// Summary description for ColorEdit.
	/// </summary>
	[Description("Provides the color editing feature."), ToolboxItem(true), ToolboxBitmap(typeof(DevExpress.XtraEditors.BaseEdit), "Bitmaps256.TextEdit.bmp")]
	public class ColorEdit : DevExpress.XtraEditors.BaseEdit, IRWDataField, ICanSuspendChangeEvent
    {
        #region Fields
        private Color _color;
        private Color _bkColor;
        private ButtonEdit _actionEdit;
        private static ColorDialog _colorDialog;
        /// <summary>
        /// Zero means not yet measured. Because the field is static, the measuring form is built
        /// once per process unless the measured height is itself zero.
        /// </summary>
        private static int _height;
        private string _TableName;
        private string _FieldName;

        private bool _bRequired;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Create a new instance of the control
        /// </summary>
        public ColorEdit()
        {
            _color = Color.Black;
            // A new control holds black with Defs.Null.Color as bkColor, so the painted back color
            // depends on the BookmarkStack check of that value.
            _bkColor = Defs.Null.Color;
            ButtonEdit actionEdit = new ButtonEdit();
            actionEdit.BorderStyle = (BorderStyles)(ActivityResolver.GetInt32(988));
            _actionEdit = actionEdit;
            _actionEdit.Properties.BorderStyle = (BorderStyles)(ActivityResolver.GetInt32(992));
            _actionEdit.ButtonPressed += new ButtonPressedEventHandler(MyEvent);
            Controls.Add(_actionEdit);			
            PathCollection.SortBookmark(Properties, ActivityResolver.GetInt32(996) != 0);
            // Reading _MinHeight here runs the one-time measurement when the first ColorEdit is
            // constructed.
            Height = _MinHeight;
            Properties.Appearance.Options.UseBackColor = ActivityResolver.GetInt32(1000) != 0;
            BorderStyle = (BorderStyles)(ActivityResolver.GetInt32(1004));
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets or sets the background color of the control.
        /// </summary>
        public Color bkColor
        {
            get { return _bkColor; }
            set
            {
                _bkColor = value; 
                // Same expression as in the color setter. When BookmarkStack.SortBookmark returns
                // false, bkColor is painted; otherwise color is. Because both fields are always
                // re-read, the order in which the two are set does not change the result.
                Properties.Appearance.BackColor = !BookmarkStack.SortBookmark(_bkColor) ? _bkColor : _color;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the color edited by the control.
        /// </summary>
        public Color color
        {
            get { return _color; }
            set
            {
                _color = value; 
                Properties.Appearance.BackColor = !BookmarkStack.SortBookmark(_bkColor) ? _bkColor : _color;
                Invalidate();
            }
        }

		#endregion Properties

		#region Methods

		public override int CalcMinHeight()
		{
			return _MinHeight;
		}

		/// <summary>
		/// After the base recalculates, the height is forced back to _MinHeight, so the control
		/// cannot be resized vertically. CalcMinHeight reports the same value to the layout.
		/// </summary>
		protected override void UpdateFixedHeight()
		{
			base.UpdateFixedHeight();
			if (Height != _MinHeight)
				Height = _MinHeight;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// The inner editor is shifted right by its own height, leaving a square strip on the
			// left. Its width is the control width minus that offset and the table value at 924: a
			// control 200 wide with a 20-high inner editor gives 180 minus that value. Left is
			// taken from the height before it is reset to _MinHeight.
			_actionEdit.Left = _actionEdit.Height;
			Size editSize = Size;
			_actionEdit.Width = editSize.Width - _actionEdit.Left - ActivityResolver.GetInt32(924);
			_actionEdit.Top = ActivityResolver.GetInt32(928);
			_actionEdit.Height = _MinHeight;
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}
		#endregion Methods

		#region Properties

        /// <summary>
        /// Value binded to the control
        /// </summary>
        public override object EditValue
        {
            get { return _color; }
            set
            {
              // If WindowCollection.SortBookmark returns null, the value is ignored and the old
              // color stays. Otherwise LineResolver.SortBookmark converts it, and the color setter
              // also refreshes the back color and repaints.
              if (WindowCollection.SortBookmark(value) != null)
                  this.color = LineResolver.SortBookmark(value);
            }
        }

        private static int _MinHeight
        {
            get
            {
                if (_height == 0)
                {
                    // The TextEdit is hosted on a temporary form so it receives a real height. Its
                    // height is read after TextFileProvider.SortBookmark(form), and the form is
                    // then passed to StubType.SortBookmark.
                    System.Windows.Forms.Form form = new System.Windows.Forms.Form();
                    TextEdit textEdit = new TextEdit();
                    form.Controls.Add(textEdit);
                    ActivityManager.ClosePlugin(form, ActivityResolver.GetInt32(932) != 0);
                    form.Location = new Point(ActivityResolver.GetInt32(936), ActivityResolver.GetInt32(940));
                    ProcessLoader.SortBookmark(form, new Size(ActivityResolver.GetInt32(944), ActivityResolver.GetInt32(948)));
                    form.StartPosition = (FormStartPosition)(ActivityResolver.GetInt32(952));
                    TextFileProvider.SortBookmark(form);
                    _height = textEdit.Height;
                    StubType.SortBookmark(form);
                }
                return _height;
            }
        }

        #endregion Properties


        #region IRWDataField Members

        public string TableName
		{
			get { return _TableName; }
			set { _TableName = value; }
		}

		public string FieldName
		{
			get { return _FieldName; }
			set { _FieldName = value; }
		}

		public int MaxLength
		{
			get { return ActivityResolver.GetInt32(956); }
			set {  }
		}

        public bool Required
        {
            get { return _bRequired; }
            set { _bRequired = value; }
        }

		public object DataValue
		{
			get { return EditValue; }
			set { EditValue = value; }
		}


		public string ControlName
		{
			get { return Name; }
		}

		public System.Type FieldType
		{
			// Reports Color32, although EditValue returns a System.Drawing.Color.
			get { return typeof(Color32); }
		}

		/// <summary>
		/// The explicit IRField.DataValue is write-only and routes through EditValue, the same path
		/// as the public DataValue setter.
		/// </summary>
		object IRField.DataValue
		{
			set { EditValue = value; }
		}

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button == (MouseButtons)ActivityResolver.GetInt32(960))
                OnPropertiesChanged();
        }

		public void SetError()
        {
        }

		public void Clear()
		{
			// Clear goes through EditValue, so Defs.Null.Color becomes the color only if it passes
			// the EditValue check.
			EditValue = Defs.Null.Color;
		}

        bool IRWField.Enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        bool IRWField.ReadOnly
        {
            get { return ReadOnly; }
        }

		#endregion

        #region ICanSuspendChangeEvent Members
        bool bIsRaisingEditValueChanged = false;
        public void SuspendChangedEvent()
        {
            bIsRaisingEditValueChanged = true;
        }

        public void ResumeChangedEvent()
        {
            bIsRaisingEditValueChanged = false;
        }

        #endregion

        /// <summary>
        /// Pressing the inner editor's button raises OnPropertiesChanged on this control, the same
        /// call made by the mouse-click path.
        /// </summary>
        private void MyEvent(object sender, ButtonPressedEventArgs e)
        {
            OnPropertiesChanged();
        }
    }
}
