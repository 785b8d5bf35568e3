using System;
using System.ComponentModel;
using TeltaZo;
using UtilityLibrary;
using UtilityLibrary.Tipi;

namespace Objects
{
    /// <summary>
    /// One-dimensional spring of an interface, truss or quad: elastic stiffness K over area Area
    /// and length Length, with its current force F, displacement U and phase.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Spring : BaseObject
    {
        public const int BackBonePoints = 101;

        [Serialize("Type")]
        public SpringTypeEnum Type { get; set; } = SpringTypeEnum.ElasticType;
        [Serialize("SpringPurpose")]
        public SpringPurposeEnum SpringPurpose { get; set; }
        [Serialize("K")]
        public double K { get; set; }
        [Serialize("Area")]
        public double Area { get; set; }
        [Serialize("Length")]
        public double Length { get; set; }

        [Browsable(false)]
        public PhaseEnum Phase { get; set; } = PhaseEnum.ELASTIC;
        [Browsable(false)]
        public double F { get; set; }
        [Browsable(false)]
        public double U { get; set; }

        /// <summary>
        /// Force of the backbone (envelope) law at displacement u; for the friction laws, the
        /// limit force at axial force u.
        /// </summary>
        public virtual double BackBone(double u)
        {
            return K * u;
        }

        /// <summary>
        /// Stiffness: 0 the elastic one, any other branch the tangent of the backbone law at the
        /// current displacement.
        /// </summary>
        public double GetK(int branch)
        {
            if (branch == 0)
                return K;
            double h = 1e-7 * Math.Max(Math.Abs(U), 1e-6);
            return (BackBone(U + h) - BackBone(U - h)) / (2 * h);
        }

        /// <summary>
        /// Current stress: force over area (0 without an area).
        /// </summary>
        public double GetStress()
        {
            return Area != 0 ? F / Area : 0;
        }

        /// <summary>
        /// Backbone law sampled on BackBonePoints abscissae from min to max.
        /// </summary>
        public void BackBoneCurve(out double[] x, out double[] y, double min, double max)
        {
            x = new double[BackBonePoints];
            y = new double[BackBonePoints];
            for (int i = 0; i < BackBonePoints; i++)
            {
                x[i] = min + (max - min) * i / (BackBonePoints - 1);
                y[i] = BackBone(x[i]);
            }
        }

        /// <summary>
        /// Backbone law at the state current = {N, F}: laws without damage keep their backbone;
        /// the friction laws lose their cohesion once the point has reached the limit.
        /// </summary>
        public virtual void BackBoneCurveCurrent(ref double[] x, ref double[] y, double min, double max, double[] current)
        {
            BackBoneCurve(out x, out y, min, max);
        }
    }

    /// <summary>
    /// Elastic-plastic spring: elastic up to the yield forces Fy (tension, compression), plastic
    /// up to the ultimate displacements Ur (tension, compression), then broken. F0 is the force
    /// present when the spring is created (prestress).
    /// </summary>
    public class SpringHysteretic : Spring
    {
        [Serialize("F0")]
        public double F0 { get; set; }
        [SerializeList("Fy", true, false, 0, "fy")]
        public double[] Fy { get; set; } = new double[2];
        [SerializeList("Ur", true, false, 0, "ur")]
        public double[] Ur { get; set; } = new double[2];

        public SpringHysteretic()
        {
            Type = SpringTypeEnum.HystereticType;
        }

        public override double BackBone(double u)
        {
            int side = u >= 0 ? 0 : 1;
            if (Ur[side] > 0 && Math.Abs(u) > Ur[side])
                return 0;
            double f = K * u;
            if (Fy[side] > 0 && Math.Abs(f) > Fy[side])
                f = Math.Sign(f) * Fy[side];
            return f;
        }
    }

    /// <summary>
    /// Mohr-Coulomb friction spring: limit shear force Area·Cohesion + Friction·compression,
    /// compression being negative axial force N.
    /// </summary>
    public class SpringCoulomb02 : Spring
    {
        [Serialize("Cohesion")]
        public double Cohesion { get; set; }
        [Serialize("Friction")]
        public double Friction { get; set; }

        public SpringCoulomb02()
        {
            Type = SpringTypeEnum.CoulumbType02;
        }

        public override double BackBone(double n)
        {
            return LimitForce(n, Cohesion);
        }

        protected double LimitForce(double n, double cohesion)
        {
            return Math.Max(0, Area * cohesion - Friction * n);
        }

        public override void BackBoneCurveCurrent(ref double[] x, ref double[] y, double min, double max, double[] current)
        {
            BackBoneCurve(out x, out y, min, max);
            if (current != null && current.Length > 1 && Math.Abs(current[1]) >= BackBone(current[0]))
            {
                for (int i = 0; i < x.Length; i++)
                    y[i] = LimitForce(x[i], 0);
            }
        }
    }

    /// <summary>
    /// Mohr-Coulomb friction spring with a tension cut-off: no strength when the axial force
    /// exceeds the tensile capacity Area·Ft.
    /// </summary>
    public class SpringCoulomb03 : SpringCoulomb02
    {
        [Serialize("Ft")]
        public double Ft { get; set; }

        public override double BackBone(double n)
        {
            return n > Area * Ft ? 0 : base.BackBone(n);
        }
    }
}
