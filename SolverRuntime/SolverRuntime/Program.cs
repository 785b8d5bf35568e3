using System;
using System.Collections.Generic;
using System.Linq;
using DBManagement;
using EventLoggerAndDebug;
using MatrixManager;
using ModelLibrary;
using Objects.Analyses;
using SolverRuntime.StrategyPattern.Context;
using UtilityLibrary.Tipi;

namespace SolverRuntime
{
    /// <summary>
    /// The solver: runs the analyses of a model that are flagged to be executed, one state
    /// (analysis, combination) after the other, and reports through its events. While an
    /// analysis runs it holds its linear system LS, the trial displacements U and the velocities V.
    /// stop ends the run, stopAndContinue ends the current analysis and goes on with the next.
    /// </summary>
    public class Program : IDisposable
    {
        public delegate void SavingRequestEventHandler(bool analysesExecuted);
        public event SavingRequestEventHandler SavingRequestEvent;

        public delegate void LogAnalysisEventHandler(string Val);
        public event LogAnalysisEventHandler LogAnalysisEvent;

        public delegate void ProgressAnalysisEventHandler(double Val);
        public event ProgressAnalysisEventHandler ProgressAnalysisEvent;

        public delegate void NewAnalysisEventHandler(string Name);
        public event NewAnalysisEventHandler NewAnalysisEvent;

        public delegate void NewModeAnalysisEventHandler(int AnKey, int Combination, int mode);
        public event NewModeAnalysisEventHandler NewModeAnalysisEvent;

        public delegate void NewGraphStaticAnalysisEventHandler(int AnKey, int Combination, string Name, DirectionEnum Dir, AnalysisMethodEnum Method);
        public event NewGraphStaticAnalysisEventHandler NewGraphStaticAnalysisEvent;

        public delegate void ValueGraphStaticAnalysisEventHandler(int step, double Time, double[] Val, DirectionEnum Dir);
        public event ValueGraphStaticAnalysisEventHandler ValueGraphStaticAnalysisEvent;

        public delegate void NewGraphDynamicAnalysisEventHandler(int AnKey, int Combination, string Name);
        public event NewGraphDynamicAnalysisEventHandler NewGraphDynamicAnalysisEvent;

        public delegate void ValueGraphDynamicAnalysisEventHandler(int step, double Time, double Ux, double Uy, double Uz, double Fx, double Fy, double Fz);
        public event ValueGraphDynamicAnalysisEventHandler ValueGraphDynamicAnalysisEvent;

        public delegate void NewGraphErrorEventHandler(string Name, double[] DOF, double[] ErrorDOF);
        public event NewGraphErrorEventHandler NewGraphErrorEvent;

        public delegate void ValueGraphErrorEventHandler(double ValX, double ValY, double[] DOF, double[] ErrorDOF);
        public event ValueGraphErrorEventHandler ValueGraphErrorEvent;

        public LinearSystem LS;
        public Vector U;
        public Vector V;

        /// <summary>Result of the last factorisation of LS.K: 0 when it succeeded.</summary>
        public int IndexFactK;

        public bool stop;
        public bool stopAndContinue;

        /// <summary>Global DOF numbers (1-based) and the unbalanced force on each, for the DOF error graph.</summary>
        public double[] DOF = new double[0];
        public double[] ErrorDOF = new double[0];

        /// <summary>Element on the DOF whose displacement went past the analysis' maxU.</summary>
        public int ElemMaxUKey;
        public ElementTypeEnum ElemMaxUType;

        /// <summary>Norm of the loads applied at the trial state; the relative convergence tests divide by it.</summary>
        internal double LoadNorm;

        /// <summary>The element laws of the model on its DOFs and the loads of the running analysis.</summary>
        internal Solving.Structure Structure;

        /// <summary>The solver's command-line parameters of the model run (control points' displacements file); null without.</summary>
        internal ExternalParameters ExternalParameters;

        public bool toStop
        {
            get { return stop || stopAndContinue; }
        }

        /// <summary>
        /// Runs every analysis state of the model flagged to be executed, then asks for the
        /// model to be saved when at least one ran.
        /// </summary>
        public void RunAnalyses(ref Model model)
        {
            Collections collections = model.Collections;
            int executed = 0;
            stop = false;
            ExternalParameters = model.externalParameters;
            if (DatabaseManager.database == null)
                DatabaseManager.Init(model.DBresults);
            try
            {
                int n = ModelManager.Init(this, model);
                LogAnalysisEvent_RaiseEvent("Degrees of freedom: " + n);
                var context = new AnalysisContext();
                foreach (var item in StatesToExecute(collections))
                {
                    if (stop)
                        break;
                    stopAndContinue = false;
                    Analysis an = item.Key;
                    AnalysisState state = an.States[item.Value];
                    NewAnalysisEvent_RaiseEvent(an.GetName(collections.LoadCombinations, item.Value));
                    LogAnalysisEvent_RaiseEvent("Analysis: " + an.GetName(collections.LoadCombinations, item.Value));
                    state.State = AnalysisStateEnum.ExecuteInProgress;
                    DatabaseManager.database.Delete(an.Key, item.Value);
                    try
                    {
                        if (context.Run(this, collections, an, item.Value))
                            executed++;
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(ex.Message + "\n" + ex.StackTrace, DebugLevel.Error);
                        LogAnalysisEvent_RaiseEvent("Analysis stopped by an error: " + ex.Message);
                        state.Exit = AnalysisStateExitEnum.NumericalInstability;
                        state.State = AnalysisStateEnum.ExecuteStopped;
                    }
                    ProgressAnalysisEvent_RaiseEvent(100);
                }
            }
            finally
            {
                SavingRequestEvent_RaiseEvent(executed > 0);
            }
        }

