using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.XtraEditors;

namespace TeltaZo
{
	/// <summary>
	/// Pannello in stile gruppo ribbon con la didascalia in basso.
	/// </summary>
	[DesignerAttribute(typeof(RibbonGroup.Designer))]
	public class RibbonGroup : PanelControl
	{
		Padding padding;
		string text;

		// precalcolati che riguardano padding
		static int yAdd;
		/// <summary>
		/// Caption text is centred unless set otherwise.
		/// </summary>
		private StringAlignment textAlignment = StringAlignment.Center;

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonGroup"/> class.
		/// </summary>
		public RibbonGroup()
		{
			padding = new Padding(0);
			// The default height is 21, only one pixel more than the 20-pixel caption strip.
			Size = new Size(200, 21);
			ResetParams();
		}

		/// <summary>
		/// Gets or sets the padding.
		/// </summary>
		/// <value>The padding.</value>
		public Padding Padding
		{
			get
			{
				return padding;
			}

			set
			{
				// ResetParams recomputes the base padding from the new Padding.
				padding = value;
				ResetParams();
			}
		}

		/// <summary>
		/// Recalcola i parametri aggiuntivi.
		/// </summary>
		private void ResetParams()
		{
			// The bottom inner padding reserves 20 pixels for the caption, so child controls stay
			// above it; e.g. a Padding bottom of 5 gives a base bottom padding of 25.
			base.Padding = new Padding(padding.Left, padding.Top, padding.Right, 20 + padding.Bottom);
		}
		
		/// <summary>
		/// The text associated with this control.
		/// </summary>
		/// <value></value>
		/// <returns>The text associated with this control.
		/// </returns>
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Text
		{
			get
			{
				return text;
			}

			set
			{
				text = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Get/set the alignment used to justify text in the control.
		/// </summary>
		[DefaultValue(StringAlignment.Center), Browsable(true)]
		public StringAlignment alignment
		{
			get
			{
				return this.textAlignment;
			}

			set
			{
				this.textAlignment = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gestisce l'evento Paint
		/// </summary>
		/// <param name="e">Informazioni su PaintEventArgs</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			RibbonGroup group = this;
			Font font = Font;
			string s = Text;
			Size size = ClientSize;
			// The group is drawn with the full client height, so the panel background fills the
			// whole control.
			DrawGroup(group, font, s, size.Height, alignment, Padding, e);
			RibbonGroup secondGroup = this;
			Font secondFont = Font;
			string l = Text;
			size = ClientSize;
			DrawGroup(secondGroup, secondFont, l, size.Height, alignment, Padding, e);
		}

		/// <summary>
		/// Dipinge lo sfondo del gruppo e la didascalia.
		/// </summary>
		/// <param name="control">Il controllo all'interno del quale dipingere.</param>
		/// <param name="font">Il font del testo.</param>
		/// <param name="text">Il testo da dipingere.</param>
		/// <param name="height">L'altezza dell'area del pannello.</param>
		/// <param name="alignment">L'allineamento della stringa di formato.</param>
		/// <param name="padding">Il padding.</param>
		/// <param name="e">Le informazioni relative all'evento Paint.</param>
		private static void DrawGroup(Control control, Font font, string text, int height, StringAlignment alignment, Padding padding, PaintEventArgs e)
		{
			Skin skin = RibbonSkins.GetSkin(UserLookAndFeel.Default);
			SkinElement panel = skin[RibbonSkins.SkinTabPanel];
			int x = 0;
			Size size = control.ClientSize;
			// y is the gap above a panel of the given height; with height equal to the client
			// height it is 0.
			int y = size.Height - height;
			size = control.ClientSize;
			// The panel background is drawn with no font or text; only the caption call carries
			// text.
			DevExpressUti.FillGroup(panel, null, null, new Rectangle(x, y, size.Width, height), alignment, padding, e);
			SkinElement caption = skin[RibbonSkins.SkinTabPanelGroupCaption];
			Font captionFont = font;
			string captionText = text;
			int captionX = 0;
			size = control.ClientSize;
			// The caption is a fixed 20-pixel strip at the bottom edge, matching the space
			// reserved in ResetParams.
			int captionY = size.Height - 20;
			size = control.ClientSize;
			DevExpressUti.FillGroup(caption, captionFont, captionText, new Rectangle(captionX, captionY, size.Width, 20), alignment, padding, e);
		}

		/// <summary>
		/// Designer del RibbonGroup, che può contenere controlli figli.
		/// </summary>
		public class Designer : ParentControlDesigner
		{
			/// <summary>
			/// Initializes the designer with the specified component. (Inherited from System.Windows.Forms.Design.ControlDesigner.)
			/// </summary>
			/// <param name="component">The IComponent to associate the control designer with. </param>
			public override void Initialize(IComponent component)
			{
				base.Initialize(component);
			}
		}
	}
}
