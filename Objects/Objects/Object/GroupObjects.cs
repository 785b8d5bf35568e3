using System.Collections.Generic;
using TeltaZo;
using UtilityLibrary.Tipi;
using Objects.Template;

namespace Objects.Object
{
    /// <summary>
    /// Key and type of an element of the model.
    /// </summary>
    public class KeyElementTypePair
    {
        public KeyElementTypePair() { }

        public KeyElementTypePair(int key, ElementTypeEnum type)
        {
            Key = key;
            Type = type;
        }

        [Serialize("Key")] public int Key { get; set; }
        [Serialize("Type")] public ElementTypeEnum Type { get; set; }
    }

    /// <summary>
    /// Named group of elements and of other groups (children).
    /// </summary>
    public class GroupObjects : TemplateBase
    {
        public GroupObjects()
        {
            PurposeType = PurposeTypeEnum.Group;
        }

        [SerializeList("ElementKeys", true, false, 0, "Element")] public List<KeyElementTypePair> ElementKeys { get; set; } = new List<KeyElementTypePair>();
        [SerializeList("ChildrenKeys", true, false, 0, "Child")] public List<KeyElementTypePair> ChildrenKeys { get; set; } = new List<KeyElementTypePair>();
    }

    /// <summary>
    /// Kind of element a layer receives by default.
    /// </summary>
    public enum LayerSetting
    {
        Node,
        Frame,
        Panel,
        Arch,
        Vault
    }

    /// <summary>
    /// Drawing layer; for DXF import, how lines, 3D faces and polyface meshes of the layer become
    /// elements, with which materials, thickness and tie area.
    /// </summary>
    public class Layer : Element
    {
        public Layer()
        {
            TypeElem = ElementTypeEnum.Layer;
        }

        [Serialize("Setting")] public LayerSetting? Setting { get; set; }
        [Serialize("IsEnabled")] public bool IsEnabled { get; set; } = true;
        [Serialize("IsInDxf")] public bool IsInDxf { get; set; }
        [Serialize("DxfLine")] public DxfLineEnum DxfLine { get; set; }
        [Serialize("Dxf3DFacePolygon")] public Dxf3DFaceEnum Dxf3DFacePolygon { get; set; }
        [Serialize("DxfPolyfaceMesh")] public DxfPolyfaceMeshEnum DxfPolyfaceMesh { get; set; }
        [Serialize("MaterialKey_Line")] public int MaterialKey_Line { get; set; } = -1;
        [Serialize("MaterialKey_3DFace")] public int MaterialKey_3DFace { get; set; } = -1;
        [Serialize("MaterialKey_PolyFaceMesh")] public int MaterialKey_PolyFaceMesh { get; set; } = -1;
        [Serialize("Thickness")] public float Thickness { get; set; }
        [Serialize("TrussArea")] public float TrussArea { get; set; }
    }
}

namespace Objects.Object
{
    /// <summary>
    /// Grid line of the drawing at Coordinate along Direction (a floor level when along Z and
    /// seismic).
    /// </summary>
    public class GridCoordinate : Element
    {
        [Serialize("Coordinate")] public float Coordinate { get; set; }
        [Serialize("Direction")] public DirectionEnum Direction { get; set; } = DirectionEnum.X;
        [Serialize("Description")] public string Description { get; set; } = "";
        [Serialize("Visible")] public bool Visible { get; set; } = true;
        [Serialize("IsSeismic")] public bool IsSeismic { get; set; }
    }
}
