using System.Collections;

namespace TeltaZo {
    public partial class SerializeXmlWriter {

        /// <summary>
        /// One row element per entry with the key as an attribute, named as SerializeXmlReader reads
        /// them back: "row", "key", "Value" for a simple value and "type" for the value's type,
        /// unless a dictionary attribute on the current member names row and key.
        /// </summary>
        private void WriteData(IDictionary dictionary, bool saveType) {
            SerializeDictionaryAttribute dictSet = saCurrent as SerializeDictionaryAttribute;
            string rowName = dictSet == null ? "row" : dictSet.rowName;
            string keyName = dictSet == null ? "key" : dictSet.keyName;
            if (dictSet != null) saveType = dictSet.saveType;
            if (dictionary == null || (dictSet != null && dictSet.emptyIsDefault && dictionary.Count == 0)) return;
            foreach (DictionaryEntry entry in dictionary) {
                writer.WriteStartElement(rowName);
                WriteAttribute(null, keyName, entry.Key, null);
                object value = entry.Value;
                if (value == null) {
                    WriteAttribute("Value", "null");
                } else if (Serializer.IsAttribute(value.GetType())) {
                    WriteAttribute(null, "Value", value, null);
                } else {
                    if (saveType && !StringUti.IsNull(ReflectUti.FriendlyName(value.GetType(), true)))
                        WriteAttribute(null, "type", ReflectUti.FriendlyName(value.GetType(), true), null);
                    if (value is ISerializable) {
                        Serializer.WriteAttributes(this, value);
                        Serializer.WriteChildren(this, value);
                        ((ISerializable)value).Write(this);
                    } else {
                        WriteData(value);
                    }
                }
                writer.WriteEndElement();
            }
        }
    }
}
