using System;
using System.Collections.Generic;
using Objects.Material;
using System.ComponentModel;
using TeltaZo;
using UtilityLibrary.Tipi;

namespace Objects.Section
{
    /// <summary>
    /// Section of a frame at abscissa Abscissa along the frame ParentKey, with its integration
    /// length and current state.
    /// </summary>
    public class FrameSection : Element
    {
        public FrameSection()
        {
            TypeElem = ElementTypeEnum.FrameSection;
        }

        [Serialize("Abscissa")] public double Abscissa { get; set; }
        [Serialize("Length")] public double Length { get; set; }
        [Serialize("FrameSectionType")] public FrameSectionTypeEnum FrameSectionType { get; set; }
        [Serialize("TemplateKey")] public int TemplateKey { get; set; } = -1;
        public ElementTypeEnum ParentType { get => ParentTypeElement; set => ParentTypeElement = value; }
        [Browsable(false)] public FrameSectionState Status { get; set; } = new FrameSectionState();
    }

    /// <summary>
    /// State of a frame section: generalized forces (N, My, Mz, Mt, Vy, Vz) and the deformations
    /// that go with them, displacements at the section and the damage factors of the
    /// discontinuities.
    /// </summary>
    public class FrameSectionState : Objects.ElementStates.StateBase
    {
        public int Key { get; set; }
        public int ParentKey { get; set; }
        public double[] Deformations { get; set; } = new double[6];
        public double[] Forces { get; set; } = new double[6];
        public double[] DisplacementsSx { get; set; } = new double[6];
        public double BetaX { get; set; }
        public double BetaY { get; set; }
        public double BetaZ { get; set; }
        public double BetaT { get; set; }

        /// <summary>
        /// Copy of the state (its arrays copied too).
        /// </summary>
        public object Clone()
        {
            var copy = (FrameSectionState)MemberwiseClone();
            copy.Deformations = (double[])Deformations.Clone();
            copy.Forces = (double[])Forces.Clone();
            copy.DisplacementsSx = (double[])DisplacementsSx.Clone();
            return copy;
        }
    }

    /// <summary>
    /// Section made of fibres: each fibre (FiberX) is a spring of its material over the fibre's
    /// area and the section's integration length, at the coordinates (y, z) of FiberCoordinates.
    /// </summary>
    public class FiberFrameSection : FrameSection
    {
        public FiberFrameSection()
        {
            TypeElem = ElementTypeEnum.FiberFrameSection;
            FrameSectionType = FrameSectionTypeEnum.FiberFrameSection;
        }

        [SerializeList("FiberX", true, false, 0, "Fiber")] public List<Spring> FiberX { get; set; } = new List<Spring>();
        [SerializeList("FiberCoordinates", true, false, 0, "YZ")] public List<double[]> FiberCoordinates { get; set; } = new List<double[]>();
        [SerializeList("FiberMaterialKey", true, false, 0, "M")] public List<int> FiberMaterialKey { get; set; } = new List<int>();

        /// <summary>
        /// Coordinate (0 = y, 1 = z) of the centroid of the fibre.
        /// </summary>
        public double BaricentricFiber(int fiber, int coordinate)
        {
            return FiberCoordinates[fiber][coordinate];
        }

        /// <summary>
        /// Area-weighted centroid (y, z) of the fibres.
        /// </summary>
        public double[] BaricentricFiber()
        {
            double a = 0, y = 0, z = 0;
            for (int i = 0; i < FiberX.Count; i++)
            {
                a += FiberX[i].Area;
                y += FiberX[i].Area * FiberCoordinates[i][0];
                z += FiberX[i].Area * FiberCoordinates[i][1];
            }
            return a > 0 ? new[] { y / a, z / a } : new double[2];
        }

        /// <summary>
        /// Divides the section of a rectangular template B × H into fibersPerSide × fibersPerSide
        /// fibres (when not given, the section's own Ny × Nz or 10 × 10), centred on the section's
        /// centroid. The fibres of a
        /// reinforced section's outer ring are its cover (coverMaterial), the others its core
        /// (material); each bar {y, z, area} adds a fibre of steelMaterial.
        /// </summary>
        public void discretize(MaterialBase material, MaterialBase coverMaterial, MaterialBase steelMaterial, int fibersPerSide, FrameSectionTemplateBase template, List<double[]> bars)
        {
            var rect = template as RectangularSectionTemplate;
            if (rect == null)
                throw new ArgumentException("Only rectangular sections are divided in fibres.", nameof(template));
            var own = this as FiberRectangularFrameSection;
            int ny = fibersPerSide > 0 ? fibersPerSide : own != null && own.Ny > 0 ? own.Ny : 10;
            int nz = fibersPerSide > 0 ? fibersPerSide : own != null && own.Nz > 0 ? own.Nz : 10;
            FiberX.Clear();
            FiberCoordinates.Clear();
            FiberMaterialKey.Clear();
            double dy = rect.B / (double)ny, dz = rect.H / (double)nz;
            for (int i = 0; i < ny; i++)
            {
                for (int j = 0; j < nz; j++)
                {
                    bool cover = rect.IsReinforced && (i == 0 || j == 0 || i == ny - 1 || j == nz - 1);
                    AddFiber(cover && coverMaterial != null ? coverMaterial : material, -rect.B / 2.0 + (i + 0.5) * dy, -rect.H / 2.0 + (j + 0.5) * dz, dy * dz);
                }
            }
            if (bars != null)
            {
                foreach (double[] bar in bars)
                    AddFiber(steelMaterial, bar[0], bar[1], bar[2]);
            }
            TemplateKey = rect.Key;
            if (own != null)
            {
                own.Ny = ny;
                own.Nz = nz;
            }
        }

        // Fibre of the material: elastic stiffness E·A/Length, yielding at its tensile and
        // compressive strengths times the area.
        void AddFiber(MaterialBase material, double y, double z, double area)
        {
            double l = Length > 0 ? Length : 1;
            double e = 0, ft = 0, fc = 0;
            if (material is MasonryMaterial m)
            {
                e = m.Ever;
                ft = m.FtmVer;
                fc = m.FmVer;
            }
            else if (material is SteelMaterial s)
            {
                e = s.E;
                ft = fc = s.Fy;
            }
            FiberX.Add(new SpringHysteretic { SpringPurpose = SpringPurposeEnum.AxialForceStress, K = e * area / l, Area = area, Length = l, Fy = new[] { ft * area, fc * area } });
            FiberCoordinates.Add(new[] { y, z });
            FiberMaterialKey.Add(material?.Key ?? -1);
        }
    }

    /// <summary>
    /// Rectangular fibre section divided in Ny × Nz fibres.
    /// </summary>
    public class FiberRectangularFrameSection : FiberFrameSection
    {
        [Serialize("Ny")] public int Ny { get; set; }
        [Serialize("Nz")] public int Nz { get; set; }
    }

    /// <summary>
    /// Section with concentrated plasticity: its springs (one per generalized force).
    /// </summary>
    public class PlasticFrameSection : FrameSection
    {
        [SerializeList("Springs", true, false, 0, "Spring")] public List<Spring> Springs { get; set; } = new List<Spring>();
    }
}
