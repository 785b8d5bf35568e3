/*
 * Holds a mutable static EventHandler that starts as null and that any code in the assembly can
 * assign.
 */
using System;

namespace BaseLibNet2020
{
    internal sealed class AddinService
    {
        internal static System.EventHandler nextColor;
    }
}
