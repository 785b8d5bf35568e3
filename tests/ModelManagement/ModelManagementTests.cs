using System;
using System.IO;
using System.Linq;
using CommonObjectManagement;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement;
using ModelManagement.Analyses;
using ModelManagement.ComputationalElementsOperations;
using ModelManagement.GeometryElementsOperations;
using ModelManagement.Load;
using Objects;
using Objects.Analyses;
using Objects.ElementStates;
using Objects.ComputationalElements;
using Objects.Loads;
using Objects.Object;
using Objects.Others;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.ModelManagement
{
    [Collection("Model")]
    public class ModelManagementTests : ModelTestsBase
    {
        [Fact]
        public void LoadCombinationsAreGeneratedFromConditionsAndSchemas()
        {
            var c = NewModel().Collections;
            c.LoadConditions[1] = new LoadCondition { Id = 1, Name = "G1", GammaUnfavSTR = 1.3, GammaFavSTR = 1 };
            c.LoadConditions.Add(2, new LoadCondition { Id = 2, Name = "Traffic", TypeData = TypeDataEnum.Vehicle, GammaUnfavSTR = 1.35 });
            c.Templates.Add(10, new Schema { Key = 10, Name = "S1", VehicleCoeff = 0.75f, NumPositionsDefined = 2 });
            c.Templates.Add(11, new Schema { Key = 11, Name = "S2", VehicleCoeff = 1, NumPositionsDefined = 1 });
            c.LoadCombinations[1] = new LoadCombination { Key = 1, Name = "ULS", LimitState = LimitStateEnum.SLU_ALL };
            c.LoadCombinations.Add(2, new LoadCombination { Key = 2, Name = "User", LimitState = LimitStateEnum.U });
            var an = new Analysis { Key = 1, Name = "Static", LoadCombinationKey = 1 };
            c.Analyses.Add(1, an);

            LoadTemplateManager.UpdateLoadCombinations(c);

            // S1 defines 2 vehicle positions and S2 defines 1, giving 3 sub-combination rows: S1,
            // S1, S2.
            var uls = c.LoadCombinations[1].Coefficient;
            Assert.Equal(3, uls.Rows.Count);
            Assert.Equal(new object[] { "S1", "S1", "S2" }, uls.Rows.Cast<System.Data.DataRow>().Select(r => r["Schema"]).ToArray());
            Assert.Equal(1.3f, ((CombinationCoefficientData)uls.Rows[0]["G1"]).Value);
            var traffic = (CombinationCoefficientData)uls.Rows[1]["Traffic"];
            // The vehicle coefficient combines the condition's factor with the schema factor, 1.35
            // × 0.75 = 1.0125, written with the invariant culture.
            Assert.Equal("Vehicle*" + (1.35f * 0.75f).ToString(System.Globalization.CultureInfo.InvariantCulture), LoadTemplateManager.GetCoefficient(c.LoadConditions[2], traffic));
            // A user combination (limit state U) starts every condition at 1, not at its gamma.
            Assert.Equal(1f, ((CombinationCoefficientData)c.LoadCombinations[2].Coefficient.Rows[0]["G1"]).Value);
            // The analysis gets one state per sub-combination, keyed 1 to 3.
            Assert.Equal(new[] { 1, 2, 3 }, an.States.Keys);
            int schema = -1, position = -1;
            BridgeOperations.GetPositionVehicleLoad(c, c.LoadCombinations[1], 2, ref schema, ref position);
            // Sub-combination 2 is the second row of S1, so it yields schema key 10, position 2.
            Assert.Equal((10, 2), (schema, position));
            // The Excel row shows the count of sub-combinations and the bare condition gamma,
            // without the schema factor.
            Assert.Equal(new object[] { "ULS", "SLU_ALL", "3", "1.3", "Vehicle*1.35" }, LoadCombinationOperations.GetExcelInputValues(c, c.LoadCombinations[1], c.LoadConditions, 2));
        }

        [Fact]
        public void UserCombinationKeepsItsCoefficientsAndStatesFollowTheSubCombinations()
        {
            var c = NewModel().Collections;
            c.LoadConditions[1] = new LoadCondition { Id = 1, Name = "G1" };
            var user = new LoadCombination { Key = 1, Name = "User", LimitState = LimitStateEnum.U };
            c.LoadCombinations[1] = user;
            // Builds the coefficient table so that row 0 exists before it is edited below.
            LoadTemplateManager.UpdateLoadCombination(c, user);
            ((CombinationCoefficientData)user.Coefficient.Rows[0]["G1"]).Value = 0.8f;
            c.LoadConditions.Add(2, new LoadCondition { Id = 2, Name = "Q" });
            var an = new Analysis { Key = 1, LoadCombinationKey = 1 };
            an.States.Add(1, new AnalysisState(1, 1));
            an.States.Add(2, new AnalysisState(1, 2));
            c.Analyses.Add(1, an);

            LoadTemplateManager.UpdateLoadCombinations(c);

            // The user's own 0.8 survives the update, while the newly added condition Q enters at
            // 1.
            Assert.Equal(0.8f, ((CombinationCoefficientData)user.Coefficient.Rows[0]["G1"]).Value);
            Assert.Equal(1f, ((CombinationCoefficientData)user.Coefficient.Rows[0]["Q"]).Value);
            // State 2 is dropped because the user combination has a single sub-combination.
            Assert.Equal(new[] { 1 }, an.States.Keys);
        }

        [Fact]
        public void WallIsMeshedWithInterfacesAndRestraints()
        {
            bool ended = false;
            ModelMesher.EndTaskEventHandler onEnd = () => ended = true;
            // EndTaskEvent is static, so the handler is removed straight after meshing to keep it
            // from firing in other tests.
            ModelMesher.EndTaskEvent += onEnd;
            var c = MeshedWall().Collections;
            ModelMesher.EndTaskEvent -= onEnd;

            Assert.True(ended);
            Assert.Equal(6, c.Quads.Count);
            Assert.Equal(12, c.Nodes.Count);
            // Six quads on a 2 × 3 grid: 3 × 4 = 12 nodes and 3 + 4 = 7 shared edges, each
            // carrying one interface.
            Assert.Equal(7, c.Interfaces.Count);
            Assert.Equal(2, c.Restraints.Count);
            Assert.All(c.Quads.Collection.Values, q => Assert.True(q.SetGeometry()));
            // The total area 6 times the 0.4 thickness.
            Assert.Equal(6.0 * 0.4, c.Quads.Collection.Values.Sum(q => q.GetVolume()), 5);
            // The panel lists its quads in the same order as the quad collection's keys.
            Assert.Equal(c.GeometryPanels.Collection.Values.First().QuadKeys, c.Quads.Collection.Keys);
        }

        [Fact]
        public void ArchIsMeshedOnItsCircle()
        {
            var c = NewModel().Collections;
            var arch = new Arch { NodeKeys = new[] { ModelDesigner.GetOrAddNode(c, Vector3.Zero).Key, ModelDesigner.GetOrAddNode(c, new Vector3(4, 0, 0)).Key }, QuadLengthMax = 0.5f, QuadNumMin = 10, IsRestrainedAtNode1 = true };
            arch.SetProperties(ModelDesigner.MasonryMaterialKey, Vector3.Zero, new Vector3(4, 0, 0), FrameSectionAlignmentEnum.Center, FrameSectionAlignmentEnum.Center, default(ShapeArchEnum), 2, 1, ThicknessLawEnum.Constant, 0.3f, 0.3f);
            c.Archs.Insert(arch);

            ModelMesher.UpdateComputationalModel(c);

            // Arc length π × 2 ≈ 6.28 at 0.5 per quad rounds up to 13 segments, above QuadNumMin
            // 10, and there are two quads across the section.
            Assert.Equal(13 * 2, c.Quads.Count);
            // Every node lies at radius 2 from (2, 0, 0) in the XZ plane.
            Assert.All(c.Nodes.Collection.Values, n => Assert.Equal(2, Math.Sqrt((n.X - 2) * (n.X - 2) + n.Z * n.Z), 4));
            Assert.Equal(2, c.Restraints.Count);
            // There are 13 interfaces between the two layers and 12 joints along each of them.
            Assert.Equal(13 + 12 * 2, c.Interfaces.Count);
        }

        [Fact]
        public void ElementsAreSelectedByGroupMaterialAndName()
        {
            Model model = MeshedWall();
            var c = model.Collections;
            var group = new GroupObjects { Name = "Wall" };
            GroupObjectOperations.AddInCollection(model.PathSessionDir, ref c, group, 0, true);
            group.ElementKeys.Add(new KeyElementTypePair(c.GeometryPanels.GetFirstKey(), ElementTypeEnum.GeometryPanel));

            ModelSelector.SelectObjectsByGroup(model, group);
            // The six quads of the panel plus the panel itself.
            Assert.Equal(7, ModelSelector.CollectionsDirectSelected.Quads.Count + ModelSelector.CollectionsDirectSelected.GeometryPanels.Count);
            Assert.True(File.Exists(Path.Combine(model.PathSessionDir, GroupObjectOperations.GroupsFileName)));

            ModelSelector.Deselect(c);
            ModelSelector.SelectObjectsByMaterial(c, ModelDesigner.MasonryMaterialKey);
            Assert.Equal(6, ModelSelector.CollectionsDirectSelected.Quads.Count);
            c.Quads.Get(3).Name = "Key stone";
            // Name search matches a substring: "stone" finds "Key stone".
            Assert.Same(c.Quads.Get(3), ModelSelector.SelectByName(ref c, "stone").Single());
        }

        [Fact]
        public void FramesAreDrawnMeshedAndUnlocked()
        {
            Model model = NewModel();
            var c = model.Collections;
            int k1 = ModelDesigner.TryAddGeometryFrameBy2Point(ref c, Vector3.Zero, new Vector3(0, 0, 3), 5, FrameSectionAlignmentEnum.Center);
            int k2 = ModelDesigner.TryAddGeometryFrameBy2Point(ref c, new Vector3(0, 0, 3), new Vector3(4, 0, 3), 5, FrameSectionAlignmentEnum.Center);
            // Drawing the beam again in reverse is refused with key 0 and adds no node.
            Assert.Equal(0, ModelDesigner.TryAddGeometryFrameBy2Point(ref c, new Vector3(4, 0, 3), new Vector3(0, 0, 3), 5, FrameSectionAlignmentEnum.Center));
            Assert.Equal(3, c.Nodes.Count);
            int calls = 0;
            ModelOperations.UpdateComputationalModelEventHandler remesh = () => { calls++; ModelMesher.UpdateComputationalModel(model.Collections); };
            // The static event is detached afterwards; the handler here does the meshing that the
            // call asks for.
            ModelOperations.UpdateComputationalModelEvent += remesh;
            ModelOperations.UpdateComputationalModel(model, true);
            ModelOperations.UpdateComputationalModelEvent -= remesh;

            Assert.Equal(1, calls);
            Assert.Equal(2, c.Frames.Count);
            Assert.Equal(3, c.NodeC.Count);
            var column = new GroupObjects();
            column.ElementKeys.Add(new KeyElementTypePair(k1, ElementTypeEnum.GeometryFrame));
            var beam = new GroupObjects();
            beam.ElementKeys.Add(new KeyElementTypePair(k2, ElementTypeEnum.GeometryFrame));
            // The only node shared by column and beam is the column's top, (0, 0, 3).
            Assert.Equal(new[] { c.GeometryFrames.Get(k1).Node2 }, ModelOperations.FindListNodeBetweenTwoGroups(ref c, column, beam));

            File.WriteAllText(model.DBresults, "results");
            model.IsLocked = true;
            var an = new Analysis { Key = 1 };
            an.States.Add(1, new AnalysisState(1, 1) { State = AnalysisStateEnum.Executed });
            c.Analyses.Add(1, an);
            ModelOperations.UnlockModel(model);
            // Unlocking deletes the results file and sends executed states back to be run.
            Assert.False(model.IsLocked || File.Exists(model.DBresults));
            Assert.Equal(AnalysisStateEnum.NotExecutedToBeExecute, an.States[1].State);
        }

        [Fact]
        public void DrawerCameraAndColourMap()
        {
            var c = MeshedWall().Collections;
            bool asked = false;
            // Records true only when both the map flag and the limits flag are raised.
            ModelDrawer.UpdateColorMapEventHandler onMap = (map, limits) => asked = map && limits;
            ModelDrawer.UpdateColorMapEvent += onMap;
            ModelDrawer.SetResponseType(ResponseTypeEnum.DisplacementsZ, true);
            ModelDrawer.UpdateColorMapEvent -= onMap;
            ModelDrawer.ZoomAll(c, ViewDirectionEnum.ViewXZ);

            Assert.True(asked);
            Assert.Equal(new Vector3(1, 0, 1.5f), ModelDrawer.Camera.Target);
            // The half-diagonal of the 2 × 3 wall, √13 / 2, seen under a half-angle of π/8.
            Assert.Equal(Math.Sqrt(13) / 2 / Math.Sin(Math.PI / 8), ModelDrawer.Camera.Distance, 3);
            // ViewXZ places the camera on the −Y side of the target.
            Assert.Equal(new Vector3(1, 0, 1.5f) - Vector3.UnitY * ModelDrawer.Camera.Distance, ModelDrawer.Camera.Position);

            XNALibrary.Geometry.Patch.ClearMapValues();
            int i = 0;
            foreach (Quad q in c.Quads.Collection.Values)
                q.Status.U[2] = i++;
            var values = ModelDrawer.GetResponseValues(c);
            Assert.Equal(5f, values[c.Quads.Collection.Values.Last()]);
            Assert.Equal(UtilityLibrary.DefaultValues.ColorMap.Last().Color, ModelDrawer.GetColor(5));
            Assert.Equal(UtilityLibrary.DefaultValues.ColorMap.First().Color, ModelDrawer.GetColor(0));
            // The response type is static and is reset so that later tests start from NONE.
            ModelDrawer.SetResponseType(ResponseTypeEnum.NONE, false);

        }

        [Fact]
        public void EmptyModelHasNothingToRunOrToFrame()
        {
            Model model = NewModel();
            var c = model.Collections;
            Assert.False(ModelOperations.PrepareSolverWindowOpen(ref c, model.PathSessionDir, model.DBresults, false));
            c.Analyses.Add(1, new Analysis { Key = 1 });
            // An analysis with nothing meshed is still not enough to open the solver.
            Assert.False(ModelOperations.PrepareSolverWindowOpen(ref c, model.PathSessionDir, model.DBresults, false));
            Assert.False(ModelDrawer.GetBoundingBox(c, out _, out _));
            // Meshing an empty model must produce nothing and must not throw.
            ModelMesher.UpdateComputationalModel(c);
            Assert.Equal(0, c.Quads.Count);
        }

        [Fact]
        public void MissingElementsAreSkipped()
        {
            var c = MeshedWall().Collections;
            // Quad 99 does not exist, so only quad 2 is selected.
            c.LoadElements.Insert(new LoadElement { ElementKey = 99, ElementType = ElementTypeEnum.Quad, IdLoadTemplate = 7 });
            c.LoadElements.Insert(new LoadElement { ElementKey = 2, ElementType = ElementTypeEnum.Quad, IdLoadTemplate = 7 });
            ModelSelector.Deselect(c);

            ModelSelector.SelectObjectsByLoads(c, 7);

            Assert.Same(c.Quads.Get(2), ModelSelector.FirstElementSelected());
            Assert.Single(ModelDesigner.ElementsSelected);
        }
    
        [Fact]
        public void ReportRowsComeFromTheModelAndItsStates()
        {
            var c = MeshedWall().Collections;
            var state = new AnalysisState(1, 1);
            double w = AnalysesDefinitionOperations.GetW_OldWay(c, state, "");
            Quad q = c.Quads.Get(1);
            q.Status.U = new double[] { 0.01, 0, 0, 0, 0.002, 0, 0 };
            Node corner = c.Nodes.Get(q.NodeKey1);

            // Area 6 × thickness 0.4 × 18000; the same value is stored on the state as Fo.
            Assert.Equal(6 * 0.4 * 18000, w, 0);
            Assert.Equal(w, state.Fo);
            object[] row = NodeOperations.GetExcelValuesDispl(c, "Step 1", corner);
            // Corner displacement is the translation plus the rotation 0.002 about Y crossed with
            // the offset from the quad's centre (0.5, 0, 0.5).
            Vector3 expected = new Vector3(0.01f, 0, 0) + Vector3.Cross(new Vector3(0, 0.002f, 0), corner.Point - new Vector3(0.5f, 0, 0.5f));
            Assert.Equal(new object[] { "Step 1", corner.Key }, row.Take(2));
            // Row layout is step, node key, ux, uy, uz, then the three rotations.
            Assert.Equal(new[] { expected.X, expected.Y, expected.Z, 0, 0.002, 0 }, row.Skip(2).Select(Convert.ToDouble), new Close());

            c.LoadConditions.Add(4, new LoadCondition { Id = 4, Name = "Traffic", TypeData = TypeDataEnum.Vehicle });
            var load = new LoadTemplate { Name = "Lane" };
            load.LoadtemplateItemList.Add(1, new LoadTemplateItem { IdLoadCondition = 4, Value = 9 });
            Assert.Equal(new object[] { "Lane", "Traffic", 9.0, "Z" }, AreaLoadOperations.GetExcelInputValues(c, load, load.LoadtemplateItemList[1], c.CombinationCoefficients, c.LoadConditions));
            double[] sum = null;
            var item = new TableItem { Analysis = new Analysis { Name = "Modal" } };
            // The sum starts null and is allocated by the first call, then accumulates: 60 + 30 =
            // 90 in column 11.
            ModalAnalysisOperations.GetExcelValuesResponse(item, new ModalValues { Mx_pcent = 60 }, ref sum);
            Assert.Equal(90.0, ModalAnalysisOperations.GetExcelValuesResponse(item, new ModalValues { Mode = 2, Mx_pcent = 30 }, ref sum)[11]);
        }

        [Fact]
        public void GeometricFramesAreSplitAtNodesDeletedAndGiveChordRotations()
        {
            var c = NewModel().Collections;
            int k = ModelDesigner.TryAddGeometryFrameBy2Point(ref c, Vector3.Zero, new Vector3(4, 0, 0), 5, FrameSectionAlignmentEnum.Center);
            GeometryFrame f = c.GeometryFrames.Get(k);
            ModelDesigner.GetOrAddNode(c, new Vector3(1, 0, 0));
            GeometryFrameOperations.SetFrameSegments(c, f);
            // The node added at x = 1 splits the 4-long frame into two segments.
            Assert.Equal(2, f.FrameKeys.Count);

            // The NodeC entries must exist before their states are set.
            NodeCOperations.CheckNodeCDefinition(c);
            c.NodeC.Get(f.Node2).Status = new ElementState(f.Node2, 6) { U = new double[] { 0, 0, 0.04, 0, 0, 0 } };
            c.NodeC.Get(f.Node1).Status = new ElementState(f.Node1, 6);
            GeometryFrameOperations.SetChordRotations(c);
            // The relative Z displacement over the length, 0.04 / 4 = 0.01, is taken at both ends.
            Assert.Equal(0.01, f.ChordRotation1Y, 6);
            Assert.Equal(0.01, f.ChordRotation2Y, 6);

            GeometryFrameOperations.Delete(c, f);
            Assert.Equal((0, 0, 1), (c.GeometryFrames.Count, c.Frames.Count, c.Nodes.Count));
        }

        [Fact]
        public void AnalysesFollowTheModelPoints()
        {
            var c = NewModel().Collections;
            c.ModelPoints.Insert(new ModelPoint());
            c.ModelPoints.Insert(new ModelPoint());
            var an = new Analysis { MasterPoint = 7 };
            an.ActiveModelPoints.Add(7, true);
            ModelPointOperations.UpdateAnalysis(c, an);
            ModelPointOperations.UpdateMasterPointAnalysis(c, an);
            Assert.Equal(new[] { 1, 2 }, an.ActiveModelPoints.Keys);
            // Master point 7 is not among the model points, so it falls back to the first key, 1;
            // the active points become the existing keys 1 and 2.
            Assert.Equal(1, an.MasterPoint);
        }

        [Fact]
        public void ResponseCurvesAreReadFromTheResults()
        {
            Model model = MeshedWall();
            var c = model.Collections;
            var an = new Analysis { Key = 1, Name = "Push" };
            var state = new AnalysisState(1, 1) { Step = 2, Fo = 100 };
            // DBresults is used as a directory here; the results database sits inside it.
            var db = new DBManagement.DatabaseBase(System.IO.Path.Combine(model.DBresults, "Results.db"));
            for (int s = 0; s <= 2; s++)
            {
                var p = new DBManagement.PushOverValues { ModelPointKey = -1, Ux = 0.01 * s, Fx = 20 * s };
                p.Set(1, 1, s);
                db.Insert(DBManagement.DatabaseBase.Tables.PushOverValues, p);
                foreach (int k in new[] { 1, 2 })
                {
                    var e = new QuadState(k) { F = new double[] { 5 * s, 0, 1, 0, 0, 0, 0 } };
                    e.Set(1, 1, s);
                    db.Insert(DBManagement.DatabaseBase.Tables.ElementStates, e);
                }
            }
            // Inserts are written in the background and must be flushed before GetValues reads
            // them.
            db.FlushAndWait();
            var group = new GroupObjects { Name = "Base" };
            group.ElementKeys.Add(new KeyElementTypePair(1, ElementTypeEnum.Quad));
            group.ElementKeys.Add(new KeyElementTypePair(2, ElementTypeEnum.Quad));

            double[] d = ResponseOperations.GetValues(c, an, state, DirectionEnum.X, model.DBresults, group, WindowResponseTypeEnum.Displacement, ElementTypeEnum.All, null, out _, out _);
            double[] lf = ResponseOperations.GetValues(c, an, state, DirectionEnum.X, model.DBresults, group, WindowResponseTypeEnum.LoadFactor, ElementTypeEnum.All, null, out _, out _);
            double[] f = ResponseOperations.GetValues(c, an, state, DirectionEnum.X, model.DBresults, group, WindowResponseTypeEnum.Force, ElementTypeEnum.Quad, null, out Vector3? g, out _);
            double[] none = ResponseOperations.GetValues(c, an, state, DirectionEnum.X, model.DBresults, group, WindowResponseTypeEnum.Force, ElementTypeEnum.Frame, null, out _, out string error);

            Assert.Equal(new[] { 0, 0.01, 0.02 }, d, new Close());
            // Load factor is Fx / Fo: 20 s / 100 gives 0, 0.2, 0.4.
            Assert.Equal(new[] { 0, 0.2, 0.4 }, lf, new Close());
            // Sum of quads 1 and 2, each carrying 5 s.
            Assert.Equal(new[] { 0, 10.0, 20 }, f, new Close());
            Assert.Equal(new Vector3(0.5f, 0, 1), g);
            Assert.Null(none);
            // A frame filter on a group of quads returns null and an error that names Frame.
            Assert.Contains("Frame", error);
        }

        [Fact]
        public void SpringLawsRunUnderALoadHistory()
        {
            Spring ep = SpringOperations.GetSpring(SpringTypeEnum.ElastoPlasticType, Cyclic_AnyLoad.IstresiType.Kinematic, 100, 0, 0, 1, 1, 1, 1, 0, 1, 1, 1, 1);
            var states = SpringOperations.Run(SpringTypeEnum.ElastoPlasticType, new[] { 0.005, 0.02, 0.01, -0.02, 0.02 }, null, ep);
            // K 100 and yield 1 at 0.01: 0.5, then capped at 1, unloading by 0.01 × 100 to 0, then
            // −1 and 1 under kinematic hardening.
            Assert.Equal(new[] { 0.5, 1, 0, -1, 1 }, states.Select(x => x.F), new Close());
            Assert.Equal((PhaseEnum.ELASTIC, PhaseEnum.ELASTIC_PLASTIC), (states[0].Phase, states[1].Phase));
            // Plastic displacement 0.02 − 1 / 100 = 0.01.
            Assert.Equal(0.01, states[1].Up[0], 9);

            Spring friction = SpringOperations.GetSpring(SpringTypeEnum.CoulumbType02, 100, 0, 0.5, 0, 0, -1, 4, Coulumb_AnyLoad.ParameterToUpdate.None, Coulumb_AnyLoad.IstresiType.Kinematic);
            states = SpringOperations.Run(SpringTypeEnum.CoulumbType02, new[] { 0.01, 0.1, 0.05 }, new[] { -10.0, -10, -10 }, friction);
            Assert.Equal(new[] { 4, 5, -3.75 }, states.Select(x => x.F), new Close());
            // The axial force passed in is kept on each state.
            Assert.Equal(-10, states[2].N);
        }

        /// <summary>
        /// The hash is constant, so this comparer only serves element-wise Equals in assertions;
        /// the tolerance is absolute.
        /// </summary>
        class Close : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-6;
            public int GetHashCode(double a) => 0;
        }
    }
}
