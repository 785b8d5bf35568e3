using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using EventLoggerAndDebug;
using ModelLibrary;
using Objects;
using Objects.Analyses;
using Objects.ComputationalElements;
using Objects.Loads;
using Objects.Material;
using UtilityLibrary.Tipi;

namespace AdapticIO
{
    /// <summary>
    /// Runs the analyses to be executed on the external nonlinear solver (Adaptic): for each
    /// analysis state an input file (.dat) with the model, the load combination and the phases is
    /// written to the folder of the results, the program (ProgramPath) runs on it, and its
    /// output file (.num) is read back into the results database (OutputManager).
    /// </summary>
    public class InputManager3
    {
        /// <summary>The external solver's program.</summary>
        public static string ProgramPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Adaptic", "adaptic.exe");

        internal static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        public event OutputManager.SavingRequestEventHandler SavingRequestEvent;
        public event OutputManager.LogAnalysisEventHandler LogAnalysisEvent;
        public event OutputManager.ProgressAnalysisEventHandler ProgressAnalysisEvent;

        /// <summary>Name of the input (.dat) and output (.num) files of an analysis state.</summary>
        public static string FileName(int analysisKey, int combination)
        {
            return "A" + analysisKey + "_C" + combination;
        }

        public void RunAnalyses(ref Model model, string sessionDirPathAbsolute, string userFilePathAndName)
        {
            string dir = OutputManager.ResultsDirectory(userFilePathAndName);
            Directory.CreateDirectory(dir);
            List<AnalysisState> states = model.Collections.GetAnalysisStateForSolver();
            int executed = 0;
            var output = new OutputManager();
            output.LogAnalysisEvent += m => LogAnalysisEvent?.Invoke(m);
            try
            {
                for (int i = 0; i < states.Count; i++)
                {
                    AnalysisState state = states[i];
                    Analysis an = model.Collections.Analyses[state.AnalysisKey];
                    string name = FileName(an.Key, state.Combination);
                    WriteInput(model.Collections, an, state.Combination, Path.Combine(dir, name + ".dat"));
                    LogAnalysisEvent?.Invoke(an.GetName(model.Collections.LoadCombinations, state.Combination) + ": input written to " + name + ".dat");
                    if (Run(dir, name) && output.ReadFileNum(model, an, state, Path.Combine(dir, name + ".num")))
                        executed++;
                    else
                        state.SetNotExecutedToBeExecute();
                    ProgressAnalysisEvent?.Invoke(100.0 * (i + 1) / states.Count);
                }
            }
            finally
            {
                SavingRequestEvent?.Invoke(executed > 0);
            }
        }

        // Runs the program on the input file name.dat in dir and waits for it; its output lines go to the log.
        bool Run(string dir, string name)
        {
            if (!File.Exists(ProgramPath))
            {
                LogAnalysisEvent?.Invoke("The external solver is not installed: " + ProgramPath);
                return false;
            }
            var info = new ProcessStartInfo(ProgramPath, name) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true, CreateNoWindow = true };
            using (Process p = Process.Start(info))
            {
                string line;
                while ((line = p.StandardOutput.ReadLine()) != null)
                    LogAnalysisEvent?.Invoke(line);
                p.WaitForExit();
                if (p.ExitCode != 0)
                    LogAnalysisEvent?.Invoke("The external solver ended with code " + p.ExitCode);
                return p.ExitCode == 0;
            }
        }

        /// <summary>
        /// Writes the input of analysis an on sub-combination comb: parameters, nodes (with the
        /// restraints of the computational nodes), materials, elements, the load conditions with
        /// their coefficients and the phases, one section each, values separated by blanks.
        /// </summary>
        public static void WriteInput(Collections c, Analysis an, int comb, string path)
        {
            var sb = new StringBuilder();
            Action<string, object[]> line = (key, values) => sb.AppendLine(key + " " + string.Join(" ", values.Select(v => Convert.ToString(v, inv))));
            sb.AppendLine("#analysis");
            line("type", new object[] { an.AnalysisTypeEnum, an.Method });
            line("tolerance", new object[] { an.ConvergenceToleranceDisplacement, an.ConvergenceToleranceForce, an.ConvergenceToleranceMoment, an.ConvergenceToleranceRotation });
            line("iterations", new object[] { an.MaxIterations, an.DivergenceIteration, an.InitialReformations, an.StepReduction });
            line("direction", new object[] { an.DirX, an.DirY, an.DirZ });
            sb.AppendLine("#nodes");
            foreach (Node n in c.Nodes.Collection.Values)
            {
                NodeC nc = c.NodeC.Get(n.Key);
                bool[] r = nc?.Restrained ?? new bool[6];
                line(n.Key.ToString(inv), new object[] { n.X, n.Y, n.Z }.Concat(r.Select(b => (object)(b ? 1 : 0))).ToArray());
            }
            sb.AppendLine("#materials");
            foreach (MaterialBase m in c.Templates.Values.OfType<MaterialBase>())
                line(m.Key.ToString(inv), new object[] { m.GetType().Name, m.w });
            sb.AppendLine("#elements");
            foreach (ComputationalElement el in c.Frames.Collection.Values.Cast<ComputationalElement>().Concat(c.Truss.Collection.Values).Concat(c.Quads.Collection.Values))
                line(el.TypeElem.ToString(), new object[] { el.Key, el.MaterialKey }.Concat(el.NodeKeys.Cast<object>()).ToArray());
            sb.AppendLine("#loads");
            if (c.LoadCombinations.TryGetValue(an.LoadCombinationKey, out LoadCombination lc))
                foreach (LoadCondition cond in c.LoadConditions.Values)
                    line(cond.Id.ToString(inv), new object[] { cond.Name.Replace(' ', '_'), lc.GetCoefficient(comb, cond.Name) });
            sb.AppendLine("#phases");
            foreach (AdapticPhaseItem ph in an.AdapticPhases.Values)
                line(ph.Key.ToString(inv), new object[] { ph.Phase, ph.Path, ph.Direction, ph.ModelPointKey, ph.Increment, ph.Steps });
            sb.AppendLine("#end");
            File.WriteAllText(path, sb.ToString());
        }
    }
}
