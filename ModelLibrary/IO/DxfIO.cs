using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using EventLoggerAndDebug;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using Objects.Object;
using UtilityLibrary.Tipi;

namespace CommonIDEControls.CustomStandard
{
    /// <summary>
    /// Import and export of AutoCAD DXF drawings (ASCII): the layers, LINE, 3DFACE and
    /// POLYLINE polyface-mesh entities are read into the model; frames, trusses and quads are
    /// written as lines, 3D faces or polyface meshes, one layer per model layer.
    /// </summary>
    public static class DxfIO
    {
        public delegate void EndingEventHandler();
        public delegate void ProgressAnalysisEventHandler(double val);

        public static event EndingEventHandler EndingEvent;
        public static event ProgressAnalysisEventHandler ProgressAnalysisEvent;

        /// <summary>
        /// Invariant culture keeps '.' as the decimal separator whatever the system locale is.
        /// </summary>
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        /// <summary>Group code and value pair of a DXF file.</summary>
        internal struct Pair
        {
            public int Code;
            public string Value;
            /// <summary>
            /// Parsed on every use. Throws FormatException when the value is not a number.
            /// </summary>
            public double Number => double.Parse(Value, inv);
        }

        internal class Entity
        {
            public string Type;
            /// <summary>
            /// Entities without a code 8 belong to layer "0".
            /// </summary>
            public string Layer = "0";
            public List<Pair> Pairs = new List<Pair>();
            public List<Entity> Vertices = new List<Entity>();

            public double Get(int code)
            {
                foreach (Pair p in Pairs)
                    if (p.Code == code)
                        return p.Number;
                // A missing code reads as 0, so a missing coordinate or flag counts as zero.
                return 0;
            }

            public Vector3 Point(int i)
            {
                // Point i uses codes 10+i, 20+i and 30+i: i = 0 is the first point and i = 1 the
                // second.
                return new Vector3((float)Get(10 + i), (float)Get(20 + i), (float)Get(30 + i));
            }
        }

        /// <summary>
        /// Reads the layers of the file: each becomes a model layer (added when missing) marked
        /// as present in the file. False when the file is missing or is not a DXF file.
        /// </summary>
        public static bool ReadLayers(Collections collections, string path)
        {
            List<string> layers;
            try
            {
                List<Pair> pairs = ReadPairs(path);
                // Zip pairs each code with the next one. A 0/LAYER entry followed directly by its
                // code 2 name gives a table layer. Layers used by entities are added, with
                // duplicates removed.
                layers = pairs.Zip(pairs.Skip(1), (a, b) => new { a, b }).Where(x => x.a.Code == 0 && x.a.Value == "LAYER" && x.b.Code == 2).Select(x => x.b.Value)
                    .Concat(Entities(pairs).Select(e => e.Layer)).Distinct().ToList();
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is UnauthorizedAccessException)
            {
                Logger.Log(ex, "Error in DxfIO>ReadLayers: " + ex.Message, DebugLevel.Warning);
                return false;
            }
            foreach (string name in layers)
                ImportBuilder.MarkLayer(collections, name);
            // A readable file with no layers still returns false.
            return layers.Count > 0;
        }

