using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using TeltaZo;
using UtilityLibrary.Tipi;

namespace ModelLibrary
{
    /// <summary>
    /// Point of the level profile of the fill top (Z at abscissa X along the bridge).
    /// </summary>
    public class BridgeZlevel
    {
        [Serialize("Key")] public int Key { get; set; }
        [Serialize("X")] public float X { get; set; }
        [Serialize("Z")] public float Z { get; set; }
    }

}

namespace ModelLibrary.Wizard.Bridge
{
    /// <summary>
    /// Stretch of the track alignment starting at abscissa X: its kind, the index the page picks
    /// it by and its radius R (straight when 0).
    /// </summary>
    public class BridgeTrunk
    {
        [Serialize("Key")] public int Key { get; set; }
        [Serialize("X")] public float X { get; set; }
        [Serialize("Trunk")] public TrunkEnum Trunk { get; set; }
        public int TrunkIndex { get => (int)Trunk; set => Trunk = (TrunkEnum)value; }
        [Serialize("R")] public float R { get; set; }
    }

    /// <summary>
    /// Traffic lane of the deck: its width and height across the bridge, the load schemes that act
    /// on it (template keys) and whether vehicles may use it.
    /// </summary>
    public class Corsia
    {
        public Corsia()
        {
        }

        public Corsia(int key, string name, float width, string description, int laneLoadsSchema1, int laneLoadsSchema2, int laneLoadsSchema3, int laneLoadsSchema4)
        {
            Key = key;
            Name = name;
            Width = width;
            Description = description;
            LaneLoadsSchema1 = laneLoadsSchema1;
            LaneLoadsSchema2 = laneLoadsSchema2;
            LaneLoadsSchema3 = laneLoadsSchema3;
            LaneLoadsSchema4 = laneLoadsSchema4;
            SetAllowVehicleRoadBridge();
        }

        public Corsia(int key, string name, float width, string description, bool allowVehicle, int materialKey)
        {
            Key = key;
            Name = name;
            Width = width;
            Description = description;
            AllowVehicle = allowVehicle;
            MaterialKey = materialKey;
        }

        [Serialize("Key")] public int Key { get; set; }
        [Serialize("Name")] public string Name { get; set; } = "";
        [Serialize("Description")] public string Description { get; set; } = "";
        [Serialize("Width")] public float Width { get; set; } = 1.5f;
        [Serialize("Height")] public float Height { get; set; }
        [Serialize("AllowVehicle")] public bool AllowVehicle { get; set; }
        [Serialize("MaterialKey")] public int MaterialKey { get; set; }
        [Serialize("LaneLoadsSchema1")] public int LaneLoadsSchema1 { get; set; }
        [Serialize("LaneLoadsSchema1Vehicle")] public int LaneLoadsSchema1Vehicle { get; set; }
        [Serialize("LaneLoadsSchema2")] public int LaneLoadsSchema2 { get; set; }
        [Serialize("LaneLoadsSchema3")] public int LaneLoadsSchema3 { get; set; }
        [Serialize("LaneLoadsSchema4")] public int LaneLoadsSchema4 { get; set; }
        [Serialize("LaneLoadsSchema5")] public int LaneLoadsSchema5 { get; set; }

        /// <summary>
        /// On a road bridge a lane carries vehicles when one of its schemes loads it.
        /// </summary>
        public void SetAllowVehicleRoadBridge()
        {
            AllowVehicle = LaneLoadsSchema1 + LaneLoadsSchema1Vehicle + LaneLoadsSchema2 + LaneLoadsSchema3 + LaneLoadsSchema4 + LaneLoadsSchema5 > 0;
        }
    }

    /// <summary>
    /// Railway track ("binario") at Position across the deck, measured from its left edge.
    /// </summary>
    public class Binary
    {
        [Serialize("Id")] public int Id { get; set; }
        [Serialize("Name")] public string Name { get; set; } = "";
        [Serialize("Position")] public float Position { get; set; }
    }

