using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Xna.Framework;
using Objects.Loads;
using TeltaZo;
using UtilityLibrary;
using UtilityLibrary.Tipi;

namespace Objects.Analyses
{
    /// <summary>
    /// Definition of an analysis (static, modal, pushover, dynamic ...) on a load combination,
    /// with its solution parameters and the states of its sub-combinations (States, keyed by
    /// combination number, 1-based).
    /// </summary>
    public class Analysis
    {
        /// <summary>
        /// Number of the analysis' states that were executed.
        /// </summary>
        public int GetNumExecuteStates()
        {
            // Only states whose IsExecuted returns true are counted.
            return States.Values.Count(s => s.IsExecuted());
        }

        public Analysis()
        {
            init();
        }

        [Serialize("Key")] public int Key { get; set; }
        [Serialize("Name")] public string Name { get; set; } = "";
        [Serialize("Description")] public string Description { get; set; } = "";

        /// <summary>
        /// Kind of analysis, stored as the integer of TypeAnalysisEnum.
        /// </summary>
        [Serialize("AnalysisType")] public int AnalysisType { get; set; }
        /// <summary>
        /// An integer with no matching member still casts, to an unnamed enum value.
        /// </summary>
        public TypeAnalysisEnum AnalysisTypeEnum { get => (TypeAnalysisEnum)AnalysisType; set => AnalysisType = (int)value; }

        [Serialize("LoadCombinationKey")] public int LoadCombinationKey { get; set; } = -1;
        [Serialize("InitialAnalysisKey")] public int InitialAnalysisKey { get; set; } = -1;
        [Serialize("LoadFunctionKey")] public int LoadFunctionKey { get; set; } = -1;
        [Serialize("MasterPoint")] public int MasterPoint { get; set; } = -1;
        [Serialize("MainGroupKey")] public int MainGroupKey { get; set; } = -1;
        [Serialize("IsSeismic")] public bool IsSeismic { get; set; }
        [Serialize("IsRestartExecutedNotCompleted")] public bool IsRestartExecutedNotCompleted { get; set; }

        // Nonlinear solution
        [Serialize("Method")] public AnalysisMethodEnum Method { get; set; }
        [Serialize("ConvergenceCriteria")] public ConvegenceCriteriaEnum ConvergenceCriteria { get; set; }
        [Serialize("AdapticConvergenceCriteria")] public ConvegenceCriteriaEnum AdapticConvergenceCriteria { get; set; }
        [Serialize("ConvergenceTolerance")] public double ConvergenceTolerance { get; set; } = 1e-3;
        [Serialize("MaxIterations")] public int MaxIterations { get; set; } = 100;
        /// <summary>Largest displacement allowed before a step is stopped.</summary>
        [Serialize("maxU")] public double maxU { get; set; } = 1e3;
        [Serialize("ForceControl")] public bool ForceControl { get; set; } = true;
        [Serialize("ForceImposed")] public bool ForceImposed { get; set; }
        [Serialize("TargetDisplacement")] public double TargetDisplacement { get; set; }
        [Serialize("AnalysisStepSize")] public float AnalysisStepSize { get; set; } = 1;
        [Serialize("Mult")] public double Mult { get; set; } = 1;
        [Serialize("StepSave")] public int StepSave { get; set; } = 1;
        [Serialize("OutputFrequency")] public int OutputFrequency { get; set; } = 1;
        [Serialize("LoadReductionRatioToStop")] public bool LoadReductionRatioToStop { get; set; }
        [Serialize("LoadReductionRatioToStopValue")] public float LoadReductionRatioToStopValue { get; set; }
        [Serialize("LineSearchTolerance")] public double LineSearchTolerance { get; set; } = 0.8;
        [Serialize("LineSearchMaxIterations")] public int LineSearchMaxIterations { get; set; } = 10;
        [Serialize("LineSearchMinEta")] public double LineSearchMinEta { get; set; } = 0.1;
        [Serialize("LineSearchMaxEta")] public double LineSearchMaxEta { get; set; } = 10;
        [Serialize("PdeltaEffect")] public PdeltaEffectEnum PdeltaEffect { get; set; }

