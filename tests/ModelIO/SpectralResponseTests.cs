using System.Collections.Generic;
using CommonIDEControls.CustomStandard;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.ModelIO
{
    public class SpectralResponseTests
    {
        [Theory]
        [InlineData(0.0f, 0.24)]
        [InlineData(0.3f, 0.6)]
        [InlineData(1.0f, 0.2519)]
        [InlineData(3.0f, 0.0672)]
        public void CodeSpectrumFollowsTheItalianCode(float T, double expected)
        {
            // At T = 0 the value is ag·S = 0.24, so S = 1.2. At 0.3, on the plateau, it is 0.24 ×
            // 2.5 = 0.6. Beyond Tc (about 0.42) it falls as 1/T: 0.6 × 0.42 ≈ 0.252 at T = 1.
            var sp = new SpectralResponseITA2018 { Ag = 0.2f, Fo = 2.5f, TcStar = 0.3f };
            sp.SetSoil(CatSuoloIta18Enum.CatB, CatTopoIta18Enum.CatT1);
            sp.SetDamping(5);

            // Compared to three decimals.
            Assert.Equal(expected, sp.A(T), 3);
        }

        [Fact]
        public void CustomSpectrumIsLinearBetweenItsPoints()
        {
            var sp = new SpectralResponseCustom { Values = new SortedList<double, double> { { 0, 0.3 }, { 0.5, 0.8 }, { 2, 0.2 } } };
            double[] sd = null, sa = null;

            sp.GetAdsrData(ref sd, ref sa, true, null);

            // 1.25 is halfway between (0.5, 0.8) and (2, 0.2), giving 0.5. Past the last point the
            // value stays at 0.2.
            Assert.Equal((0.5f, 0.2f), (sp.A(1.25f), sp.A(5)));
            Assert.Equal(0.02026, sd[2], 4);
        }
    }
}

namespace Tests.ModelIO
{
    public class SectionBuilderTests
    {
        [Fact]
        public void RectangleProperties()
        {
            // A 30 × 50 rectangle has area 1500 and centroid (15, 25). Iyz is 0 because the shape
            // is symmetric.
            var s = SectionBuilderUI.MainSectionBuilder.Compute(new[] { new System.Drawing.PointF(0, 0), new System.Drawing.PointF(30, 0), new System.Drawing.PointF(30, 50), new System.Drawing.PointF(0, 50) });

            Assert.Equal((1500.0, 15.0, 25.0), (s.Area, s.Yg, s.Zg));
            Assert.Equal(30 * 50.0 * 50 * 50 / 12, s.Iy, 6);
            Assert.Equal(50 * 30.0 * 30 * 30 / 12, s.Iz, 6);
            Assert.Equal(0, s.Iyz, 6);
        }
    }
}
