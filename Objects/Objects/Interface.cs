using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TeltaZo;
using UtilityLibrary.Tipi;

namespace Objects
{
    /// <summary>
    /// Interface between two computational elements along a common edge: rows of springs for
    /// the transversal (normal) response on the two faces, the in-plane sliding and the
    /// out-of-plane sliding.
    /// </summary>
    public partial class Interface : ComputationalElement
    {
        /// <summary>
        /// Whether the response maps show the sliding springs, and scaled by thickness.
        /// </summary>
        public static bool ShowSlidResponse { get; set; }
        public static float ShowSlidResponseThickness { get; set; }

        public Interface()
        {
            TypeElem = ElementTypeEnum.Interface;
        }

        [Browsable(false)] [Serialize("ParentElementKey1")] public int ParentElementKey1 { get; set; } = -1;
        [Browsable(false)] [Serialize("ParentElementKey2")] public int ParentElementKey2 { get; set; } = -1;
        [Browsable(false)] [Serialize("ParentTypeElement1")] public ElementTypeEnum ParentTypeElement1 { get; set; } = ElementTypeEnum.NotDefined;
        [Browsable(false)] [Serialize("ParentTypeElement2")] public ElementTypeEnum ParentTypeElement2 { get; set; } = ElementTypeEnum.NotDefined;

        [SerializeList("Trasv_1", true, false, 0, "Spring")] public List<Spring> Trasv_1 { get; set; } = new List<Spring>();
        [SerializeList("Trasv_2", true, false, 0, "Spring")] public List<Spring> Trasv_2 { get; set; } = new List<Spring>();
        [SerializeList("Slid", true, false, 0, "Spring")] public List<Spring> Slid { get; set; } = new List<Spring>();
        [SerializeList("SlidOutPlan", true, false, 0, "Spring")] public List<Spring> SlidOutPlan { get; set; } = new List<Spring>();

        public override Spring[] GetTrasv() { return Trasv_1.Concat(Trasv_2).ToArray(); }
        public override Spring[] GetSlid() { return Slid.ToArray(); }
        public override Spring[] GetSlidOutPlan() { return SlidOutPlan.ToArray(); }

        /// <summary>
        /// Length, centre and frame of the interface: e1 along the edge from node 1 to node 2,
        /// e3 the normal of the first parent element made normal to e1 (the frame of the edge
        /// alone without a parent), e2 = e3 × e1, origin at node 1.
        /// </summary>
        public override bool SetGeometry(List<Node> nodes = null, bool ShowAlert = true, bool SolverCall = false)
        {
            if (nodes == null)
                nodes = getNodes();
            if (!SetLineGeometry(nodes))
                return false;
            Microsoft.Xna.Framework.Vector3 e1 = ReferenceSystem.e1;
            var parent = ModelLibrary.Model.GetIstance().Collections.TryGetElement(ParentElementKey1, ParentTypeElement1);
            if (parent != null)
            {
                Microsoft.Xna.Framework.Vector3 n = parent.ReferenceSystem.e3 - e1 * Microsoft.Xna.Framework.Vector3.Dot(parent.ReferenceSystem.e3, e1);
                if (n.LengthSquared() > 1e-12f)
                {
                    n.Normalize();
                    ReferenceSystem.Set(e1, Microsoft.Xna.Framework.Vector3.Cross(n, e1), n, nodes[0].Point);
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Interface of a multi-frame (masonry-to-frame) connection: one row of transversal springs
    /// and the two sliding rows.
    /// </summary>
    public class InterfaceMF : ComputationalElement
    {
        public InterfaceMF()
        {
            TypeElem = ElementTypeEnum.InterfaceMF;
        }

        [Browsable(false)] [SerializeList("Trasv", true, false, 0, "Spring")] public List<Spring> Trasv { get; set; } = new List<Spring>();
        [Browsable(false)] [SerializeList("Slid", true, false, 0, "Spring")] public List<Spring> Slid { get; set; } = new List<Spring>();
        [Browsable(false)] [SerializeList("SlidOutPlan", true, false, 0, "Spring")] public List<Spring> SlidOutPlan { get; set; } = new List<Spring>();

        public override Spring[] GetTrasv() { return Trasv.ToArray(); }
        public override Spring[] GetSlid() { return Slid.ToArray(); }
        public override Spring[] GetSlidOutPlan() { return SlidOutPlan.ToArray(); }
    }

    /// <summary>
    /// Two-node axial element (tie rod) whose law is its spring.
    /// </summary>
    public class Truss : ComputationalElement
    {
        public Truss()
        {
            TypeElem = ElementTypeEnum.Truss;
            _nodeKeys = new int[2];
        }

        [Serialize("Spring")] public Spring Spring { get; set; } = new Spring { SpringPurpose = SpringPurposeEnum.Truss };

        public override bool SetGeometry(List<Node> nodes = null, bool ShowAlert = true, bool SolverCall = false)
        {
            if (!SetLineGeometry(nodes ?? getNodes()))
                return false;
            Spring.Length = _length[0];
            return true;
        }

        protected override double ElementVolume()
        {
            return Spring.Area * (_length.Length > 0 ? _length[0] : 0);
        }
    }
}
