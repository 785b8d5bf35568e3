using System;
using System.IO;
using System.Linq;
using CommonObjectManagement;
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
using Tests.ModelManagement;
using UtilityLibrary.Tipi;
using Xunit;
using Program = SolverRuntime.Program;

namespace Tests.SolverRuntime
{
    [Collection("Model")]
    public class StoredResultsTests : ModelTestsBase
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

        // A wall 3 x 2 x 0.5 meshed 0.5 on its line restraint, its joints of friction 0.6: the
        // quads above the restrained row (W = 40500) slide at 0.6 W = 24300. The seismic pushover
        // (tolerance 1e-5) to 0.6 in steps of 0.015 halves those that do not converge as its
        // joints start to slide, the next steps taking 0.015 again: about its 40 steps, to
        // 24300 at u = 4.27e-4.
        [Fact]
        public void PushoverTakesItsStepAgainAfterAHalvedOne()
        {
            Model model = NewModel();
            Collections c = model.Collections;
            var masonry = (MasonryMaterial)c.Templates[ModelDesigner.MasonryMaterialKey];
            masonry.FrictionRatioSlidingHor = masonry.FrictionRatioSlidingVert = 0.6;
            Wall(c, 3, 0.5f, 2, 0.5f);
            c.LoadCombinations[1] = new LoadCombination { Key = 1, Name = "Masses", LimitState = LimitStateEnum.U };
            LoadTemplateManager.UpdateLoadCombinations(c);
            var an = new Analysis { Key = 1, Name = "Push", AnalysisTypeEnum = TypeAnalysisEnum.Pushover, IsSeismic = true, LoadCombinationKey = 1, Mult = 0.6, AnalysisStepSize = 0.015f,
                Method = AnalysisMethodEnum.AdaptiveControlNewtonPushover, ConvergenceTolerance = 1e-5 };
            an.States.Add(1, new AnalysisState(1, 1));
            c.Analyses.Add(1, an);

            new Program().RunAnalyses(ref model);

            var curve = DatabaseManager.database.Select<PushOverValues>(DatabaseBase.Tables.PushOverValues, 1, 1).OrderBy(o => o.Step).ToList();
            Assert.Equal(AnalysisStateExitEnum.Success, an.States[1].Exit);
            Assert.InRange(curve.Count, 41, 50);
            Assert.Equal(24300, curve.Last().Fx, 3);
            Assert.InRange(curve.Last().Ux, 4.25e-4, 4.3e-4);
        }

