using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout;
using DevExpress.Utils;
using DevExpress.XtraTab;
using DevExpress.LookAndFeel;

namespace TeltaZo
{
	/// <summary>
	/// Un Notebook non è altro che una XtraTabControl dove ogni notebookpage (XtraTabPage)
	/// è provvisto di una layoutControl inbullata dentro una scrollable panel
	/// </summary>
	public class NotebookControl : XtraTabControl
	{
		bool showBorders;

		/// <summary>
		/// Indica se visualizzare o meno i bordi delle notebookpage
		/// </summary>
		[Category("TeltaZo")]
		[DefaultValue(false)]
		public bool ShowBorders
		{
			get { return showBorders; }
			set { showBorders = value; }
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			if (DesignTools.IsDesignMode(this))
				return;
			// Everything below runs once at handle creation and is skipped in the designer, so the
			// designer never shows the borderless look.
			SelectedTabPageIndex = 0;
			BorderStyle = BorderStyles.NoBorder;
			BorderStylePage = BorderStyles.NoBorder;
			if (!ShowBorders)
			{
				// The page styles are overridden only when borders are hidden; with ShowBorders
				// true the control keeps its default look.
				LookAndFeel.Style = LookAndFeelStyle.Skin;
				LookAndFeel.UseDefaultLookAndFeel = false;
				ShowHeaderFocus = DefaultBoolean.False;
				Skin skin = CommonSkins.GetSkin(UserLookAndFeel.Default);
				// qui diciamo che vogliamo disegnarci noi lo sfondo
				SolidBrush border = new SolidBrush(skin.GetSystemColor(System.Drawing.SystemColors.Control));
				// Only pages present at creation get the handlers; pages added later keep their
				// default background.
				foreach (XtraTabPage page in TabPages)
				{
					XtraTabPage n = page;
					n.Paint += (sender, e) => e.Graphics.FillRectangle(border, e.ClipRectangle);
					// ok, innanzitutto abbiamo un'insiemistica perchè dobbiamo richiamare
					// due eventi di paint: il primo della tabpage e il secondo
					// dentro di questo del layoutControl
					foreach (LayoutControl container in ControlUti.ControlsOfType<LayoutControl>(page))
					{
						container.LookAndFeel.Style = LookAndFeelStyle.Skin;
						container.LookAndFeel.UseDefaultLookAndFeel = false;
						// The layout control paints over its page, so it needs the same fill or
						// the page colour would not show through.
						container.Paint += (sender, e) => e.Graphics.FillRectangle(border, e.ClipRectangle);
					}
				}
			}
		}
	}
}
