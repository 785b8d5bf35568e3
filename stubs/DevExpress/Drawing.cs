// Stand-in for DevExpress.Utils.Drawing (DevExpress WinForms suite): painter and info-args objects
// over System.Drawing.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.Utils.Drawing
{
    public enum ObjectState { Normal = 0, Hot = 1, Pressed = 2, Disabled = 4, Selected = 8 }

    /// <summary>Holds the Graphics that painting goes to.</summary>
    public class GraphicsCache : IDisposable
    {
        public GraphicsCache(Graphics g) { Graphics = g; }
        public Graphics Graphics { get; private set; }
        /// <summary>
        /// Does nothing in this stub, while the real GraphicsCache frees the pens, brushes and
        /// other objects it caches.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>A Graphics to measure with, taken from a 1x1 bitmap when none is given.</summary>
    public class GraphicsInfo
    {
        Bitmap bitmap;
        public Graphics Graphics { get; private set; }
        public GraphicsCache Cache { get; private set; }
        public void AddGraphics(Graphics g)
        {
            if (g == null)
            {
                bitmap = new Bitmap(1, 1);
                g = Graphics.FromImage(bitmap);
            }
            Graphics = g;
            Cache = new GraphicsCache(g);
        }
        public void ReleaseGraphics()
        {
            if (bitmap != null)
            {
                Graphics.Dispose();
                bitmap.Dispose();
                bitmap = null;
            }
            Graphics = null;
            Cache = null;
        }
    }

    public class ObjectInfoArgs
    {
        public ObjectInfoArgs() { }
        public ObjectInfoArgs(GraphicsCache cache) { Cache = cache; }
        public GraphicsCache Cache { get; set; }
        public Rectangle Bounds { get; set; }
        public ObjectState State { get; set; }
    }

    public class ObjectPainter
    {
        /// <summary>The object fills the client rectangle: no border is added around it.</summary>
        public virtual Rectangle CalcBoundsByClientRectangle(ObjectInfoArgs e, Rectangle client) { return client; }
        public virtual Size CalcObjectMinBounds(ObjectInfoArgs e) { return Size.Empty; }
        public virtual void DrawObject(ObjectInfoArgs e) { }

        public static Rectangle CalcBoundsByClientRectangle(Graphics g, ObjectPainter painter, ObjectInfoArgs e, Rectangle client)
        {
            e.Bounds = painter.CalcBoundsByClientRectangle(e, client);
            return e.Bounds;
        }
        public static void DrawObject(GraphicsCache cache, ObjectPainter painter, ObjectInfoArgs e)
        {
            GraphicsCache old = e.Cache;
            e.Cache = cache;
            try { painter.DrawObject(e); }
            finally { e.Cache = old; }
        }
    }

    public class HeaderObjectInfoArgs : ObjectInfoArgs
    {
        public HeaderObjectInfoArgs() { Appearance = new AppearanceObject(); InnerElements = new DrawElementInfoCollection(); }
        public AppearanceObject Appearance { get; private set; }
        public Rectangle CaptionRect { get; set; }
        public string Caption { get; set; }
        public DrawElementInfoCollection InnerElements { get; private set; }
        public void SetAppearance(AppearanceObject appearance)
        {
            Appearance.Font = appearance.Font;
            Appearance.TextOptions.HAlignment = appearance.TextOptions.HAlignment;
            Appearance.TextOptions.VAlignment = appearance.TextOptions.VAlignment;
            Appearance.TextOptions.WordWrap = appearance.TextOptions.WordWrap;
        }
    }

    /// <summary>An element drawn beside a header caption (a glyph, a filter button).</summary>
    public class DrawElementInfo
    {
        public DrawElementInfo(ObjectPainter painter, ObjectInfoArgs info, StringAlignment alignment) { ElementPainter = painter; ElementInfo = info; Alignment = alignment; }
        public ObjectPainter ElementPainter { get; private set; }
        public ObjectInfoArgs ElementInfo { get; private set; }
        public StringAlignment Alignment { get; private set; }
    }

    public class DrawElementInfoCollection : List<DrawElementInfo>
    {
        public void Add(ObjectPainter painter, ObjectInfoArgs info) { Add(new DrawElementInfo(painter, info, StringAlignment.Far)); }
        /// <summary>Elements sit side by side: widths add up, the height is the tallest.</summary>
        public Size CalcMinSize(Graphics g, ref bool canDrawMore)
        {
            Size s = Size.Empty;
            foreach (DrawElementInfo e in this)
            {
                Size m = e.ElementPainter.CalcObjectMinBounds(e.ElementInfo);
                s.Width += m.Width;
                s.Height = Math.Max(s.Height, m.Height);
            }
            return s;
        }
    }

    /// <summary>One image of an image list (a sort or group glyph).</summary>
    public class GlyphElementInfoArgs : ObjectInfoArgs
    {
        public GlyphElementInfoArgs(object images, int imageIndex, Image image) { Images = images; ImageIndex = imageIndex; Image = image; }
        public object Images { get; private set; }
        public int ImageIndex { get; private set; }
        public Image Image { get; private set; }
    }

    public class GlyphElementPainter : ObjectPainter
    {
        public override Size CalcObjectMinBounds(ObjectInfoArgs e)
        {
            GlyphElementInfoArgs g = e as GlyphElementInfoArgs;
            if (g?.Image != null) return g.Image.Size;
            System.Windows.Forms.ImageList list = g?.Images as System.Windows.Forms.ImageList;
            return list != null && g.ImageIndex >= 0 && g.ImageIndex < list.Images.Count ? list.ImageSize : Size.Empty;
        }
        public override void DrawObject(ObjectInfoArgs e)
        {
            GlyphElementInfoArgs g = e as GlyphElementInfoArgs;
            // Only an Image given directly is drawn here. A glyph from an image list is measured
            // but never drawn, while DevExpress draws it from Images and ImageIndex.
            if (g?.Image != null) e.Cache.Graphics.DrawImage(g.Image, e.Bounds.Location);
        }
    }
}
