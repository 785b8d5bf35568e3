using System;
using TeltaZo;
using UtilityLibrary.Tipi;

namespace ModelLibrary
{
    /// <summary>
    /// Support of the bridge profile (abutment, pier): height H above the foundation, widths along
    /// the bridge b1 (batter on the side of the origin), b2 (top), b3 (batter on the other side),
    /// widths across the bridge w1, w2 (top), w3, eccentricity ex of the springings, foundation
    /// Hf × (B1f + B + B3f) × (W1f + W + W3f), soil heights Hsp1/Hsp2 on its two sides and their
    /// passive thrust, reinforcement layers on the two faces. Lengths in m, angles in degrees.
    /// </summary>
    public class BridgeElement
    {
        [Serialize("H")] public float H { get; set; } = 6;
        [Serialize("b1")] public float b1 { get; set; } = 0.5f;
        [Serialize("b2")] public float b2 { get; set; } = 2;
        [Serialize("b3")] public float b3 { get; set; } = 0.5f;
        [Serialize("w1")] public float w1 { get; set; }
        [Serialize("w2")] public float w2 { get; set; } = 8;
        [Serialize("w3")] public float w3 { get; set; }
        [Serialize("ex")] public float ex { get; set; }
        [Serialize("Hf")] public float Hf { get; set; } = 1;
        [Serialize("B1f")] public float B1f { get; set; } = 0.5f;
        [Serialize("B3f")] public float B3f { get; set; } = 0.5f;
        [Serialize("W1f")] public float W1f { get; set; } = 0.5f;
        [Serialize("W3f")] public float W3f { get; set; } = 0.5f;
        [Serialize("Hsp1")] public float Hsp1 { get; set; }
        [Serialize("Hsp2")] public float Hsp2 { get; set; }
        [Serialize("beta1")] public float beta1 { get; set; } = 45;
        [Serialize("beta2")] public float beta2 { get; set; } = 45;
        [Serialize("Kz")] public float Kz { get; set; }
        [Serialize("IsFixDirZ")] public bool IsFixDirZ { get; set; } = true;
        [Serialize("SpintaPassivaSX")] public bool SpintaPassivaSX { get; set; }
        [Serialize("SpintaPassivaDX")] public bool SpintaPassivaDX { get; set; }
        [Serialize("isReinfLeft")] public bool isReinfLeft { get; set; }
        [Serialize("isReinfRight")] public bool isReinfRight { get; set; }
        [Serialize("TreinfTopLeft")] public float TreinfTopLeft { get; set; } = 0.2f;
        [Serialize("TreinfBotLeft")] public float TreinfBotLeft { get; set; } = 0.2f;
        [Serialize("TreinfTopRight")] public float TreinfTopRight { get; set; } = 0.2f;
        [Serialize("TreinfBotRight")] public float TreinfBotRight { get; set; } = 0.2f;
        [Serialize("VerticalAllignment")] public VerticalAlignmentEnum VerticalAllignment { get; set; } = VerticalAlignmentEnum.Center;
        [Serialize("MaterialKey")] public int MaterialKey { get; set; } = -1;
        [Serialize("MaterialFoundationKey")] public int MaterialFoundationKey { get; set; } = -1;
        [Serialize("MaterialGeo1Key")] public int MaterialGeo1Key { get; set; } = -1;
        [Serialize("MaterialGeo2Key")] public int MaterialGeo2Key { get; set; } = -1;
        [Serialize("MaterialReinforcementLeftKey")] public int MaterialReinforcementLeftKey { get; set; } = -1;
        [Serialize("MaterialReinforcementRightKey")] public int MaterialReinforcementRightKey { get; set; } = -1;

