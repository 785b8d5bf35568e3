using System.ComponentModel;
using System.Linq;
using TeltaZo;
using UtilityLibrary.Tipi;

namespace Objects.ComputationalElements
{
    /// <summary>
    /// Computational node: the six degrees of freedom of a model node (three translations, three
    /// rotations) used by the elements that connect through nodes (frames, fibers, springs).
    /// </summary>
    public class NodeC : ComputationalElement
    {
        public NodeC()
        {
            TypeElem = ElementTypeEnum.NodeC;
            Aff = Enumerable.Repeat<MatrixManager.AfferenceMatrix>(null, 6).ToList();
            P = new double[6];
            Restrained = new bool[6];
        }

        public NodeC(Node node) : this()
        {
            this.node = node;
            Key = node.Key;
            NodeKeys = new[] { node.Key };
            G = node.Point;
        }

        /// <summary>
        /// The model node this computational node stands on.
        /// </summary>
        [Browsable(false)]
        public Node node { get; set; }

        /// <summary>
        /// Restrained degrees of freedom (UX, UY, UZ, RX, RY, RZ).
        /// </summary>
        [SerializeList("Restrained", true, false, 0, "r")]
        public bool[] Restrained { get; set; }

        /// <summary>
        /// False when the node is a slave of a rigid master joint: its degrees of freedom are
        /// those of the master (MasterKey).
        /// </summary>
        [Serialize("IsIndipendent")]
        public bool IsIndipendent { get; set; } = true;

        [Serialize("MasterKey")]
        public int MasterKey { get; set; } = -1;

        /// <summary>
        /// True when all six degrees of freedom are restrained: the node cannot move.
        /// </summary>
        public bool IsRestrained()
        {
            return Restrained.All(r => r);
        }
    }
}

namespace Objects.NodeStates
{
    /// <summary>
    /// Result of a node at an analysis step: displacements (UX, UY, UZ, RX, RY, RZ) and the
    /// reactions of its restraints.
    /// </summary>
    public class NodeState : Objects.ElementStates.StateBase
    {
        public int NodeKey { get; set; }
        public double[] U { get; set; } = new double[6];
        public double[] Reactions { get; set; } = new double[6];
    }
}
