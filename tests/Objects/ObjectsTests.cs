using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelLibrary.Wizard.Bridge;
using Objects;
using Objects.Analyses;
using Objects.Loads;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.Objects
{
    [Collection("Model")]
    public class ObjectsTests
    {
        class Close : IEqualityComparer<(double, double, double)>
        {
            /// <summary>
            /// The sum of the absolute differences of all three components must stay under 1e-5.
            /// </summary>
            public bool Equals((double, double, double) a, (double, double, double) b) => Math.Abs(a.Item1 - b.Item1) + Math.Abs(a.Item2 - b.Item2) + Math.Abs(a.Item3 - b.Item3) < 1e-5;
            public int GetHashCode((double, double, double) a) => 0;
        }

        static Model ModelWith(params Vector3[] points)
        {
            var model = new Model(WizardEnum.HISTRAWizard, true);
            for (int i = 0; i < points.Length; i++)
                model.Collections.Nodes.Insert(new Node(i + 1, points[i]));
            return model;
        }

        [Fact]
        public void BridgeTakesItsGeometryFromTheWizard()
        {
            Model.wizardBridge = new global::ModelLibrary.Wizard.WizardBridge();
            Model.wizardBridge.DataList.AddRange(new object[] { new BridgeDefinition { Width = 8 },
                new Abutment { b2 = 3, H = 5 }, new Span { L = 10, f = 2, Tb = 0.8f }, new Pier { b2 = 2, H = 6.5f },
                new Span { L = 12, f = 3, Tb = 0.8f }, new Abutment { b2 = 3, H = 5 } });
            var bridge = new Bridge();
            bridge.GetVertexKeysList().Add(7);

            bridge.InitFromWizard();

            // L = 3 + 10 + 2 + 12 + 3 = 30, B is the bridge width, H the tallest support, 6.5.
            Assert.Equal((30f, 8f, 6.5f), (bridge.L, bridge.B, bridge.H));
            Assert.Equal(ElementTypeEnum.bridge, bridge.TypeElem);
            // Vertex keys added before InitFromWizard are kept.
            Assert.Equal(new[] { 7 }, bridge.VertexKeys);
        }

        // Sides 3, 4, 5 (right angle at node 1): area 6, volume = area times mean thickness.
        [Theory]
        [InlineData(0.1f, 0.2f, 0.6f, 1.8)]
        public void VertexGeometryAndVolume(float t0, float t1, float t2, double volume)
        {
            ModelWith(new Vector3(0, 0, 0), new Vector3(3, 0, 0), new Vector3(3, 4, 0));
            var v = new Vertex(0, ElementTypeEnum.NotDefined, 1, new[] { 1, 2, 3 }, new[] { Vector3.UnitZ, Vector3.UnitZ, Vector3.UnitZ }, new[] { t0, t1, t2 });

            Assert.True(v.SetGeometry(SolverCall: true));

            Assert.Equal(new[] { 3.0, 4.0, 5.0 }, v.Length);
            Assert.Equal(0, v.Cos[1], 6);
            // Centroid ((0 + 3 + 3) / 3, (0 + 0 + 4) / 3, 0) = (2, 4/3, 0).
            Assert.Equal((2, 4.0 / 3, 0), (v.G.X, v.G.Y, v.G.Z), new Close());
            Assert.Equal(Vector3.UnitZ, v.ReferenceSystem.e3);
            Assert.Equal(volume, v.GetVolume(), 5);
        }

        [Fact]
        public void DegenerateVertexIsRefused()
        {
            ModelWith(new Vector3(0, 0, 0), new Vector3(0, 0, 0), new Vector3(3, 4, 0));
            var v = new Vertex(0, ElementTypeEnum.NotDefined, 1, new[] { 1, 2, 3 }, new[] { Vector3.UnitZ, Vector3.UnitZ, Vector3.UnitZ }, new[] { 0.1f, 0.1f, 0.1f });
            // Two coincident nodes give a zero-length side, so the geometry is refused.
            Assert.False(v.SetGeometry());
        }

        // Unit square, thickness 0.5, unit weight 20: weight 10 lumped on the corners; a unit
        // rotation about Z through G moves corner 0 by (0.5, -0.5, 0), the warping by ±1 on e3.
        [Fact]
        public void QuadGeometryWeightsAndShapeFunctions()
        {
            ModelWith(new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 1, 0));
            var q = new Quad(new Bridge(), 1, new[] { 1, 2, 3, 4 }, new Vector3[4], new[] { 0.5f, 0.5f, 0.5f, 0.5f });
            Assert.True(q.SetGeometry());
            q.ComputeWeights(20);

            Assert.Equal(new[] { 1.0, 1, 1, 1 }, q.Length);
            Assert.Equal(new[] { 10.0, 10, 10, 2.5, 2.5, 5, 10 }, q.P);
            double[] f1 = null, f2 = null, f3 = null, f4 = null, n1 = null, n2 = null, n3 = null, n4 = null;
            var pts = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 1, 0) };
            q.ShapeFunction(5, -1, pts, q.G, ref f1, ref f2, ref f3, ref f4, ref n1, ref n2, ref n3, ref n4);
            Assert.Equal(new[] { 0.5, -0.5, 0 }, f1);
            q.ShapeFunction(6, -1, pts, q.G, ref f1, ref f2, ref f3, ref f4, ref n1, ref n2, ref n3, ref n4);
            Assert.Equal((1.0, -1.0), (f1[2], f2[2]));
            q.Status.U[0] = 1;
            q.Status.U[6] = 0.5;
            // Node index 1 warps by −1 per unit, so 0.5 moves it −0.5 in Z on top of the unit X
            // translation.
            Assert.Equal(new Vector3(1, 0, -0.5f), q.GetNodeDisplacement()[1]);
        }

        [Fact]
        public void AnalysisReportsItsStatesAndCombinations()
        {
            var combos = new SortedList<int, LoadCombination>();
            var lc = new LoadCombination { Key = 4, Name = "ULS", LimitState = LimitStateEnum.U };
            lc.Coefficient.Columns.Add("SubComboName", typeof(string));
            lc.Coefficient.Columns.Add("G1", typeof(CombinationCoefficientData));
            foreach (var (sub, g) in new[] { ("fav", 1.0f), ("unfav", 1.3f) })
            {
                DataRow r = lc.Coefficient.NewRow();
                r["SubComboName"] = sub;
                r["G1"] = new CombinationCoefficientData(TypeDataEnum.Number, g, TypeDataEnum.Number);
                lc.Coefficient.Rows.Add(r);
            }
            combos.Add(lc.Key, lc);
            var an = new Analysis { Key = 2, Name = "Push", LoadCombinationKey = 4, AnalysisTypeEnum = TypeAnalysisEnum.Pushover };
            // One state per coefficient row, numbered from 1.
            for (int i = 1; i <= lc.NumSubCombination(); i++)
                an.States.Add(i, new AnalysisState(an.Key, i));
            an.States[2].Exit = AnalysisStateExitEnum.MaxIterations;
            var lines = an.States[2].SetExitDescription(7, 10);
            an.SetDirectionComboBoxSimple(3);

            // State 2 picks the second row, "unfav", so sub-combination numbers are 1-based.
            Assert.Equal("Push (ULS - unfav)", an.GetName(combos, 2));
            Assert.Equal(1.3, lc.GetCoefficient(2, "G1"), 6);
            // SetExitDescription records step 7, and a run stopped at max iterations still counts
            // as executed.
            Assert.Equal((7, AnalysisStateEnum.ExecutedNotCompleted, true), (an.States[2].Step, an.States[2].State, an.States[2].IsExecuted()));
            Assert.False(an.States[1].IsExecuted());
            Assert.Contains("Maximum number of iterations reached", string.Join("\n", lines));
            Assert.Equal((DirectionEnum.Y, new Vector3(0, -1, 0), 3), (an.GetDirectionEnum(), an.GetDirection(), an.GetDirectionComboBoxItem(an)));
        }
    }
}