        // A new model: a 3 m steel column (Beam 30x50) of 10 frames fixed at its base, its top tied
        // along X by a truss of K = 3EI/L³ (each takes half of P = 10 kN along X at the top), and a
        // masonry wall 4 x 3 x 0.5 (W = 108000) of 12 quads. The seismic pushover along X (masses:
        // 0.1 W a step) runs before the nonlinear static Gravity (weights and P). What the windows
        // read: the frame response the section at x = 0.03 m, loaded with the step the toolbar
        // picks, My = P/2 (L - x); step 0 of Gravity undeformed (truss, joint); the thrust of the
        // joint at z = 1 m (the lower quads' side), N = 2/3 W, and in the pushover its shear,
        // 0.1 · 2/3 W a step, and moment about its centre (the push on the upper 2/3 W acts 1 m above it).
        [Fact]
        public void FrameSectionsStepZeroSpringsAndJointThrust()
        {
            Model model = NewModel();
            Collections c = model.Collections;
            for (int i = 0; i < 10; i++)
                ModelDesigner.TryAddGeometryFrameBy2Point(ref c, new Vector3(10, 0, 0.3f * i), new Vector3(10, 0, 0.3f * (i + 1)), 26, FrameSectionAlignmentEnum.Center);
            double k = 3 * 2.1e11 * 0.3 * Math.Pow(0.5, 3) / 12 / 27;
            var truss = new Truss { NodeKeys = new[] { ModelDesigner.GetOrAddNode(c, new Vector3(10, 0, 3)).Key, ModelDesigner.GetOrAddNode(c, new Vector3(13, 0, 3)).Key }, Spring = new Spring { K = k } };
            c.Truss.Insert(truss);
            Wall(c, 4, 0.5f);
            foreach (int node in new[] { ModelDesigner.GetOrAddNode(c, new Vector3(10, 0, 0)).Key, truss.NodeKeys[1] })
                c.NodeC.Get(node).Restrained = Enumerable.Repeat(true, 6).ToArray();
            c.LoadConditions.Add(2, new LoadCondition { Id = 2, Name = "P" });
            var comb = new LoadCombination { Key = 1, Name = "C1" };
            foreach (LoadCondition condition in c.LoadConditions.Values)
                comb.Coefficient.Columns.Add(condition.Name, typeof(CombinationCoefficientData));
            comb.Coefficient.Rows.Add(new CombinationCoefficientData(TypeDataEnum.Number, 1, TypeDataEnum.Number), new CombinationCoefficientData(TypeDataEnum.Number, 1, TypeDataEnum.Number));
            c.LoadCombinations[1] = comb;
            var p = new LoadTemplate { Key = 100, Name = "P", PurposeType = PurposeTypeEnum.PointLoad };
            p.LoadtemplateItemList.Add(1, new LoadTemplateItem { Key = 1, IdLoadCondition = 2, Value = 10000, Direction = DirectionEnum.X });
            c.Templates.Add(p.Key, p);
            c.LoadElements.Insert(new LoadElement { ElementKey = truss.NodeKeys[0], ElementType = ElementTypeEnum.Node, IdLoadTemplate = p.Key });
            var push = new Analysis { Key = 1, Name = "Push", AnalysisTypeEnum = TypeAnalysisEnum.Pushover, IsSeismic = true, LoadCombinationKey = 1, Mult = 0.3, AnalysisStepSize = 0.1f };
            var gravity = new Analysis { Key = 2, Name = "Gravity", AnalysisTypeEnum = TypeAnalysisEnum.NonLinearStatic, LoadCombinationKey = 1 };
            foreach (Analysis an in new[] { push, gravity })
            {
                an.States.Add(1, new AnalysisState(an.Key, 1));
                c.Analyses.Add(an.Key, an);
            }
            var joint = new GroupObjects { Name = "Joint" };
            foreach (Interface i in c.Interfaces.Collection.Values.Where(i => i.NodeKeys.All(n => c.Nodes.Get(n).Point.Z == 1)))
                joint.ElementKeys.Add(new KeyElementTypePair(i.Key, ElementTypeEnum.Interface));

            new Program().RunAnalyses(ref model);
            DatabaseManager.Close();

            Frame bottom = c.Frames.Collection.Values.Single(f => c.Nodes.Get(f.NodeKeys[0]).Point.Z == 0);
            dbOutputManager.GetObjectStatusRequest(2, 1, 1, ResponseTypeEnum.FrameMy, false, false);
            FrameSectionState section = c.FrameSections.Get(bottom.SectionKeys.First()).Status;
            var history = dbOutputManager.GetFrameSectionStates(2, 1, 1, section.ParentKey);
            var tie = dbOutputManager.GetSpringStates(2, 1, 1, truss.Key, ElementTypeEnum.Truss, SpringPurposeEnum.Truss, 0);
            Func<Analysis, DirectionEnum, WindowResponseTypeEnum, double[]> thrust = (an, dir, response) =>
                ResponseOperations.GetValues(c, an, an.States[1], dir, model.DBresults, joint, response, ElementTypeEnum.All, null, out _, out _);

            Assert.Equal((4, 0.03), (joint.ElementKeys.Count, Math.Round(c.FrameSections.Get(bottom.SectionKeys.First()).Abscissa, 6)));
            Assert.Equal(new[] { 0, -14850.0 }, history.Select(s => Math.Round(s.Forces[1], 1)));
            Assert.Equal(-14850, section.Forces[1], 1);
            Assert.Equal(new[] { 0, -5000.0 }, tie.Select(s => Math.Round(s.F, 1)));
            Assert.Equal(new[] { 0, 72000.0 }, thrust(gravity, DirectionEnum.Z, WindowResponseTypeEnum.Force).Select(v => Math.Round(v, 1)));
            Assert.Equal(new[] { 0, -7200, -14400, -21600.0 }, thrust(push, DirectionEnum.X, WindowResponseTypeEnum.Force).Select(v => Math.Round(v, 1)));
            Assert.Equal(new[] { 0, -7200, -14400, -21600.0 }, thrust(push, DirectionEnum.Y, WindowResponseTypeEnum.Moment).Select(v => Math.Round(v, 1)));
        }
    }
}