        // Check boxes of the page: a ticked box keeps the value the user typed, an unticked one
        // takes the default.
        [Serialize("IschkAbutmentMat")] public bool IschkAbutmentMat { get; set; }
        [Serialize("IschkAlignment")] public bool IschkAlignment { get; set; }
        [Serialize("Ischkb1")] public bool Ischkb1 { get; set; }
        [Serialize("Ischkb1f")] public bool Ischkb1f { get; set; }
        [Serialize("Ischkb2")] public bool Ischkb2 { get; set; }
        [Serialize("Ischkb3")] public bool Ischkb3 { get; set; }
        [Serialize("Ischkb3f")] public bool Ischkb3f { get; set; }
        [Serialize("IschkFoundationMat")] public bool IschkFoundationMat { get; set; }
        [Serialize("IschkGeoMatHsp1")] public bool IschkGeoMatHsp1 { get; set; }
        [Serialize("IschkGeoMatHsp2")] public bool IschkGeoMatHsp2 { get; set; }
        [Serialize("IschkHf")] public bool IschkHf { get; set; }
        [Serialize("IschkHsp1")] public bool IschkHsp1 { get; set; }
        [Serialize("IschkHsp2")] public bool IschkHsp2 { get; set; }
        [Serialize("IschkTypRest")] public bool IschkTypRest { get; set; }
        [Serialize("Ischkw1")] public bool Ischkw1 { get; set; }
        [Serialize("Ischkw1f")] public bool Ischkw1f { get; set; }
        [Serialize("Ischkw2")] public bool Ischkw2 { get; set; }
        [Serialize("Ischkw3")] public bool Ischkw3 { get; set; }
        [Serialize("Ischkw3f")] public bool Ischkw3f { get; set; }
        [Serialize("IsCheckBoxex")] public bool IsCheckBoxex { get; set; }

        /// <summary>
        /// Frame of the element in the bridge profile: origin at its abscissa (x along the bridge,
        /// y upwards in the profile views).
        /// </summary>
        public Objects.ReferenceSystem ReferenceSystem { get; set; } = new Objects.ReferenceSystem();

        /// <summary>Length along the bridge at the base.</summary>
        public float B => b1 + b2 + b3;

        /// <summary>Width across the bridge at the base.</summary>
        public float W => w1 + w2 + w3;

        /// <summary>Length of the foundation along the bridge.</summary>
        public float Bf => B1f + B + B3f;

        protected void CopyFrom(BridgeElement o)
        {
            if (o == null)
                return;
            foreach (var p in typeof(BridgeElement).GetProperties())
                if (p.CanWrite && p.Name != nameof(ReferenceSystem))
                    p.SetValue(this, p.GetValue(o));
        }
    }
}

namespace ModelLibrary.Wizard.Bridge
{
    /// <summary>
    /// Abutment at one end of the bridge. AbutmentKind tells which end: the first one (Right,
    /// the same value as SX, AB1 and AbutmentIn) has its springing face at +b2 from its origin,
    /// the last one (Left = DX) at -b2.
    /// </summary>
    public class Abutment : BridgeElement
    {
        public Abutment()
        {
        }

        public Abutment(kindOfAbutment kind)
        {
            AbutmentKind = kind;
            b2 = 3;
            SpintaPassivaSX = kind == kindOfAbutment.SX;
            SpintaPassivaDX = kind == kindOfAbutment.DX;
        }

        [Serialize("AbutmentKind")] public kindOfAbutment AbutmentKind { get; set; }

        /// <summary>Slope (degrees) of the backing of the fill over the abutment.</summary>
        [Serialize("beta")] public float beta { get; set; } = 45;
        [Serialize("IsCheckBoxBeta")] public bool IsCheckBoxBeta { get; set; }

        // Abscissas of the two ends of the abutment and the bridge length, as the page shows them.
        [Serialize("Xstart")] public float Xstart { get; set; }
        [Serialize("Xend")] public float Xend { get; set; }
        [Serialize("Blength")] public float Blength { get; set; }

        /// <summary>
        /// Passive thrust of the soil acts on the outer face only: the left side of the first
        /// abutment, the right side of the last one.
        /// </summary>
        public void SetSpintaPassiva()
        {
            bool first = AbutmentKind == kindOfAbutment.SX;
            SpintaPassivaSX = first;
            SpintaPassivaDX = !first;
        }
    }

    /// <summary>
    /// Pier between two spans, centred on its origin; Tr1/Tr2 are the fill heights over its top
    /// on the left and right side, by the criterion PierRimpimentoCriterion.
    /// </summary>
    public class Pier : BridgeElement
    {
        public Pier()
        {
        }

        /// <summary>
        /// Copy of another pier (a new pier takes the last one's data), or a default pier.
        /// </summary>
        public Pier(Pier other)
        {
            CopyFrom(other);
            if (other != null)
            {
                IsCheckBoxBeta1 = other.IsCheckBoxBeta1;
                IsCheckBoxBeta2 = other.IsCheckBoxBeta2;
                PierRimpimentoCriterion = other.PierRimpimentoCriterion;
                Tr1 = other.Tr1;
                Tr2 = other.Tr2;
            }
        }

