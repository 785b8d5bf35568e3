/*
 * Solves one load step by plain Newton iteration. Each pass may rebuild stiffness, then solves,
 * applies the full correction through the integrator, re-forms the unbalance and asks the
 * convergence test whether to continue. The integrator, the test and the linear system share the
 * residual and correction vectors, so the order formUnbalance, Solve, Update, formUnbalance, test
 * is what each step relies on. Progress and the error graph are updated every pass. Codes -2, -3
 * and -10 or below that reach the end get a logged summary.
 */
using EventLoggerAndDebug;
using MatrixManager;
using ModelLibrary;
using Objects;
using Objects.Analyses;
using SolverRuntime.Integrator;

using System;

using UtilityLibrary.Tipi;

namespace SolverRuntime.NumericalProcedure
{
    /// <summary>
    /// Plain Newton iterations that apply the full solved correction each time.
    /// </summary>
    class NewtonRaphson : EquiSolnAlgo
    {
        /// <summary>
        /// Uses the same return codes as NewtonLineSearch: -1 while iterating, -2 at the iteration
        /// limit, -3 when singular, -4 for NaN or stop, -10 and below for integrator failure.
        /// </summary>
        internal override int solveCurrentStep(Program p, LinearSystem LS, ref ModelLibrary.Collections Collections,
            Analysis an, int Combination, int step, double alfa)
        {
            // The first Solve works on the residual that this call leaves in the system's
            // right-hand side.
            theIntegrator.formUnbalance(p, Collections, an);

            
            // Starts this combination's error graph at (0, 1), the same starting value as
            // old_error.
            p.NewGraphError(an.GetName(Collections.LoadCombinations, Combination), 0, 1);
            // Started once per step, before any iteration.
            theTest.start();
            double old_error = 1.0;
            double numIteration = 0.0;
            // -1 means keep iterating. Any other value ends the loop.
            int flag = -1;

            do
            {
                numIteration += 1;
                // Only these methods may rebuild the stiffness during the step. For every other
                // method the current matrix is kept for the whole step.
                bool ramo = an.Method == AnalysisMethodEnum.LoadControlNewton || an.Method == AnalysisMethodEnum.LoadControlNewtonPushoverLarge
                    || an.Method == AnalysisMethodEnum.LoadControlNewtonLarge  ||
                    an.Method == AnalysisMethodEnum.LoadControlNewtonArcLenLarge || an.Method == AnalysisMethodEnum.LinearElasticLoadControlNewtonRaphson ||
                    an.Method == AnalysisMethodEnum.NonLinearElasticLoadControlNewtonRaphson;


                if (ramo )
                {

                    if (alfa != 0.0)
                    {
                        // alfa is passed by ref, so UpdateK can change the value that later
                        // iterations of this step see.
                        theIntegrator.UpdateK(p, Collections, ref alfa, false);
                    }
                }

                // Checked after any stiffness update, so a failed refactorisation ends the step
                // before Solve is called.
                if (p.IndexFactK != 0)
                { 
                    flag = -3;
                    p.LogAnalysisEvent_RaiseEvent("Stiffness Matrix is singular! Step = " + step.ToString() +
                                                  ", Iteration = " + theTest.CurrentIter.ToString());
                    return flag;
                }

                // Solve leaves the correction in the system's x vector, and Update then applies it
                // in full.
                LS.Solve();
                
                // A negative code from the integrator ends the loop without testing. Codes of -10
                // and below print the integrator's own messages below.
                int checkFlag = theIntegrator.Update(Collections, p, an);
                if (checkFlag < 0)
                {
                    flag = checkFlag;
                    break;
                }

                theIntegrator.formUnbalance(p, Collections, an);
                // The test returns -1 to continue, -2 at its iteration limit, or a convergence
                // code that passes through to the caller.
                flag = theTest.test(p, Collections, LS);
                double error = theTest.getError();
                
                if (double.IsNaN(error))
                {
                    p.LogAnalysisEvent_RaiseEvent("############################################");
                    p.LogAnalysisEvent_RaiseEvent("NaN values in residual force vector! At step = " + step.ToString() +
                                                  ", Iteration = " + theTest.CurrentIter.ToString());
                    p.LogAnalysisEvent_RaiseEvent("Please check the following elements:");

                    for (int i = 0; i < LS.N; i++)
                    {
                        if (double.IsNaN(LS.b[i]))
                        {
                            // AffElements is indexed by DOF and lists the elements attached to it.
                            // The DOF is printed 1-based.
                            foreach (ComputationalElement ce in ModelManager.AffElements[i])
                            {
                                p.LogAnalysisEvent_RaiseEvent(string.Format("NaN at DOF {0}: {1} ({2})", i + 1,
                                    ce.TypeElem, ce.Name));
                            }
                        }
                    }

                    p.LogAnalysisEvent_RaiseEvent("############################################");

                    // Returns at once, so the failure summary below is never logged for NaN.
                    return flag = -4;
                }

              

                p.NewGraphError(an.GetName(Collections.LoadCombinations, Combination), numIteration, error);
                // Example: error 0.5 after old_error 1.0 with tolerance 0.0001 gives a width of
                // -0.5 and an extra 0.9998 iterations. That makes numerator 1.9998 at iteration 1
                // and progress about 50%.
                double verticalWidth = error - old_error;
                // Max keeps the estimate at numIteration or more, so progress never exceeds 100%
                // before the 90% cap.
                double numerator = Math.Max(numIteration,
                    numIteration + (an.ConvergenceTolerance - error) / verticalWidth);
                double totEstIteration = numIteration / numerator * 100.0;
                if (totEstIteration > 90.0)
                {
                    totEstIteration = 90.0;
                }

                p.ProgressAnalysisEvent_RaiseEvent(totEstIteration);
                old_error = error;
                // A stop request replaces whatever the test returned, even a converged code, with
                // -4 after the current iteration has finished.
                if (p.toStop)
                {
                    flag = -4;
                }
            } while (flag == -1);

            // -2 comes only from the convergence test reaching its iteration limit.
            if (flag == -2)
            {
                p.LogAnalysisEvent_RaiseEvent(" ");
                p.LogAnalysisEvent_RaiseEvent("################ CONVERGENCE FAILED ################");
                p.LogAnalysisEvent_RaiseEvent("Convergence failed, max number of iterations reached!");
                p.LogAnalysisEvent_RaiseEvent(string.Format("Step={0}, Iterations={1}, Error={2}, Toll={3}", step,
                    theTest.CurrentIter,
                    theTest.getError(), theTest.getToll()));
                p.LogAnalysisEvent_RaiseEvent("################ CONVERGENCE FAILED ################");
                p.LogAnalysisEvent_RaiseEvent(" ");
            }
            else if (flag == -3)
            {
                // The element whose displacement hit the limit is looked up by the key and type
                // stored on the program.
                var elem = Collections.TryGetElement(p.ElemMaxUKey, p.ElemMaxUType);
                p.LogAnalysisEvent_RaiseEvent(" ");
                p.LogAnalysisEvent_RaiseEvent("############# Max displacement reached #################");
                p.LogAnalysisEvent_RaiseEvent(string.Format("Max displacement reached in {0}, Name={1}",
                    elem.TypeElem, elem.Name));
                p.LogAnalysisEvent_RaiseEvent(string.Format("Step={0}, Iterations={1}, Error={2}, Toll={3}", step,
                    theTest.CurrentIter, theTest.getError(), theTest.getToll()));
                p.LogAnalysisEvent_RaiseEvent("############# Max displacement reached #################");
                p.LogAnalysisEvent_RaiseEvent(" ");
            }
            else if (flag <= -10)
            {
                p.LogAnalysisEvent_RaiseEvent(" ");
                p.LogAnalysisEvent_RaiseEvent("############# CONVERGENCE FAILED #############");

                // Error holds the integrator's messages for the failed update.
                foreach (string ss in theIntegrator.Error)
                {
                    p.LogAnalysisEvent_RaiseEvent(ss);
                }
                
                p.LogAnalysisEvent_RaiseEvent(string.Format("Step={0}, Iterations={1}, Error={2}, Toll={3}", step,
                    theTest.CurrentIter,
                    theTest.getError(), theTest.getToll()));
                p.LogAnalysisEvent_RaiseEvent("############# CONVERGENCE FAILED #############");


                p.LogAnalysisEvent_RaiseEvent(" ");
            }

            // Returns -2, -4, a negative integrator code, or whatever the test returned to end the
            // loop.
            return flag;
        }
     
    }
}
