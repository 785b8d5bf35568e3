using System;
using System.Collections.Generic;
using System.Linq;
using TeltaZo;

namespace ModelLibrary.Wizard.Bridge
{
    /// <summary>
    /// Section of the fill over the bridge at abscissa X: thicknesses H1, H2, H3 of its three
    /// layers from the top of the supports upwards, and the levels Z1, Z2, Z3 of their tops.
    /// </summary>
    public class Elevation
    {
        public Elevation()
        {
        }

        public Elevation(float x)
        {
            X = x;
        }

        [Serialize("X")] public float X { get; set; }
        [Serialize("H1")] public float H1 { get; set; } = 3;
        [Serialize("H2")] public float H2 { get; set; } = 2;
        [Serialize("H3")] public float H3 { get; set; } = 1;

        public float Z1 => H1;
        public float Z2 => H1 + H2;
        public float Z3 => H1 + H2 + H3;

        public float GetLevel(int layer)
        {
            return layer <= 1 ? Z1 : layer == 2 ? Z2 : Z3;
        }
    }

    /// <summary>
    /// Soil or fill layer: its material (MaterialKey, and MaterialKey2 from row RowIndexMaterial
    /// when the material is not uniform) and whether computational elements are made of it.
    /// </summary>
    public class BridgeGeoData
    {
        [Serialize("MaterialKey")] public int MaterialKey { get; set; } = -1;
        [Serialize("MaterialKey2")] public int MaterialKey2 { get; set; } = -1;
        [Serialize("UniformMaterial")] public bool UniformMaterial { get; set; } = true;
        [Serialize("RowIndexMaterial")] public int RowIndexMaterial { get; set; }
        [Serialize("GenerateComputationalElements")] public bool GenerateComputationalElements { get; set; } = true;
    }

    /// <summary>
    /// The fill over the arches: its three layers (Layer1 next to the arches), their sections
    /// along the bridge (the same everywhere unless IsStratigraphyVariable).
    /// </summary>
    public class Elevations
    {
        [SerializeList("elevations", true, false, 0, "Elevation")] public List<Elevation> elevations { get; set; } = new List<Elevation>();
        [Serialize("IsStratigraphyVariable")] public bool IsStratigraphyVariable { get; set; }
        [Serialize("Layer1")] public BridgeGeoData Layer1 { get; set; } = new BridgeGeoData();
        [Serialize("Layer2")] public BridgeGeoData Layer2 { get; set; } = new BridgeGeoData();
        [Serialize("Layer3")] public BridgeGeoData Layer3 { get; set; } = new BridgeGeoData();

        /// <summary>
        /// Level of the top of layer (1-3) at abscissa x, plus offset: interpolated linearly
        /// between the sections around x, or the level of the last section before x when
        /// interpolate is false; beyond the first and last sections their levels hold.
        /// </summary>
        public float GetZ(float x, int layer, float offset = 0, bool interpolate = true)
        {
            if (elevations.Count == 0)
                return offset;
            List<Elevation> s = elevations.OrderBy(e => e.X).ToList();
            if (x <= s[0].X)
                return s[0].GetLevel(layer) + offset;
            for (int i = 0; i < s.Count - 1; i++)
            {
                if (x <= s[i + 1].X)
                {
                    if (!interpolate || s[i + 1].X - s[i].X <= 0)
                        return s[i].GetLevel(layer) + offset;
                    float t = (x - s[i].X) / (s[i + 1].X - s[i].X);
                    return s[i].GetLevel(layer) + t * (s[i + 1].GetLevel(layer) - s[i].GetLevel(layer)) + offset;
                }
            }
            return s[s.Count - 1].GetLevel(layer) + offset;
        }
    }

    /// <summary>
    /// Backings and fill of the Bridge3 wizard: the materials of its three layers; in advanced
    /// mode the level profile of the fill top is given point by point (BridgeDefinition.zLevels).
    /// </summary>
    public class BackFill
    {
        [Serialize("AdvancedMode")] public bool AdvancedMode { get; set; }
        [Serialize("MaterialLayer1Key")] public int MaterialLayer1Key { get; set; } = -1;
        [Serialize("MaterialLayer2Key")] public int MaterialLayer2Key { get; set; } = -1;
        [Serialize("MaterialLayer3Key")] public int MaterialLayer3Key { get; set; } = -1;

        public void CopyFrom(BackFill other)
        {
            AdvancedMode = other.AdvancedMode;
            MaterialLayer1Key = other.MaterialLayer1Key;
            MaterialLayer2Key = other.MaterialLayer2Key;
            MaterialLayer3Key = other.MaterialLayer3Key;
        }
    }
}
