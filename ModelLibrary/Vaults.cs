using System.Collections.Generic;
using System.Linq;
using Objects;
using Objects.Material;
using TeltaZo;
using UtilityLibrary.Tipi;

namespace ModelLibrary
{
    /// <summary>
    /// Base of the masonry vaults on a plan polygon (NodeKeys, in order round the plan): rise
    /// Freccia of the mid-surface, thickness from ThicknessBase at the springings to ThicknessKey
    /// at the crown (ThicknessLaw), mesh sizes; optional piers PiedrittiH high and PiedrittiT
    /// thick under the sides (the vault springs on top of them); the sides not on piers restrained
    /// (IsRestrained, by side); the groups collecting the thrust of each side.
    /// </summary>
    public abstract class VaultBase : GeometryElement
    {
        [Serialize("Freccia")] public float Freccia { get; set; }
        [Serialize("ThicknessLaw")] public ThicknessLawEnum ThicknessLaw { get; set; }
        [Serialize("ThicknessBase")] public float ThicknessBase { get; set; }
        [Serialize("ThicknessKey")] public float ThicknessKey { get; set; }
        [Serialize("QuadLengthMax")] public float QuadLengthMax { get; set; } = 0.5f;
        [Serialize("QuadNumMin1")] public int QuadNumMin1 { get; set; } = 4;
        [Serialize("QuadNumMin2")] public int QuadNumMin2 { get; set; } = 4;
        [Serialize("HasPiedritti")] public bool HasPiedritti { get; set; }
        [Serialize("PiedrittiH")] public float PiedrittiH { get; set; }
        [Serialize("PiedrittiT")] public float PiedrittiT { get; set; }
        [SerializeList("IsRestrained", true, false, 0, "r")] public bool[] IsRestrained { get; set; } = { true, true, true, true };
        [SerializeList("GroupObjectsKeys", true, false, 0, "GroupKey")] public int[] GroupObjectsKeys { get; set; } = { -1, -1, -1, -1 };

        /// <summary>
        /// Thickness at the relative height h (0 at the springings, 1 at the crown).
        /// </summary>
        public float GetThickness(float h)
        {
            return ThicknessLaw == ThicknessLawEnum.Constant ? ThicknessBase : ThicknessBase + (ThicknessKey - ThicknessBase) * h;
        }
    }

    /// <summary>
    /// Barrel vault on four nodes: springing lines 1-4 (left) and 2-3 (right), rises Freccia1
    /// and Freccia2 of the mid-surface at its two ends, springing angles Alfa1/Alfa2 (90: the
    /// section is a half ellipse), optional piers under the springings.
    /// </summary>
    public class BarrelVault : GeometryElement
    {
        public BarrelVault()
        {
            TypeElem = ElementTypeEnum.BarrelVault;
            NodeKeys = new int[4];
        }

        [Serialize("Freccia1")] public float Freccia1 { get; set; }
        [Serialize("Freccia2")] public float Freccia2 { get; set; }
        [Serialize("Alfa1")] public float Alfa1 { get; set; } = 90;
        [Serialize("Alfa2")] public float Alfa2 { get; set; } = 90;
        [Serialize("ThicknessLaw")] public ThicknessLawEnum ThicknessLaw { get; set; }
        [Serialize("ThicknessBase")] public float ThicknessBase { get; set; }
        [Serialize("ThicknessKey")] public float ThicknessKey { get; set; }
        [Serialize("QuadLengthMax")] public float QuadLengthMax { get; set; } = 0.5f;
        [Serialize("QuadNumMin1")] public int QuadNumMin1 { get; set; } = 1;
        [Serialize("QuadNumMin2")] public int QuadNumMin2 { get; set; } = 2;
        [Serialize("HasPierLeft")] public bool HasPierLeft { get; set; }
        [Serialize("HasPierRight")] public bool HasPierRight { get; set; }
        [Serialize("IsRestrainedLeft")] public bool IsRestrainedLeft { get; set; }
        [Serialize("IsRestrainedRight")] public bool IsRestrainedRight { get; set; }
        [Serialize("PierLeftH")] public float PierLeftH { get; set; }
        [Serialize("PierLeftTbot")] public float PierLeftTbot { get; set; }
        [Serialize("PierLeftTtop")] public float PierLeftTtop { get; set; }
        [Serialize("PierRightH")] public float PierRightH { get; set; }
        [Serialize("PierRightTbot")] public float PierRightTbot { get; set; }
        [Serialize("PierRightTtop")] public float PierRightTtop { get; set; }
        [SerializeList("GroupObjectsKeys", true, false, 0, "GroupKey")] public int[] GroupObjectsKeys { get; set; } = { -1, -1 };

