using System.Linq;
using ModelManagement.ComputationalElementsOperations;
using Objects;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.ModelManagement
{
    public class SpringLoadingTests
    {
        // Elasto-plastic spring K = 1000, yield 100 at 0.1, unloading stiffness 10: first loading
        // follows the backbone (the law the solver's springs follow), unloading from 0.2 to 0.15
        // goes down 10 × 0.05.
        [Fact]
        public void ElastoPlasticSpringLoadsOnItsBackboneAndUnloadsOnItsUnloadingStiffness()
        {
            Spring ep = SpringOperations.GetSpring(SpringTypeEnum.ElastoPlasticType, Cyclic_AnyLoad.IstresiType.Kinematic, 1000, 0, 10, 100, 100, 1, 1, 0, 1, 1, 1, 1);
            double[] u = { 0.05, 0.1, 0.2, 0.15 };

            var states = SpringOperations.Run(SpringTypeEnum.ElastoPlasticType, u, null, ep);

            Assert.Equal(new[] { 50, 100, 100, 99.5 }, states.Select(s => s.F).ToArray(), new Close());
            // The first three states lie on the backbone curve itself.
            Assert.Equal(u.Take(3).Select(ep.BackBone).ToArray(), states.Take(3).Select(s => s.F).ToArray(), new Close());
        }

        /// <summary>
        /// The hash is constant, so the comparer serves only Equals, with an absolute tolerance of
        /// 1e-9.
        /// </summary>
        class Close : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => System.Math.Abs(a - b) < 1e-9;
            public int GetHashCode(double a) => 0;
        }
    }
}
