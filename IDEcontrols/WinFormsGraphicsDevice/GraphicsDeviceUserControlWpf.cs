using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xna.Framework.Graphics;

namespace WinFormsGraphicsDevice
{
    /// <summary>
    /// WPF control that owns an XNA graphics device: the device is created when the control is
    /// loaded and handed to the subscribers of DeviceCreated.
    /// </summary>
    public class GraphicsDeviceUserControlWpf : UserControl
    {
        private GraphicsDevice _device;

        public event EventHandler DeviceCreated;

        public GraphicsDeviceUserControlWpf()
        {
            Loaded += GraphicsDeviceUserControlWpf_Loaded;
        }

        private void GraphicsDeviceUserControlWpf_Loaded(object sender, RoutedEventArgs e)
        {
            if (_device != null) return;
            _device = new GraphicsDevice();
            DeviceCreated?.Invoke(this, EventArgs.Empty);
        }

        public GraphicsDevice GetDevice()
        {
            return _device;
        }
    }
}