        // Modal
        [Serialize("NumberOfEigenModes")] public int NumberOfEigenModes { get; set; } = 10;
        [Serialize("ModalProcedure")] public ModalProcedureEnum ModalProcedure { get; set; }
        [Serialize("ModalConvergenceCriteria")] public ModalConvergenceCriteriaEnum ModalConvergenceCriteria { get; set; }
        [Serialize("ResidualVectorTolerance")] public double ResidualVectorTolerance { get; set; } = 1e-6;

        // Direction of the seismic / pushover load
        [Serialize("Typedirection")] public TypeDirectionAnalisys Typedirection { get; set; } = TypeDirectionAnalisys.Simple;
        [Serialize("DirectionSimple")] public int DirectionSimple { get; set; }
        [Serialize("DirX")] public double DirX { get; set; } = 1;
        [Serialize("DirY")] public double DirY { get; set; }
        [Serialize("DirZ")] public double DirZ { get; set; }
        [Serialize("DirectionAzimut")] public float DirectionAzimut { get; set; }
        [Serialize("DirectionZenit")] public float DirectionZenit { get; set; } = 90;
        [Serialize("TypeLoadDistribution")] public TypeOfLoadDistribution TypeLoadDistribution { get; set; } = TypeOfLoadDistribution.None;

        // Dynamic
        [Serialize("IntegrationMethod")] public IntegratorEnum IntegrationMethod { get; set; }
        [Serialize("DampingMode")] public bool DampingMode { get; set; }
        [Serialize("DampingRatio1")] public float DampingRatio1 { get; set; } = 5;
        [Serialize("DampingRatio2")] public float DampingRatio2 { get; set; } = 5;
        [Serialize("Damping_ModalAnalysisKey")] public int Damping_ModalAnalysisKey { get; set; } = -1;
        [Serialize("Damping_ModalAnalysis_Mode1")] public int Damping_ModalAnalysis_Mode1 { get; set; } = 1;
        [Serialize("Damping_ModalAnalysis_Mode2")] public int Damping_ModalAnalysis_Mode2 { get; set; } = 2;
        [Serialize("DampingCriterion")] public DampingCriterionEnum DampingCriterion { get; set; }
        [Serialize("DampingMatrixClassic")] public bool DampingMatrixClassic { get; set; } = true;
        [Serialize("DampingMatrixNonClassic")] public bool DampingMatrixNonClassic { get; set; }
        [Serialize("FirstFrequency")] public float FirstFrequency { get; set; }
        [Serialize("SecondFrequency")] public float SecondFrequency { get; set; }
        [Serialize("DynamicAlfa")] public float DynamicAlfa { get; set; }
        [Serialize("DynamicBeta")] public float DynamicBeta { get; set; } = 0.25f;
        [Serialize("DynamicGamma")] public float DynamicGamma { get; set; } = 0.5f;
        [Serialize("DynamicTheta")] public float DynamicTheta { get; set; } = 1.4f;
        [Serialize("setInitialAccelerations")] public bool setInitialAccelerations { get; set; }
        [Serialize("AdapticIntegrationScheme")] public AdapticIntegrationSchemeEnum AdapticIntegrationScheme { get; set; }
        [Serialize("AdapticMassDampingParameter")] public float AdapticMassDampingParameter { get; set; }
        [Serialize("AdapticStiffDampingParameter")] public float AdapticStiffDampingParameter { get; set; }

