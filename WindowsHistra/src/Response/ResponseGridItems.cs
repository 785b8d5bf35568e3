/*
 * Defines two plain row types, one for frame section results and one for spring results. All of
 * their properties are strings, so each numeric value has to be formatted as text before it is
 * stored, and parsed again wherever it is needed as a number.
 */
namespace WindowsHistra.Response
{
    /// <summary>
    /// Each instance is one row: Step followed by fifteen string columns. No property checks or
    /// converts its value, so empty or null strings are stored unchanged.
    /// </summary>
    public class FrameSectionResponseGridItem
    {
        public string Step { get; set; }
        public string Ux { get; set; }
        public string Uy { get; set; }
        public string Uz { get; set; }
        public string BetaX { get; set; }
        public string BetaY { get; set; }
        public string BetaZ { get; set; }
        public string BetaT { get; set; }
        public string EpsX { get; set; }
        public string ChiY { get; set; }
        public string ChiZ { get; set; }
        public string ChiT { get; set; }
        public string N { get; set; }
        public string My { get; set; }
        public string Mz { get; set; }
        public string Mt { get; set; }
    }

    /// <summary>
    /// Each instance is one row: Step followed by sixteen string columns, with Phase held as text
    /// like the numeric ones.
    /// </summary>
    public class SpringResponseGridItem
    {
        public string Step { get; set; }
        public string U { get; set; }
        public string F { get; set; }
        public string N { get; set; }
        public string Ktang { get; set; }
        public string Phase { get; set; }
        public string Up0 { get; set; }
        public string Up1 { get; set; }
        public string Fy0 { get; set; }
        public string Fy1 { get; set; }
        public string E { get; set; }
        public string Ed { get; set; }
        public string Eel { get; set; }
        public string A { get; set; }
        public string Fo { get; set; }
        public string Fa { get; set; }
        public string Fp { get; set; }
    }
}
