/*
 * Attributes giving a unit type with optional decimal places, and a visibility flag with an
 * optional name.
 */
using System;
using BelleLio;

namespace TeltaZo
{
    /// <summary>
    /// 指定单位类型及小数位数.
    /// </summary>
    public class ScaleAttribute : Attribute, IScaleAttribute
    {
        object _type;
        /// <summary>
        /// Stays null when the one-argument constructor is used.
        /// </summary>
        int? decimals;

        public ScaleAttribute(object type)
        {
            // The cast throws InvalidCastException when the argument is not an enum value.
            this._type = (Enum)type;
        }
        public ScaleAttribute(object type, int decimals) : this(type)
        {
            this.decimals = decimals;
        }
        public object unitType => _type;
    }


    /// <summary>
    /// 特别指定property/领域是否visible/edit,如未指示默认且是visible的.
    /// </summary>
    public class VisibleAttribute : Attribute
    {
        public string name;
        public bool visible;

        public VisibleAttribute(bool visible)
        {
            this.visible = visible;
        }
        /// <summary>
        /// With no arguments, name is null and visible is true; a single bool argument selects the
        /// other constructor.
        /// </summary>
        public VisibleAttribute(string name = null, bool visible = true)
        {
            this.name = name;
            this.visible = visible;
        }
    }

}
