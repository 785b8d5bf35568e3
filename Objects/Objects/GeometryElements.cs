using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Xna.Framework;
using TeltaZo;
using UtilityLibrary.Tipi;

namespace Objects
{
    /// <summary>
    /// Base of the geometric (user-drawn) elements: their nodes and the computational elements
    /// the mesher generated from them.
    /// </summary>
    public class GeometryElement : Element
    {
        [Browsable(false)]
        [SerializeList("NodeKeys", true, false, 0, "NodeKey")]
        public int[] NodeKeys { get; set; } = new int[0];

        [Serialize("MaterialKey")]
        [TypeConverter(typeof(Template.TemplateKeyConverter<Material.MaterialBase>))]
        public int MaterialKey { get; set; } = -1;

        /// <summary>
        /// Spring the quads meshed from the element take (none when null).
        /// </summary>
        [Serialize("Spring")]
        public Spring Spring { get; set; }

        [Browsable(false)]
        [SerializeList("QuadKeys", true, false, 0, "QuadKey")]
        public List<int> QuadKeys { get; set; } = new List<int>();

        public override List<int> GetQuadKeysList() { return QuadKeys; }
    }

    /// <summary>
    /// Masonry wall panel on four nodes: base line p1-p2, alignment of the thickness with respect
    /// to the base line at each end, thickness at each end, maximum mesh size.
    /// </summary>
    public class GeometryPanel : GeometryElement
    {
        public GeometryPanel()
        {
            TypeElem = ElementTypeEnum.GeometryPanel;
        }

        [Serialize("QuadLengthMax")] public float QuadLengthMax { get; set; } = 50;
        [Serialize("Point1")] public Vector3 Point1 { get; set; }
        [Serialize("Point2")] public Vector3 Point2 { get; set; }
        [Serialize("Alignment1")] public HorizzontalAlignmentEnum Alignment1 { get; set; }
        [Serialize("Alignment2")] public HorizzontalAlignmentEnum Alignment2 { get; set; }
        [Serialize("Thickness1")] public float Thickness1 { get; set; }
        [Serialize("Thickness2")] public float Thickness2 { get; set; }

        public void SetProperties(int materialKey, Vector3 p1, Vector3 p2, HorizzontalAlignmentEnum alignment1, HorizzontalAlignmentEnum alignment2, float thickness1, float thickness2)
        {
            MaterialKey = materialKey;
            Point1 = p1;
            Point2 = p2;
            Alignment1 = alignment1;
            Alignment2 = alignment2;
            Thickness1 = thickness1;
            Thickness2 = thickness2;
        }
    }

    /// <summary>
    /// Line support between two nodes: width B, depth H, alignment, nodal normals; it belongs to
    /// the geometric element ParentKey (side Index).
    /// </summary>
    public class GeometryLineRestraint : GeometryElement
    {
        public GeometryLineRestraint()
        {
            TypeElem = ElementTypeEnum.GeometryLineRestraint;
            NodeKeys = new int[2];
        }

        public GeometryLineRestraint(int parentKey, ElementTypeEnum parentTypeElement, int index, Vector3 p1, Vector3 p2, int nodeKey1, int nodeKey2, float b, float h, HorizzontalAlignmentEnum alignment) : this()
        {
            _parentKey = parentKey;
            _parentTypeElement = parentTypeElement;
            Index = index;
            NodeKeys = new[] { nodeKey1, nodeKey2 };
            B = b;
            H = h;
            Alignment = alignment;
            ReferenceSystem.SetFromAxis(p2 - p1, p1);
        }

        [Serialize("Index")] public int Index { get; set; }
        [Serialize("B")] public float B { get; set; }
        [Serialize("H")] public float H { get; set; }
        [Serialize("Alignment")] public HorizzontalAlignmentEnum Alignment { get; set; }
        [Browsable(false)] [SerializeList("Normals", true, false, 0, "N")] public Vector3[] Normals { get; set; } = new Vector3[2];

        public void SetNormal(int index, Vector3 normal)
        {
            Normals[index] = normal;
        }
    }

    /// <summary>
    /// Geometric frame between two nodes made of the computational frames FrameKeys, with the
    /// chord rotations at its ends and their limits.
    /// </summary>
    public class GeometryFrame : GeometryElement
    {
        public GeometryFrame()
        {
            TypeElem = ElementTypeEnum.GeometryFrame;
            NodeKeys = new int[2];
        }

