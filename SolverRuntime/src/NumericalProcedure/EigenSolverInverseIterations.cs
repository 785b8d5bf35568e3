/*
 * Computes the lowest nev modes of a linear system one at a time by inverse iteration with
 * mass-orthogonal deflation. Solve allocates flat buffers. EigProb factorizes the stiffness once
 * and calls InverseIteration for each mode until one fails. Each success stores its vector in the
 * next block of N entries and its eigenvalue estimate, then increments the shared count
 * nModiCalcolati. InitialVect removes the parts of the modes already found from the iterate before
 * and after every solve, and Solve finally rescales each stored vector to unit mass norm and packs
 * values and vectors into matrices.
 */
using System;
using System.Threading.Tasks;
using EventLoggerAndDebug;
using MatrixManager;
using ModelLibrary;
using ModelLibrary.MacroKernel.MacroMath;
using Objects.Analyses;
using UtilityLibrary.Tipi;

namespace SolverRuntime.NumericalProcedure
{
    public class EigenSolverInverseIterations
    {
      

        /// <summary>
        /// Returns an EigenResult whose matrices are set only when at least one mode was found; the
        /// exit state of the mode search goes to an.States[1].
        /// </summary>
        public EigenResult Solve(Program p, Collections _collections, LinearSystem LS,  Analysis an, int nev)
        {
            EigenResult res = new EigenResult();

            // Mode i occupies entries i·N to i·N + N − 1.
            double[] vects = new double[LS.N * nev];
            double[] eigr = new double[nev];

            AnalysisStateExitEnum state;
            int nev_ = this.EigProb(p, _collections, LS, an, nev,  ref vects, ref eigr,out state);

            p.LogAnalysisEvent_RaiseEvent("Compute modal parameters..");

            an.States[1].Exit = state;
            if (nev_ > 0)
            { //OK excluded cases with max number of iterations reached
                // Eigenvalues sit on the diagonal of an nev_ × nev_ matrix, and vectors in the
                // columns of an N × nev_ matrix.
                res.EigenValues = new Matrix(nev_, nev_);
                res.EigenVectors = new Matrix(LS.N, nev_);

                for (int i = 0; i < nev_; i++)
                {

                    CommonOperations.SetInitial(_collections, LS, p.U, p.V);

                    //Compute m-norm for norm=1
                    for (int j = 0; j < p.LS.N; j++)
                        p.LS.x[j] = vects[j + i * p.LS.N];

                    // Mass norm sqrt(xᵀMx), formed with a full N × N double loop over M; after the
                    // division xᵀMx = 1. Example: xᵀMx = 4 divides x by 2.
                    double norm = 0;
                    for (int j=0; j<LS.N; j++)
                    {
                        for (int k=0;k<LS.N; k++)
                        {
                            norm = norm + LS.GetX(j) * p.LS.M.Read(j,k) * LS.GetX(k);
                        }
                    }
                    
                    norm = Math.Sqrt(norm);
                    p.LS.x.Multiply(1 / norm);

                    res.EigenValues[i, i] = eigr[i];

                    for (int j = 0; j < p.LS.N; j++)
                        res.EigenVectors[j, i] = p.LS.GetX(j);
                }
            }

            return res;
        }

        /// <summary>
        /// Returns the number of modes found. The loop stops at the first mode that does not
        /// succeed, so i counts the successes before it, or equals nev when all succeed. A failed
        /// factorization returns 0 and leaves state at its default.
        /// </summary>
        private int EigProb(Program prog, Collections Collections, LinearSystem LS,  Analysis an, int nev, ref double[] EigVect, ref double[] EigValR,out AnalysisStateExitEnum state)
        {
            int i;
            int nModiCalcolati = 0;

            state = new AnalysisStateExitEnum();
            // Factorized once; every LS.Solve for every mode reuses it.
            int res = LS.numericFactorization();
            if (res != 0)
            {               
                Logger.Log("Error unable to solve modal analysis because factorization of stiffness matrix fails.", DebugLevel.Errore);
                return 0;
            }
            
            for (i = 0; i < nev; i++)
            {
                state=InverseIteration(prog,Collections, LS, an, ref EigVect, ref EigValR, ref nModiCalcolati);
                if (state != AnalysisStateExitEnum.Success)
                    break;
                
            }

            return i;
        }

