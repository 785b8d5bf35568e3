using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using Objects.Object;
using UtilityLibrary.Tipi;

namespace CommonIDEControls.CustomStandard
{
    /// <summary>
    /// Builds the model's nodes and elements from the lines and faces of an imported drawing,
    /// layer by layer, as each layer's import settings say: lines become trusses or frames,
    /// faces (3 or 4 corners) become quads of the layer's material and thickness. Points are
    /// scaled by dimension and placed in the reference system; coincident points share a node.
    /// </summary>
    internal class ImportBuilder
    {
        readonly Collections c;
        readonly double dimension;
        readonly ReferenceSystem rs;
        readonly DxfNormalEnum normal;

        public ImportBuilder(Collections collections, double dimension, ReferenceSystem rs, DxfNormalEnum normal)
        {
            c = collections;
            this.dimension = dimension;
            this.rs = rs ?? new ReferenceSystem();
            this.normal = normal;
        }

        /// <summary>
        /// The layer of that name, added (enabled; lines take the model's first material that is not
        /// masonry, fiber or geotechnical, faces its first masonry material, as the import windows'
        /// material rules ask for the default handling) when the model has none; it is marked as
        /// present in the imported file.
        /// </summary>
        public static Layer MarkLayer(Collections c, string name)
        {
            Layer layer = c.Layers.Collection.Values.FirstOrDefault(l => l.Name == name);
            if (layer == null)
            {
                var materials = c.Templates.Values.OfType<Objects.Material.MaterialBase>().ToList();
                int material = materials.Select(t => t.Key).DefaultIfEmpty(-1).First();
                int line = materials.Where(t => !(t is Objects.Material.MasonryMaterial || t is Objects.Material.FiberMaterial || t is Objects.Material.GeotecnicalMaterial)).Select(t => t.Key).DefaultIfEmpty(material).First();
                int face = materials.OfType<Objects.Material.MasonryMaterial>().Select(t => t.Key).DefaultIfEmpty(material).First();
                layer = new Layer { Name = name, MaterialKey_Line = line, MaterialKey_3DFace = face, MaterialKey_PolyFaceMesh = face };
                c.Layers.Insert(layer);
            }
            layer.IsInDxf = true;
            return layer;
        }

        ModelManagement.NodeFinder nodes;

        /// <summary>Key of the node at the drawing point p (scaled and placed), added when no node is within the tolerance.</summary>
        public int Node(Vector3 p)
        {
            if (nodes == null)
                nodes = new ModelManagement.NodeFinder(c);
            return nodes.Get(rs.GetVector3InGlobalReferenceSystem(p * (float)dimension), 0).Key;
        }

        public void AddLine(Layer layer, Vector3 a, Vector3 b)
        {
            if (!layer.IsEnabled || layer.DxfLine == DxfLineEnum.Ignore)
                return;
            int[] keys = { Node(a), Node(b) };
            if (keys[0] == keys[1])
                return;
            switch (layer.DxfLine)
            {
                case DxfLineEnum.truss:
                case DxfLineEnum.damper:
                case DxfLineEnum.CustomTruss:
                    var truss = new Truss { NodeKeys = keys, MaterialKey = layer.MaterialKey_Line, LayerKey = layer.Key };
                    truss.Spring.Area = layer.TrussArea;
                    c.Truss.Insert(truss);
                    break;
                default:
                    c.Frames.Insert(new Frame { NodeKeys = keys, MaterialKey = layer.MaterialKey_Line, LayerKey = layer.Key });
                    break;
            }
        }

        /// <summary>
        /// Face of 3 or 4 corners (a fourth corner equal to the third makes a triangle), as a
        /// 3D face (polyface false) or a face of a polyface mesh.
        /// </summary>
        public void AddFace(Layer layer, IList<Vector3> corners, bool polyface)
        {
            if (!layer.IsEnabled || (polyface ? layer.DxfPolyfaceMesh == DxfPolyfaceMeshEnum.Ignore : layer.Dxf3DFacePolygon == Dxf3DFaceEnum.Ignore))
                return;
            List<int> keys = corners.Select(Node).ToList();
            if (keys.Count == 4 && keys[3] == keys[2])
                keys.RemoveAt(3);
            if (keys.Distinct().Count() < 3)
                return;
            if (keys.Count == 3)
                keys.Add(keys[2]);
            Vector3 n = Vector3.Cross(c.Nodes.Get(keys[1]).Point - c.Nodes.Get(keys[0]).Point, c.Nodes.Get(keys[2]).Point - c.Nodes.Get(keys[0]).Point);
            if (normal == DxfNormalEnum.Reversed || (polyface && layer.DxfPolyfaceMesh == DxfPolyfaceMeshEnum.ascending && n.Z < 0))
            {
                keys.Reverse();
                if (keys[0] == keys[1])
                    keys = new List<int> { keys[1], keys[2], keys[3], keys[3] };
            }
            int material = polyface ? layer.MaterialKey_PolyFaceMesh : layer.MaterialKey_3DFace;
            var quad = new Quad(layer, material, keys.ToArray(), new Vector3[4], Enumerable.Repeat(layer.Thickness, 4).ToArray()) { LayerKey = layer.Key };
            c.Quads.Insert(quad);
        }
    }
}
