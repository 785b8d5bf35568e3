using System;
using System.Collections.Generic;
using System.Linq;
using Objects;
using Objects.ElementStates;
using UtilityLibrary.Tipi;

namespace ModelManagement.ComputationalElementsOperations
{
    /// <summary>
    /// Springs of the constitutive laws built from their parameters, and run under a load
    /// history.
    /// </summary>
    public static class SpringOperations
    {
        /// <summary>
        /// Elastic-plastic spring: stiffness K up to the yield forces fyt (tension) and fyc
        /// (compression), hardening k1 up to the ultimate displacements urt, urc, then a linear
        /// drop to the residual force alfaR·Fy reached at alfaU times the ultimate displacement.
        /// The unloading stiffness is k2 (K when not positive), degraded by the ductility to the
        /// power -beta.
        /// </summary>
        public static Spring GetSpring(SpringTypeEnum type, Cyclic_AnyLoad.IstresiType hysteresis, double k, double k1, double k2, double fyt, double fyc, double urt, double urc,
            double beta, double alfaUt, double alfaUc, double alfaRt, double alfaRc)
        {
            var s = new Cyclic_AnyLoad { Type = type, K = k, Hysteresis = hysteresis, UnloadingK = k2, Beta = beta };
            s.SetBackbone(true, Hardening(k, k1, fyt, urt, alfaUt, alfaRt));
            s.SetBackbone(false, Hardening(k, k1, Math.Abs(fyc), Math.Abs(urc), alfaUc, alfaRc));
            return s;
        }

        static double[][] Hardening(double k, double k1, double fy, double ur, double alfaU, double alfaR)
        {
            double uy = fy / k, fu = fy + k1 * Math.Max(0, ur - uy);
            return new[] { new[] { uy, fy }, new[] { Math.Max(ur, uy), fu }, new[] { Math.Max(ur, uy) * Math.Max(1, alfaU), alfaR * fy } };
        }

        /// <summary>
        /// Mohr-Coulomb friction spring: elastic stiffness k1 (k0 = kTan0, or k1·k0Multiplier when
        /// kTan0 is not positive, until the first slip), limit force c - tanPhi·N, hardening kpTan
        /// with the slip; beyond the cumulative slip ur the parameters update loses its strength.
        /// </summary>
        public static Spring GetSpring(SpringTypeEnum type, double k1, double c, double tanPhi, double ur, double kpTan, double kTan0, double k0Multiplier,
            Coulumb_AnyLoad.ParameterToUpdate update, Coulumb_AnyLoad.IstresiType hysteresis)
        {
            return new Coulumb_AnyLoad { Type = type, K = k1, Area = 1, Cohesion = c, Friction = tanPhi, Ur = ur, KpTan = kpTan, K0 = kTan0 > 0 ? kTan0 : k1 * k0Multiplier, Update = update, Hysteresis = hysteresis };
        }

        /// <summary>
        /// Collapsible spring (CollapsibileType): elastic k up to fy, then the Armstrong-Frederick
        /// hardening k1 saturating with hnl, collapsing (no strength) beyond the ultimate
        /// displacements urt, urc. Stok spring (StokType, the same arguments read as k, fy, fu,
        /// ur, alfaU, alfaR): elastic k up to fy, linear to fu at ur, then a linear drop to
        /// alfaR·fu at alfaU·ur.
        /// </summary>
        public static Spring GetSpring(SpringTypeEnum type, double k, double a, double b, double c, double d, double e)
        {
            var s = new Cyclic_AnyLoad { Type = type, K = k };
            if (type == SpringTypeEnum.StokType)
            {
                double uy = a / k;
                var points = new[] { new[] { uy, a }, new[] { Math.Max(c, uy), b }, new[] { Math.Max(c, uy) * Math.Max(1, d), e * b } };
                s.SetBackbone(true, points);
                s.SetBackbone(false, points);
                return s;
            }
            s.SetBackbone(true, Saturating(k, a, b, c, d));
            s.SetBackbone(false, Saturating(k, a, b, c, Math.Abs(e)));
            return s;
        }

