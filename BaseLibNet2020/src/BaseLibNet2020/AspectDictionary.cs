/*
 * Holds a mutable static enumerator over PropertyDescriptor objects that starts as null and that
 * any code in the assembly can assign.
 */
using System.Collections;
using System.ComponentModel;
using System.Reflection.Emit;

namespace BaseLibNet2020
{
    internal sealed class AspectDictionary
    {
        internal static System.Collections.Generic.IEnumerator<System.ComponentModel.PropertyDescriptor> nextColor;
    }
}
