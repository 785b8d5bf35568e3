using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using System.Drawing.Design;

namespace TeltaZo
{
	/// <summary>
	/// Un controllo slider crea un intervello con un valore minimo e uno massimo
	/// </summary>
	public class MultiTrackBar : Control
	{
		double min;
		double max;
		double steps;
		double increment;

		/// <summary>
		/// Costruttore
		/// </summary>
		public MultiTrackBar( )
		{
			// Starting Max at 0 forces Min to 0 until Max is raised.
			max = 0.0;
			steps = 10.0;
			increment = 20.0;
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			BackColor = Color.Transparent;
		}

		/// <summary>
		/// Minimo del range
		/// </summary>
		[Browsable(true)]
		public double Min
		{
			set
			{
				// The value is clamped into 0..Max, so Min can never exceed Max; with the default
				// Max of 0 every Min collapses to 0, so set Max before Min.
				min = MathUti.Range<double>(value, 0.0, Max);
				Invalidate();
			}

			get
			{
				return min;
			}
		}

		/// <summary>
		/// Massimo del range
		/// </summary>
		[Browsable(true)]
		public double Max
		{
			set
			{
				// Max is never allowed below the current Min; a value under Min is raised to Min
				// rather than rejected.
				max = Math.Max(Min, value);
				Invalidate();
			}

			get
			{
				return max;
			}
		}

		/// <summary>
		/// Il massimo - minimo del range
		/// </summary>
		[Browsable(true)]
		public double Steps
		{
			set
			{
				steps = value;
			}

			get
			{
				return steps;
			}
		}

		/// <summary>
		/// La grandezza dello step
		/// </summary>
		[Browsable(true)]
		public double Increment
		{
			set
			{
				increment = value;
			}

			get
			{
				return increment;
			}
		}

		/// <summary>
		/// Permette ai controlli figli di eseguire double-buffering
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				// 0x02000000 is WS_EX_COMPOSITED, which makes the window paint its children
				// bottom-to-top with double-buffering to avoid flicker.
				cp.ExStyle |= 0x02000000;
				return cp;
			}
		}

		/// <summary>
		/// Gestisce l'evento Paint
		/// </summary>
		/// <param name="e">Informazioni su PaintEventArgs</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			SkinElement element = EditorsSkins.GetSkin(UserLookAndFeel.Default)[EditorsSkins.SkinTrackBarTrack];
			// The wrapper is disposed in the finally block, so the drawing surface is released
			// even if a paint call throws.
			PlotGraphics gs = new PlotGraphics(e.Graphics, Width, Height);
			try
			{
				gs.style.Color = element.Color.GetBackColor();
				gs.FillRectangle(0.0, 0.0, Width, Height, true);
				gs.style.Color = element.Color.GetForeColor();
				gs.MoveTo(0.0, 0.0);
				gs.LineTo(Width, Height);
				gs.style.Color = Color.Black;
				gs.MoveTo(0.0, Height);
				gs.LineTo(Width, 0.0);
			}
			finally
			{
				if (gs != null)
				{
					gs.Dispose();
				}
			}
		}

		/// <summary>
		/// Metodo che dipinge la figura personalizzata
		/// </summary>
		/// <param name="c">Il controllo all'interno del quale dipingere</param>
		/// <param name="font">Il font del testo</param>
		/// <param name="text">Il testo da dipingere</param>
		/// <param name="alignment">L'allineamento della stringa di formato</param>
		/// <param name="padding">Il padding</param>
		/// <param name="e">Le informazioni relative all'evento Paint</param>
		public static void FillGroup(Control c, Font font, string text, StringAlignment alignment, Padding padding, PaintEventArgs e)
		{
			SkinElement element = NavPaneSkins.GetSkin(UserLookAndFeel.Default)[NavPaneSkins.SkinCaption];
			// A null font falls back to the control's own font.
			Font f = (font == null) ? c.Font : font;
			string s = text;
			int x = 0;
			int y = 0;
			Size size = c.ClientSize;
			DevExpressUti.FillGroup(element, f, s, new Rectangle(x, y, size.Width, size.Height), alignment, padding, e);
		}
	}
}
