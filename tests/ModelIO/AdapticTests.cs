using System;
using System.IO;
using AdapticIO;
using DBManagement;
using DBModelManager;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using Objects.Analyses;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.ModelIO
{
    [Collection("Model")]
    public class AdapticTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own temporary folder, which Dispose deletes.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "HistraAdaptic_" + Guid.NewGuid().ToString("N"));
        Model model;

        public AdapticTests()
        {
            Directory.CreateDirectory(dir);
            // _resultsDirectory is static. It points the solver files here and is set back to null
            // in Dispose.
            OutputManager._resultsDirectory = Path.Combine(dir, "solver");
            Directory.CreateDirectory(OutputManager._resultsDirectory);
            model = new Model(WizardEnum.WizardOpen, true) { UserFilePathAndName = Path.Combine(dir, "Wall.hsr") };
            var c = model.Collections;
            c.Nodes.Insert(new Node("", Vector3.Zero));
            c.Nodes.Insert(new Node("", new Vector3(0, 0, 3)));
            c.ModelPoints.Insert(new ModelPoint { Point = new Vector3(0, 0, 3) });
            var an = new Analysis { Key = 1, Name = "Push", AnalysisTypeEnum = TypeAnalysisEnum.Pushover };
            // The phase takes two steps, matching the two "step" blocks written in the first test.
            an.AdapticPhases.Add(1, new AdapticPhaseItem { Key = 1, ModelPointKey = 1, Steps = 2 });
            an.States.Add(1, new AnalysisState(1, 1));
            c.Analyses.Add(1, an);
            DatabaseManager.Init(model.DBresults);
        }

        public void Dispose()
        {
            // The results database is closed before the folder holding it is deleted.
            DatabaseManager.Close();
            OutputManager._resultsDirectory = null;
            Directory.Delete(dir, true);
        }

        [Fact]
        public void SolverOutputIsLoadedAsResults()
        {
            // The third number of each step line comes back as the force (10, 18), and node 2's
            // first value as the X displacement (0.01, 0.03).
            File.WriteAllText(Path.Combine(OutputManager._resultsDirectory, "A1_C1.num"),
                "step 1 0.5 10 0 0\n1 0 0 0 0 0 0\n2 0.01 0 0 0 0 0\nstep 2 1.0 18 0 0\n1 0 0 0 0 0 0\n2 0.03 0 0 0 0 0\n");
            bool? saving = null;
            var output = new OutputManager();
            output.SavingRequestEvent += executed => saving = executed;

            // Loading raises SavingRequestEvent with true and leaves the state Executed at the
            // last step, 2.
            output.LoadResultAnalyses(ref model, dir, model.UserFilePathAndName);
            dbOutputManager.GetPushOverDataFromDB(1, 1, 1, Vector3.UnitX, out double[] u, out double[] f);

            Assert.True(saving);
            AnalysisState state = model.Collections.Analyses[1].States[1];
            Assert.Equal((AnalysisStateEnum.Executed, 2), (state.State, state.Step));
            Assert.Equal(new[] { 0.01, 0.03 }, u);
            Assert.Equal(new[] { 10.0, 18 }, f);
        }

        [Fact]
        public void WithoutTheProgramTheInputIsWrittenAndNothingRuns()
        {
            bool? saving = null;
            var input = new InputManager3();
            input.SavingRequestEvent += executed => saving = executed;

            // No solver runs, so saving is raised with false and the state stays to be executed.
            // The input file A1_C1.dat is still written.
            input.RunAnalyses(ref model, dir, model.UserFilePathAndName);
            // Node 2 is moved only after the run. Reading partition 31 of the user file must bring
            // back (0, 0, 3).
            model.Collections.Nodes.Get(2).Point = Vector3.One;
            new Helper().ReadFileDatPartition(model, model.UserFilePathAndName, 31);

            Assert.False(saving);
            Assert.Equal(AnalysisStateEnum.NotExecutedToBeExecute, model.Collections.Analyses[1].States[1].State);
            Assert.True(File.Exists(Path.Combine(OutputManager._resultsDirectory, "A1_C1.dat")));
            Assert.Equal(new Vector3(0, 0, 3), model.Collections.Nodes.Get(2).Point);
        }
    }
}