        [Serialize("IsCheckBoxBeta1")] public bool IsCheckBoxBeta1 { get; set; }
        [Serialize("IsCheckBoxBeta2")] public bool IsCheckBoxBeta2 { get; set; }
        [Serialize("PierRimpimentoCriterion")] public PierRimpimentoEnum PierRimpimentoCriterion { get; set; }
        [Serialize("Tr1")] public float Tr1 { get; set; }
        [Serialize("Tr2")] public float Tr2 { get; set; }
    }

    /// <summary>
    /// Masonry arch span. L is the clear distance between the faces of its supports; the
    /// springings lie S1 and S2 inside the supports, so the intrados chord is L + S1 + S2, with
    /// rise f, thickness Tb at the springings and Tt at the crown, width W. In advanced mode the
    /// arch is made of two half ellipses meeting at the crown, which lies L1 from the left face
    /// (L2 = L - L1 from the right one): rise f1, thickness Tb1 on the left, f2, Tb2 on the
    /// right. Asx/Adx are the angles (degrees) of the springing planes.
    /// </summary>
    public class Span
    {
        public Span()
        {
        }

        /// <summary>
        /// Copy of another span (a new span takes the last one's data), or a default span.
        /// </summary>
        public Span(Span other)
        {
            if (other == null)
                return;
            foreach (var p in typeof(Span).GetProperties())
                if (p.CanWrite && p.Name != nameof(ReferenceSystem))
                    p.SetValue(this, p.GetValue(other));
        }

        [Serialize("L")] public float L { get; set; } = 10;
        [Serialize("f")] public float f { get; set; } = 3;
        [Serialize("S1")] public float S1 { get; set; } = 0.2f;
        [Serialize("S2")] public float S2 { get; set; } = 0.2f;
        [Serialize("Tb")] public float Tb { get; set; } = 0.6f;
        [Serialize("Tt")] public float Tt { get; set; } = 0.6f;
        [Serialize("W")] public float W { get; set; } = 8;
        [Serialize("Asx")] public float Asx { get; set; }
        [Serialize("Adx")] public float Adx { get; set; }
        [Serialize("Treinf")] public float Treinf { get; set; } = 0.1f;
        [Serialize("ThicknessRiempimento")] public float ThicknessRiempimento { get; set; } = 0.8f;
        [Serialize("LawS")] public ThicknessLawEnum LawS { get; set; } = ThicknessLawEnum.Constant;
        [Serialize("MaterialKey")] public int MaterialKey { get; set; } = -1;
        [Serialize("MaterialPulvinoKey")] public int MaterialPulvinoKey { get; set; } = -1;
        [Serialize("MaterialReinforcementKey")] public int MaterialReinforcementKey { get; set; } = -1;

        /// <summary>Circular intrados; otherwise elliptical (semi-axes the half chord and the rise).</summary>
        [Serialize("circolare")] public bool circolare { get; set; } = true;

        [Serialize("IsChkAdvancedMode")] public bool IsChkAdvancedMode { get; set; }
        [Serialize("L1")] public float L1 { get; set; } = 5;

        /// <summary>Right part of L, from the crown to the right face.</summary>
        public float L2 => L - L1;
        [Serialize("f1")] public float f1 { get; set; } = 3;
        [Serialize("f2")] public float f2 { get; set; } = 3;
        [Serialize("Tb1")] public float Tb1 { get; set; } = 0.6f;
        [Serialize("Tb2")] public float Tb2 { get; set; } = 0.6f;

