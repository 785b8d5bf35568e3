using System.Collections.Generic;
using System.Linq;
using ModelLibrary;
using Objects;
using Objects.Analyses;
using Objects.Loads;
using Tests.ModelManagement;
using UtilityLibrary.Tipi;
using Xunit;
using Program = SolverRuntime.Program;

namespace Tests.SolverRuntime
{
    /// <summary>Time histories of a meshed model, run behind the licence gate.</summary>
    public class TimeHistoryTests : ModelTestsBase
    {
        // The 4 x 3 x 0.5 wall meshed on its line restraint (the mesher's stiff joints) after its
        // gravity analysis, under a ground acceleration of 0.8 g for 0.3 s, then at rest until
        // 1 s, in steps of 0.01 s: the steps where it stops sliding do not converge at once and
        // are solved in halves; it stays where it stopped (its joints keep their slip).
        [Fact]
        public void MeshedWallStopsAndKeepsItsSlip()
        {
            Model model = NewModel();
            Collections c = model.Collections;
            Wall(c, 4, 0.5f);
            var pulse = new LoadDynamicFunction { Key = 500, Name = "pulse" };
            foreach (var (time, value) in new[] { (0f, 1f), (0.3f, 1f), (0.3f, 0f), (1f, 0f) })
                pulse.Values.Add(new LoadDynamicFunctionItem { Time = time, Value1 = value });
            c.Templates.Add(pulse.Key, pulse);
            var gravity = new Analysis { Key = 1, Name = "Gravity", AnalysisTypeEnum = TypeAnalysisEnum.Static, LoadCombinationKey = 1 };
            var seismic = new Analysis { Key = 2, Name = "Pulse", AnalysisTypeEnum = TypeAnalysisEnum.Seismic, LoadCombinationKey = 1, InitialAnalysisKey = 1, AnalysisStepSize = 0.01f };
            seismic.DynamicLoads.Add(1, new DynamicLoad { Key = 1, LoadFunctionKey = pulse.Key, ScaleFactor = (float)(0.8 * UtilityLibrary.Matematics.Operations.g) });
            foreach (Analysis an in new[] { gravity, seismic })
            {
                an.States.Add(1, new AnalysisState(an.Key, 1));
                c.Analyses.Add(an.Key, an);
            }
            var ux = new List<double>();
            var p = new Program();
            p.ValueGraphDynamicAnalysisEvent += (step, time, x, y, z, fx, fy, fz) => ux.Add(x);

            p.RunAnalyses(ref model);

            Assert.Equal(AnalysisStateExitEnum.Success, seismic.States[1].Exit);
            Assert.Equal(100, ux.Count);
            Assert.True(ux[69] < -0.1);
            Assert.InRange(ux.Last() / ux[69], 0.98, 1.02);
        }
    }
}