        static double[][] Saturating(double k, double k1, double hnl, double fy, double ur)
        {
            double uy = fy / k;
            var points = new List<double[]> { new[] { uy, fy } };
            for (int i = 1; i <= 10; i++)
            {
                double up = Math.Max(ur - uy, 0) * i / 10;
                double back = hnl > 0 ? k1 / hnl * (1 - Math.Exp(-hnl * up)) : k1 * up;
                double f = fy + back;
                points.Add(new[] { up + f / k, f });
            }
            double last = points[points.Count - 1][0];
            points.Add(new[] { last * 1.001 + 1e-9, 0 });
            return points.ToArray();
        }

        /// <summary>
        /// Hysteretic spring: backbone through the points (r1, m1), (r2, m2), (r3, m3) of each side
        /// (signed), pinching of the reloading, damage from ductility (d1) and energy (d2), the
        /// unloading stiffness degraded by the ductility to the power -b. Curve type 0 keeps m3
        /// beyond r3, 1 loses the strength there.
        /// </summary>
        public static Spring GetSpring(SpringTypeEnum type, double m1p, double r1p, double m2p, double r2p, double m3p, double r3p,
            double m1n, double r1n, double m2n, double r2n, double m3n, double r3n, double pinchXp, double pinchYp, double pinchXn, double pinchYn,
            double d1p, double d2p, double d1n, double d2n, double bp, double bn, int tensileCurveType, int compressiveCurveType)
        {
            var s = new Cyclic_AnyLoad { Type = type, K = m1p / r1p, Hysteresis = Cyclic_AnyLoad.IstresiType.PeakOriented, Beta = (bp + bn) / 2 };
            s.SetBackbone(true, Points(m1p, r1p, m2p, r2p, m3p, r3p, tensileCurveType));
            s.SetBackbone(false, Points(m1n, r1n, m2n, r2n, m3n, r3n, compressiveCurveType));
            s.PinchX = new[] { pinchXp, pinchXn };
            s.PinchY = new[] { pinchYp, pinchYn };
            s.D1 = new[] { d1p, d1n };
            s.D2 = new[] { d2p, d2n };
            return s;
        }

        /// <summary>
        /// Reinforcing bar: the hysteretic spring with a backbone kept beyond its third point.
        /// </summary>
        public static Spring GetSpring(SpringTypeEnum type, double m1p, double r1p, double m2p, double r2p, double m3p, double r3p,
            double m1n, double r1n, double m2n, double r2n, double m3n, double r3n, double pinchXp, double pinchYp, double pinchXn, double pinchYn,
            double d1p, double d2p, double d1n, double d2n, double bp, double bn)
        {
            return GetSpring(type, m1p, r1p, m2p, r2p, m3p, r3p, m1n, r1n, m2n, r2n, m3n, r3n, pinchXp, pinchYp, pinchXn, pinchYn, d1p, d2p, d1n, d2n, bp, bn, 0, 0);
        }

        static double[][] Points(double m1, double r1, double m2, double r2, double m3, double r3, int curveType)
        {
            var points = new List<double[]> { new[] { Math.Abs(r1), Math.Abs(m1) }, new[] { Math.Abs(r2), Math.Abs(m2) }, new[] { Math.Abs(r3), Math.Abs(m3) } };
            if (curveType == 1)
                points.Add(new[] { Math.Abs(r3) * 1.001, 0 });
            return points.ToArray();
        }

        /// <summary>
        /// Concrete in compression (Kent-Scott-Park): parabola up to fpc at epsc0, linear to fpcU
        /// at epscU, then constant; no tension.
        /// </summary>
        public static Spring GetSpring(SpringTypeEnum type, double fpc, double epsc0, double fpcU, double epscU)
        {
            return Concrete(type, fpc, epsc0, fpcU, epscU, 1, 0, 0);
        }

