using System.Linq;
using CommonObjectManagement;
using DBManagement;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelLibrary.Wizard;
using ModelLibrary.Wizard.Bridge;
using ModelManagement;
using ModelManagement.ComputationalElementsOperations;
using ModelManagement.GeometryElementsOperations;
using Objects;
using Objects.Analyses;
using Objects.ElementStates;
using Objects.Object;
using UtilityLibrary.Tipi;
using Xunit;
using Program = SolverRuntime.Program;

namespace Tests.Wizards
{
    /// <summary>
    /// The wizards' models, built as WizardManager builds them and meshed as the program does
    /// when it updates the computational model.
    /// </summary>
    [Collection("Model")]
    public class WizardsTests
    {
        static Model NewModel(WizardEnum wizard)
        {
            var model = new Model(wizard, true);
            ModelOperations.Init(model, System.IO.Path.GetTempPath(), "", true, true);
            return model;
        }

        // The bridge wizard's default bridge (one span of 10 m between abutments 3 m wide, 6 m
        // high on foundations 1 m deep, rise 3 m, ring 0.6 m, fill 6 m over the supports), coarse:
        // with mesh sizes larger than the bridge (one quad across, four per half arch).
        static Model BridgeModel(bool withSpan = true, float rise = 3, bool coarse = true)
        {
            Model model = NewModel(WizardEnum.Bridge);
            Model.wizardBridge = new WizardBridge();
            Model.wizardBridge.Init(model.Collections.Templates, WizardEnum.Bridge);
            BridgeDefinition def = Model.wizardBridge.GetBridgeDefinition();
            if (coarse)
                def.Nl = def.Nt = 100;
            Model.wizardBridge.GetBridgeFirstSpan().f = rise;
            if (!withSpan)
                Model.wizardBridge.DataList.Remove(Model.wizardBridge.GetBridgeFirstSpan());
            // WizardManager.BridgeModeller
            var br = new Bridge();
            br.InitFromWizard();
            model.Collections.Bridges.Insert(br);
            LoadTemplateManager.UpdateLoadCombinations(model.Collections);
            ModelMesher.UpdateComputationalModel(model.Collections);
            return model;
        }

        [Fact]
        public void BridgeWizardBuildsArchesSupportsFoundationsAndFill()
        {
            var c = BridgeModel().Collections;
            Bridge br = c.Bridges.Collection.Values.Single();

            // 16 m long: abutment 3 + span 10 + abutment 3.
            Assert.Equal(16, br.L);
            // Quads: a wall per abutment, 4 + 4 on the arch, a springing strip at each end.
            Assert.Equal(12, c.Quads.Count);
            Assert.Equal(8, br.QuadSpanKeys.Count);
            // Solids: 8 of fill on the arch and 2 on the strips; per foundation 2 along (split at
            // the wall) by 3 across (0.5 beyond each side of the 8 m deck).
            Assert.Equal(10 + 2 * 6, c.Solids.Count);
            Assert.Equal(2, c.SurfaceRestraints.Count);
            // Foundation bases restrained on 3 lines along the bridge by 3 segments across.
            Assert.Equal(18, c.Restraints.Count);
            // Interfaces on the shared edges: 7 along the arch, arch-strip and strip-wall twice;
            // of the solids: 9 between the 10 of fill, 10 of fill on the arch and strips, 7 in each
            // foundation, each wall on the 2 blocks under it and on the fill of its strip.
            Assert.Equal(11 + 9 + 10 + 2 * 7 + 2 * 3, c.Interfaces.Count);
            // Crown of the mid-surface: 3 + 5 along, the rise plus half the ring up.
            Assert.Contains(c.Nodes.Collection.Values, n => Vector3.Distance(n.Point, new Vector3(8, 0, 3.3f)) < 1e-3f);
            // Walls at the middle of the abutments' tops, down to their foundations.
            Assert.Contains(c.Nodes.Collection.Values, n => Vector3.Distance(n.Point, new Vector3(14.5f, 8, -6)) < 1e-3f);
        }

        [Theory]
        [InlineData(false, 3, 0)]
        [InlineData(true, 0, 0)]
        public void BridgeWithoutSpansOrRiseHasNoArch(bool withSpan, float rise, int archQuads)
        {
            var c = BridgeModel(withSpan, rise).Collections;

            Assert.Equal(archQuads, c.Bridges.Collection.Values.Single().QuadSpanKeys.Count);
            Assert.Equal(0, c.Quads.Collection.Values.Count(q => q.Normal[0] != Vector3.UnitX));
        }

