/*
 * Casts an object to XmlNode, so elements and attributes pass while other types throw.
 */
using System.Xml;

namespace BaseLibNet2020
{
    internal sealed class PcitureHelper
    {
        internal static System.Xml.XmlNode SortBookmark(object nextColor)
        {
            return (System.Xml.XmlNode)nextColor;
        }
    }
}
