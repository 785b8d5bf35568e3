/*
 * Allocates an OpCode array of the given length, with every entry holding the default OpCode
 * value.
 */
namespace BaseLibNet2020
{
    internal sealed class StreamSettings
    {
        internal static System.Reflection.Emit.OpCode[] SortBookmark(int nextColor)
        {
            return new System.Reflection.Emit.OpCode[nextColor];
        }
    }
}
