using System;
using System.Collections.Generic;
using System.Linq;
using Objects;
using Objects.ComputationalElements;
using Objects.ElementStates;
using Objects.Loads;
using Objects.Object;
using TeltaZo;

namespace ModelLibrary
{
    public partial class Collections
    {
        [Serialize("GeometrySlabs")] public ElementCollection<GeometrySlab> GeometrySlabs { get; set; } = new ElementCollection<GeometrySlab>();
        [Serialize("GeometryPointRestraints")] public ElementCollection<GeometryPointRestraint> GeometryPointRestraints { get; set; } = new ElementCollection<GeometryPointRestraint>();
        [Serialize("Slabs")] public ElementCollection<Slab> Slabs { get; set; } = new ElementCollection<Slab>();
        [Serialize("LineReferences")] public LineReferenceCollection LineReferences { get; set; } = new LineReferenceCollection();
        [SerializeList("CombinationCoefficients", true, false, 0, "CombinationCoefficient")] public SortedList<int, CombinationCoefficient> CombinationCoefficients { get; set; } = new SortedList<int, CombinationCoefficient>();

        /// <summary>
        /// Raised by Draw: the views of these collections draw them again.
        /// </summary>
        public static event EventHandler DrawEvent;

        /// <summary>
        /// Asks the views showing these collections to draw them again.
        /// </summary>
        public void Draw()
        {
            DrawEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Forces the frames transmit to their nodes at the current state: on each node of a
        /// frame, the sum of the end forces (FX, FY, FZ, MX, MY, MZ, global) of the frames meeting
        /// there, kept in the state of its computational node.
        /// </summary>
        public void ComputeForcesOnNodeBeamColumn()
        {
            var forces = new Dictionary<int, double[]>();
            foreach (Frame frame in Frames.Collection.Values)
            {
                double[] f = frame.Status?.F;
                if (f == null || f.Length < 12)
                    continue;
                for (int end = 0; end < 2; end++)
                {
                    if (!forces.TryGetValue(frame.NodeKeys[end], out double[] sum))
                        forces[frame.NodeKeys[end]] = sum = new double[6];
                    for (int j = 0; j < 6; j++)
                        sum[j] += f[6 * end + j];
                }
            }
            foreach (NodeC node in NodeC.Collection.Values)
            {
                if (!forces.TryGetValue(node.Key, out double[] sum))
                    continue;
                if (node.Status == null || node.Status.F.Length < 6)
                    node.Status = new ElementState(node.Key, 6);
                Array.Copy(sum, node.Status.F, 6);
            }
        }
    }
}
