using ModelManagement.ComputationalElementsOperations;

namespace IDEcontrols.CustomStandard
{
    /// <summary>Elasto-plastic spring: elastic and hardening stiffnesses, tension/compression yield and ultimate values, hysteresis rule.</summary>
    public class EPlinearControl : LawParametersControl
    {
        public EPlinearControl()
        {
            AddParameter("K", 1000, "Elastic stiffness");
            AddParameter("K1", 100, "First hardening stiffness");
            AddParameter("K2", 10, "Second hardening stiffness");
            AddParameter("Fyt", 100, "Yield force in tension");
            AddParameter("Fyc", 100, "Yield force in compression");
            AddParameter("Urt", 10, "Ultimate displacement in tension");
            AddParameter("Urc", 10, "Ultimate displacement in compression");
            AddParameter("Beta", 0.5, "Unloading stiffness factor");
            AddParameter("AlfaUt", 1, "Ultimate factor in tension");
            AddParameter("AlfaUc", 1, "Ultimate factor in compression");
            AddParameter("AlfaRt", 0, "Residual factor in tension");
            AddParameter("AlfaRc", 0, "Residual factor in compression");
            // The initial choice is the enum's default, its zero value. The box lists every value
            // of the enum.
            AddChoice("Hysteresis", default(Cyclic_AnyLoad.IstresiType));
        }
        public double K() { return Parameter("K"); }
        public double K1() { return Parameter("K1"); }
        public double K2() { return Parameter("K2"); }
        public double Fyt() { return Parameter("Fyt"); }
        public double Fyc() { return Parameter("Fyc"); }
        public double Urt() { return Parameter("Urt"); }
        public double Urc() { return Parameter("Urc"); }
        public double Beta() { return Parameter("Beta"); }
        public double AlfaUt() { return Parameter("AlfaUt"); }
        public double AlfaUc() { return Parameter("AlfaUc"); }
        public double AlfaRt() { return Parameter("AlfaRt"); }
        public double AlfaRc() { return Parameter("AlfaRc"); }
        /// <summary>
        /// Must use the same enum type as the row was added with, since Choice casts the selected
        /// item to T.
        /// </summary>
        public Cyclic_AnyLoad.IstresiType HystereticType() { return Choice<Cyclic_AnyLoad.IstresiType>("Hysteresis"); }
    }

    /// <summary>Coulomb friction spring: stiffness, cohesion, friction, ultimate slip.</summary>
    public class CoulombControl : LawParametersControl
    {
        public CoulombControl()
        {
            AddParameter("K", 1000, "Elastic stiffness");
            AddParameter("C", 0, "Cohesion");
            AddParameter("TanPhi", 0.6, "Friction coefficient");
            AddParameter("Ur", 10, "Ultimate slip");
        }
        public double K() { return Parameter("K"); }
        public double C() { return Parameter("C"); }
        public double TanPhi() { return Parameter("TanPhi"); }
        public double Ur() { return Parameter("Ur"); }
    }

    /// <summary>Coulomb friction spring with post-slip stiffness, updated parameter and hysteresis rule.</summary>
    public class CoulombControl02 : CoulombControl
    {
        /// <summary>
        /// The base constructor runs first, so K, C, TanPhi and Ur come before Ktan and the two
        /// choices.
        /// </summary>
        public CoulombControl02()
        {
            AddParameter("Ktan", 0, "Stiffness after slip");
            AddChoice("Parameter to update", default(Coulumb_AnyLoad.ParameterToUpdate));
            // The key "Hysteresis" is also used by EPlinearControl. Each control keeps its own
            // dictionaries, so the two do not clash, but this row holds
            // Coulumb_AnyLoad.IstresiType values.
            AddChoice("Hysteresis", default(Coulumb_AnyLoad.IstresiType));
        }
        public double Ktan() { return Parameter("Ktan"); }
        public Coulumb_AnyLoad.ParameterToUpdate StatusParameterTypeLaw() { return Choice<Coulumb_AnyLoad.ParameterToUpdate>("Parameter to update"); }
        public Coulumb_AnyLoad.IstresiType HystereticType() { return Choice<Coulumb_AnyLoad.IstresiType>("Hysteresis"); }
    }

