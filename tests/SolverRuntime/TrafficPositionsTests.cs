using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommonObjectManagement;
using DBManagement;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelLibrary.Wizard;
using ModelLibrary.Wizard.Bridge;
using ModelManagement;
using ModelManagement.GeometryElementsOperations;
using Objects;
using Objects.Analyses;
using Objects.ComputationalElements;
using Objects.Loads;
using Objects.Material;
using UtilityLibrary.Tipi;
using Xunit;
using Program = SolverRuntime.Program;

namespace Tests.SolverRuntime
{
    [Collection("Model")]
    public class TrafficPositionsTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "HistraTraffic_" + Guid.NewGuid().ToString("N"));
        readonly WizardBridge bridge = Model.wizardBridge;

        public void Dispose()
        {
            DatabaseManager.Close();
            Model.wizardBridge = bridge;
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        // A bridge of one span L long, a vehicle point load -2 (condition "Vehicle") on node 1 and
        // schema S1 (vehicle coefficient 0.75) of the given positions; a nonlinear static
        // analysis of the serviceability combination generated from them.
        private Model Traffic(float length, int positions)
        {
            Model.wizardBridge = new WizardBridge();
            Model.wizardBridge.DataList.Add(new Span { L = length });
            var model = new Model { UserFilePathAndName = Path.Combine(dir, "Bridge.hsr") };
            Collections c = model.Collections;
            c.LoadConditions[2] = new LoadCondition { Id = 2, Name = "Vehicle", TypeData = TypeDataEnum.Vehicle };
            var axle = new LoadTemplate { Key = 50, Name = "Axle", PurposeType = PurposeTypeEnum.PointLoad };
            axle.LoadtemplateItemList.Add(1, new LoadTemplateItem { Key = 1, IdLoadCondition = 2, Value = -2, Direction = DirectionEnum.Z });
            c.Templates.Add(50, axle);
            c.LoadElements.Insert(new LoadElement { ElementKey = 1, ElementType = ElementTypeEnum.Node, IdLoadTemplate = 50 });
            c.Templates.Add(51, new Schema { Key = 51, Name = "S1", VehicleCoeff = 0.75f, NumPositionsDefined = positions });
            c.LoadCombinations[1] = new LoadCombination { Key = 1, Name = "SLE", LimitState = LimitStateEnum.SLE_Deformation };
            c.Analyses[1] = new Analysis { Key = 1, Name = "Traffic", AnalysisTypeEnum = TypeAnalysisEnum.NonLinearStatic, LoadCombinationKey = 1 };
            DatabaseManager.Init(model.DBresults);
            return model;
        }

        // Simply supported deck of two steel frames (0.1 × 0.1, EI = 1750) over the span L = 10;
        // five positions every L/4 put the load P = 0.75 · 2 on a support, inside the first frame,
        // on the midspan node, inside the second frame, on the other support. Midspan deflection
        // with the load at a: P a (3L² - 4a²) / 48EI for a ≤ L/2, symmetric.
        [Fact]
        public void InfluenceLineOfMidspanDisplacement()
        {
            Model model = Traffic(10, 5);
            Collections c = model.Collections;
            c.Templates.Add(1, new SteelMaterial { Key = 1, E = 2.1e8 });
            c.Templates.Add(2, new RectangularSectionTemplate { Key = 2, B = 0.1f, H = 0.1f, MaterialKey = 1 });
            for (int i = 0; i <= 2; i++)
            {
                var node = new Node(i + 1, new Vector3(5 * i, 0, 0));
                c.Nodes.Insert(node);
                var nc = new NodeC(node);
                for (int j = 0; j < 4; j++)
                    nc.Restrained[j] = i != 1 && (j > 0 || i == 0);
                c.NodeC.Insert(nc);
            }
            for (int i = 1; i <= 2; i++)
                c.Frames.Insert(new Frame { Key = i, NodeKeys = new[] { i, i + 1 }, SectionTemplateKey = 2 });
            var midspan = new ModelPoint { Point = new Vector3(5, 0, 0), ElementKey = 2, ElementType = ElementTypeEnum.Node };
            c.ModelPoints.Insert(midspan);
            c.Analyses[1].ActiveModelPoints.Add(midspan.Key, true);
            LoadTemplateManager.UpdateLoadCombinations(c);

            new Program().RunAnalyses(ref model);

            // The influence-line window's data: the analyses listed, a state per position of the
            // schema, the abscissa of each position and the last value of the response there.
            Analysis an = c.GetNonLinearStaticAnalysesExecuted().Values.Single();
            LoadCombination lc = c.LoadCombinations[an.LoadCombinationKey];
            var states = new SortedList<int, AnalysisState>();
            for (int i = 1; i <= lc.Coefficient.Rows.Count; i++)
            {
                int schema = -1, position = -1;
                BridgeOperations.GetPositionVehicleLoad(c, lc, i, ref schema, ref position);
                states.Add(position, an.States[i]);
            }
            var s1 = (Schema)c.Templates[51];
            double[] x = states.Keys.Select(p => s1.GetAbscissaFirstCorsia(p)).ToArray();
            double[] y = states.Values.Select(st => ResponseOperations.GetValues(c, an, st, DirectionEnum.Z, model.DBresults, null,
                WindowResponseTypeEnum.Displacement, ElementTypeEnum.Node, midspan, out _, out _).Last()).ToArray();

            Assert.Equal(new[] { 0, 2.5, 5, 7.5, 10 }, x);
            for (int i = 0; i < x.Length; i++)
            {
                double a = Math.Min(x[i], 10 - x[i]);
                Assert.Equal(-1.5 * a * (300 - 4 * a * a) / (48 * 1750), y[i], 7);
            }
        }

        // Upper quad of a wall (1 × 1 in the XZ plane, weight 9) on the 4 normal springs of its
        // interface (K = 125000 each) and a bridge 2 long of five positions: the load from the
        // top-left corner moved by 0.5 to the middle of the quad's top edge adds 1.5 to the weight
        // (u = -10.5 / 500000); moved by 1.5 and 2 it lies on no element and is logged.
        [Fact]
        public void LoadMovedOntoAQuadOrOffTheStructure()
        {
            Model model = Traffic(2, 5);
            Collections c = model.Collections;
            SolverTests.AddWall(c, 1, 0, SolverTests.WallXZ);
            c.LoadElements.Get(1).ElementKey = 6;
            c.LoadConditions[1] = new LoadCondition { Id = 1, Name = "G1" };
            LoadTemplateManager.UpdateLoadCombinations(c);
            c.Analyses[1].AnalysisTypeEnum = TypeAnalysisEnum.Static;
            var log = new List<string>();
            var p = new Program();
            p.LogAnalysisEvent += log.Add;

            foreach (AnalysisState st in c.Analyses[1].States.Values.Where(st => st.Combination != 2))
                st.State = AnalysisStateEnum.Executed;
            p.RunAnalyses(ref model);
            Assert.Equal(-10.5 / 500000, c.Quads.Get(2).Status.U[2], 10);
            Assert.Empty(log.Where(s => s.Contains("not applied")));

            foreach (AnalysisState st in c.Analyses[1].States.Values)
                st.State = st.Combination >= 4 ? AnalysisStateEnum.NotExecutedToBeExecute : AnalysisStateEnum.Executed;
            p.RunAnalyses(ref model);
            Assert.Equal(2, log.Count(s => s.Contains("Load 1 (Axle, Z) on Node 6: not applied")));
        }
    }
}
