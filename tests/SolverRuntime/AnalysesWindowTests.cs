using System;
using System.IO;
using System.Linq;
using DBManagement;
using Microsoft.Xna.Framework;
using ModelLibrary;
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
    /// <summary>The analyses the analyses window defines, run behind the licence gate.</summary>
    public class AnalysesWindowTests
    {
        private static Model NewModel()
        {
            DatabaseManager.Init(Path.Combine(Path.GetTempPath(), "window_" + Guid.NewGuid() + ".db"));
            var model = new Model();
            model.Collections.LoadConditions.Add(1, new LoadCondition { Id = 1, Name = "G1" });
            var comb = new LoadCombination { Key = 1, Name = "C1" };
            comb.Coefficient.Columns.Add("G1", typeof(CombinationCoefficientData));
            comb.Coefficient.Rows.Add(new CombinationCoefficientData(TypeDataEnum.Number, 1, TypeDataEnum.Number));
            model.Collections.LoadCombinations.Add(1, comb);
            return model;
        }

        private static Analysis Add(Model model, int key, TypeAnalysisEnum type)
        {
            var an = new Analysis { Key = key, Name = type.ToString(), AnalysisTypeEnum = type, LoadCombinationKey = 1 };
            an.States.Add(1, new AnalysisState(key, 1));
            model.Collections.Analyses.Add(key, an);
            return an;
        }

        // Masonry wall 4 × 3 × 0.5 (w = 18: W = 108) on a restrained base quad, joined along its
        // 4 m edge by normal springs and a sliding spring of friction 0.4 without cohesion. The
        // seismic pushover along X (uniform: base shear / weight = load factor) keeps the weight
        // on and cannot pass 0.4 W: the step to 0.45 finds no equilibrium. The capacity curve
        // follows the wall's corners.
        [Fact]
        public void FrictionCapsTheSlidingOfAWall()
        {
            Model model = NewModel();
            Collections c = model.Collections;
            c.Templates.Add(3, new MasonryMaterial { Key = 3, Ever = 1e6, Gd = 4e5, w = 18 });
            float[,] xz = { { 0, -1 }, { 4, -1 }, { 4, 0 }, { 0, 0 }, { 4, 3 }, { 0, 3 } };
            for (int i = 0; i < 6; i++)
                c.Nodes.Insert(new Node(i + 1, new Vector3(xz[i, 0], 0, xz[i, 1])));
            foreach (int[] keys in new[] { new[] { 1, 2, 3, 4 }, new[] { 4, 3, 5, 6 } })
                c.Quads.Insert(new Quad { NodeKeys = keys, Thickness = new[] { 0.5f, 0.5f, 0.5f, 0.5f }, MaterialKey = 3 });
            c.Restraints.Insert(new Restraint { NodeKeys = new[] { 1, 2 }, Restrained = Enumerable.Repeat(true, 6).ToArray() });
            var joint = new Interface { NodeKeys = new[] { 4, 3 }, ParentElementKey1 = 1, ParentTypeElement1 = ElementTypeEnum.Quad, ParentElementKey2 = 2, ParentTypeElement2 = ElementTypeEnum.Quad };
            joint.Trasv_1.Add(new SpringHysteretic { K = 1e6 });
            joint.Trasv_2.Add(new SpringHysteretic { K = 1e6 });
            joint.Slid.Add(new SpringCoulomb02 { K = 1e5, Friction = 0.4 });
            joint.SlidOutPlan.Add(new SpringCoulomb02 { K = 1e5, Friction = 0.4 });
            c.Interfaces.Insert(joint);
            Analysis an = Add(model, 1, TypeAnalysisEnum.NonLinearStatic);
            an.IsSeismic = true;
            an.Mult = 1;
            an.AnalysisStepSize = 0.05f;
            an.MasterPoint = -10;

            new Program().RunAnalyses(ref model);

            Assert.NotEqual(AnalysisStateExitEnum.Success, an.States[1].Exit);
            Assert.Equal(0.4 * 108, an.States[1].Fmax, 4);
            var curve = DatabaseManager.database.Select<PushOverValues>(DatabaseBase.Tables.PushOverValues, 1, 1).OrderBy(o => o.Step).ToList();
            Assert.Equal(8, curve.Count);
            Assert.All(curve, o => Assert.True(o.Ux > 0));
            Assert.Equal(0.4 * 108, curve.Last().Fx, 4);
        }
    }
}