        public void SetVaultProperties(int materialKey, float freccia1, float freccia2, float alfa1, float alfa2, ThicknessLawEnum thicknessLaw, float thicknessBase, float thicknessKey)
        {
            MaterialKey = materialKey;
            Freccia1 = freccia1;
            Freccia2 = freccia2;
            Alfa1 = alfa1;
            Alfa2 = alfa2;
            ThicknessLaw = thicknessLaw;
            ThicknessBase = thicknessBase;
            ThicknessKey = thicknessKey;
        }

        public float GetThickness(float h)
        {
            return ThicknessLaw == ThicknessLawEnum.Constant ? ThicknessBase : ThicknessBase + (ThicknessKey - ThicknessBase) * h;
        }
    }

    /// <summary>
    /// Cross (groin) vault on four nodes: four webs meeting on the diagonals, the side arches
    /// rising Freccia1-4 and the crown Freccia; the side arches (0-3) and the diagonal ones (4)
    /// with their width, thickness at base and key, support and whether they stand under the
    /// vault; optional ties along the sides.
    /// </summary>
    public class CrossVault : VaultBase
    {
        public CrossVault()
        {
            TypeElem = ElementTypeEnum.CrossVault;
            NodeKeys = new int[4];
        }

        [Serialize("Freccia1")] public float Freccia1 { get; set; }
        [Serialize("Freccia2")] public float Freccia2 { get; set; }
        [Serialize("Freccia3")] public float Freccia3 { get; set; }
        [Serialize("Freccia4")] public float Freccia4 { get; set; }
        [Serialize("HasDiagonalArch")] public bool HasDiagonalArch { get; set; }
        [SerializeList("ArcoW", true, false, 0, "W")] public float[] ArcoW { get; set; } = new float[5];
        [SerializeList("ArcoTbase", true, false, 0, "T")] public float[] ArcoTbase { get; set; } = new float[5];
        [SerializeList("ArcoTchiave", true, false, 0, "T")] public float[] ArcoTchiave { get; set; } = new float[5];
        [SerializeList("ArcoIsRestrained", true, false, 0, "R")] public bool[] ArcoIsRestrained { get; set; } = new bool[5];
        [SerializeList("ArcoIsIntradossato", true, false, 0, "I")] public bool[] ArcoIsIntradossato { get; set; } = new bool[5];
        [Serialize("HasTruss")] public bool HasTruss { get; set; }
        [Serialize("MaterialSteelKey")] public int MaterialSteelKey { get; set; } = -1;

        public float GetFrecciaSide(int side)
        {
            switch (side % 4)
            {
                case 0: return Freccia1 > 0 ? Freccia1 : Freccia;
                case 1: return Freccia2 > 0 ? Freccia2 : Freccia;
                case 2: return Freccia3 > 0 ? Freccia3 : Freccia;
                default: return Freccia4 > 0 ? Freccia4 : Freccia;
            }
        }
    }

    /// <summary>
    /// Cloister vault on four nodes: four webs rising from the sides to the crown; the sides
    /// may be on walls of material MaterialVaultKey.
    /// </summary>
    public class CloisterVault : VaultBase
    {
        public CloisterVault()
        {
            TypeElem = ElementTypeEnum.CloisterVault;
            NodeKeys = new int[4];
        }

        [Serialize("MaterialVaultKey")] public int MaterialVaultKey { get; set; } = -1;
    }

    /// <summary>
    /// Cloister vault with a flat top ("a specchio"): the webs stop dR before the crown, inside
    /// which the vault is flat.
    /// </summary>
    public class SpecchioVault : CloisterVault
    {
        public SpecchioVault()
        {
            TypeElem = ElementTypeEnum.SpecchioVault;
        }

        [Serialize("dR")] public float dR { get; set; }
    }

    /// <summary>
    /// Domical vault on eight nodes: a rectangle L2 × L1 cut at the corners by D2 and D1, its
    /// webs rising to the crown; arches Larco wide, optional ties.
    /// </summary>
    public class DomicalVault : VaultBase
    {
        public DomicalVault()
        {
            TypeElem = ElementTypeEnum.DomicalVault;
            NodeKeys = new int[8];
        }

        [Serialize("Larco")] public float Larco { get; set; }
        [Serialize("D1")] public float D1 { get; set; }
        [Serialize("D2")] public float D2 { get; set; }
        [Serialize("L1")] public float L1 { get; set; }
        [Serialize("L2")] public float L2 { get; set; }
        [Serialize("HasTruss")] public bool HasTruss { get; set; }
        [Serialize("MaterialSteelKey")] public int MaterialSteelKey { get; set; } = -1;
    }

