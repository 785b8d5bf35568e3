using System.Collections.Generic;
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
    /// State of a frame section: generalized deformations and forces (N, Vy, Vz, T, My, Mz),
    /// displacements at the section and the damage factors of the discontinuities.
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
    }

    /// <summary>
    /// Section made of fibres: coordinates FiberX (y, z of each fibre), areas and materials.
    /// </summary>
    public class FiberFrameSection : FrameSection
    {
        public FiberFrameSection()
        {
            TypeElem = ElementTypeEnum.FiberFrameSection;
            FrameSectionType = FrameSectionTypeEnum.FiberFrameSection;
        }

        [SerializeList("FiberX", true, false, 0, "Fiber")] public List<double[]> FiberX { get; set; } = new List<double[]>();
        [SerializeList("FiberArea", true, false, 0, "A")] public List<double> FiberArea { get; set; } = new List<double>();
        [SerializeList("FiberMaterialKey", true, false, 0, "M")] public List<int> FiberMaterialKey { get; set; } = new List<int>();

        /// <summary>
        /// Area-weighted centroid (y, z) of the fibres.
        /// </summary>
        public double[] BaricentricFiber()
        {
            double a = 0, y = 0, z = 0;
            for (int i = 0; i < FiberX.Count; i++)
            {
                double ai = i < FiberArea.Count ? FiberArea[i] : 0;
                a += ai;
                y += ai * FiberX[i][0];
                z += ai * FiberX[i][1];
            }
            return a > 0 ? new[] { y / a, z / a } : new double[2];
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