        /// <summary>The states (analysis, combination) to execute.</summary>
        private static List<KeyValuePair<Analysis, int>> StatesToExecute(Collections collections)
        {
            return collections.Analyses.Values.SelectMany(a => a.States.Where(s => s.Value.State == AnalysisStateEnum.NotExecutedToBeExecute)
                .Select(s => new KeyValuePair<Analysis, int>(a, s.Key))).ToList();
        }

        /// <summary>Numbers the DOFs for the error graph and clears their errors.</summary>
        public void InitErrorDof()
        {
            int n = LS == null ? 0 : LS.N;
            DOF = Enumerable.Range(1, n).Select(i => (double)i).ToArray();
            ErrorDOF = new double[n];
        }

        internal void SetErrorDOF(LinearSystem ls)
        {
            if (ErrorDOF.Length != ls.N)
                InitErrorDof();
            for (int i = 0; i < ls.N; i++)
                ErrorDOF[i] = Math.Abs(ls.b[i]);
        }

        /// <summary>Point (x, y) of the error graph name; x = 0 starts a new graph.</summary>
        public void NewGraphError(string name, double x, double y)
        {
            if (x == 0 && NewGraphErrorEvent != null)
                NewGraphErrorEvent(name, DOF, ErrorDOF);
            ValueGraphErrorEvent_RaiseEvent(x, y, DOF, ErrorDOF);
        }

        internal void SavingRequestEvent_RaiseEvent(bool analysesExecuted)
        {
            if (SavingRequestEvent != null) { SavingRequestEvent(analysesExecuted); }
        }

        internal void LogAnalysisEvent_RaiseEvent(string Val)
        {
            if (LogAnalysisEvent != null) { LogAnalysisEvent(Val); }
        }

        internal void ProgressAnalysisEvent_RaiseEvent(double Val)
        {
            if (ProgressAnalysisEvent != null) { ProgressAnalysisEvent(Val); }
        }

        internal void NewAnalysisEvent_RaiseEvent(string Name)
        {
            if (NewAnalysisEvent != null) { NewAnalysisEvent(Name); }
        }

        internal void NewModeAnalysisEvent_RaiseEvent(int AnKey, int Combination, int mode)
        {
            if (NewModeAnalysisEvent != null) { NewModeAnalysisEvent(AnKey, Combination, mode); }
        }

        internal void NewGraphStaticAnalysisEvent_RaiseEvent(int AnKey, int Combination, string Name, DirectionEnum Dir, AnalysisMethodEnum Method)
        {
            if (NewGraphStaticAnalysisEvent != null) { NewGraphStaticAnalysisEvent(AnKey, Combination, Name, Dir, Method); }
        }

        internal void ValueGraphStaticAnalysisEvent_RaiseEvent(int step, double Time, double[] Val, DirectionEnum Dir)
        {
            if (ValueGraphStaticAnalysisEvent != null) { ValueGraphStaticAnalysisEvent(step, Time, Val, Dir); }
        }

        internal void NewGraphDynamicAnalysisEvent_RaiseEvent(int AnKey, int Combination, string Name)
        {
            if (NewGraphDynamicAnalysisEvent != null) { NewGraphDynamicAnalysisEvent(AnKey, Combination, Name); }
        }

        internal void ValueGraphDynamicAnalysisEvent_RaiseEvent(int step, double Time, double Ux, double Uy, double Uz, double Fx, double Fy, double Fz)
        {
            if (ValueGraphDynamicAnalysisEvent != null) { ValueGraphDynamicAnalysisEvent(step, Time, Ux, Uy, Uz, Fx, Fy, Fz); }
        }

        internal void ValueGraphErrorEvent_RaiseEvent(double ValX, double ValY, double[] DOF, double[] ErrorDOF)
        {
            if (ValueGraphErrorEvent != null) { ValueGraphErrorEvent(ValX, ValY, DOF, ErrorDOF); }
        }

        /// <summary>Releases the system of the last analysis.</summary>
        public void Dispose()
        {
            LS = null;
            U = null;
            V = null;
            Structure = null;
        }
    }
}
