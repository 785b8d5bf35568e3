/*
 * Checks that objects written by the library's JSON, binary and XML writers come back through the
 * matching readers with the same field values, and that the native form made by the Serialize and
 * Deserialize extension methods accepts only some types. Member and Section form a small object
 * graph whose fields carry Serialize or SerializeList attributes naming their keys, and the
 * hand-written JSON in one test uses those key names directly. Each test builds its input, passes
 * it through a writer and reader pair or through a reader alone, and then compares fields of the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using TeltaZo;
using Xunit;

namespace Tests.TeltaZo
{
    // Enum values are written and read back by the name an attribute gives them.
    public enum Shape { [Serialize("beam")] Beam, [Serialize("shell")] Shell }

    /// <summary>
    /// Child object stored inside Member, both singly and in a list, to test that nested objects
    /// are read back.
    /// </summary>
    public class Section
    {
        [Serialize("Name")] public string name;
        [Serialize("Area")] public double area;
    }

    /// <summary>
    /// Covers each plain field kind (string, int, double, bool, enum) plus one nested object and
    /// one list, so a single round trip reaches every reading path.
    /// </summary>
    public class Member
    {
        [Serialize("Label")] public string label;
        [Serialize("Count")] public int count;
        [Serialize("Length")] public double length;
        [Serialize("Active")] public bool active;
        [Serialize("Shape")] public Shape shape;
        [Serialize("Section")] public Section section;
        /// <summary>
        /// Starts as an empty list so tests can add to it directly; the binary test sets it to null
        /// instead.
        /// </summary>
        [SerializeList("Sections")] public List<Section> sections = new List<Section>();
    }

    /// <summary>
    /// Marked [Serializable] for the native form used by the Serialize and Deserialize extensions
    /// in the last test.
    /// </summary>
    [Serializable]
    public class Stored
    {
        public string label;
        public List<double> values;
    }

    public class SerializeTests
    {
        // saveType false: the type keys are hidden strings (Resources._type, binary type names).
        [Fact]
        public void JsonRoundTripOfAnObjectGraph()
        {
            var m = new Member { label = "B1", count = 3, length = 2.5, active = true, shape = Shape.Shell, section = new Section { name = "IPE200", area = 28.5 } };
            m.sections.Add(new Section { name = "a", area = 1 });
            m.sections.Add(new Section { name = "b", area = 2 });

            var back = SerializeJSonReader.ReadFromString<Member>(SerializeJSonWriter.WriteToString(m));

            Assert.Equal(("B1", 3, 2.5, true, Shape.Shell), (back.label, back.count, back.length, back.active, back.shape));
            Assert.Equal(("IPE200", 28.5), (back.section.name, back.section.area));
            Assert.Equal(new[] { "a", "b" }, back.sections.ConvertAll(s => s.name));
        }

        [Fact]
        public void BinaryRoundTripOfAFlatObject()
        {
            var m = new Member { label = "C7", count = -4, length = 0.125, active = true, shape = Shape.Shell, sections = null };
            var back = new Member();

            // The same name "M" is given to the writer and the reader, and the reader fills the
            // Member that already exists rather than creating one.
            SerializeBinaryReader.ReadFromString(SerializeBinaryWriter.WriteToString("M", m, false), "M", back);

            Assert.Equal(("C7", -4, 0.125, true, Shape.Shell), (back.label, back.count, back.length, back.active, back.shape));
        }

        [Fact]
        public void JsonChildOfUnknownTypeIsReadAsNull()
        {
            // The reader still reads Label even though the child's TypeOf names a type it cannot
            // resolve, and leaves that child null instead of failing.
            var back = SerializeJSonReader.ReadFromString<Member>("{\"Label\":\"x\",\"Section\":{\"TypeOf\":\"NoSuchType\",\"Name\":\"s\"}}");
            Assert.Equal("x", back.label);
            Assert.Null(back.section);
        }

        // A plain int or double item read by its type keeps the stored value.
        [Fact]
        public void XmlPlainItemsReadBackTheirValue()
        {
            // The type argument decides how the text is parsed, so the boxed results equal the int
            // 5 and the double 2.5.
            Assert.Equal(5, SerializeXmlReader.ReadFromString("<v>5</v>", "v", typeof(int)));
            Assert.Equal(2.5, SerializeXmlReader.ReadFromString("<v>2.5</v>", "v", typeof(double)));
        }

        // The entry under the key's default (integer key 0) is read back; the XML is the writer's form.
        [Fact]
        public void DictionaryListReadKeepsTheDefaultKey()
        {
            // Keys and values alternate as k and v elements; the first key is 0, the default for
            // int.
            var back = SerializeXmlReader.ReadFromString<DictionaryList<int, string>>("<d><k>0</k><v>zero</v><k>1</k><v>one</v></d>", "d");
            Assert.Equal(new[] { 0, 1 }, back.Keys);
            Assert.Equal(new[] { "zero", "one" }, back.Values);
        }

        [Fact]
        public void JsonOfPlainValuesAtTopLevel()
        {
            // A top-level string is written quoted, while a number is written bare.
            Assert.Equal("\"abc\"", SerializeJSonWriter.WriteToString("abc"));
            Assert.Equal("5", SerializeJSonWriter.WriteToString(5));
        }

        // The native (binary) form reads back the program's own types and plain values, and no
        // other type.
        [Fact]
        public void NativeFormReadsOnlyOwnAndPlainTypes()
        {
            // Deserialize returns an object, so a cast is needed before its fields can be read.
            var back = (Stored)new Stored { label = "s", values = new List<double> { 1.5 } }.Serialize().Deserialize();
            Assert.Equal(("s", 1.5), (back.label, back.values[0]));
            // System.Drawing.Point is neither one of the program's types nor a plain value, so
            // deserializing it throws.
            Assert.Throws<SerializationException>(() => new System.Drawing.Point(1, 2).Serialize().Deserialize());
        }
    }
}