        /// <summary>
        /// Concrete with tension: the compression of Concrete01 with the unloading stiffness
        /// lambda times the initial one, tension up to ft softening with slope ets.
        /// </summary>
        public static Spring GetSpring(SpringTypeEnum type, double fpc, double epsc0, double fpcU, double epscU, double lambda, double ft, double ets)
        {
            return Concrete(type, fpc, epsc0, fpcU, epscU, lambda, ft, ets);
        }

        static Spring Concrete(SpringTypeEnum type, double fpc, double epsc0, double fpcU, double epscU, double lambda, double ft, double ets)
        {
            double f0 = Math.Abs(fpc), e0 = Math.Abs(epsc0), ec = 2 * f0 / e0;
            var s = new Cyclic_AnyLoad { Type = type, K = ec, UnloadingK = lambda * ec, Hysteresis = Cyclic_AnyLoad.IstresiType.OriginOriented };
            var compression = new List<double[]>();
            for (int i = 1; i <= 10; i++)
            {
                double e = e0 * i / 10;
                compression.Add(new[] { e, f0 * (2 * e / e0 - (e / e0) * (e / e0)) });
            }
            compression.Add(new[] { Math.Max(Math.Abs(epscU), e0 * 1.001), Math.Abs(fpcU) });
            s.SetBackbone(false, compression.ToArray());
            s.SetBackbone(true, ft > 0 ? new[] { new[] { ft / ec, ft }, new[] { ft / ec + (ets > 0 ? ft / ets : ft / ec), 0 } } : new[] { new[] { 1e-12, 0.0 } });
            return s;
        }

        /// <summary>
        /// Runs the spring along the displacement history (with the axial force history axial
        /// for the friction springs; none, or shorter, means no axial force): its state at each
        /// point of the history.
        /// </summary>
        public static List<SpringStateDBclass> Run(SpringTypeEnum type, double[] displacements, double[] axial, Spring spring)
        {
            var list = new List<SpringStateDBclass>();
            var law = spring as IAnyLoad;
            law?.Reset();
            for (int i = 0; i < displacements.Length; i++)
            {
                double n = axial != null && i < axial.Length ? axial[i] : 0;
                double previous = spring.F, du = displacements[i] - spring.U;
                if (law != null)
                    law.Step(displacements[i], n);
                else
                {
                    spring.U = displacements[i];
                    spring.F = spring.BackBone(spring.U);
                }
                var state = new SpringStateDBclass { SpringPurpose = spring.SpringPurpose, F = spring.F, U = spring.U, N = n, Phase = spring.Phase,
                    K_tang = Math.Abs(du) > 0 ? (spring.F - previous) / du : spring.K, Fy = law?.YieldForces() ?? new double[2], Up = law?.PlasticDisplacements() ?? new double[2] };
                state.Set(0, 0, i);
                list.Add(state);
            }
            return list;
        }
    }

    /// <summary>
    /// A spring law followed step by step.
    /// </summary>
    interface IAnyLoad
    {
        void Reset();
        void Step(double u, double n);
        double[] YieldForces();
        double[] PlasticDisplacements();
    }

    /// <summary>
    /// Spring under any cyclic history: backbone (envelope) of straight segments from the origin
    /// through the points of each side (the force stays at the last point's beyond it), loaded
    /// with K beyond the largest excursion, unloading with UnloadingK (K when not positive)
    /// degraded by the ductility to the power -Beta; reloading per Hysteresis: Kinematic (bounded
    /// by the envelope extended along its first post-yield branch), OriginOriented (towards the
    /// origin and back along the secant to the largest excursion), PeakOriented (towards the
    /// largest excursion of the other side, through the pinching point PinchX·u, PinchY·F).
    /// Damage (D1 from ductility, D2 from the energy dissipated over the energy of the backbone)
    /// reduces the envelope.
    /// </summary>
    public class Cyclic_AnyLoad : Spring, IAnyLoad
    {
        public enum IstresiType
        {
            Kinematic,
            OriginOriented,
            PeakOriented
        }

