using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DBManagement;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement.ComputationalElementsOperations;
using Objects;
using Objects.Analyses;
using Objects.ComputationalElements;
using Objects.Loads;
using Objects.Material;
using Objects.NodeStates;
using Objects.Template;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using Xunit;
using Program = SolverRuntime.Program;

namespace Tests.SolverRuntime
{
    /// <summary>The analyses the analyses window defines, run behind the licence gate.</summary>
    public class AnalysesWindowTests
    {
        private static Model NewModel()
        {
            DatabaseManager.Init(Path.Combine(Path.GetTempPath(), "window_" + Guid.NewGuid() + ".db"));
            var model = new Model();
            model.Collections.LoadConditions[1] = new LoadCondition { Id = 1, Name = "G1" };
            var comb = new LoadCombination { Key = 1, Name = "C1" };
            comb.Coefficient.Columns.Add("G1", typeof(CombinationCoefficientData));
            comb.Coefficient.Rows.Add(new CombinationCoefficientData(TypeDataEnum.Number, 1, TypeDataEnum.Number));
            model.Collections.LoadCombinations.Add(1, comb);
            return model;
        }

        private static Analysis Add(Model model, int key, TypeAnalysisEnum type)
        {
            var an = new Analysis { Key = key, Name = type.ToString(), AnalysisTypeEnum = type, LoadCombinationKey = 1 };
            an.States.Add(1, new AnalysisState(key, 1));
            model.Collections.Analyses.Add(key, an);
            return an;
        }

        // Masonry wall 4 × 3 × 0.5 (w = 18: W = 108) on a restrained base quad, joined along its
        // 4 m edge by normal springs and a sliding spring of friction 0.4 without cohesion. The
        // seismic pushover along X (uniform: base shear / weight = load factor) keeps the weight
        // on and cannot pass 0.4 W: the step to 0.45 finds no equilibrium. The capacity curve
        // follows the wall's corners.
        [Fact]
        public void FrictionCapsTheSlidingOfAWall()
        {
            Model model = NewModel();
            Collections c = model.Collections;
            var joint = new Interface();
            joint.Trasv_1.Add(new SpringHysteretic { K = 1e6 });
            joint.Trasv_2.Add(new SpringHysteretic { K = 1e6 });
            joint.Slid.Add(new SpringCoulomb02 { K = 1e5, Friction = 0.4 });
            joint.SlidOutPlan.Add(new SpringCoulomb02 { K = 1e5, Friction = 0.4 });
            SolverTests.AddWall(c, 1, 0, new float[,] { { 0, -1 }, { 4, -1 }, { 4, 0 }, { 0, 0 }, { 4, 3 }, { 0, 3 } }, joint);
            Analysis an = Add(model, 1, TypeAnalysisEnum.NonLinearStatic);
            an.IsSeismic = true;
            an.Mult = 1;
            an.AnalysisStepSize = 0.05f;
            an.MasterPoint = -10;

            new Program().RunAnalyses(ref model);

            Assert.NotEqual(AnalysisStateExitEnum.Success, an.States[1].Exit);
            Assert.Equal(0.4 * 108, an.States[1].Fmax, 4);
            var curve = DatabaseManager.database.Select<PushOverValues>(DatabaseBase.Tables.PushOverValues, 1, 1).OrderBy(o => o.Step).ToList();
            Assert.Equal(9, curve.Count);
            Assert.All(curve.Skip(1), o => Assert.True(o.Ux > 0));
            Assert.Equal(0.4 * 108, curve.Last().Fx, 4);
        }