        [Browsable(false)] public int Node1 { get => NodeKeys[0]; set => NodeKeys[0] = value; }
        [Browsable(false)] public int Node2 { get => NodeKeys[1]; set => NodeKeys[1] = value; }
        [Browsable(false)] [SerializeList("FrameKeys", true, false, 0, "FrameKey")] public List<int> FrameKeys { get; set; } = new List<int>();
        [Browsable(false)] public double ChordRotation1Y { get; set; }
        [Browsable(false)] public double ChordRotation1Z { get; set; }
        [Browsable(false)] public double ChordRotation2Y { get; set; }
        [Browsable(false)] public double ChordRotation2Z { get; set; }
        [Serialize("LimitChordRotation1Y")] public double LimitChordRotation1Y { get; set; }
        [Serialize("LimitChordRotation1Z")] public double LimitChordRotation1Z { get; set; }
        [Serialize("LimitChordRotation2Y")] public double LimitChordRotation2Y { get; set; }
        [Serialize("LimitChordRotation2Z")] public double LimitChordRotation2Z { get; set; }
        [Serialize("SectionTemplateKey")] [TypeConverter(typeof(Template.TemplateKeyConverter<Material.FrameSectionTemplateBase>))] public int SectionTemplateKey { get; set; } = -1;
        [Serialize("Alignment")] public FrameSectionAlignmentEnum Alignment { get; set; }
    }

    /// <summary>
    /// Masonry arch between its springing nodes: shape, rise, width, thickness law from t0 to t1,
    /// alignment of the sections, optional tie rod at TrussZLevel, supports, mesh sizes and the
    /// two groups that collect the thrust at the springings.
    /// </summary>
    public class Arch : GeometryElement
    {
        public Arch()
        {
            TypeElem = ElementTypeEnum.Arch;
            NodeKeys = new int[2];
        }

        [Serialize("Point1")] public Vector3 Point1 { get; set; }
        [Serialize("Point2")] public Vector3 Point2 { get; set; }
        [Serialize("Alignment1")] public FrameSectionAlignmentEnum Alignment1 { get; set; }
        [Serialize("Alignment2")] public FrameSectionAlignmentEnum Alignment2 { get; set; }
        [Serialize("Shape")] public ShapeArchEnum Shape { get; set; }
        [Serialize("F")] public float F { get; set; }
        [Serialize("W")] public float W { get; set; }
        [Serialize("ThicknessLaw")] public ThicknessLawEnum ThicknessLaw { get; set; }
        [Serialize("T0")] public float T0 { get; set; }
        [Serialize("T1")] public float T1 { get; set; }
        [Serialize("HasTruss")] public bool HasTruss { get; set; }
        [Serialize("TrussZLevel")] public float TrussZLevel { get; set; }
        [Serialize("MaterialSteelKey")] public int MaterialSteelKey { get; set; } = -1;
        [Serialize("IsRestrainedAtNode1")] public bool IsRestrainedAtNode1 { get; set; }
        [Serialize("IsRestrainedAtNode2")] public bool IsRestrainedAtNode2 { get; set; }
        [Serialize("QuadLengthMax")] public float QuadLengthMax { get; set; } = 50;
        [Serialize("QuadNumMin")] public int QuadNumMin { get; set; } = 10;
        [SerializeList("GroupObjectsKeys", true, false, 0, "GroupKey")] public int[] GroupObjectsKeys { get; set; } = { -1, -1 };

        public void SetProperties(int materialKey, Vector3 p1, Vector3 p2, FrameSectionAlignmentEnum alignment1, FrameSectionAlignmentEnum alignment2,
            ShapeArchEnum shape, float f, float w, ThicknessLawEnum thicknessLaw, float t0, float t1)
        {
            MaterialKey = materialKey;
            Point1 = p1;
            Point2 = p2;
            Alignment1 = alignment1;
            Alignment2 = alignment2;
            Shape = shape;
            F = f;
            W = w;
            ThicknessLaw = thicknessLaw;
            T0 = t0;
            T1 = t1;
        }
    }

