using System;
using System.Reflection;

namespace TeltaZo
{
    public static partial class ReflectUti
    {
        /// <summary>
        /// The title of a member for a column or a label: its registered name (see Name),
        /// delocalized; with ShowKeyCode the registered name precedes a different caption, with
        /// ShowUnitTitle the unit of its ScaleAttribute follows in brackets (the "[unit]" form
        /// UIDataInterface replaces by the unit shown).
        /// </summary>
        public static string GetCaption(this MemberInfo mi, string prefix, bool ShowKeyCode, bool ShowUnitTitle)
        {
            string key = Name(mi, prefix, true, false);
            string caption = key.Delocalize();
            if (ShowKeyCode && caption != key)
                caption = key + " - " + caption;
            ScaleAttribute scale = mi.Attribute<ScaleAttribute>();
            if (ShowUnitTitle && scale != null && scale.unitType != null)
                caption += " [" + EnumToName(scale.unitType) + "]";
            return caption;
        }
    }
}