    /// <summary>
    /// Spandrel wall ("timpano") on one side of the deck: width, height, material and whether it
    /// is only a load on the arch.
    /// </summary>
    public class MasonryBridgeWall
    {
        [Serialize("Width")] public float Width { get; set; } = 0.6f;
        [Serialize("Height")] public float Height { get; set; }
        [Serialize("MaterialKey")] public int MaterialKey { get; set; }
        [Serialize("AsLoad")] public bool AsLoad { get; set; }
    }

    /// <summary>
    /// General data of a bridge: identification, deck widths (Width of the road, Width2 of the
    /// arches and piers), fill and ballast, the level profile, lanes (wn) and tracks
    /// (Binaries), moving loads, mesh sizes (Nl along, Nt across the bridge) and the data of the
    /// dynamic (speed-up) check of railway bridges.
    /// </summary>
    public class BridgeDefinition
    {
        [Serialize("Wizard")] public WizardEnum Wizard { get; set; } = WizardEnum.Bridge;

        [Serialize("LineaName")] public string LineaName { get; set; } = "";
        [Serialize("LineaType")] public int LineaType { get; set; }
        [Serialize("Chilometrica")] public string Chilometrica { get; set; } = "";
        [Serialize("DataCalcolo")] public string DataCalcolo { get; set; } = "";
        [Serialize("OperatoreName")] public string OperatoreName { get; set; } = "";
        [Serialize("SedeTechnica")] public string SedeTechnica { get; set; } = "";
        [Serialize("Rilievo")] public int Rilievo { get; set; }
        [Serialize("Tipologia")] public int Tipologia { get; set; }

        [Serialize("Width")] public float Width { get; set; } = 8;
        [Serialize("Width2")] public float Width2 { get; set; } = 8;
        [Serialize("WidthTopPile")] public float WidthTopPile { get; set; } = 8;
        [Serialize("IsWidthTopPileCustom")] public bool IsWidthTopPileCustom { get; set; }
        [Serialize("Freccia")] public float Freccia { get; set; } = 3;
        [Serialize("Zlevel")] public float Zlevel { get; set; } = 5;
        [Serialize("Slope")] public float Slope { get; set; }
        [Serialize("ThicknessBallast")] public float ThicknessBallast { get; set; } = 0.8f;
        [Serialize("ThicknessRiempimento")] public float ThicknessRiempimento { get; set; } = 0.8f;
        [Serialize("LengthLuceR")] public float LengthLuceR { get; set; } = 10;
        [Serialize("LengthLuceO")] public float LengthLuceO { get; set; } = 10;
        [Serialize("InclinationAngle")] public float InclinationAngle { get; set; }
        [Serialize("Nl")] public float Nl { get; set; } = 0.5f;
        [Serialize("Nt")] public float Nt { get; set; } = 2;
        [Serialize("AsLeftWall")] public bool AsLeftWall { get; set; } = true;
        [Serialize("Origin")] public Vector3 Origin { get; set; }

        [Serialize("IsCheckBoxAngolo")] public bool IsCheckBoxAngolo { get; set; }
        [Serialize("IsCheckBoxLuceO")] public bool IsCheckBoxLuceO { get; set; }
        [Serialize("IsCheckBoxLuceR")] public bool IsCheckBoxLuceR { get; set; } = true;
        [Serialize("IsCheckBoxWallLasLoad")] public bool IsCheckBoxWallLasLoad { get; set; }
        [Serialize("IsCheckBoxWallRasLoad")] public bool IsCheckBoxWallRasLoad { get; set; }
        [Serialize("IsChkBoxAL")] public bool IsChkBoxAL { get; set; }
        [Serialize("IsChkBoxAR")] public bool IsChkBoxAR { get; set; }
        [Serialize("IsChkBoxLbL")] public bool IsChkBoxLbL { get; set; }
        [Serialize("IsChkBoxLbR")] public bool IsChkBoxLbR { get; set; }
        [Serialize("IsChkBoxML")] public bool IsChkBoxML { get; set; }
        [Serialize("IsChkBoxMR")] public bool IsChkBoxMR { get; set; }
        [Serialize("IsChkBoxMeshL")] public bool IsChkBoxMeshL { get; set; }
        [Serialize("IsChkBoxMeshT")] public bool IsChkBoxMeshT { get; set; }
        [Serialize("IsChkBoxPendenza")] public bool IsChkBoxPendenza { get; set; }
        [Serialize("IsChkBoxThickBallast")] public bool IsChkBoxThickBallast { get; set; }

