using IDEcontrols.ConstitutiveLaw;
using Xunit;

namespace Tests.IDEcontrols
{
    public class LoadHistoryTests
    {
        [Fact]
        public void OneCycleGoesUpDownAndBackWithItsAxialLoad()
        {
            // Amplitude 2 in 2 steps: one cycle is eight increments of 1 plus the starting zero,
            // so nine values.
            LoadHistory.Build(new[] { new LoadHistoryRow { Displacement = 2, Cycles = 1, Steps = 2, Axial = 5 } }, true, out double[] u, out double[] n);
            Assert.Equal(new double[] { 0, 1, 2, 1, 0, -1, -2, -1, 0 }, u);
            Assert.Equal(u.Length, n.Length);
            Assert.Equal(5, n[4]);
        }

        [Fact]
        public void WithoutAxialColumnTheAxialHistoryIsNull()
        {
            // Two cycles of four increments plus the start also give nine values; with the axial
            // flag false no axial history is built.
            LoadHistory.Build(new[] { new LoadHistoryRow { Displacement = 1, Cycles = 2, Steps = 1 } }, false, out double[] u, out double[] n);
            Assert.Equal(9, u.Length);
            Assert.Null(n);
        }
    }
}
