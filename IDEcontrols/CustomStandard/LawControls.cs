namespace IDEcontrols.CustomStandard
{
    /// <summary>Collapsible spring (elastic, hardening, non-linear hardening, yield, ultimate displacements).</summary>
    public class ArmFriedControl : LawParametersControl
    {
        public ArmFriedControl()
        {
            // Each name is both the row label and the key the accessors read back, so a name
            // changed here and not in its accessor makes Parameter throw KeyNotFoundException.
            AddParameter("K", 1000, "Elastic stiffness");
            AddParameter("K1", 100, "Hardening stiffness");
            AddParameter("Hnl", 10, "Non-linear hardening");
            AddParameter("Fy", 100, "Yield force");
            AddParameter("Urt", 10, "Ultimate displacement in tension");
            AddParameter("Urc", 10, "Ultimate displacement in compression");
        }
        /// <summary>
        /// Reads the box's text at the time of the call, so it returns what is typed now, or 0 when
        /// that is not a number.
        /// </summary>
        public double K() { return Parameter("K"); }
        public double K1() { return Parameter("K1"); }
        public double Hnl() { return Parameter("Hnl"); }
        public double Fy() { return Parameter("Fy"); }
        public double Urt() { return Parameter("Urt"); }
        public double Urc() { return Parameter("Urc"); }
    }

    /// <summary>Spring with yield and ultimate force and softening to the ultimate displacement.</summary>
    public class StokControl : LawParametersControl
    {
        public StokControl()
        {
            AddParameter("K", 1000, "Elastic stiffness");
            AddParameter("Fy", 100, "Yield force");
            AddParameter("Fu", 150, "Ultimate force");
            AddParameter("Ur", 10, "Ultimate displacement");
            AddParameter("AlfaU", 1, "Ultimate displacement factor");
            AddParameter("AlfaR", 0.5, "Residual force factor");
        }
        public double K() { return Parameter("K"); }
        public double Fy() { return Parameter("Fy"); }
        public double Fu() { return Parameter("Fu"); }
        public double Ur() { return Parameter("Ur"); }
        public double AlfaU() { return Parameter("AlfaU"); }
        public double AlfaR() { return Parameter("AlfaR"); }
    }

    /// <summary>Concrete without tensile strength (peak and crushing stress and strain).</summary>
    public class Concrete01Control : LawParametersControl
    {
        public Concrete01Control()
        {
            // Compressive values are entered as negative numbers, as the defaults show.
            AddParameter("fpc", -30, "Compressive strength");
            AddParameter("epsc0", -0.002, "Strain at compressive strength");
            AddParameter("fpcU", -6, "Crushing strength");
            AddParameter("epscU", -0.0035, "Strain at crushing strength");
        }
        public double Fpc() { return Parameter("fpc"); }
        public double Epsc0() { return Parameter("epsc0"); }
        public double FpcU() { return Parameter("fpcU"); }
        public double EpscU() { return Parameter("epscU"); }
    }

    /// <summary>Concrete with linear tension softening.</summary>
    public class Concrete02Control : Concrete01Control
    {
        public Concrete02Control()
        {
            // The base constructor runs first, so these three rows come after fpc, epsc0, fpcU and
            // epscU.
            AddParameter("lambda", 0.1, "Ratio between unloading slope at epscU and initial slope");
            AddParameter("ft", 3, "Tensile strength");
            AddParameter("Ets", 1500, "Tension softening stiffness");
        }
        public double Lambda() { return Parameter("lambda"); }
        public double Ft() { return Parameter("ft"); }
        public double Ets() { return Parameter("Ets"); }
    }
}
