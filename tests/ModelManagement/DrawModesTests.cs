using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement;
using Objects;
using Objects.ComputationalElements;
using Objects.Material;
using UtilityLibrary.Tipi;
using XNALibrary;
using Xunit;

namespace Tests.ModelManagement
{
    [Collection("Model")]
    public class DrawModesTests : ModelTestsBase
    {
        // A new model of the program with a drum (no drawing mode makes drums).
        Model NewModel(out Drum drum)
        {
            Model model = NewModel();
            var c = model.Collections;
            // The drum stands at x = 20 with radius 3, away from the other drawings. The opening
            // drawn later cuts it.
            drum = new Drum { NodeKey1 = ModelDesigner.GetOrAddNode(c, new Vector3(20, 0, 0)).Key, NodeKey2 = ModelDesigner.GetOrAddNode(c, new Vector3(20, 0, 3)).Key,
                Ray1 = 3, Ray2 = 3, ThicknessBottom = 0.5f, ThicknessTop = 0.5f, MaterialKey = ModelDesigner.MasonryMaterialKey };
            c.Drums.Insert(drum);
            // The drum is meshed here, so its quad count before the opening can be compared after.
            ModelMesher.UpdateComputationalModel(c);
            return model;
        }

        // The picks of one drawing in mode (the mode switch clears the points), and what the last made.
        static Element Draw(Collections c, ModeOfUseEnum mode, params Vector3[] points)
        {
            // Picks left from the previous drawing would otherwise count toward this one.
            ModelDesigner.Nodes.Clear();
            // ToList runs Design for every pick in order. Last on a lazy Select over an array can
            // evaluate only the final point.
            return points.Select(p => ModelDesigner.Design(c, mode, p)).ToList().Last();
        }

        [Fact]
        public void EachDrawModeMakesItsElementAndTheMeshUpdateMeshesIt()
        {
            var c = NewModel(out Drum drum).Collections;
            int drumQuads = drum.QuadKeys.Count, meshes = 0;
            // Each drawing must raise the event exactly once. Meshing inside the handler lets
            // later modes find the earlier elements meshed.
            ModelOperations.UpdateComputationalModelEventHandler mesh = () => { meshes++; ModelMesher.UpdateComputationalModel(c); };
            ModelOperations.UpdateComputationalModelEvent += mesh;
            var made = new List<Element>();
            try
            {
                made.Add(Draw(c, ModeOfUseEnum.DRAW_GEOMETRY_BY_TWO_POINTS, new Vector3(4, 0, 3), Vector3.Zero));
                made.Add(Draw(c, ModeOfUseEnum.DRAW_TO_LINE_RESTRAINT, Vector3.Zero, new Vector3(4, 0, 0)));
                made.Add(Draw(c, ModeOfUseEnum.DRAW_ARCH, new Vector3(0, 5, 0), new Vector3(4, 5, 0)));
                made.Add(Draw(c, ModeOfUseEnum.DRAW_SURFACE_BARREL_VAULT_BY_3_POINT, new Vector3(0, 10, 3), new Vector3(4, 10, 3), new Vector3(4, 14, 3)));
                made.Add(Draw(c, ModeOfUseEnum.DRAW_GEOMETRY_BY_TWO_POINTS2, new Vector3(8, 0, 0), new Vector3(8, 0, 3)));
                made.Add(Draw(c, ModeOfUseEnum.DRAW_GEOMETRY_1_POINT, new Vector3(12, 0, 3)));
                made.Add(Draw(c, ModeOfUseEnum.DRAW_TRUSS, new Vector3(0, 5, 0), new Vector3(4, 5, 0)));
                made.Add(Draw(c, ModeOfUseEnum.DRAW_FIBER_BY_BRUSH, new Vector3(0, 0, 3), new Vector3(4, 0, 3)));
                made.Add(Draw(c, ModeOfUseEnum.DRAW_OPENING_SURFACE_BY_3_POINT, new Vector3(23, 0, 1), new Vector3(20, 3, 1), new Vector3(20, 3, 2)));
            }
            finally
            {
                ModelOperations.UpdateComputationalModelEvent -= mesh;
            }

            Assert.Equal(made.Count, meshes);
            var panel = (GeometryPanel)made[0];
            // Corners picked as (4, 0, 3) and (0, 0, 0) give nodes from the bottom edge, in the
            // order the picks went.
            Assert.Equal(new[] { new Vector3(4, 0, 0), Vector3.Zero, new Vector3(0, 0, 3), new Vector3(4, 0, 3) }, panel.NodeKeys.Select(k => c.Nodes.Get(k).Point));
            Assert.NotEmpty(panel.QuadKeys);
            Assert.All(panel.QuadKeys, k => Assert.Equal((ModelDesigner.MasonryMaterialKey, 0.5f), (c.Quads.Get(k).MaterialKey, c.Quads.Get(k).Thickness[0])));
            // The restraint is drawn along the panel's base, so there is one restraint per quad
            // with two nodes at Z = 0.
            Assert.Equal(panel.QuadKeys.Count(k => c.Quads.Get(k).NodeKeys.Count(n => c.Nodes.Get(n).Point.Z == 0) == 2),
                c.Restraints.Collection.Values.Count(r => r.ParentKey == made[1].Key && r.ParentTypeElement == ElementTypeEnum.GeometryLineRestraint));
            Assert.NotEmpty(((Arch)made[2]).QuadKeys);
            Assert.NotEmpty(((BarrelVault)made[3]).QuadKeys);
            Assert.Equal(new Vector3(0, 14, 3), c.Nodes.Get(((BarrelVault)made[3]).NodeKeys[3]).Point);
            Assert.Single(((GeometryFrame)made[4]).FrameKeys);
            var column = (GeometryFrame)made[5];
            // A column picked at its top (12, 0, 3) gets its base at Z = 0.
            Assert.Equal(new Vector3(12, 0, 0), c.Nodes.Get(column.Node1).Point);
            Assert.Single(column.FrameKeys);
            Assert.All(new[] { (ComputationalElement)made[6], (ComputationalElement)made[7] }, e => Assert.All(e.NodeKeys, k => Assert.NotNull(c.NodeC.Get(k))));
            var opening = (Opening)made[8];
            // Seen from the drum axis at (20, 0), the picks (23, 0, 1) and (20, 3, 1) lie at 0°
            // and 90°. The third pick sets the top at 2.
            Assert.Equal((0f, 90f, 1f, 2f), (opening.Alfa1, opening.Alfa2, opening.Zbottom, opening.Ztop));
            Assert.Equal(new[] { opening.Key }, drum.OpeningKeys);
            Assert.True(drum.QuadKeys.Count < drumQuads);

            ModelSelector.Deselect(c);
            // A pick inside the panel selects the panel and a single node.
            ModelDesigner.SelectAt(c, new Vector3(1.9f, 0, 1.4f), 600);
            Assert.Equal(new Element[] { panel }, ModelDesigner.ElementsSelected.OfType<GeometryElement>());
            Assert.Single(ModelDesigner.ElementsSelected.OfType<Node>());
        }

