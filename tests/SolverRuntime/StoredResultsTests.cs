using System;
using System.IO;
using System.Linq;
using DBManagement;
using DBModelManager;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement;
using Objects;
using Objects.Analyses;
using Objects.ComputationalElements;
using Objects.Loads;
using Objects.Material;
using Objects.Object;
using Objects.Section;
using UtilityLibrary.Tipi;
using Xunit;
using Program = SolverRuntime.Program;

namespace Tests.SolverRuntime
{
    [Collection("Model")]
    public class StoredResultsTests
    {
        // A 3 m steel cantilever of three frames along X (EI = 2.1e8 · 0.1⁴ / 12 = 1750, no
        // weight) fixed at node 1 with a tip load P = 1 downwards, beside a wall of two masonry
        // quads whose upper one (weight 9) rests on the 4 normal springs (K = 125000) of their
        // interface, pushed to load factor 1 in two steps. From Results.db the windows read: the
        // pushover curve from step 0 (base shear of P and the weight, -10 λ); the thrust moment
        // about the centre of frame 1, -2.5 P λ; the history of a normal spring, -2.25 λ; that of
        // the section of frame 1 at 0.5 m, My = 2.5 P λ and w = -P x² (3L - x) / 6EI λ; the colour
        // maps of the step loaded (step 1): My, 1.5 P at the base of frame 1, and the sum of the
        // interface's normal forces, -4.5.
        [Fact]
        public void ViewersReadTheStoredSteps()
        {
            string dir = Path.Combine(Path.GetTempPath(), "HistraStored_" + Guid.NewGuid().ToString("N"));
            var model = new Model { UserFilePathAndName = Path.Combine(dir, "Cantilever.hsr") };
            DatabaseManager.Init(model.DBresults);
            Collections c = model.Collections;
            c.Templates.Add(1, new SteelMaterial { Key = 1, E = 2.1e8f });
            c.Templates.Add(2, new RectangularSectionTemplate { Key = 2, B = 0.1f, H = 0.1f, MaterialKey = 1 });
            for (int i = 0; i < 4; i++)
            {
                c.Nodes.Insert(new Node(i + 1, new Vector3(i, 0, 0)));
                var nc = new NodeC(c.Nodes.Get(i + 1));
                nc.Restrained = Enumerable.Repeat(i == 0, 6).ToArray();
                c.NodeC.Insert(nc);
                if (i > 0)
                    c.Frames.Insert(new Frame { Key = i, NodeKeys = new[] { i, i + 1 }, SectionTemplateKey = 2 });
            }
            c.FrameSections.Insert(new FrameSection { Key = 1, ParentKey = 1, Abscissa = 0.5 });
            SolverTests.AddWall(c, 5, 5, SolverTests.WallXZ);
            Interface joint = c.Interfaces.Collection.Values.Single();
            c.LoadConditions[1] = new LoadCondition { Id = 1, Name = "G1" };
            c.LoadConditions.Add(2, new LoadCondition { Id = 2, Name = "Q2" });
            var comb = new LoadCombination { Key = 1, Name = "C1" };
            comb.Coefficient.Columns.Add("G1", typeof(CombinationCoefficientData));
            comb.Coefficient.Columns.Add("Q2", typeof(CombinationCoefficientData));
            comb.Coefficient.Rows.Add(new CombinationCoefficientData(TypeDataEnum.Number, 1, TypeDataEnum.Number), new CombinationCoefficientData(TypeDataEnum.Number, 1, TypeDataEnum.Number));
            c.LoadCombinations.Add(1, comb);
            var tip = new LoadTemplate { Key = 100, Name = "P", PurposeType = PurposeTypeEnum.PointLoad };
            tip.LoadtemplateItemList.Add(1, new LoadTemplateItem { Key = 1, IdLoadCondition = 2, Value = -1, Direction = DirectionEnum.Z });
            c.Templates.Add(tip.Key, tip);
            c.LoadElements.Insert(new LoadElement { ElementKey = 4, ElementType = ElementTypeEnum.Node, IdLoadTemplate = tip.Key });
            var an = new Analysis { Key = 1, Name = "Push", AnalysisTypeEnum = TypeAnalysisEnum.Pushover, LoadCombinationKey = 1, Mult = 1, AnalysisStepSize = 0.5f };
            an.States.Add(1, new AnalysisState(1, 1));
            c.Analyses.Add(1, an);
            var group = new GroupObjects { Name = "Frame 1" };
            group.ElementKeys.Add(new KeyElementTypePair(1, ElementTypeEnum.Frame));

            new Program().RunAnalyses(ref model);
            DatabaseManager.Close();

            double[] moment = ResponseOperations.GetValues(c, an, an.States[1], DirectionEnum.Y, model.DBresults, group, WindowResponseTypeEnum.Moment, ElementTypeEnum.Frame, null, out _, out _);
            dbOutputManager.GetPushOverDataFromDB(1, 1, -1, Vector3.UnitZ, out _, out double[] shear);
            var spring = dbOutputManager.GetSpringStates(1, 1, 2, joint.Key, ElementTypeEnum.Interface, SpringPurposeEnum.AxialForceStress, 0);
            var section = dbOutputManager.GetFrameSectionStates(1, 1, 2, 1);
            dbOutputManager.GetObjectStatusRequest(1, 1, 1, ResponseTypeEnum.FrameMy, false, false);
            ModelDrawer.ResponseType = ResponseTypeEnum.FrameMy;
            float my = ModelDrawer.GetResponseValues(c)[c.Frames.Get(1)];
            ModelDrawer.ResponseType = ResponseTypeEnum.Transversal1;
            float normal = ModelDrawer.GetResponseValues(c)[joint];
            DatabaseManager.Close();
            Directory.Delete(dir, true);

            Assert.Equal(new[] { 0, -1.25, -2.5 }, moment.Select(v => Math.Round(v, 6)));
            Assert.Equal(new[] { 0, -5, -10.0 }, shear.Select(v => Math.Round(v, 6)));
            Assert.Equal(new[] { 0, -1.125, -2.25 }, spring.Select(s => Math.Round(s.F, 6)));
            Assert.Equal(new[] { 0, 1.25, 2.5 }, section.Select(s => Math.Round(s.Forces[1], 6)));
            Assert.Equal(-0.25 * 8.5 / (6 * 1750), section[2].DisplacementsSx[2], 7);
            Assert.Equal((1.5, -4.5), (Math.Round(my, 4), Math.Round(normal, 4)));
        }
    }
}
