/*
 * Stands for one child element found by a reader and reads it back through that reader. It can
 * build a new object whose type comes from the element, or fill an existing object; Read<T> and
 * Read(Type) skip the type lookup.
 */
using System;
using System.Linq;
using BelleLio;

namespace TeltaZo {
    public class SerializableChildDef {
        public virtual object Read() {
            // The type name comes from the first of the two attribute names that is present, and
            // the next line falls back to the element name.
            string typeName = Reader.AttributeNames.Contains(LexImpl.lexExpr5623_1_4) ? Serializer.ReadAttribute<string>(Reader, LexImpl.lexExpr5623_1_4) : Reader.AttributeNames.Contains(LexImpl.lexExpr6328_1_4) ? Serializer.ReadAttribute<string>(Reader, LexImpl.lexExpr6328_1_4) : null;
            typeName = typeName ?? Name;
            Type t = ReflectUti.FindType(typeName);
            return Reader.ReadChild(this, t);
        }

        public virtual void Read(object o) {
            Reader.ReadChild(this, o);
        }

        public object Read(Type type) {
            return Reader.ReadChild(this, type);
        }

        public T Read<T>() {
            return (T)this.Read(typeof(T));
        }

        public string ReadContent() {
            return Reader.ReadContent(this);
        }

        public ISerializerReader Reader;
        public string Name;
    }
}
