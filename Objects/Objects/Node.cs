using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Xna.Framework;
using TeltaZo;
using UtilityLibrary.Tipi;

namespace Objects
{
    /// <summary>
    /// Point of the model. Geometric nodes define the geometric elements (panels, frames,
    /// arches); the others belong to the computational mesh.
    /// </summary>
    public class Node : Element
    {
        private Vector3 _point;

        public Node()
        {
            TypeElem = ElementTypeEnum.Node;
        }

        public Node(int key, Vector3 point) : this()
        {
            Key = key;
            _point = point;
        }

        /// <summary>
        /// Node without a key yet (it gets one when inserted in the model).
        /// </summary>
        public Node(string name, Vector3 point) : this()
        {
            Name = name;
            _point = point;
        }

        [Browsable(false)]
        [Serialize("Point")]
        public Vector3 Point { get => _point; set => _point = value; }

        [Category("Geometry")]
        public float X { get => _point.X; set => _point.X = value; }
        [Category("Geometry")]
        public float Y { get => _point.Y; set => _point.Y = value; }
        [Category("Geometry")]
        public float Z { get => _point.Z; set => _point.Z = value; }

        [Browsable(false)]
        [Serialize("IsGeometric")]
        public bool IsGeometric { get; set; }

        public void SetAsGeometric(bool isGeometric)
        {
            IsGeometric = isGeometric;
        }

        public static string[] GetExcelHeadersNodeCoordinate()
        {
            return new[] { "Node", "X", "Y", "Z" };
        }

        public static string[] GetExcelHeadersDimensionNodeCoordinate()
        {
            return new[] { "", "[L]", "[L]", "[L]" };
        }

        public object[] GetExcelValuesNodeCoordinate()
        {
            return new object[] { Key, X, Y, Z };
        }
    }
}
