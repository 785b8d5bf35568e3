using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using DBManagement;
using MatrixManager;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement;
using Objects;
using Objects.Analyses;
using Objects.ComputationalElements;
using Objects.ElementStates;
using Objects.Loads;
using Objects.Material;
using Objects.NodeStates;
using Objects.Object;
using SolverRuntime.NumericalProcedure;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using Xunit;
using Program = SolverRuntime.Program;

namespace Tests.SolverRuntime
{
    public class SolverTests
    {
        // Steel bar of n frames 1 m long (0.1 × 0.1, E = 2.1e8, w = 78.5) along axis from node 1,
        // which is fixed; the other nodes move only along the axis (or DOF free): a chain of springs
        // k = EA/L = 2.1e6 with masses m = W/g at the inner nodes and m/2 at the end.
        // Load condition 1 (self weight) has coefficient 1 in combination 1.
        private const double k = 2.1e6, W = 0.785;

        private static Model Bar(int n, Vector3 axis, int free = -1)
        {
            DatabaseManager.Init(Path.Combine(Path.GetTempPath(), "solver_" + Guid.NewGuid() + ".db"));
            var model = new Model();
            Collections c = model.Collections;
            c.Templates.Add(1, new SteelMaterial { Key = 1, E = 2.1e8, w = 78.5f });
            c.Templates.Add(2, new RectangularSectionTemplate { Key = 2, B = 0.1f, H = 0.1f, MaterialKey = 1 });
            if (free < 0)
                free = axis.X != 0 ? 0 : axis.Y != 0 ? 1 : 2;
            for (int i = 0; i <= n; i++)
            {
                var node = new Node(i + 1, axis * i);
                c.Nodes.Insert(node);
                var nc = new NodeC(node);
                for (int j = 0; j < 6; j++)
                    nc.Restrained[j] = i == 0 || j != free;
                c.NodeC.Insert(nc);
            }
            for (int i = 1; i <= n; i++)
                c.Frames.Insert(new Frame { Key = i, NodeKeys = new[] { i, i + 1 }, SectionTemplateKey = 2 });
            c.LoadConditions[1] = new LoadCondition { Id = 1, Name = "G1" };
            var comb = new LoadCombination { Key = 1, Name = "C1" };
            comb.Coefficient.Columns.Add("G1", typeof(CombinationCoefficientData));
            comb.Coefficient.Rows.Add(new CombinationCoefficientData(TypeDataEnum.Number, 1, TypeDataEnum.Number));
            c.LoadCombinations.Add(1, comb);
            return model;
        }

        private static Analysis Add(Model model, TypeAnalysisEnum type)
        {
            var an = new Analysis { Key = 1, Name = type.ToString(), AnalysisTypeEnum = type, LoadCombinationKey = 1 };
            an.States.Add(1, new AnalysisState(1, 1));
            model.Collections.Analyses.Add(1, an);
            return an;
        }

        private static double Displacement(Model model, int node)
        {
            return model.Collections.NodeC.Get(node).Status.U[2];
        }

