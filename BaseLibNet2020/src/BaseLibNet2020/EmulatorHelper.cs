/*
 * Declares sealed internal classes that each hold one static readonly field of their own type,
 * left null because nothing assigns it; EmulatorToken adds a string inequality test.
 */
using BaseLibNet2020;

namespace BaseLibNet2020
{
    internal sealed class EmulatorSet
    {
        protected internal static readonly EmulatorSet nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class EmulatorSettings
    {
        protected internal static readonly EmulatorSettings nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class EmulatorSite
    {
        internal static readonly EmulatorSite nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class EmulatorStack
    {
        internal static readonly EmulatorStack nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class EmulatorTable
    {
        internal static readonly EmulatorTable nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class EmulatorToken
    {
        internal static readonly EmulatorToken nextColor;
        /// <summary>
        /// Returns true when the two strings differ by ordinal value, so ("ab","AB") gives true and
        /// ("ab","ab") gives false; two nulls count as equal and give false, while null against any
        /// string gives true.
        /// </summary>
        internal static bool SortBookmark(string a, string b) => a != b;
    }
}
namespace BaseLibNet2020
{
    internal sealed class EmulatorTree
    {
        internal static readonly EmulatorTree nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class EmulatorType
    {
        protected internal static readonly EmulatorType nextColor;
    }
}
