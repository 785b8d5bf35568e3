/*
 * Runs a bisection line search along a Newton correction dU. It is given s0 and s1, the
 * projections of dU on the residual before and after the full step. It first doubles the step
 * multiple eta until the projection changes sign, then halves that bracket until |sj/s0| falls
 * below tolerance. Each trial moves the integrator only by the difference between the new multiple
 * and the one already applied, so Update and formUnbalance always run in pairs and eta_0s records
 * what has been applied. newStep runs before search in each step so that dU and x are allocated.
 */
using MatrixManager;
using ModelLibrary;

using Objects.Analyses;
using SolverRuntime.Integrator;
using System;

namespace SolverRuntime.LineSearch
{
    class BisectionLineSearch : LineSearch
    {
       
        /// <summary>
        /// Correction from the linear solve; every trial step is a multiple of it.
        /// </summary>
        private Vector dU;
        /// <summary>
        /// Residual read back after each trial update.
        /// </summary>
        private Vector ResidJ;
        private Vector x;
        /// <summary>
        /// Caches the current solution vector as dU and keeps x allocated at dU's size,
        /// reallocating x when the system size changes; always returns 0.
        /// </summary>
        internal override int newStep(Program p)
        {
            if (dU == null)
            {
                dU = new Vector(p.LS.N);
            }

            dU = p.LS.GetX();
            if (x == null)
            {
                x = new Vector(p.LS.N);
                x.CopyFrom(dU);
            }

            if (x.sz != dU.sz)
            {
                x = new Vector(p.LS.N);
                x.CopyFrom(dU);
            }


            return 0;
        }

