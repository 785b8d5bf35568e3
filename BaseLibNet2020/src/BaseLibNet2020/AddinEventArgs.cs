/*
 * Loads an assembly from a raw byte array with Assembly.Load and returns it.
 */
namespace BaseLibNet2020
{
    internal sealed class AddinEventArgs
    {
        internal static global::System.Reflection.Assembly SortBookmark(byte[] rawAssembly) => global::System.Reflection.Assembly.Load(rawAssembly);
        internal static readonly AddinEventArgs nextColor;
    }
}
