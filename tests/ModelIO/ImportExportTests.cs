using System;
using System.IO;
using System.Linq;
using CommonIDEControls.CustomStandard;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using Objects.Material;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.ModelIO
{
    [Collection("Model")]
    public class ImportExportTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "HistraIO_" + Guid.NewGuid().ToString("N"));

        // A wall of two faces (a 3DFACE and a polyface mesh of one face, sharing an edge) and a tie rod.
        const string Dxf = "0\nSECTION\n2\nENTITIES\n"
            + "0\n3DFACE\n8\nWall\n10\n0\n20\n0\n30\n0\n11\n2\n21\n0\n31\n0\n12\n2\n22\n0\n32\n3\n13\n0\n23\n0\n33\n3\n"
            + "0\nPOLYLINE\n8\nWall\n66\n1\n70\n64\n"
            + "0\nVERTEX\n8\nWall\n10\n2\n20\n0\n30\n0\n70\n192\n0\nVERTEX\n8\nWall\n10\n4\n20\n0\n30\n0\n70\n192\n"
            + "0\nVERTEX\n8\nWall\n10\n4\n20\n0\n30\n3\n70\n192\n0\nVERTEX\n8\nWall\n10\n2\n20\n0\n30\n3\n70\n192\n"
            + "0\nVERTEX\n8\nWall\n10\n0\n20\n0\n30\n0\n70\n128\n71\n1\n72\n2\n73\n3\n74\n4\n0\nSEQEND\n"
            + "0\nLINE\n8\nTie\n10\n0\n20\n0\n30\n3\n11\n4\n21\n0\n31\n3\n0\nENDSEC\n0\nEOF\n";

        /// <summary>
        /// The instance line shifts the part by 10 along X, so node 5 at (2, 0, 1) lands at (12, 0,
        /// 1).
        /// </summary>
        const string Inp = "*Heading\n*Part, name=Panel\n*Node\n1, 0., 0., 0.\n2, 1., 0., 0.\n3, 1., 0., 1.\n4, 0., 0., 1.\n5, 2., 0., 1.\n"
            + "*Element, type=S4R\n1, 1, 2, 3, 4\n*Element, type=S3\n2, 2, 5, 3\n*Element, type=B31\n3, 4, 3\n*End Part\n"
            + "*Assembly, name=Assembly\n*Instance, name=Panel-1, part=Panel\n10., 0., 0.\n*End Instance\n*End Assembly\n";

        public ImportExportTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        static Collections NewModel()
        {
            var c = new Model(WizardEnum.WizardOpen, true).Collections;
            // The faces read from the files must end up on this material, key 1.
            c.Templates.Add(1, new MasonryMaterial { Key = 1, Name = "Brick" });
            return c;
        }

        [Fact]
        public void DxfIsImportedAndExportedAgain()
        {
            Collections c = NewModel();
            string path = Write("wall.dxf", Dxf);
            Assert.True(DxfIO.ReadLayers(c, path));
            // The Tie layer is marked as truss before the read, so its line becomes a truss rather
            // than a frame.
            c.Layers.Collection.Values.Single(l => l.Name == "Tie").DxfLine = DxfLineEnum.truss;
            var rs = new ReferenceSystem();
            // Origin (0, 10, 0) with scale 100: the corner (4, 0, 3) becomes (400, 10, 300).
            rs.Set(Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ, new Vector3(0, 10, 0));
            int ended = 0;
            DxfIO.EndingEventHandler onEnd = () => ended++;
            // EndingEvent is static and the handler is removed after the save. The read raises it
            // once and the save once, hence 2.
            DxfIO.EndingEvent += onEnd;

            DxfIO.ReadFromFile(c, path, 100, rs, DxfNormalEnum.AsDrawn);
            string exported = Path.Combine(dir, "out.dxf");
            DxfIO.SaveDxf(c, exported, new object[] { SaveQuadDxfEnum.Face3D, 1f, 5 });
            DxfIO.EndingEvent -= onEnd;
            Collections again = NewModel();
            DxfIO.ReadLayers(again, exported);
            // The exported file is already at full size, so it is read back at scale 1 with no
            // offset. No layer is marked truss here, so the tie comes back as a frame.
            DxfIO.ReadFromFile(again, exported, 1, new ReferenceSystem(), DxfNormalEnum.AsDrawn);

            // The two faces share the edge x = 2, and the tie ends on existing corners, so 4 + 2
            // nodes.
            Assert.Equal((6, 2, 1, 2), (c.Nodes.Count, c.Quads.Count, c.Truss.Count, ended));
            Assert.Equal(new Vector3(400, 10, 300), c.Nodes.Get(c.Quads.Get(2).NodeKey3).Point);
            Assert.Equal(1, c.Quads.Get(1).MaterialKey);
            Assert.Equal((6, 2, 1), (again.Nodes.Count, again.Quads.Count, again.Frames.Count));
            Assert.Equal(new Vector3(400, 10, 300), again.Nodes.Get(again.Quads.Get(2).NodeKey3).Point);
        }

        [Fact]
        public void InpInstancesAreImported()
        {
            Collections c = NewModel();
            string path = Write("panel.inp", Inp);

            Assert.True(InpIO.ReadInstances(c, path));
            InpIO.ReadFromFile(c, path, 1, new ReferenceSystem(), DxfNormalEnum.AsDrawn);

            Assert.Equal((5, 2, 1), (c.Nodes.Count, c.Quads.Count, c.Frames.Count));
            // The triangle is stored as a quad whose last node repeats the third: 2, 5, 3, 3.
            Assert.Equal(new[] { 2, 5, 3, 3 }, c.Quads.Get(2).NodeKeys);
            Assert.Equal(new Vector3(12, 0, 1), c.Nodes.Get(5).Point);
            Assert.Equal("Panel-1", c.Layers.Get(c.Frames.Get(1).LayerKey).Name);
        }

        [Theory]
        [InlineData("wall.dxf", null)]
        [InlineData("wall.dxf", "a drawing\nof no kind\n")]
        [InlineData("panel.inp", null)]
        [InlineData("panel.inp", "*Heading\nno nodes\n")]
        public void MissingOrForeignFileIsRefused(string name, string content)
        {
            Collections c = NewModel();
            // A null content means the file is never written, so the path does not exist.
            string path = content == null ? Path.Combine(dir, name) : Write(name, content);
            int layers = c.Layers.Count;

            bool read = name.EndsWith(".dxf") ? DxfIO.ReadLayers(c, path) : InpIO.ReadInstances(c, path);

            Assert.False(read);
            // A refused file must add no layers.
            Assert.Equal(layers, c.Layers.Count);
        }
    }
}
