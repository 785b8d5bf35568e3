/*
 * Declares an empty internal class SolutionAlgorithm with no members.
 */
using Objects.Analyses;
using MatrixManager;
using ModelLibrary;

using UtilityLibrary.Tipi;

namespace SolverRuntime.NumericalProcedure
{
    class SolutionAlgorithm
    {
       
    }
}