        // Modal pushover
        [Serialize("PushModal_ModalAnalysisKey")] public int PushModal_ModalAnalysisKey { get; set; } = -1;
        [Serialize("PushModal_Spectrum")] public int PushModal_Spectrum { get; set; } = -1;
        [Serialize("PushModal_SingleMode")] public int PushModal_SingleMode { get; set; } = 1;
        [Serialize("PushModal_Type")] public PushModalTypeEnum PushModal_Type { get; set; }
        [Serialize("PushModalMassMin")] public float PushModalMassMin { get; set; } = 85;
        [SerializeList("PushModalSets", true, false, 0, "Set")] public List<PushModalSet> PushModalSets { get; set; } = new List<PushModalSet>();

        // External solver parameters
        [Serialize("ArcFlowIterations")] public int ArcFlowIterations { get; set; }
        [Serialize("ConvergenceToleranceDisplacement")] public double ConvergenceToleranceDisplacement { get; set; }
        [Serialize("ConvergenceToleranceForce")] public double ConvergenceToleranceForce { get; set; }
        [Serialize("ConvergenceToleranceMoment")] public double ConvergenceToleranceMoment { get; set; }
        [Serialize("ConvergenceToleranceRotation")] public double ConvergenceToleranceRotation { get; set; }
        [Serialize("DivergenceIteration")] public int DivergenceIteration { get; set; }
        [Serialize("InitialReformations")] public int InitialReformations { get; set; }
        [Serialize("MaximumConvergence")] public float MaximumConvergence { get; set; }
        [Serialize("MaximumTolerance")] public float MaximumTolerance { get; set; }
        [Serialize("ScaledIterations")] public int ScaledIterations { get; set; }
        [Serialize("StepReduction")] public int StepReduction { get; set; }
        [Serialize("TotalRelaxLevel")] public int TotalRelaxLevel { get; set; }
        [Serialize("WorkReference")] public int WorkReference { get; set; }
        [Serialize("SDB_MaxIterations")] public int SDB_MaxIterations { get; set; }
        [Serialize("SDB_Tolerance")] public double SDB_Tolerance { get; set; }
        [Serialize("hasStress")] public bool hasStress { get; set; }
        [Serialize("LocalDisplacement")] public bool LocalDisplacement { get; set; }
        [Serialize("UsePartitionModeling")] public bool UsePartitionModeling { get; set; }

        [SerializeList("States", true, false, 0, "State")] public SortedList<int, AnalysisState> States { get; set; }
        [SerializeList("ActiveModelPoints", true, false, 0, "Point")] public SortedList<int, bool> ActiveModelPoints { get; set; }
        [SerializeList("AdapticPhases", true, false, 0, "Phase")] public SortedList<int, AdapticPhaseItem> AdapticPhases { get; set; }
        [SerializeList("DynamicLoads", true, false, 0, "Load")] public SortedList<int, DynamicLoad> DynamicLoads { get; set; }
        [SerializeList("StageItems", true, false, 0, "Stage")] public SortedList<int, StageItem> StageItems { get; set; }
        [SerializeList("StageDefinitions", true, false, 0, "Stage")] public List<StageDefinition> StageDefinitions { get; set; }

        /// <summary>
        /// Empties the lists of the analysis.
        /// </summary>
        public void init()
        {
            // New instances replace the lists, so references taken to the old ones keep the old
            // contents.
            States = new SortedList<int, AnalysisState>();
            ActiveModelPoints = new SortedList<int, bool>();
            AdapticPhases = new SortedList<int, AdapticPhaseItem>();
            DynamicLoads = new SortedList<int, DynamicLoad>();
            StageItems = new SortedList<int, StageItem>();
            StageDefinitions = new List<StageDefinition>();
        }

