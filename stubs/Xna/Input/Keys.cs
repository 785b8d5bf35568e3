// Stands in for Microsoft.Xna.Framework.Input (XNA Framework): WindowsHistra's MainWindow imports the namespace;
// no keyboard or mouse polling is rebuilt.
namespace Microsoft.Xna.Framework.Input
{
    public enum Keys
    {
        None = 0,
    }
}
