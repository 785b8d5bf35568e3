/*
 * Reads a child with the XML reader's node switched to this child's node, and restores the
 * previous node in finally. Reader must be a SerializeXmlReader, or the cast throws.
 */
using System.Xml;

namespace TeltaZo {
    public class XmlSerializableChildDef : SerializableChildDef {
        public override object Read() {
            SerializeXmlReader sxr = (SerializeXmlReader)Reader;
            XmlNode oldNode = sxr.node;
            try {
                sxr.node = node;
                return base.Read();
            } finally {
                sxr.node = oldNode;
            }
        }
        public XmlNode node;
    }
}
