using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using Objects.ComputationalElements;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.ModelLibrary
{
    [Collection("Model")]
    public class CollectionsTests
    {
        // Two frames meet at node 2: the node receives the sum of their end forces there (the
        // second end of frame 1, the first end of frame 2); node 9 has no frame.
        [Fact]
        public void BeamColumnNodesSumTheirFramesEndForces()
        {
            var c = new Model(WizardEnum.HISTRAWizard, true).Collections;
            for (int k = 1; k <= 3; k++)
                c.NodeC.Insert(new NodeC(new Node(k, new Vector3(k, 0, 0))));
            c.NodeC.Insert(new NodeC(new Node(9, Vector3.Zero)));
            var f1 = new Frame { NodeKeys = new[] { 1, 2 } };
            var f2 = new Frame { NodeKeys = new[] { 2, 3 } };
            c.Frames.Insert(f1);
            c.Frames.Insert(f2);
            for (int j = 0; j < 12; j++)
            {
                f1.Status.F[j] = j;
                f2.Status.F[j] = 100 * j;
            }

            c.ComputeForcesOnNodeBeamColumn();

            Assert.Equal(new double[] { 6, 107, 208, 309, 410, 511 }, c.NodeC.Get(2).Status.F);
            Assert.Null(c.NodeC.Get(9).Status);
        }
    }
}