        // A block held by friction 0.4 (the wall above on its joint, after its gravity analysis) or
        // by an elastic-plastic truss (node 2 of mass 1 along X, Fy = 0.4 g), under a ground
        // acceleration a = 0.8 g for t0 = 0.3 s, then at rest until 1 s (Seismic time history): it
        // slides at -(a - 0.4 g) until t0, then stops at 2 t0, having slid u = -(a - 0.4 g) t0² =
        // -0.036 g (the wall's joint, elastic before it slides, adds 4 %), and keeps that slip: its
        // spring unloads with K from it.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SlipIsKeptAfterAGroundPulse(bool truss)
        {
            Model model = NewModel();
            Collections c = model.Collections;
            double g = UtilityLibrary.Matematics.Operations.g;
            if (truss)
                Oscillator(c, new SpringHysteretic { K = 1e5, Fy = new[] { 0.4 * g, 0.4 * g } });
            else
            {
                var joint = new Interface();
                joint.Trasv_1.Add(new SpringHysteretic { K = 1e6 });
                joint.Trasv_2.Add(new SpringHysteretic { K = 1e6 });
                joint.Slid.Add(new SpringCoulomb02 { K = 1e5, Friction = 0.4 });
                joint.SlidOutPlan.Add(new SpringCoulomb02 { K = 1e5, Friction = 0.4 });
                SolverTests.AddWall(c, 1, 0, new float[,] { { 0, -1 }, { 4, -1 }, { 4, 0 }, { 0, 0 }, { 4, 3 }, { 0, 3 } }, joint);
            }
            Add(model, 1, TypeAnalysisEnum.Static);
            var pulse = new LoadDynamicFunction { Key = 50, Name = "pulse" };
            foreach (var (time, value) in new[] { (0f, 1f), (0.3f, 1f), (0.3f, 0f), (1f, 0f) })
                pulse.Values.Add(new LoadDynamicFunctionItem { Time = time, Value1 = value });
            c.Templates.Add(50, pulse);
            Analysis an = Add(model, 2, TypeAnalysisEnum.Seismic);
            an.InitialAnalysisKey = 1;
            an.DynamicLoads.Add(1, new DynamicLoad { Key = 1, LoadFunctionKey = 50, ScaleFactor = (float)(0.8 * g) });
            an.AnalysisStepSize = 0.01f;
            an.MasterPoint = -10;
            var history = new List<double>();
            var p = new Program();
            p.ValueGraphDynamicAnalysisEvent += (step, time, ux, uy, uz, fx, fy, fz) => history.Add(ux);

            p.RunAnalyses(ref model);

            Assert.Equal(AnalysisStateExitEnum.Success, an.States[1].Exit);
            Assert.InRange(history.Last() / (-0.036 * g), 0.95, 1.05);
        }

        // Oscillator: node 2 moves along X only, on a spring k = 1000 to the fixed node 1, with
        // the mass m = 1 of condition Q2's load g (the mass source), ω = √(k/m). The step load
        // P = 10 (condition P's load 1 times the scale factor) from rest, in equilibrium at the
        // start: u = P/k (1 - e^(-ξωt)(cos ωd t + ξ/√(1-ξ²) sin ωd t)), first peak at Td/2 =
        // π/ωd, P/k (1 + e^(-ξπ/√(1-ξ²))); Rayleigh damping on a single mode at the frequency ω.
        [Theory]
        [InlineData(0.0)]
        [InlineData(5.0)]
        public void TimeHistoryOfOscillatorUnderStepLoad(double xi)
        {
            Model model = NewModel();
            Collections c = model.Collections;
            Oscillator(c, new SpringHysteretic { K = 1000 });
            c.LoadConditions.Add(3, new LoadCondition { Id = 3, Name = "P" });
            Load(c, 3, 1, DirectionEnum.X);
            double w = Math.Sqrt(1000.0), z = xi / 100, wd = w * Math.Sqrt(1 - z * z), dt = 2 * Math.PI / w / 200;
            var function = new LoadDynamicFunction { Key = 50, Name = "step" };
            function.Values.Add(new LoadDynamicFunctionItem { Time = 0, Value1 = 1 });
            function.Values.Add(new LoadDynamicFunctionItem { Time = (float)(1.2 * 2 * Math.PI / wd), Value1 = 1 });
            c.Templates.Add(50, function);
            Analysis an = Add(model, 1, TypeAnalysisEnum.Transient);
            an.DynamicLoads.Add(1, new DynamicLoad { Key = 1, LoadConditionKey = 3, LoadFunctionKey = 50, ScaleFactor = 10 });
            an.AnalysisStepSize = (float)dt;
            an.setInitialAccelerations = true;
            an.DampingCriterion = DampingCriterionEnum.SingleMode;
            an.DampingRatio1 = (float)xi;
            an.FirstFrequency = (float)(w / (2 * Math.PI));
            var history = new List<double[]>();
            var p = new Program();
            p.ValueGraphDynamicAnalysisEvent += (step, time, ux, uy, uz, fx, fy, fz) => history.Add(new[] { time, ux, fx });

            p.RunAnalyses(ref model);

            Assert.Equal(AnalysisStateExitEnum.Success, an.States[1].Exit);
            double[] peak = history.OrderByDescending(o => o[1]).First();
            Assert.Equal(0.01 * (1 + Math.Exp(-z * Math.PI / Math.Sqrt(1 - z * z))), peak[1], 4);
            Assert.InRange(peak[0], Math.PI / wd - dt, Math.PI / wd + dt);
            Assert.Equal(1000 * peak[1], peak[2], 6);
            var stored = DatabaseManager.database.Select<NodeState>(DatabaseBase.Tables.NodeStates, 1, 1, history.IndexOf(peak) + 1).Single(o => o.NodeKey == 2);
            Assert.Equal(peak[1], stored.U[0], 8);
        }

