/*
 * Casts an object to XmlAttribute; an XmlElement or any other node throws InvalidCastException.
 */
namespace BaseLibNet2020
{
    internal sealed class ToolboxInfo
    {
        internal static System.Xml.XmlAttribute SortBookmark(object nextColor)
        {
            return (System.Xml.XmlAttribute)nextColor;
        }
    }
}
