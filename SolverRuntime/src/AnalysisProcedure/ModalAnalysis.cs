/*
 * Runs a modal analysis: it assembles the mass matrix, picks an eigen-solver method from the
 * analysis's modal procedure, solves for up to NEV modes, then loads each mode's eigenvector into
 * the linear system, computes and logs its modal values and stores one state per mode. The mass
 * pseudovectors M_ex, M_ey and M_ez, filled by reference while modes are processed or computed
 * afterwards if still null, then feed inverse-triangular participation values for each seismic
 * nonlinear static analysis, which are inserted into the database before the results are flushed.
 * EigProb, InverseIteration and InitialVect form a separate inverse-iteration path that finds
 * modes one at a time, removing earlier modes from each new vector; Execute does not call it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using MatrixManager;
using ModelLibrary;
using Objects.ElementStates;
using DBManagement;
using Objects.NodeStates;
using SolverRuntime.NumericalProcedure;
using EventLoggerAndDebug;

namespace SolverRuntime.AnalysisProcedure
{
    internal class ModalAnalysis
    {
        //delegate di varie funzioni
        public delegate void LogAnalysisEventHandler(string Val);
        /// <summary>
        /// Log lines for this analysis go to any subscriber; with no subscriber the raise helper
        /// does nothing.
        /// </summary>
        public event LogAnalysisEventHandler LogAnalysisEvent;
        internal void LogAnalysisEvent_RaiseEvent(string Val)
        {
            if (LogAnalysisEvent != null) { LogAnalysisEvent(Val); }
        }

        public delegate void ProgressAnalysisEventHandler(double Val);
        /// <summary>
        /// Progress is reported as a percentage; InverseIteration sends 0 at the start of each mode
        /// and a linear estimate while iterating.
        /// </summary>
        public event ProgressAnalysisEventHandler ProgressAnalysisEvent;
        internal void ProgressAnalysisEvent_RaiseEvent(double Val)
        {
            if (ProgressAnalysisEvent != null) { ProgressAnalysisEvent(Val); }
        }

        /// <summary>
        /// Kept so Matrix_ValueGraphErrorEvent can forward graph points; it is set only when
        /// Execute runs.
        /// </summary>
        Program p;
        /// <summary>
        /// These vectors are passed by ref to ComputeModalValues for every mode, so whatever that
        /// call stores in them carries over to later modes and to the inverse-triangular step after
        /// the mode loop.
        /// </summary>
        Vector M_ex;
        Vector M_ey;
        Vector M_ez;

        Vector ex;
        Vector ey;
        Vector ez;
        Vector MasseTot;

        public void Execute(Program program, LinearSystem LS, Collections _collections, Objects.Analyses.Analysis an, int Combination)
        {
            p = program;

            LogAnalysisEvent_RaiseEvent("Compute Mass Matrix");
            ModelManager.ComputeM(program, _collections, true);

            // The mode count is capped at two below the system size: asking for 12 modes with LS.N
            // = 10 gives NEV = 8. With LS.N below 3, NEV is zero or negative.
            int NEV = Math.Min(an.NumberOfEigenModes, LS.N - 2);
            program.NewModeAnalysisEvent_RaiseEvent(an.Key, 1, 0);
            LogAnalysisEvent_RaiseEvent($"Number of eigenvalues to evaluate = {NEV}");


            LogAnalysisEvent_RaiseEvent("Initialize");

            CommonOperations.SetInitial(_collections, program.LS, program.U, program.V);

            // Step 0 is the initial state with no modal values; computed modes are stored later at
            // steps 1 to nModiCalcolati.
            CommonOperations.AddStateModalAnalysis(LS, _collections, an.Key, 1, 0, null);

            AnalysisStateExitEnum Exit = AnalysisStateExitEnum.Unknown;
            //iterazioni sottospazio

            program.NewGraphError(an.Name, 0, 1);
            int nModiCalcolati = 0;
            EigenResult res = null;

            var eig = new EigenvalueSolver();
            var eigIn = new EigenvalueSolver.EigenSolverInput();

            // There is no default branch, so any other procedure leaves eigIn.Method at its
            // default value.
            switch (an.ModalProcedure)
            {
                case ModalProcedureEnum.SubspaceIteration:
                    eigIn.Method = EigenvalueSolver.EigenSolverMethod.SparseSubspaceIteration;
                    break;

                case ModalProcedureEnum.LancDampEigen:
                    eigIn.Method = EigenvalueSolver.EigenSolverMethod.InverseIterationLegacyLike;
                    break;

                case ModalProcedureEnum.ModalInverseIteration:
                    eigIn.Method = EigenvalueSolver.EigenSolverMethod.InverseIterationMassOrthogonal;
                    break;

                case ModalProcedureEnum.InverseTriangularBuckling:
                    eigIn.Method = EigenvalueSolver.EigenSolverMethod.SparseBlockInverseSubspace;
                    break;
            }

            eigIn.Prog = program;
            eigIn.Collections = _collections;
            eigIn.LS = LS;
            eigIn.Analysis = an;
            eigIn.K = program.LS.K;
            eigIn.M = program.LS.M;
            eigIn.NumberOfDofs = LS.N;
            eigIn.NumberOfModes = NEV;
            eigIn.MaxIterations = an.MaxIterations;
            eigIn.EigenTolerance = an.ConvergenceTolerance;
            eigIn.ResidualTolerance = an.ResidualVectorTolerance;
            // The orthogonality tolerance and random seed are fixed rather than taken from the
            // analysis. A fixed seed keeps repeated runs comparable.
            eigIn.OrthogonalityTolerance = 1e-12;
            // At least 20 extra vectors are requested: NEV = 8 gives 20, and NEV = 30 gives 30.
            eigIn.ExtraVectors = Math.Max(20, NEV);
            eigIn.RandomSeed = 12345;
            eigIn.UseParallelLoops = DefaultValues.SolverParallel;
            eigIn.ReportErrorGraph = true;
            eigIn.ReportErrorAsPercentage = true;
            if (program != null)
                program.NewGraphError(an.Name, 0, 1);
            LogAnalysisEvent_RaiseEvent($"EigenTolerance = {eigIn.EigenTolerance}");
            LogAnalysisEvent_RaiseEvent($"ResidualTolerance = {eigIn.ResidualTolerance}");
            LogAnalysisEvent_RaiseEvent($"Compute... {eigIn.Method}");

            res = eig.SolveToLegacyArrays(
                program,
                eigIn,
                out Exit);

            if (res != null)
            {
                LogAnalysisEvent_RaiseEvent("Compute modal parameters..");

                // The solver's own exit code is recorded on state 1 here, before the local
                // variable is reassigned below.
                an.States[1].Exit = Exit;

                // The eigenvalues come back as a matrix whose row count is the number of modes
                // found; mode i's eigenvalue is the diagonal entry [i, i].
                nModiCalcolati = res.EigenValues.R;
                Exit = AnalysisStateExitEnum.Success;

                if (nModiCalcolati > 0)
                {
                    // Column i holds mode i, and row j within it is degree of freedom j.
                    ModelLibrary.MacroKernel.MacroMath.Matrix mat = res.EigenVectors;

                    for (int i = 0; i < nModiCalcolati; i++)
                    {
                        // set displacements
                        CommonOperations.SetInitial(_collections, LS, program.U, program.V);

                        // The mode shape replaces the solution vector, so UpdateUElem and
                        // ComputeModalValues see this mode as the current displacement field.
                        for (int j = 0; j < program.LS.N; j++)
                            program.LS.x[j] = mat[j, i];

                        CommonOperations.UpdateUElem(_collections, LS);

                        ModalValues modVal;

                        // The eigenvalue of this mode is passed alongside the shape already loaded
                        // into LS.x.
                        modVal = ModelManager.ComputeModalValues(LS, program, _collections, res.EigenValues[i, i], ref M_ex, ref M_ey, ref M_ez, ref ex, ref ey, ref ez, ref MasseTot);
                        program.NewModeAnalysisEvent_RaiseEvent(an.Key, 1, i);

                        string s = "======================================================";
                        LogAnalysisEvent_RaiseEvent(s);

                        s = $"Mode {i + 1} is found";
                        LogAnalysisEvent_RaiseEvent(s);
                        Logger.Log("Analysis: " + an.Name + ", " + s);

                        s = "Fn = " + Math.Round(modVal.Fn, 4) + " Hz, " +
                                  "Wn = " + Math.Round(modVal.Wn, 4) + " rad/sec, " +
                                  "T = " + Math.Round(modVal.Tn, 4) + " sec";
                        LogAnalysisEvent_RaiseEvent(s);
                        Logger.Log("Analysis: " + an.Name + ", " + s);

                        s = "Modal Partecipation Coefficents : " +
                                   "Gx = " + Math.Round(modVal.Gammax, 4) + " " +
                                   "Gy = " + Math.Round(modVal.Gammay, 4) + " " + "Gz = " + Math.Round(modVal.Gammaz, 4);
                        LogAnalysisEvent_RaiseEvent(s);
                        Logger.Log("Analysis: " + an.Name + ", " + s);

                        s = "Total Mass express in [kg] : " +
                                 "MtotX = " + Math.Round(modVal.Mtot, 4) + "[kg] , " +
                                 "My = " + Math.Round(modVal.MtotY, 4) + "[kg] , " + "Mz = " + Math.Round(modVal.MtotZ, 4) + "[kg] ";
                        LogAnalysisEvent_RaiseEvent(s);
                        Logger.Log("Analysis: " + an.Name + ", " + s);

                        s = "Modal Mass express in [kg] : " +
                                  "Mx = " + Math.Round(modVal.Massax, 4) + "[kg] , " +
                                  "My = " + Math.Round(modVal.Massay, 4) + "[kg] , " + "Mz = " + Math.Round(modVal.Massaz, 4) + "[kg] ";
                        LogAnalysisEvent_RaiseEvent(s);
                        Logger.Log("Analysis: " + an.Name + ", " + s);


                        s = "Modal Mass express in [%] : " +
                                  "Mx = " + Math.Round(modVal.Mx_pcent, 4) + "[%] , " +
                                  "My = " + Math.Round(modVal.My_pcent, 4) + "[%] , " + "Mz = " + Math.Round(modVal.Mz_pcent, 4) + "[%] ";
                        LogAnalysisEvent_RaiseEvent(s);
                        Logger.Log("Analysis: " + an.Name + ", " + s);
                        // The state is stored at step i + 1 because step 0 is the initial state
                        // added before solving.
                        CommonOperations.AddStateModalAnalysis(LS, _collections, an.Key, 1, i + 1, modVal);
                    }
                }
            }

            List<string> tot;
            // When M_ex is still null, for example because no mode reached ComputeModalValues, the
            // pseudovectors are computed directly so the triangular step below has mass vectors to
            // use.
            if (M_ex == null)
            {
                Pseudovectors.ComputePseudovector(program, _collections, LS.N, out M_ex, out M_ey, out M_ez, out ex, out ey, out ez, out MasseTot);
            }

            //scrivo nel db i dati del triangolare inverso
            foreach (var a in _collections.GetNonLinearStaticAnalyses().Where(o => o.IsSeismic == true))
            {
                //ottengo il vettore
                Vector vPhi;
                // A shape vector is built for each seismic nonlinear static analysis from the mass
                // matrix.
                Pseudovectors.ComputePhiTriangolareInversa(a, program.LS.M, out vPhi);
                double max = vPhi.Max(true);
                // The ^ operator gives a scalar product, so gamma is the shape projected on each
                // directional mass vector and weighted by the analysis direction. With DirX = 1
                // and DirY = DirZ = 0, gamma is vPhi ^ M_ex.
                double gamma_triang = (vPhi ^ M_ex) * a.DirX + (vPhi ^ M_ey) * a.DirY + (vPhi ^ M_ez) * a.DirZ;
                double massa_triang = gamma_triang * max;
                double alfa_triang = gamma_triang / max;
                // Gamma receives gamma times max and Massa receives gamma divided by max. For
                // example, gamma 2 and max 4 store Gamma 8 and Massa 0.5.
                var triang = new Objects.ElementStates.InverseTriangularValues() { ParentAnalysisKey = a.Key, Gamma = massa_triang, Massa = alfa_triang };
                triang.Set(an.Key, 1, 1);
                DatabaseManager.database.Insert(DatabaseBase.Tables.InverseTriangularValues, triang);
            }

            // SetExitDescription returns the messages to show. The warning banners appear only
            // when fewer or more modes were computed than NEV.
            tot = an.States[Combination].SetExitDescription(nModiCalcolati, NEV);
            if (tot.Count > 0)
            {
                if (nModiCalcolati != NEV)
                {
                    program.LogAnalysisEvent_RaiseEvent("################# WARNING! ################");
                }
                foreach (string s in tot)
                {
                    program.LogAnalysisEvent_RaiseEvent(s);
                }
                if (nModiCalcolati != NEV)
                {
                    program.LogAnalysisEvent_RaiseEvent("################# WARNING! ################");
                }
            }

            LogAnalysisEvent_RaiseEvent("Saving results to database... ");
            Logger.Log("Analysis: " + an.Name + ", Status: " + an.States[Combination].State.ToString() + ", " + "Number of eigenvalues saved: " + an.States[Combination].Step.ToString());
            // FlushAndWait blocks until queued inserts, including the per-mode states and
            // triangular values, are written.
            DatabaseManager.database.FlushAndWait();
            LogAnalysisEvent_RaiseEvent("Saving results to database... done");
        }


        private void Matrix_ValueGraphErrorEvent(double ValX, double ValY)
        {
            // The program's DOF and ErrorDOF go out with each point. This relies on p having been
            // set by Execute.
            p.ValueGraphErrorEvent_RaiseEvent(ValX, ValY, p.DOF, p.ErrorDOF);
        }

        //legacy 
        private int EigProb(Program prog, Collections Collections, LinearSystem LS, Objects.Analyses.Analysis an, int nev, ref double[] EigVect, ref double[] EigValR, out AnalysisStateExitEnum state)
        {
            int i, nModiCalcolati = 0;
            state = AnalysisStateExitEnum.Unknown;
            // The stiffness matrix is factorized once and reused by every Solve inside
            // InverseIteration. If factorization fails, the method returns 0 and state stays
            // Unknown.
            if (LS.numericFactorization() != 0)
            {
                Logger.Log("Error unable to solve modal analysis because factorization of stiffness matrix fails.", DebugLevel.Severe);
                return 0;
            }
            // Each pass finds the next mode; nModiCalcolati is advanced by ref inside
            // InverseIteration. The loop stops at the first failure, so the returned i counts the
            // modes found before it.
            for (i = 0; i < nev; i++)
            {
                state = InverseIteration(prog, Collections, LS, an, ref EigVect, ref EigValR, ref nModiCalcolati);
                if (state != AnalysisStateExitEnum.Success)
                {
                    break;
                }
            }
            return i;
        }

        /// <summary>
        /// Inverse power iteration for the next mode. Each pass solves K·x = b with b rebuilt from
        /// M and the previous x, removes components along modes already stored in EigVect,
        /// estimates the eigenvalue from two scalar products, scales by the mass norm and then
        /// normalizes x to unit length. On success the vector goes to slot nModiCalcolati of
        /// EigVect and the eigenvalue to EigValR.
        /// </summary>
        private AnalysisStateExitEnum InverseIteration(Program prog, Collections Collections, LinearSystem LS, Objects.Analyses.Analysis an, ref double[] EigVect, ref double[] EigValR, ref int nModiCalcolati)
        {
            double ro_1;
            LinearSystem umf = LS;

            int modeNumber = nModiCalcolati + 1;

            string s = "======================================================";
            LogAnalysisEvent_RaiseEvent(s);
            s = "Compute mode " + modeNumber.ToString();
            LogAnalysisEvent_RaiseEvent(s);

            ProgressAnalysisEvent_RaiseEvent(0);

            //set iniziale
            CommonOperations.SetInitial(Collections, prog.LS, prog.U, prog.V);
            prog.NewGraphError(an.Name, 0, 1);

            bool stop;
            bool useValAutova = true;
            bool useAutMassa = false;

            switch (an.ModalConvergenceCriteria)
            {
                case ModalConvergenceCriteriaEnum.Stiffness:
                    useValAutova = true;
                    useAutMassa = false;
                    break;

                case ModalConvergenceCriteriaEnum.Mass:
                    useValAutova = false;
                    useAutMassa = true;
                    break;
            }

            // The error starts just above tolerance so no convergence test can pass before the
            // first pass.
            double errfinal = an.ConvergenceTolerance + 1;
            double err = errfinal;
            double errprec = err;
            // maxIter is only a progress estimate; the real iteration cap is an.MaxIterations.
            double maxIter = 100000000;
            double percent = 0;
            double r;
            double r_prec = 0;

            int iter = 0;

            double normaX;

            // One projection coefficient is kept per mode already found.
            double[] alfa = new double[nModiCalcolati];

            double autovalore = 0;

            double norma_col_K_prec = 0;
            double norma_col_K = 1.000001;
            double norma_col_K_0 = 100;



            // The start vector is all ones. Earlier modes are then removed from it, and b is
            // rebuilt from M through SumbModal.
            Parallel.For(0, LS.N, iii =>
           {
               LS.SetX(iii, 1d);
           });

            InitialVect(LS, EigVect, ref nModiCalcolati, alfa);

            Parallel.For(0, LS.N, i =>
            {
                LS.SetB(i, 0);
            });

            Parallel.For(0, LS.N, i =>
            {
                umf.SumbModal(i, prog.LS.M);
            });


            do
            {
                LS.Solve();
                InitialVect(LS, EigVect, ref nModiCalcolati, alfa);

                // The scalar product of the previous b and the new x is the numerator of the
                // eigenvalue estimate. The product taken after b is rebuilt (ro_1) is its
                // denominator.
                r = umf.b ^ umf.x;

                Parallel.For(0, LS.N, i =>
                {
                    LS.SetB(i, 0);
                });

                Parallel.For(0, LS.N, i =>
                {
                    LS.SumbModal(i, prog.LS.M);
                });

                ro_1 = umf.b ^ umf.x;

                r /= ro_1;


                // The square root of ro_1 scales both b and x so that x is normalized with respect
                // to M.
                ro_1 = Math.Pow(ro_1, 0.5);

                Parallel.For(0, LS.N, i =>
                {
                    LS.SetB(i, LS.GetB(i) / ro_1);
                });

                autovalore = r;

                iter++;

                //devo normalizzare la matrice proprio a questo punto con il ro_1
                Parallel.For(0, LS.N, i =>
                {
                    LS.SetX(i, LS.GetX(i) / ro_1);
                });

                if (useValAutova)
                {
                    // This is the relative change of the eigenvalue estimate, multiplied by 10000.
                    // On the first pass r_prec is 0, so err is exactly 10000.
                    err = 10000d * Math.Abs(r - r_prec) / r;
                    r_prec = r;
                    prog.ValueGraphErrorEvent_RaiseEvent(iter, err, prog.DOF, prog.ErrorDOF);
                }

                if (useAutMassa)
                {
                    norma_col_K = 0;

                    // solo confronto iterativo su norma residua,
                    // senza assemblaggio pieno K-lambda*M.
                    for (int itTol = 0; itTol < LS.N; itTol++)
                    {
                        double residualRow = 0;

                        for (int itTol2 = 0; itTol2 < LS.N; itTol2++)
                        {
                            residualRow +=
                                LS.ReadK(itTol, itTol2) * LS.GetX(itTol2) -
                                autovalore * prog.LS.M.Read(itTol, itTol2) * LS.GetX(itTol2);
                        }

                        norma_col_K += residualRow * residualRow;
                    }

                    norma_col_K = Math.Pow(norma_col_K, 0.5);

                    // This is the relative change of the residual norm between passes; on the
                    // first pass the previous norm is 0, so it equals 1.
                    errfinal = Math.Abs(norma_col_K - norma_col_K_prec) / norma_col_K;

                    norma_col_K_prec = norma_col_K;

                    prog.ValueGraphErrorEvent_RaiseEvent(iter, errfinal, prog.DOF, prog.ErrorDOF);
                }

                // Dividing by the 2-norm leaves x at unit length, replacing the mass scaling
                // applied above, and this unit vector is what gets stored.
                normaX = LS.GetxNorm(2);
                for (int i = 0; i < LS.N; i++)
                {
                    double t = LS.GetX(i) / normaX;
                    LS.SetX(i, t);
                    EigVect[nModiCalcolati * LS.N + i] = t;
                }

                EigValR[nModiCalcolati] = autovalore;

                stop = true;

                if (useValAutova)
                {
                    stop = stop & err > an.ConvergenceTolerance;

                    // When the error is within tolerance for a later mode, a value within 0.5% of
                    // the previous mode ends the loop: previous 100 and current 100.4 give 0.004 <
                    // 0.005. Otherwise iteration continues only while the value is below the first
                    // eigenvalue times (1 − tolerance).
                    if (nModiCalcolati > 0 && !stop)
                    {
                        if (Math.Abs(EigValR[nModiCalcolati - 1] - EigValR[nModiCalcolati]) / EigValR[nModiCalcolati - 1] < 0.005) //il modo di vibr. past è uguale a quello in esame. Iterazioni INSUFFICIENTI
                        {
                            stop = false;
                        }
                        else
                        {
                            double firstEigenvalue = EigValR[0];
                            stop = EigValR[nModiCalcolati] < firstEigenvalue * (1 - an.ConvergenceTolerance); //trovato autovalore troppo piccolo rispetto ai precedenti
                        }
                    }

                    double deltaModal;
                    deltaModal = err - errprec;
                    // The iteration count is extrapolated linearly from the last error change.
                    // With iter 10, err 0.5, previous 1 and tolerance 0.1, the change is −0.5, the
                    // extra passes are 0.8, maxIter is 10.8 and progress is about 92.6%.
                    maxIter = Math.Max(iter, iter + (an.ConvergenceTolerance - err) / deltaModal);
                    percent = iter / maxIter * 100;
                    ProgressAnalysisEvent_RaiseEvent(percent);
                    errprec = err;
                }

                if (useAutMassa)
                {
                    if (iter == 1)
                    {
                        // The first pass fixes the threshold at half the initial residual. The
                        // loop continues while the relative change exceeds tolerance or the
                        // residual is still above that half.
                        norma_col_K_0 = norma_col_K / 2;
                    }

                    stop = stop & (errfinal > an.ConvergenceTolerance || norma_col_K > norma_col_K_0);

                    double delta;
                    delta = errfinal - errprec;
                    maxIter = Math.Max(iter, iter + (an.ConvergenceTolerance - errfinal) / delta);
                    percent = iter / maxIter * 100;
                    // Progress on the mass criterion is capped at 90%.
                    if (percent > 90) { percent = 90; }
                    ProgressAnalysisEvent_RaiseEvent(percent);
                    errprec = errfinal;
                }

                stop = stop & iter < an.MaxIterations;
            } while (stop && !prog.toStop);

            // Success requires no stop request, an iteration count below the cap, and a nonzero
            // vector norm. The mode counter then advances, so the next call writes the next slot.
            if (!prog.toStop && iter < an.MaxIterations && normaX != 0)
            {
                prog.NewModeAnalysisEvent_RaiseEvent(an.Key, 1, nModiCalcolati);

                s = "======================================================";
                LogAnalysisEvent_RaiseEvent(s);
                if (useValAutova)
                {
                    errfinal = err;        //L'ULTIMA
                }
                nModiCalcolati++;

                s = "Mode " + nModiCalcolati.ToString() + " is found: Error = " + errfinal.ToString() + " < Tolerance =" + an.ConvergenceTolerance.ToString() + " at iteration " + iter.ToString();
                LogAnalysisEvent_RaiseEvent(s);
                Logger.Log("Analysis: " + an.Name + ", " + s);

                return AnalysisStateExitEnum.Success;
            }
            else
            { //modi finiti
                s = "======================================================";
                LogAnalysisEvent_RaiseEvent(s);
                s = "Mode " + modeNumber.ToString() + " is not found: max number of iterations reached. Error = " + norma_col_K.ToString() + " > Tolerance =" + an.ConvergenceTolerance.ToString() + " at the " + iter.ToString() + " iteration.";
                LogAnalysisEvent_RaiseEvent(s);
                Logger.Log("Analysis: " + an.Name + ", " + s);
            }

            // Failure causes are checked in order: a user stop, then the iteration cap, then a
            // zero vector, and otherwise non-convergence.
            if (prog.toStop) { return AnalysisStateExitEnum.Stopped; }
            if (iter == an.MaxIterations) { return AnalysisStateExitEnum.MaxIterations; }
            if (normaX == 0) { return AnalysisStateExitEnum.NullStructure; }
            return AnalysisStateExitEnum.NotConverged;
        }

        /// <summary>
        /// Removes from LS.x its components along every stored mode. Mode i occupies EigVect[i·N]
        /// to EigVect[i·N + N − 1]. All coefficients are first taken from the unmodified x as plain
        /// (not mass-weighted) scalar products, then subtracted. With nVect = 0 nothing changes.
        /// </summary>
        internal void InitialVect(LinearSystem LS, double[] EigVect, ref int nVect, double[] alfa)
        {
            int i, j;

            for (i = 0; i < nVect; i++)
            {
                alfa[i] = 0;
                for (j = 0; j < LS.N; j++)
                {
                    alfa[i] += EigVect[i * LS.N + j] * LS.GetX(j);
                }
            }

            for (i = 0; i < nVect; i++)
            {
                for (j = 0; j < LS.N; j++)
                {
                    LS.SetX(j, LS.GetX(j) - alfa[i] * EigVect[i * LS.N + j]);
                }
            }
        }

        /// <summary>
        /// Computes Gamma as (xᵀ·M·r)/(xᵀ·M·x) over all N² mass entries, where r is a new array of
        /// length N, and _M as Gamma² times xᵀ·M·x. For example, t1 = 2 and t2 = 4 give Gamma 0.5
        /// and _M 1.
        /// </summary>
        internal void ModalQuantities(LinearSystem LS, Program p, Collections Collection, DirectionEnum dir, out double Gamma, out double _M)
        {
            Gamma = 0;
            int i, j;
            double[] r = new double[LS.N];
            double t1 = 0;
            double t2 = 0;

            for (i = 0; i < LS.N; i++)
            {
                for (j = 0; j < LS.N; j++)
                {
                    //nr al numeratore e den al denominatore
                    t1 += LS.GetX(i) * p.LS.M.Read(i, j) * r[j];
                    t2 += LS.GetX(i) * p.LS.M.Read(i, j) * LS.GetX(j);
                }
            }
            Gamma = t1 / t2;
            _M = Gamma * Gamma * t2;
        }
    }
}
