using System;
using System.IO;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelLibrary.Wizard;
using ModelManagement;
using ModelManagement.GeometryElementsOperations;
using Objects;
using UtilityLibrary.Tipi;

namespace Examples
{
    /// <summary>
    /// The wizards' models: the default bridge of the rail bridge wizard, a dome on a drum and a
    /// cross vault, each built as WizardManager builds it and meshed; the bridge model is saved.
    /// Examples.exe Wizards [model file]
    /// </summary>
    public static class WizardsExample
    {
        public static void Run(string[] args)
        {
            string dir = Path.Combine(Path.GetTempPath(), "WizardsExample");
            Directory.CreateDirectory(dir);
            var bridgeModel = New(WizardEnum.Bridge, dir);
            Model.wizardBridge = new WizardBridge();
            Model.wizardBridge.Init(bridgeModel.Collections.Templates, WizardEnum.Bridge);
            var bridge = new Bridge();
            bridge.InitFromWizard();
            bridgeModel.Collections.Bridges.Insert(bridge);
            Print("Bridge " + bridge.L + " x " + bridge.B + " m", bridgeModel);
            string file = args.Length > 0 ? args[0] : Path.Combine(dir, "Bridge.hsr");
            SaveModelOperations.SaveModel(bridgeModel, dir, file);
            var opened = new Model(WizardEnum.WizardOpen, false);
            Model.wizardBridge = new WizardBridge();
            OpenModelOperations.OpenModel(ref opened, file, dir, false, false);
            Console.WriteLine($"Saved to {file}; opened again: {opened.Collections.Quads.Count} quads, bridge wizard data of {Model.wizardBridge.DataList.Count} entries, {Model.wizardBridge.getNumOfSpan()} span");

            var domeModel = New(WizardEnum.WizardDome, dir);
            var c = domeModel.Collections;
            var wiz = (WizardDome)domeModel.WizardData;
            // Nodes stacked on the Z axis: base, drum top at H1, dome top at H1 + H2; the drum
            // spans n1-n2, the dome n2-n3.
            Node n1 = Add(c, Vector3.Zero), n2 = Add(c, new Vector3(0, 0, wiz.H1)), n3 = Add(c, new Vector3(0, 0, wiz.H1 + wiz.H2));
            c.Drums.Insert(new Drum { NodeKey1 = n1.Key, NodeKey2 = n2.Key, Ray1 = wiz.R1, Ray2 = wiz.R2, ThicknessBottom = wiz.T0, ThicknessTop = wiz.T1, QuadLengthMax = 1, QuadNumMinHorizontal = 16, MaterialKey = ModelDesigner.MasonryMaterialKey, IsBaseRestrained = true });
            // Zsup adds the top thickness to the rise: H2 = 5 and T3 = 0.3 give 5.3.
            var dome = new Dome { Ray1 = wiz.R1, Ray2 = wiz.R2, Ray3 = wiz.H2, Zsup = wiz.H2 + wiz.T3, ThicknessBottom = wiz.T2, ThicknessTop = wiz.T3, QuadLengthMax = 1, QuadNumMinHorizontal = 16, MaterialKey = ModelDesigner.MasonryMaterialKey };
            // NodeKeys is written by index, so this relies on Dome's constructor giving an array
            // of at least two.
            dome.NodeKeys[0] = n2.Key;
            dome.NodeKeys[1] = n3.Key;
            c.Domes.Insert(dome);
            Print("Dome on a drum", domeModel);

            var vaultModel = New(WizardEnum.WizardCrossVault, dir);
            c = vaultModel.Collections;
            // A 5 x 4 rectangle at z = 0, corners taken counterclockwise from the origin.
            int[] keys = { Add(c, new Vector3(0, 0, 0)).Key, Add(c, new Vector3(5, 0, 0)).Key, Add(c, new Vector3(5, 4, 0)).Key, Add(c, new Vector3(0, 4, 0)).Key };
            var cross = new CrossVault { NodeKeys = keys, Freccia = 1.5f, Freccia1 = 1.5f, Freccia2 = 1.5f, Freccia3 = 1.5f, Freccia4 = 1.5f, ThicknessBase = 0.3f, ThicknessKey = 0.2f, QuadLengthMax = 0.5f, MaterialKey = ModelDesigner.MasonryMaterialKey, ArcoIsRestrained = new[] { true, true, true, true, true } };
            CrossVaultOperations.AddInCollection(ref c, cross);
            Print("Cross vault 5 x 4 m", vaultModel);
        }

        /// <summary>
        /// All three models share one session folder.
        /// </summary>
        static Model New(WizardEnum wizard, string dir)
        {
            var model = new Model(wizard, true);
            ModelOperations.Init(model, dir, "", true, true);
            return model;
        }

        static Node Add(Collections c, Vector3 p)
        {
            // Every node made here is marked geometric before it is inserted.
            var n = new Node("", p);
            n.SetAsGeometric(true);
            c.Nodes.Insert(n);
            return n;
        }

        static void Print(string what, Model model)
        {
            var c = model.Collections;
            // The counts printed are those after meshing; this calls the mesher directly, not
            // through ModelOperations' event.
            ModelMesher.UpdateComputationalModel(c);
            Console.WriteLine($"{what}: {c.Nodes.Count} nodes, {c.Quads.Count} quads, {c.Vertices.Count} triangles, {c.Solids.Count} solids, {c.Interfaces.Count} interfaces, {c.Restraints.Count} restraints");
        }
    }
}
