using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Objects.Object;
using UtilityLibrary.Tipi;

namespace CommonObjectManagement
{
    /// <summary>
    /// Reference lines drawn from the grid of the model: through every crossing of the grid lines
    /// of two directions, one line along the third direction over the extent of the grid. They are
    /// kept in the layer "Line references".
    /// </summary>
    public static class LineReferenceOperations
    {
        public const string LayerName = "Line references";

        /// <summary>
        /// Removes the reference lines made from the grid (those of the reference-line layer).
        /// </summary>
        public static void ClearLineReferenceInGroupLineReference(LayerCollection layers, LineReferenceCollection lineReferences)
        {
            int? layerKey = layers.Collection.Values.FirstOrDefault(l => l.Name == LayerName)?.Key;
            foreach (LineReference line in lineReferences.Collection.Values.Where(l => l.IsGeneratedByGrid || l.LayerKey == layerKey).ToList())
                lineReferences.Remove(line.Key);
        }

        /// <summary>
        /// Adds the reference lines of the grid coordinates; a direction without grid lines counts
        /// as one at 0, e.g. X = 0, 5 and Y = 0, 4 give two lines along X (at Y = 0 and 4), two
        /// along Y (at X = 0 and 5) and none along Z. False when no line results.
        /// </summary>
        public static bool TryAddLineReferenceFromGridCoordinate(LayerCollection layers, LineReferenceCollection lineReferences, GridCoordinateCollection gridCoordinates)
        {
            List<float>[] c = new List<float>[3];
            DirectionEnum[] directions = { DirectionEnum.X, DirectionEnum.Y, DirectionEnum.Z };
            for (int d = 0; d < 3; d++)
            {
                c[d] = gridCoordinates.Collection.Values.Where(g => g.Direction == directions[d]).Select(g => g.Coordinate).Distinct().OrderBy(v => v).ToList();
                if (c[d].Count == 0)
                    c[d].Add(0);
            }
            int layerKey = LayerKey(layers);
            bool added = false;
            for (int d = 0; d < 3; d++)
            {
                int a = (d + 1) % 3, b = (d + 2) % 3;
                if (c[d].Last() <= c[d].First())
                    continue;
                foreach (float va in c[a])
                    foreach (float vb in c[b])
                    {
                        float[] p1 = new float[3], p2 = new float[3];
                        p1[d] = c[d].First();
                        p2[d] = c[d].Last();
                        p1[a] = p2[a] = va;
                        p1[b] = p2[b] = vb;
                        lineReferences.Insert(new LineReference
                        {
                            Point1 = new Vector3(p1[0], p1[1], p1[2]),
                            Point2 = new Vector3(p2[0], p2[1], p2[2]),
                            IsGeneratedByGrid = true,
                            LayerKey = layerKey
                        });
                        added = true;
                    }
            }
            return added;
        }

        // Key of the reference-line layer, added when the model has none.
        static int LayerKey(LayerCollection layers)
        {
            Layer layer = layers.Collection.Values.FirstOrDefault(l => l.Name == LayerName);
            return layer != null ? layer.Key : layers.Insert(new Layer { Name = LayerName });
        }
    }
}
