using System;
using System.IO;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement;
using Objects;
using Objects.Analyses;
using Objects.Loads;
using Objects.Material;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.ModelLibrary
{
    [Collection("Model")]
    public class ModelFileTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "HistraModelTests_" + Guid.NewGuid().ToString("N"));

        public ModelFileTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ModelIsSavedAndOpenedAgain()
        {
            var model = new Model(WizardEnum.WizardArch, true);
            var c = model.Collections;
            foreach (var p in new[] { new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 0, 3), new Vector3(0, 0, 3) })
                c.Nodes.Insert(new Node("", p));
            c.Templates.Add(1, new MasonryMaterial { Key = 1, Name = "Brick", w = 18, Ever = 1500 });
            var q = new Quad(new Bridge(), 1, new[] { 1, 2, 3, 4 }, new Vector3[4], new[] { 0.4f, 0.4f, 0.4f, 0.4f });
            // A key listed on side 2 must survive the save and the reopen.
            q.Interfaces[2].Add(9);
            c.Quads.Insert(q);
            c.LoadConditions[1] = new LoadCondition { Id = 1, Name = "Dead", GammaUnfavSTR = 1.3, MassInDirX = 1 };
            var an = new Analysis { Key = 1, Name = "Modal", AnalysisTypeEnum = TypeAnalysisEnum.Modal, NumberOfEigenModes = 6 };
            an.States.Add(1, new AnalysisState(1, 1) { State = AnalysisStateEnum.Executed, Step = 6 });
            c.Analyses.Add(1, an);
            int progress = 0;
            // ValueEvent is static, so the handler is removed after the save. The last value
            // reported is 1.
            DBModelManager.dbModelManager.ValueEventHandler onValue = (s, e) => progress = (int)e.value;
            SaveModelOperations.ValueEvent += onValue;
            string file = Path.Combine(dir, "Arch.hsr");

            SaveModelOperations.SaveModel(model, dir, file);
            SaveModelOperations.ValueEvent -= onValue;
            var opened = new Model(WizardEnum.WizardOpen, false);
            // Opening also makes the opened model the instance that Model.GetIstance returns.
            bool ok = OpenModelOperations.OpenModel(ref opened, file, dir, false, false);

            Assert.True(ok);
            Assert.Equal(1, progress);
            Assert.Same(opened, Model.GetIstance());
            // The opened model was created as WizardOpen, so WizardArch must come from the file.
            // The name is the file name without ".hsr".
            Assert.Equal((WizardEnum.WizardArch, "Arch"), (opened.Wizard, opened.UserFileNameWithoutExtension));
            var oc = opened.Collections;
            Assert.Equal(new Vector3(2, 0, 3), oc.Nodes.Get(3).Point);
            Assert.Equal(18f, ((MasonryMaterial)oc.Templates[1]).w);
            Assert.Equal(new[] { 1, 2, 3, 4 }, oc.Quads.Get(1).NodeKeys);
            Assert.Equal(new[] { 9 }, oc.Quads.Get(1).Interfaces[2]);
            Assert.Equal((1.3, 1.0), (oc.LoadConditions[1].GammaUnfavSTR, oc.LoadConditions[1].MassInDirX));
            Assert.Equal((AnalysisStateEnum.Executed, 6), (oc.Analyses[1].States[1].State, oc.Analyses[1].States[1].Step));
            // SetGeometry works from the reopened nodes. Sides 1-2, 2-3, 3-4 and 4-1 of the 2 × 3
            // wall give 2, 3, 2, 3.
            Assert.True(oc.Quads.Get(1).SetGeometry());
            Assert.Equal(new[] { 2.0, 3, 2, 3 }, oc.Quads.Get(1).Length);
        }

        [Fact]
        public void OpenedModelLoadsItsTextures()
        {
            Directory.CreateDirectory(Path.Combine(dir, OpenModelOperations.TexturesDir));
            // A 4 × 2 image is placed in the textures folder under the model's folder.
            using (var bmp = new System.Drawing.Bitmap(4, 2))
                bmp.Save(Path.Combine(dir, OpenModelOperations.TexturesDir, "brick.png"), System.Drawing.Imaging.ImageFormat.Png);
            var c = new Model(WizardEnum.HISTRAWizard, true).Collections;
            c.Templates.Add(1, new MasonryMaterial { Key = 1, TextureFileName = "brick.png" });
            // A texture file that does not exist leaves Texture null, and the other materials
            // still load.
            c.Templates.Add(2, new MasonryMaterial { Key = 2, TextureFileName = "missing.png" });
            // The vertex uses material 1, so each of its textures must be that same texture
            // object.
            var v = new Vertex(0, ElementTypeEnum.NotDefined, 1, new[] { 1, 2, 3 }, new Vector3[3], new float[3]);
            c.Vertices.Insert(v);
            var device = new Microsoft.Xna.Framework.Graphics.GraphicsDevice();

            new DBModelManager.dbModelManager().UpdateTextureCollection(dir, c, device);

            var texture = ((MasonryMaterial)c.Templates[1]).Texture;
            Assert.Equal((4, 2, device), (texture.Width, texture.Height, texture.GraphicsDevice));
            Assert.Null(((MasonryMaterial)c.Templates[2]).Texture);
            Assert.All(v.Textures, t => Assert.Same(texture, t));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("not a model")]
        [InlineData("<Other><Collections/></Other>")]
        public void MissingOrForeignFileIsRefused(string content)
        {
            string file = Path.Combine(dir, "Bad.hsr");
            // With no content no file is written, and the message says "not found". Plain text and
            // XML with another root both give "Not a model file".
            if (content != null)
                File.WriteAllText(file, content);
            string message = null;
            DBModelManager.dbModelManager.MessageEventHandler handler = (s, e) => message = e.Message;
            OpenModelOperations.MessageEvent += handler;
            var model = new Model(WizardEnum.WizardOpen, false);

            Assert.False(OpenModelOperations.OpenModel(ref model, file, dir, false, false));
            OpenModelOperations.MessageEvent -= handler;
            Assert.Contains(content == null ? "not found" : "Not a model file", message);
        }
    }
}
