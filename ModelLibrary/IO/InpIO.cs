using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using EventLoggerAndDebug;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using Objects.Object;
using UtilityLibrary.Tipi;

namespace CommonIDEControls.CustomStandard
{
    /// <summary>
    /// Import of ABAQUS input files (.inp): the parts' nodes and elements, placed by the
    /// assembly's instances (each instance becomes a layer, moved by its translation). Two-node
    /// elements (beams, trusses) become lines, three- and four-node shells and membranes faces
    /// (see ImportBuilder). A file without parts makes one layer named after the file.
    /// </summary>
    public static class InpIO
    {
        public delegate void EndingEventHandler();
        public delegate void ProgressAnalysisEventHandler(double val);

        public static event EndingEventHandler EndingEvent;
        public static event ProgressAnalysisEventHandler ProgressAnalysisEvent;

        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        internal class Part
        {
            public Dictionary<int, Vector3> Nodes = new Dictionary<int, Vector3>();
            public List<int[]> Elements = new List<int[]>();
        }

        internal class Instance
        {
            public string Name;
            public string Part;
            public Vector3 Translation;
        }

        /// <summary>
        /// Reads the instances of the file: each becomes a model layer (added when missing)
        /// marked as present in the file. False when the file is missing or is not an input file.
        /// </summary>
        public static bool ReadInstances(Collections collections, string path)
        {
            List<Instance> instances;
            try
            {
                Read(path, out _, out instances);
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is UnauthorizedAccessException)
            {
                Logger.Log(ex, "Error in InpIO>ReadInstances: " + ex.Message, DebugLevel.Warning);
                return false;
            }
            foreach (Instance i in instances)
                ImportBuilder.MarkLayer(collections, i.Name);
            return instances.Count > 0;
        }