        // Chain ground-k-m1-k-m2, k = 1000, m1 = 1, m2 = 2: det(K - λM) = 2λ² - 5000λ + 1e6,
        // λ = 250 (5 ∓ √17).
        [Theory]
        [InlineData(EigenvalueSolver.EigenSolverMethod.InverseIterationLegacyLike)]
        [InlineData(EigenvalueSolver.EigenSolverMethod.InverseIterationMassOrthogonal)]
        [InlineData(EigenvalueSolver.EigenSolverMethod.SparseBlockInverseSubspace)]
        [InlineData(EigenvalueSolver.EigenSolverMethod.SparseSubspaceIteration)]
        public void EigenpairsOfSpringMassChain(EigenvalueSolver.EigenSolverMethod method)
        {
            var ls = new LinearSystem(2);
            ls.K.Sum(0, 0, 2000); ls.K.Sum(0, 1, -1000); ls.K.Sum(1, 0, -1000); ls.K.Sum(1, 1, 1000);
            ls.M.Sum(0, 0, 1); ls.M.Sum(1, 1, 2);
            var input = new EigenvalueSolver.EigenSolverInput { LS = ls, K = ls.K, M = ls.M, NumberOfModes = 2, Method = method, MaxIterations = 500 };

            EigenResult res = new EigenvalueSolver().SolveToLegacyArrays(new Program(), input, out AnalysisStateExitEnum state);

            Assert.Equal(AnalysisStateExitEnum.Converged, state);
            double[] hand = { 250 * (5 - Math.Sqrt(17)), 250 * (5 + Math.Sqrt(17)) };
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal(hand[i], res.EigenValues[i, i], 4);
                double[] phi = { res.EigenVectors[0, i], res.EigenVectors[1, i] };
                Assert.Equal(1.0, phi[0] * phi[0] + 2 * phi[1] * phi[1], 6);
                Assert.Equal(0.0, (2000 * phi[0] - 1000 * phi[1] - hand[i] * phi[0]) / hand[i], 4);
            }
        }

        // Bar of 4 frames along X: fixed-free chain with masses m, m, m, m/2, whose eigenvalues
        // are λj = 4k/m sin²((2j-1)π/16) with modes φ(i) = sin((2j-1)πi/8): the first moves
        // (Σ mφ)² / Σ mφ² = 90.265 % of the mass along X. Modes are capped at DOFs - 2.
        [Theory]
        [InlineData(2, 2)]
        [InlineData(10, 2)]
        public void ModalAnalysisOfBar(int asked, int found)
        {
            Model model = Bar(4, Vector3.UnitX);
            Analysis an = Add(model, TypeAnalysisEnum.Modal);
            an.NumberOfEigenModes = asked;
            an.ConvergenceTolerance = 1e-6;
            var modes = new List<int>();
            var p = new Program();
            p.NewModeAnalysisEvent += (key, comb, mode) => modes.Add(mode);

            p.RunAnalyses(ref model);

            double m = W / UtilityLibrary.Matematics.Operations.g;
            var values = DatabaseManager.database.Select<ModalValues>(DatabaseBase.Tables.ModalValues, 1, 1).OrderBy(v => v.Mode).ToList();
            Assert.Equal(found, values.Count);
            for (int j = 1; j <= found; j++)
                Assert.Equal(Math.Sqrt(4 * k / m) * Math.Sin((2 * j - 1) * Math.PI / 16) / (2 * Math.PI), values[j - 1].Fn, 3);
            Assert.Equal(90.265, values[0].Mx_pcent, 2);
            Assert.Equal(AnalysisStateEnum.Executed, an.States[1].State);
        }

        // Vertical bar of 2 frames under its self weight: loads W at node 2 and W/2 at node 3,
        // so u2 = -1.5 W/k, u3 = u2 - 0.5 W/k and the support takes 1.5 W.
        [Fact]
        public void LinearStaticAnalysisOfBarUnderSelfWeight()
        {
            Model model = Bar(2, Vector3.UnitZ);
            Analysis an = Add(model, TypeAnalysisEnum.Static);

            new Program().RunAnalyses(ref model);

            Assert.Equal(AnalysisStateExitEnum.Success, an.States[1].Exit);
            Assert.Equal(-1.5 * W / k, Displacement(model, 2), 12);
            Assert.Equal(-2.0 * W / k, Displacement(model, 3), 12);
            var support = DatabaseManager.database.Select<NodeState>(DatabaseBase.Tables.NodeStates, 1, 1, 1).Single(o => o.NodeKey == 1);
            Assert.Equal(1.5 * W, support.Reactions[2], 6);
        }

