/*
 * Shared constants of a binary serialization format: the stream signature, the UTF-16 text
 * encoding and the numeric codes that tag each value and each record.
 */
namespace BelleLio
{
    static class BinaryFormat
    {
        internal const int Signature = 1998681050;
        internal static System.Text.Encoding TextEncoding = System.Text.Encoding.Unicode;

        internal enum ValueKind : int
        {
            Boolean = 0,
            Int32 = 1,
            Int64 = 2,
            Single = 3,
            Double = 4,
            Decimal = 5,
            String = 6,
            Point = 7,
            Rectangle = 8,
            DoubleArray = 9,
        }
        /// <summary>
        /// A Name or Attribute code is followed by an Int32 index into the name table, not by the
        /// name itself.
        /// </summary>
        internal enum RecordKind : int
        {
            Begin = 0,
            End = 1 ,
            Name = 2 ,
            Attribute = 3,
            Content = 4,
            NamedContent = 5 ,
        }
    }
}