        // An elastic-plastic truss made as the constitutive-law window makes it (K 4000, k1 400,
        // fy 10, unloading stiffness k2 other than K) holds node 2 (mass 1, along X) under
        // P = 5, half its yield force, raised in 1 s and taken off in the next (Transient, 5 %
        // damping): it stays elastic, u = P / K at the top (the ramp's dynamics add 1 %), and
        // comes back to 0 without a residual.
        [Theory]
        [InlineData(2000.0)]
        [InlineData(8000.0)]
        public void SpringBelowItsYieldForceStaysElastic(double k2)
        {
            Model model = NewModel();
            Collections c = model.Collections;
            Oscillator(c, SpringOperations.GetSpring(SpringTypeEnum.ElastoPlasticType, Cyclic_AnyLoad.IstresiType.Kinematic, 4000, 400, k2, 10, 10, 1, 1, 0, 1, 1, 1, 1));
            c.LoadConditions.Add(3, new LoadCondition { Id = 3, Name = "P" });
            Load(c, 3, 1, DirectionEnum.X);
            var function = new LoadDynamicFunction { Key = 50, Name = "ramp" };
            foreach (var (time, value) in new[] { (0f, 0f), (1f, 1f), (2f, 0f), (3f, 0f) })
                function.Values.Add(new LoadDynamicFunctionItem { Time = time, Value1 = value });
            c.Templates.Add(50, function);
            Analysis an = Add(model, 1, TypeAnalysisEnum.Transient);
            an.DynamicLoads.Add(1, new DynamicLoad { Key = 1, LoadConditionKey = 3, LoadFunctionKey = 50, ScaleFactor = 5 });
            an.AnalysisStepSize = 0.01f;
            an.DampingCriterion = DampingCriterionEnum.SingleMode;
            an.DampingRatio1 = 5;
            an.FirstFrequency = (float)(Math.Sqrt(4000.0) / (2 * Math.PI));
            var history = new List<double>();
            var p = new Program();
            p.ValueGraphDynamicAnalysisEvent += (step, time, ux, uy, uz, fx, fy, fz) => history.Add(ux);

            p.RunAnalyses(ref model);

            Assert.Equal(AnalysisStateExitEnum.Success, an.States[1].Exit);
            Assert.InRange(history.Max() / (5 / 4000.0), 0.97, 1.03);
            Assert.InRange(history.Last(), -1e-5, 1e-5);
        }