        // Vertical frame 1-2 (k) beside a truss with an elastic-plastic spring (K = k/2, Fy = 0.1):
        // the self weight raised to load factor 1 puts P = W/2 on node 2 beyond yield (P = 0.3,
        // in the fourth step), so u = -(P - Fy) / k. Newton-Raphson, modified Newton with line
        // search (the tangent of the step's start: the search finds the step length 1.5), and
        // Newton-Raphson allowed one iteration (not converged at the yield step).
        [Theory]
        [InlineData(AnalysisMethodEnum.LinearElasticLoadControlNewtonRaphson, 20, AnalysisStateExitEnum.Success)]
        [InlineData(AnalysisMethodEnum.LinearElasticLoadControlModifiedNewtonRaphsonWithLineSearch, 10, AnalysisStateExitEnum.Success)]
        [InlineData(AnalysisMethodEnum.LinearElasticLoadControlNewtonRaphson, 1, AnalysisStateExitEnum.MaxIterations)]
        public void NonlinearStepsBeyondYield(AnalysisMethodEnum method, int iterations, AnalysisStateExitEnum exit)
        {
            Model model = Bar(1, Vector3.UnitZ);
            var spring = new SpringHysteretic { K = k / 2, Fy = new[] { 0.1, 0.1 } };
            model.Collections.Truss.Insert(new Truss { Key = 1, NodeKeys = new[] { 1, 2 }, Spring = spring });
            Analysis an = Add(model, TypeAnalysisEnum.Pushover);
            an.Method = method;
            an.AdapticConvergenceCriteria = ConvegenceCriteriaEnum.Norm;
            an.ConvergenceTolerance = 1e-9;
            an.MaxIterations = iterations;
            an.LineSearchTolerance = 0.1;
            an.Mult = 1;
            an.AnalysisStepSize = 0.25f;

            new Program().RunAnalyses(ref model);

            Assert.Equal(exit, an.States[1].Exit);
            if (exit == AnalysisStateExitEnum.Success)
                Assert.Equal(-(W / 2 - 0.1) / k, Displacement(model, 2), 12);
            else
                Assert.Equal((AnalysisStateEnum.ExecutedNotCompleted, 3), (an.States[1].State, an.States[1].Step));
        }

        // Wall of two masonry quads 1 × 1 × 0.5 (w = 18) in the XZ plane, the lower one on a line
        // restraint, joined by an interface of 2 rows of normal springs on each face
        // (K = E a / d = 1e6 · 0.125 / 1) and elastic sliding springs: the upper quad's weight
        // 9 rests on the 4 normal springs, u = -9 / 500000.
        private static Model Wall()
        {
            Model model = Bar(0, Vector3.UnitZ);
            Collections c = model.Collections;
            c.Nodes.Clear();
            c.NodeC.Clear();
            AddWall(c, 1, 0, WallXZ);
            return model;
        }

        internal static readonly float[,] WallXZ = { { 0, 0 }, { 1, 0 }, { 1, 1 }, { 0, 1 }, { 1, 2 }, { 0, 2 } };

        // Two masonry quads 0.5 thick (material 3: w = 18), the upper on the lower, on the nodes
        // first to first + 5 at xz in the plane y; the lower one's base is fixed and joint (without
        // one, 4 normal springs K = 125000 and sliding springs) joins them along their edge.
        internal static void AddWall(Collections c, int first, float y, float[,] xz, Interface joint = null)
        {
            c.Templates[3] = new MasonryMaterial { Key = 3, Ever = 1e6, Gd = 4e5, w = 18 };
            for (int i = 0; i < 6; i++)
                c.Nodes.Insert(new Node(first + i, new Vector3(xz[i, 0], y, xz[i, 1])));
            int[] quads = new[] { new[] { 0, 1, 2, 3 }, new[] { 3, 2, 4, 5 } }
                .Select(keys => c.Quads.Insert(new Quad { NodeKeys = keys.Select(k => first + k).ToArray(), Thickness = new[] { 0.5f, 0.5f, 0.5f, 0.5f }, MaterialKey = 3 })).ToArray();
            c.Restraints.Insert(new Restraint { NodeKeys = new[] { first, first + 1 }, Restrained = Enumerable.Repeat(true, 6).ToArray() });
            if (joint == null)
            {
                joint = new Interface();
                for (int r = 0; r < 2; r++)
                {
                    joint.Trasv_1.Add(new SpringHysteretic { K = 125000 });
                    joint.Trasv_2.Add(new SpringHysteretic { K = 125000 });
                    joint.Slid.Add(new SpringCoulomb02 { K = 100000 });
                }
                joint.SlidOutPlan.Add(new SpringCoulomb02 { K = 200000 });
            }
            joint.NodeKeys = new[] { first + 3, first + 2 };
            joint.ParentElementKey1 = quads[0];
            joint.ParentTypeElement1 = joint.ParentTypeElement2 = ElementTypeEnum.Quad;
            joint.ParentElementKey2 = quads[1];
            c.Interfaces.Insert(joint);
        }

