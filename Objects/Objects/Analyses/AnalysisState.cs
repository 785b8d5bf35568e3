using System.Collections.Generic;
using TeltaZo;
using UtilityLibrary.Tipi;

namespace Objects.Analyses
{
    /// <summary>
    /// State of one load combination (sub-combination) of an analysis: whether it is to run, ran
    /// or runs, how it ended (Exit), the last stored step and the reference force Fo and peak
    /// force Fmax of its capacity curve.
    /// </summary>
    public class AnalysisState
    {
        [Serialize("Key")] public int Key { get; set; }
        [Serialize("AnalysisKey")] public int AnalysisKey { get; set; }
        [Serialize("Combination")] public int Combination { get; set; }
        [Serialize("State")] public AnalysisStateEnum State { get; set; } = AnalysisStateEnum.NotExecutedToBeExecute;
        [Serialize("Exit")] public AnalysisStateExitEnum Exit { get; set; } = AnalysisStateExitEnum.Unknown;
        [Serialize("Step")] public int Step { get; set; }
        [Serialize("Fo")] public double Fo { get; set; }
        [Serialize("Fmax")] public double Fmax { get; set; }

        public AnalysisState() { }

        public AnalysisState(int analysisKey, int combination)
        {
            AnalysisKey = analysisKey;
            Combination = combination;
            Key = analysisKey;
        }

        public void CopyFrom(AnalysisState other)
        {
            Key = other.Key;
            AnalysisKey = other.AnalysisKey;
            Combination = other.Combination;
            State = other.State;
            Exit = other.Exit;
            Step = other.Step;
            Fo = other.Fo;
            Fmax = other.Fmax;
        }

        /// <summary>
        /// True when the combination ran (fully or not) and has results.
        /// </summary>
        public bool IsExecuted()
        {
            switch (State)
            {
                case AnalysisStateEnum.Executed:
                case AnalysisStateEnum.ExecuteCompleted:
                case AnalysisStateEnum.ExecutedNotCompleted:
                case AnalysisStateEnum.ExecuteStopped:
                case AnalysisStateEnum.Completed:
                case AnalysisStateEnum.Calculated:
                    return true;
                default:
                    return false;
            }
        }

        public void SetNotExecutedToBeExecute()
        {
            State = AnalysisStateEnum.NotExecutedToBeExecute;
            Exit = AnalysisStateExitEnum.Unknown;
            Step = 0;
        }

        public void SetNotExecutedNotToBeExecuted()
        {
            State = AnalysisStateEnum.ExecutedNotStarted;
            Exit = AnalysisStateExitEnum.Unknown;
            Step = 0;
        }

        /// <summary>
        /// Index of the stored result of the current step: results are stored every StepSave
        /// steps.
        /// </summary>
        public int StepId(Analysis analysis)
        {
            return analysis.StepSave > 0 ? Step / analysis.StepSave : Step;
        }

        /// <summary>
        /// Closes a run that computed found of the requested results (modes, steps): stores the
        /// count as Step, sets the state and returns the lines that describe the outcome.
        /// </summary>
        public List<string> SetExitDescription(int found, int requested)
        {
            Step = found;
            var lines = new List<string>();
            if (found >= requested && found > 0)
            {
                State = AnalysisStateEnum.Executed;
                lines.Add("Analysis completed: " + found + " of " + requested + " computed. " + GetExitDescription(false, false));
            }
            else
            {
                State = found > 0 ? AnalysisStateEnum.ExecutedNotCompleted : AnalysisStateEnum.ExecuteStopped;
                lines.Add("Analysis not completed: " + found + " of " + requested + " computed.");
                lines.Add("Exit: " + GetExitDescription(false, false));
            }
            return lines;
        }

        /// <summary>
        /// Text of the exit, optionally followed by the last step and the state.
        /// </summary>
        public string GetExitDescription(bool showStep, bool showState)
        {
            string s;
            switch (Exit)
            {
                case AnalysisStateExitEnum.Success: s = "Successfully completed"; break;
                case AnalysisStateExitEnum.Converged: s = "Converged"; break;
                case AnalysisStateExitEnum.NotConverged: s = "Not converged"; break;
                case AnalysisStateExitEnum.SingularMatrix:
                case AnalysisStateExitEnum.Singular: s = "Singular stiffness matrix"; break;
                case AnalysisStateExitEnum.NumericalInstability: s = "Numerical instability"; break;
                case AnalysisStateExitEnum.Stopped:
                case AnalysisStateExitEnum.UserBreak: s = "Stopped by the user"; break;
                case AnalysisStateExitEnum.MaxIterations: s = "Maximum number of iterations reached"; break;
                case AnalysisStateExitEnum.NullStructure: s = "Empty structure"; break;
                case AnalysisStateExitEnum.Divergence: s = "Divergence"; break;
                case AnalysisStateExitEnum.ConvergenceFail: s = "Convergence failed"; break;
                default: s = IsExecuted() ? "Executed" : "Not executed"; break;
            }
            if (showStep)
                s += ", step " + Step;
            if (showState)
                s += " (" + State + ")";
            return s;
        }
    }
}
