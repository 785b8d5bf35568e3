/*
 * Sets a Form's ShowInTaskbar flag, where false removes its taskbar button, and declares two
 * self-typed static fields that start as null.
 */
namespace BaseLibNet2020
{
    internal sealed class ActivityManager
    {
        internal static readonly ActivityManager nextColor;
        protected internal static readonly ActivityManager currentCategory;
        internal static void ClosePlugin(global::System.Windows.Forms.Form f, bool value) => f.ShowInTaskbar = value;
    }
}