        [SerializeList("MasonryBridgeWalls", true, false, 0, "Wall")] public List<MasonryBridgeWall> MasonryBridgeWalls { get; set; } = new List<MasonryBridgeWall> { new MasonryBridgeWall(), new MasonryBridgeWall() };
        [SerializeList("wn", true, false, 0, "Corsia")] public List<Corsia> wn { get; set; } = new List<Corsia>();
        [SerializeList("Binaries", true, false, 0, "Binary")] public List<Binary> Binaries { get; set; } = new List<Binary>();
        [SerializeList("zLevels", true, false, 0, "Zlevel")] public SortedList<int, BridgeZlevel> zLevels { get; set; } = new SortedList<int, BridgeZlevel>();
        [SerializeList("Trunks", true, false, 0, "Trunk")] public SortedList<int, BridgeTrunk> Trunks { get; set; } = new SortedList<int, BridgeTrunk>();

        // Moving loads
        [Serialize("IsVehicleLoad")] public bool IsVehicleLoad { get; set; }
        [Serialize("VehicleLoad")] public int VehicleLoad { get; set; }
        [Serialize("NumVehicles")] public int NumVehicles { get; set; } = 1;
        [Serialize("RoadGroupAction1")] public bool RoadGroupAction1 { get; set; } = true;
        [Serialize("RoadGroupAction2a")] public bool RoadGroupAction2a { get; set; }
        [Serialize("RoadGroupAction3")] public bool RoadGroupAction3 { get; set; }
        [Serialize("RoadGroupAction4")] public bool RoadGroupAction4 { get; set; }

        /// <summary>Names of the vehicle load models the page offers.</summary>
        public List<string> VehicleLoads => IsRailBridge()
            ? new List<string> { "LM71", "SW/0", "SW/2", "HSLM" }
            : new List<string> { "Load model 1", "Load model 2", "Load model 3", "Load model 4" };

        // Dynamic check of railway bridges (EN 1991-2, 6.4): speed (m/s), span and fill height over the
        // crown (m), the mode that gives n0.
        [Serialize("Velocity")] public float Velocity { get; set; } = 41.67f;
        [Serialize("Mode")] public int Mode { get; set; }
        [Serialize("SpanLengthCheckVelocity")] public float SpanLengthCheckVelocity { get; set; }
        [Serialize("HeightCheckVelocity")] public float HeightCheckVelocity { get; set; }
        [Serialize("DynamicCoefficientProcedure")] public VelocityAssessmentEnum DynamicCoefficientProcedure { get; set; }
        [Serialize("FitNoAndLphiToLimitValues")] public bool FitNoAndLphiToLimitValues { get; set; }

        /// <summary>Number of tracks: one per 4.5 m of deck, at least one.</summary>
        public int NumberBinaries => Math.Max(1, (int)(Width / 4.5f));

        public bool IsRailBridge()
        {
            return Wizard != WizardEnum.Bridge2;
        }

        /// <summary>
        /// Default width of the spandrel walls: a fifth of the rise, at least 0.4 m.
        /// </summary>
        public float GetDefaultWidthTimpano()
        {
            return Math.Max(0.4f, Freccia / 5);
        }

        /// <summary>
        /// Abscissas across the deck of the lane boundaries, from the left edge of the first lane.
        /// </summary>
        public List<double> GetAbscissa()
        {
            var list = new List<double>();
            if (wn.Count == 0)
                return list;
            double y = calculateYCorsia(0);
            list.Add(y);
            foreach (Corsia c in wn)
            {
                y += c.Width;
                list.Add(y);
            }
            return list;
        }

        // Radius of the circular intrados with chord l and rise f.
        static double Radius(float l, float f)
        {
            return f <= 0 ? double.PositiveInfinity : (l * l / 4.0 + f * f) / (2 * f);
        }

        /// <summary>
        /// Default thickness of a masonry arch of chord l and rise f: sqrt(0.12 R) with R the
        /// radius (m) of its circular intrados (Rankine).
        /// </summary>
        public float GetDefaultSpanTickness(float l, float f)
        {
            double r = Radius(l, f);
            return double.IsInfinity(r) ? 0 : (float)Math.Sqrt(0.12 * r);
        }

