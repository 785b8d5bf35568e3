/*
 * Runs a batch of analyses driven by a semicolon-separated text file in the user folder. Each row
 * becomes a CustomProperties record whose values are written into the model's masonry material,
 * quad geometry and thickness, analysis damping and accelerogram template, and then the solver
 * runs. Every row repeats the same sequence on one shared model (unlock, edit, run, save), so each
 * row starts from the model as the previous row left it. Element events are suspended while nodes,
 * thicknesses and analysis states change, and are turned back on afterwards.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using EventLoggerAndDebug;
using ModelLibrary;
using ModelManagement;

using Objects;
using Objects.Analyses;
using Objects.Material;
using Objects.Template;
using Objects.Loads;
using SolverRuntime;
using UtilityLibrary.Units;
using WindowsHistra.WindowTask;
using UtilityLibrary;
using UtilityLibrary.Tipi;

namespace WindowsHistra.WindowAnalyses
{
    public class RunManager
    {
        /// <summary>
        /// Reads CustomProperties.txt from UserFilePath one line at a time and runs a full
        /// edit-and-solve cycle for each line. UserFilePathAndName is the save target, and
        /// AnalysisName selects the analysis whose damping changes and which is executed.
        /// </summary>
        public void AutomaticRun(Model Modello, string UserFilePathAndName, string UserFilePath, string AnalysisName)
        {
            string filename = Path.Combine(UserFilePath, "CustomProperties.txt");

            // Without the file, nothing is changed or run.
            if (!File.Exists(filename))
                return;

            // These fixed names are how the material template and the accelerogram template are
            // found in the model.
            string material = "Masonry";
            string accinputname = "Accel1";
            using (StreamReader sr = new StreamReader(filename))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    // A row needs at least 16 fields. Fields 0 to 13 are numbers and 14 and 15 are
                    // text; a shorter row throws IndexOutOfRangeException, and a non-numeric field
                    // throws FormatException, which ends the whole batch.
                    string[]
                        columns = line.Split(';');

                    CustomProperties currmatprop = new CustomProperties();

                    // Commas become dots and Convert.ToSingle reads the numbers with the
                    // invariant culture, like the accelerogram values.
                    currmatprop.E = Convert.ToSingle(columns[0].Replace(',', '.'), CultureInfo.InvariantCulture);
                    currmatprop.G = Convert.ToSingle(columns[1].Replace(',', '.'), CultureInfo.InvariantCulture);
                    currmatprop.gamma = Convert.ToSingle(columns[2].Replace(',', '.'), CultureInfo.InvariantCulture);
                    currmatprop.fc = Convert.ToSingle(columns[3].Replace(',', '.'), CultureInfo.InvariantCulture);
                    currmatprop.ft = Convert.ToSingle(columns[4].Replace(',', '.'), CultureInfo.InvariantCulture);
                    currmatprop.Gfc = Convert.ToSingle(columns[5].Replace(',', '.'), CultureInfo.InvariantCulture);
                    currmatprop.Gft = Convert.ToSingle(columns[6].Replace(',', '.'), CultureInfo.InvariantCulture);
                    currmatprop.cohe = Convert.ToSingle(columns[7].Replace(',', '.'), CultureInfo.InvariantCulture);
                    currmatprop.Gs = Convert.ToSingle(columns[8].Replace(',', '.'), CultureInfo.InvariantCulture);
                    currmatprop.fric_slid = Convert.ToSingle(columns[9].Replace(',', '.'), CultureInfo.InvariantCulture);
                    currmatprop.fy0 = Convert.ToSingle(columns[10].Replace(',', '.'), CultureInfo.InvariantCulture);
                    currmatprop.fric_shear = Convert.ToSingle(columns[11].Replace(',', '.'), CultureInfo.InvariantCulture);
                    currmatprop.T = Convert.ToSingle(columns[12].Replace(',', '.'), CultureInfo.InvariantCulture);
                    currmatprop.damp_ratio = Convert.ToSingle(columns[13].Replace(',', '.'), CultureInfo.InvariantCulture);
                    // Field 14 is an accelerogram file name relative to UserFilePath, and field 15
                    // is a per-row name.
                    currmatprop.Filename = Convert.ToString(columns[14]);
                    currmatprop.AnalysisName = Convert.ToString(columns[15]);

                    Logger.Log("Run analysis: " + line);

                    // The per-row name only sets DefaultValues.FileNameOutCesar; damping and run
                    // selection still use the AnalysisName parameter.
                    DefaultValues.FileNameOutCesar = currmatprop.AnalysisName;


                    // Run leaves the model with IsLocked set to true, so each row unlocks it
                    // before editing.
                    ModelOperations.UnlockModel(Modello);
                    ChangeMechanicalProperties(Modello, material, currmatprop.E, currmatprop.G, currmatprop.gamma,
                        currmatprop.fc, currmatprop.ft, currmatprop.Gfc, currmatprop.Gft, currmatprop.cohe, currmatprop.Gs,
                        currmatprop.fric_slid, currmatprop.fy0, currmatprop.fric_shear);
                    ChangeGeometry(Modello, currmatprop.T);
                    ChangeDampingRatio(Modello, AnalysisName, currmatprop.damp_ratio);
                    ChangeAccelerogram(Modello, currmatprop.Filename, UserFilePath, accinputname);
                    Run(Modello, UserFilePathAndName, AnalysisName);

                }
            }
        }
        private void UnlockModel(Model model, string UserFilePathAndName)
        {

            ModelOperations.UnlockModel(model);

        }

        /// <summary>
        /// Moves boundary nodes so they sit half a thickness inside fixed reference lines, then
        /// sets every quad corner thickness to T. For example, T = 30 puts the left nodes at X =
        /// 11.75 + 15 = 26.75, the top nodes at Y = 11.75 - 15 = -3.25 and the right nodes at X =
        /// 338.25 - 15 = 323.25.
        /// </summary>
        private void ChangeGeometry(Model model, float T)
        {
            // The values in these arrays are used as keys into the quad collection, not the node
            // collection; the nodes are then reached through each quad's corner keys.
            int[] NodesLeft = { 57, 60, 62, 68, 76, 86 };
            int[] NodesRight = { 65, 73, 80, 82, 84, 85 };
            int[] NodesTop = { 12, 28, 29, 27, 30, 41, 54, 55, 53, 56 };
            float refX_uppersottile = 11.75f;
            // Events stay suspended until every node and thickness is set, and are turned back on
            // at the end.
            Objects.Element.SuspendEvents = true;
            for (int i = 0; i < NodesLeft.Length; i++)
            {
                // For the left quads, corners 1 and 4 move in X; for the top quads, corners 2 and
                // 3 move in Y; for the right quads, corners 2 and 3 move in X.
                Quad checkQuad = model.Collections.Quads.Get(NodesLeft[i]).GetAs<Quad>();
                Node checkNode1 = model.Collections.Nodes.Get(checkQuad.NodeKey1).GetAs<Node>();
                Node checkNode4 = model.Collections.Nodes.Get(checkQuad.NodeKey4).GetAs<Node>();

                checkNode1.X = refX_uppersottile + T / 2.0f;
                checkNode4.X = refX_uppersottile + T / 2.0f;
            }

            float refY = 11.75f;
            for (int i = 0; i < NodesTop.Length; i++)
            {
                Quad checkQuad = model.Collections.Quads.Get(NodesTop[i]).GetAs<Quad>();
                Node checkNode2 = model.Collections.Nodes.Get(checkQuad.NodeKey2).GetAs<Node>();
                Node checkNode3 = model.Collections.Nodes.Get(checkQuad.NodeKey3).GetAs<Node>();

                checkNode2.Y = refY - T / 2.0f;
                checkNode3.Y = refY - T / 2.0f;
            }


            float refX_bigsottile = 338.25f;
            for (int i = 0; i < NodesRight.Length; i++)
            {
                Quad checkQuad = model.Collections.Quads.Get(NodesRight[i]).GetAs<Quad>();
                Node checkNode2 = model.Collections.Nodes.Get(checkQuad.NodeKey2).GetAs<Node>();
                Node checkNode3 = model.Collections.Nodes.Get(checkQuad.NodeKey3).GetAs<Node>();

                checkNode2.X = refX_bigsottile - T / 2.0f;
                checkNode3.X = refX_bigsottile - T / 2.0f;
            }

            // Thickness is applied to all quads in the model, not just the moved ones.
            foreach (Quad currQuad in model.Collections.Quads.Collection.Values)
            {
                for (int i = 0; i < 4; i++)
                {
                    currQuad.Thickness[i] = T;
                }
            }
            Objects.Element.SuspendEvents = false;
        }

        /// <summary>
        /// Writes each value to every masonry-material template named materialname. One value fills
        /// both the horizontal and the vertical property wherever the material has a pair.
        /// </summary>
        private void ChangeMechanicalProperties(Model model, string materialname, float E, float G, float gamma, float
            fc, float ft, float Gfc, float Gft, float cohe, float Gs, float fric_slid, float fy0, float fric_shear)
        {
            foreach (var pair in (model.Collections.Templates.Where(x => x.Value.Name == materialname &&
                  x.Value.PurposeType == PurposeTypeEnum.MasonryMaterial)))
            {
                MasonryMaterial mat = pair.Value as MasonryMaterial;
                mat.Ehor = E;
                mat.Ever = E;
                mat.Gd = G;
                mat.w = gamma;
                mat.FmHor = fc;
                mat.FmVer = fc;
                mat.FtmHor = ft;
                mat.FtmVer = ft;
                mat.Gc = Gfc;
                mat.GcVer = Gfc;
                mat.Gt = Gft;
                mat.GtVer = Gft;
                mat.CohesionSlidingHor = cohe;
                mat.CohesionSlidingVert = cohe;
                mat.FrictionRatioSlidingHor = fric_slid;
                mat.FrictionRatioSlidingVert = fric_slid;
                mat.Gs = Gs;
                mat.GsVer = Gs;
                mat.fvk0d = fy0;
                mat.FrictionRatioShear = fric_shear;

            }
        }
        /// <summary>
        /// Both damping ratios get the same value on every analysis whose name matches exactly; no
        /// match leaves the model unchanged.
        /// </summary>
        private void ChangeDampingRatio(Model model, string AnalysisName, float damp)
        {
            foreach (Analysis curr in model.Collections.Analyses.Values)
            {
                if (curr.Name == AnalysisName)
                {
                    curr.DampingRatio1 = damp;
                    curr.DampingRatio2 = damp;
                }
            }
        }
        /// <summary>
        /// Replaces the values of the first dynamic load function template named AccName with the
        /// data in the given file. If there is no such template, nothing happens.
        /// </summary>
        private void ChangeAccelerogram(Model model, string filename, string UserFilePath, string AccName)
        {
            string filename1 = Path.Combine(UserFilePath, filename);
            var query = model.Collections.Templates.Values.Where(x => x.Name == AccName &&
            x.PurposeType == PurposeTypeEnum.Adaptic_Dynamic_Load_Function);
            if (query.Count() > 0)
            {
                LoadDynamicFunction load = query.First() as LoadDynamicFunction;
                Import(ref load, filename1);
                // Sorting by Time rebuilds the list as a new List, so later code sees the points
                // in ascending time order.
                load.Values = load.Values.OrderBy(x => x.Time).ToList();

            }

        }

        /// <summary>
        /// import del file txt
        /// </summary>
        private void Import(ref LoadDynamicFunction _loadDynamicFunction, string _filename)
        {
            if (File.Exists(_filename))
            {
                // Values in the file are read as SI kN-mm-s quantities and converted to base
                // units: times as Time and columns as Acceleration.
                UnitSet _unitSet = UnitsManagement.GetUnitSetByUnitSetEnum(UnitSetEnum.Si_kN_mm_s);
                DimensionalFigureEnum DimensionalFigure = DimensionalFigureEnum.Time;
                DimensionalFigureEnum DimensionalFigureV = DimensionalFigureEnum.Acceleration;
                // Each row is one sample at a fixed 0.01 step from time 0, so the file holds only
                // values, not times.
                float Time = 0.01f;

                string separatore = ";";

                int count = 0;
                float Time1 = 0.00f;
                int key = 0;


                // New keys continue after the highest existing key before the list is cleared. For
                // example, an old max key of 120 and three rows give keys 121, 122 and 123 at
                // times 0, 0.01 and 0.02.
                if (_loadDynamicFunction.Values.Count > 0)
                    key = _loadDynamicFunction.Values.Max(x => x.Key);

                _loadDynamicFunction.Values.Clear();
                using (StreamReader sr = new StreamReader(_filename))
                {
                    char separator = Convert.ToChar(separatore);
                    string buffer;
                    int i = 0;
                    LoadDynamicFunctionItem curr;
                    string[] words = new string[] { };
                    while ((buffer = sr.ReadLine()) != null)
                    {
                        i++;
                        words = buffer.Split(separator);
                        // With count at 0, every row, including the first, becomes a sample.
                        if (i > count)
                        {

                            curr = new LoadDynamicFunctionItem();
                            curr.Time = _unitSet.ConvertToBase(Time1, DimensionalFigure);
                            // Up to three columns fill Value1 to Value3; any further columns are
                            // ignored.
                            if (words.Length > 0)
                                curr.Value1 = _unitSet.ConvertToBase(this.GetValue(words[0]), DimensionalFigureV);

                            if (words.Length > 1)
                                curr.Value2 = _unitSet.ConvertToBase(this.GetValue(words[1]), DimensionalFigureV);

                            if (words.Length > 2)
                                curr.Value3 = _unitSet.ConvertToBase(this.GetValue(words[2]), DimensionalFigureV);

                            Time1 += Time;
                            curr.Key = ++key;
                            // Each item is linked to its parent load function through the
                            // function's own key.
                            curr.ParentKey = _loadDynamicFunction.Key;
                            _loadDynamicFunction.Values.Add(curr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns commas into dots and parses with the invariant culture, so "0,5" gives 0.5. Text
        /// that fails to parse returns 0 rather than throwing, because TryParse sets the out value
        /// to 0 on failure.
        /// </summary>
        private float GetValue(string txt)
        {
            float value = 0;
            txt = txt.Replace(',', '.');

            NumberStyles style = NumberStyles.Any;
            float.TryParse(txt, style, CultureInfo.InvariantCulture, out value);

            return value;
        }

        /// <summary>
        /// Marks which analyses execute, locks the model, runs the solver and saves the result. Any
        /// exception is logged instead of being passed on, so the batch moves on to the next row.
        /// </summary>
        private void Run(Model _model, string _UserFilePathAndName, string AnalysisName)
        {
            Objects.Element.SuspendEvents = true;
            try
            {
                int count = 0;
                foreach (Analysis _analysis in _model.Collections.Analyses.Values)
                {
                    int _stateKey = 1;

                    // Besides the requested analysis, one named "Vert" is always scheduled too;
                    // every other analysis is marked not to execute.
                    if (_analysis.Name == AnalysisName || _analysis.Name == "Vert")
                    {
                        ++count;
                        // Only state key 1 of each analysis is changed.
                        _analysis.States[_stateKey].SetNotExecutedToBeExecute();

                    }
                    else
                    {
                        _analysis.States[_stateKey].SetNotExecutedNotToBeExecuted();
                    }
                }

                SolverRuntime.Program runtime = new SolverRuntime.Program();
                // The model is locked before the solver gets it; AutomaticRun unlocks it again on
                // the next row.
                _model.IsLocked = true;
                runtime.RunAnalyses(ref _model);
                runtime.Dispose();

                WindowWaitTask winwaittask = new WindowWaitTask();
                // salviamo
                winwaittask.SaveModel(_model, _model.PathSessionDir, _UserFilePathAndName);
                winwaittask.ShowDialog();
            }
            catch (Exception exception)
            {
                // A ThreadAbortException is logged plainly; other exceptions are logged at Error
                // level with their stack trace.
                if (exception is ThreadAbortException)
                    Logger.Log(exception);
                else
                    Logger.Log(exception, exception.StackTrace, DebugLevel.Error);
            }
            // Events are turned back on after the try/catch, whether or not the run failed.
            Objects.Element.SuspendEvents = false;
        }
        /// <summary>
        /// Holds one row of CustomProperties.txt; the fields follow the column order, from E at
        /// index 0 to AnalysisName at index 15.
        /// </summary>
        private class CustomProperties
        {

            public float E;
            public float G;
            public float gamma;
            public float fc;
            public float ft;
            public float Gfc;
            public float Gft;
            public float cohe;
            public float Gs;
            public float fric_slid;
            public float fy0;
            public float fric_shear;
            public float T;
            public float damp_ratio;
            public string Filename;
            public string AnalysisName;
        };
    }
}
