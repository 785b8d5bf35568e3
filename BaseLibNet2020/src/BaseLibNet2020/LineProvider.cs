/*
 * Casts an object to EventHandler; other delegate types throw InvalidCastException, while null
 * passes through.
 */
using System;

namespace BaseLibNet2020
{
    internal sealed class LineProvider
    {
        internal static System.EventHandler SortBookmark(object nextColor)
        {
            return (System.EventHandler)nextColor;
        }
    }
}