    /// <summary>
    /// Opening (door, window) in the geometric element ParentKey: angular span Alfa1-Alfa2 for
    /// curved elements and the levels Zbottom-Ztop.
    /// </summary>
    public class Opening : Element
    {
        public Opening()
        {
            TypeElem = ElementTypeEnum.Opening;
        }

        [Serialize("Alfa1")] public float Alfa1 { get; set; }
        [Serialize("Alfa2")] public float Alfa2 { get; set; }
        [Serialize("Zbottom")] public float Zbottom { get; set; }
        [Serialize("Ztop")] public float Ztop { get; set; }
    }

    /// <summary>
    /// Support of a computational element: kind (point, line, support, friction), material of
    /// the soil or device and the restrained degrees of freedom.
    /// </summary>
    public partial class Restraint : ComputationalElement
    {
        public Restraint()
        {
            TypeElem = ElementTypeEnum.Restraint;
        }

        [Serialize("Type")] public TypeRestraintEnum Type { get; set; }
        [SerializeList("Restrained", true, false, 0, "r")] public bool[] Restrained { get; set; } = new bool[6];
    }

    /// <summary>
    /// Surface support of a geometric element (soil under a foundation).
    /// </summary>
    public class SurfaceRestraint : GeometryElement
    {
        public SurfaceRestraint()
        {
            TypeElem = ElementTypeEnum.SurfaceRestraint;
        }
    }
}

namespace Objects
{
    /// <summary>
    /// Floor slab on its perimeter nodes, of the slab section template SectionTemplateKey,
    /// meshed into the computational slabs SlabKeys.
    /// </summary>
    public class GeometrySlab : GeometryElement
    {
        public GeometrySlab()
        {
            TypeElem = ElementTypeEnum.GeometrySlab;
        }

        [Serialize("SectionTemplateKey")] public int SectionTemplateKey { get; set; } = -1;
        [Browsable(false)] [SerializeList("SlabKeys", true, false, 0, "SlabKey")] public List<int> SlabKeys { get; set; } = new List<int>();
    }

    /// <summary>
    /// Support of a single node with its restrained degrees of freedom (all six by default).
    /// </summary>
    public class GeometryPointRestraint : GeometryElement
    {
        public GeometryPointRestraint()
        {
            TypeElem = ElementTypeEnum.GeometryPointRestraint;
            NodeKeys = new int[1];
        }

        [SerializeList("Restrained", true, false, 0, "r")] public bool[] Restrained { get; set; } = { true, true, true, true, true, true };
    }

    /// <summary>
    /// Computational slab: a plate on its nodes (floor diaphragm) of the slab section template
    /// SectionTemplateKey, generated from the geometric slab ParentKey.
    /// </summary>
    public class Slab : ComputationalElement
    {
        public Slab()
        {
            TypeElem = ElementTypeEnum.Slab;
        }

        [Serialize("SectionTemplateKey")] public int SectionTemplateKey { get; set; } = -1;

        public override bool SetGeometry(List<Node> nodes = null, bool ShowAlert = true, bool SolverCall = false)
        {
            if (nodes == null)
                nodes = getNodes();
            if (nodes.Count < 3)
                return false;
            ComputeG(nodes);
            Vector3 n = Vector3.Zero;
            for (int i = 0; i < nodes.Count; i++)
                n += Vector3.Cross(nodes[i].Point - G, nodes[(i + 1) % nodes.Count].Point - G);
            if (n.LengthSquared() == 0)
                return false;
            n.Normalize();
            Vector3 e1 = Vector3.Normalize(nodes[1].Point - nodes[0].Point);
            ReferenceSystem.Set(e1, Vector3.Cross(n, e1), n, nodes[0].Point);
            return true;
        }
    }
}

namespace Objects.Object
{
    /// <summary>
    /// Reference line of the drawing (a grid line of the model), from Point1 to Point2;
    /// IsGeneratedByGrid when it comes from the grid coordinates.
    /// </summary>
    public class LineReference : Element
    {
        public LineReference()
        {
            TypeElem = ElementTypeEnum.LineReference;
        }

        [Serialize("Point1")] public Vector3 Point1 { get; set; }
        [Serialize("Point2")] public Vector3 Point2 { get; set; }
        [Serialize("IsGeneratedByGrid")] public bool IsGeneratedByGrid { get; set; }
    }
}
