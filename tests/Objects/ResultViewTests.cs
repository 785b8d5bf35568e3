using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.Objects
{
    [Collection("Model")]
    public class ResultViewTests
    {
        // Unit square quad; on its edge 1 (x = 1) an interface whose top transversal spring
        // carries the stress -2 and whose sliding spring 0.5 (thickness 0.2).
        static (Quad, Interface) QuadWithLoadedEdge()
        {
            var c = new Model(WizardEnum.HISTRAWizard, true).Collections;
            foreach (var p in new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 1, 0) })
                c.Nodes.Insert(new Node("", p));
            var q = new Quad(new Bridge(), 1, new[] { 1, 2, 3, 4 }, new Vector3[4], new[] { 0.2f, 0.2f, 0.2f, 0.2f });
            c.Quads.Insert(q);
            var i = new Interface { NodeKeys = new[] { 2, 3 }, ParentElementKey1 = q.Key, ParentTypeElement1 = ElementTypeEnum.Quad };
            i.Trasv_1.Add(new Spring { Area = 0.1, F = -0.2 });
            i.Trasv_2.Add(new Spring { Area = 0.1, F = 0 });
            i.Slid.Add(new Spring { Area = 0.2, F = 0.1 });
            q.Interfaces[1].Add(c.Interfaces.Insert(i));
            Assert.True(q.SetGeometry() && i.SetGeometry());
            return (q, i);
        }

        // Half-way from the loaded edge: σ11 = -1, σ12 = 0.5 · 2 / 4 = 0.125; on the edge σ11 = -2.
        [Theory]
        [InlineData(0.5f, ResponseTypeEnum.SigmaLocalX, -1.0)]
        [InlineData(1.0f, ResponseTypeEnum.SigmaLocalX, -2.0)]
        [InlineData(0.5f, ResponseTypeEnum.Elem_MembraneShell_MainTensileNormalStressesSpectardLSA, 0.125)]
        [InlineData(0.5f, ResponseTypeEnum.SigmaMainCompressionStress, -1.015388)]
        public void QuadStressComesFromItsEdges(float x, ResponseTypeEnum component, double expected)
        {
            var (q, _) = QuadWithLoadedEdge();
            Assert.Equal(expected, q.GetTensorValue(0, new Vector3(x, 0.5f, 0), component), 5);
        }

        // The top row of transversal springs stands for the upper half of the thickness along
        // the whole edge; a unit rotation about Z of the quad moves the interface's origin
        // (node 2 at (1, 0)) by (0.5, 0.5) about G: along the interface's e1 (+Y) by 0.5.
        [Fact]
        public void InterfaceShowsItsSpringsAndTheMotionOfItsSides()
        {
            var (q, i) = QuadWithLoadedEdge();
            Vector2[] points = null;
            var color = System.Drawing.Color.Empty;
            double value = 0;
            i.GetSpringResponse(ResponseTypeEnum.Trasv_1, 0, ref points, ref color, ref value);
            q.Status.U[5] = 1;
            Vector3 spos = Vector3.Zero, pmin = spos, rot = spos, rmin = spos, s1 = spos, s2 = spos;
            i.GetDisplacementVectors(ref spos, ref pmin, ref rot, ref rmin, ref s1, ref s2);

            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 0.1f), new Vector2(0, 0.1f) }, points);
            Assert.Equal(-2, value, 6);
            Assert.Equal(0.5f, spos.X, 5);
            Assert.Equal(Vector3.Zero, pmin);
        }
    }
}