        [Fact]
        public void LinearStaticAnalysisOfMasonryWall()
        {
            Model model = Wall();
            Analysis an = Add(model, TypeAnalysisEnum.Static);

            new Program().RunAnalyses(ref model);

            Assert.Equal(AnalysisStateExitEnum.Success, an.States[1].Exit);
            double[] u = model.Collections.Quads.Get(2).Status.U;
            Assert.Equal(-9.0 / 500000, u[2], 10);
            Assert.Equal(0.0, u[0], 12);
        }

        // A block of fill 1 × 1 × 1 (E = 2e6, w = 18) fixed at its base, under the origin, and on
        // it, joined by the mesher across what they share, a block of fill on its top face (springs
        // of E A / d = 2e6 under W = 18) or a masonry quad 1 × 1 × 0.5 in the YZ plane (W = 9) on
        // its edge x = 0 (E · 0.5 / d, d = √1.25 between the centroids): it settles straight down,
        // the joint's thrust its weight.
        [Theory]
        [InlineData(false, -18 / 2e6)]
        [InlineData(true, -9 * 1.118033989 / 1e6)]
        public void SolidJoinedByTheMesherCarriesWhatStandsOnIt(bool wall, double uz)
        {
            Model model = Bar(0, Vector3.UnitZ);
            Collections c = model.Collections;
            c.Nodes.Clear();
            c.NodeC.Clear();
            c.Templates[3] = new MasonryMaterial { Key = 3, Ever = 1e6, w = 18 };
            c.Templates[4] = new GeotecnicalMaterial { Key = 4, E = 2e6, w = 18 };
            for (int z = 0; z < 3; z++)
                for (int i = 0; i < 4; i++)
                    c.Nodes.Insert(new Node(4 * z + i + 1, new Vector3(i == 1 || i == 2 ? 1 : 0, i > 1 ? 1 : 0, z - 1)));
            c.Solids.Insert(new Solid { NodeKeys = new[] { 1, 2, 3, 4, 5, 6, 7, 8 }, MaterialKey = 4 });
            c.Restraints.Insert(new Restraint { NodeKeys = new[] { 1, 2 }, Restrained = Enumerable.Repeat(true, 6).ToArray() });
            ComputationalElement top = wall ? new Quad { NodeKeys = new[] { 5, 8, 12, 9 }, Thickness = new[] { 0.5f, 0.5f, 0.5f, 0.5f }, MaterialKey = 3 }
                : new Solid { NodeKeys = new[] { 5, 6, 7, 8, 9, 10, 11, 12 }, MaterialKey = 4 };
            if (top is Quad q)
                c.Quads.Insert(q);
            else
                c.Solids.Insert((Solid)top);
            ModelMesher.UpdateComputationalModel(c);
            Analysis an = Add(model, TypeAnalysisEnum.Static);
            string results = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "solid_" + Guid.NewGuid())).FullName;
            DatabaseManager.Init(results);

            new Program().RunAnalyses(ref model);

            Assert.Equal(AnalysisStateExitEnum.Success, an.States[1].Exit);
            Assert.Equal(1, c.Interfaces.Count);
            Assert.Equal(uz, top.Status.U[2], 10);
            Assert.Equal(0.0, top.Status.U[0], 12);
            var joint = new GroupObjects { Name = "Joint" };
            joint.ElementKeys.Add(new KeyElementTypePair(c.Interfaces.Collection.Keys.Single(), ElementTypeEnum.Interface));
            double[] thrust = ResponseOperations.GetValues(c, an, an.States[1], DirectionEnum.Z, results, joint, WindowResponseTypeEnum.Force, ElementTypeEnum.All, null, out _, out _);
            Assert.Equal(wall ? 9 : 18, Math.Abs(thrust.Last()), 6);
        }

        // Two-storey shear frame: vertical bar of 2 frames whose nodes only sway along X, each
        // storey k = 12EI/L³ = 21000, masses m at node 2, m/2 at node 3. The seismic pushover
        // along X with the inverse-triangular distribution (φ ∝ z) loads both nodes with 0.75 W
        // per unit load factor (same base shear as the uniform 1.5 W): at load factor 1,
        // u2 = 1.5 W/k, u3 = 2.25 W/k, and the curve's last point has Fx = 1.5 W.
        [Fact]
        public void SeismicPushoverOfShearFrame()
        {
            Model model = Bar(2, Vector3.UnitZ, 0);
            Analysis an = Add(model, TypeAnalysisEnum.Pushover);
            an.IsSeismic = true;
            an.TypeLoadDistribution = TypeOfLoadDistribution.Seismic;
            an.Mult = 1;
            an.AnalysisStepSize = 0.5f;
            var curve = new List<double[]>();
            var p = new Program();
            p.ValueGraphStaticAnalysisEvent += (step, time, val, dir) => curve.Add(val);

            p.RunAnalyses(ref model);

            Assert.Equal(AnalysisStateExitEnum.Success, an.States[1].Exit);
            Assert.Equal(1.5 * W / 21000, model.Collections.NodeC.Get(2).Status.U[0], 9);
            Assert.Equal(2.25 * W / 21000, model.Collections.NodeC.Get(3).Status.U[0], 9);
            PushOverValues last = DatabaseManager.database.Select<PushOverValues>(DatabaseBase.Tables.PushOverValues, 1, 1, 2).Single();
            Assert.Equal(1.5 * W, last.Fx, 6);
            Assert.Equal(2.25 * W / 21000, last.Ux, 9);
            Assert.Equal(new[] { 0.5, 1.0 }, curve.Select(v => v[0]));
        }

        // Load conditions 2, 3 ... after the self weight, with the coefficients of combination 1
        // (the first for the self weight).
        private static void Combination(Collections c, params double[] coefficients)
        {
            var comb = new LoadCombination { Key = 1, Name = "C1" };
            for (int i = 0; i < coefficients.Length; i++)
            {
                if (i > 0)
                    c.LoadConditions[i + 1] = new LoadCondition { Id = i + 1, Name = "Q" + (i + 1), MassInDirX = 1 };
                comb.Coefficient.Columns.Add(c.LoadConditions[i + 1].Name, typeof(CombinationCoefficientData));
            }
            comb.Coefficient.Rows.Add(coefficients.Select(v => (object)new CombinationCoefficientData(TypeDataEnum.Number, (float)v, TypeDataEnum.Number)).ToArray());
            c.LoadCombinations[1] = comb;
        }

        private static void Load(Collections c, PurposeTypeEnum purpose, ElementTypeEnum type, int element, int condition, double value)
        {
            var t = new LoadTemplate { Key = 100 + c.Templates.Count, Name = purpose.ToString(), PurposeType = purpose };
            t.LoadtemplateItemList.Add(1, new LoadTemplateItem { Key = 1, IdLoadCondition = condition, Value = value, Direction = DirectionEnum.Z });
            c.Templates.Add(t.Key, t);
            c.LoadElements.Insert(new LoadElement { ElementKey = element, ElementType = type, IdLoadTemplate = t.Key });
        }

        // Cantilever frame along X (L = 1, EI = 2.1e8 · 0.1⁴ / 12 = 1750), its tip free along Z and
        // about Y, self weight out of the combination: point load P = 1 on the tip times 1.5 and
        // line load q = 2 times 0.8, w = 1.5 P L³ / 3EI + 0.8 q L⁴ / 8EI.
        [Fact]
        public void LinearStaticAnalysisOfCantileverUnderPointAndLineLoads()
        {
            Model model = Bar(1, Vector3.UnitX, 2);
            Collections c = model.Collections;
            c.NodeC.Get(2).Restrained[4] = false;
            Combination(c, 0, 1.5, 0.8);
            Load(c, PurposeTypeEnum.PointLoad, ElementTypeEnum.Node, 2, 2, 1);
            Load(c, PurposeTypeEnum.LineLoad, ElementTypeEnum.Frame, 1, 3, 2);
            Analysis an = Add(model, TypeAnalysisEnum.Static);

            new Program().RunAnalyses(ref model);

            Assert.Equal(AnalysisStateExitEnum.Success, an.States[1].Exit);
            Assert.Equal(1.5 / 5250 + 1.6 / 14000, Displacement(model, 2), 10);
        }

        // Vertical bar of 2 frames: condition 2 has no loads, the point load of condition 3 is out
        // of the combination (coefficient 0), so only the self weight (coefficient g) moves it.
        [Theory]
        [InlineData(1.3)]
        public void ConditionWithoutLoadsLeavesTheSelfWeight(double g)
        {
            Model model = Bar(2, Vector3.UnitZ);
            Combination(model.Collections, g, 1.5, 0);
            Load(model.Collections, PurposeTypeEnum.PointLoad, ElementTypeEnum.Node, 3, 3, -5);
            Add(model, TypeAnalysisEnum.Static);

            new Program().RunAnalyses(ref model);

            Assert.Equal(-2.0 * g * W / k, Displacement(model, 3), 12);
            Assert.Equal(-1.5 * g * W / k, Displacement(model, 2), 12);
        }

        // Area load -4 (times 1.5) on the panel the upper quad of the wall is meshed from: on its
        // unit area it adds 6 to the weight 9 on the springs; as a vault load it acts on the
        // projection of the vertical quad on the XY plane, which is nil.
        [Theory]
        [InlineData(PurposeTypeEnum.AreaLoad, -15.0 / 500000)]
        [InlineData(PurposeTypeEnum.VaultLoad, -9.0 / 500000)]
        public void AreaLoadOnWall(PurposeTypeEnum purpose, double u)
        {
            Model model = Wall();
            Collections c = model.Collections;
            c.Quads.Get(2).ParentKey = 7;
            c.Quads.Get(2).ParentTypeElement = ElementTypeEnum.GeometryPanel;
            Combination(c, 1, 1.5);
            Load(c, purpose, ElementTypeEnum.GeometryPanel, 7, 2, -4);
            Add(model, TypeAnalysisEnum.Static);

            new Program().RunAnalyses(ref model);

            Assert.Equal(u, c.Quads.Get(2).Status.U[2], 10);
        }

        // Bar of 4 frames along X: the point load -P (times 1.5) of condition 2 on its end, taken
        // as mass along X in the share 1, adds 1.5 P / g to the mass m 3.5 of
        // the modal analysis whose mass source is the combination.
        [Theory]
        [InlineData(1)]
        public void LoadMassesInModalAnalysis(double share)
        {
            Model model = Bar(4, Vector3.UnitX);
            Combination(model.Collections, 1, 1.5);
            model.Collections.LoadConditions[2].MassInDirX = share;
            Load(model.Collections, PurposeTypeEnum.PointLoad, ElementTypeEnum.NodeC, 5, 2, -2);
            Add(model, TypeAnalysisEnum.Modal).NumberOfEigenModes = 2;

            new Program().RunAnalyses(ref model);

            double g = UtilityLibrary.Matematics.Operations.g;
            ModalValues mode = DatabaseManager.database.Select<ModalValues>(DatabaseBase.Tables.ModalValues, 1, 1).First();
            Assert.Equal((3.5 * W + share * 1.5 * 2) / g, mode.Mtot, 6);
        }
    }
}