        /// <summary>
        /// Adds the lines, 3D faces and polyface meshes of the enabled layers to the model (see
        /// ImportBuilder), their points scaled by dimension in the reference system rs.
        /// </summary>
        public static void ReadFromFile(Collections collections, string path, double dimension, ReferenceSystem rs, DxfNormalEnum normal)
        {
            try
            {
                List<Entity> entities = Entities(ReadPairs(path));
                var builder = new ImportBuilder(collections, dimension, rs, normal);
                for (int i = 0; i < entities.Count; i++)
                {
                    Entity e = entities[i];
                    Layer layer = ImportBuilder.MarkLayer(collections, e.Layer);
                    switch (e.Type)
                    {
                        case "LINE":
                            builder.AddLine(layer, e.Point(0), e.Point(1));
                            break;
                        case "3DFACE":
                            builder.AddFace(layer, new[] { e.Point(0), e.Point(1), e.Point(2), e.Point(3) }, false);
                            break;
                        case "POLYLINE":
                            // Only polylines with flag 64, which marks a polyface mesh, are read.
                            // Other polylines are skipped.
                            if (((int)e.Get(70) & 64) == 0)
                                break;
                            // Vertices with bit 64 are the mesh points. Face indices count them in
                            // file order.
                            List<Entity> points = e.Vertices.Where(v => ((int)v.Get(70) & 64) != 0).ToList();
                            // Face records have bit 128 set and bit 64 clear.
                            foreach (Entity f in e.Vertices.Where(v => ((int)v.Get(70) & 192) == 128))
                            {
                                // Corner indices are 1-based into the mesh points. A negative sign
                                // marks an invisible edge and is dropped. Zero and out-of-range
                                // indices are skipped. For example, 71=1, 72=-2, 73=3, 74=0 gives
                                // the triangle of points 1, 2 and 3.
                                var corners = new[] { 71, 72, 73, 74 }.Select(code => Math.Abs((int)f.Get(code))).Where(k => k > 0 && k <= points.Count)
                                    .Select(k => points[k - 1].Point(0)).ToList();
                                // Faces with fewer than three valid corners are skipped.
                                if (corners.Count >= 3)
                                    builder.AddFace(layer, corners, true);
                            }
                            break;
                    }
                    ProgressAnalysisEvent?.Invoke(100.0 * (i + 1) / entities.Count);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is UnauthorizedAccessException)
            {
                Logger.Log(ex, "Error in DxfIO>ReadFromFile: " + ex.Message, DebugLevel.Warning);
            }
            // Raised after a logged failure too, so listeners always see the end.
            EndingEvent?.Invoke();
        }

        /// <summary>
        /// Writes the model's frames and trusses as LINEs and its quads as parameters[0]
        /// (SaveQuadDxfEnum: edge lines, 3D faces or a polyface mesh per layer), coordinates
        /// divided by parameters[1] (the drawing unit); parameters[2] is the version (5 AutoCAD
        /// 2000, 6 2004, 7 2007, 8 2010).
        /// </summary>
        public static void SaveDxf(Collections collections, string path, object[] parameters)
        {
            var quadType = (SaveQuadDxfEnum)parameters[0];
            double dimension = Convert.ToDouble(parameters[1], inv);
            int version = Convert.ToInt32(parameters[2], inv);
            string[] versions = { "AC1015", "AC1018", "AC1021", "AC1024" };
            var sb = new StringBuilder();
            Func<int, string> layerName = key => collections.Layers.Get(key)?.Name ?? "0";
            // Coordinates are divided by dimension: with dimension 0.001, a node at 2.5 is written
            // as 2500.
            Func<int, Vector3> point = key => collections.Nodes.Get(key).Point / (float)dimension;

            // The version is clamped: 6 gives index 1 (AC1018), below 5 gives AC1015 and above 8
            // gives AC1024.
            Write(sb, 0, "SECTION", 2, "HEADER", 9, "$ACADVER", 1, versions[Math.Max(0, Math.Min(3, version - 5))], 0, "ENDSEC");
            Write(sb, 0, "SECTION", 2, "TABLES", 0, "TABLE", 2, "LAYER", 70, collections.Layers.Count);
            foreach (Layer l in collections.Layers.Collection.Values)
                Write(sb, 0, "LAYER", 2, l.Name, 70, 0, 62, 7, 6, "CONTINUOUS");
            Write(sb, 0, "ENDTAB", 0, "ENDSEC", 0, "SECTION", 2, "ENTITIES");

            var lines = collections.Frames.Collection.Values.Cast<ComputationalElement>().Concat(collections.Truss.Collection.Values).ToList();
            // One progress step per line element and per quad. With nothing to write, neither loop
            // runs, so total is never used as a divisor.
            int total = lines.Count + collections.Quads.Count, done = 0;
            foreach (ComputationalElement el in lines)
            {
                Line(sb, layerName(el.LayerKey), point(el.NodeKeys[0]), point(el.NodeKeys[1]));
                ProgressAnalysisEvent?.Invoke(100.0 * ++done / total);
            }
            foreach (var layer in collections.Quads.Collection.Values.GroupBy(q => q.LayerKey))
            {
                if (quadType == SaveQuadDxfEnum.PolyfaceMesh)
                {
                    // One mesh vertex per distinct node of this layer's quads, in first-seen
                    // order.
                    List<int> nodes = layer.SelectMany(q => q.NodeKeys).Distinct().ToList();
                    // 66=1 means vertices follow, 70=64 marks a polyface mesh, and 71/72 are the
                    // vertex and face counts.
                    Write(sb, 0, "POLYLINE", 8, layerName(layer.Key), 66, 1, 70, 64, 71, nodes.Count, 72, layer.Count());
                    foreach (int n in nodes)
                        Vertex(sb, layerName(layer.Key), point(n), 192);
                    foreach (Quad q in layer)
                    {
                        Write(sb, 0, "VERTEX", 8, layerName(layer.Key), 10, 0, 20, 0, 30, 0, 70, 128);
                        for (int i = 0; i < 4; i++)
                            Write(sb, 71 + i, nodes.IndexOf(q.NodeKeys[i]) + 1);
                        ProgressAnalysisEvent?.Invoke(100.0 * ++done / total);
                    }
                    Write(sb, 0, "SEQEND", 8, layerName(layer.Key));
                    continue;
                }
                foreach (Quad q in layer)
                {
                    Vector3[] p = q.NodeKeys.Select(point).ToArray();
                    if (quadType == SaveQuadDxfEnum.Lines)
                        for (int i = 0; i < 4; i++)
                        {
                            // Skips zero-length edges where consecutive nodes are the same, as in
                            // a triangle stored with its last node repeated.
                            if (q.NodeKeys[i] != q.NodeKeys[(i + 1) % 4])
                                Line(sb, layerName(layer.Key), p[i], p[(i + 1) % 4]);
                        }
                    else
                    {
                        Write(sb, 0, "3DFACE", 8, layerName(layer.Key));
                        for (int i = 0; i < 4; i++)
                            Write(sb, 10 + i, p[i].X, 20 + i, p[i].Y, 30 + i, p[i].Z);
                    }
                    ProgressAnalysisEvent?.Invoke(100.0 * ++done / total);
                }
            }
            Write(sb, 0, "ENDSEC", 0, "EOF");
            // Encoding.ASCII writes '?' for any non-ASCII character in layer names.
            File.WriteAllText(path, sb.ToString(), Encoding.ASCII);
            EndingEvent?.Invoke();
        }

        static void Line(StringBuilder sb, string layer, Vector3 a, Vector3 b)
        {
            Write(sb, 0, "LINE", 8, layer, 10, a.X, 20, a.Y, 30, a.Z, 11, b.X, 21, b.Y, 31, b.Z);
        }

        static void Vertex(StringBuilder sb, string layer, Vector3 p, int flags)
        {
            Write(sb, 0, "VERTEX", 8, layer, 10, p.X, 20, p.Y, 30, p.Z, 70, flags);
        }

        // Code and value pairs, one per line each.
        static void Write(StringBuilder sb, params object[] pairs)
        {
            for (int i = 0; i < pairs.Length; i += 2)
            {
                // Codes are right-aligned in three characters, and every line ends with CRLF.
                sb.Append(((int)pairs[i]).ToString(inv).PadLeft(3)).Append("\r\n");
                object v = pairs[i + 1];
                // Floats use "R" so their values round-trip. Everything else uses invariant
                // culture.
                sb.Append(v is float f ? f.ToString("R", inv) : Convert.ToString(v, inv)).Append("\r\n");
            }
        }

        /// <summary>
        /// The group code and value pairs of an ASCII DXF file; InvalidDataException when the
        /// file is not one (a code that is not a number, or no ENTITIES/TABLES section).
        /// </summary>
        internal static List<Pair> ReadPairs(string path)
        {
            string[] lines = File.ReadAllLines(path);
            var pairs = new List<Pair>();
            // Lines are read in code/value pairs. An odd last line is ignored.
            for (int i = 0; i + 1 < lines.Length; i += 2)
            {
                if (!int.TryParse(lines[i].Trim(), NumberStyles.Integer, inv, out int code))
                    throw new InvalidDataException("Not a DXF file: " + path + " (line " + (i + 1) + ")");
                pairs.Add(new Pair { Code = code, Value = lines[i + 1].Trim() });
            }
            // At least one 0/SECTION marker is required.
            if (!pairs.Any(p => p.Code == 0 && p.Value == "SECTION"))
                throw new InvalidDataException("Not a DXF file: " + path);
            return pairs;
        }

        /// <summary>Entities of the ENTITIES section; the VERTEX records follow their POLYLINE.</summary>
        internal static List<Entity> Entities(List<Pair> pairs)
        {
            var entities = new List<Entity>();
            bool inEntities = false;
            Entity current = null, polyline = null;
            for (int i = 0; i < pairs.Count; i++)
            {
                Pair p = pairs[i];
                // A section name is the code 2 right after 0/SECTION. Only pairs inside ENTITIES
                // are collected.
                if (p.Code == 2 && i > 0 && pairs[i - 1].Code == 0 && pairs[i - 1].Value == "SECTION")
                    inEntities = p.Value == "ENTITIES";
                if (!inEntities)
                    continue;
                if (p.Code == 0)
                {
                    current = new Entity { Type = p.Value };
                    // VERTEX records attach to the open POLYLINE. SEQEND or ENDSEC closes it, and
                    // any other entity also closes it.
                    if (p.Value == "VERTEX" && polyline != null)
                        polyline.Vertices.Add(current);
                    else if (p.Value == "SEQEND" || p.Value == "ENDSEC")
                        polyline = null;
                    else
                    {
                        entities.Add(current);
                        polyline = p.Value == "POLYLINE" ? current : null;
                    }
                }
                else if (current != null)
                {
                    if (p.Code == 8)
                        current.Layer = p.Value;
                    current.Pairs.Add(p);
                }
            }
            // The 0/EOF after the last ENDSEC is still read as an entity, because the section flag
            // changes only at the next SECTION name. It is dropped here.
            entities.RemoveAll(e => e.Type == "SEQEND" || e.Type == "ENDSEC" || e.Type == "EOF");
            return entities;
        }
    }
}