        /// <summary>
        /// Adds the elements of the instances on enabled layers to the model, their points
        /// scaled by dimension in the reference system rs.
        /// </summary>
        public static void ReadFromFile(Collections collections, string path, double dimension, ReferenceSystem rs, DxfNormalEnum normal)
        {
            try
            {
                Read(path, out Dictionary<string, Part> parts, out List<Instance> instances);
                var builder = new ImportBuilder(collections, dimension, rs, normal);
                for (int n = 0; n < instances.Count; n++)
                {
                    Instance i = instances[n];
                    Layer layer = ImportBuilder.MarkLayer(collections, i.Name);
                    // An instance whose part is not defined still gets its layer but adds nothing.
                    if (!parts.TryGetValue(i.Part, out Part part))
                        continue;
                    foreach (int[] e in part.Elements)
                    {
                        // Element node ids missing from the part are dropped, which can change the
                        // element's kind or leave it skipped. Each point is moved by the
                        // instance's translation.
                        Vector3[] p = e.Where(k => part.Nodes.ContainsKey(k)).Select(k => part.Nodes[k] + i.Translation).ToArray();
                        // Point counts other than 2, 3 or 4 add nothing.
                        if (p.Length == 2)
                            builder.AddLine(layer, p[0], p[1]);
                        else if (p.Length == 3 || p.Length == 4)
                            builder.AddFace(layer, p, false);
                    }
                    ProgressAnalysisEvent?.Invoke(100.0 * (n + 1) / instances.Count);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is UnauthorizedAccessException)
            {
                Logger.Log(ex, "Error in InpIO>ReadFromFile: " + ex.Message, DebugLevel.Warning);
            }
            // Raised after a logged failure too.
            EndingEvent?.Invoke();
        }

        // Keyword lines start with '*', comments with '**'; data lines are comma separated.
        internal static void Read(string path, out Dictionary<string, Part> parts, out List<Instance> instances)
        {
            string[] lines = File.ReadAllLines(path);
            if (!lines.Any(l => l.TrimStart().StartsWith("*Node", StringComparison.OrdinalIgnoreCase)))
                throw new InvalidDataException("Not an ABAQUS input file (no *Node): " + path);
            // Part names are matched case-insensitively.
            parts = new Dictionary<string, Part>(StringComparer.OrdinalIgnoreCase);
            instances = new List<Instance>();
            string fileName = Path.GetFileNameWithoutExtension(path);
            Part part = null;
            Instance instance = null;
            string block = "";
            int corners = 0;
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                // Must run before the '*' test, because comment lines also start with '*'.
                if (line.Length == 0 || line.StartsWith("**"))
                    continue;
                if (line.StartsWith("*"))
                {
                    string[] words = line.Substring(1).Split(',').Select(w => w.Trim()).ToArray();
                    // The keyword is lower-cased, so "*End Part" matches "end part".
                    block = words[0].ToLowerInvariant();
                    string name = Option(words, "name");
                    switch (block)
                    {
                        case "part":
                            // A repeated part name replaces the earlier part. A part without a
                            // name takes the file name.
                            part = parts[name ?? fileName] = new Part();
                            break;
                        case "end part":
                            part = null;
                            break;
                        case "instance":
                            // Without part=, the instance's own name is used as the part name.
                            instance = new Instance { Name = name, Part = Option(words, "part") ?? name };
                            instances.Add(instance);
                            break;
                        case "end instance":
                            instance = null;
                            break;
                        case "node":
                        case "element":
                            // Data outside any part or instance goes to a part named after the
                            // file, created once with a matching instance. Inside an instance,
                            // part stays null and its data lines are dropped.
                            if (part == null && instance == null && !parts.TryGetValue(fileName, out part))
                            {
                                part = parts[fileName] = new Part();
                                instances.Add(new Instance { Name = fileName, Part = fileName });
                            }
                            // Unknown element types get 0 corners, so their data lines are
                            // skipped.
                            corners = block == "element" ? Corners(Option(words, "type") ?? "") : 0;
                            break;
                    }
                    continue;
                }
                string[] v = line.Split(',').Select(w => w.Trim()).Where(w => w.Length > 0).ToArray();
                // A node line is id, x, y, z. A missing z reads as 0, so "5, 1.0, 2.0" gives (1,
                // 2, 0).
                if (block == "node" && part != null && v.Length >= 3)
                    part.Nodes[int.Parse(v[0], inv)] = new Vector3(F(v, 1), F(v, 2), F(v, 3));
                else if (block == "element" && part != null && corners > 0 && v.Length > corners)
                    part.Elements.Add(v.Skip(1).Take(corners).Select(s => int.Parse(s, inv)).ToArray());
                else if (block == "instance" && instance != null && v.Length == 3)
                    instance.Translation = new Vector3(F(v, 0), F(v, 1), F(v, 2));
            }
        }

        static float F(string[] v, int i)
        {
            // NumberStyles.Float accepts exponents such as 1.5E-03.
            return i < v.Length ? float.Parse(v[i], NumberStyles.Float, inv) : 0;
        }

        static string Option(string[] words, string key)
        {
            string w = words.Skip(1).FirstOrDefault(o => o.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase));
            // Returns the text after "key=" with quotes trimmed, or null when the option is
            // absent.
            return w?.Substring(key.Length + 1).Trim('"');
        }

        /// <summary>Corner nodes of an element type: 2 for beams and trusses, 3 or 4 for shells, membranes and plane elements, 0 for others.</summary>
        static int Corners(string type)
        {
            type = type.ToUpperInvariant();
            // Prefixes are tested in order and the first match wins. "B" takes every type starting
            // with B.
            if (type.StartsWith("B") || type.StartsWith("T2D2") || type.StartsWith("T3D2") || type.StartsWith("SPRINGA") || type.StartsWith("CONN"))
                return 2;
            if (type.StartsWith("S3") || type.StartsWith("STRI3") || type.StartsWith("M3D3") || type.StartsWith("CPS3") || type.StartsWith("CPE3") || type.StartsWith("R3D3"))
                return 3;
            if (type.StartsWith("S4") || type.StartsWith("M3D4") || type.StartsWith("CPS4") || type.StartsWith("CPE4") || type.StartsWith("R3D4"))
                return 4;
            return 0;
        }
    }
}