        /// <summary>
        /// Iterates one mode until the chosen criterion is met, the user stops, or MaxIterations is
        /// reached; a success stores the mode and increments nModiCalcolati.
        /// </summary>
        private AnalysisStateExitEnum InverseIteration(Program prog, Collections Collections, LinearSystem LS, Analysis an, ref double[] EigVect, ref double[] EigValR, ref int nModiCalcolati)
        {
            int nMode;
            double ro_1;
            double norma1;
            LinearSystem umf = LS;
            double epsilon = an.ConvergenceTolerance;
            double err, errOld;
            // err starts above epsilon so no test can pass before an iteration.
            err = epsilon + 1;
            double err1old = err;
            double err1 = err1old;
            double eigII = 1.0E8;
            double erpC = 0;
            double rq, rq0 = 0;
            int konta = 0;
            // Projection coefficients, one per mode already found, reused by every InitialVect
            // call.
            double[] alfa = new double[nModiCalcolati];
            double rq1 = 0;
            double cES = 100;
            double norma2 = 1.000001;//condizione su energia
            double initNorm2 = 0;
            
            string st;

            nMode = nModiCalcolati + 1;
            st = "======================================================";
            prog.LogAnalysisEvent_RaiseEvent(st);
            st = "Compute mode " + nMode.ToString();
            prog.LogAnalysisEvent_RaiseEvent(st);

            prog.ProgressAnalysisEvent_RaiseEvent(0);
            CommonOperations.SetInitial(Collections, prog.LS, prog.U, prog.V);
            prog.NewGraphError(an.Name, 0, 1);


            bool cc1 = true;
            bool cc2 = false;

            // PreviousMode checks the change of the eigenvalue estimate, and
            // PreviousModeAndModalEquations checks the residual of the modal equation instead; any
            // other value keeps the first.
            switch (an.ModalConvergenceCriteria)
            {

                case ModalConvergenceCriteriaEnum.PreviousMode:
                    cc1 = true;
                    cc2 = false;
                    break;

                case ModalConvergenceCriteriaEnum.PreviousModeAndModalEquations:
                    cc1 = false;
                    cc2 = true;
                    break;

            }

            // Starts from a vector of ones, then deflates it against the modes found.
            Parallel.For(0, LS.N, iii => { LS.SetX(iii, 1); });




            InitialVect(LS, EigVect, ref nModiCalcolati, alfa);

            Parallel.For(0, LS.N, i => { LS.SetB(i, 0); });
            // b is cleared and rebuilt by SumbModal from the mass matrix and x, one index per
            // parallel call.
            Parallel.For(0, LS.N, i => { umf.SumbModal(i, prog.LS.M); });

            bool trovato;
            do
            {
                // Uses the stored factorization to produce the next iterate in x.
                LS.Solve();

                // Deflating again stops rounding from bringing back modes already found.
                InitialVect(LS, EigVect, ref nModiCalcolati, alfa);

                // b·x is taken with b from before and after the rebuild; their ratio rq is the
                // eigenvalue estimate stored for this mode.
                rq0 = umf.b ^ umf.x;

                Parallel.For(0, LS.N, i => { LS.SetB(i, 0); });
                Parallel.For(0, LS.N, i => { LS.SumbModal(i, prog.LS.M); });

                ro_1 = umf.b ^ umf.x;
                rq = rq0 / ro_1;

                ro_1 = Math.Pow(ro_1, 0.5);

                // Dividing both b and x by sqrt(ro_1) makes the rebuilt b·x equal 1.
                Parallel.For(0, LS.N, i => { LS.SetB(i, LS.GetB(i) / ro_1); });

                konta = konta + 1;

                Parallel.For(0, LS.N, i => { LS.SetX(i, LS.GetX(i) / ro_1); });



                //TEST ERRORE SU FREQUENZA===============
                if (cc1)
                {
                    // Relative change of the estimate scaled by 10000. On the first pass rq1 is 0,
                    // so err1 is 10000. Example: rq1 = 100 and rq = 100.5 give about 49.75.
                    err1 = 10000 * Math.Abs(rq - rq1) / rq;
                    rq1 = rq;
                    prog.ValueGraphErrorEvent_RaiseEvent(konta, err1, prog.DOF, prog.ErrorDOF);
                }

                //TEST ERRORE SU EQUAZIONE MODALE===========
                if (cc2)
                {
                    // Euclidean norm of K x − rq M x over full N × N loops, compared with its
                    // value from the previous pass.
                    norma2 = 0;
                    for (int i = 0; i < LS.N; i++)
                    {
                        double app = 0;

                        for (int j = 0; j < LS.N; j++)
                        {
                            app = app + LS.ReadK(i, j) * LS.GetX(j) - rq * prog.LS.M.Read(i, j) * LS.GetX(j);

                        }
                        norma2 += app * app;
                    }
                    norma2 = Math.Pow(norma2, 0.5);



                    err = Math.Abs(norma2 - initNorm2) / norma2;
                    initNorm2 = norma2;

                    prog.ValueGraphErrorEvent_RaiseEvent(konta, err, prog.DOF, prog.ErrorDOF);
                }


                // The iterate is rescaled to unit GetxNorm(2) before it is stored; Solve later
                // rescales it to unit mass norm.
                norma1 = LS.GetxNorm(2);

                for (int i = 0; i < LS.N; i++)
                {
                    var t = LS.GetX(i) / norma1; LS.SetX(i, t); EigVect[nModiCalcolati * LS.N + i] = t;
                }

                EigValR[nModiCalcolati] = rq;

                // trovato true means keep iterating.
                trovato = true;

                //CONDIZIONI DI USCITA E AGGIORNAMENTO AVANZAMENTO
                if (cc1)
                {
                    trovato &= err1 > an.ConvergenceTolerance;

                    // When the estimate converges for a later mode but lies within 0.5% of the
                    // previous mode's value, iteration continues. Otherwise it continues only
                    // while the estimate stays below the first mode's value times (1 − tolerance).
                    if (nModiCalcolati > 0 && !trovato)
                    {
                        {
                            //condizione su frequenza precedente
                            double freqOld = EigValR[nModiCalcolati-1];

                            if (Math.Abs(freqOld - EigValR[nModiCalcolati])/ freqOld < 0.005)
                            {
                                trovato = true;
                            }
                            else
                            {
                                //condizione sul ciclo intero
                                double freq0 = EigValR[0];

                                trovato=EigValR[nModiCalcolati] < freq0 * (1 - an.ConvergenceTolerance);

                                
                            }
                           
                        }

                    }

                    // Progress extrapolates the last change of the error linearly to the
                    // tolerance. Example: err1 falling from 60 to 40 at konta 2 with tolerance 1
                    // gives eigII ≈ 3.95, about 51 percent.
                    errOld = err1 - err1old;
                    // and the total number of iterations
                    eigII = Math.Max(konta, konta + (an.ConvergenceTolerance - err1) / errOld);
                    // finally compute the last percentage 

                    erpC = (konta / eigII) * 100;
                    prog.ProgressAnalysisEvent_RaiseEvent(erpC);



                    err1old = err1;

                }

                if (cc2)
                {
                    // The first residual norm sets cES to half of itself; iteration continues
                    // while the norm stays above that or its relative change exceeds the
                    // tolerance.
                    if (konta == 1)
                        cES = norma2 / 2;
                    

                    trovato &= err > an.ConvergenceTolerance || norma2 > cES;

                    errOld = err - err1old;
                    // and the total number of iterations
                    eigII = Math.Max(konta, konta + (an.ConvergenceTolerance - err) / errOld);
                    // finally compute the last percentage 

                    erpC = (konta / eigII) * 100;

                    // Progress is capped at 90 percent.
                    if (erpC > 90)
                        erpC = 90;


                    prog.ProgressAnalysisEvent_RaiseEvent(erpC);



                    err1old = err;

                }






                // The MaxIterations bound applies whatever criterion is chosen.
                trovato &= konta < an.MaxIterations;


            } while (trovato && prog.toStop == false);


            // Success needs the loop to end by convergence rather than by a stop or the iteration
            // limit, and a nonzero iterate.
            if (prog.toStop == false && konta < an.MaxIterations && norma1 != 0)
            {
                prog.NewModeAnalysisEvent_RaiseEvent(an.Key, 1, nModiCalcolati);

                st = "======================================================";
                prog.LogAnalysisEvent_RaiseEvent(st);


                // With the eigenvalue criterion the logged error is err1.
                if (cc1) err = err1;

                // The increment points the next mode at the next block of EigVect.
                nModiCalcolati++;



                st = "Mode " + nModiCalcolati.ToString() + " is found: Error = " + err.ToString()
                     + " < Tolerance =" + an.ConvergenceTolerance.ToString() + " at iteration " + konta.ToString();

                prog.LogAnalysisEvent_RaiseEvent(st);
               
                
                Logger.Log("Analysis: " + an.Name + ", " + st, DebugLevel.Basso);
               
                return AnalysisStateExitEnum.Success;

            }

            st = "======================================================";
            prog.LogAnalysisEvent_RaiseEvent(st);



            st = $"Mode {nMode} is not found: max number of iterations reached. Error = {norma2} > Tolerance ={an.ConvergenceTolerance} at the {konta} iteration.";
            
           
            prog.LogAnalysisEvent_RaiseEvent(st);

            Logger.Log("Analysis: " + an.Name + ", " + st, DebugLevel.Basso);

            // Failure codes are chosen in order: user stop, iteration limit, zero iterate, then
            // convergence failure.
            if (prog.toStop)
            {
                return AnalysisStateExitEnum.UserBreak;
            }
            else if (konta == an.MaxIterations)
            {
                return AnalysisStateExitEnum.Divergence;

            }
            else if (norma1 == 0)
            {
                return AnalysisStateExitEnum.Singular;
            }

            return AnalysisStateExitEnum.ConvergenceFail;

        }

       

       

