/*
 * Holds a mutable static PropertyInfo slot that starts as null and that any code in the assembly
 * can assign.
 */
using System.ComponentModel.Design;
using System.Reflection;
using System.Windows.Forms;

namespace BaseLibNet2020
{
    internal sealed class ActivityInvoker
    {
        internal static System.Reflection.PropertyInfo nextColor;
    }
}
