/*
 * Solves one load step by Newton iterations with a line search. Each pass solves the linearized
 * system for a correction and applies it. It then hands the line search the projections of that
 * correction on the residual before and after, and the line search may rescale the step. The
 * convergence test decides whether to go on, and the loop runs only while the result code is -1.
 * The method also feeds an error graph and a progress estimate, reports the DOFs and elements with
 * NaN residuals, and logs failures by their negative code.
 */
using System;
using EventLoggerAndDebug;
using MatrixManager;
using ModelLibrary;
using Objects;
using Objects.Analyses;
using SolverRuntime.ConvergenceTest;
using SolverRuntime.Integrator;
using SolverRuntime.LineSearch;
using UtilityLibrary.Tipi;

namespace SolverRuntime.NumericalProcedure
{
    class NewtonLineSearch : EquiSolnAlgo
    {
      

        /// <summary>
        /// Residual at the start of the pass, captured before Update and formUnbalance change b.
        /// </summary>
        private Vector Resid0;
        /// <summary>
        /// Correction solved for in this pass.
        /// </summary>
        private Vector dx0;
        /// <summary>
        /// Residual after the full correction is applied.
        /// </summary>
        private Vector Resid;

        /// <summary>
        /// Returns the last result code: -3 for a singular stiffness, -4 for NaN residuals or a
        /// user stop, and other negative codes from the integrator, line search or test.
        /// </summary>
        internal override int solveCurrentStep(Program p, LinearSystem LS, ref ModelLibrary.Collections Collections,
            Analysis an, int Combination, int step, double alfa)
        {
            // The line search caches its vectors, the test is reset, and the initial residual is
            // formed before the first solve.
            this.theLineSearch.newStep(p);
            this.theTest.start();
            this.theIntegrator.formUnbalance(p, Collections, an);
            p.NewGraphError(an.GetName(Collections.LoadCombinations, Combination), 0, 1);
            int result = -1;
            double numIteration = 0.0;
            double oldError = 1.0;
            do
            {
                numIteration += 1.0;
                this.Resid0 = LS.GetB();
                // For the listed methods the stiffness is updated on each pass when alfa is
                // nonzero; for any other method it is left as it is.
                bool ramo = an.Method == AnalysisMethodEnum.LoadControlNewton || an.Method == AnalysisMethodEnum.LoadControlNewtonPushoverLarge
                                                                              || an.Method == AnalysisMethodEnum.LoadControlNewtonLarge ||
                                                                              an.Method == AnalysisMethodEnum.LoadControlNewtonArcLenLarge ||
                                                                              an.Method == AnalysisMethodEnum.Secant || an.Method == AnalysisMethodEnum.RegulaFalsi ||
                                                                              an.Method == AnalysisMethodEnum.Bisection || an.Method == AnalysisMethodEnum.InitialInterpolated ||
                                                                              an.Method == AnalysisMethodEnum.LinearElasticLoadControlNewtonRaphsonWithLineSearch ||
                                                                              an.Method == AnalysisMethodEnum.NonLinearElasticLoadControlNewtonRaphsonWithLineSearch;

                if (ramo)
                {
                   
                    if (alfa != 0.0)
                    {
                        this.theIntegrator.UpdateK(p, Collections, ref alfa, false);
                    }
                }

                // A nonzero IndexFactK returns -3 at once, before the failure logs that follow the
                // loop.
                if (p.IndexFactK != 0)
                {
                    result = -3;
                    p.LogAnalysisEvent_RaiseEvent("Stiffness Matrix is singular! Step = " + step.ToString() +
                                                  ", Iteration = " + this.theTest.CurrentIter.ToString());
                    return result;
                }

                LS.Solve();

                this.dx0 = LS.GetX();
                // s0 and s1 are the directional terms the line search compares; if their ratio is
                // small enough, the full step stands.
                double s0 = -(this.dx0 ^ this.Resid0);
                // A negative integrator result leaves the loop with that code.
                int retFlag = this.theIntegrator.Update(Collections, p, an);
                if (retFlag < 0)
                {
                    result = retFlag;
                    break;
                }

                this.theIntegrator.formUnbalance(p, Collections, an);
                this.Resid = LS.GetB();
                double s1 = -(this.dx0 ^ this.Resid);
                result = this.theLineSearch.search(Collections, p, this.theIntegrator, an, s0, s1);
                if (result < 0)
                {
                    break;
                }

                result = this.theTest.test(p, Collections, LS);
                double error = this.theTest.getError();
                double verticalWidth;
                double numerator;
                double totEstIteration;
                // For each DOF whose residual is NaN, the elements listed in
                // ModelManager.AffElements at that index are logged, with DOFs numbered from 1.
                if (double.IsNaN(error))
                {
                    p.LogAnalysisEvent_RaiseEvent("############################################");
                    p.LogAnalysisEvent_RaiseEvent("NaN values in residual force vector! At step = " + step.ToString() +
                                                  ", Iteration = " + this.theTest.CurrentIter.ToString());
                    p.LogAnalysisEvent_RaiseEvent("Please check the following elements:");
                    for (int i = 0; i < LS.N; i++)
                    { 
                        if (double.IsNaN(LS.b[i]))
                        {
                            foreach (ComputationalElement ce in ModelManager.AffElements[i])
                            {
                                p.LogAnalysisEvent_RaiseEvent(string.Format("NaN at DOF {0}: {1} ({2})", i + 1,
                                    ce.TypeElem, ce.Name));
                            }
                        }
                    }

                    p.LogAnalysisEvent_RaiseEvent("############################################");

                    return -4;
                }

                p.NewGraphError(an.GetName(Collections.LoadCombinations, Combination), numIteration, error);
                // Extrapolates linearly to the tolerance and caps the result at 90 percent.
                // Example: at iteration 2 with error 0.1 falling to 0.01 and tolerance 0.001,
                // about 0.1 iterations remain, giving 95 percent, shown as 90.
                verticalWidth = error - oldError;
                numerator = numIteration + Math.Abs((an.ConvergenceTolerance - error) / verticalWidth);
                totEstIteration = numIteration / numerator * 100.0;
                if (totEstIteration > 90.0)
                {
                    totEstIteration = 90.0;
                }

                p.ProgressAnalysisEvent_RaiseEvent(totEstIteration);
                oldError = error;
                // A stop request sets -4, which ends the loop after this pass.
                if (p.toStop)
                {
                    result = -4;
                }
            } while (result == -1);

            // A -2 is logged as the iteration limit being reached.
            if (result == -2)
            {
                p.LogAnalysisEvent_RaiseEvent(" ");
                p.LogAnalysisEvent_RaiseEvent("################ CONVERGENCE FAILED ################");
                p.LogAnalysisEvent_RaiseEvent("Convergence failed, max number of iterations reached!");
                p.LogAnalysisEvent_RaiseEvent(string.Format("Step={0}, Iterations={1}, Error={2}, Toll={3}", step,
                    this.theTest.CurrentIter,
                    this.theTest.getError(), this.theTest.getToll()));
                p.LogAnalysisEvent_RaiseEvent("################ CONVERGENCE FAILED ################");
                p.LogAnalysisEvent_RaiseEvent(" ");
            }
            else if (result == -3)
            {
                // A -3 that reaches this point reports the element at ElemMaxUKey; the singular
                // case has already returned.
                var elem = Collections.TryGetElement(p.ElemMaxUKey, p.ElemMaxUType);
                p.LogAnalysisEvent_RaiseEvent(" ");
                p.LogAnalysisEvent_RaiseEvent("############# Max displacement reached #################");
                p.LogAnalysisEvent_RaiseEvent(string.Format("Max displacement reached in {0}, Name={1}",
                    elem.TypeElem, elem.Name));
                p.LogAnalysisEvent_RaiseEvent(string.Format("Step={0}, Iterations={1}, Error={2}, Toll={3}", step,
                    this.theTest.CurrentIter, this.theTest.getError(), this.theTest.getToll()));
                p.LogAnalysisEvent_RaiseEvent("############# Max displacement reached #################");
                p.LogAnalysisEvent_RaiseEvent(" ");
            }
            else if (result <= -10)
            {
                // Codes of -10 and below also list the integrator's Error messages.
                p.LogAnalysisEvent_RaiseEvent(" ");
                p.LogAnalysisEvent_RaiseEvent("############# CONVERGENCE FAILED #############");
                foreach (string ss in this.theIntegrator.Error)
                {
                    p.LogAnalysisEvent_RaiseEvent(ss);
                }
                 
                p.LogAnalysisEvent_RaiseEvent(string.Format("Step={0}, Iterations={1}, Error={2}, Toll={3}", step,
                    this.theTest.CurrentIter,
                    this.theTest.getError(), this.theTest.getToll()));
                p.LogAnalysisEvent_RaiseEvent("############# CONVERGENCE FAILED #############");
                p.LogAnalysisEvent_RaiseEvent(" ");
            }

            
            return result;
        }


        
    }
}