        internal override int search(ModelLibrary.Collections collections, Program p, IncrementalIntegrator theIntegrator, Analysis an, double s0, double s1)
        {
           
            // tol0 is the full-step ratio |s1/s0|. When s0 is zero it stays 0, so the full step is
            // accepted unless tolerance is negative.
            double tol0 = 0.0;
            if (s0 != 0.0)
            {
                tol0 = Math.Abs(s1 / s0);
            }
            if (tol0 <= tolerance)
            {
                return 0;
            }
            // Equal projections give no sign change to bracket or bisect on.
            if (s1 == s0)
            {
                return 0;
            }
            bool exitflag = false;
            double eta = 1.0;
            // eta_0 and eta_bar are the lower and upper step multiples; s_bar holds the projection
            // at eta_0 and s_0 the one at eta_bar, starting from s0 at 0 and s1 at 1.
            double Sj = s1;
            double eta_bar = 1.0;
            double eta_0 = 0.0;
            double s_0 = s1;
            double s_bar = s0;
            double Sj_1 = tol0;
            // Multiple of dU already applied by the integrator; the full step taken before this
            // call makes it 1.
            double eta_0s = 1.0;
            
            dU = p.LS.GetX();
            DateTime oldTime = DateTime.Now;
            int j = 0;
            // Bracketing doubles the upper multiple while both ends share a sign, bounded by
            // maxEta and maxIter. Example: s0 = -10 and s1 = -6 give tol0 = 0.6; eta_bar goes from
            // 1 to 2 and only dU·(2 − 1) is added.
            while (s_0 * s_bar > 0 && eta_bar < maxEta && j < maxIter)
            {
                j += 1;
                eta_bar *= 2;
                x = dU;
                x *= eta_bar - eta_0s;
                p.LS.SetX(x);
                int check = theIntegrator.Update(collections, p, an);
                if (check < 0)
                {
                    p.LogAnalysisEvent_RaiseEvent("WARNING BisectionLineSearch::search() - the Integrator failed in update()");
                    return check;
                }
                theIntegrator.formUnbalance(p, collections, an);
                if (ResidJ == null)
                {
                    ResidJ = new Vector(p.LS.N);
                }

                ResidJ = p.LS.GetB();
                s_0 = -(dU ^ ResidJ);
                // A trial that is already below tolerance ends the search with that step in place.
                Sj_1 = Math.Abs(s_0 / s0);
                if (Sj_1 < tolerance)
                {
                    return 0;
                }
                // With printFlag 0, progress is logged at most once every two seconds, and
                // exitflag asks for a closing log line.
                if (printFlag == 0)
                {
                    DateTime newTime = DateTime.Now;
                    if ((newTime - oldTime).TotalSeconds > 2.0)
                    {
                        oldTime = newTime;
                        p.LogAnalysisEvent_RaiseEvent("BisectionLineSearch (bracketing) iteration j=" + j.ToString() + ", eta(j)=" + eta.ToString() + ", Ratio |sj/s0|=" + Sj_1.ToString());
                        exitflag = true;
                    }
                }
                eta_0s = eta_bar;
            }
            // No sign change was found within maxEta or maxIter; dU is set on the system, the
            // state is updated and the residual is formed again before returning 0.
            if (s_0 * s_bar > 0.0)
            {
                x = dU;
                p.LS.SetX(x);
                theIntegrator.Update(collections, p, an);
                theIntegrator.formUnbalance(p, collections, an);
                return 0;
            }
            // A ratio already at tolerance skips bisection.
            bool exitflag2 = Sj_1 <= tolerance;
            j = 0;
            while (Sj_1 > tolerance && j < maxIter && !exitflag2)
            {
                j++;
                // Midpoint of the bracket; if the last ratio is worse than the full-step ratio
                // tol0, the trial falls back to eta = 1.
                eta = (eta_bar + eta_0) * 0.5;
                if (Sj_1 > tol0)
                {
                    eta = 1.0;
                }
                x = dU;
                x *= eta - eta_0s;
                p.LS.SetX(x);
                int check = theIntegrator.Update(collections, p, an);
                if (check < 0)
                {
                    p.LogAnalysisEvent_RaiseEvent("WARNING BisectionLineSearch::search() - the Integrator failed in update()");
                    return check;
                }
                theIntegrator.formUnbalance(p, collections, an);
                ResidJ = p.LS.GetB();
                Sj = -(dU ^ ResidJ);
                Sj_1 = Math.Abs(Sj / s0);
                eta_0s = eta;
                // Opposite signs make eta the new lower end, and equal signs make it the new upper
                // end. Example: bracket [0, 2] and eta = 1 with Sj of the same sign as s_0 gives
                // bracket [0, 1].
                if (Sj * s_0 < 0.0)
                {
                    eta_0 = eta;
                    s_bar = Sj;
                }
                else if (Sj * s_0 == 0.0)
                {
                    // A zero product means Sj is exactly zero.
                    exitflag2 = true;
                }
                else
                {
                    eta_bar = eta;
                    s_0 = Sj;
                }
                // Equal end projections leave nothing to bisect.
                if (s_bar == s_0)
                {
                    exitflag2 = true;
                }
                if (printFlag == 0)
                {
                    DateTime now = DateTime.Now;
                    if ((now - oldTime).TotalSeconds > 2.0)
                    {
                        oldTime = now;
                        p.LogAnalysisEvent_RaiseEvent("BisectionLineSearch, iteration j=" + j.ToString() + ", eta(j)=" + eta.ToString() + ", Ratio |sj/s0|=" + Sj_1.ToString());
                        exitflag = true;
                    }
                }
            }
            if (exitflag)
            {
                p.LogAnalysisEvent_RaiseEvent("BisectionLineSearch, iteration j=" + j.ToString() + ", eta(j)=" + eta.ToString() + ", Ratio |sj/s0|=" + Sj_1.ToString());   
            }

            // Warns only when the loop used up its iterations without an exact root or a collapsed
            // bracket.
            if (j == maxIter && !exitflag2)
            {
                p.LogAnalysisEvent_RaiseEvent(string.Format(("WARNING BisectionLineSearch::search() - too much iterations reached (Max iterations={0})"), maxIter));
            }
            // Leaves eta·dU in the system's solution vector; no further Update is made here.
            x = dU;
            x *= eta;
            p.LS.SetX(x);
            return 0;
        }
    }
}
