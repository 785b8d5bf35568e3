using System;
using System.Collections.Generic;
using System.Linq;
using TeltaZo;
using UtilityLibrary.Tipi;
using UtilityLibrary.Units;
using Operations = UtilityLibrary.Matematics.Operations;

namespace CommonIDEControls.CustomStandard
{
    /// <summary>
    /// Elastic response spectrum of a return period Tr: the spectral acceleration A(T) = Sa/g at
    /// the period T, as a curve (T, A) or in the acceleration-displacement (ADRS) form with
    /// Sd = Sa T² / 4π².
    /// </summary>
    public abstract class SpectralResponse
    {
        /// <summary>
        /// Raised when a value of the spectrum is changed; the flag (false) tells the listeners
        /// the spectra need not be recomputed from the model's data.
        /// </summary>
        public event EventHandler<bool> IsModifiedEvent;

        [Serialize("Key")] public int Key { get; set; }
        [Serialize("Name")] public string Name { get; set; } = "";

        float tr;
        [Serialize("Tr")] public float Tr { get => tr; set => Set(ref tr, value); }

        public float getTr()
        {
            return Tr;
        }

        /// <summary>Spectral acceleration Sa/g at the period T.</summary>
        public abstract float A(float T);

        /// <summary>The periods the spectrum is drawn at: 0 to 4 s every 0.02 s.</summary>
        public virtual float[] GetT()
        {
            return Enumerable.Range(0, 201).Select(i => i * 0.02f).ToArray();
        }

        /// <summary>The curve: periods T and accelerations A(T).</summary>
        public void GetData(ref double[] T, ref double[] A)
        {
            float[] t = GetT();
            T = t.Select(x => (double)x).ToArray();
            A = t.Select(x => (double)this.A(x)).ToArray();
        }

        /// <summary>
        /// The ADRS curve: displacements Sd and accelerations Sa, divided by g when normalized,
        /// else in units (base units when null).
        /// </summary>
        public void GetAdsrData(ref double[] Sd, ref double[] Sa, bool normalized, UnitSet units)
        {
            float[] t = GetT();
            double g = normalized ? 1 : Operations.g;
            double[] a = t.Select(x => A(x) * g).ToArray();
            Sa = a;
            Sd = t.Select((x, i) => a[i] * x * x / (4 * Math.PI * Math.PI)).ToArray();
            if (!normalized && units != null)
            {
                Sa = Sa.Select(a => units.ConvertFromBase(a, DimensionalFigureEnum.Acceleration)).ToArray();
                Sd = Sd.Select(d => units.ConvertFromBase(d, DimensionalFigureEnum.Displacement)).ToArray();
            }
        }

        protected void Set(ref float field, float value)
        {
            if (field == value)
                return;
            field = value;
            IsModifiedEvent?.Invoke(this, false);
        }
    }

    /// <summary>
    /// Spectrum given by points (T, Sa/g), linear between them and constant past the last one;
    /// Tc is the corner period the user gives with it.
    /// </summary>
    public class SpectralResponseCustom : SpectralResponse
    {
        [SerializeList("Values", true, false, 0, "Point")] public SortedList<double, double> Values { get; set; } = new SortedList<double, double>();

        float tc;
        [Serialize("Tc")] public float Tc { get => tc; set => Set(ref tc, value); }

        public override float[] GetT()
        {
            return Values.Keys.Select(t => (float)t).ToArray();
        }

        public override float A(float T)
        {
            if (Values.Count == 0)
                return 0;
            IList<double> t = Values.Keys, a = Values.Values;
            if (T <= t[0])
                return (float)a[0];
            for (int i = 1; i < t.Count; i++)
                if (T <= t[i])
                    return (float)(a[i - 1] + (a[i] - a[i - 1]) * (T - t[i - 1]) / (t[i] - t[i - 1]));
            return (float)a[t.Count - 1];
        }
    }

    /// <summary>
    /// Elastic horizontal spectrum of the Italian code (NTC 2018, 3.2.3.2.1) for a limit state
    /// of exceedance probability Pvr: from ag (g), Fo and Tc* of the site, the soil amplification
    /// S = Ss St and the damping factor η; Tc = Cc Tc*, Tb = Tc/3, Td = 4 ag + 1.6.
    /// </summary>
    public class SpectralResponseITA2018 : SpectralResponse
    {
        /// <summary>Where the site parameters come from: the national grid, or the islands' table.</summary>
        public enum LocationITA18Enum
        {
            Grid,
            Islands
        }

        float pvr, ag, fo, tcStar, eta = 1, ss = 1, st = 1, cc = 1;
        [Serialize("Pvr")] public float Pvr { get => pvr; set => Set(ref pvr, value); }
        [Serialize("Ag")] public float Ag { get => ag; set => Set(ref ag, value); }
        [Serialize("Fo")] public float Fo { get => fo; set => Set(ref fo, value); }
        [Serialize("TcStar")] public float TcStar { get => tcStar; set => Set(ref tcStar, value); }
        [Serialize("Eta")] public float Eta { get => eta; set => Set(ref eta, value); }
        [Serialize("Ss")] public float Ss { get => ss; set => Set(ref ss, value); }
        [Serialize("St")] public float St { get => st; set => Set(ref st, value); }
        [Serialize("Cc")] public float Cc { get => cc; set => Set(ref cc, value); }
        [Serialize("Te")] public float Te { get; set; } = 4.5f;
        [Serialize("Tf")] public float Tf { get; set; } = 10f;

