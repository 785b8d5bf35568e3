using System;
using System.IO;
using System.Linq;
using CommonObjectManagement;
using ModelManagement.ComputationalElementsOperations;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement;
using Objects;
using Objects.Analyses;
using Objects.Loads;
using UtilityLibrary.Tipi;

namespace Examples
{
    /// <summary>
    /// Draws a wall panel and an arch on it, meshes the model, generates a load combination and
    /// the analysis states, selects the elements of the masonry, frames the camera on the model and runs a hysteretic spring.
    /// Examples.exe ModelManagement
    /// </summary>
    public static class ModelManagementExample
    {
        public static void Run(string[] args)
        {
            var model = new Model(WizardEnum.WizardOpen, true);
            ModelOperations.Init(model, Path.Combine(Path.GetTempPath(), "ModelManagementExample"), "", true, true);
            var c = model.Collections;
            int[] keys = new[] { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(4, 0, 3), new Vector3(0, 0, 3) }
                .Select(p => ModelDesigner.GetOrAddNode(c, p).Key).ToArray();
            var panel = new GeometryPanel { NodeKeys = keys, QuadLengthMax = 0.5f };
            panel.SetProperties(ModelDesigner.MasonryMaterialKey, Vector3.Zero, new Vector3(4, 0, 0), HorizzontalAlignmentEnum.Center, HorizzontalAlignmentEnum.Center, 0.5f, 0.5f);
            c.GeometryPanels.Insert(panel);
            c.GeometryLineRestraints.Insert(new GeometryLineRestraint(panel.Key, panel.TypeElem, 0, Vector3.Zero, new Vector3(4, 0, 0), keys[0], keys[1], 0.8f, 0.3f, HorizzontalAlignmentEnum.Center));
            var arch = new Arch { NodeKeys = new[] { keys[3], keys[2] }, QuadLengthMax = 0.5f, QuadNumMin = ArcoMesher.QuadNumMin };
            arch.SetProperties(ModelDesigner.MasonryMaterialKey, new Vector3(0, 0, 3), new Vector3(4, 0, 3), FrameSectionAlignmentEnum.Bottom, FrameSectionAlignmentEnum.Bottom, default(ShapeArchEnum), 1.5f, 0.5f, ThicknessLawEnum.Linear, 0.4f, 0.3f);
            c.Archs.Insert(arch);

            ModelMesher.EndTaskEvent += () => Console.WriteLine($"Meshed: {c.Nodes.Count} nodes, {c.Quads.Count} quads, {c.Interfaces.Count} interfaces, {c.Restraints.Count} restraints");
            ModelOperations.UpdateComputationalModelEvent += () => ModelMesher.UpdateComputationalModel(c);
            ModelOperations.UpdateComputationalModel(model, true);

            c.LoadConditions[1] = new LoadCondition { Id = 1, Name = "Self weight", GammaUnfavSTR = 1.3 };
            c.LoadConditions.Add(2, new LoadCondition { Id = 2, Name = "Live", GammaUnfavSTR = 1.5 });
            c.LoadCombinations[1] = new LoadCombination { Key = 1, Name = "ULS", LimitState = LimitStateEnum.SLU_ALL };
            c.Analyses.Add(1, new Analysis { Key = 1, Name = "Static", LoadCombinationKey = 1 });
            LoadTemplateManager.UpdateLoadCombinations(c);
            var row = c.LoadCombinations[1].Coefficient.Rows[0];
            Console.WriteLine("ULS: " + string.Join(" + ", c.LoadConditions.Values.Select(lc => LoadTemplateManager.GetCoefficient(lc, (CombinationCoefficientData)row[lc.Name]) + " " + lc.Name)));
            Console.WriteLine($"Ready to run: {ModelOperations.PrepareSolverWindowOpen(ref c, model.PathSessionDir, model.DBresults, model.IsLocked)}, states {c.Analyses[1].States.Count}");

            ModelSelector.SelectObjectsByMaterial(c, ModelDesigner.MasonryMaterialKey);
            Console.WriteLine($"Selected: {ModelSelector.CollectionsDirectSelected.Quads.Count} quads, first {ModelSelector.FirstElementSelected()}");
            ModelDrawer.ZoomAll(c, ViewDirectionEnum.ViewXZ);
            Console.WriteLine($"Camera at {ModelDrawer.Camera.Position} looking at {ModelDrawer.Camera.Target}");

            // The negative values mirror the positive ones with opposite signs.
            var spring = SpringOperations.GetSpring(SpringTypeEnum.HystereticType, 50, 0.5, 80, 2, 90, 6, -50, -0.5, -80, -2, -90, -6, 0.5, 0.3, 0.5, 0.3, 0, 0, 0, 0, 0, 0, 0, 0);
            // Loads to 3, reverses to -3, then reloads past the earlier peak to 3.5.
            var history = new[] { 0, 1, 2, 3, 1.5, 0, -1, -3, -1.5, 0, 1.5, 3.5 };
            // "0.#" keeps at most one decimal: 1.25 prints as 1.3, 2 as 2.
            Console.WriteLine("Hysteretic spring: " + string.Join(" ", SpringOperations.Run(SpringTypeEnum.HystereticType, history, null, spring).Select(st => $"({st.U:0.#};{st.F:0.#})")));
        }
    }
}