        // The picks of one drawing in mode as the view takes them: snapped as a view 600 pixels high shows them, then drawn.
        static Element Pick(Collections c, ModeOfUseEnum mode, params Vector3[] points)
        {
            ModelDesigner.Nodes.Clear();
            // Snap runs before Design, as in the view, and may move p.
            return points.Select(p => { ModelSnapOperations.Snap(c, ref p, 600); return ModelDesigner.Design(c, mode, p); }).ToList().Last();
        }

        [Fact]
        public void PicksInTheViewSnapOnlyToWhatShowsWithinTheTolerance()
        {
            var c = MeshedWall().Collections;
            ModelDrawer.ZoomAll(c, ViewDirectionEnum.ViewXZ);
            var panel = (GeometryPanel)Pick(c, ModeOfUseEnum.DRAW_GEOMETRY_BY_TWO_POINTS, new Vector3(3, 0, 0), new Vector3(5, 0, 3));
            var column = (GeometryFrame)Pick(c, ModeOfUseEnum.DRAW_GEOMETRY_1_POINT, new Vector3(7, 0, 3));
            // (5.02, 0, 3.03) snaps to the panel corner (5, 0, 3). Nothing shows near (9, 0, 1),
            // so that pick stays where it is.
            var frame = (GeometryFrame)Pick(c, ModeOfUseEnum.DRAW_GEOMETRY_BY_TWO_POINTS2, new Vector3(5.02f, 0, 3.03f), new Vector3(9, 0, 1));

            Assert.Equal(new[] { new Vector3(3, 0, 0), new Vector3(5, 0, 0), new Vector3(5, 0, 3), new Vector3(3, 0, 3) }, panel.NodeKeys.Select(k => c.Nodes.Get(k).Point));
            Assert.Equal((new Vector3(7, 0, 0), new Vector3(7, 0, 3)), (c.Nodes.Get(column.Node1).Point, c.Nodes.Get(column.Node2).Point));
            Assert.Equal((new Vector3(5, 0, 3), new Vector3(9, 0, 1)), (c.Nodes.Get(frame.Node1).Point, c.Nodes.Get(frame.Node2).Point));
        }

