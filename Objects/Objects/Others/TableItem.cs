using Objects.Analyses;

namespace Objects.Others
{
    /// <summary>
    /// Row of the report's list of results: an analysis state and the step to export
    /// (StepValue: a step, or -1 the first, -2 the last, -3 all of them).
    /// </summary>
    public class TableItem
    {
        public int Key { get; set; }
        public bool isSelected { get; set; }
        public string Name { get; set; } = "";
        public int StepValue { get; set; }
        public Analysis Analysis { get; set; }
        public AnalysisState State { get; set; }

        /// <summary>
        /// Text of a step value: the step number, or the first, last or every step.
        /// </summary>
        public static string GetStepString(int step)
        {
            switch (step)
            {
                case -1: return "First step";
                case -2: return "Last step";
                case -3: return "All steps";
                default: return "Step " + step;
            }
        }
    }

    /// <summary>
    /// Image captured for a report: its file and caption.
    /// </summary>
    public class ImageInfo
    {
        public string filePath { get; set; } = "";
        public string Caption { get; set; } = "";
    }
}
