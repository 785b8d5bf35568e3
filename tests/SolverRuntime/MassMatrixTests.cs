using System;
using System.IO;
using System.Linq;
using DBManagement;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using Objects.Analyses;
using Objects.ComputationalElements;
using Objects.ElementStates;
using Objects.Loads;
using Objects.Material;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using Xunit;
using Program = SolverRuntime.Program;

namespace Tests.SolverRuntime
{
    public class MassMatrixTests
    {
        // Steel bar of 4 frames along X (k = EA/L = 2.1e6, frame weight W = 0.785), fixed at node
        // 1, its nodes moving along X only. With the consistent mass matrix m/6 [2 1; 1 2] of each
        // frame its eigenvalues are λj = 6k/m (1 - cos θj) / (2 + cos θj), θj = (2j-1)π/8 (with the
        // lumped one, 4k/m sin²(θj/2)).
        [Fact]
        public void ModalAnalysisFollowsTheConsistentMassMatrix()
        {
            // E A / L = 2.1e8 · 0.01 / 1 = 2.1e6 for the 0.1 × 0.1 section and unit frame length;
            // W = w A L = 78.5 · 0.01 · 1 = 0.785.
            const double k = 2.1e6, W = 0.785;
            DatabaseManager.Init(Path.Combine(Path.GetTempPath(), "mass_" + Guid.NewGuid() + ".db"));
            var model = new Model();
            Collections c = model.Collections;
            c.Templates.Add(1, new SteelMaterial { Key = 1, E = 2.1e8, w = 78.5f });
            c.Templates.Add(2, new RectangularSectionTemplate { Key = 2, B = 0.1f, H = 0.1f, MaterialKey = 1 });
            for (int i = 0; i <= 4; i++)
            {
                var node = new Node(i + 1, Vector3.UnitX * i);
                c.Nodes.Insert(node);
                var nc = new NodeC(node);
                for (int j = 0; j < 6; j++)
                    nc.Restrained[j] = i == 0 || j != 0;
                c.NodeC.Insert(nc);
            }
            for (int i = 1; i <= 4; i++)
                c.Frames.Insert(new Frame { Key = i, NodeKeys = new[] { i, i + 1 }, SectionTemplateKey = 2 });
            c.LoadConditions[1] = new LoadCondition { Id = 1, Name = "G1" };
            var comb = new LoadCombination { Key = 1, Name = "C1" };
            comb.Coefficient.Columns.Add("G1", typeof(CombinationCoefficientData));
            comb.Coefficient.Rows.Add(new CombinationCoefficientData(TypeDataEnum.Number, 1, TypeDataEnum.Number));
            c.LoadCombinations.Add(1, comb);
            var an = new Analysis { Key = 1, AnalysisTypeEnum = TypeAnalysisEnum.Modal, LoadCombinationKey = 1, NumberOfEigenModes = 2, ConvergenceTolerance = 1e-6 };
            an.States.Add(1, new AnalysisState(1, 1));
            c.Analyses.Add(1, an);
            // The mass matrix type is a static default; it is set back to LUMPED in the finally so
            // a failing run does not leave other tests on CONSISTENT.
            DefaultValues.MassMatrixType = MassMatrixTypeEnum.CONSISTENT;
            try
            {
                new Program().RunAnalyses(ref model);
            }
            finally
            {
                DefaultValues.MassMatrixType = MassMatrixTypeEnum.LUMPED;
            }

            // Each frame's mass comes from its weight, m = W / g.
            double m = W / UtilityLibrary.Matematics.Operations.g;
            // Sorting by Mode makes values[j - 1] the j-th mode of the formula.
            var values = DatabaseManager.database.Select<ModalValues>(DatabaseBase.Tables.ModalValues, 1, 1).OrderBy(v => v.Mode).ToList();
            Assert.Equal(2, values.Count);
            for (int j = 1; j <= 2; j++)
            {
                double theta = (2 * j - 1) * Math.PI / 8;
                // Fn is in Hz, so f = √λ / 2π; it is compared to 3 decimals.
                Assert.Equal(Math.Sqrt(6 * k / m * (1 - Math.Cos(theta)) / (2 + Math.Cos(theta))) / (2 * Math.PI), values[j - 1].Fn, 3);
            }
        }
    }
}
