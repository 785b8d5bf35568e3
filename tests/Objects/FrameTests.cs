using System;
using System.Linq;
using Objects;
using Objects.Section;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.Objects
{
    public class FrameTests
    {
        const double L = 4, EI = 2000;

        // Stiffness in the x-y plane from the curvatures of the shape functions, by the frame's
        // own integration points (exact for these polynomials) plus, for each discontinuity, EI
        // times its flexibility times the curvatures there.
        static double[,] BendingStiffness(Frame frame)
        {
            double[] xi = Frame.GetIntegrationMethod(TypeBeamEnum.Bernoulli);
            double[] w = { 0.236926885056189, 0.478628670499366, 0.568888888888889, 0.478628670499366, 0.236926885056189 };
            var k = new double[4, 4];
            Action<double, double> add = (x, weight) =>
            {
                var s = new ElasticFrameSection { Abscissa = x };
                frame.ComputeShapeFunctions(s);
                for (int i = 0; i < 4; i++)
                    for (int j = 0; j < 4; j++)
                        k[i, j] += weight * EI * s.ReadB(2, i) * s.ReadB(2, j);
            };
            for (int p = 0; p < xi.Length; p++)
                add(L * (1 + xi[p]) / 2, w[p] * L / 2);
            for (int d = 0; d < frame.XStar.Length; d++)
                add(frame.XStar[d], frame.BetaStarZ[d]);
            return k;
        }

        [Fact]
        public void BernoulliStiffnessIsTheHandFormula()
        {
            var k = BendingStiffness(new Frame { L = (float)L });

            Assert.Equal(12 * EI / (L * L * L), k[0, 0], 6);
            Assert.Equal(6 * EI / (L * L), k[0, 1], 6);
            Assert.Equal(-12 * EI / (L * L * L), k[0, 2], 6);
            Assert.Equal(4 * EI / L, k[1, 1], 6);
            Assert.Equal(2 * EI / L, k[1, 3], 6);
        }

        // A discontinuity at mid-span of flexibility c (a rotational spring EI/c): the cantilever
        // tip flexibility L³/3EI grows by c (L/2)² / EI, as does 1 / (stiffness condensed on v2).
        [Fact]
        public void DiscontinuityAddsItsFlexibility()
        {
            var frame = new Frame { L = (float)L, BeamTheory = TypeBeamEnum.EulerBernoulli, Xi_beta = new[] { 0.5 }, TbetaZ = new[] { 0.1 } };
            frame.UpdateBetaStar();
            var k = BendingStiffness(frame);
            double c = 0.1 * L;

            double condensed = k[2, 2] - k[2, 3] * k[2, 3] / k[3, 3];
            Assert.Equal(L * L * L / (3 * EI) + c * L * L / 4 / EI, 1 / condensed, 9);
        }

        // Each of the twelve modes takes the value 1 on its own end DOF and 0 on the others (θy
        // of the x-z plane included).
        [Fact]
        public void ShapeFunctionsTakeTheirEndValues()
        {
            var frame = new Frame { L = (float)L };
            var ends = new[] { new ElasticFrameSection { Abscissa = 0 }, new ElasticFrameSection { Abscissa = L } };
            foreach (var e in ends)
                frame.ComputeShapeFunctions(e);
            Func<int, double>[] dof =
            {
                m => ends[0].ReadN(1, m), m => ends[0].ReadNrot(2, m), m => ends[1].ReadN(1, m), m => ends[1].ReadNrot(2, m),
                m => ends[0].ReadN(2, m), m => ends[0].ReadNrot(1, m), m => ends[1].ReadN(2, m), m => ends[1].ReadNrot(1, m),
                m => ends[0].ReadN(0, m), m => ends[1].ReadN(0, m), m => ends[0].ReadNrot(0, m), m => ends[1].ReadNrot(0, m),
            };
            for (int m = 0; m < Frame.Modes; m++)
                for (int d = 0; d < Frame.Modes; d++)
                    Assert.Equal(m == d ? 1 : 0, dof[d](m), 9);
        }

        // Fixed-end beam under a uniform load: mid-span deflection qL⁴/384EI, no rotation there,
        // end curvature qL²/12EI (v = qx²(L-x)²/24EI).
        [Fact]
        public void FixedEndBeamUnderUniformLoad()
        {
            var frame = new Frame { L = (float)L, Qy1 = 3, Qy2 = 3 };
            var mid = new ElasticFrameSection { Abscissa = L / 2 };
            var end = new ElasticFrameSection { Abscissa = 0 };

            Assert.Equal(3 * Math.Pow(L, 4) / (384 * EI), frame.ComputeNq(1, mid, EI), 9);
            Assert.Equal(0, frame.ComputeNq_rot(2, mid, EI), 9);
            Assert.Equal(3 * L * L / (12 * EI), frame.ComputeBq(2, end, EI), 9);
        }
    }
}