        // WizardManager.BarrelVaultModellerRectangular: a 4 m span with walls 0.4 m thick (the
        // nodes on their mid-thickness, 4.4 m apart), 3 m long, rise 1.5 m and key 0.4 m (1.7 m to
        // the mid-surface), Lmax 0.8 m, no piers: line restraints under both springings.
        [Fact]
        public void BarrelVaultWizardMeshesTheVault()
        {
            Model model = NewModel(WizardEnum.WizardBarrelVault);
            var c = model.Collections;
            var p = new[] { new Vector3(0, 0, 0), new Vector3(4.4f, 0, 0), new Vector3(4.4f, 3, 0), new Vector3(0, 3, 0) };
            for (int i = 0; i < 4; i++)
            {
                var n = new Node(i + 1, p[i]);
                n.SetAsGeometric(true);
                c.Nodes.Insert(n);
            }
            var v = new BarrelVault { NodeKeys = new[] { 1, 2, 3, 4 } };
            v.SetVaultProperties(ModelDesigner.MasonryMaterialKey, 1.7f, 1.7f, 90, 90, ThicknessLawEnum.Constant, 0.4f, 0.4f);
            v.IsGeometryCustomized = true;
            v.QuadLengthMax = 0.8f;
            v.QuadNumMin1 = 1;
            v.QuadNumMin2 = 2;
            BarrelVaultOperations.AddInCollection(ref c, v);
            for (int side = 0; side < 2; side++)
            {
                var g = new GroupObjects { Name = "thrust " + side };
                GroupObjectOperations.AddInCollection(model.PathSessionDir, ref c, g, side, false);
                v.GroupObjectsKeys[side] = g.Key;
                var glr = new GeometryLineRestraint { NodeKeys = side == 0 ? new[] { 1, 4 } : new[] { 2, 3 }, KeyGroupObjects = g.Key };
                GeometryLineRestraintOperations.AddInCollection(ref c, glr);
            }

            ModelMesher.UpdateComputationalModel(c);

            // Half ellipse 2.2 × 1.7 about 6.15 m long: 8 quads across, 4 along the 3 m.
            Assert.Equal(32, c.Quads.Count);
            Assert.Equal(7 * 4 + 8 * 3, c.Interfaces.Count);
            Assert.Equal(8, c.Restraints.Count);
            Assert.Contains(c.Nodes.Collection.Values, n => Vector3.Distance(n.Point, new Vector3(2.2f, 1.5f, 1.7f)) < 1e-3f);
        }

        // The default rail bridge as the wizard makes it (its mesh sizes), its walls, arch, strips
        // and fill joined to the foundation blocks and to one another: a linear static analysis
        // under the self weight (combination 1) and a modal analysis of 3 modes, behind the
        // licence gate. The crown settles; the mass is that of all but the restrained foundations.
        [Fact]
        public void DefaultRailBridgeAnalyses()
        {
            Model model = BridgeModel(coarse: false);
            Collections c = model.Collections;
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "HistraBridge_" + System.Guid.NewGuid().ToString("N"));
            model.UserFilePathAndName = System.IO.Path.Combine(dir, "Bridge.hsr");
            DatabaseManager.Init(model.DBresults);
            foreach (var type in new[] { TypeAnalysisEnum.Static, TypeAnalysisEnum.Modal })
            {
                var an = new Analysis { Key = c.Analyses.Count + 1, Name = type.ToString(), AnalysisTypeEnum = type, LoadCombinationKey = 1, NumberOfEigenModes = 3 };
                an.States.Add(1, new AnalysisState(an.Key, 1));
                c.Analyses.Add(an.Key, an);
            }

            new Program().RunAnalyses(ref model);

            Assert.Equal(AnalysisStateExitEnum.Success, c.Analyses[1].States[1].Exit);
            Assert.Equal(AnalysisStateExitEnum.Converged, c.Analyses[2].States[1].Exit);
            Quad crown = c.Bridges.Collection.Values.Single().QuadSpanKeys.Select(k => c.Quads.Get(k)).OrderBy(q => q.G.Z).Last();
            Assert.True(DatabaseManager.database.Select<QuadState>(DatabaseBase.Tables.ElementStates, 1, 1, 1).Single(s => s.ElementKey == crown.Key).U[2] < 0);
            int fill = c.Templates.Values.Single(t => t.Name == "Fill").Key;
            double weight = c.Quads.Collection.Values.Cast<ComputationalElement>().Concat(c.Solids.Collection.Values.Where(s => s.MaterialKey == fill)).Sum(e => e.P[2]);
            ModalValues mode = DatabaseManager.database.Select<ModalValues>(DatabaseBase.Tables.ModalValues, 2, 1).First();
            Assert.Equal(1, mode.Mtot * UtilityLibrary.Matematics.Operations.g / weight, 9);
            DatabaseManager.Close();
            System.IO.Directory.Delete(dir, true);
        }

        // EN 1991-2: for a 20 m span Lphi is 10 m, n0 must lie within 8 and 16.9 Hz; Phi2 =
        // 1.44 / (sqrt(10) - 0.2) + 0.82. Out of the limits the factor is 0, unless n0 is fitted.
        [Theory]
        [InlineData(10f, false, 1.306f)]
        [InlineData(30f, false, 0f)]
        [InlineData(30f, true, 1.306f)]
        public void DynamicFactorOfRailwayBridges(float n0, bool fit, float phi)
        {
            var def = new BridgeDefinition { SpanLengthCheckVelocity = 20, HeightCheckVelocity = 0.5f, FitNoAndLphiToLimitValues = fit, DynamicCoefficientProcedure = VelocityAssessmentEnum.Simplified };
            string err = "", fuso = "";
            double min = 0, max = 0;
            float lphi = 0, phi1 = 0, phi2 = 0, k = 0, alpha = 0;

            float result = def.GetDynamicCoefficient(ref n0, ref err, ref fuso, ref min, ref max, ref lphi, ref phi1, ref phi2, ref k, ref alpha);

            Assert.Equal(phi, result, 3);
            Assert.Equal(10, lphi);
            Assert.Equal(phi == 0, err != "");
        }
    }
}
