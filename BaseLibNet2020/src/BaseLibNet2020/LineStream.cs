/*
 * Unboxes an OpCode struct from an object; null throws NullReferenceException.
 */
namespace BaseLibNet2020
{
    internal sealed class LineStream
    {
        internal static System.Reflection.Emit.OpCode SortBookmark(object nextColor)
        {
            return (System.Reflection.Emit.OpCode)nextColor;
        }
    }
}
