using TeltaZo;
using UtilityLibrary.Tipi;

namespace Objects.ElementStates
{
    /// <summary>
    /// A record of results that belongs to one analysis, load combination and step.
    /// </summary>
    public class StateBase
    {
        [Serialize("AnalysisKey")]
        public int AnalysisKey { get; set; }
        [Serialize("Combination")]
        public int Combination { get; set; }
        [Serialize("Step")]
        public int Step { get; set; }

        public void Set(int analysisKey, int combination, int step)
        {
            AnalysisKey = analysisKey;
            Combination = combination;
            Step = step;
        }
    }

    /// <summary>
    /// Current state of a computational element: its generalized displacements U (one per
    /// afference list) and the corresponding internal forces F.
    /// </summary>
    public class ElementState : StateBase
    {
        [Serialize("ElementKey")]
        public int ElementKey { get; set; }
        [SerializeList("U", true, false, 0, "u")]
        public double[] U { get; set; }
        [SerializeList("F", true, false, 0, "f")]
        public double[] F { get; set; }

        public ElementState()
        {
            U = new double[0];
            F = new double[0];
        }

        public ElementState(int elementKey, int dofs)
        {
            ElementKey = elementKey;
            U = new double[dofs];
            F = new double[dofs];
        }
    }

    public class VertexState : ElementState
    {
        public VertexState() { }
        public VertexState(int elementKey) : base(elementKey, 6) { }
    }

    public class QuadState : ElementState
    {
        public QuadState() { }
        public QuadState(int elementKey) : base(elementKey, Quad.Dofs) { }
    }

    public class SolidState : ElementState
    {
        public SolidState() { }
        public SolidState(int elementKey) : base(elementKey, 6) { }
    }

    public class FrameState : ElementState
    {
        public FrameState() { }
        public FrameState(int elementKey) : base(elementKey, 12) { }
    }

    /// <summary>
    /// Participation of the inverse-triangular load profile of a seismic pushover analysis,
    /// computed by the modal analysis.
    /// </summary>
    public class InverseTriangularValues : StateBase
    {
        public int ParentAnalysisKey { get; set; }
        public double Gamma { get; set; }
        public double Massa { get; set; }
    }

    /// <summary>
    /// Results of one mode of a modal analysis: frequency, circular frequency, period,
    /// participation factors, total and modal masses per direction and their ratios (%).
    /// </summary>
    public class ModalValues : StateBase
    {
        public int Mode { get; set; }
        public double Fn { get; set; }
        public double Wn { get; set; }
        public double Tn { get; set; }
        public double Gammax { get; set; }
        public double Gammay { get; set; }
        public double Gammaz { get; set; }
        public double Mtot { get; set; }
        public double MtotY { get; set; }
        public double MtotZ { get; set; }
        public double Massax { get; set; }
        public double Massay { get; set; }
        public double Massaz { get; set; }
        public double Mx_pcent { get; set; }
        public double My_pcent { get; set; }
        public double Mz_pcent { get; set; }
    }

    /// <summary>
    /// Stored state of a spring: force F and displacement U, initial force F0, yield force Fy,
    /// tangent stiffness, plastic displacement Up, axial force N and phase; the spring is the
    /// SpringIndex-th of purpose SpringPurpose of the element ElementKey of type ElementType.
    /// </summary>
    public class SpringStateDBclass : StateBase
    {
        public int ElementKey { get; set; }
        public ElementTypeEnum ElementType { get; set; }
        public SpringPurposeEnum SpringPurpose { get; set; }
        public int SpringIndex { get; set; }
        public double F { get; set; }
        public double F0 { get; set; }
        /// <summary>Yield forces on the tension and compression side.</summary>
        public double[] Fy { get; set; } = new double[2];
        public double K_tang { get; set; }
        public double N { get; set; }
        public double U { get; set; }
        /// <summary>Plastic displacements on the tension and compression side.</summary>
        public double[] Up { get; set; } = new double[2];
        public PhaseEnum Phase { get; set; }

        /// <summary>
        /// Puts this stored state into the spring: force, displacement, phase and, for an elastic-
        /// plastic spring, its initial force; with the tangent, the stiffness becomes K_tang.
        /// </summary>
        public void SetSpring(ref Objects.Spring spring, bool withTangent)
        {
            spring.F = F;
            spring.U = U;
            spring.Phase = Phase;
            if (spring is Objects.SpringHysteretic h)
                h.F0 = F0;
            if (withTangent)
                spring.K = K_tang;
        }
    }
}