        public IstresiType Hysteresis { get; set; }
        public double UnloadingK { get; set; }
        public double Beta { get; set; }
        public double[] PinchX { get; set; } = { 1, 1 };
        public double[] PinchY { get; set; } = { 1, 1 };
        public double[] D1 { get; set; } = new double[2];
        public double[] D2 { get; set; } = new double[2];

        readonly double[][][] _points = new double[2][][];
        readonly double[] _max = new double[2];
        readonly double[] _zero = new double[2];
        double _work;

        public void SetBackbone(bool positive, double[][] points)
        {
            _points[positive ? 0 : 1] = points;
        }

        // Envelope of a side at the distance d from the origin, with its damage.
        double Envelope(int side, double d)
        {
            double[][] p = _points[side];
            double f = p[p.Length - 1][1];
            double u0 = 0, f0 = 0;
            foreach (double[] q in p)
            {
                if (d <= q[0])
                {
                    f = f0 + (q[1] - f0) * (q[0] > u0 ? (d - u0) / (q[0] - u0) : 1);
                    break;
                }
                u0 = q[0];
                f0 = q[1];
            }
            double area = 0;
            for (int i = 0; i < p.Length; i++)
                area += (p[i][0] - (i == 0 ? 0 : p[i - 1][0])) * (p[i][1] + (i == 0 ? 0 : p[i - 1][1])) / 2;
            double damage = D1[side] * Math.Max(0, Ductility(side) - 1) + (area > 0 ? D2[side] * Dissipated / area : 0);
            return f * Math.Max(0, 1 - damage);
        }

        double Ductility(int side)
        {
            return _points[side][0][0] > 0 ? _max[side] / _points[side][0][0] : 1;
        }

        // Envelope of the force towards a side, at displacement u (signed).
        double Bound(int side, double u)
        {
            double sign = side == 0 ? 1 : -1, d = sign * u;
            double[][] p = _points[side];
            if (d >= p[0][0] || p.Length < 2)
                return sign * Envelope(side, Math.Max(d, 0));
            double slope = (p[1][1] - p[0][1]) / Math.Max(p[1][0] - p[0][0], 1e-12);
            return sign * (Envelope(side, p[0][0]) + slope * (d - p[0][0]));
        }

        public void Reset()
        {
            U = F = _work = 0;
            _max[0] = _max[1] = _zero[0] = _zero[1] = 0;
            Phase = PhaseEnum.ELASTIC;
        }

        public void Step(double u, double n)
        {
            double du = u - U;
            int side = du >= 0 ? 0 : 1;
            double sign = side == 0 ? 1 : -1;
            double k = (UnloadingK > 0 ? UnloadingK : K) * Math.Pow(Math.Max(1, Math.Max(Ductility(0), Ductility(1))), -Beta);
            double trial = F + k * du, f;
            if (sign * u > _max[side])
                f = sign * Math.Min(sign * (F + K * du), Envelope(side, sign * u));
            else if (Hysteresis == IstresiType.Kinematic)
                f = Math.Max(Bound(1, u), Math.Min(Bound(0, u), trial));
            else
            {
                if (sign * F <= 0)
                    _zero[side] = Hysteresis == IstresiType.OriginOriented ? 0 : U - F / k;
                f = sign * trial <= 0 ? trial : sign * Math.Min(sign * trial, sign * Reload(side, u));
            }
            _work += (F + f) / 2 * du;
            _max[side] = Math.Max(_max[side], sign * u);
            int fside = f >= 0 ? 0 : 1;
            Phase = Math.Abs(u) > _points[fside][0][0] && Math.Abs(f) >= Envelope(fside, Math.Abs(u)) * (1 - 1e-9) ? PhaseEnum.ELASTIC_PLASTIC : PhaseEnum.ELASTIC;
            U = u;
            F = f;
        }