    /// <summary>
    /// Dome on an elliptic plan (Ray1 along x, Ray2 along y, Ray3 vertical semi-axis) from its
    /// base centre (node 0) up to the level Zsup (open on top below the crown); thickness from
    /// ThicknessBottom to ThicknessTop; the angles (degrees) of its meridians, when given.
    /// </summary>
    public class Dome : GeometryElement
    {
        public Dome()
        {
            TypeElem = ElementTypeEnum.Dome;
            NodeKeys = new int[2];
        }

        [Serialize("Ray1")] public float Ray1 { get; set; }
        [Serialize("Ray2")] public float Ray2 { get; set; }
        [Serialize("Ray3")] public float Ray3 { get; set; }
        [Serialize("Zsup")] public float Zsup { get; set; }
        [Serialize("ThicknessBottom")] public float ThicknessBottom { get; set; }
        [Serialize("ThicknessTop")] public float ThicknessTop { get; set; }
        [Serialize("QuadLengthMax")] public float QuadLengthMax { get; set; } = 0.5f;
        [Serialize("QuadNumMinHorizontal")] public int QuadNumMinHorizontal { get; set; } = 16;
        [Serialize("QuadNumMinVertical")] public int QuadNumMinVertical { get; set; } = 4;
        [Serialize("IsBaseRestrained")] public bool IsBaseRestrained { get; set; }
        [SerializeList("Angles", true, false, 0, "A")] public List<float> Angles { get; set; } = new List<float>();
    }

    /// <summary>
    /// Drum: elliptic cylinder (Ray1 along x, Ray2 along y) from node 1 up to node 2, between the
    /// angles AngleFirst and AngleLast (degrees), thickness from ThicknessBottom to ThicknessTop,
    /// with its openings; the angles (degrees) of its generatrices, when given.
    /// </summary>
    public class Drum : GeometryElement
    {
        public Drum()
        {
            TypeElem = ElementTypeEnum.Drum;
            NodeKeys = new int[2];
        }

        public int NodeKey1 { get => NodeKeys[0]; set => NodeKeys[0] = value; }
        public int NodeKey2 { get => NodeKeys[1]; set => NodeKeys[1] = value; }
        [Serialize("Ray1")] public float Ray1 { get; set; }
        [Serialize("Ray2")] public float Ray2 { get; set; }
        [Serialize("AngleFirst")] public float AngleFirst { get; set; }
        [Serialize("AngleLast")] public float AngleLast { get; set; } = 360;
        [Serialize("ThicknessBottom")] public float ThicknessBottom { get; set; }
        [Serialize("ThicknessTop")] public float ThicknessTop { get; set; }
        [Serialize("QuadLengthMax")] public float QuadLengthMax { get; set; } = 0.5f;
        [Serialize("QuadNumMinHorizontal")] public int QuadNumMinHorizontal { get; set; } = 16;
        [Serialize("QuadNumMinVertical")] public int QuadNumMinVertical { get; set; } = 1;
        [Serialize("IsBaseRestrained")] public bool IsBaseRestrained { get; set; }
        [SerializeList("OpeningKeys", true, false, 0, "OpeningKey")] public List<int> OpeningKeys { get; set; } = new List<int>();
        [SerializeList("Angles", true, false, 0, "A")] public List<float> Angles { get; set; } = new List<float>();
    }

    /// <summary>
    /// The vaults, domes and drums of the model, and the keys of the default materials the
    /// wizards give their elements.
    /// </summary>
    public partial class Collections
    {
        [Serialize("BarrelVaults")] public ElementCollection<BarrelVault> BarrelVaults { get; set; } = new ElementCollection<BarrelVault>();
        [Serialize("CrossVaults")] public ElementCollection<CrossVault> CrossVaults { get; set; } = new ElementCollection<CrossVault>();
        [Serialize("CloisterVaults")] public ElementCollection<CloisterVault> CloisterVaults { get; set; } = new ElementCollection<CloisterVault>();
        [Serialize("SpecchioVaults")] public ElementCollection<SpecchioVault> SpecchioVaults { get; set; } = new ElementCollection<SpecchioVault>();
        [Serialize("DomicalVaults")] public ElementCollection<DomicalVault> DomicalVaults { get; set; } = new ElementCollection<DomicalVault>();
        [Serialize("Domes")] public ElementCollection<Dome> Domes { get; set; } = new ElementCollection<Dome>();
        [Serialize("Drums")] public ElementCollection<Drum> Drums { get; set; } = new ElementCollection<Drum>();

        /// <summary>Key of the first masonry material, -1 when there is none.</summary>
        public int MasonryMaterialKey()
        {
            return Templates.Values.OfType<MasonryMaterial>().Select(t => t.Key).DefaultIfEmpty(-1).First();
        }

        /// <summary>Key of the first steel material, -1 when there is none.</summary>
        public int SteelMaterialKey()
        {
            return Templates.Values.OfType<SteelMaterial>().Select(t => t.Key).DefaultIfEmpty(-1).First();
        }
    }
}
