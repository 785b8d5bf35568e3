using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement.Mesher;
using Objects;
using Objects.Loads;
using Objects.Object;
using Objects.Section;
using UtilityLibrary.Tipi;

namespace ModelManagement.GeometryElementsOperations
{
    /// <summary>
    /// Geometric frames: their computational frames (one per segment between the nodes lying on
    /// them), removal, chord rotations from the results.
    /// </summary>
    public static class GeometryFrameOperations
    {
        /// <summary>
        /// Rebuilds the computational frames of f: one for each segment between consecutive
        /// nodes of the model lying on it, with its section and material, and its NSections frame
        /// sections (the response windows' stations), each in the middle of an equal part of it.
        /// </summary>
        public static void SetFrameSegments(Collections collections, GeometryFrame f)
        {
            foreach (int k in f.FrameKeys)
            {
                foreach (int s in collections.Frames.Get(k)?.SectionKeys ?? new List<int>())
                    collections.FrameSections.Remove(s);
                collections.Frames.Remove(k);
            }
            f.FrameKeys.Clear();
            Vector3 a = collections.Nodes.Get(f.Node1).Point, b = collections.Nodes.Get(f.Node2).Point;
            List<Node> onFrame = collections.Nodes.Collection.Values.Where(n => ModelMesher.OnSegment(n.Point, a, b))
                .OrderBy(n => Vector3.Dot(n.Point - a, b - a)).ToList();
            for (int i = 0; i + 1 < onFrame.Count; i++)
            {
                var frame = new Frame { NodeKeys = new[] { onFrame[i].Key, onFrame[i + 1].Key }, SectionTemplateKey = f.SectionTemplateKey, MaterialKey = f.MaterialKey,
                    ParentKey = f.Key, ParentTypeElement = f.TypeElem, LayerKey = f.LayerKey, KeyGroupObjects = f.KeyGroupObjects };
                f.FrameKeys.Add(collections.Frames.Insert(frame));
                double l = Vector3.Distance(onFrame[i].Point, onFrame[i + 1].Point) / frame.NSections;
                for (int j = 0; j < frame.NSections; j++)
                    frame.SectionKeys.Add(collections.FrameSections.Insert(new FrameSection { ParentKey = frame.Key, ParentType = frame.TypeElem, Abscissa = (j + 0.5) * l, Length = l, TemplateKey = frame.SectionTemplateKey }));
            }
        }

        /// <summary>
        /// Removes a geometric frame with its computational frames, from the groups too; its
        /// nodes go when no other element uses them.
        /// </summary>
        public static void Delete(Collections collections, GeometryFrame f)
        {
            foreach (int k in f.FrameKeys)
                collections.Frames.Remove(k);
            collections.GeometryFrames.Remove(f.Key);
            foreach (GroupObjects g in collections.Templates.Values.OfType<GroupObjects>())
                g.ElementKeys.RemoveAll(p => p.Key == f.Key && (p.Type == ElementTypeEnum.GeometryFrame || p.Type == ElementTypeEnum.Bar));
            var used = ModelMesher.UsedNodeKeys(collections);
            foreach (int k in f.NodeKeys.Where(k => !used.Contains(k)).ToList())
            {
                collections.Nodes.Remove(k);
                collections.NodeC.Remove(k);
            }
        }

        /// <summary>
        /// Chord rotations of the geometric frames from the displacements of their end nodes
        /// (current state): at each end, the rotation about the local y and z axes minus the
        /// rotation of the chord joining the displaced ends.
        /// </summary>
        public static void SetChordRotations(Collections collections)
        {
            foreach (GeometryFrame f in collections.GeometryFrames.Collection.Values)
            {
                double[] u1 = collections.NodeC.Get(f.Node1)?.Status?.U, u2 = collections.NodeC.Get(f.Node2)?.Status?.U;
                Node n1 = collections.Nodes.Get(f.Node1), n2 = collections.Nodes.Get(f.Node2);
                if (u1 == null || u2 == null || u1.Length < 6 || u2.Length < 6 || n1 == null || n2 == null)
                    continue;
                var rs = new ReferenceSystem();
                rs.SetFromAxis(n2.Point - n1.Point, n1.Point);
                double l = Vector3.Distance(n1.Point, n2.Point);
                Vector3 d = new Vector3((float)(u2[0] - u1[0]), (float)(u2[1] - u1[1]), (float)(u2[2] - u1[2]));
                double chordY = -Vector3.Dot(d, rs.e3) / l, chordZ = Vector3.Dot(d, rs.e2) / l;
                Func<double[], Vector3, double> rot = (u, axis) => Vector3.Dot(new Vector3((float)u[3], (float)u[4], (float)u[5]), axis);
                f.ChordRotation1Y = rot(u1, rs.e2) - chordY;
                f.ChordRotation2Y = rot(u2, rs.e2) - chordY;
                f.ChordRotation1Z = rot(u1, rs.e3) - chordZ;
                f.ChordRotation2Z = rot(u2, rs.e3) - chordZ;
            }
        }
    }