        /// <summary>
        /// Name of the analysis on sub-combination comb (1-based) of its load combination:
        /// "Name (combination)" or, with several sub-combinations, "Name (combination - sub)".
        /// </summary>
        public string GetName(SortedList<int, LoadCombination> loadCombinations, int comb)
        {
            // Without the load combination, only the plain name is returned.
            if (loadCombinations == null || !loadCombinations.TryGetValue(LoadCombinationKey, out LoadCombination lc))
                return Name;
            string s = Name + " (" + lc.Name;
            // comb is 1-based, so comb - 1 is the coefficient row. Out-of-range values and
            // single-combination loads add no suffix.
            if (lc.NumSubCombination() > 1 && comb >= 1 && comb <= lc.Coefficient.Rows.Count)
            {
                object sub = lc.Coefficient.Columns.Contains("SubComboName") ? lc.Coefficient.Rows[comb - 1]["SubComboName"] : null;
                // A missing or empty sub-combination name falls back to its number, for example
                // "Push (C1 - 2)".
                s += " - " + (sub == null || sub == DBNull.Value || sub.ToString() == "" ? comb.ToString() : sub.ToString());
            }
            return s + ")";
        }

        /// <summary>
        /// Unit direction of the load: (DirX, DirY, DirZ) normalised.
        /// </summary>
        public Vector3 GetDirection()
        {
            var d = new Vector3((float)DirX, (float)DirY, (float)DirZ);
            // A zero vector is returned unchanged, because normalising it would divide by zero.
            return d.LengthSquared() > 0 ? Vector3.Normalize(d) : d;
        }

        /// <summary>
        /// Sets DirX, DirY, DirZ from the direction input: the simple direction (+X, -X, +Y, -Y,
        /// +Z, -Z), the polar angles (azimuth in the XY plane from X, zenith from Z, degrees), or,
        /// for cartesian input, the given components normalised.
        /// </summary>
        public void SetDirection()
        {
            switch (Typedirection)
            {
                case TypeDirectionAnalisys.Simple:
                    SetDirectionComboBoxSimple(DirectionSimple);
                    break;
                case TypeDirectionAnalisys.Polar:
                    // The angles are converted from degrees to radians. With zenith 90 and azimuth
                    // 0 the direction is (1, 0, 0), so the default zenith of 90 keeps the load in
                    // the XY plane.
                    double az = DirectionAzimut * Math.PI / 180, ze = DirectionZenit * Math.PI / 180;
                    DirX = Math.Sin(ze) * Math.Cos(az);
                    DirY = Math.Sin(ze) * Math.Sin(az);
                    DirZ = Math.Cos(ze);
                    break;
                default:
                    Vector3 d = GetDirection();
                    DirX = d.X; DirY = d.Y; DirZ = d.Z;
                    break;
            }
            // Rounding residues are removed, such as cos 90° coming out near 6e-17. Otherwise
            // GetDirectionEnum, which uses the same 1e-9 threshold, would report a spurious axis.
            DirX = Clean(DirX); DirY = Clean(DirY); DirZ = Clean(DirZ);
        }

        static double Clean(double v)
        {
            return Math.Abs(v) < 1e-9 ? 0 : v;
        }

        /// <summary>
        /// Simple direction from its list index: 0 +X, 1 -X, 2 +Y, 3 -Y, 4 +Z, 5 -Z.
        /// </summary>
        public void SetDirectionComboBoxSimple(int index)
        {
            DirectionSimple = index;
            DirX = DirY = DirZ = 0;
            // Even indexes are positive and odd ones negative; index / 2 picks the axis. For
            // example, index 3 gives DirY = -1. Index 4 and above all go to Z.
            double sign = index % 2 == 0 ? 1 : -1;
            switch (index / 2)
            {
                case 0: DirX = sign; break;
                case 1: DirY = sign; break;
                default: DirZ = sign; break;
            }
        }

        /// <summary>
        /// List index of the simple direction of an analysis (see SetDirectionComboBoxSimple);
        /// for other directions, the axis of the largest component.
        /// </summary>
        public int GetDirectionComboBoxItem(Analysis an)
        {
            // The direction of an is read, not that of this analysis. On a tie the earlier axis
            // wins. For example, (0.6, -0.8, 0) gives axis 1, negative, so index 3; a zero vector
            // gives 0.
            double[] d = { an.DirX, an.DirY, an.DirZ };
            int axis = 0;
            for (int i = 1; i < 3; i++)
                if (Math.Abs(d[i]) > Math.Abs(d[axis])) axis = i;
            return axis * 2 + (d[axis] < 0 ? 1 : 0);
        }

