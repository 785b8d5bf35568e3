using System.Xml;

namespace TeltaZo {
    public class XmlSerializableChildDef : SerializableChildDef {
        public override object Read() {
            SerializeXmlReader sxr = (SerializeXmlReader)Reader;
            XmlNode oldNode = sxr.fj;
            try {
                sxr.fj = node;
                return base.Read();
            } finally {
                sxr.fj = oldNode;
            }
        }
        public XmlNode node;
    }
}
