using System.Collections.Generic;
using System.Windows;
using UtilityLibrary.Tipi;

namespace IDEcontrols
{
    /// <summary>One row of the analyses grid: the analysis, its load combination, direction and distribution as shown and edited there.</summary>
    public class MainGridAnalysisElementItem
    {
        public int Key { get; set; }
        public int AnalysisKey { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public TypeAnalysisEnum TypeAnalysis { get; set; }
        public bool IsSeismic { get; set; }
        public bool IsExecuted { get; set; }
        public bool IsRestartExecutedNotCompleted { get; set; }
        public bool IsRestartExecutedNotCompletedEnabled { get; set; }
        public int InitialAnalysisKey { get; set; }
        public string InitialAnalysis { get; set; }
        public string Direction { get; set; }
        public float DirectionAngle { get; set; }
        public bool IsDirectionEditable { get; set; }
        public Visibility VisibilityDirection { get; set; }
        public string Distribution { get; set; }
        public bool IsDistributionComboEditable { get; set; }
        public Visibility VisibilitaDistribuzione { get; set; }
        public int LoadCombinationKey { get; set; }
        public string LoadCombinationName { get; set; }
        public LimitStateEnum LoadCombinationLimitState { get; set; }
        public bool isItemEditable { get; set; }
    }

    /// <summary>The analyses of the grid and the one selected, handed to the initial-analysis combos.</summary>
    public class NotifyUpdateComboAnalysisEventArgs : System.EventArgs
    {
        public int KeyAnalysis { get; set; }
        public List<MainGridAnalysisElementItem> Analyses { get; set; }
    }
}