        /// <summary>
        /// Default angle (degrees) of the springing plane: the slope of the circular intrados at
        /// the springing, asin((R - f) / R), not below 0.
        /// </summary>
        public float GetDefaultSpanAlpha(float l, float f)
        {
            double r = Radius(l, f);
            return double.IsInfinity(r) ? 0 : (float)Math.Max(0, Math.Asin((r - f) / r) * 180 / Math.PI);
        }

        /// <summary>Default fill over the crowns.</summary>
        public float GetDefaultRiempimento()
        {
            return ThicknessRiempimento;
        }

        /// <summary>
        /// Default slope (degrees) of the backing over a support: that of the chord from the
        /// springing to the crown of a span of length l and rise f.
        /// </summary>
        public float GetDefaultBeta(float l, float f)
        {
            return l <= 0 ? 0 : (float)(Math.Atan(2 * f / l) * 180 / Math.PI);
        }

        public float GetCorsieWidth(int index)
        {
            return wn[index].Width;
        }

        public float GetCorsieHeight(int index)
        {
            return wn[index].Height;
        }

        /// <summary>
        /// Distance across the deck from its left edge to the start of lane index: the lanes lie
        /// side by side, centred on the deck.
        /// </summary>
        public float calculateYCorsia(int index)
        {
            float total = wn.Sum(c => c.Width);
            float y = (Width - total) / 2;
            for (int i = 0; i < index; i++)
                y += wn[i].Width;
            return y;
        }

        /// <summary>
        /// True when another lane (or track, when binaries are checked) has that name, case
        /// ignored; the one at excludeIndex does not count when excludeSelected is set.
        /// </summary>
        public bool CheckSameName(string name, bool excludeSelected = false, int excludeIndex = -1)
        {
            name = (name ?? "").ToLower();
            for (int i = 0; i < Binaries.Count; i++)
                if ((!excludeSelected || i != excludeIndex) && Binaries[i].Name.ToLower() == name)
                    return true;
            return false;
        }

        /// <summary>Adds a track at the end.</summary>
        public void AddBinary()
        {
            AddBinary(Binaries.Count);
        }

        /// <summary>
        /// Inserts a track at index, named with the first free number, then spreads the tracks.
        /// </summary>
        public void AddBinary(int index)
        {
            int code = 1;
            while (CheckSameName("Binary" + code))
                code++;
            index = Math.Max(0, Math.Min(index, Binaries.Count));
            Binaries.Insert(index, new Binary { Name = "Binary" + code });
            UpdateBinaryPositions();
            ReorderId();
        }

        /// <summary>Removes the last track.</summary>
        public void RemoveBinary()
        {
            if (Binaries.Count > 0)
                Binaries.RemoveAt(Binaries.Count - 1);
            UpdateBinaryPositions();
            ReorderId();
        }

        /// <summary>
        /// Spreads the tracks evenly across the deck: n tracks sit at (i + 1/2) Width / n.
        /// </summary>
        public void UpdateBinaryPositions()
        {
            int n = Binaries.Count;
            for (int i = 0; i < n; i++)
                Binaries[i].Position = (i + 0.5f) * Width / n;
        }

        /// <summary>Keys of the lanes and ids of the tracks follow their order.</summary>
        public void ReorderId()
        {
            for (int i = 0; i < wn.Count; i++)
                wn[i].Key = i;
            for (int i = 0; i < Binaries.Count; i++)
                Binaries[i].Id = i;
        }

        /// <summary>
        /// The level profile is reset to a flat one at Zlevel over the whole bridge.
        /// </summary>
        public void setZlevel()
        {
            float length = Model.wizardBridge.getLenghtBridge();
            zLevels.Clear();
            zLevels.Add(1, new BridgeZlevel { Key = 1, X = 0, Z = Zlevel });
            zLevels.Add(2, new BridgeZlevel { Key = 2, X = length, Z = Zlevel });
        }

        // Limits of the first natural frequency n0 (Hz) of a bridge of span L (m), EN 1991-2
        // figure 6.10: upper 94.76 L^-0.748; lower 80/L up to 20 m, 23.58 L^-0.592 up to 100 m.
        public double GetMaxFreq(double L)
        {
            return 94.76 * Math.Pow(L, -0.748);
        }

