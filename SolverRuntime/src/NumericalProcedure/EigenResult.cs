using MatrixManager;
using ModelLibrary.MacroKernel.MacroMath;
using Objects.ComputationalElements;
using Objects;
using Objects.Material;
using SolverRuntime.Solving;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using static UtilityLibrary.Matematics.Operations;

namespace SolverRuntime.NumericalProcedure
{
    /// <summary>
    /// Plain data holder for the outcome of an eigen solution. Nothing here fills it or checks that
    /// its fields agree with each other.
    /// </summary>
    public class EigenResult
    {
        /// <summary>
        /// Individual Eigen Value as a MacroMatrix
        /// </summary>
        public Matrix EigenValues;
        /// <summary>
        /// Individual Eigen Vector as a MacroMatrix
        /// </summary>
        public Matrix EigenVectors;
        /// <summary>
        /// Computation Iterations
        /// </summary>
        public int Iterations;
        /// <summary>
        /// The Computation Process Converged
        /// </summary>
        public bool Converged;
        /// <summary>
        /// Final Eigen Error
        /// </summary>
        public double FinalEigenError;
        /// <summary>
        /// Final Residual Error
        /// </summary>
        public double FinalResidualError;
    }
}
