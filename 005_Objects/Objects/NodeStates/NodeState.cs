using Objects.ElementStates;

namespace Objects.NodeStates
{
    /// <summary>State of a computational node: its three translations and three rotations.</summary>
    public class NodeState : ElementState
    {
        public NodeState() { }
        public NodeState(int nodeKey) : base(nodeKey, 6) { }
    }
}