        public float S => Ss * St;
        public float Tc => Cc * TcStar;
        public float Tb => Tc / 3;
        public float Td => 4 * Ag + 1.6f;

        /// <summary>Return period of the limit state over the reference period vr (years): Tr = -vr / ln(1 - Pvr).</summary>
        public void SetTr(float vr)
        {
            Tr = (float)(-vr / Math.Log(1 - Pvr));
        }

        /// <summary>
        /// Soil factors of the soil category (A-E) and topography (T1-T4): Ss and Cc of
        /// table 3.2.IV, St of table 3.2.V, Te and Tf of the displacement spectrum.
        /// </summary>
        public void SetSoil(CatSuoloIta18Enum soil, CatTopoIta18Enum topography)
        {
            double f = Fo * Ag;
            switch (soil.ToString().Last())
            {
                case 'B': Ss = Clamp(1.40 - 0.40 * f, 1.0, 1.2); Cc = (float)(1.10 * Math.Pow(TcStar, -0.20)); Te = 5.0f; break;
                case 'C': Ss = Clamp(1.70 - 0.60 * f, 1.0, 1.5); Cc = (float)(1.05 * Math.Pow(TcStar, -0.33)); Te = 6.0f; break;
                case 'D': Ss = Clamp(2.40 - 1.50 * f, 0.9, 1.8); Cc = (float)(1.25 * Math.Pow(TcStar, -0.50)); Te = 6.0f; break;
                case 'E': Ss = Clamp(2.00 - 1.10 * f, 1.0, 1.6); Cc = (float)(1.15 * Math.Pow(TcStar, -0.40)); Te = 6.0f; break;
                default: Ss = 1; Cc = 1; Te = 4.5f; break;
            }
            switch (topography.ToString().Last())
            {
                case '2':
                case '3': St = 1.2f; break;
                case '4': St = 1.4f; break;
                default: St = 1; break;
            }
        }

        /// <summary>Damping factor η = sqrt(10 / (5 + ξ)) ≥ 0.55 of the viscous damping ξ (%).</summary>
        public void SetDamping(float xi)
        {
            Eta = (float)Math.Max(0.55, Math.Sqrt(10 / (5 + xi)));
        }

        static float Clamp(double v, double min, double max)
        {
            return (float)Math.Min(max, Math.Max(min, v));
        }

        public override float A(float T)
        {
            float plateau = Ag * S * Eta * Fo;
            if (T < Tb)
                return Ag * S * Eta * Fo * (T / Tb + (1 - T / Tb) / (Eta * Fo));
            if (T < Tc)
                return plateau;
            if (T < Td)
                return plateau * Tc / T;
            return plateau * Tc * Td / (T * T);
        }
    }
}

namespace CommonIDEControls
{
    using CommonIDEControls.CustomStandard;

    /// <summary>
    /// Criteria of the limit state of a spectrum (same key) on the capacity curve: the point is
    /// found at a reduction of the peak shear (ShearReduction), at a share (DisplRatio) of the
    /// displacement of another limit state (DisplRatioLimitState), at the yielding point or at
    /// the peak shear, within drift and rotation limits; and the checks made at it.
    /// </summary>
    public class SeismicCriteria
    {
        [Serialize("Key")] public int Key { get; set; }
        [Serialize("Name")] public string Name { get; set; } = "";
        [Serialize("ShearReduction")] public float ShearReduction { get; set; }
        [Serialize("ShearReductionEnabled")] public bool ShearReductionEnabled { get; set; }
        [Serialize("DisplRatio")] public float DisplRatio { get; set; }
        [Serialize("DisplRatioEnabled")] public bool DisplRatioEnabled { get; set; }
        [Serialize("DisplRatioLimitState")] public string DisplRatioLimitState { get; set; } = "";
        [Serialize("Drift")] public float Drift { get; set; }
        [Serialize("DriftEnabled")] public bool DriftEnabled { get; set; }
        [Serialize("Rotation")] public float Rotation { get; set; }
        [Serialize("RotationEnabled")] public bool RotationEnabled { get; set; }
        [Serialize("MaxShearForceEnabled")] public bool MaxShearForceEnabled { get; set; }
        [Serialize("YieldingPointEnabled")] public bool YieldingPointEnabled { get; set; }
        [Serialize("DisplCheckEnabled")] public bool DisplCheckEnabled { get; set; }
        [Serialize("PgaCheckEnabled")] public bool PgaCheckEnabled { get; set; }
        [Serialize("ForceCheckEnabled")] public bool ForceCheckEnabled { get; set; }
        [Serialize("MaxForceCheck")] public float MaxForceCheck { get; set; }

        /// <summary>Takes the name of its spectrum (the limit state).</summary>
        public void init(SortedList<int, SpectralResponse> spectralResponses)
        {
            if (spectralResponses.TryGetValue(Key, out SpectralResponse sp))
                Name = sp.Name;
        }
    }
}
