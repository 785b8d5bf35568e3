// Stands in for the parts of Microsoft.Xna.Framework.Graphics (XNA Framework) that the parts name:
// no renderer is rebuilt, so these types only hold their values.

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>The device textures belong to; holds no GPU state here.</summary>
    public class GraphicsDevice
    {
    }

    /// <summary>A 2D texture: its device and size (Objects' vertices keep slots for them).</summary>
    public class Texture2D
    {
        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
        {
            GraphicsDevice = graphicsDevice;
            Width = width;
            Height = height;
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
    }
}
