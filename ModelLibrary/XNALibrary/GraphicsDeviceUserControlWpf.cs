// Stands in for the WPF host of the XNA graphics device of the 3D views (WinFormsGraphicsDevice):
// no renderer is rebuilt, so the control only holds its device.
using System.Windows.Controls;
using Microsoft.Xna.Framework.Graphics;

namespace WinFormsGraphicsDevice
{
    /// <summary>
    /// WPF control that hosts the graphics device a 3D view draws on.
    /// </summary>
    public class GraphicsDeviceUserControlWpf : UserControl
    {
        public GraphicsDevice GraphicsDevice { get; } = new GraphicsDevice();
    }
}
