using TeltaZo;
using UtilityLibrary.Tipi;

namespace ModelLibrary.Wizard
{
    /// <summary>
    /// Data of the arch wizard (m): span L between the springings, rise f, thickness t0 at the
    /// springings and t1 at the crown, width w, mesh size Lmax, shape; the optional piers on the
    /// left (L1 top and L1bot bottom width, height H1, springing S1 from the pier's outer face)
    /// and on the right (L2, L2bot, H2, S2); the optional tie at level Zlevel; the materials.
    /// </summary>
    public class WizardArch : WizardBase
    {
        public WizardArch()
        {
            Wizard = WizardEnum.Arch;
        }

        [Serialize("L")] public float L { get; set; } = 6;
        [Serialize("f")] public float f { get; set; } = 2;
        [Serialize("t0")] public float t0 { get; set; } = 0.5f;
        [Serialize("t1")] public float t1 { get; set; } = 0.5f;
        [Serialize("w")] public float w { get; set; } = 1;
        [Serialize("Lmax")] public float Lmax { get; set; } = 0.3f;
        [Serialize("shape")] public ShapeArchEnum shape { get; set; } = ShapeArchEnum.Circular;
        [Serialize("PiedrittoSx")] public bool PiedrittoSx { get; set; }
        [Serialize("L1")] public float L1 { get; set; } = 1;
        [Serialize("L1bot")] public float L1bot { get; set; } = 1;
        [Serialize("H1")] public float H1 { get; set; } = 3;
        [Serialize("S1")] public float S1 { get; set; } = 1;
        [Serialize("PiedrittoDx")] public bool PiedrittoDx { get; set; }
        [Serialize("L2")] public float L2 { get; set; } = 1;
        [Serialize("L2bot")] public float L2bot { get; set; } = 1;
        [Serialize("H2")] public float H2 { get; set; } = 3;
        [Serialize("S2")] public float S2 { get; set; } = 1;
        [Serialize("HasTruss")] public bool HasTruss { get; set; }
        [Serialize("Zlevel")] public float Zlevel { get; set; }
        [Serialize("MasonryMaterialKey")] public int MasonryMaterialKey { get; set; } = -1;
        [Serialize("SteelMaterialKey")] public int SteelMaterialKey { get; set; } = -1;
    }

    /// <summary>
    /// Data of the dome wizard (m): the plan semi-axes R1 (x) and R2 (y), the mesh size Lmax; an
    /// optional bottom drum (height H1, thickness T0 at its base and T1 at its top, Num openings
    /// Alfa degrees wide, from Zmin, H high); the dome (height H2, thickness T2 at the base and
    /// T3 at the top, open on top when the lantern radius R3 along the axis ComboBoxDirR3 is not
    /// zero); an optional top drum (H3, T4, T5, openings) and top dome (H4, T6, T7).
    /// </summary>
    public class WizardDome : WizardBase
    {
        public WizardDome()
        {
            Wizard = WizardEnum.WizardDome;
        }

        [Serialize("R1")] public float R1 { get; set; } = 5;
        [Serialize("R2")] public float R2 { get; set; } = 5;
        [Serialize("Lmax")] public float Lmax { get; set; } = 0.5f;
        [Serialize("DrumBottom")] public bool DrumBottom { get; set; }
        [Serialize("H1")] public float H1 { get; set; } = 3;
        [Serialize("T0")] public float T0 { get; set; } = 0.8f;
        [Serialize("T1")] public float T1 { get; set; } = 0.8f;
        [Serialize("ComboBoxDirR3")] public int ComboBoxDirR3 { get; set; }
        [Serialize("R3")] public float R3 { get; set; }
        [Serialize("H2")] public float H2 { get; set; } = 4;
        [Serialize("T2")] public float T2 { get; set; } = 0.6f;
        [Serialize("T3")] public float T3 { get; set; } = 0.4f;
        [Serialize("DrumBottomOpening")] public bool DrumBottomOpening { get; set; }
        [Serialize("DrumBotNumOpening")] public int DrumBotNumOpening { get; set; } = 4;
        [Serialize("DrumBotAlfa")] public float DrumBotAlfa { get; set; } = 20;
        [Serialize("DrumBotZmin")] public float DrumBotZmin { get; set; } = 1;
        [Serialize("DrumBotH")] public float DrumBotH { get; set; } = 1;
        [Serialize("DrumTop")] public bool DrumTop { get; set; }
        [Serialize("H3")] public float H3 { get; set; } = 2;
        [Serialize("T4")] public float T4 { get; set; } = 0.4f;
        [Serialize("T5")] public float T5 { get; set; } = 0.4f;
        [Serialize("DrumTopOpening")] public bool DrumTopOpening { get; set; }
        [Serialize("DrumTopNumOpening")] public int DrumTopNumOpening { get; set; } = 4;
        [Serialize("DrumTopAlfa")] public float DrumTopAlfa { get; set; } = 20;
        [Serialize("DrumTopZmin")] public float DrumTopZmin { get; set; } = 0.5f;
        [Serialize("DrumTopH")] public float DrumTopH { get; set; } = 1;
        [Serialize("DomeTop")] public bool DomeTop { get; set; }
        [Serialize("H4")] public float H4 { get; set; } = 1.5f;
        [Serialize("T6")] public float T6 { get; set; } = 0.3f;
        [Serialize("T7")] public float T7 { get; set; } = 0.2f;
        [Serialize("MasonryMaterialKey")] public int MasonryMaterialKey { get; set; } = -1;
    }
}
