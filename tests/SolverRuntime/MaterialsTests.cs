using System;
using System.IO;
using System.Linq;
using CommonIDEControls.CustomStandard;
using IDEcontrolsLibrary;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement;
using Objects;
using Objects.Analyses;
using Objects.Loads;
using Objects.Material;
using Objects.Object;
using Objects.Template;
using Tests.ModelManagement;
using UtilityLibrary.Tipi;
using Xunit;
using Program = SolverRuntime.Program;

namespace Tests.SolverRuntime
{
    /// <summary>New models whose elements are of the non-masonry materials, run behind the licence gate.</summary>
    public class MaterialsTests : ModelTestsBase
    {
        // A nonlinear static analysis of combination 1: the self weight times weight and, in
        // condition 2, a point load of 10 kN along direction on element (of type).
        static Analysis Static(Collections c, float weight, DirectionEnum direction, int element, ElementTypeEnum type)
        {
            c.LoadConditions.Add(2, new LoadCondition { Id = 2, Name = "P" });
            var comb = new LoadCombination { Key = 1, Name = "C1" };
            foreach (LoadCondition condition in c.LoadConditions.Values)
                comb.Coefficient.Columns.Add(condition.Name, typeof(CombinationCoefficientData));
            comb.Coefficient.Rows.Add(new CombinationCoefficientData(TypeDataEnum.Number, weight, TypeDataEnum.Number), new CombinationCoefficientData(TypeDataEnum.Number, 1, TypeDataEnum.Number));
            c.LoadCombinations[1] = comb;
            var p = new LoadTemplate { Key = 100, Name = "P", PurposeType = PurposeTypeEnum.PointLoad };
            p.LoadtemplateItemList.Add(1, new LoadTemplateItem { Key = 1, IdLoadCondition = 2, Value = 10000, Direction = direction });
            c.Templates.Add(p.Key, p);
            c.LoadElements.Insert(new LoadElement { ElementKey = element, ElementType = type, IdLoadTemplate = p.Key });
            var an = new Analysis { Key = 1, Name = "Static", AnalysisTypeEnum = TypeAnalysisEnum.NonLinearStatic, LoadCombinationKey = 1 };
            an.States.Add(1, new AnalysisState(1, 1));
            c.Analyses.Add(1, an);
            return an;
        }

        // A 3 m cantilever along X of four frames, Beam 30x50 (I = 0.3 · 0.5³ / 12) of a concrete
        // the Concrete editor's Add made (E = 3e10), fixed at x = 0, under P = 10 kN at its tip
        // (its self weight out of the combination): w = P L³ / 3EI.
        [Fact]
        public void ConcreteCantileverBendsAsItsModulusSays()
        {
            Model model = NewModel();
            Collections c = model.Collections;
            var concrete = (ElasticMaterial)new EditTemplateUtility().AddNewTemplate(c.Templates, EditTemplateUtility.NewPurposes(PurposeTypeEnum.Material_Concrete).Single());
            concrete.E = 3e10;
            concrete.Nu = 0.2;
            ((BeamColumnTemplate)c.Templates[26]).MaterialKey = concrete.Key;
            for (int i = 0; i < 4; i++)
                ModelDesigner.TryAddGeometryFrameBy2Point(ref c, new Vector3(0.75f * i, 0, 0), new Vector3(0.75f * (i + 1), 0, 0), 26, FrameSectionAlignmentEnum.Center);
            ModelMesher.UpdateComputationalModel(c);
            int tip = ModelDesigner.GetOrAddNode(c, new Vector3(3, 0, 0)).Key;
            c.NodeC.Get(ModelDesigner.GetOrAddNode(c, Vector3.Zero).Key).Restrained = Enumerable.Repeat(true, 6).ToArray();
            Analysis an = Static(c, 0, DirectionEnum.Z, tip, ElementTypeEnum.Node);

            new Program().RunAnalyses(ref model);

            Assert.Equal(AnalysisStateExitEnum.Success, an.States[1].Exit);
            Assert.Equal(10000 * 27 / (3 * 3e10 * 0.3f * 0.125 / 12), c.NodeC.Get(tip).Status.U[2], 9);
        }

        // Two rows of one 4 x 3 m 3D face (a DXF), the upper on the lower, imported as shells 0.3
        // thick of the new model's steel (E = 2.1e11, G = E / 2.6, w = 78500), the lower on a line
        // restraint at its base. The joint's elastic springs (6 rows): normal ones of E A / 12 d
        // each (A = 4 · 0.3, d = 3 m between the centroids), at ±1/3, ±1, ±5/3 m along it, on
        // either face; sliding ones of G A / d in all. Under its weight W = w · 4 · 3 · 0.3 the
        // upper settles W d / E A; pushed by H = 10 kN along X at its centroid, 1.5 m above the
        // joint, it slides H d / G A and rocks by 1.5 H / Kr, Kr = 2 · 70/9 · E A / 12 d.
        [Fact]
        public void SteelFacesSettleAndSwayOnTheirJointAsTheModuliSay()
        {
            Model model = NewModel();
            Collections c = model.Collections;
            string path = Path.Combine(dir, "faces.dxf");
            File.WriteAllText(path, "0\nSECTION\n2\nENTITIES\n"
                + "0\n3DFACE\n8\nShell\n10\n0\n20\n0\n30\n0\n11\n4\n21\n0\n31\n0\n12\n4\n22\n0\n32\n3\n13\n0\n23\n0\n33\n3\n"
                + "0\n3DFACE\n8\nShell\n10\n0\n20\n0\n30\n3\n11\n4\n21\n0\n31\n3\n12\n4\n22\n0\n32\n6\n13\n0\n23\n0\n33\n6\n0\nENDSEC\n0\nEOF\n");
            Assert.True(DxfIO.ReadLayers(c, path));
            Layer layer = c.Layers.Collection.Values.Single(l => l.Name == "Shell");
            layer.Dxf3DFacePolygon = Dxf3DFaceEnum.shell;
            layer.MaterialKey_3DFace = ModelDesigner.SteelMaterialKey;
            layer.Thickness = 0.3f;
            DxfIO.ReadFromFile(c, path, 1, new ReferenceSystem(), DxfNormalEnum.AsDrawn);
            ModelDesigner.Nodes.Clear();
            ModelDesigner.Design(c, ModeOfUseEnum.DRAW_TO_LINE_RESTRAINT, Vector3.Zero);
            ModelDesigner.Design(c, ModeOfUseEnum.DRAW_TO_LINE_RESTRAINT, new Vector3(4, 0, 0));
            ModelMesher.UpdateComputationalModel(c);
            Quad upper = c.Quads.Collection.Values.Single(q => q.NodeKeys.Any(k => c.Nodes.Get(k).Point.Z == 6));
            Analysis an = Static(c, 1, DirectionEnum.X, upper.Key, ElementTypeEnum.Quad);

            new Program().RunAnalyses(ref model);

            double e = 2.1e11, a = 1.2, d = 3, kr = 2 * 70.0 / 9 * e * a / (12 * d);
            Assert.Equal(AnalysisStateExitEnum.Success, an.States[1].Exit);
            Assert.Equal(-78500 * 3.6 * d / (e * a), upper.Status.U[2], 11);
            Assert.Equal(10000 * d / (e / 2.6 * a) + 1.5 * 1.5 * 10000 / kr, upper.Status.U[0], 11);
        }
    }
}