        // File > New: the camera as the program starts it, then fitted to the empty model as AutoZoom does.
        [Fact]
        public void OnANewEmptyModelAWallPanelIsDrawnFromItsTwoCorners()
        {
            var c = NewModel().Collections;
            // A fresh camera keeps the view left by an earlier test from changing the snap
            // tolerance.
            ModelDrawer.Camera = new Camera();
            ModelDrawer.ZoomAll(c, ViewDirectionEnum.ViewXZ);
            var panel = (GeometryPanel)Pick(c, ModeOfUseEnum.DRAW_GEOMETRY_BY_TWO_POINTS, Vector3.Zero, new Vector3(5, 0, 3));
            Assert.Equal(new[] { Vector3.Zero, new Vector3(5, 0, 0), new Vector3(5, 0, 3), new Vector3(0, 0, 3) }, panel.NodeKeys.Select(k => c.Nodes.Get(k).Point));
        }

        // File > Open: a 4 x 3 wall read from its file, the view set up as InitModelEvents does (fitted in plan, a new
        // view's direction); picks 4.5 and 18 cm (5 and 20 px of the 600 px high view) beside its node at (4, 0, 0).
        [Theory]
        [InlineData(0.045f, true)]
        [InlineData(0.18f, false)]
        public void OnAnOpenedModelAPickSnapsToANodeOnlyWithinTheTolerance(float offset, bool snaps)
        {
            Model model = NewModel();
            Wall(model.Collections, 4);
            string file = Path.Combine(dir, "Wall.hsr");
            SaveModelOperations.SaveModel(model, dir, file);
            var opened = new Model(WizardEnum.WizardOpen, false);
            Assert.True(OpenModelOperations.OpenModel(ref opened, file, dir, false, false));
            ModelDrawer.Camera = new Camera();
            ModelDrawer.ZoomAll(opened.Collections, ViewDirectionEnum.XY);
            ModelDesigner.Nodes.Clear();
            Vector3 picked = new Vector3(4, -offset, 0), p = picked;
            Assert.Equal((snaps, snaps ? new Vector3(4, 0, 0) : picked), (ModelSnapOperations.Snap(opened.Collections, ref p, 600), p));
        }

        [Fact]
        public void ADrawnFibreTakesTheMaterialOfTheModesFibre()
        {
            var c = NewModel().Collections;
            // New keys go after the largest existing one, so they clash with no template.
            int key = c.Templates.Keys.Max() + 1;
            c.Templates.Add(key, new FiberMaterial { Key = key, Thickness = 0.001f });
            c.Templates.Add(key + 1, new FiberMaterial { Key = key + 1, Thickness = 0.002f });
            // Drawn holds the element each mode copies from. It is shared, so its material key is
            // reset in finally.
            var drawn = (Fiber)ModelDesigner.Drawn[ModeOfUseEnum.DRAW_FIBER_BY_BRUSH];
            drawn.MaterialKey = key + 1;
            try
            {
                var fiber = (Fiber)Draw(c, ModeOfUseEnum.DRAW_FIBER_BY_BRUSH, Vector3.Zero, new Vector3(4, 0, 0));
                // The thickness comes from the chosen fibre material: 0.002.
                Assert.Equal((key + 1, 0.002f), (fiber.MaterialKey, fiber.Thickness[0]));
            }
            finally
            {
                drawn.MaterialKey = -1;
            }
        }

        [Fact]
        public void PointsThatMakeNoElementLeaveTheModelAsItWas()
        {
            var c = NewModel(out _).Collections;
            int meshes = 0;
            ModelOperations.UpdateComputationalModelEventHandler mesh = () => meshes++;
            ModelOperations.UpdateComputationalModelEvent += mesh;
            try
            {
                Assert.Null(Draw(c, ModeOfUseEnum.DRAW_GEOMETRY_BY_TWO_POINTS, new Vector3(0, 5, 0), new Vector3(4, 5, 0)));
                Assert.Null(Draw(c, ModeOfUseEnum.DRAW_GEOMETRY_1_POINT, new Vector3(0, 5, 0)));
                // The arch's two picks are the same point.
                Assert.Null(Draw(c, ModeOfUseEnum.DRAW_ARCH, new Vector3(0, 5, 0), new Vector3(0, 5, 0)));
            }
            finally
            {
                ModelOperations.UpdateComputationalModelEvent -= mesh;
            }
            // Picks that make no element return null and raise no mesh update.
            Assert.Equal(0, meshes);
            // Only the drum's two nodes remain, so the failed picks left no nodes behind.
            Assert.Equal(2, c.Nodes.Collection.Values.Count(n => n.IsGeometric));
        }
    }
}
