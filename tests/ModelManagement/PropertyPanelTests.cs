using System;
using System.IO;
using System.Linq;
using DBManagement;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement;
using ModelManagement.ComputationalElementsOperations;
using Objects;
using Objects.Analyses;
using Objects.Loads;
using Objects.Material;
using Objects.Object;
using Objects.Template;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.ModelManagement
{
    // What the property panel does in the modes of the Define toolbar and on edits
    // (ModelDesigner), on a new model's 2 x 3 masonry wall (t = 0.4 in the XZ plane) meshed 1 x 1
    // on a line restraint.
    [Collection("Model")]
    public class PropertyPanelTests : ModelTestsBase
    {
        // The wall, selected by its group, is given a stone (w = 22000), a spring and an area
        // load -8800 = -w t along Z: the load goes on the panel only (its quads are selected with
        // it), so with the self weight it doubles the settlement of the top quad.
        [Fact]
        public void GroupSelectedWallTakesMaterialSpringAndLoadIntoTheMeshAndTheStaticRun()
        {
            Model model = MeshedWall();
            Collections c = model.Collections;
            GeometryPanel panel = c.GeometryPanels.Collection.Values.Single();
            var group = new GroupObjects { Name = "Wall" };
            GroupObjectOperations.AddInCollection(dir, ref c, group, 0, false);
            group.ElementKeys.Add(new KeyElementTypePair(panel.Key, panel.TypeElem));
            c.Templates.Add(50, new MasonryMaterial { Key = 50, Name = "Stone", w = 22000, Ever = 2e9, Gd = 8e8 });
            c.Templates.Add(51, new SpringTemplate { Key = 51, Name = "Shear", Spring = new SpringHysteretic { K = 1e8 } });
            var load = new LoadTemplate { Key = 52, Name = "Floor", PurposeType = PurposeTypeEnum.AreaLoad };
            load.LoadtemplateItemList.Add(1, new LoadTemplateItem { Key = 1, IdLoadCondition = 2, Value = -8800, Direction = DirectionEnum.Z });
            c.Templates.Add(52, load);
            c.LoadConditions.Clear();
            c.LoadConditions[1] = new LoadCondition { Id = 1, Name = "G1" };
            c.LoadConditions.Add(2, new LoadCondition { Id = 2, Name = "Q" });
            var comb = new LoadCombination { Key = 1, Name = "C1" };
            comb.Coefficient.Columns.Add("G1", typeof(CombinationCoefficientData));
            comb.Coefficient.Columns.Add("Q", typeof(CombinationCoefficientData));
            comb.Coefficient.Rows.Add(new CombinationCoefficientData(TypeDataEnum.Number, 1, TypeDataEnum.Number), new CombinationCoefficientData(TypeDataEnum.Number, 0, TypeDataEnum.Number));
            c.LoadCombinations.Clear();
            c.LoadCombinations.Add(1, comb);
            var an = new Analysis { Key = 1, Name = "Static", AnalysisTypeEnum = TypeAnalysisEnum.Static, LoadCombinationKey = 1 };
            c.Analyses.Clear();
            c.Analyses.Add(1, an);

            ModelSelector.SelectObjectsByGroup(model, group);
            foreach (ModeOfUseEnum mode in new[] { ModeOfUseEnum.MATERIAL_TYPE, ModeOfUseEnum.SPRING_MATERIAL, ModeOfUseEnum.LOADS })
                ModelDesigner.AssignTemplate(model, ModelDesigner.GetTemplates(c, mode).Last());
            ModelDesigner.AssignTemplate(model, load);
            ModelMesher.UpdateComputationalModel(c);

            Assert.Equal(6, c.Quads.Count);
            Assert.All(c.Quads.Collection.Values, q => Assert.Equal((50, 1e8), (q.MaterialKey, q.Spring.K)));
            LoadElement le = c.LoadElements.Collection.Values.Single();
            Assert.Equal((panel.Key, ElementTypeEnum.GeometryPanel, 52), (le.ElementKey, le.ElementType, le.IdLoadTemplate));
            ModelSelector.Deselect(c);
            ModelSelector.SelectObjectsByLoads(c, 52);
            Assert.Same(panel, ModelSelector.AllElements(c).Single(e => e.Selected));

            DatabaseManager.Init(Path.Combine(dir, "results.db"));
            double[] u = new double[2];
            for (int q = 0; q < 2; q++)
            {
                ((CombinationCoefficientData)comb.Coefficient.Rows[0]["Q"]).Value = q;
                an.States.Clear();
                an.States.Add(1, new AnalysisState(1, 1));
                new global::SolverRuntime.Program().RunAnalyses(ref model);
                Assert.Equal(AnalysisStateExitEnum.Success, an.States[1].Exit);
                u[q] = c.Quads.Collection.Values.OrderBy(x => x.G.Z).Last().Status.U[2];
            }
            Assert.True(u[0] < 0);
            Assert.Equal(2, u[1] / u[0], 5);
        }

        // An edit of the panel (its thickness) reaches the quads at the next update of the
        // computational model.
        [Fact]
        public void PanelEditReachesTheMesh()
        {
            Model model = MeshedWall();
            GeometryPanel panel = model.Collections.GeometryPanels.Collection.Values.Single();
            panel.Thickness1 = panel.Thickness2 = 0.6f;

            ModelDesigner.SetModified(model, new Element[] { panel });
            ModelMesher.UpdateComputationalModel(model.Collections);

            Assert.All(model.Collections.Quads.Collection.Values, q => Assert.Equal(new[] { 0.6f, 0.6f, 0.6f, 0.6f }, q.Thickness));
            Assert.True(model.IsModified);
        }

        // The default masonry and steel are materials (the material editor and Select by material
        // list them) and each is offered in its own mode; the load mode offers the load templates
        // of every kind, no material.
        [Fact]
        public void EachModeOffersTheTemplatesOfItsPurpose()
        {
            Collections c = MeshedWall().Collections;
            c.Templates.Add(60, new LoadTemplate { Key = 60, Name = "Wind", PurposeType = PurposeTypeEnum.PointLoad });

            Assert.Contains(PurposeTypeEnum.Masonry, PurposeTypeManager.GetPurposeTypeGroup(PurposeTypeEnum.Material, true));
            Assert.Contains(PurposeTypeEnum.Steel, PurposeTypeManager.GetPurposeTypeGroup(PurposeTypeEnum.Material, true));
            Assert.Equal(ModelDesigner.MasonryMaterialKey, ModelDesigner.GetTemplates(c, ModeOfUseEnum.MATERIAL_TYPE).Single().Key);
            Assert.Equal(ModelDesigner.SteelMaterialKey, ModelDesigner.GetTemplates(c, ModeOfUseEnum.STEEL).Single().Key);
            Assert.Equal(60, ModelDesigner.GetTemplates(c, ModeOfUseEnum.LOADS).Single().Key);
            Assert.Empty(ModelDesigner.GetTemplates(c, ModeOfUseEnum.Select));
        }
    }
}
