using System.Resources;

// Constant classes whose strings sit in embedded resources that are absent from the repo (hidden
// strings): each member reads its resource by name. No value is known or supplied here, so every
// read throws MissingManifestResourceException.
namespace BelleLio
{
    /// <summary>
    /// Names the binary reader looks for.
    /// </summary>
    internal static class FileStorageManifest
    {
        /// <summary>
        /// The ResourceManager reads the resource set named after this class's full name in the
        /// class's own assembly, so every class in this file reads its own set, even where member
        /// names are the same.
        /// </summary>
        static readonly ResourceManager rm = new ResourceManager(typeof(FileStorageManifest));
        /// <summary>
        /// Each property passes its own name as the key, so renaming a property changes which
        /// resource it reads. The lookup runs again on every get.
        /// </summary>
        internal static string SerializeAttribute => rm.GetString(nameof(SerializeAttribute));
        internal static string SerializableValue => rm.GetString(nameof(SerializableValue));
        internal static string Text => rm.GetString(nameof(Text));
        internal static string XmlnsXsi => rm.GetString(nameof(XmlnsXsi));
        internal static string SimSansUnicode => rm.GetString(nameof(SimSansUnicode));
        internal static string DependentNames => rm.GetString(nameof(DependentNames));
        internal static string XMLSchemaInstance => rm.GetString(nameof(XMLSchemaInstance));
        internal static string AttributeSpecific => rm.GetString(nameof(AttributeSpecific));
    }

    internal static class LexImpl
    {
        static readonly ResourceManager rm = new ResourceManager(typeof(LexImpl));
        /// <summary>
        /// The key is the member name exactly as written, digits and underscores included.
        /// </summary>
        internal static string lexExpr5623_1_4 => rm.GetString(nameof(lexExpr5623_1_4));
        internal static string lexExpr6328_1_4 => rm.GetString(nameof(lexExpr6328_1_4));
        internal static string lexExpr28903 => rm.GetString(nameof(lexExpr28903));
        internal static string lexExpr29309 => rm.GetString(nameof(lexExpr29309));
    }

    internal static class Uti
    {
        static readonly ResourceManager rm = new ResourceManager(typeof(Uti));

        /// <summary>
        /// The message text held for the given message.
        /// </summary>
        internal static string PostPostMessage(string message)
        {
            // message is the resource key itself. A null message makes GetString throw
            // ArgumentNullException.
            return rm.GetString(message);
        }
    }

    /// <summary>
    /// Tokens and messages of ExpressionEvaluation.
    /// </summary>
    internal static class Consts
    {
        static readonly ResourceManager rm = new ResourceManager(typeof(Consts));
        internal static string AStringIsNullOrEmpty2 => rm.GetString(nameof(AStringIsNullOrEmpty2));
        internal static string BigMinus => rm.GetString(nameof(BigMinus));
        internal static string BigMultiplication => rm.GetString(nameof(BigMultiplication));
        internal static string ExpressionValidNumberChars => rm.GetString(nameof(ExpressionValidNumberChars));
        internal static string InevaluableText => rm.GetString(nameof(InevaluableText));
        internal static string InvalidExpression1 => rm.GetString(nameof(InvalidExpression1));
        internal static string InvalidExpression2 => rm.GetString(nameof(InvalidExpression2));
        internal static string InvalidExpression3 => rm.GetString(nameof(InvalidExpression3));
        internal static string InvalidExpression4 => rm.GetString(nameof(InvalidExpression4));
        internal static string InvalidExpression5 => rm.GetString(nameof(InvalidExpression5));
        internal static string InvalidExpression6 => rm.GetString(nameof(InvalidExpression6));
    }

    /// <summary>
    /// Indentation and boolean texts of the XML writer.
    /// </summary>
    internal static class Sound
    {
        static readonly ResourceManager rm = new ResourceManager(typeof(Sound));
        internal static string Null => rm.GetString(nameof(Null));
        internal static string XmlTRUE => rm.GetString(nameof(XmlTRUE));
        internal static string XmlFALSE => rm.GetString(nameof(XmlFALSE));
    }

    internal static class Paint
    {
        static readonly ResourceManager rm = new ResourceManager(typeof(Paint));
        /// <summary>
        /// Sound, Paint and Builder each have a Null member, but each reads it from its own
        /// resource set, so the three values need not match.
        /// </summary>
        internal static string Null => rm.GetString(nameof(Null));
    }

    internal static class Builder
    {
        static readonly ResourceManager rm = new ResourceManager(typeof(Builder));
        internal static string Null => rm.GetString(nameof(Null));
    }
}

namespace TeltaZo
{
    /// <summary>
    /// Messages of the binary reader, by key.
    /// </summary>
    internal static class Define
    {
        static readonly ResourceManager rm = new ResourceManager(typeof(Define));

        /// <summary>
        /// key is passed through unchanged as the resource name.
        /// </summary>
        internal static string Res(string key)
        {
            return rm.GetString(key);
        }
    }
}

namespace TeltaZo.Properties
{
    /// <summary>
    /// Keys, formats and messages of the JSON writer.
    /// </summary>
    internal static class Resources
    {
        static readonly ResourceManager rm = new ResourceManager(typeof(Resources));
        /// <summary>
        /// The property names, with their leading underscores and case, are the resource keys.
        /// </summary>
        internal static string ATTRIBUTE_STR => rm.GetString(nameof(ATTRIBUTE_STR));
        internal static string COULD_NOT_SERIALIZED_NULL => rm.GetString(nameof(COULD_NOT_SERIALIZED_NULL));
        internal static string NOT_K_STRING => rm.GetString(nameof(NOT_K_STRING));
        internal static string _ARRAY => rm.GetString(nameof(_ARRAY));
        internal static string _ARRAY2 => rm.GetString(nameof(_ARRAY2));
        internal static string _COMMA => rm.GetString(nameof(_COMMA));
        internal static string _date_time_format => rm.GetString(nameof(_date_time_format));
        internal static string _index => rm.GetString(nameof(_index));
        internal static string _type => rm.GetString(nameof(_type));
    }
}