        // Reloading curve towards the largest excursion of a side (its first point before any),
        // from the displacement of zero force through the pinching point.
        double Reload(int side, double u)
        {
            double sign = side == 0 ? 1 : -1, z = _zero[side];
            double peakU = sign * Math.Max(_max[side], _points[side][0][0]), peakF = sign * Envelope(side, sign * peakU);
            double pu = z + PinchX[side] * (peakU - z), pf = PinchY[side] * peakF;
            if (sign * (u - z) <= 0)
                return 0;
            if (sign * (u - pu) <= 0)
                return Math.Abs(pu - z) > 1e-15 ? pf * (u - z) / (pu - z) : pf;
            return pf + (peakF - pf) * (Math.Abs(peakU - pu) > 1e-15 ? (u - pu) / (peakU - pu) : 1);
        }

        // Energy dissipated: the work done less the elastic energy stored.
        double Dissipated => Math.Max(0, _work - F * F / (2 * (K > 0 ? K : 1)));

        public override double BackBone(double u)
        {
            return u >= 0 ? Envelope(0, u) : -Envelope(1, -u);
        }

        public double[] YieldForces()
        {
            return new[] { Envelope(0, _points[0][0][0]), -Envelope(1, _points[1][0][0]) };
        }

        public double[] PlasticDisplacements()
        {
            double k = K > 0 ? K : 1;
            return new[] { Math.Max(0, _max[0] - Envelope(0, _max[0]) / k), -Math.Max(0, _max[1] - Envelope(1, _max[1]) / k) };
        }
    }

    /// <summary>
    /// Mohr-Coulomb friction spring under any history of slip and axial force N (compression
    /// negative): limit force Area·Cohesion - Friction·N growing with KpTan times the
    /// cumulative slip; stiffness K0 until the first slip, K after. Beyond the cumulative slip Ur
    /// the parameters of Update are lost. Hysteresis Kinematic keeps the slip on unloading,
    /// OriginOriented recovers it.
    /// </summary>
    public class Coulumb_AnyLoad : SpringCoulomb02, IAnyLoad
    {
        public enum ParameterToUpdate
        {
            None,
            Cohesion,
            CohesionAndFriction
        }

        public enum IstresiType
        {
            Kinematic,
            OriginOriented
        }

        public double Ur { get; set; }
        public double KpTan { get; set; }
        public double K0 { get; set; }
        public ParameterToUpdate Update { get; set; }
        public IstresiType Hysteresis { get; set; }

        double _slip, _cumulative, _cohesion, _friction;
        bool _slipped;

        public void Reset()
        {
            U = F = _slip = _cumulative = 0;
            _slipped = false;
            _cohesion = Cohesion;
            _friction = Friction;
            Phase = PhaseEnum.ELASTIC;
        }

        double Limit(double n)
        {
            return Math.Max(0, Area * _cohesion - _friction * n) + KpTan * _cumulative;
        }

        public void Step(double u, double n)
        {
            double k = _slipped ? K : K0;
            if (Hysteresis == IstresiType.OriginOriented && Math.Abs(u) < Math.Abs(U))
                _slip *= Math.Abs(U) > 0 ? Math.Abs(u) / Math.Abs(U) : 0;
            double f = k * (u - _slip), limit = Limit(n);
            Phase = PhaseEnum.ELASTIC;
            if (Math.Abs(f) > limit)
            {
                double slip = u - _slip - Math.Sign(f) * limit / k;
                _slip += slip;
                _cumulative += Math.Abs(slip);
                _slipped = true;
                if (_cumulative > Ur && Ur > 0 && Update != ParameterToUpdate.None)
                {
                    _cohesion = 0;
                    if (Update == ParameterToUpdate.CohesionAndFriction)
                        _friction = 0;
                }
                f = Math.Sign(f) * Math.Min(Limit(n), Math.Abs(f));
                Phase = PhaseEnum.ELASTIC_PLASTIC;
            }
            U = u;
            F = f;
        }

        public double[] YieldForces()
        {
            return new[] { Area * _cohesion + KpTan * _cumulative, -(Area * _cohesion + KpTan * _cumulative) };
        }

        public double[] PlasticDisplacements()
        {
            return new[] { Math.Max(0, _slip), Math.Min(0, _slip) };
        }
    }
}
