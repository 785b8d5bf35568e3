using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DBManagement;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using Objects.Analyses;
using Objects.ComputationalElements;
using Objects.ElementStates;
using Objects.NodeStates;
using UtilityLibrary.Tipi;

namespace AdapticIO
{
    /// <summary>
    /// Reads the output files (.num) of the external solver: for each step the load factor, the
    /// base shear and the displacements of the nodes. A state's results may be split in
    /// partition files (name_p1.num, name_p2.num ...), each with the nodes of its part.
    /// </summary>
    public class OutputManager
    {
        public delegate void EndTaskEventHandler();
        public delegate void LogAnalysisEventHandler(string val);
        public delegate void ProgressAnalysisEventHandler(double val);
        public delegate void SavingRequestEventHandler(bool analysesExecuted);

        /// <summary>Folder of the solver's files; the results folder of the model when not set.</summary>
        public static string _resultsDirectory;

        public event EndTaskEventHandler EndTaskEvent;
        public event LogAnalysisEventHandler LogAnalysisEvent;
        public event ProgressAnalysisEventHandler ProgressAnalysisEvent;
        public event SavingRequestEventHandler SavingRequestEvent;

        internal class Step
        {
            public int Number;
            public double Lambda;
            public double[] BaseShear = new double[3];
            public Dictionary<int, double[]> U = new Dictionary<int, double[]>();
        }

        internal static string ResultsDirectory(string userFilePathAndName)
        {
            return string.IsNullOrEmpty(_resultsDirectory) ? UtilityLibrary.IO.MVCManager.GetDBresults(userFilePathAndName) : _resultsDirectory;
        }

        static DatabaseBase Database(Model model)
        {
            if (DatabaseManager.database == null)
                DatabaseManager.Init(model.DBresults);
            return DatabaseManager.database;
        }

        /// <summary>
        /// Reads the output of every analysis state to be executed from the solver's folder into
        /// the results database; the states read become executed.
        /// </summary>
        public void LoadResultAnalyses(ref Model model, string sessionDirPathAbsolute, string userFilePathAndName)
        {
            string dir = ResultsDirectory(userFilePathAndName);
            List<AnalysisState> states = model.Collections.GetAnalysisStateForSolver();
            int executed = 0;
            try
            {
                for (int i = 0; i < states.Count; i++)
                {
                    AnalysisState state = states[i];
                    Analysis an = model.Collections.Analyses[state.AnalysisKey];
                    if (ReadFileNum(model, an, state, Path.Combine(dir, InputManager3.FileName(an.Key, state.Combination) + ".num")))
                        executed++;
                    ProgressAnalysisEvent?.Invoke(100.0 * (i + 1) / states.Count);
                }
            }
            finally
            {
                SavingRequestEvent?.Invoke(executed > 0);
            }
        }

        /// <summary>
        /// Stores the steps of the output file path (with its partition files) of a state: the
        /// displacements of the nodes and a point of the capacity curve for each control point
        /// of the analysis' phases. False when there is no output.
        /// </summary>
        internal bool ReadFileNum(Model model, Analysis an, AnalysisState state, string path)
        {
            List<Step> steps = Read(path);
            if (steps.Count == 0)
            {
                LogAnalysisEvent?.Invoke("No results of the external solver in " + path);
                return false;
            }
            DatabaseBase db = Database(model);
            db.Delete(an.Key, state.Combination);
            Collections c = model.Collections;
            var points = an.AdapticPhases.Values.Select(p => c.ModelPoints.Get(p.ModelPointKey)).Where(p => p != null).Distinct().ToList();
            foreach (Step s in steps)
            {
                foreach (var u in s.U)
                {
                    var record = new NodeState { NodeKey = u.Key, U = u.Value };
                    record.Set(an.Key, state.Combination, s.Number);
                    db.Insert(DatabaseBase.Tables.NodeStates, record);
                }
                foreach (ModelPoint mp in points)
                {
                    double[] d = Displacement(c, s, mp.Point);
                    var curve = new PushOverValues { ModelPointKey = mp.Key, Ux = d[0], Uy = d[1], Uz = d[2], Fx = s.BaseShear[0], Fy = s.BaseShear[1], Fz = s.BaseShear[2] };
                    curve.Set(an.Key, state.Combination, s.Number);
                    db.Insert(DatabaseBase.Tables.PushOverValues, curve);
                }
                state.Fmax = Math.Max(state.Fmax, Math.Sqrt(s.BaseShear.Sum(f => f * f)));
            }
            db.FlushAndWait();
            state.Step = steps.Max(s => s.Number);
            state.State = AnalysisStateEnum.Executed;
            state.Exit = AnalysisStateExitEnum.Success;
            LogAnalysisEvent?.Invoke(an.Name + ": " + steps.Count + " steps read from " + Path.GetFileName(path));
            return true;
        }

