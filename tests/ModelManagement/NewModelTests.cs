using System;
using System.IO;
using System.Linq;
using CommonObjectManagement;
using DBManagement;
using IDEcontrolsLibrary;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement;
using ModelManagement.ComputationalElementsOperations;
using Objects;
using Objects.Analyses;
using Objects.Loads;
using Objects.Object;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.ModelManagement
{
    // A new model as File > New makes it, then its loads, analyses and model points.
    [Collection("Model")]
    public class NewModelTests : ModelTestsBase
    {
        // The load condition window reads the conditions' highest key and the action tables; the
        // solver loads condition 1 with the self weight when a combination takes it.
        [Fact]
        public void NewModelHasTheSelfWeightCondition()
        {
            Model model = NewModel(WizardEnum.WizardNewCustomPath);
            Collections c = model.Collections;
            LoadCondition selfWeight = c.GetLoadConditions().Values.Single();
            Assert.Equal((1, "G1"), (selfWeight.Id, c.ActionTables[selfWeight.Action].ShortName));
            Wall(c);
            c.LoadCombinations[1] = new LoadCombination { Key = 1, Name = "ULS", LimitState = LimitStateEnum.SLU_ALL };
            c.Analyses.Add(1, new Analysis { Key = 1, Name = "Static", AnalysisTypeEnum = TypeAnalysisEnum.Static, LoadCombinationKey = 1 });
            LoadTemplateManager.UpdateLoadCombinations(c);
            DatabaseManager.Init(model.DBresults);

            new global::SolverRuntime.Program().RunAnalyses(ref model);

            Assert.Equal(1.3f, ((CombinationCoefficientData)c.LoadCombinations[1].Coefficient.Rows[0][selfWeight.Name]).Value);
            Assert.True(c.Quads.Collection.Values.Min(q => q.Status.U[2]) < 0);
        }

        // The mesh gives the wall one model point, on its top node at mid-length, which the
        // analysis takes as its control point; the pushover curve is stored for it.
        [Fact]
        public void PushoverCurveIsStoredForTheModelPointOfTheMesh()
        {
            Model model = NewModel(WizardEnum.WizardNewCustomPath);
            Collections c = model.Collections;
            Wall(c);
            ModelPoint mp = c.ModelPoints.Collection.Values.Single();
            Assert.Equal(new Vector3(1, 0, 3), mp.Point);
            Assert.Contains(c.Nodes.Collection.Values.Single(n => n.Point == mp.Point).Key, c.Quads.Get(mp.ElementKey).NodeKeys);
            c.LoadCombinations[1] = new LoadCombination { Key = 1, Name = "Masses", LimitState = LimitStateEnum.U };
            var an = new Analysis { Key = 1, Name = "Push", AnalysisTypeEnum = TypeAnalysisEnum.Pushover, LoadCombinationKey = 1, IsSeismic = true, Mult = 1.0 / 32, AnalysisStepSize = 1f / 64 };
            c.Analyses.Add(1, an);
            LoadTemplateManager.UpdateLoadCombinations(c);
            ModelPointOperations.UpdateAnalysis(c, an);
            ModelPointOperations.UpdateMasterPointAnalysis(c, an);
            DatabaseManager.Init(model.DBresults);

            new global::SolverRuntime.Program().RunAnalyses(ref model);

            DBModelManager.dbOutputManager.GetPushOverDataFromDB(1, 1, mp.Key, Vector3.UnitX, out double[] d, out double[] f);
            Assert.Equal(3, d.Length);
            Assert.True(d[2] > d[1] && d[1] > 0 && f[2] > f[1]);
        }

        // A wall meshed again keeps its model point on a quad that stands on the point's node.
        [Fact]
        public void ModelPointFollowsTheMesh()
        {
            Collections c = NewModel(WizardEnum.WizardNewCustomPath).Collections;
            GeometryPanel panel = Wall(c);
            ModelPoint mp = c.ModelPoints.Collection.Values.Single();
            panel.QuadLengthMax = 0.5f;
            panel.IsGeometryModified = true;
            ModelMesher.UpdateComputationalModel(c);

            Assert.Equal(new Vector3(1, 0, 3), mp.Point);
            int node = c.Nodes.Collection.Values.Single(n => n.Point == mp.Point).Key;
            Assert.Contains(node, c.Quads.Get(mp.ElementKey).NodeKeys);
            Assert.Same(mp, c.ModelPoints.Collection.Values.Single());
        }

        // File > New (no wizard) gives the model its combination, so the analyses window's Add
        // (outside WPF: the new analysis' states, then the first combination for it) makes a
        // static analysis. In the templates editor's copy of the templates, its add with none
        // selected makes an area load, whose item (condition 1, -w t = -7200 along Z) is set as the
        // property grid sets it; offered in the property panel's load mode and assigned to the
        // wall, it equals the self weight: the top of the wall settles twice as much.
        [Fact]
        public void NewModelRunsAnAnalysisAndALoadTemplateAddedInTheEditors()
        {
            Model model = NewModel(WizardEnum.NewModel);
            Collections c = model.Collections;
            GeometryPanel panel = Wall(c);
            var an = new Analysis { Key = 1, Name = "NewAnalysis", AnalysisTypeEnum = TypeAnalysisEnum.Static };
            LoadTemplateManager.UpdateThisAnalysisState(an, c.LoadCombinations);
            an.LoadCombinationKey = c.LoadCombinations.First().Key;
            c.Analyses.Add(an.Key, an);
            var editor = new EditTemplateUtility();
            var templates = editor.CopyFrom(c.Templates);
            var load = (LoadTemplate)editor.AddNewTemplate(templates, EditTemplateUtility.NewPurposes(PurposeTypeEnum.Load).First());
            load.Items = new[] { new LoadTemplateItem { IdLoadCondition = 1, Value = -7200, Direction = DirectionEnum.Z } };
            c.Templates = editor.CopyFrom(templates);
            DatabaseManager.Init(model.DBresults);
            double[] u = new double[2];
            for (int i = 0; i < 2; i++)
            {
                new global::SolverRuntime.Program().RunAnalyses(ref model);
                Assert.Equal(AnalysisStateExitEnum.Success, an.States[1].Exit);
                u[i] = c.Quads.Collection.Values.OrderBy(q => q.G.Z).Last().Status.U[2];
                ModelSelector.Select(c, new[] { panel });
                ModelDesigner.AssignTemplate(model, ModelDesigner.GetTemplates(c, ModeOfUseEnum.LOADS).Single());
                ModelOperations.UnlockModel(ref c);
            }
            Assert.True(u[0] < 0);
            Assert.Equal(2, u[1] / u[0], 5);
        }
    }
}
