/*
 * Renders a formula written in a backslash-command markup into a Bitmap with GDI+. Reading bmp
 * creates the pens and brush, parses the expression through Parse, ReadCommand, ReadArgument and
 * ApplyCommand into a tree of Piece objects, and asks the root for its Picture. Each composite
 * piece builds its picture from its children's cached pictures and records a baseline used for
 * vertical alignment. The pens and brush exist only while that getter runs, so piece pictures can
 * be drawn only from inside it. The Formula owns its two fonts, and each piece owns its cached
 * bitmap and its children.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Collections.Generic;
using BelleLio;

namespace TeltaZo
{
	/// <summary>
	///  Classe per la rappresentazione di formule
	/// </summary>
	public class Formula:IDisposable
	{
		#region Costruttori
		/// <summary>
		/// Builds a bold base font and a bold symbol font whose family comes from a looked-up
		/// string, at 1.2 times the base size (size 20 gives a symbol size of 24). Sets a
		/// transparent background and black text.
		/// </summary>
		public Formula(string expression, string fontName, float fontSize)
		{
			formula=expression;
			baseFont = new Font(fontName, fontSize, FontStyle.Bold);
			symbolFont = new Font(BaseLibNet2020.EmulatorFactory.GetString(10954), baseFont.Size * 1.2f, FontStyle.Bold);
			bkColor = Color.Transparent;
			textColor=Color.Black;
		}

		/// <summary>
		/// Clones the given font, so the caller keeps its own instance. The colours keep the field
		/// defaults of white background and black text. The symbol font is created with regular
		/// style here, but CreateFont uses only its name and size, so drawn symbols are bold either
		/// way.
		/// </summary>
		public Formula(string expression, Font font)
		{
			formula = expression;
			baseFont = font.Clone() as Font;
			symbolFont = new Font(BaseLibNet2020.EmulatorFactory.GetString(10954), font.Size * 1.2f);
		}
		#endregion
		#region Metodi Statici
		/// <summary>
		/// Scale applied to pieces flagged isSmall: a base size of 20 gives 14.
		/// </summary>
		private const float SubScale = 0.7f;
		/// <summary>
		/// One shared default StringFormat is used both to measure and to draw, so measured extents
		/// match what DrawString paints.
		/// </summary>
		private static StringFormat stringFormat = new StringFormat();
		#endregion

		#region Proprietà
		private string formula;
		/// <summary>
		/// fractionPen, textBrush and bracketPen are non-null only while the bmp getter runs; piece
		/// pictures dereference them through owner.
		/// </summary>
		internal Pen fractionPen;
		internal Brush textBrush;
		private Font baseFont;
		private Font symbolFont;
		internal Pen bracketPen;
		/// <summary>
		/// Colore di sfondo dei singoli pezzi
		/// </summary>
		internal Color backColor = Color.White;
		/// <summary>
		/// Backing field for textColor; the pens created in bmp take this same colour.
		/// </summary>
		internal Color foreColor = Color.Black;
		/// <summary>
		/// The setter builds a regular-style font at the current size and leaves the symbol font
		/// untouched; style does not matter for drawing because CreateFont always asks for bold.
		/// </summary>
		public string fontName
		{
			get
			{
				return baseFont.Name;
			}
			set
			{
				baseFont = new Font(value, baseFont.Size);
			}
		}
		public float fontSize
		{
			get
			{
				return baseFont.Size;
			}
			// Both fonts are rebuilt before their old instances are disposed. The symbol font
			// keeps its family and style at 1.2 times the new size, so setting 10 gives a symbol
			// size of 12.
			set
			{
				Font oldFont = baseFont;
				baseFont = new Font(oldFont.Name, value);
				oldFont.Dispose();
				Font oldSymbol = symbolFont;
				symbolFont = new Font(oldSymbol.Name, value * 1.2f, oldSymbol.Style);
				oldSymbol.Dispose();
			}
		}
		/// <summary>
		///  Colore dello sfondo
		/// </summary>
		public Color bkColor
		{
			get
			{
				return backColor;
			}
			set
			{
				backColor = value;
			}
		}
		/// <summary>
		///  Colore del testo
		/// </summary>
		public Color textColor
		{
			get
			{
				return this.foreColor;
			}
			set
			{
				this.foreColor = value;
			}
		}
		/// <summary>
		/// Returns a new bold font that the caller must dispose, taken from the symbol or base font
		/// and scaled by SubScale when small. Because isSmall is a flag and not a depth, nested
		/// exponents are no smaller than a single one.
		/// </summary>
		private Font CreateFont(bool symbol, bool small)
		{
			Font f = symbol ? symbolFont : baseFont;
			return new Font(f.Name,
			                f.Size * (small ? SubScale : 1f),
			                FontStyle.Bold);
		}

		/// <summary>
		/// A 1x1 measuring surface, created lazily and shared by every Formula instance, since
		/// MeasureString needs a Graphics but no real drawing target.
		/// </summary>
		private static Bitmap measureBitmap;
		private static Graphics measureGraphics;
		/// <summary>
		/// Each read parses the expression again and rebuilds the whole piece tree, so changes to
		/// colours or fonts take effect on the next read.
		/// </summary>
		public Bitmap bmp
		{
			get
			{
				Bitmap pic = null;

				// Assigning the pens and brush inside the MultiUsing arguments stores them in the
				// fields that pieces read through owner, and the using block releases them once
				// the picture exists. Pen width is a fifth of the font size, so 20 gives 4.
				using (new MultiUsing(
					(fractionPen = new Pen(foreColor, baseFont.Size / 5)),
					(bracketPen = new Pen(foreColor, baseFont.Size / 5)),
					(textBrush = new SolidBrush(textColor))))
				{
					// Parsing and drawing both happen inside the block, while the pens and brush
					// are alive. The root picture goes through ImageUti.Duplicate before the using
					// disposes the root together with every cached bitmap in the tree.
					using (Piece root = Parse(formula, false))
						pic = ImageUti.Duplicate(root.Picture);
				}

				// Clearing the fields after the using block leaves Dispose, which disposes any
				// non-null one, with nothing left to release a second time.
				fractionPen = null;
				bracketPen = null;
				textBrush = null;
				return pic;
			}
		}

		/// <summary>
		/// Creates the shared measuring bitmap and Graphics on first use and then reuses them for
		/// all later calls.
		/// </summary>
		public static SizeF MeasureDisplayString(string text, Font font)
		{
			if (measureBitmap == null)
			{
				measureBitmap = new Bitmap(1, 1);
				measureGraphics = Graphics.FromImage(measureBitmap);
			}
			return measureGraphics.MeasureString(text, font, 0, stringFormat);
		}
		/// <summary>
		/// SizeF.ToSize truncates to whole pixels, so a measured width of 12.8 becomes 12.
		/// </summary>
		public static Size MeasureDisplayStringWidth(string text, Font font)
		{
			return MeasureDisplayString(text, font).ToSize();
		}

		#endregion

		#region Classi annidate
		#region Abstract Piece
		/// <summary>
		/// Node of the layout tree. Picture builds and caches the node's bitmap and, as a side
		/// effect, sets baseline, the row inside that bitmap where neighbours are aligned. baseline
		/// is valid only after Picture has been read.
		/// </summary>
		private abstract class Piece:IDisposable
		{
			public Formula owner;
			/// <summary>
			/// Built on the first read of Picture and kept until Dispose, so later layout changes
			/// such as isSmall are not redrawn.
			/// </summary>
			public Bitmap cache;
			public int baseline;
			/// <summary>
			/// Set by the parser when the piece is created; it selects the SubScale font for text
			/// and symbol pieces.
			/// </summary>
			public bool isSmall;

			public abstract Bitmap Picture { get;}
			public abstract override string ToString();

			public Piece(Formula owner)
			{
				this.owner = owner;
			}

			/// <summary>
			/// Releases only the cached bitmap; composite pieces override this to release their
			/// children too.
			/// </summary>
			public virtual void Dispose()
			{
				if (cache != null)
				{
					cache.Dispose();
					cache = null;
				}
			}
		}
		#endregion
		#region Lista di Formule
		/// <summary>
		/// Horizontal run of pieces that are laid out left to right and share a common baseline.
		/// </summary>
		private class PieceList : Piece
		{
			public List<Piece> Pieces = new List<Piece>();
			public PieceList(Formula owner)
				: base(owner)
			{ }

			public override void Dispose()
			{
				base.Dispose();
				using (var fragment=Pieces.GetEnumerator())
				{
					while (fragment.MoveNext())
						fragment.Current.Dispose();
				}
				Pieces.Clear();
			}

			/// <summary>
			/// The height is the tallest part above the baseline plus the tallest part below it.
			/// For pieces of height 30 with baseline 15 and height 40 with baseline 30, that gives
			/// 30 + max(15, 10) = 45 with baseline 30.
			/// </summary>
			public override Bitmap Picture
			{
				get
				{
					if (cache == null)
					{
						var aboveHeight = 0;
						var belowHeight = 0;
						var width = 0;

						foreach (var piece in Pieces)
						{
							// Picture is read before baseline because each piece's baseline is set
							// only when its picture is built.
							var pieceHeight = piece.Picture.Height;
							aboveHeight = Math.Max(aboveHeight, piece.baseline);
							belowHeight = Math.Max(belowHeight, pieceHeight - piece.baseline);
							width += piece.Picture.Width;
						}
						// An empty list, or one whose parts are all zero-sized, yields a 1x1
						// background bitmap, and baseline stays 0.
						if (width == 0 || ((aboveHeight + belowHeight) == 0))
						{
							cache = new Bitmap(1, 1);
							using (var g = Graphics.FromImage(cache))
								g.Clear(owner.bkColor);
						}
						else
						{
							cache = new Bitmap(width, aboveHeight + belowHeight);
							baseline = aboveHeight;
							using (var g = Graphics.FromImage(cache))
							{
								g.Clear(owner.bkColor);
								var x = 0;
								foreach (var piece in Pieces)
								{
									// Each piece's top is placed at the list baseline minus its
									// own baseline. In the example above, the first piece is drawn
									// at y = 15 and the second at y = 0.
									g.DrawImage(piece.Picture, x, baseline - piece.baseline);
									x += piece.Picture.Width;
								}
							}
						}
					}
					return cache;
				}
			}

			/// <summary>
			/// Concatenates the children's string forms in order, with no separators.
			/// </summary>
			public override string ToString()
			{
				var output = string.Empty;
				foreach (var v in Pieces)
				{
					output += v.ToString();
				}
				return output;
			}
		}
		#endregion Lista delle Formule

		#region Rappresentazione di un testo
		/// <summary>
		/// Run of ordinary characters drawn with the base font, or the small font when isSmall is
		/// set.
		/// </summary>
		private class TextPiece : Piece
		{
			public string Text;
			public TextPiece(Formula owner, string text)
				: base(owner)
			{
				this.Text = text;
			}
			public override Bitmap Picture
			{
				get
				{
					if (cache == null)
					{
						using (var font = owner.CreateFont(false, isSmall))
						{
							var sizePart = Formula.MeasureDisplayString(this.Text, font);
							// The measured width is narrowed by 5% and a negative offset of a
							// tenth of the font size shifts the text left. For size 20 and a
							// measured 100x30 box, the bitmap is (int)(95 + 1 - 4) = 92 wide and
							// 30 high, drawn from x = -2.
							sizePart.Width *= 0.95f;
							var rectForSquare = -font.Size*0.1f;
							var aboveHeight = 0;
							cache = new Bitmap((int)(sizePart.Width + 1 + 2 * rectForSquare), (int)sizePart.Height);
							// Because aboveHeight is 0, the baseline is half the measured height,
							// 15 in the example.
							baseline = (int)(sizePart.Height/2.0f) - aboveHeight;
							using (var g = Graphics.FromImage(cache))
							{
								g.Clear(owner.bkColor);
								// Anti-aliased grid-fit is used unless the text colour is
								// Transparent, in which case ClearType grid-fit is used.
								g.TextRenderingHint=owner.textColor!=Color.Transparent
                                    ?TextRenderingHint.AntiAliasGridFit :TextRenderingHint.ClearTypeGridFit;
                                g.DrawString(this.Text, font, owner.textBrush, rectForSquare, 0, stringFormat);
							}
						}
					}
					return cache;
				}
			}
			public override string ToString()
			{
				return this.Text;
			}
		}
		#endregion
		#region Rappresentazione di un simbolo
		/// <summary>
		/// Single symbol drawn with the symbol font; ApplyCommand creates it for commands that take
		/// no argument.
		/// </summary>
		private class SymbolPiece : Piece
		{
			public string Text;
			public SymbolPiece(Formula owner, string text)
				: base(owner)
			{
				this.Text = text;
			}
			public override Bitmap Picture
			{
				get
				{
					if (cache == null)
					{
						using (var font = owner.CreateFont(true, isSmall))
						{
							var sizePart = Formula.MeasureDisplayString(this.Text, font);
							var rectForSquare = -font.Size * 0.1f;
							// The glyph is drawn a tenth of its height higher: a measured height
							// of 36 gives yShift 3, drawn at y = -3, and the baseline at 18.
							int yShift = (int)(sizePart.Height / 10.0f);
							cache = new Bitmap((int)(sizePart.Width + 1 + 2 * rectForSquare), (int)sizePart.Height);
							baseline = (int)(sizePart.Height / 2.0f);
							using (var g = Graphics.FromImage(cache))
							{
								g.Clear(owner.bkColor);
								g.TextRenderingHint = owner.textColor != Color.Transparent ? TextRenderingHint.AntiAliasGridFit : TextRenderingHint.ClearTypeGridFit;
								g.DrawString(this.Text, font, owner.textBrush, rectForSquare, -yShift, stringFormat);
							}
						}
					}
					return cache;
				}
			}
			public override string ToString()
			{
				return BaseLibNet2020.EmulatorFactory.GetString(10049) + this.Text;
			}
		}
		#endregion
		#region Rappresentazione di una frazione
		/// <summary>
		/// Stacks one piece over another, each centred horizontally, with a rule drawn between
		/// them.
		/// </summary>
		private class FractionPiece : Piece
		{
			private Piece above;
			private Piece below;
			public override void Dispose()
			{
				base.Dispose();
				above.Dispose();
				below.Dispose();
			}
			public FractionPiece(Formula owner, Piece above, Piece below)
				: base(owner)
			{
				this.above = above;
				this.below = below;
			}
			public override Bitmap Picture
			{
				get
				{
					if (cache == null)
					{
						// With a top of height 30 and a bottom of height 20, the bitmap is 55 high
						// and the rule sits at y = 32. The bottom starts at 55 - 20 = 35, which
						// leaves a 5-pixel band for the rule.
						int width = Math.Max(above.Picture.Width, below.Picture.Width);
						int height = above.Picture.Height + below.Picture.Height+5;
						cache = new Bitmap(width, height);

						baseline = above.Picture.Height + 2;
						
						using (var g = Graphics.FromImage(cache))
						{
							g.Clear(owner.bkColor);
							g.DrawImage(above.Picture, (width-above.Picture.Width)/2, 0);
							g.DrawImage(below.Picture, (width - below.Picture.Width)/2, height-below.Picture.Height);
							g.DrawLine(owner.fractionPen,0,baseline,width,baseline);
						}
						
					}
					return cache;
				}
			}
			public override string ToString()
			{
				return BaseLibNet2020.EmulatorFactory.GetString(26301) + this.above + BaseLibNet2020.EmulatorFactory.GetString(13551) + this.below + BaseLibNet2020.EmulatorFactory.GetString(9340);
			}
		}
		#endregion
		#region Rappresentazione di un esponente
		/// <summary>
		/// Places the second piece to the right of the first and against the top; the first piece
		/// sits at the bottom.
		/// </summary>
		private class SuperscriptPiece : Piece
		{
			private Piece above;
			private Piece below;
			public override void Dispose()
			{
				base.Dispose();
				above.Dispose();
				below.Dispose();
			}
			public SuperscriptPiece(Formula owner, Piece above, Piece below)
				: base(owner)
			{
				this.above = above;
				this.below = below;
			}
			public override Bitmap Picture
			{
				get
				{
					if (cache == null)
					{
						int width = above.Picture.Width + below.Picture.Width;
						// Math.Max(h/2, h) is h for any non-negative height, so the height is
						// max(firstHeight, 1.5 times the exponent height in integer halves). For
						// 30 and 20, that is max(30, 10 + 20) = 30.
						int height = Math.Max(above.Picture.Height, below.Picture.Height/2+Math.Max(below.Picture.Height/2, below.Picture.Height));
						cache = new Bitmap(width, height);
						// The baseline is the first piece's baseline moved down by how far that
						// piece sits from the top: 30 - 30 + 15 = 15 in the example.
						baseline=height-above.Picture.Height+above.baseline;
						using (var g = Graphics.FromImage(cache))
						{
							g.Clear(owner.bkColor);
							// Reading Picture here returns the bitmap just assigned to cache,
							// because cache is already non-null, so the getter does not run again.
							g.DrawImage(above.Picture, 0, Picture.Height-above.Picture.Height);
							g.DrawImage(below.Picture, above.Picture.Width, 0);
						}
					}
					return cache;
				}
			}
			public override string ToString()
			{
				return BaseLibNet2020.EmulatorFactory.GetString(26301) + above + BaseLibNet2020.EmulatorFactory.GetString(17401) + below + BaseLibNet2020.EmulatorFactory.GetString(9340);
			}
		}
		#endregion
		#region Rappresentazione di un pedice
		/// <summary>
		/// Like SuperscriptPiece, but the first piece sits at the top and the second is pushed to
		/// the bottom-right corner. The baseline is the first piece's own.
		/// </summary>
		private class SubscriptPiece : Piece
		{
			private Piece above;
			private Piece below;
			public override void Dispose()
			{
				base.Dispose();
				above.Dispose();
				below.Dispose();
			}
			public SubscriptPiece(Formula owner, Piece above, Piece below)
				: base(owner)
			{
				this.above = above;
				this.below = below;
			}
			public override Bitmap Picture
			{
				get
				{
					if (cache == null)
					{
						int width = above.Picture.Width + below.Picture.Width;
						int height = Math.Max(above.Picture.Height, below.Picture.Height/2+Math.Max(below.Picture.Height/2, below.Picture.Height));
						cache = new Bitmap(width, height);
						baseline = above.baseline;
						using (var g = Graphics.FromImage(cache))
						{
							g.Clear(owner.bkColor);
							g.DrawImage(above.Picture, 0, 0);
							g.DrawImage(below.Picture, above.Picture.Width, height-below.Picture.Height);
						}
					}
					return cache;
				}
			}
			public override string ToString()
			{
				return BaseLibNet2020.EmulatorFactory.GetString(26304) + above + BaseLibNet2020.EmulatorFactory.GetString(12237) + below + BaseLibNet2020.EmulatorFactory.GetString(9340);
			}
		}
		#endregion
		#region Rappresentazione di pedice ed esponente
		/// <summary>
		/// Puts one piece to the right of the first against the top and another at the
		/// bottom-right, with the first piece shifted down so both attachments fit.
		/// </summary>
		private class SubSuperscriptPiece : Piece
		{
			private Piece above;
			private Piece below;
			private Piece next;
			public override void Dispose()
			{
				base.Dispose();
				above.Dispose();
				below.Dispose();
				next.Dispose();
			}
			public SubSuperscriptPiece(Formula owner, Piece above, Piece below, Piece next)
				: base(owner)
			{
				this.above = above;
				this.below = below;
				this.next = next;
			}
			public override Bitmap Picture
			{
				get
				{
					if (cache == null)
					{
						// For a first piece of height 30 and baseline 15 and two attachments of
						// height 20: center = max(15, 20) = 20, bottomSize = 20, height = 40,
						// yShift = 5, baseline = 20.
						int width = above.Picture.Width + Math.Max(below.Picture.Width, next.Picture.Width);
						int center = Math.Max(above.Picture.Height/2, below.Picture.Height);
						int bottomSize = Math.Max(above.Picture.Height/2, next.Picture.Height);
						int yShift = center - above.Picture.Height/2;
						int height = center + bottomSize;
						cache = new Bitmap(width, height);
						baseline = above.baseline + yShift;
						using (var g = Graphics.FromImage(cache))
						{
							g.Clear(owner.bkColor);
							g.DrawImage(above.Picture, 0, yShift);
							g.DrawImage(below.Picture, above.Picture.Width, 0);
							g.DrawImage(next.Picture, above.Picture.Width, height-next.Picture.Height);
						}
					}
					return cache;
				}
			}
			public override string ToString()
			{
				return BaseLibNet2020.EmulatorFactory.GetString(26319) + above + BaseLibNet2020.EmulatorFactory.GetString(12237) + below + BaseLibNet2020.EmulatorFactory.GetString(12237) + next + BaseLibNet2020.EmulatorFactory.GetString(9340);
			}
		}
		#endregion
		#region Rappresentazione di un operatore con limiti
		/// <summary>
		/// Stacks the first argument, a fixed text piece and the second argument vertically, each
		/// centred; the middle piece sets the baseline.
		/// </summary>
		private class OperatorPiece : Piece
		{
			private Piece symbol;
			private Piece above;
			private Piece below;
			public override void Dispose()
			{
				base.Dispose();
				symbol.Dispose();
				above.Dispose();
				below.Dispose();
			}
			public OperatorPiece(Formula owner, Piece above, Piece below)
				: base(owner)
			{
				// The middle glyph comes from a looked-up string and is always drawn at full size,
				// because this TextPiece's isSmall is never set.
				this.symbol = new TextPiece(owner, BaseLibNet2020.EmulatorFactory.GetString(26353));
				this.above = above;
				this.below = below;
			}
			public override Bitmap Picture
			{
				get
				{
					if (cache == null)
					{
						int midWidth = symbol.Picture.Width;
						int midHeight = symbol.Picture.Height;
						int aboveWidth = above.Picture.Width;
						int aboveHeight = above.Picture.Height;
						int belWidth = below.Picture.Width;
						int belHeight = below.Picture.Height;
						// The width is the widest of the three parts, and the height is their sum,
						// with no gaps between them.
						int width = MathUti.Max(midWidth, aboveWidth, belWidth);
						int height = midHeight + aboveHeight + belHeight;
						cache = new Bitmap(width, height);
						// symbol.baseline is read after symbol.Picture, so it has already been
						// computed.
						baseline = aboveHeight+symbol.baseline;
						using (var g = Graphics.FromImage(cache))
						{
							g.Clear(owner.bkColor);
							g.DrawImage(above.Picture, (width-aboveWidth)/2, 0);
							g.DrawImage(below.Picture, (width-belWidth)/2, aboveHeight + midHeight);
							g.DrawImage(symbol.Picture, (width - midWidth) / 2, aboveHeight);
						}
					}
					return cache;
				}
			}
			public override string ToString()
			{
				return BaseLibNet2020.EmulatorFactory.GetString(26342) + above + BaseLibNet2020.EmulatorFactory.GetString(12237) + below + BaseLibNet2020.EmulatorFactory.GetString(9340);
			}
		}
		#endregion
		#region Rappresentazione di parentesi tonde
		/// <summary>
		/// Wraps the inner piece in two elliptic arcs whose size follows the inner height; the
		/// baseline is unchanged.
		/// </summary>
		private class ParenthesisPiece : Piece
		{
			private Piece folded;

			public override void Dispose()
			{
				base.Dispose();
				folded.Dispose();
			}
			public ParenthesisPiece(Formula owner, Piece folded)
				: base(owner)
			{
				this.folded = folded;
			}
			public override Bitmap Picture
			{
				get
				{
					if (cache == null)
					{
						// The arc width is 15% of the inner height. For an inner 100x40 piece and
						// pen width 4, clipping = 6, the width is (int)(100 + 11.16 + 2 + 4) =
						// 117, and the inner piece is drawn at x = 7.
						int clipping = 15 * folded.Picture.Height / 100;
						int deltaCropLeft = 0; // Ritaglio dell'immagine
						int deltaCropBottom = 1;
						int deltaCropTop = 0;
						cache = new Bitmap((int)(folded.Picture.Width + 1.86 * clipping + 2 * deltaCropBottom - 2 * deltaCropLeft + owner.bracketPen.Width), folded.Picture.Height + 2 * deltaCropTop);
						baseline = folded.baseline;
						using (var g = Graphics.FromImage(cache))
						{
							g.Clear(owner.bkColor);
							g.DrawImage(folded.Picture, clipping - deltaCropLeft + deltaCropBottom, deltaCropTop, folded.Picture.Width, folded.Picture.Height);
							// The left arc sweeps 180 degrees from the bottom, tracing the left
							// half of an ellipse 2*clipping wide and as tall as the bitmap. The
							// right arc starts at the top and traces the right half.
							g.DrawArc(owner.bracketPen, deltaCropBottom, deltaCropTop, 2 * clipping,cache.Height, 90, 180);
							g.DrawArc(owner.bracketPen, clipping - deltaCropLeft + deltaCropBottom + folded.Picture.Width - deltaCropLeft -  clipping*1.2f, deltaCropTop, 2 * clipping, cache.Height, 270, 180);
						}
					}
					return cache;
				}
			}
			public override string ToString()
			{
				return BaseLibNet2020.EmulatorFactory.GetString(26301) + folded + BaseLibNet2020.EmulatorFactory.GetString(9340);
			}
		}
		#endregion
		#region Rappresentazione di parentesi graffe
		/// <summary>
		/// Wraps the inner piece in curly braces drawn as four Bezier curves, two per side, each
		/// covering half the bitmap height. Their depth follows the font size, not the content.
		/// </summary>
		private class BracePiece : Piece
		{
			private Piece folded;
			public override void Dispose()
			{
				base.Dispose();
				folded.Dispose();
			}
			public BracePiece(Formula owner, Piece folded)
				: base(owner)
			{
				this.folded = folded;
			}

			public override Bitmap Picture
			{
				get
				{
					if (cache == null)
					{
						// For font size 20, clippingX is 10 and clippingY is 5. The bitmap is 30.6
						// pixels wider than the inner piece before truncation, and the inner piece
						// is drawn at x = 16.
						float clippingX = owner.fontSize * 0.5f;
						float clippingY = clippingX / 2;
						int deltaCropBottom = 1;
						int deltaCropTop = 0;
						cache = new Bitmap((int)(folded.Picture.Width + 1.86 * clippingX + 2 * deltaCropBottom + 2 * clippingY),
							folded.Picture.Height + 2 * deltaCropTop);
						baseline = folded.baseline;
						int W_b = cache.Width;
						int H_b = cache.Height;
						using (var g = Graphics.FromImage(cache))
						{
							g.Clear(owner.bkColor);
							g.DrawImage(folded.Picture, clippingX + clippingY + deltaCropBottom, deltaCropTop, folded.Picture.Width, folded.Picture.Height);
							// The two left curves join at mid-height, where the control points
							// pull the brace tip outward to x = 1. The right pair mirrors them
							// across the bitmap width.
							g.DrawBezier(owner.bracketPen, new PointF(1f + clippingX, (float)(0 * H_b / 2.0)), new PointF(1, (float)(0.30 * H_b / 2.0)), new PointF(1f + clippingX, (float)(0.60 * H_b / 2.0)), new PointF(1, (float)(1 * H_b / 2.0)));
							g.DrawBezier(owner.bracketPen, new PointF(1f, H_b / 2 + (float)(0 * H_b / 2.0)), new PointF(1 + clippingX, H_b / 2 + (float)(0.30 * H_b / 2.0)), new PointF(1, H_b / 2 + (float)(0.60 * H_b / 2.0)), new PointF(1f + clippingX, H_b / 2 + (float)(1 * H_b / 2.0)));
							g.DrawBezier(owner.bracketPen, new PointF(W_b - 1 - clippingX, (float)(0 * H_b / 2.0)), new PointF(W_b - 1, (float)(0.30 * H_b / 2.0)), new PointF(W_b - 1 - clippingX, (float)(0.60 * H_b / 2.0)), new PointF(W_b - 1, (float)(1 * H_b / 2.0)));
							g.DrawBezier(owner.bracketPen, new PointF(W_b - 1, H_b / 2 + (float)(0 * H_b / 2.0)), new PointF(W_b - 1 - clippingX, H_b / 2 + (float)(0.30 * H_b / 2.0)), new PointF(W_b - 1, H_b / 2 + (float)(0.60 * H_b / 2.0)), new PointF(W_b - 1 - clippingX, H_b / 2 + (float)(1 * H_b / 2.0)));
							
						}
					}
					return cache;
				}
			}
			public override string ToString()
			{
				return BaseLibNet2020.EmulatorFactory.GetString(26301) + folded + BaseLibNet2020.EmulatorFactory.GetString(9340);
			}
		}
		#endregion
		#region Rappresentazione di parentesi quadre
		/// <summary>
		/// Wraps the inner piece in square brackets drawn as lines, with a fixed 5-pixel margin on
		/// every side and 10-pixel arms.
		/// </summary>
		private class BracketPiece : Piece
		{
			private Piece folded;
			public override void Dispose()
			{
				base.Dispose();
				folded.Dispose();
			}
			public BracketPiece(Formula owner, Piece folded)
				: base(owner)
			{
				this.folded = folded;
			}
			public override Bitmap Picture
			{
				get
				{
					if (cache == null)
					{
						int clipping = 10;
						int deltaCropTop = 5;
						int deltaCropBottom = 5;
						cache = new Bitmap(folded.Picture.Width + 2 * deltaCropBottom, folded.Picture.Height + 2 * deltaCropTop);
						baseline = folded.baseline;
						using (var g = Graphics.FromImage(cache))
						{
							g.Clear(owner.bkColor);
							g.DrawImage(folded.Picture, deltaCropBottom, deltaCropTop, folded.Picture.Width, folded.Picture.Height);
							g.DrawLine(owner.bracketPen, 0, 0, clipping, 0);
							// Picture here is the cache assigned above. Lines run at Width-1 and
							// Height-1 so they stay inside the bitmap.
							g.DrawLine(owner.bracketPen, 0, 0, 0, Picture.Height - 1);
							g.DrawLine(owner.bracketPen, 0, Picture.Height - 1, clipping, Picture.Height - 1);
							g.DrawLine(owner.bracketPen, Picture.Width - 1, 0, Picture.Width - clipping, 0);
							g.DrawLine(owner.bracketPen, Picture.Width - 1, 0, Picture.Width - 1, Picture.Height - 1);
							g.DrawLine(owner.bracketPen, Picture.Width - 1, Picture.Height - 1, Picture.Width - clipping, Picture.Height - 1);
							
						}
					}
					return cache;
				}
			}
			public override string ToString()
			{
				return BaseLibNet2020.EmulatorFactory.GetString(26301) + folded + BaseLibNet2020.EmulatorFactory.GetString(9340);
			}
		}
		#endregion
		#region Rappresentazione di una radice
		/// <summary>
		/// Draws a radical sign to the left of the inner piece and a bar over it; the baseline
		/// stays the inner piece's.
		/// </summary>
		private class RootPiece : Piece
		{
			private Piece folded;
			public override void Dispose()
			{
				base.Dispose();
				folded.Dispose();
			}
			public RootPiece(Formula owner, Piece folded)
				: base(owner)
			{
				this.folded = folded;
			}
			public override Bitmap Picture
			{
				get
				{
					if (cache == null)
					{
						// For font size 20, clipping = 8, the bitmap is 16 pixels wider and 1
						// pixel taller than the inner piece, which is drawn at x = 9.6. The bar
						// runs from x = 8 to inner width + 8.
						float clipping = owner.fontSize*0.4f;
						float heightR = folded.Picture.Height*1.2f;
						int deltaCropTop = 0; // Ritaglio dell'immagine
						int deltaCropBottom = 0;
						float deltaCropLeft = clipping*0.2f;
						float widthRectR = folded.Picture.Width + clipping + 2 * deltaCropTop;
						cache = new Bitmap((int)(folded.Picture.Width + 2 * clipping + 2 * deltaCropTop), folded.Picture.Height + 2 * deltaCropBottom+1);
						baseline = folded.baseline;
						using (var g = Graphics.FromImage(cache))
						{
							g.Clear(owner.bkColor);
							g.DrawImage(folded.Picture, clipping+deltaCropLeft+deltaCropTop, deltaCropBottom, folded.Picture.Width, folded.Picture.Height);
							// Three strokes: a short one from 30% of heightR down to heightR, a
							// long one up to the top at x = clipping, then the horizontal bar.
							g.DrawLine(owner.bracketPen, 0, 0.30f * heightR, clipping / 2, heightR);
							g.DrawLine(owner.bracketPen, clipping / 2, heightR, clipping, 0);
							g.DrawLine(owner.bracketPen, clipping, 0, widthRectR, 0);
						}
					}
					return cache;
				}
			}
			public override string ToString()
			{
				return BaseLibNet2020.EmulatorFactory.GetString(26301) + folded + BaseLibNet2020.EmulatorFactory.GetString(9340);
			}
		}
		#endregion
		#endregion
		
		#region Disposing
		/// <summary>
		/// Releases the fonts and any pens or brush still set. After bmp has run, the pens and
		/// brush are null, so only the fonts remain.
		/// </summary>
		public void Dispose()
		{
			if (fractionPen != null) this.fractionPen.Dispose();
			if (textBrush != null) this.textBrush.Dispose();
			if (baseFont != null) baseFont.Dispose();
			if (symbolFont != null) symbolFont.Dispose();
			if (bracketPen != null) bracketPen.Dispose();
		}
		#endregion
		#region Parser
		/// <summary>
		/// Turns one markup string into a PieceList. Spaces are dropped, '*' and '-' become U+2219
		/// and U+2212, and adjacent characters of the same size merge into one TextPiece. A brace
		/// that follows no command or '^' is appended as ordinary text.
		/// </summary>
		private Formula.Piece Parse(string formula, bool small)
		{
			PieceList list = new PieceList(this);
			for (int i = 0; i < formula.Length; i++)
			{
				char c = formula[i];
				switch (c)
				{
					case ' ':
						break;
					case '\\':
						// ReadCommand leaves i at the first non-letter character, and ApplyCommand
						// then moves it past any arguments the command takes.
						string command = ReadCommand(formula, ref i);
						ApplyCommand(command, list, formula, ref i, small);
						// Both readers leave i on the next unread character, so stepping back one
						// lets the loop's i++ land on it instead of skipping it.
						i--;
						break;
					
					// The exponent is always read at small size. The piece before the caret is
					// removed from the list and wrapped, keeping the current size.
					case '^': // supervoce
						i++; // Salta il '^'
						Piece above = SirioUti.GetRight<Piece>(list.Pieces, 0); // Prende l'ultimo pezzo
						Piece exponent = ReadArgument(formula, ref i, true); // Prende l'esponente
						list.Pieces.RemoveAt(list.Pieces.Count - 1);
						list.Pieces.Add(new SuperscriptPiece(this, above, exponent) { isSmall = small }); // Aggiunge la regola
						i--;
						break;
					default:
						// Simboli speciali
						if (c == '*')
							c = '\u2219';
						else if (c == '-')
							c = '\u2212';
						// Merging only happens with a TextPiece of the same size, so "ab" becomes
						// one piece, while text after an exponent starts a new one.
						if ((list.Pieces.Count > 0) && 
							(SirioUti.GetRight<Piece>(list.Pieces, 0) is TextPiece) && 
							(SirioUti.GetRight<Piece>(list.Pieces, 0).isSmall == small))
							((TextPiece)SirioUti.GetRight<Piece>(list.Pieces, 0)).Text += c.ToString();
						else
							list.Pieces.Add(new TextPiece(this, c.ToString()) {isSmall = small});
						break;
				}
			}
			return list;
		}
		/// <summary>
		/// Same merging rule as Parse's default branch, used by commands that expand to plain text.
		/// </summary>
		private void AppendText(PieceList list, string c, bool small)
		{
			if (list.Pieces.Count > 0)
			{
				var last = SirioUti.GetRight<Piece>(list.Pieces, 0) as TextPiece;
				if (last != null && last.isSmall == small)
				{
					last.Text += c;
					return;
				}
			}
			list.Pieces.Add(new TextPiece(this, c) {isSmall = small});
		}
		/// <summary>
		/// Compares the command name with strings looked up by key. Commands that take arguments
		/// read them through ReadArgument, so position advances. Argument-free commands add a
		/// SymbolPiece or append text, and any unmatched name throws an Exception whose message
		/// ends with the command.
		/// </summary>
		private void ApplyCommand(string command, Formula.PieceList list, string formula, ref int position, bool small)
		{
			if (command == BaseLibNet2020.EmulatorFactory.GetString(10327))
			{
				// A fraction reads both parts at the current size, so neither is shrunk.
				var above = ReadArgument(formula, ref position, small);
				var below = ReadArgument(formula, ref position, small);
				list.Pieces.Add(new FractionPiece(this, above, below) { isSmall = small });
			}
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10354))
			{
				var above = ReadArgument(formula, ref position, small);
				// The second argument of the superscript and subscript forms is always small,
				// while the first keeps the current size.
				var below = ReadArgument(formula, ref position, true);
				list.Pieces.Add(new SuperscriptPiece(this, above, below) { isSmall = small });
			}
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10517))
			{
				var above = ReadArgument(formula, ref position, small);
				var below = ReadArgument(formula, ref position, true);
				list.Pieces.Add(new SubscriptPiece(this, above, below) { isSmall = small });
			}
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10769))
			{
				var above = ReadArgument(formula, ref position, small);
				var below = ReadArgument(formula, ref position, true);
				// Both attachments are read at small size, in the order they are placed: the upper
				// one first, then the lower one.
				var next = ReadArgument(formula, ref position, true);
				list.Pieces.Add(new SubSuperscriptPiece(this, above, below, next) { isSmall = small });
			}
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10669))
			{
				// Both limits keep the current size, unlike the exponent forms.
				var above = ReadArgument(formula, ref position, small);
				var below = ReadArgument(formula, ref position, small);
				list.Pieces.Add(new OperatorPiece(this, above, below) { isSmall = small });
			}
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10676))
			{
				// One-argument wrappers (root, parentheses, brackets, braces) keep the current
				// size; for the parentheses and brackets, two command names select the same
				// wrapper.
				var elements = ReadArgument(formula, ref position, small);
				list.Pieces.Add(new RootPiece(this, elements) { isSmall = small });
			}
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10506) || command == BaseLibNet2020.EmulatorFactory.GetString(10597))
			{
				var inner = ReadArgument(formula, ref position, small);
				list.Pieces.Add(new ParenthesisPiece(this, inner) { isSmall = small });
			}
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10554) || command == BaseLibNet2020.EmulatorFactory.GetString(10612))
			{
				var inner = ReadArgument(formula, ref position, small);
				list.Pieces.Add(new BracketPiece(this, inner) { isSmall = small });
			}
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10495))
			{
				var inner = ReadArgument(formula, ref position, small);
				list.Pieces.Add(new BracePiece(this, inner) { isSmall = small });
			}
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10363))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10788)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10374))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10791)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10528))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10794)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10541))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10797)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10385))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10800)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10396))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10803)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10567))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10806)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10582))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10809)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10627))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10812)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10634))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10815)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10407))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10818)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10418))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10821)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10429))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10824)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10451))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10827)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10641))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10830)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10655))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10833)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10683))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10836)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10688))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10839)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10336))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10842)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10345))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10845)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10662))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10848)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10648))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10851)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10462))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10854)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10473))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10857)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10693) || command == BaseLibNet2020.EmulatorFactory.GetString(10698))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10860)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10703) || command == BaseLibNet2020.EmulatorFactory.GetString(10708))
				list.Pieces.Add(new SymbolPiece(this, BaseLibNet2020.EmulatorFactory.GetString(10863)) { isSmall = small });
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10713))
				AppendText(list, BaseLibNet2020.EmulatorFactory.GetString(10866), small);
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10723))
				AppendText(list, BaseLibNet2020.EmulatorFactory.GetString(10869), small);
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10718))
				AppendText(list, BaseLibNet2020.EmulatorFactory.GetString(10872), small);
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10728))
				AppendText(list, BaseLibNet2020.EmulatorFactory.GetString(10875), small);
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10440))
				AppendText(list, BaseLibNet2020.EmulatorFactory.GetString(54), small);
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10484))
				AppendText(list, BaseLibNet2020.EmulatorFactory.GetString(1866), small);
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10733))
				AppendText(list, BaseLibNet2020.EmulatorFactory.GetString(10878), small);
			else if (command == BaseLibNet2020.EmulatorFactory.GetString(10750))
				AppendText(list, BaseLibNet2020.EmulatorFactory.GetString(10881), small);
			else
				throw new Exception(BaseLibNet2020.EmulatorFactory.GetString(10884) + command);
		}
		/// <summary>
		/// Reads one argument starting at i and leaves i just past it. A single non-brace character
		/// becomes a TextPiece directly, without going through Parse, so '*' or '-' given this way
		/// is not substituted.
		/// </summary>
		private Piece ReadArgument(string formula, ref int i, bool small)
		{

			char c = formula[i];
			// Only one leading space is skipped; a second space would itself become the argument.
			if (c == ' ') c = formula[++i];
			if (c != '{') // formula singola
			{
				i++;
				return new TextPiece(this, c.ToString()) { isSmall = small };
			}
			// The braced text is collected and parsed recursively. q counts nested open braces, so
			// only the matching close brace ends the argument.
			string command = string.Empty;
			int q = 0;
			i++; // Salta il '{'
			while (i < formula.Length)
			{
				char ch = formula[i];
				switch (ch)
				{
					case '{':
						q++;
						command += ch;
						break;
					case '}':
						// For "{a{b}c}d", q rises to 1 at the inner brace and falls back at its
						// close. The outer brace returns Parse("a{b}c") with i left on 'd'.
						if (q == 0)
						{
							i++; // salta il '}';
							return Parse(command, small);
						}
						else
						{
							q--;
							command += ch;
						}
						break;

					default:
						command += ch;
						break;
				}
				i++;
			}
			// Reaching the end of the string with the brace still open throws.
			throw new Exception(BaseLibNet2020.EmulatorFactory.GetString(10917));
		}
		/// <summary>
		/// Starts on the backslash and collects the following letters, as judged by Char.IsLetter.
		/// For "\abc{x}" it returns "abc" with i on '{'. A backslash followed by a non-letter gives
		/// an empty name.
		/// </summary>
		private string ReadCommand(string formula, ref int i)
		{
			string output = string.Empty;
			i++; // Salta il '\\'
			while (i < formula.Length)
			{
				char v = formula[i];
				if (!Char.IsLetter(v)) break;
				output += v;
				i++;
			}
			return output;
		}
		#endregion
	}
}
