using System.Collections.Generic;

namespace MatrixManager
{
    /// <summary>
    /// One row of an element's local-to-global map: the global degrees of freedom (one-based) a
    /// local component spreads onto, each with its coefficient.
    /// </summary>
    public class AfferenceMatrix
    {
        private readonly List<int> _gdl = new List<int>();
        private readonly List<double> _alfa = new List<double>();

        public int N
        {
            get { return _gdl.Count; }
        }

        /// <summary>Adds global DOF gdl (one-based) with coefficient alfa.</summary>
        public void Add(int gdl, double alfa)
        {
            _gdl.Add(gdl);
            _alfa.Add(alfa);
        }

        public int Read_Gdl(int i)
        {
            return _gdl[i];
        }

        public double Read_Alfa(int i)
        {
            return _alfa[i];
        }
    }
}
