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
            var sp = new SpectralResponseITA2018 { Ag = 0.2f, Fo = 2.5f, TcStar = 0.3f };
            sp.SetSoil(CatSuoloIta18Enum.CatB, CatTopoIta18Enum.CatT1);
            sp.SetDamping(5);

            Assert.Equal(expected, sp.A(T), 3);
        }

        [Fact]
        public void CustomSpectrumIsLinearBetweenItsPoints()
        {
            var sp = new SpectralResponseCustom { Values = new SortedList<double, double> { { 0, 0.3 }, { 0.5, 0.8 }, { 2, 0.2 } } };
            double[] sd = null, sa = null;

            sp.GetAdsrData(ref sd, ref sa, true, null);

            Assert.Equal((0.5f, 0.2f), (sp.A(1.25f), sp.A(5)));
            Assert.Equal(0.02026, sd[2], 4);
        }
    }
}