        // Two-storey shear frame (steel bars 1 m long along Z, 0.1 × 0.1: storeys k = 12EI/L³ =
        // 21000 along X, masses m at node 2 and m/2 at node 3 from the weights W; axial Z motion
        // free and stiff): its first mode is φ = (1, √2), with 97 % of the mass along X. The
        // seismic pushover along X, its base shear 1.5 W at load factor 1, spread by mode 1 of
        // the modal analysis: as masses times it (Modal, Push with the single mode or the modes
        // up to 85 % of the mass), the top storey takes (√2 - 1) 1.5 W; as its displacements
        // (Displacement), (2 - √2) 1.5 W. The first storey's drift is 1.5 W / k.
        [Theory]
        [InlineData(TypeOfLoadDistribution.Modal, PushModalTypeEnum.PushModalSingleMode, 1.414213562)]
        [InlineData(TypeOfLoadDistribution.Push, PushModalTypeEnum.PushModalSingleMode, 1.414213562)]
        [InlineData(TypeOfLoadDistribution.Push, PushModalTypeEnum.PushModalMassType, 1.414213562)]
        [InlineData(TypeOfLoadDistribution.Displacement, PushModalTypeEnum.PushModalSingleMode, 1.585786438)]
        public void ModalDistributionsOfShearFrame(TypeOfLoadDistribution distribution, PushModalTypeEnum push, double top)
        {
            Model model = NewModel();
            Collections c = model.Collections;
            c.Templates.Add(1, new SteelMaterial { Key = 1, E = 2.1e8, w = 78.5f });
            c.Templates.Add(2, new RectangularSectionTemplate { Key = 2, B = 0.1f, H = 0.1f, MaterialKey = 1 });
            for (int i = 0; i < 3; i++)
            {
                var node = new Node(i + 1, new Vector3(0, 0, i));
                c.Nodes.Insert(node);
                var nc = new NodeC(node);
                for (int j = 0; j < 6; j++)
                    nc.Restrained[j] = i == 0 || (j != 0 && j != 2);
                c.NodeC.Insert(nc);
            }
            for (int i = 1; i <= 2; i++)
                c.Frames.Insert(new Frame { Key = i, NodeKeys = new[] { i, i + 1 }, SectionTemplateKey = 2 });
            Add(model, 1, TypeAnalysisEnum.Modal).NumberOfEigenModes = 2;
            Analysis an = Add(model, 2, TypeAnalysisEnum.NonLinearStatic);
            an.IsSeismic = true;
            an.TypeLoadDistribution = distribution;
            an.PushModal_ModalAnalysisKey = 1;
            an.PushModal_Type = push;
            an.PushModalMassMin = 85;
            an.Mult = 1;

            new Program().RunAnalyses(ref model);

            const double W = 0.785, k = 21000;
            Assert.Equal(AnalysisStateExitEnum.Success, an.States[1].Exit);
            Assert.Equal(1.5 * W / k, c.NodeC.Get(2).Status.U[0], 9);
            Assert.Equal(1.5 * W / k * top, c.NodeC.Get(3).Status.U[0], 9);
        }

        // Node 2 moving along X only, on a truss of spring to the fixed node 1, with the mass 1 of
        // condition Q2's load g (the mass source, in combination 1).
        private static void Oscillator(Collections c, Spring spring)
        {
            for (int i = 0; i < 2; i++)
            {
                var node = new Node(i + 1, new Vector3(i, 0, 0));
                c.Nodes.Insert(node);
                var nc = new NodeC(node);
                for (int j = 0; j < 6; j++)
                    nc.Restrained[j] = i == 0 || j != 0;
                c.NodeC.Insert(nc);
            }
            c.Truss.Insert(new Truss { Key = 1, NodeKeys = new[] { 1, 2 }, Spring = spring });
            c.LoadConditions.Add(2, new LoadCondition { Id = 2, Name = "Q2", MassInDirX = 1 });
            c.LoadCombinations[1].Coefficient.Columns.Add("Q2", typeof(CombinationCoefficientData));
            c.LoadCombinations[1].Coefficient.Rows[0]["Q2"] = new CombinationCoefficientData(TypeDataEnum.Number, 1, TypeDataEnum.Number);
            Load(c, 2, -UtilityLibrary.Matematics.Operations.g, DirectionEnum.Z);
        }

        private static void Load(Collections c, int condition, double value, DirectionEnum direction)
        {
            var t = new LoadTemplate { Key = 100 + c.Templates.Count, Name = "L" + condition, PurposeType = PurposeTypeEnum.PointLoad };
            t.LoadtemplateItemList.Add(1, new LoadTemplateItem { Key = 1, IdLoadCondition = condition, Value = value, Direction = direction });
            c.Templates.Add(t.Key, t);
            c.LoadElements.Insert(new LoadElement { ElementKey = 2, ElementType = ElementTypeEnum.NodeC, IdLoadTemplate = t.Key });
        }
    }
}
