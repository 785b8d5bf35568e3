using Objects.Analyses;

namespace Objects.Others
{
    /// <summary>
    /// Analysis state offered to the report, with the step to export: -1 the first step, -2 the
    /// last one, -3 every step, otherwise that step (the mode of a modal analysis).
    /// </summary>
    public class TableItem
    {
        public int Key { get; set; }
        public string Name { get; set; } = "";
        public bool isSelected { get; set; }
        public int StepValue { get; set; }
        public Analysis Analysis { get; set; }
        public AnalysisState State { get; set; }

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
}