        // Displacements of the node nearest to point.
        static double[] Displacement(Collections c, Step s, Vector3 point)
        {
            Node nearest = c.Nodes.Collection.Values.Where(n => s.U.ContainsKey(n.Key)).OrderBy(n => Vector3.DistanceSquared(n.Point, point)).FirstOrDefault();
            return nearest == null ? new double[6] : s.U[nearest.Key];
        }

        /// <summary>
        /// Sets the computational nodes of the model to their displacements at step, read from
        /// the output of the state (analysisKey, combination) and its partitions.
        /// </summary>
        public void ReadFileNumPartition(Model model, int analysisKey, int combination, string sessionDirPathAbsolute, string userFilePathAndName, int step)
        {
            string path = Path.Combine(ResultsDirectory(userFilePathAndName), InputManager3.FileName(analysisKey, combination) + ".num");
            Step s = Read(path).FirstOrDefault(o => o.Number == step);
            if (s == null)
                LogAnalysisEvent?.Invoke("Step " + step + " is not in " + path);
            else
                foreach (var u in s.U)
                {
                    NodeC node = model.Collections.NodeC.Get(u.Key);
                    if (node == null)
                        continue;
                    if (node.Status == null)
                        node.Status = new ElementState(node.Key, 6);
                    Array.Copy(u.Value, node.Status.U, Math.Min(6, node.Status.U.Length));
                }
            ProgressAnalysisEvent?.Invoke(1);
            EndTaskEvent?.Invoke();
        }

        /// <summary>
        /// Steps of an output file and of its partition files: "step n lambda Vx Vy Vz" lines,
        /// each followed by "node ux uy uz rx ry rz" lines. Missing files give no steps.
        /// </summary>
        internal static List<Step> Read(string path)
        {
            var steps = new SortedDictionary<int, Step>();
            string dir = Path.GetDirectoryName(path), name = Path.GetFileNameWithoutExtension(path);
            if (!Directory.Exists(dir))
                return new List<Step>();
            foreach (string file in Directory.GetFiles(dir, name + "*.num").Where(f => f == path || Path.GetFileNameWithoutExtension(f).StartsWith(name + "_p")))
            {
                Step current = null;
                foreach (string line in File.ReadLines(file))
                {
                    string[] v = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (v.Length == 0 || v[0].StartsWith("#"))
                        continue;
                    if (v[0] == "step")
                    {
                        int n = int.Parse(v[1], InputManager3.inv);
                        if (!steps.TryGetValue(n, out current))
                            steps[n] = current = new Step { Number = n };
                        double[] f = v.Skip(2).Select(x => double.Parse(x, InputManager3.inv)).ToArray();
                        if (f.Length >= 4)
                        {
                            current.Lambda = f[0];
                            Array.Copy(f, 1, current.BaseShear, 0, 3);
                        }
                    }
                    else if (current != null && v.Length >= 4)
                        current.U[int.Parse(v[0], InputManager3.inv)] = v.Skip(1).Take(6).Select(x => double.Parse(x, InputManager3.inv)).Concat(new double[6]).Take(6).ToArray();
                }
            }
            return steps.Values.ToList();
        }
    }
}
