using System;
using System.IO;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement;
using Objects;
using Objects.Analyses;
using Objects.Material;
using UtilityLibrary.Tipi;

namespace Examples
{
    /// <summary>
    /// Builds a small model (a bridge from wizard data, a shell triangle, a material, an
    /// analysis), prints the element's geometry, saves the model and opens it again.
    /// Examples.exe Objects [model file]
    /// </summary>
    public static class ObjectsExample
    {
        public static void Run(string[] args)
        {
            var model = new Model(WizardEnum.HISTRAWizard, true);
            Model.wizardBridge.DataList.AddRange(new object[] { new ModelLibrary.Wizard.Bridge.BridgeDefinition { Width = 8 },
                new ModelLibrary.Wizard.Bridge.Abutment { b2 = 3, H = 5 }, new ModelLibrary.Wizard.Bridge.Span { L = 12, f = 3, Tb = 0.8f },
                new ModelLibrary.Wizard.Bridge.Abutment { b2 = 3, H = 5 } });
            var bridge = new Bridge();
            bridge.InitFromWizard();
            model.Collections.Bridges.Insert(bridge);
            Console.WriteLine($"Bridge: L = {bridge.L}, B = {bridge.B}, H = {bridge.H}");

            var c = model.Collections;
            c.Nodes.Insert(new Node(1, new Vector3(0, 0, 0)));
            c.Nodes.Insert(new Node(2, new Vector3(3, 0, 0)));
            c.Nodes.Insert(new Node(3, new Vector3(3, 4, 1)));
            c.Templates.Add(1, new MasonryMaterial { Key = 1, Name = "Brick", w = 18 });
            // The key array names nodes 1-3 inserted above; every array holds one entry per
            // corner. Edge lengths are 3, √17 ≈ 4.123 and √26 ≈ 5.099, in the order Length keeps
            // them.
            var v = new Vertex(bridge, 1, new[] { 1, 2, 3 }, new[] { Vector3.UnitZ, Vector3.UnitZ, Vector3.UnitZ }, new[] { 0.5f, 0.6f, 0.7f });
            c.Vertices.Insert(v);
            bridge.GetVertexKeysList().Add(v.Key);
            v.SetGeometry(SolverCall: true);
            v.ComputeWeights(((MasonryMaterial)c.Templates[1]).w);
            Console.WriteLine($"Vertex {v.Key}: edges {v.Length[0]:F3} {v.Length[1]:F3} {v.Length[2]:F3}, G {v.G}, volume {v.GetVolume():F4}, weight {v.P[0]:F3}");

            var frame = new Frame { L = 4, Qy1 = 3, Qy2 = 3 };
            var mid = new Objects.Section.ElasticFrameSection { Abscissa = 2 };
            // The section at Abscissa 2 (mid-span of L = 4) is filled here before ReadN and
            // ComputeNq read it.
            frame.ComputeShapeFunctions(mid);
            Console.WriteLine($"Frame L = 4: N(v1) at mid-span {mid.ReadN(1, 0):F3}, fixed-end deflection under q = 3 (EI = 2000) {frame.ComputeNq(1, mid, 2000):E3}");

            var an = new Analysis { Key = 1, Name = "Modal", AnalysisTypeEnum = TypeAnalysisEnum.Modal, NumberOfEigenModes = 3 };
            an.States.Add(1, new AnalysisState(an.Key, 1));
            c.Analyses.Add(an.Key, an);

            string file = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "ObjectsExample.hsr");
            // The folder is taken from the full path, so a relative file name resolves against the
            // current directory.
            SaveModelOperations.SaveModel(model, Path.GetDirectoryName(Path.GetFullPath(file)), file);
            var opened = new Model(WizardEnum.WizardOpen, false);
            bool ok = OpenModelOperations.OpenModel(ref opened, file, Path.GetDirectoryName(Path.GetFullPath(file)), false, false);
            // The bridge is looked up by the key it had before saving, so this relies on keys
            // surviving save and open.
            Console.WriteLine($"Saved to {file}; opened again: {ok}, {opened.Collections.Nodes.Count} nodes, {opened.Collections.Vertices.Count} vertex, bridge L = {opened.Collections.Bridges.Get(bridge.Key).L}, analysis '{opened.Collections.Analyses[1].Name}'");
        }
    }
}
