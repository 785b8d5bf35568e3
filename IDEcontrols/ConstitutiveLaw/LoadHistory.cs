using System.Collections.Generic;

namespace IDEcontrols.ConstitutiveLaw
{
    /// <summary>One block of a cyclic load protocol: Cycles cycles 0 → +U → −U → 0, each quarter in Steps steps, under axial load N.</summary>
    public class LoadHistoryRow
    {
        public double Displacement { get; set; }
        public int Cycles { get; set; }
        public int Steps { get; set; }
        public double Axial { get; set; }
    }

    /// <summary>Turns the rows of a load protocol into the step-by-step histories a spring is run with (no WPF here).</summary>
    public static class LoadHistory
    {
        /// <summary>
        /// Displacement at every step (starting from 0) and, when withAxial, the axial load at the
        /// same steps (else null).
        /// </summary>
        public static void Build(IEnumerable<LoadHistoryRow> rows, bool withAxial, out double[] displacements, out double[] axial)
        {
            List<double> u = new List<double> { 0 };
            List<double> n = new List<double> { 0 };
            foreach (LoadHistoryRow row in rows)
            {
                int steps = row.Steps < 1 ? 1 : row.Steps;
                for (int c = 0; c < row.Cycles; c++)
                {
                    // Quarters: 0 → +U, +U → 0, 0 → −U, −U → 0.
                    double[] ends = { row.Displacement, 0, -row.Displacement, 0 };
                    double start = 0;
                    foreach (double end in ends)
                    {
                        for (int s = 1; s <= steps; s++)
                        {
                            u.Add(start + (end - start) * s / steps);
                            n.Add(row.Axial);
                        }
                        start = end;
                    }
                }
            }
            displacements = u.ToArray();
            axial = withAxial ? n.ToArray() : null;
        }
    }
}
