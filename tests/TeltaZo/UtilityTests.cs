/*
 * Tests the library's general helpers one at a time: the expression evaluator with bracketed
 * fields, the HTML parser, and the template parser with its variable and table events. It also
 * covers numeric conversion and formatting, symmetric encryption and password hashing, the A* path
 * search, the priority queue, the ordered dictionary, reflection and culture lookups, image
 * recolouring, list cloning, the file lock, and file and stream helpers. Tests share no state; the
 * nested Node, Link, Tagged, Lines and Calls types are fixtures for the path-search, attribute and
 * reflection tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using TeltaZo;
using Xunit;

namespace Tests.TeltaZo
{
    public class UtilityTests
    {
        // Number literals need the hidden Consts.ExpressionValidNumberChars: expressions use fields.
        [Fact]
        public void ExpressionWithFieldsAndFunctions()
        {
            // Fields are written in brackets. The expected 7 needs a = 3 even though it is set as
            // "A": max(3, 5) * sqrt(4) - 3 = 5 * 2 - 3 = 7, so field names are matched regardless
            // of case.
            var e = new ExpressionEvaluation("max([a], [b]) * sqrt([c]) - [a] ");
            e.SetField("A", 3);
            e.SetField("b", 5);
            e.SetField("c", 4);
            Assert.Equal(7, e.Evaluate());
        }

        // The comma closes the first argument: max(1 + 2, 2.5) = 3, not max(1, 2 + 2.5).
        [Fact]
        public void ExpressionFunctionArgumentWithAnOperator()
        {
            var e = new ExpressionEvaluation("max([a] + [b], [c])");
            e.SetField("a", 1);
            e.SetField("b", 2);
            e.SetField("c", 2.5);
            Assert.Equal(3, e.Evaluate());
        }

        // An unclosed bracket fails on every Evaluate, not only on the first.
        [Fact]
        public void ExpressionWithAnUnclosedBracketFailsAgain()
        {
            var e = new ExpressionEvaluation("max([a], [b]");
            e.SetField("a", 1);
            e.SetField("b", 2);
            Assert.ThrowsAny<Exception>(() => e.Evaluate());
            Assert.ThrowsAny<Exception>(() => e.Evaluate());
        }

        [Theory]
        [InlineData("sqrt([x])", -1.0)]
        public void ExpressionWithNoRealResultGivesNull(string expression, double x)
        {
            // The square root of -1 has no real value; the result is tested with Defs.IsNull
            // rather than compared with a number.
            var e = new ExpressionEvaluation(expression);
            e.SetField("x", x);
            Assert.True(Defs.IsNull(e.Evaluate()));
        }

        [Fact]
        public void HtmlDocumentParsesTagsAttributesAndText()
        {
            // The div holds a b element, the text " text" and a self-closing br.
            var doc = new HtmlDocument("<div class=\"box\"><b>bold</b> text<br/></div>");
            var div = (HtmlTag)doc.Single();
            Assert.Equal(("div", "box"), (div.name, div.attributes["class"]));
            // Text children keep the spaces around them in html, so they are trimmed before
            // comparing.
            Assert.Equal(new[] { "b", "text", "br" }, div.children.Select(c => c is HtmlTag t ? t.name : c.html.Trim()));
            // A tag child's html holds its complete markup, opening and closing tags included.
            Assert.Equal("<b>bold</b>", div.children[0].html);
        }

        // img is kept whole as text, a style element holds its own text and closes before the next
        // sibling.
        [Fact]
        public void HtmlDocumentParsesImgAndStyle()
        {
            var doc = new HtmlDocument("<div><img src=\"a.png\"><style type=\"text/css\">p{color:red}</style><b style=\"color:blue\">x</b></div>");
            var div = (HtmlTag)doc.Single();
            Assert.Equal(new[] { "<img src=\"a.png\">", "style", "b" }, div.children.Select(c => c is HtmlTag t ? t.name : c.html));
            // The style element's only child is its raw CSS text, which is not parsed as tags.
            Assert.Equal("p{color:red}", div.children[1].Single().html);
            Assert.Equal("color:blue", ((HtmlTag)div.children[2]).attributes["style"]);
        }

        [Fact]
        public void HtmlTemplateFillsVariablesAndConditions()
        {
            // The template uses a Variable placeholder and two $if blocks whose inner elements
            // carry condition attributes.
            var p = new global::TeltaZo.Pdf.HtmlParser("<p>Hi <$Variable('name')/></p><$if a><b condition=\"[x]\">yes</b><$/if><$if a><i condition=\"[y]\">no</i><$/if>");
            // The handler sets each requested value by name: x gives "1", so its condition holds,
            // and y, like any other name, gives "0".
            p.onVariable += (s, e) => e.value = e.name == "name" ? "Ann" : e.name == "x" ? "1" : "0";
            // The element whose condition holds is replaced by its content, so only "yes" remains;
            // the other element is dropped, and the result is wrapped in body.
            Assert.Equal("<body><p>Hi Ann</p>yes</body>", p.Parse());
        }

        // A group heading ends the merged run of a column whose value does not change across groups.
        [Fact]
        public void GroupTableMergesNoRunAcrossAGroupHeading()
        {
            var p = new global::TeltaZo.Pdf.HtmlParser("<$htable t><table name=\"t\"><col visible=\"true\"><whatsoever>G</whatsoever><else name=\"g\"/></col><col><whatsoever>M</whatsoever><else name=\"m\" width=\"true\"/></col></table><$/htable>");
            p.onTable += (s, e) =>
            {
                foreach (var g in new[] { "1", "2" })
                {
                    // Each NewRow call adds one row, and cells are set through the column names
                    // given in the else elements' name attributes.
                    var row = e.NewRow();
                    row["g"] = g;
                    row["m"] = "x";
                }
            };
            string html = p.Parse();
            // Both rows share m = "x", so the output must contain no HTML comment at all.
            Assert.DoesNotContain("<!--", html);
            Assert.Contains("class=\"group\">1</td>", html);
            Assert.Contains("class=\"group\">2</td>", html);
        }

        [Fact]
        public void NegativeWholeNumbersConvertToThemselves()
        {
            // Whole negative doubles and decimals must convert to the same int and long value, not
            // to -2 or -4.
            Assert.Equal((-3, -3, -3L, -3L), ((-3.0).ToInteger(), (-3m).ToInteger(), (-3.0).ToLong(), (-3m).ToLong()));
        }

        [Theory]
        [InlineData(EncryptionAlgorithm.TripleDes)]
        [InlineData(EncryptionAlgorithm.Rijndael)]
        [InlineData(EncryptionAlgorithm.DES)]
        public void EncryptDecryptRoundTripAndWrongKey(EncryptionAlgorithm alg)
        {
            // The text includes accented letters, so the round trip also checks the character
            // encoding.
            string secret = Encryptor.Encrypt("model 42 àè", alg, "key-one");
            Assert.NotEqual("model 42 àè", secret);
            Assert.Equal("model 42 àè", Decryptor.Decrypt(secret, alg, "key-one"));
            // Decrypting with a different key must throw instead of returning altered text.
            Assert.Throws<CryptographicException>(() => Decryptor.Decrypt(secret, alg, "key-two"));
        }

        [Fact]
        public void PasswordHashVerifies()
        {
            string hash = PasswordHasher.HashPassword("s3cret");
            Assert.True(PasswordHasher.VerifyHashedPassword(hash, "s3cret"));
            // The password differs only in the case of its last letter, so the check must be
            // case-sensitive.
            Assert.False(PasswordHasher.VerifyHashedPassword(hash, "s3creT"));
        }

        class Node : AStar.INode
        {
            public double x, y;
            /// <summary>
            /// The heuristic is the straight-line distance to the target; it casts the target to
            /// Node, so every node in the graph must be a Node.
            /// </summary>
            public double HeuristicDistance(AStar.INode target) => Math.Sqrt(Math.Pow(x - ((Node)target).x, 2) + Math.Pow(y - ((Node)target).y, 2));
        }

        class Link : AStar.ILink
        {
            /// <summary>
            /// Links refer to nodes by their index in the list passed to AStar.
            /// </summary>
            public int iNode1 { get; set; }
            public int iNode2 { get; set; }
            public double distance { get; set; }
        }

        [Fact]
        public void AStarFindsTheShortestPath()
        {
            // The nodes sit at (0,0), (1,1), (1,-1) and (2,0); the route through node 1 costs 1.5
            // + 1.5 = 3.0, and the route through node 2 costs 1.4 + 1.4 = 2.8.
            var nodes = new List<AStar.INode> { new Node { x = 0 }, new Node { x = 1, y = 1 }, new Node { x = 1, y = -1 }, new Node { x = 2 } };
            var links = new List<AStar.ILink>
            {
                new Link { iNode1 = 0, iNode2 = 1, distance = 1.5 }, new Link { iNode1 = 1, iNode2 = 3, distance = 1.5 },
                new Link { iNode1 = 0, iNode2 = 2, distance = 1.4 }, new Link { iNode1 = 2, iNode2 = 3, distance = 1.4 },
            };
            Assert.Equal(new[] { 0, 2, 3 }, new AStar(nodes, links, 0, 3).bestPath);
        }

        // The direct link 0-2 reaches the end first but costs 10; the route over node 1 costs 2.
        [Fact]
        public void AStarPrefersACheaperRouteFoundLater()
        {
            var nodes = new List<AStar.INode> { new Node { x = 0 }, new Node { x = 1 }, new Node { x = 2 } };
            var links = new List<AStar.ILink>
            {
                new Link { iNode1 = 0, iNode2 = 2, distance = 10 }, new Link { iNode1 = 0, iNode2 = 1, distance = 1 },
                new Link { iNode1 = 1, iNode2 = 2, distance = 1 },
            };
            // Expanding node 0 reaches node 2 directly at cost 10, but node 1 costs 1 plus a
            // heuristic of 1, which is 2, so the route 0-1-2 must replace the first one.
            Assert.Equal(new[] { 0, 1, 2 }, new AStar(nodes, links, 0, 2).bestPath);
        }

        [Fact]
        public void PriorityQueueDequeuesHighestLevelFirst()
        {
            var q = new PriorityQueue<string>();
            q.Enqueue("low", 1);
            q.Enqueue("high", 9);
            q.Enqueue("mid", 5);
            // Items are enqueued with levels 1, 9 and 5 and must come out in level order 9, 5, 1,
            // regardless of the order they were added.
            Assert.Equal(new[] { "high", "mid", "low" }, new[] { q.Dequeue(), q.Dequeue(), q.Dequeue() });
        }

        [Fact]
        public void DictionaryListKeepsInsertionOrder()
        {
            var d = new DictionaryList<string, int> { { "z", 1 }, { "a", 2 } };
            // Inserting at index 1 puts "m" between "z" and "a".
            d.Insert(1, "m", 3);
            // Assigning to a key that already exists changes its value but keeps its position.
            d["z"] = 4;
            Assert.Equal(new[] { "z", "m", "a" }, d.Keys);
            Assert.Equal(new[] { 4, 3, 2 }, d.Values);
            d.RemoveAt(0);
            // Removing index 0 drops "z", which leaves "m" first and two entries.
            Assert.Equal(("m", 2), (d.KeyAtIndex(0), d.Count));
        }

        /// <summary>
        /// Tagged carries two different attribute types and lacks NullableAttribute, so the lookup
        /// must return null for that one.
        /// </summary>
        [Serialize("tagged")]
        [Name("tag")]
        class Tagged { }

        // A second, different attribute type asked of the same type is looked up, not taken from the first answer.
        [Fact]
        public void AttributeLookupByAttributeType()
        {
            Assert.IsType<SerializeAttribute>(ReflectUti.Attribute(typeof(Tagged), typeof(SerializeAttribute)));
            Assert.IsType<NameAttribute>(ReflectUti.Attribute(typeof(Tagged), typeof(NameAttribute)));
            Assert.Null(ReflectUti.Attribute(typeof(Tagged), typeof(NullableAttribute)));
        }

        /// <summary>
        /// A non-generic subclass of List&lt;string&gt;, whose element type can only be found
        /// through its base type.
        /// </summary>
        class Lines : List<string> { }

        class Calls
        {
            /// <summary>
            /// The method is looked up as "sum" through its Name attribute, and its parameter is an
            /// interface type.
            /// </summary>
            [Name("sum")] public int Total(IList<int> values) { return values.Sum(); }
            public int Plain() { return 1; }
            public interface IShape { }
            public class Square : IShape { }
        }

        // Method, type and assembly lookups: interface parameters and base types, a method by its own name, element
        // types of arrays and non-generic lists, an assembly loaded after the first lookup.
        [Fact]
        public void ReflectionLookups()
        {
            var calls = new Calls();
            // The lookup finds Total by its attribute name and accepts List<int> for the
            // IList<int> parameter; a null result would also fail the Name comparison.
            Assert.Equal("Total", calls.GetMethod("sum", types: new[] { typeof(List<int>) })?.Name);
            // Only classes are compared, so the interface itself does not count even if it is
            // returned.
            Assert.Equal(new[] { typeof(Calls.Square) }, typeof(Calls).NestedTypes(typeof(Calls.IShape)).Where(t => t.IsClass));
            Assert.True(calls.HasMethod("Plain"));
            Assert.Equal(typeof(int), ReflectUti.GetImplementedType(new int[0]));
            Assert.Equal(typeof(string), ReflectUti.GetImplementedType(new Lines()));
            Assert.NotNull(ReflectUti.FindAssembly("System"));
            // The unique name ensures no assembly with this name exists before it is defined
            // below, after the lookup above has already run.
            var name = "Later" + Guid.NewGuid().ToString("N");
            System.Reflection.Emit.AssemblyBuilder.DefineDynamicAssembly(new System.Reflection.AssemblyName(name), System.Reflection.Emit.AssemblyBuilderAccess.Run);
            Assert.NotNull(ReflectUti.FindAssembly(name));
        }

        // Stored integers convert to enum values; a boxed nullable gives its value.
        [Fact]
        public void ConversionsOfStoredValues()
        {
            // DayOfWeek numbers its days from Sunday = 0, so 2 is Tuesday, the long 5 is Friday
            // and 1 is Monday.
            Assert.Equal(DayOfWeek.Tuesday, ReflectUti.ConvertTo(2, typeof(DayOfWeek)));
            Assert.Equal(DayOfWeek.Friday, ReflectUti.ConvertTo(5L, typeof(DayOfWeek?)));
            Assert.Equal(DayOfWeek.Monday, ReflectUti.ChangeType(1, typeof(DayOfWeek)));
            Assert.Equal(5, ReflectUti.NullableValue((int?)5));
        }

        // Texts: negative numbers parse; a placeholder without its closing marker is kept as it is; a whole
        // placeholder holding per-language JSON gives its text.
        [Fact]
        public void ParsingAndDelocalizingTexts()
        {
            Assert.True("-2.5".TryParseUSA(out double d));
            Assert.True("-1.25".TryParseUSA(out decimal m));
            Assert.Equal((-2.5, -1.25m), (d, m));
            Assert.Equal("<%-key", CultureUti.Delocalize("<%-key"));
            Assert.Equal("ab <%-key", CultureUti.Delocalize("ab <%-key"));
            Assert.Equal("Hi", CultureUti.Delocalize("<%-{\"xx\":\"Hi\"}"));
        }

        // A black centre pixel leaves the full brightness as reference: white takes the new colour, black stays.
        [Fact]
        public void RecolorOfAnImageWithABlackCentre()
        {
            using (var image = new System.Drawing.Bitmap(3, 3))
            {
                using (var g = System.Drawing.Graphics.FromImage(image))
                    g.Clear(System.Drawing.Color.White);
                image.SetResolution(96, 96);
                image.SetPixel(1, 1, System.Drawing.Color.Black);
                var color = System.Drawing.Color.FromArgb(200, 100, 50);
                // The corner pixel must become exactly the new colour, and the centre pixel must
                // stay black.
                using (var result = image.Recolor(color))
                    Assert.Equal((color.ToArgb(), System.Drawing.Color.Black.ToArgb()), (result.GetPixel(0, 0).ToArgb(), result.GetPixel(1, 1).ToArgb()));
            }
        }

        [Fact]
        public void CloneOfListsOfStringsAndDecimals()
        {
            Assert.Equal(new[] { "a", "b" }, new List<string> { "a", "b" }.Clone());
            Assert.Equal(new[] { 1.5m }, new List<decimal> { 1.5m }.Clone());
        }

        // The lock waits for a lock file another holder has open and takes it once released.
        [Fact]
        public void FileLockWaitsForAHeldFile()
        {
            string file = Path.GetTempFileName();
            // FileShare.None keeps any other opener out until this stream is disposed.
            var held = new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            // The held file is released after 300 ms, so the lock acquires it only if it keeps
            // trying for at least that long.
            var release = Task.Run(async () => { await Task.Delay(300); held.Dispose(); });
            using (var fileLock = new FileLock(file, 100, 20))
                Assert.True(fileLock.isLockAcquired);
            // Waits for the release task so the stream is disposed before the test ends.
            release.Wait();
        }

        [Theory]
        [InlineData(3.14159, 2, false, "3.14")]
        [InlineData(1234.5, 3, true, "1,234.5")]
        public void NumberFormattingUSA(double v, int decimals, bool thousands, string expected)
        {
            // 3.14159 with 2 decimals gives "3.14"; 1234.5 with 3 decimals and thousands
            // separators gives "1,234.5", so trailing zeros are not written.
            Assert.Equal(expected, v.ToStringUSA(decimals, thousands));
        }

        [Fact]
        public void FileAndStreamHelpers()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "abc", Encoding.Unicode);
                // Encoding.Unicode writes a two-byte byte-order mark, which the encoding is
                // detected from.
                Assert.Equal(Encoding.Unicode, FileUti.GetEncoding(file));
                // Two bytes of mark plus three characters of two bytes each give 8 bytes.
                Assert.Equal(8, FileUti.Size(file));
                // The MD5 hash is 16 bytes, written as 32 hexadecimal characters.
                Assert.Equal(32, FileUti.MD5(file).Length);
                using (var s = File.OpenRead(file))
                    Assert.Equal("abc", s.ReadAll());
                var ms = new MemoryStream();
                ms.Write(new byte[] { 1, 2, 3 });
                ms.Position = 0;
                Assert.Equal(new byte[] { 1, 2, 3 }, ms.ToBytes());
            }
            finally
            {
                // Deleted in finally, so the temp file is removed even when an assertion fails.
                File.Delete(file);
            }
        }
    }
}
