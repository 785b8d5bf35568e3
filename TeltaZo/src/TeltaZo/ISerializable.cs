using System;
using System.Collections.Generic;
using System.Reflection;

namespace TeltaZo {
    /// <summary>
    /// Reading side of the XML, JSON and binary serializers.
    /// </summary>
    public interface ISerializerReader : IDisposable {
        SerializeAttribute saCurrent { get; set; }
        IEnumerable<SerializableChildDef> Children { get; }
        IEnumerable<string> AttributeNames { get; }
        bool HasAttribute(string name, Type type);
        object ReadAttribute(string name);
        object ReadAttribute(MemberInfo mi, string name, Type type);
        List<object> Read();
        object Read(string name);
        object Read(string name, Type type);
        void Read(string name, object o);
        object ReadChild(SerializableChildDef cd, Type type);
        void ReadChild(SerializableChildDef cd, object o);
        string ReadContent(SerializableChildDef cd);
        string ReadContent();
    }

    /// <summary>
    /// Writing side of the XML, JSON and binary serializers.
    /// </summary>
    public interface ISerializerWriter : IDisposable {
        SerializeAttribute saCurrent { get; set; }
        bool fullSave { get; }
        void Write(string name, object o, bool saveType);
        bool WriteAttribute(MemberInfo mi, string name, object value, SerializeAttribute attr);
        bool WriteAttribute(string name, object data);
        void WriteContent(string content);
        void WriteContent(string name, string content);
    }

    /// <summary>
    /// An object that reads and writes its own state.
    /// </summary>
    public interface ISerializable {
        void Read(ISerializerReader reader);
        void Write(ISerializerWriter writer);
    }

    /// <summary>
    /// An object stored as one string value.
    /// </summary>
    public interface ISerializableAsValue {
        string SerializableValue { get; set; }
    }

    public interface IStringSerializable : ISerializableAsValue {
    }

    public interface ISerializeBeforeRead {
        void OnBeforeRead();
    }

    public interface ISerializeAfterRead {
        void OnAfterRead();
    }

    /// <summary>
    /// Keeps the attributes read that no member takes, so they are written back.
    /// </summary>
    public interface ISerializeKeepUnknown {
        object unknowns { get; set; }
    }

    public interface ISerializable_AfterLoad {
        void OnAfterLoad();
    }

    /// <summary>
    /// Marks a type whose members ReflectUti.CopyTo copies as a new instance.
    /// </summary>
    public interface IDeepCopy {
    }
}