        /// <summary>
        /// Axes the load acts along: X, Y, Z, the planes XY, XZ, YZ or all three.
        /// </summary>
        public DirectionEnum GetDirectionEnum()
        {
            // Components below 1e-9 count as zero, matching Clean.
            bool x = Math.Abs(DirX) > 1e-9, y = Math.Abs(DirY) > 1e-9, z = Math.Abs(DirZ) > 1e-9;
            if (x && y && z) return DirectionEnum.All;
            if (x && y) return DirectionEnum.XY;
            if (x && z) return DirectionEnum.XZ;
            if (y && z) return DirectionEnum.YZ;
            if (x) return DirectionEnum.X;
            if (y) return DirectionEnum.Y;
            if (z) return DirectionEnum.Z;
            return DirectionEnum.None;
        }

        /// <summary>
        /// Parameters of the time integration: Newmark with constant average acceleration
        /// (γ = 1/2, β = 1/4), HHT from α (γ = (1 - 2α)/2, β = (1 - α)²/4), Wilson-θ with linear
        /// acceleration (γ = 1/2, β = 1/6).
        /// </summary>
        public void SetDynamicParameters()
        {
            switch (IntegrationMethod)
            {
                case IntegratorEnum.HHT:
                    // With α = -0.1 this gives γ = 0.6 and β = 0.3025. With α = 0 it reduces to
                    // the Newmark values γ = 0.5 and β = 0.25.
                    DynamicGamma = (1.0f - 2.0f * DynamicAlfa) / 2.0f;
                    DynamicBeta = (1.0f - DynamicAlfa) * (1.0f - DynamicAlfa) / 4.0f;
                    break;
                case IntegratorEnum.Wilson:
                    // α is reset for the methods that do not use it, so a value left from HHT is
                    // not kept.
                    DynamicAlfa = 0;
                    DynamicGamma = 0.5f;
                    DynamicBeta = 1.0f / 6.0f;
                    break;
                default:
                    DynamicAlfa = 0;
                    DynamicGamma = 0.5f;
                    DynamicBeta = 0.25f;
                    break;
            }
        }

        /// <summary>
        /// Default time integration: 0 Newmark, 1 HHT, otherwise Wilson.
        /// </summary>
        public void SetDefaultIntegrationMethod(int kind)
        {
            // Any kind other than 0 or 1, including negative values, selects Wilson.
            IntegrationMethod = kind == 0 ? IntegratorEnum.Newmark : kind == 1 ? IntegratorEnum.HHT : IntegratorEnum.Wilson;
        }

        /// <summary>
        /// Keeps the modal pushover consistent with the modal analysis it uses (numberOfModes
        /// modes): the single mode stays within 1..numberOfModes and the list of mode sets has
        /// one entry per mode. Returns false when something had to be changed.
        /// </summary>
        public bool CheckPushoverModalAnalysisDefinition(int numberOfModes)
        {
            bool ok = true;
            if (PushModal_SingleMode < 1 || PushModal_SingleMode > numberOfModes)
            {
                // A single mode outside 1..numberOfModes is reset to 1.
                PushModal_SingleMode = 1;
                ok = false;
            }
            if (PushModalSets.Count != numberOfModes)
            {
                // The list is rebuilt in mode order. An existing set is kept for each mode (the
                // first one when a mode repeats), new sets are added for missing modes, and sets
                // for modes beyond numberOfModes are dropped.
                var sets = new List<PushModalSet>();
                for (int i = 1; i <= numberOfModes; i++)
                    sets.Add(PushModalSets.FirstOrDefault(s => s.Mode == i) ?? new PushModalSet { Mode = i });
                PushModalSets = sets;
                ok = false;
            }
            return ok;
        }
    }
}