    /// <summary>Spring of the Cacovic law (no parameters are read from it).</summary>
    public class CacovicControl : LawParametersControl
    {
    }

    /// <summary>
    /// Hysteretic spring: three backbone points (m, r) per side, pinching, damage and
    /// unloading-stiffness exponent per side, backbone curve type per side.
    /// </summary>
    public class HystereticControl : LawParametersControl
    {
        public HystereticControl()
        {
            // Adds all six "p" rows, then all six "n" rows. Keys are built as name + side, for
            // example "m1" + "p" gives "m1p", which the accessors below read.
            foreach (string side in new[] { "p", "n" })
            {
                // Negative-side defaults are the positive ones negated: m1n = -50, r1n = -0.5, m3n
                // = -90, r3n = -6.
                double sign = side == "p" ? 1 : -1;
                AddParameter("m1" + side, sign * 50, "Force at the first backbone point");
                AddParameter("r1" + side, sign * 0.5, "Displacement at the first backbone point");
                AddParameter("m2" + side, sign * 80, "Force at the second backbone point");
                AddParameter("r2" + side, sign * 2, "Displacement at the second backbone point");
                AddParameter("m3" + side, sign * 90, "Force at the third backbone point");
                AddParameter("r3" + side, sign * 6, "Displacement at the third backbone point");
            }
            AddParameter("pinchXp", 1, "Pinching of displacement on reloading, positive side");
            AddParameter("pinchYp", 1, "Pinching of force on reloading, positive side");
            AddParameter("pinchXn", 1, "Pinching of displacement on reloading, negative side");
            AddParameter("pinchYn", 1, "Pinching of force on reloading, negative side");
            AddParameter("d1p", 0, "Damage from ductility, positive side");
            AddParameter("d2p", 0, "Damage from energy, positive side");
            AddParameter("d1n", 0, "Damage from ductility, negative side");
            AddParameter("d2n", 0, "Damage from energy, negative side");
            AddParameter("bp", 0, "Unloading stiffness exponent, positive side");
            AddParameter("bn", 0, "Unloading stiffness exponent, negative side");
            // The curve type is typed as a number and read as an index.
            AddParameter("tensileCurveType", 0, "Backbone curve type in tension (index)");
            AddParameter("compressiveCurveType", 0, "Backbone curve type in compression (index)");
        }
        public double m1p() { return Parameter("m1p"); }
        public double r1p() { return Parameter("r1p"); }
        public double m2p() { return Parameter("m2p"); }
        public double r2p() { return Parameter("r2p"); }
        public double m3p() { return Parameter("m3p"); }
        public double r3p() { return Parameter("r3p"); }
        public double m1n() { return Parameter("m1n"); }
        public double r1n() { return Parameter("r1n"); }
        public double m2n() { return Parameter("m2n"); }
        public double r2n() { return Parameter("r2n"); }
        public double m3n() { return Parameter("m3n"); }
        public double r3n() { return Parameter("r3n"); }
        public double pinchXp() { return Parameter("pinchXp"); }
        public double pinchYp() { return Parameter("pinchYp"); }
        public double pinchXn() { return Parameter("pinchXn"); }
        public double pinchYn() { return Parameter("pinchYn"); }
        public double d1p() { return Parameter("d1p"); }
        public double d2p() { return Parameter("d2p"); }
        public double d1n() { return Parameter("d1n"); }
        public double d2n() { return Parameter("d2n"); }
        public double bp() { return Parameter("bp"); }
        public double bn() { return Parameter("bn"); }
        /// <summary>
        /// The cast truncates toward zero, so 1.9 gives 1, and text that is not a number gives 0.
        /// </summary>
        public int tensileCurveType() { return (int)Parameter("tensileCurveType"); }
        public int compressiveCurveType() { return (int)Parameter("compressiveCurveType"); }
    }
}