        /// <summary>
        /// Gram-Schmidt step: subtracts from x its projection on each stored mode. All coefficients
        /// are computed before any subtraction. The modes are mass-orthogonal, so the projection
        /// uses the mass inner product.
        /// </summary>
        internal void InitialVect(LinearSystem LS, double[] EigVect, ref int nVect, double[] alfa)
        {
          
            // den is the squared mass norm of stored mode k, so the projection does not depend on
            // how that mode is scaled; with nVect 0 both loops are skipped and x is unchanged.
            for (int k = 0; k < nVect; k++)
            {
                alfa[k] = 0;
                double den = 0;
                for (int grd = 0; grd < LS.N; grd++)
                {
                    for (int j = 0; j < LS.N; j++)
                    {
                        double m = LS.M.Read(grd, j);
                        alfa[k] += EigVect[k * LS.N + grd] * m * LS.GetX(j);
                        den += EigVect[k * LS.N + grd] * m * EigVect[k * LS.N + j];
                    }
                }
                alfa[k] = alfa[k] / den;
            }

            for (int k = 0; k < nVect; k++)
            {
                for (int grd = 0; grd < LS.N; grd++)
                {
                    var t = LS.GetX(grd) - alfa[k] * EigVect[k * LS.N + grd];
                    LS.SetX(grd, t);
                }
            }

            
        }


    }
}