        public double GetMinFreq(double L)
        {
            return L <= 20 ? 80 / L : 23.58 * Math.Pow(L, -0.592);
        }

        /// <summary>
        /// Dynamic factor of the railway loads for the first natural frequency n0 (Hz). The
        /// determinant length Lphi is half the span (arches, EN 1991-2 table 6.2), in m. With the
        /// detailed procedure (PatItin) the factor is 1 + phi1 + phi2/2 (annex C: phi1 = K / (1 - K
        /// + K^4), K = v / (2 Lphi n0), capped at 1.325 for K over 0.76; phi2 = alpha/100 (56
        /// e^-(Lphi/10)^2 + 50 (Lphi n0 / 80 - 1) e^-(Lphi/20)^2), alpha = v / 22 m/s up
        /// to 1); otherwise Phi2 (LineaType 0, careful maintenance: 1.44 / (sqrt(Lphi) - 0.2) + 0.82,
        /// within 1 and 1.67) or Phi3 (2.16 / (sqrt(Lphi) - 0.2) + 0.73, within 1 and 2). A fill
        /// higher than 1 m over the crown reduces it by (h - 1) / 10, not below 1. veriFuso tells
        /// whether n0 lies within its limits; outside them the factor is 0 and err says why, unless
        /// FitNoAndLphiToLimitValues brings n0 and Lphi within the limits first.
        /// </summary>
        public float GetDynamicCoefficient(ref float n0, ref string err, ref string veriFuso, ref double n0min, ref double n0max, ref float Lphi, ref float phi1, ref float phi2, ref float K, ref float alpha)
        {
            err = "";
            float span = SpanLengthCheckVelocity > 0 ? SpanLengthCheckVelocity : Model.wizardBridge.getMaxSpanLength();
            Lphi = span / 2;
            float lm = Lphi;
            if (FitNoAndLphiToLimitValues)
                Lphi = lm = Math.Max(4, Math.Min(100, lm));
            n0min = GetMinFreq(lm);
            n0max = GetMaxFreq(lm);
            if (FitNoAndLphiToLimitValues)
                n0 = (float)Math.Max(n0min, Math.Min(n0max, n0));
            bool inside = lm >= 4 && lm <= 100 && n0 >= (float)n0min && n0 <= (float)n0max;
            veriFuso = inside ? "n0 within the limits" : "n0 out of the limits";
            if (!inside)
            {
                err = lm < 4 || lm > 100 ? "Lphi = " + lm.ToString("0.00") + " m is out of the range 4-100 m" : "n0 = " + n0.ToString("0.00") + " Hz is out of the range " + n0min.ToString("0.00") + "-" + n0max.ToString("0.00") + " Hz";
                phi1 = phi2 = K = alpha = 0;
                return 0;
            }
            float phi;
            if (DynamicCoefficientProcedure == VelocityAssessmentEnum.PatItin)
            {
                float v = Velocity;
                K = v / (2 * lm * n0);
                phi1 = K < 0.76f ? K / (1 - K + (float)Math.Pow(K, 4)) : 1.325f;
                alpha = Math.Min(1, v / 22);
                phi2 = alpha / 100 * (56 * (float)Math.Exp(-Math.Pow(lm / 10, 2)) + 50 * (lm * n0 / 80 - 1) * (float)Math.Exp(-Math.Pow(lm / 20, 2)));
                phi2 = Math.Max(0, phi2);
                phi = 1 + phi1 + phi2 / 2;
            }
            else
            {
                float sq = (float)Math.Sqrt(lm) - 0.2f;
                phi = LineaType == 0 ? Math.Max(1, Math.Min(1.67f, 1.44f / sq + 0.82f)) : Math.Max(1, Math.Min(2f, 2.16f / sq + 0.73f));
            }
            float h = HeightCheckVelocity > 0 ? HeightCheckVelocity : Model.wizardBridge.getMaxFillHeightOverSpan();
            if (h > 1)
                phi = Math.Max(1, phi - (h - 1) / 10);
            return phi;
        }
    }
}