        [Serialize("IsChkSpanAlfa")] public bool IsChkSpanAlfa { get; set; }
        [Serialize("IsChkSpanAlfa1Advanced")] public bool IsChkSpanAlfa1Advanced { get; set; }
        [Serialize("IsChkSpanAlfa2Advanced")] public bool IsChkSpanAlfa2Advanced { get; set; }
        [Serialize("IsChkSpanf")] public bool IsChkSpanf { get; set; }
        [Serialize("IsChkSpanf1Advanced")] public bool IsChkSpanf1Advanced { get; set; }
        [Serialize("IsChkSpanf2Advanced")] public bool IsChkSpanf2Advanced { get; set; }
        [Serialize("IsChkSpanL")] public bool IsChkSpanL { get; set; }
        [Serialize("IsChkSpanL1Advanced")] public bool IsChkSpanL1Advanced { get; set; }
        [Serialize("IsChkSpanL2Advanced")] public bool IsChkSpanL2Advanced { get; set; }
        [Serialize("IsChkSpanLAdvanced")] public bool IsChkSpanLAdvanced { get; set; }
        [Serialize("IsChkSpanMat")] public bool IsChkSpanMat { get; set; }
        [Serialize("IsChkSpanMatAdvanced")] public bool IsChkSpanMatAdvanced { get; set; }
        [Serialize("IsChkSpanPMat")] public bool IsChkSpanPMat { get; set; }
        [Serialize("IsChkSpanPMatAdvanced")] public bool IsChkSpanPMatAdvanced { get; set; }
        [Serialize("IsChkSpanS1")] public bool IsChkSpanS1 { get; set; }
        [Serialize("IsChkSpanS1Advanced")] public bool IsChkSpanS1Advanced { get; set; }
        [Serialize("IsChkSpanS2")] public bool IsChkSpanS2 { get; set; }
        [Serialize("IsChkSpanS2Advanced")] public bool IsChkSpanS2Advanced { get; set; }
        [Serialize("IsChkSpanTb")] public bool IsChkSpanTb { get; set; }
        [Serialize("IsChkSpanTb2Advanced")] public bool IsChkSpanTb2Advanced { get; set; }
        [Serialize("IsChkSpanTbAdvanced")] public bool IsChkSpanTbAdvanced { get; set; }
        [Serialize("IsChkSpanTr")] public bool IsChkSpanTr { get; set; }
        [Serialize("IsChkSpanTrAdvanced")] public bool IsChkSpanTrAdvanced { get; set; }
        [Serialize("IsChkSpanTtAdvanced")] public bool IsChkSpanTtAdvanced { get; set; }

        public Objects.ReferenceSystem ReferenceSystem { get; set; } = new Objects.ReferenceSystem();

        /// <summary>Horizontal half chords of the intrados, left and right of the crown.</summary>
        public float L1i => IsChkAdvancedMode ? L1 + S1 : (L + S1 + S2) / 2;
        public float L2i => IsChkAdvancedMode ? L2 + S2 : (L + S1 + S2) / 2;

        /// <summary>Rises of the two halves over their springings.</summary>
        public float f1i => IsChkAdvancedMode ? f1 : f;
        public float f2i => IsChkAdvancedMode ? f2 : f;

        /// <summary>Thickness at the two springings.</summary>
        public float Tb1i => IsChkAdvancedMode ? Tb1 : Tb;
        public float Tb2i => IsChkAdvancedMode ? Tb2 : Tb;

        /// <summary>Horizontal half extents of the extrados (the ring widened by the springing thickness).</summary>
        public float L1e => L1i + Tb1i;
        public float L2e => L2i + Tb2i;

        /// <summary>Chord of the intrados.</summary>
        public float Lintradosso => L1i + L2i;

        public float RxIntradossoSX => L1i;
        public float RzIntradossoSX => f1i;
        public float RxIntradossoDX => L2i;
        public float RzIntradossoDX => f2i;
        public float RxEstradossoSX => L1e;
        public float RzEstradossoSX => f1i + Tt;
        public float RxEstradossoDX => L2e;
        public float RzEstradossoDX => f2i + Tt;
        public float RxEstradosso => Lintradosso / 2 + (Tb1i + Tb2i) / 2;
        public float RzEstradosso => (f1i + f2i) / 2 + Tt;

        /// <summary>
        /// Level of the crown over the higher springing; the springings lie Dz1() and Dz2() below
        /// the crown-level datum of the two halves (0 for a symmetric arch).
        /// </summary>
        public float Crown => Math.Max(f1i, f2i);

        /// <summary>
        /// Level difference of the springings as the span page of the second bridge wizard keeps
        /// it (its read-only field shows Dz1()).
        /// </summary>
        [Serialize("Dz")] public float Dz { get; set; }

        /// <summary>Drop of the left springing below the higher one.</summary>
        public float Dz1()
        {
            return Crown - f1i;
        }

        /// <summary>Drop of the right springing below the higher one.</summary>
        public float Dz2()
        {
            return Crown - f2i;
        }
    }
}