    /// <summary>
    /// Wall panels added to the model.
    /// </summary>
    public static class GeometryPanelOperations
    {
        /// <summary>
        /// Adds the panel, to be meshed with the wall mesh size.
        /// </summary>
        public static void AddInCollection(ref Collections collections, GeometryPanel panel)
        {
            panel.QuadLengthMax = WallMesher.QuadLengthMax;
            GeometryOperations.Add(collections.GeometryPanels, collections, panel, LayerSetting.Panel);
        }
    }

    /// <summary>
    /// Line restraints added to the model.
    /// </summary>
    public static class GeometryLineRestraintOperations
    {
        public static void AddInCollection(ref Collections collections, GeometryLineRestraint restraint)
        {
            GeometryOperations.Add(collections.GeometryLineRestraints, collections, restraint, LayerSetting.Panel);
        }
    }

    /// <summary>
    /// Arches added to the model.
    /// </summary>
    public static class ArchOperations
    {
        /// <summary>
        /// Adds the arch, to be meshed with the arch mesh sizes.
        /// </summary>
        public static void AddInCollection(ref Collections collections, Arch arch)
        {
            arch.QuadLengthMax = ArcoMesher.QuadLengthMax;
            arch.QuadNumMin = ArcoMesher.QuadNumMin;
            GeometryOperations.Add(collections.Archs, collections, arch, LayerSetting.Arch);
        }
    }

    static class GeometryOperations
    {
        // Inserts a new geometric element (in its layer when it has none), to be meshed.
        internal static void Add<T>(ElementCollection<T> list, Collections collections, T element, LayerSetting layer) where T : Element
        {
            if (element.LayerKey <= 0)
                element.LayerKey = collections.Layers.getLayerKey(layer) ?? collections.Layers.LayerCurrent;
            element.IsGeometryModified = true;
            list.Insert(element);
        }
    }

    /// <summary>
    /// Bridge load schemas and positions of the sub-combinations of a load combination.
    /// </summary>
    public static class BridgeOperations
    {
        /// <summary>
        /// Key of the load schema template of sub-combination comb (1-based); schemaKey is left
        /// as it is when the sub-combination has no schema.
        /// </summary>
        public static void GetSchemaBridge(Collections collections, LoadCombination combination, int comb, ref int schemaKey)
        {
            DataRow row = Row(combination, comb);
            string name = row != null && combination.Coefficient.Columns.Contains("Schema") ? row["Schema"] as string : null;
            Schema schema = collections.Templates.Values.OfType<Schema>().FirstOrDefault(s => s.Name == name);
            if (schema != null)
                schemaKey = schema.Key;
        }

        /// <summary>
        /// Load schema and position of the vehicles of sub-combination comb (1-based).
        /// </summary>
        public static void GetPositionVehicleLoad(Collections collections, LoadCombination combination, int comb, ref int schemaKey, ref int position)
        {
            GetSchemaBridge(collections, combination, comb, ref schemaKey);
            DataRow row = Row(combination, comb);
            if (row != null && combination.Coefficient.Columns.Contains("Position") && row["Position"] is int p)
                position = p;
        }

        static DataRow Row(LoadCombination combination, int comb)
        {
            return comb >= 1 && comb <= combination.Coefficient.Rows.Count ? combination.Coefficient.Rows[comb - 1] : null;
        }
    }
}
