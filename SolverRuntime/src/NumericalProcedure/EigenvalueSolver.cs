/*
 * Computes eigenpairs of the generalized problem K φ = λ M φ for sparse stiffness and mass
 * matrices, returning eigenvalues, mass-normalized mode shapes and their circular and cyclic
 * frequencies. Solve validates the input and fills in defaults in place, then supplies delegates
 * backed by the linear system for factorizing K, solving with K and multiplying by M. It then
 * dispatches to one of four iterations: two single-vector inverse iterations with deflation
 * against already found modes, and two block subspace iterations that project onto a small dense
 * problem. Each iteration reports an error value and a progress figure capped at 95 through the
 * input's callbacks, and writes summaries to the shared _program or to LogCallback. Results are
 * assembled by BuildResult, and SolveToLegacyArrays copies them into the Matrix-based EigenResult.
 */
using System;
using System.Threading.Tasks;
using ModelLibrary.MacroKernel.MacroMath;
using UtilityLibrary.Tipi;

namespace SolverRuntime.NumericalProcedure
{
    /// <summary>
    /// Holds one piece of state between calls, the program that receives the per-mode and per-run
    /// summary lines; everything else lives in the EigenSolverInput passed to each call.
    /// </summary>
    public class EigenvalueSolver
    {
        /// <summary>
        /// Written by SolveToLegacyArrays on every call, but by Solve only while still null, so
        /// once set it keeps pointing at the first program. The two inverse iterations and
        /// SolveBySparseSubspaceIteration2 call it directly and need it to be non-null;
        /// SolveBySparseBlockInverseSubspace2 logs only through LogCallback.
        /// </summary>
        private Program _program;

        public EigenSolverResult Solve(EigenSolverInput input)
        {
            // Validation runs before the delegates are built, because the default delegates read
            // input.LS and the defaults written here, such as NumberOfDofs.
            ValidateInput(input);
            PrepareDefaultDelegates(input);
            if (_program == null)
                _program = input.Prog;

            // Any enum value outside the four listed cases, including an undefined integer cast to
            // EigenSolverMethod, ends in NotSupportedException.
            switch (input.Method)
            {
                case EigenSolverMethod.InverseIterationLegacyLike:
                    return SolveByInverseIterationLegacyLike(input);
                case EigenSolverMethod.InverseIterationMassOrthogonal:
                    return SolveByInverseIterationMassOrthogonal(input);
                case EigenSolverMethod.SparseBlockInverseSubspace:
                    return SolveBySparseBlockInverseSubspace2(input);
                case EigenSolverMethod.SparseSubspaceIteration:
                    return SolveBySparseSubspaceIteration2(input);
                default:
                    throw new NotSupportedException("Unsupported eigenvalue solver method.");
            }
        }

        /// <summary>
        /// The results are also stored in _program, because the iterative methods log through it.
        /// Calling Solve directly takes the program from input.Prog when _program has not been
        /// set.
        /// </summary>
        public EigenResult SolveToLegacyArrays(Program program, EigenSolverInput input, out AnalysisStateExitEnum state)
        {
            // Assigning the program before Solve means Solve's null check leaves it in place, so
            // this caller's program receives the log lines.
            _program = program;
            EigenSolverResult result = Solve(input);
            // The legacy copy keeps only eigenvalues and vectors; the state is handed back
            // separately through the out parameter.
            EigenResult legacy = result.CopyToLegacyArrays();
            state = result.State;
            return legacy;
        }

        /// <summary>
        /// Checks the input and also changes it: missing counts, iteration limits and tolerances
        /// are replaced by defaults, so the caller's object holds the values actually used after
        /// Solve returns.
        /// </summary>
        private void ValidateInput(EigenSolverInput input)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            if (input.LS == null)
                throw new ArgumentNullException("LS");

            // A non-positive NumberOfDofs falls back to LS.N, which is why the LS null check must
            // come first; if LS.N is also non-positive the next check throws.
            if (input.NumberOfDofs <= 0)
                input.NumberOfDofs = input.LS.N;
            if (input.NumberOfDofs <= 0)
                throw new ArgumentException("NumberOfDofs must be positive.");
            if (input.NumberOfModes <= 0)
                throw new ArgumentException("NumberOfModes must be positive.");
            // Each requested mode needs its own independent direction, so at most NumberOfDofs
            // modes can be asked for; with 10 DOFs, 11 modes throws.
            if (input.NumberOfModes > input.NumberOfDofs)
                throw new ArgumentException("NumberOfModes cannot exceed NumberOfDofs.");
            if (input.M == null)
                throw new ArgumentNullException("M");
            if (input.K == null)
                throw new ArgumentNullException("K");

            // When an Analysis is attached it takes precedence. MaxIterations comes from it only
            // if the caller left a non-positive value, falling back to 120. A positive
            // ConvergenceTolerance always replaces EigenTolerance, divided by 100 and floored at
            // 1e-12: 1e-4 gives 1e-6, and 1e-12 gives 1e-12. Without an Analysis, a non-positive
            // MaxIterations is left as it is.
            if (input.Analysis != null)
            {
                if (input.MaxIterations <= 0)
                    input.MaxIterations = input.Analysis.MaxIterations > 0 ? input.Analysis.MaxIterations : 120;
                if (input.Analysis.ConvergenceTolerance > 0.0)
                    input.EigenTolerance = Math.Max(1e-12, input.Analysis.ConvergenceTolerance / 100.0);
            }

            // Non-positive tolerances become fixed defaults here, so every method below can
            // compare against strictly positive thresholds.
            if (input.ExtraVectors < 0)
                input.ExtraVectors = 0;
            if (input.EigenTolerance <= 0.0)
                input.EigenTolerance = 1e-08;
            if (input.ResidualTolerance <= 0.0)
                input.ResidualTolerance = 1e-06;
            if (input.OrthogonalityTolerance <= 0.0)
                input.OrthogonalityTolerance = 1e-12;
        }

        /// <summary>
        /// Fills only the delegates the caller left null, so a caller can swap in its own
        /// factorization, solve or mass product and keep the defaults for the rest.
        /// </summary>
        private void PrepareDefaultDelegates(EigenSolverInput input)
        {
            if (input.FactorizeK == null)
            {
                // The closures capture input rather than input.LS, so they use whatever LS the
                // input holds when they run. A return value other than 0 is treated as failure by
                // every caller of FactorizeK.
                input.FactorizeK = () => input.LS.numericFactorization();
            }

            if (input.SolveK == null)
            {
                // Loads rhs into the system's right-hand side, solves with the factorization made
                // by FactorizeK, and copies the solution into a fresh array of LS.N entries. rhs
                // must therefore have at least LS.N entries, and FactorizeK must already have run.
                input.SolveK = (double[] rhs) =>
                {
                    for (int i = 0; i < input.LS.N; i++)
                        input.LS.SetB(i, rhs[i]);
                    input.LS.Solve();
                    double[] solution = new double[input.LS.N];
                    for (int i = 0; i < input.LS.N; i++)
                        solution[i] = input.LS.GetX(i);
                    return solution;
                };
            }

            if (input.MultiplyMass == null)
            {
                // Uses the linear system's X and B as scratch: x goes into X, B is zeroed,
                // SumbModal is applied row by row with M, and B is read back into y. Any solution
                // previously held in LS's X is overwritten, and y must be preallocated with at
                // least LS.N entries.
                input.MultiplyMass = (double[] x, double[] y) =>
                {
                    for (int i = 0; i < input.LS.N; i++)
                    {
                        input.LS.SetX(i, x[i]);
                        input.LS.SetB(i, 0.0);
                    }
                    for (int i = 0; i < input.LS.N; i++)
                        input.LS.SumbModal(i, input.M);
                    for (int i = 0; i < input.LS.N; i++)
                        y[i] = input.LS.GetB(i);
                };
            }
        }

        /// <summary>
        /// Sends one point of the error graph only when ReportErrorGraph is on. An ErrorCallback
        /// takes precedence and suppresses the program event. The fallback uses input.Prog, not
        /// _program, and nothing is sent when neither is present.
        /// </summary>
        private void ReportError(EigenSolverInput input, int iteration, double error)
        {
            if (!input.ReportErrorGraph)
                return;

            if (input.ErrorCallback != null)
            {
                input.ErrorCallback(iteration, error);
                return;
            }

            if (input.Prog != null)
                input.Prog.ValueGraphErrorEvent_RaiseEvent(iteration, error, input.Prog.DOF, input.Prog.ErrorDOF);
        }

        private void ReportProgress(EigenSolverInput input, double progress)
        {
            if (input.ProgressCallback != null)
                input.ProgressCallback(progress);
        }

        /// <summary>
        /// Messages are dropped silently when no LogCallback is set; the Italian and English texts
        /// of SolveBySparseBlockInverseSubspace2 reach the caller only this way.
        /// </summary>
        private void Log(EigenSolverInput input, string message)
        {
            if (input.LogCallback != null)
                input.LogCallback(message);
        }

        #region Inverse iteration

        /// <summary>
        /// Finds modes one at a time by inverse iteration, x ← K⁻¹ M x, deflating each iterate
        /// against the modes already accepted so it converges to the next lowest one. A mode is
        /// accepted when both the relative eigenvalue change and the relative residual fall below
        /// their tolerances. The search stops at the first mode that fails to converge.
        /// </summary>
        private EigenSolverResult SolveByInverseIterationLegacyLike(EigenSolverInput input)
        {
            int nDofs = input.NumberOfDofs;
            int nModes = input.NumberOfModes;

            // K is factored once here and that factorization serves every SolveK call for all
            // modes and iterations.
            if (input.FactorizeK() != 0)
                return BuildFailedResult(input, 0, AnalysisStateExitEnum.SingularMatrix);

            double[] eigenValues = new double[nModes];
            double[,] modes = new double[nDofs, nModes];
            int modesFound = 0;
            int totalIterations = 0;
            // A fixed seed makes repeated runs produce identical starting vectors; the random
            // stream continues across modes, so each mode starts from different jitter.
            Random rnd = new Random(input.RandomSeed);
            double[] x = new double[nDofs];
            double[] mX;

            for (int mode = 0; mode < nModes; mode++)
            {
                // The start vector is close to all ones, with each entry perturbed by at most
                // ±0.001.
                for (int i = 0; i < nDofs; i++)
                    x[i] = 1.0 + 0.001 * (2.0 * rnd.NextDouble() - 1.0);
                MassOrthogonalizeAndNormalize(x, modes, modesFound, input.MultiplyMass, nDofs, input.OrthogonalityTolerance);

                double lambda = 0.0;
                double lambdaOld = 0.0;
                double eigenError = double.PositiveInfinity;
                double residualError = double.PositiveInfinity;
                bool converged = false;
                int iter = 1;

                for (; iter <= input.MaxIterations; iter++)
                {
                    totalIterations++;

                    // This product uses the sparse input.M directly, while deflation below uses
                    // the MultiplyMass delegate; both must represent the same mass matrix for the
                    // deflation to match the iteration.
                    mX = MultiplySparseMatrixVector(input.M, x, nDofs, input.UseParallelLoops);
                    double[] z = input.SolveK(mX);
                    // A missing or short solution is reported as SingularMatrix. BuildFailedResult
                    // returns zero-filled arrays, so modes accepted before this point are not
                    // carried into the result.
                    if (z == null || z.Length < nDofs)
                        return BuildFailedResult(input, modesFound, AnalysisStateExitEnum.SingularMatrix);

                    // Mass deflation against the converged modes, which the modes array holds
                    // mass-normalized.
                    MassOrthogonalizeAndNormalize(z, modes, modesFound, input.MultiplyMass, nDofs, input.OrthogonalityTolerance);
                    x = z;

                    // After deflation x has unit modal mass, and the Rayleigh quotient xᵀKx / xᵀMx
                    // gives the current eigenvalue estimate.
                    double[] kX = MultiplySparseMatrixVector(input.K, x, nDofs, input.UseParallelLoops);
                    mX = MultiplySparseMatrixVector(input.M, x, nDofs, input.UseParallelLoops);
                    double xMx = Dot(x, mX, nDofs);
                    double xKx = Dot(x, kX, nDofs);

                    // A non-positive or non-finite modal mass stops the whole solve as
                    // NumericalInstability rather than only the current mode.
                    if (xMx <= 0.0 || double.IsNaN(xMx) || double.IsInfinity(xMx))
                        return BuildFailedResult(input, modesFound, AnalysisStateExitEnum.NumericalInstability);

                    lambda = xKx / xMx;
                    // Clamps round-off negatives smaller than 1e-60 in magnitude to exactly zero;
                    // larger negative values pass through unchanged.
                    if (lambda < 0.0 && Math.Abs(lambda) < 1e-60)
                        lambda = 0.0;

                    // The eigenvalue change is measured only from the second iteration, relative
                    // to the previous estimate with a floor of 1e-60; for example, 250 followed by
                    // 250.0001 gives 4e-7.
                    if (iter > 1)
                        eigenError = Math.Abs(lambda - lambdaOld) / Math.Max(Math.Abs(lambdaOld), 1e-60);

                    residualError = ComputeResidualErrorFromProducts(kX, mX, lambda, nDofs);

                    // On the first iteration eigenError is still infinite, so only the residual is
                    // reported.
                    double error = double.IsInfinity(eigenError) ? residualError : Math.Max(eigenError, residualError);
                    // The percentage scaling affects only what is reported; the convergence tests
                    // below compare the raw errors against the tolerances.
                    double reportedError = input.ReportErrorAsPercentage ? 100.0 * error : error;
                    ReportError(input, iter, reportedError);

                    // Progress follows iterations of the current mode, not overall work: iteration
                    // 30 of 120 gives 25. It is capped at 95, so this path never reports 100.
                    double progress = 100.0 * iter / Math.Max(1.0, input.MaxIterations);
                    if (progress > 95.0)
                        progress = 95.0;
                    ReportProgress(input, progress);

                    // Convergence requires at least two iterations, because the eigenvalue
                    // criterion needs a previous estimate.
                    if (iter > 1 && eigenError <= input.EigenTolerance && residualError <= input.ResidualTolerance)
                    {
                        converged = true;
                        break;
                    }

                    lambdaOld = lambda;
                }

                // When the loop runs out, iter has already been incremented past the limit, so the
                // log shows MaxIterations + 1 iterations.
                _program.LogAnalysisEvent_RaiseEvent(string.Format("Mode {0}, Iterations={1}, MaxIterations={2}", mode + 1, iter, input.MaxIterations));
                _program.LogAnalysisEvent_RaiseEvent(string.Format("eigenError={0}, EigenTolerance={1}", eigenError, input.EigenTolerance));
                _program.LogAnalysisEvent_RaiseEvent(string.Format("residualError={0}, ResidualTolerance={1}", residualError, input.ResidualTolerance));

                // A mode that fails to converge ends the search, and the result carries fewer
                // modes than requested.
                if (!converged)
                    break;

                eigenValues[modesFound] = lambda;
                for (int i = 0; i < nDofs; i++)
                    modes[i, modesFound] = x[i];
                modesFound++;
            }

            // Mass normalization of the converged modes
            for (int mode = 0; mode < modesFound; mode++)
            {
                // Recomputes xᵀMx with the sparse input.M and divides each stored mode by its
                // square root, so the returned shapes have unit modal mass with respect to
                // input.M.
                for (int i = 0; i < nDofs; i++)
                    x[i] = modes[i, mode];
                mX = MultiplySparseMatrixVector(input.M, x, nDofs, input.UseParallelLoops);

                double modalMass = 0.0;
                for (int i = 0; i < nDofs; i++)
                    modalMass += x[i] * mX[i];
                modalMass = Math.Sqrt(modalMass);

                for (int i = 0; i < nDofs; i++)
                    modes[i, mode] = x[i] / modalMass;
            }

            AnalysisStateExitEnum state = modesFound > 0 ? AnalysisStateExitEnum.Converged : AnalysisStateExitEnum.SingularMatrix;
            EigenSolverResult result = BuildResult(input, eigenValues, modes, modesFound, totalIterations, state);
            // The state passed to BuildResult is replaced here: Converged only when every
            // requested mode was found, NotConverged otherwise, including when none were found.
            result.Converged = modesFound == nModes;
            result.State = result.Converged ? AnalysisStateExitEnum.Converged : AnalysisStateExitEnum.NotConverged;
            return result;
        }

        /// <summary>
        /// Finds modes one at a time like the legacy variant, but performs all mass products
        /// through the MultiplyMass delegate. It also tracks a shape error between successive
        /// iterates, allows up to six restarts per mode from new random vectors, and rejects a
        /// converged vector whose MAC with an accepted mode exceeds 0.98.
        /// </summary>
        private EigenSolverResult SolveByInverseIterationMassOrthogonal(EigenSolverInput input)
        {
            int nDofs = input.NumberOfDofs;
            int nModes = input.NumberOfModes;

            if (input.FactorizeK() != 0)
                return BuildFailedResult(input, 0, AnalysisStateExitEnum.SingularMatrix);

            double[] eigenValues = new double[nModes];
            double[,] modes = new double[nDofs, nModes];
            int modesFound = 0;
            int totalIterations = 0;
            Random rnd = new Random(input.RandomSeed);
            // With ShapeAndResidual selected, convergence ignores the eigenvalue change and uses
            // only shape and residual; otherwise all three criteria must hold.
            bool shapeAndResidualCriteria = input.Analysis != null
                && input.Analysis.ModalConvergenceCriteria == ModalConvergenceCriteriaEnum.ShapeAndResidual;

            for (int mode = 0; mode < nModes; mode++)
            {
                bool modeAccepted = false;
                const int maxRestarts = 6;

                // The restart counter runs from 0 to 6, giving at most seven attempts per mode;
                // the loop stops early once a mode is accepted.
                for (int restart = 0; restart <= maxRestarts && !modeAccepted; restart++)
                {
                    double[] x = new double[nDofs];
                    double[] xOld = new double[nDofs];
                    double[] mX = new double[nDofs];

                    // Only the very first attempt of the first mode uses the near-constant vector;
                    // every other attempt draws entries uniformly from [-1, 1) from the same
                    // seeded stream.
                    InitializeTrialVector(x, nDofs, rnd, mode, restart, input.UseParallelLoops);
                    // Deflation fails when the start vector lies almost entirely in the span of
                    // the accepted modes, leaving too little modal mass; that attempt is skipped.
                    if (!MassOrthogonalizeAndNormalize(x, modes, modesFound, input.MultiplyMass, nDofs, input.OrthogonalityTolerance))
                        continue;

                    double lambda = 0.0;
                    double lambdaOld = 0.0;
                    double eigenError = double.PositiveInfinity;
                    double shapeError = double.PositiveInfinity;
                    double residualError = double.PositiveInfinity;
                    bool converged = false;
                    int iter = 1;

                    for (; iter <= input.MaxIterations; iter++)
                    {
                        totalIterations++;
                        // xOld keeps the previous iterate for the shape comparison. It stays valid
                        // because x is later replaced by the new array z rather than overwritten
                        // in place.
                        CopyVector(x, xOld, nDofs);

                        input.MultiplyMass(x, mX);
                        double[] z = input.SolveK(mX);
                        if (z == null || z.Length < nDofs)
                            return BuildFailedResult(input, modesFound, AnalysisStateExitEnum.SingularMatrix);

                        // A deflation failure mid-iteration leaves converged false, so this
                        // attempt ends and the next restart begins.
                        if (!MassOrthogonalizeAndNormalize(z, modes, modesFound, input.MultiplyMass, nDofs, input.OrthogonalityTolerance))
                            break;

                        x = z;

                        double[] kX = MultiplySparseMatrixVector(input.K, x, nDofs, input.UseParallelLoops);
                        input.MultiplyMass(x, mX);
                        double xMx = Dot(x, mX, nDofs);
                        double xKx = Dot(x, kX, nDofs);

                        if (xMx <= 0.0 || double.IsNaN(xMx) || double.IsInfinity(xMx))
                            return BuildFailedResult(input, modesFound, AnalysisStateExitEnum.NumericalInstability);

                        lambda = xKx / xMx;
                        // Unlike the legacy variant, the change is measured relative to the new
                        // estimate, with a floor of 1e-30.
                        if (iter > 1)
                            eigenError = Math.Abs(lambda - lambdaOld) / Math.Max(Math.Abs(lambda), 1e-30);

                        // Both iterates have unit modal mass, so xOldᵀ M x is the cosine of the
                        // M-angle between them. Inverse iteration can flip the sign, so a negative
                        // overlap flips x, and mX is recomputed so the residual below matches the
                        // flipped vector.
                        double overlap = Dot(xOld, mX, nDofs);
                        if (overlap < 0.0)
                        {
                            ScaleVector(x, -1.0, nDofs);
                            input.MultiplyMass(x, mX);
                            overlap = -overlap;
                        }
                        // Round-off can push the overlap slightly above 1; clamping keeps 2(1 −
                        // overlap) non-negative.
                        if (overlap > 1.0)
                            overlap = 1.0;

                        // For unit vectors this equals the M-norm distance between successive
                        // iterates: an overlap of 0.995 gives sqrt(0.01) = 0.1, and an overlap of
                        // 1 gives 0.
                        shapeError = Math.Sqrt(Math.Max(0.0, 2.0 * (1.0 - overlap)));
                        residualError = ComputeResidualErrorFromProducts(kX, mX, lambda, nDofs);

                        double error;
                        if (shapeAndResidualCriteria)
                            error = Math.Max(shapeError, residualError);
                        else
                            error = double.IsInfinity(eigenError)
                                ? Math.Max(shapeError, residualError)
                                : Math.Max(Math.Max(eigenError, shapeError), residualError);

                        double reportedError = input.ReportErrorAsPercentage ? 100.0 * error : error;
                        ReportError(input, iter, reportedError);

                        double progress = 100.0 * iter / Math.Max(1.0, input.MaxIterations);
                        if (progress > 95.0)
                            progress = 95.0;
                        ReportProgress(input, progress);

                        // The shape threshold is the square root of EigenTolerance, floored at
                        // 1e-8: 1e-8 gives 1e-4, while 1e-20 would give 1e-8.
                        bool eigenConverged = !double.IsInfinity(eigenError) && eigenError <= input.EigenTolerance;
                        bool shapeConverged = shapeError <= Math.Max(1e-08, Math.Sqrt(input.EigenTolerance));
                        bool residualConverged = residualError <= input.ResidualTolerance;

                        // The non-short-circuit & evaluates all terms, but they are plain
                        // booleans, so the outcome is the same as with &&.
                        if (shapeAndResidualCriteria)
                            converged = shapeConverged & residualConverged;
                        else
                            converged = eigenConverged & shapeConverged & residualConverged;

                        if (converged)
                            break;

                        lambdaOld = lambda;
                    }

                    _program.LogAnalysisEvent_RaiseEvent(string.Format("Mode {0}, Iterations={1}, MaxIterations={2}", mode + 1, iter, input.MaxIterations));
                    _program.LogAnalysisEvent_RaiseEvent(string.Format("eigenError={0}, EigenTolerance={1}", eigenError, input.EigenTolerance));
                    _program.LogAnalysisEvent_RaiseEvent(string.Format("residualError={0}, ResidualTolerance={1}", residualError, input.ResidualTolerance));

                    // An attempt that ends unconverged moves on to the next restart; after the
                    // last restart the mode is abandoned.
                    if (!converged)
                        continue;

                    // The MAC is the largest squared M-projection of x onto an accepted mode,
                    // which lies in [0, 1] because all vectors have unit modal mass. Above 0.98
                    // the vector is taken as a repeat of an accepted mode, and the attempt is
                    // discarded and restarted.
                    double mac = ComputeMaxMACWithPreviousModes(x, modes, modesFound, input.MultiplyMass, nDofs);
                    if (mac > 0.98 && modesFound > 0)
                    {
                        Log(input, "Mode " + (mode + 1).ToString() + " duplicated. MAC = " + mac.ToString("E3") + ". Restarting.");
                    }
                    else
                    {
                        // Renormalizes before storing; this throws if the modal mass is not
                        // positive and finite, which ends the whole solve.
                        NormalizeVectorWithMass(x, input.MultiplyMass, nDofs);
                        eigenValues[modesFound] = lambda;
                        for (int i = 0; i < nDofs; i++)
                            modes[i, modesFound] = x[i];
                        modesFound++;
                        modeAccepted = true;
                    }
                }

                // If every attempt failed, no later mode is tried.
                if (!modeAccepted)
                    break;
            }

            AnalysisStateExitEnum state = modesFound == nModes ? AnalysisStateExitEnum.Converged : AnalysisStateExitEnum.NotConverged;
            EigenSolverResult result = BuildResult(input, eigenValues, modes, modesFound, totalIterations, state);
            result.Converged = modesFound == nModes;
            return result;
        }

        #endregion

        #region Results

        /// <summary>
        /// Builds a failure result with arrays sized to modesFound but left zero-filled, so no
        /// eigen data from the run is returned. Iterations is 0 and Converged is false regardless
        /// of how far the run got.
        /// </summary>
        private EigenSolverResult BuildFailedResult(EigenSolverInput input, int modesFound, AnalysisStateExitEnum state)
        {
            return new EigenSolverResult
            {
                NumberOfDofs = input.NumberOfDofs,
                NumberOfModes = modesFound,
                EigenValues = new double[Math.Max(0, modesFound)],
                EigenVectors = new double[input.NumberOfDofs, Math.Max(0, modesFound)],
                CircularFrequencies = new double[Math.Max(0, modesFound)],
                FrequenciesHz = new double[Math.Max(0, modesFound)],
                Converged = false,
                State = state,
                Iterations = 0
            };
        }

        /// <summary>
        /// Copies the first modesFound eigenvalues and vector columns into exactly sized arrays and
        /// derives frequencies from them. Converged is set from the state, and callers may override
        /// it afterwards.
        /// </summary>
        private EigenSolverResult BuildResult(EigenSolverInput input, double[] eigVal, double[,] eigVec, int modesFound, int iterations, AnalysisStateExitEnum state)
        {
            int nDofs = input.NumberOfDofs;
            EigenSolverResult result = new EigenSolverResult();
            result.NumberOfDofs = nDofs;
            result.NumberOfModes = modesFound;
            result.Iterations = iterations;
            result.State = state;
            result.Converged = state == AnalysisStateExitEnum.Converged;
            result.EigenValues = new double[modesFound];
            result.EigenVectors = new double[nDofs, modesFound];
            result.CircularFrequencies = new double[modesFound];
            result.FrequenciesHz = new double[modesFound];

            for (int mode = 0; mode < modesFound; mode++)
            {
                result.EigenValues[mode] = eigVal[mode];
                // ω = sqrt(λ) and f = ω / 2π: λ = 100 gives ω = 10 rad/s and f ≈ 1.5915 Hz. A zero
                // or negative eigenvalue yields NaN for both frequencies.
                if (eigVal[mode] > 0.0)
                {
                    result.CircularFrequencies[mode] = Math.Sqrt(eigVal[mode]);
                    result.FrequenciesHz[mode] = result.CircularFrequencies[mode] / (2.0 * Math.PI);
                }
                else
                {
                    result.CircularFrequencies[mode] = double.NaN;
                    result.FrequenciesHz[mode] = double.NaN;
                }

                for (int i = 0; i < nDofs; i++)
                    result.EigenVectors[i, mode] = eigVec[i, mode];
            }

            return result;
        }

        #endregion

        #region Vector helpers

        /// <summary>
        /// Fills x in place; the near-constant start is reserved for the first attempt of the first
        /// mode, and every other case draws uniform values in [-1, 1).
        /// </summary>
        private void InitializeTrialVector(double[] x, int n, Random rnd, int mode, int restart, bool useParallel)
        {
            if (restart == 0 && mode == 0)
            {
                for (int i = 0; i < n; i++)
                    x[i] = 1.0 + 0.001 * (2.0 * rnd.NextDouble() - 1.0);
                return;
            }

            for (int i = 0; i < n; i++)
                x[i] = 2.0 * rnd.NextDouble() - 1.0;
        }

        /// <summary>
        /// Creates the starting block from a seeded generator, so equal seeds give identical
        /// subspaces. The first column is near all ones with ±0.001 jitter, and the other columns
        /// are uniform in [-1, 1).
        /// </summary>
        private double[,] BuildInitialSubspace(int rows, int cols, int seed, bool useParallel)
        {
            Random rnd = new Random(seed);
            double[,] subspace = new double[rows, cols];

            for (int i = 0; i < rows; i++)
                subspace[i, 0] = 1.0 + 0.001 * (2.0 * rnd.NextDouble() - 1.0);

            for (int j = 1; j < cols; j++)
            {
                for (int i = 0; i < rows; i++)
                    subspace[i, j] = 2.0 * rnd.NextDouble() - 1.0;
            }

            return subspace;
        }

        /// <summary>
        /// Gram–Schmidt in the Euclidean inner product. This assumes the previous columns are unit
        /// length and mutually orthogonal, because projections are subtracted without dividing by
        /// the column norms.
        /// </summary>
        private void EuclideanOrthogonalizeAndNormalize(double[] x, double[,] previousModes, int n, int numberOfPreviousModes)
        {
            for (int mode = 0; mode < numberOfPreviousModes; mode++)
            {
                double projection = 0.0;
                for (int i = 0; i < n; i++)
                    projection += previousModes[i, mode] * x[i];
                for (int i = 0; i < n; i++)
                    x[i] -= projection * previousModes[i, mode];
            }

            double squaredNorm = 0.0;
            for (int i = 0; i < n; i++)
                squaredNorm += x[i] * x[i];

            // The 1e-30 floor prevents division by zero, so a fully cancelled vector stays near
            // zero instead of becoming NaN.
            double norm = Math.Sqrt(Math.Max(squaredNorm, 1e-30));
            for (int i = 0; i < n; i++)
                x[i] /= norm;
        }

        /// <summary>
        /// Removes from x its M-projection onto each previous mode, which must already have unit
        /// modal mass and be mutually M-orthogonal, then scales x to unit modal mass. x is modified
        /// in place even when the method returns false.
        /// </summary>
        private bool MassOrthogonalizeAndNormalize(double[] x, double[,] previousModes, int numberOfPreviousModes, Action<double[], double[]> multiplyMass, int n, double tolerance)
        {
            double[] mX = new double[n];

            // Within a pass Mx is computed once and reused for every previous mode (classical
            // Gram–Schmidt). The second pass removes what rounding left behind after the first.
            for (int pass = 0; pass < 2; pass++)
            {
                multiplyMass(x, mX);
                for (int mode = 0; mode < numberOfPreviousModes; mode++)
                {
                    double projection = 0.0;
                    for (int i = 0; i < n; i++)
                        projection += previousModes[i, mode] * mX[i];

                    // Projections below 1e-30 are skipped, so modes that are already orthogonal
                    // cost nothing beyond the dot product.
                    if (Math.Abs(projection) < 1e-30)
                        continue;

                    for (int i = 0; i < n; i++)
                        x[i] -= projection * previousModes[i, mode];
                }
            }

            multiplyMass(x, mX);
            double modalMass = Dot(x, mX, n);
            // Returns false when the remaining modal mass is at or below the orthogonality
            // tolerance or not finite, which is how a vector lying in the span of the accepted
            // modes is detected.
            if (modalMass <= tolerance || double.IsNaN(modalMass) || double.IsInfinity(modalMass))
                return false;

            double scale = 1.0 / Math.Sqrt(modalMass);
            for (int i = 0; i < n; i++)
                x[i] *= scale;

            return true;
        }

        /// <summary>
        /// Scales x to unit modal mass; unlike the deflating variant, it throws on a zero, negative
        /// or non-finite modal mass instead of returning false.
        /// </summary>
        private void NormalizeVectorWithMass(double[] x, Action<double[], double[]> multiplyMass, int n)
        {
            double[] mX = new double[n];
            multiplyMass(x, mX);
            double modalMass = Dot(x, mX, n);

            if (modalMass <= 0.0 || double.IsNaN(modalMass) || double.IsInfinity(modalMass))
                throw new Exception("Invalid modal mass during normalization.");

            double scale = 1.0 / Math.Sqrt(modalMass);
            for (int i = 0; i < n; i++)
                x[i] *= scale;
        }

        /// <summary>
        /// Applies the mass delegate column by column, copying each column into a fresh array
        /// first, because the delegate works on one-dimensional vectors.
        /// </summary>
        private void Compute_mX(double[,] x, int rows, int cols, Action<double[], double[]> multiplyMass, bool useParallel, out double[,] mX)
        {
            mX = new double[rows, cols];
            for (int j = 0; j < cols; j++)
            {
                double[] column = GetColumn(x, rows, j);
                double[] product = new double[rows];
                multiplyMass(column, product);
                for (int i = 0; i < rows; i++)
                    mX[i, j] = product[i];
            }
        }

        /// <summary>
        /// Returns the largest (φᵀ M x)² over the previous modes, and 0 when there are none. This
        /// value equals the MAC only when x and the modes all have unit modal mass.
        /// </summary>
        private double ComputeMaxMACWithPreviousModes(double[] x, double[,] previousModes, int numberOfPreviousModes, Action<double[], double[]> multiplyMass, int n)
        {
            if (numberOfPreviousModes <= 0)
                return 0.0;

            double[] mX = new double[n];
            multiplyMass(x, mX);

            double maxMac = 0.0;
            for (int mode = 0; mode < numberOfPreviousModes; mode++)
            {
                double projection = 0.0;
                for (int i = 0; i < n; i++)
                    projection += previousModes[i, mode] * mX[i];

                double mac = projection * projection;
                if (mac > maxMac)
                    maxMac = mac;
            }

            return maxMac;
        }

        #endregion

        #region Matrix helpers

        /// <summary>
        /// Computes y = A·x with A stored in compressed columns: for column col, entries Ap[col] up
        /// to Ap[col+1] hold row indices in Ai and values in Ax. Each nonzero x[col] is scattered
        /// into y. Ap must have at least rows + 1 entries, and the matrix is treated as square.
        /// </summary>
        private double[] MultiplySparseMatrixVector(MatrixManager.SparseMatrix a, double[] x, int rows, bool useParallel)
        {
            double[] y = new double[rows];
            int[] Ap = a.Ap;
            int[] Ai = a.Ai;
            double[] Ax = a.Ax;

            if (Ap == null || Ai == null || Ax == null)
                throw new Exception("Sparse matrix arrays Ap, Ai, Ax cannot be null.");

            for (int col = 0; col < rows; col++)
            {
                double value = x[col];
                // Zero entries of x contribute nothing, so their columns are skipped.
                if (value == 0.0)
                    continue;

                int end = Ap[col + 1];
                for (int k = Ap[col]; k < end; k++)
                    y[Ai[k]] += Ax[k] * value;
            }

            return y;
        }

        /// <summary>
        /// Block form of the sparse product, one output column per input column. Unlike the vector
        /// version, it checks Ap's length up front.
        /// </summary>
        private double[,] MultiplySparseMatrixBlock(MatrixManager.SparseMatrix a, double[,] x, int rows, int cols, bool useParallel)
        {
            double[,] y = new double[rows, cols];
            int[] Ap = a.Ap;
            int[] Ai = a.Ai;
            double[] Ax = a.Ax;

            if (Ap == null || Ai == null || Ax == null)
                throw new Exception("Sparse matrix arrays Ap, Ai, Ax cannot be null.");
            if (Ap.Length < rows + 1)
                throw new Exception("Sparse matrix Ap array has incompatible size.");

            Action<int> multiplyColumn = (int colX) =>
            {
                for (int col = 0; col < rows; col++)
                {
                    double value = x[col, colX];
                    if (value == 0.0)
                        continue;

                    int end = Ap[col + 1];
                    for (int k = Ap[col]; k < end; k++)
                        y[Ai[k], colX] += Ax[k] * value;
                }
            };

            // Each parallel task writes only its own column of y and only reads the shared sparse
            // arrays and x, so columns can run concurrently.
            if (useParallel && cols > 1)
            {
                Parallel.For(0, cols, multiplyColumn);
            }
            else
            {
                for (int j = 0; j < cols; j++)
                    multiplyColumn(j);
            }

            return y;
        }

        /// <summary>
        /// Computes the dense block times a small Matrix, row by row; each row of the result is
        /// written by exactly one task.
        /// </summary>
        private double[,] MultiplyBlockBySmallMatrix(double[,] a, Matrix small, int rows, int colsA, int colsSmall, bool useParallel)
        {
            double[,] result = new double[rows, colsSmall];

            Action<int> multiplyRow = (int i) =>
            {
                for (int j = 0; j < colsSmall; j++)
                {
                    double sum = 0.0;
                    for (int k = 0; k < colsA; k++)
                        sum += a[i, k] * small[k, j];
                    result[i, j] = sum;
                }
            };

            // Rows are processed in parallel only when the flag is set and there are more than
            // 1000 rows.
            if (useParallel && rows > 1000)
            {
                Parallel.For(0, rows, multiplyRow);
            }
            else
            {
                for (int i = 0; i < rows; i++)
                    multiplyRow(i);
            }

            return result;
        }

        /// <summary>
        /// Copies the leading rows × cols part of a two-dimensional array into a new Matrix.
        /// </summary>
        private Matrix ToMatrix(double[,] a, int rows, int cols)
        {
            Matrix matrix = new Matrix(rows, cols, false);
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                    matrix[i, j] = a[i, j];
            }
            return matrix;
        }

        /// <summary>
        /// Reads the eigenvalues from the diagonal of the eigenvalue Matrix, which is how the
        /// generalized solver here returns them.
        /// </summary>
        private double[] ExtractDiagonal(Matrix m, int n)
        {
            double[] diagonal = new double[n];
            for (int i = 0; i < n; i++)
                diagonal[i] = m[i, i];
            return diagonal;
        }

        /// <summary>
        /// In-place exchange sort into ascending order of the diagonal eigenvalues, O(n²). Each
        /// swap also exchanges the matching eigenvector columns, so every eigenvalue stays paired
        /// with its vector.
        /// </summary>
        private void SortEigenPairs(Matrix lambda, Matrix vectors, int numberOfEigenPairs, int vectorRows)
        {
            for (int i = 0; i < numberOfEigenPairs - 1; i++)
            {
                for (int j = i + 1; j < numberOfEigenPairs; j++)
                {
                    if (lambda[i, i] > lambda[j, j])
                    {
                        double swap = lambda[i, i];
                        lambda[i, i] = lambda[j, j];
                        lambda[j, j] = swap;

                        for (int k = 0; k < vectorRows; k++)
                        {
                            swap = vectors[k, i];
                            vectors[k, i] = vectors[k, j];
                            vectors[k, j] = swap;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Largest relative change over the first count eigenvalues, relative to the new value with
        /// a floor of 1e-30: old 100 and new 101 give 1/101 ≈ 0.0099.
        /// </summary>
        private double ComputeEigenvalueError(double[] oldLambda, double[] newLambda, int count)
        {
            double maxError = 0.0;
            for (int i = 0; i < count; i++)
            {
                double reference = Math.Max(Math.Abs(newLambda[i]), 1e-30);
                double error = Math.Abs(newLambda[i] - oldLambda[i]) / reference;
                if (error > maxError)
                    maxError = error;
            }
            return maxError;
        }

        /// <summary>
        /// Relative residual ‖Kx − λMx‖ / (‖Kx‖ + |λ|‖Mx‖ + 1e-30). It is 0 for an exact eigenpair
        /// and scale-free, so it works in any units; the 1e-30 keeps a zero vector from dividing by
        /// zero.
        /// </summary>
        private double ComputeResidualErrorFromProducts(double[] kX, double[] mX, double lambda, int n)
        {
            double residualSquared = 0.0;
            double kXSquared = 0.0;
            double mXSquared = 0.0;

            for (int i = 0; i < n; i++)
            {
                double residual = kX[i] - lambda * mX[i];
                residualSquared += residual * residual;
                kXSquared += kX[i] * kX[i];
                mXSquared += mX[i] * mX[i];
            }

            double residualNorm = Math.Sqrt(residualSquared);
            double kXNorm = Math.Sqrt(kXSquared);
            double mXNorm = Math.Sqrt(mXSquared);
            double denominator = kXNorm + Math.Abs(lambda) * mXNorm + 1e-30;
            return residualNorm / denominator;
        }

        /// <summary>
        /// Applies the same relative residual to each of the first numberOfModes columns and
        /// returns the largest. K is multiplied here, while M·Φ is supplied by the caller and may
        /// have extra columns, which are ignored.
        /// </summary>
        private double ComputeMaxResidualError(MatrixManager.SparseMatrix kSparse, double[,] phi, double[,] mPhi, double[] lambda, int rows, int numberOfModes, bool useParallel)
        {
            double[,] kPhi = MultiplySparseMatrixBlock(kSparse, phi, rows, numberOfModes, useParallel);
            double maxResidual = 0.0;
            object locker = new object();

            Action<int> computeMode = (int mode) =>
            {
                double residualSquared = 0.0;
                double kPhiSquared = 0.0;
                double mPhiSquared = 0.0;
                double lambdaMode = lambda[mode];

                for (int i = 0; i < rows; i++)
                {
                    double residual = kPhi[i, mode] - lambdaMode * mPhi[i, mode];
                    residualSquared += residual * residual;
                    kPhiSquared += kPhi[i, mode] * kPhi[i, mode];
                    mPhiSquared += mPhi[i, mode] * mPhi[i, mode];
                }

                double residualNorm = Math.Sqrt(residualSquared);
                double kPhiNorm = Math.Sqrt(kPhiSquared);
                double mPhiNorm = Math.Sqrt(mPhiSquared);
                double denominator = kPhiNorm + Math.Abs(lambdaMode) * mPhiNorm + 1e-30;
                double relativeResidual = residualNorm / denominator;

                // The lock serialises updates of the shared maximum when modes run in parallel.
                lock (locker)
                {
                    if (relativeResidual > maxResidual)
                        maxResidual = relativeResidual;
                }
            };

            if (useParallel && numberOfModes > 1)
            {
                Parallel.For(0, numberOfModes, computeMode);
            }
            else
            {
                for (int mode = 0; mode < numberOfModes; mode++)
                    computeMode(mode);
            }

            return maxResidual;
        }

        /// <summary>
        /// Returns a copy, so the column can be passed to a solver without aliasing the block.
        /// </summary>
        private double[] GetColumn(double[,] a, int rows, int col)
        {
            double[] column = new double[rows];
            for (int i = 0; i < rows; i++)
                column[i] = a[i, col];
            return column;
        }

        private void SetColumn(double[,] a, double[] v, int rows, int col)
        {
            for (int i = 0; i < rows; i++)
                a[i, col] = v[i];
        }

        private void CopyVector(double[] source, double[] target, int n)
        {
            for (int i = 0; i < n; i++)
                target[i] = source[i];
        }

        private void ScaleVector(double[] x, double scale, int n)
        {
            for (int i = 0; i < n; i++)
                x[i] *= scale;
        }

        /// <summary>
        /// Uses only the first n entries, so arrays longer than n are accepted.
        /// </summary>
        private double Dot(double[] a, double[] b, int n)
        {
            double sum = 0.0;
            for (int i = 0; i < n; i++)
                sum += a[i] * b[i];
            return sum;
        }

        #endregion

        #region Subspace iteration

        /// <summary>
        /// Subspace iteration on a block of reqModes + 8 vectors (at most N). Each sweep forms Z =
        /// K⁻¹ M X, projects K and M onto Z, solves the small dense generalized problem and rotates
        /// X = Z Q. It stops when both the eigenvalue change and the residual of the requested
        /// modes meet their tolerances, or at MaxIterations. The size comes from K.N and solves use
        /// K.Solve, so the FactorizeK and SolveK delegates play no part here.
        /// </summary>
        private EigenSolverResult SolveBySparseSubspaceIteration2(EigenSolverInput input)
        {
            MatrixManager.SparseMatrix K = input.K;
            MatrixManager.SparseMatrix M = input.M;
            int reqModes = input.NumberOfModes;
            double tolerance = input.EigenTolerance;
            int maxIterations = input.MaxIterations;
            int nSize = K.N;
            // For example, 10 modes in 1000 DOFs give an 18-vector subspace, and 10 modes in 12
            // DOFs give 12.
            int subspaceDim = Math.Min(nSize, reqModes + 8);

            double[,] X = new double[nSize, subspaceDim];
            double[,] Z = new double[nSize, subspaceDim];
            double[,] MX = new double[nSize, subspaceDim];
            double[,] Kbar = new double[subspaceDim, subspaceDim];
            double[,] Mbar = new double[subspaceDim, subspaceDim];
            double[] eigenValues = new double[subspaceDim];
            double[] eigenValuesOld = new double[subspaceDim];

            // Starting vectors use the fixed seed 42 rather than input.RandomSeed, with all
            // entries in [0, 1).
            InitializeStartingVectors(X, nSize, subspaceDim);

            bool converged = false;
            int iter = 0;
            double eigenError = 1.0;
            double residualError = 1.0;
            double reportedError = 1.0;

            while (!converged && iter < maxIterations)
            {
                iter++;

                MultiplySparseByDense(M, X, MX, nSize, subspaceDim);

                for (int j = 0; j < subspaceDim; j++)
                {
                    double[] rhs = GetColumn(MX, nSize, j);
                    double[] lhs = new double[nSize];
                    // Each column is solved independently through the sparse matrix's own Solve.
                    SolveLinearSystemDummy(K, rhs, lhs);
                    SetColumn(Z, lhs, nSize, j);
                }

                // Since K Z = M X, the product Zᵀ(M X) equals Zᵀ K Z, so the projected stiffness
                // needs no multiplication by K.
                MultiplyTransposeDenseByDense(Z, MX, Kbar, nSize, subspaceDim);
                // The MX buffer is overwritten with M Z here; M X is no longer needed after Kbar
                // has been formed.
                MultiplySparseByDense(M, Z, MX, nSize, subspaceDim);
                MultiplyTransposeDenseByDense(Z, MX, Mbar, nSize, subspaceDim);

                double[,] reducedVectors;
                SolveDenseGeneralizedEigenproblem(Kbar, Mbar, out eigenValues, out reducedVectors);
                // No sorting is applied on this path: the first reqModes columns and eigenvalues
                // are taken in the order the dense solver returns them.
                MultiplyDenseByDense(Z, reducedVectors, X, nSize, subspaceDim, subspaceDim);

                // Only the error output is used afterwards; converged is assigned again further
                // down from both criteria.
                converged = CheckConvergence(eigenValues, eigenValuesOld, reqModes, tolerance, out eigenError);

                double[,] mPhi;
                Compute_mX(X, nSize, subspaceDim, input.MultiplyMass, input.UseParallelLoops, out mPhi);
                residualError = ComputeMaxResidualError(input.K, X, mPhi, eigenValues, nSize, reqModes, input.UseParallelLoops);

                double error = double.IsInfinity(eigenError) ? residualError : Math.Max(eigenError, residualError);
                // The first iteration is always reported as 1.0, because eigenValuesOld still
                // holds zeros.
                if (iter == 1)
                    error = 1.0;

                reportedError = input.ReportErrorAsPercentage ? 100.0 * error : error;
                ReportError(input, iter, reportedError);

                double progress = 100.0 * iter / Math.Max(1.0, input.MaxIterations);
                if (progress > 95.0)
                    progress = 95.0;
                ReportProgress(input, progress);

                bool eigenConverged = !double.IsInfinity(eigenError) && eigenError <= input.EigenTolerance;
                bool residualConverged = residualError <= input.ResidualTolerance;
                converged = eigenConverged & residualConverged;

                // The previous eigenvalues are stored for the next sweep's eigenvalue test.
                Array.Copy(eigenValues, eigenValuesOld, subspaceDim);
            }

            _program.LogAnalysisEvent_RaiseEvent(string.Format("modesFound {0}, Iterations={1}, MaxIterations={2}", reqModes, iter, input.MaxIterations));
            _program.LogAnalysisEvent_RaiseEvent(string.Format("eigenError={0}, EigenTolerance={1}", eigenError, input.EigenTolerance));
            _program.LogAnalysisEvent_RaiseEvent(string.Format("residualError={0}, ResidualTolerance={1}", residualError, input.ResidualTolerance));

            // Truncates to the requested modes; the extra subspace vectors serve only to speed up
            // convergence.
            Array.Resize(ref eigenValues, reqModes);

            AnalysisStateExitEnum state = converged ? AnalysisStateExitEnum.Converged : AnalysisStateExitEnum.NotConverged;
            double[] eigVal = new double[reqModes];
            double[,] eigVec = new double[nSize, reqModes];
            double[] phi = new double[nSize];

            // Mass normalization of the requested modes
            for (int mode = 0; mode < reqModes; mode++)
            {
                eigVal[mode] = eigenValues[mode];

                for (int i = 0; i < nSize; i++)
                    phi[i] = X[i, mode];

                double[] mPhi = MultiplySparseMatrixVector(input.M, phi, nSize, input.UseParallelLoops);
                double modalMass = 0.0;
                for (int i = 0; i < nSize; i++)
                    modalMass += phi[i] * mPhi[i];
                // Holds 1 / sqrt(xᵀMx), so the multiplication below gives unit modal mass with
                // respect to input.M.
                modalMass = 1.0 / Math.Sqrt(modalMass);

                for (int i = 0; i < nSize; i++)
                    eigVec[i, mode] = X[i, mode] * modalMass;
            }

            EigenSolverResult result = BuildResult(input, eigVal, eigVec, reqModes, iter, state);
            result.Converged = converged;
            // Only this method fills the final error fields; the other methods leave them at 0.
            result.FinalEigenError = eigenError;
            result.FinalResidualError = residualError;
            result.FinalReportedError = reportedError;
            return result;
        }

        /// <summary>
        /// Result = S·D for a compressed-column S, q columns at a time. Result is cleared first
        /// because the scatter adds into it and the caller reuses the buffer.
        /// </summary>
        private static void MultiplySparseByDense(MatrixManager.SparseMatrix S, double[,] D, double[,] Result, int n, int q)
        {
            Array.Clear(Result, 0, Result.Length);

            for (int j = 0; j < q; j++)
            {
                for (int col = 0; col < n; col++)
                {
                    double value = D[col, j];
                    if (value == 0.0)
                        continue;

                    int end = S.Ap[col + 1];
                    for (int k = S.Ap[col]; k < end; k++)
                        Result[S.Ai[k], j] += S.Ax[k] * value;
                }
            }
        }

        /// <summary>
        /// Result = Aᵀ B for two n × q blocks, giving a q × q matrix.
        /// </summary>
        private static void MultiplyTransposeDenseByDense(double[,] A, double[,] B, double[,] Result, int n, int q)
        {
            for (int i = 0; i < q; i++)
            {
                for (int j = 0; j < q; j++)
                {
                    double sum = 0.0;
                    for (int k = 0; k < n; k++)
                        sum += A[k, i] * B[k, j];
                    Result[i, j] = sum;
                }
            }
        }

        /// <summary>
        /// Result = A B. Result must be a different array from A and B, because entries are written
        /// while A and B are still being read.
        /// </summary>
        private static void MultiplyDenseByDense(double[,] A, double[,] B, double[,] Result, int rowsA, int colsA, int colsB)
        {
            for (int i = 0; i < rowsA; i++)
            {
                for (int j = 0; j < colsB; j++)
                {
                    double sum = 0.0;
                    for (int k = 0; k < colsA; k++)
                        sum += A[i, k] * B[k, j];
                    Result[i, j] = sum;
                }
            }
        }

        /// <summary>
        /// Relative change of the first numModes eigenvalues against the previous sweep; it returns
        /// false at the first mode above tol, or when an eigenvalue is exactly zero. error holds
        /// the value for the last mode examined, not the maximum: with tol 1e-8, values 1e-10 then
        /// 1e-6 stop with error = 1e-6. A zero eigenvalue leaves the previous mode's value, or 1.0
        /// if it is the first mode.
        /// </summary>
        private static bool CheckConvergence(double[] curr, double[] prev, int numModes, double tol, out double error)
        {
            error = 1.0;
            for (int i = 0; i < numModes; i++)
            {
                if (curr[i] == 0.0)
                    return false;

                error = Math.Abs((curr[i] - prev[i]) / curr[i]);
                if (error > tol)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The fixed seed makes every call produce the same block.
        /// </summary>
        private static void InitializeStartingVectors(double[,] X, int n, int q)
        {
            Random rnd = new Random(42);
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < q; j++)
                    X[i, j] = rnd.NextDouble();
            }
        }

        /// <summary>
        /// Delegates to the sparse matrix's own Solve and passes lhs by reference.
        /// </summary>
        private static void SolveLinearSystemDummy(MatrixManager.SparseMatrix K, double[] rhs, double[] lhs)
        {
            K.Solve(rhs, ref lhs);
        }

        /// <summary>
        /// Reduces K q = λ M q to a standard problem through the spectral decomposition of M read
        /// from EigenProblem, with eigenvalues on the diagonal of [0] and eigenvectors in [1]. With
        /// T = V D^(-1/2), the reduced matrix Tᵀ K T is solved, and eigenvectors map back as T W,
        /// which makes them M-orthonormal. The Italian messages wrap failures of the dense solver
        /// and report a mass matrix that is not positive definite.
        /// </summary>
        private static void SolveDenseGeneralizedEigenproblem(double[,] K, double[,] M, out double[] eigenvalues, out double[,] eigenVectors)
        {
            Matrix stiffness = new Matrix(K);
            Matrix mass = new Matrix(M);
            Matrix[] massEigen;
            Matrix[] reducedEigen;

            try
            {
                massEigen = mass.EigenProblem();
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException(string.Concat("(EigenSolver.GeneralizedEigenProblem): Si è verificato il seguente problema nella determinazione degli autovalori/autovettori della matrice parametro:", "\n[", ex.Message, "]"));
            }

            Matrix invSqrtMass = new Matrix(stiffness.R, stiffness.C, false);
            for (int i = 0; i < mass.R; i++)
            {
                // Every eigenvalue of the reduced mass matrix must be strictly positive, since its
                // inverse square root scales the transformation.
                if (massEigen[0][i, i] <= 0.0)
                    throw new ArgumentException("(EigenSolver.GeneralizedEigenProblem): La matrice passata come argomento non è definita positiva.");
                invSqrtMass[i, i] = 1.0 / Math.Sqrt(massEigen[0][i, i]);
            }

            Matrix transform = massEigen[1] * invSqrtMass;
            Matrix reduced = ~transform * stiffness * transform;

            try
            {
                reducedEigen = reduced.EigenProblem();
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException(string.Concat("(EigenSolver.GeneralizedEigenProblem): Si è verificato il seguente problema nella determinazione degli autovalori/autovettori:", "\n[", ex.Message, "]"));
            }

            eigenvalues = new double[stiffness.R];
            for (int i = 0; i < stiffness.R; i++)
                eigenvalues[i] = reducedEigen[0][i, i];

            // Back-transforms the reduced eigenvectors with the same V D^(-1/2) used to build the
            // reduced matrix.
            Matrix vectors = massEigen[1] * invSqrtMass * reducedEigen[1];
            eigenVectors = (double[,])vectors;
        }

        /// <summary>
        /// Block inverse subspace iteration driven entirely by the input's delegates. It factors K
        /// once, then repeatedly solves K Z = M X for the whole block, projects, regularizes and
        /// symmetrizes the reduced matrices, solves the small generalized problem, sorts it
        /// ascending and rotates X = Z Q. It stops on convergence, at MaxIterations, or when the
        /// dense solver throws; the last rotated block is kept in that case.
        /// </summary>
        private EigenSolverResult SolveBySparseBlockInverseSubspace2(EigenSolverInput input)
        {
            int nSize = input.NumberOfDofs;
            int reqModes = input.NumberOfModes;
            // The size is reqModes plus the larger of ExtraVectors and half of reqModes, at least
            // 2·reqModes and at most N. With 10 modes, ExtraVectors 20 gives 30, and ExtraVectors
            // 0 gives 15, which is raised to 20; with 3 modes in 4 DOFs the result is capped at 4.
            int subspaceDim = reqModes + Math.Max(input.ExtraVectors, reqModes / 2);
            if (subspaceDim < 2 * reqModes)
                subspaceDim = Math.Min(2 * reqModes, nSize);
            if (subspaceDim > nSize)
                subspaceDim = nSize;

            Log(input, string.Format("Inizio Subspace Iteration Robusta: DOFs={0}, Modi={1}, Sottospazio={2}", nSize, reqModes, subspaceDim));

            // A failed factorization returns SingularMatrix before any iteration.
            if (input.FactorizeK() != 0)
            {
                Log(input, "ERRORE CRITICO: Fattorizzazione di K fallita. Possibile labilità o matrice singolare.");
                return BuildFailedResult(input, 0, AnalysisStateExitEnum.SingularMatrix);
            }

            double[,] X = BuildInitialSubspace(nSize, subspaceDim, input.RandomSeed, input.UseParallelLoops);
            double[,] MX;
            double[] eigenValuesOld = null;
            double[] eigenValues = new double[subspaceDim];
            bool converged = false;
            int iter = 0;
            double eigenError = double.PositiveInfinity;
            double residualError = double.PositiveInfinity;

            while (iter < input.MaxIterations && !converged)
            {
                iter++;

                // MX is computed through the MultiplyMass delegate, so by default the linear
                // system's scratch vectors are reused for each column.
                Compute_mX(X, nSize, subspaceDim, input.MultiplyMass, input.UseParallelLoops, out MX);

                // Solve K * Z = M * X
                double[,] Z = new double[nSize, subspaceDim];
                for (int j = 0; j < subspaceDim; j++)
                {
                    double[] rhs = GetColumn(MX, nSize, j);
                    double[] solution = input.SolveK(rhs);
                    if (solution == null || solution.Length < nSize)
                    {
                        Log(input, string.Format("ERRORE: Soluzione lineare fallita all'iterazione {0}.", iter));
                        return BuildFailedResult(input, iter, AnalysisStateExitEnum.SingularMatrix);
                    }
                    SetColumn(Z, solution, nSize, j);
                }

                // Projected matrices: Kbar = Z^T * M * X, Mbar = Z^T * M * Z
                double[,] MZ;
                Compute_mX(Z, nSize, subspaceDim, input.MultiplyMass, input.UseParallelLoops, out MZ);

                double[,] kReducedData = new double[subspaceDim, subspaceDim];
                // Because K Z = M X, the product Zᵀ·MX equals Zᵀ K Z.
                MultiplyTransposeDenseByDense(Z, MX, kReducedData, nSize, subspaceDim);
                double[,] mReducedData = new double[subspaceDim, subspaceDim];
                MultiplyTransposeDenseByDense(Z, MZ, mReducedData, nSize, subspaceDim);

                Matrix Kbar = ToMatrix(kReducedData, subspaceDim, subspaceDim);
                Matrix Mbar = ToMatrix(mReducedData, subspaceDim, subspaceDim);

                // Regularization and symmetrization
                double maxDiagonal = 0.0;
                for (int i = 0; i < subspaceDim; i++)
                {
                    if (Math.Abs(Mbar[i, i]) > maxDiagonal)
                        maxDiagonal = Math.Abs(Mbar[i, i]);
                }
                // The diagonal shift is relative to the largest reduced-mass diagonal so it scales
                // with the units of M; only an all-zero diagonal gets the absolute shift 1e-14.
                // Example: a largest diagonal of 1e3 gives a shift of 1e-9.
                double shift = maxDiagonal > 0.0 ? 1e-12 * maxDiagonal : 1e-14;

                // Only the reduced mass receives the diagonal shift. Off-diagonal pairs of both
                // matrices are replaced by their average, so the generalized solver receives
                // exactly symmetric input.
                for (int i = 0; i < subspaceDim; i++)
                {
                    Mbar[i, i] = Mbar[i, i] + shift;
                    for (int j = i + 1; j < subspaceDim; j++)
                    {
                        double mAverage = 0.5 * (Mbar[i, j] + Mbar[j, i]);
                        Mbar[i, j] = mAverage;
                        Mbar[j, i] = mAverage;
                        double kAverage = 0.5 * (Kbar[i, j] + Kbar[j, i]);
                        Kbar[i, j] = kAverage;
                        Kbar[j, i] = kAverage;
                    }
                }

                Matrix[] eigenPairs;
                try
                {
                    // An exception breaks out of the loop. X then still holds the previous sweep's
                    // vectors, or the random start on the first sweep, in which case eigenValues
                    // is still all zeros and BuildResult reports NaN frequencies.
                    eigenPairs = Kbar.GeneralizedEigenProblem(Mbar);
                }
                catch (Exception ex)
                {
                    Log(input, string.Format("WARNING: GeneralizedEigenProblem fallito all'iterazione {0}: {1}. Interruzione e restituzione dell'ultima approssimazione valida.", iter, ex.Message));
                    break;
                }

                Matrix lambda = eigenPairs[0];
                Matrix Q = eigenPairs[1];
                // Sorting ascending puts the lowest eigenvalues, and their vectors, in the first
                // reqModes positions, which are the ones tested and returned.
                SortEigenPairs(lambda, Q, subspaceDim, subspaceDim);

                X = MultiplyBlockBySmallMatrix(Z, Q, nSize, subspaceDim, subspaceDim, input.UseParallelLoops);
                eigenValues = ExtractDiagonal(lambda, subspaceDim);

                // The eigenvalue change is available only from the second sweep; until then
                // eigenError stays infinite and only the residual is reported.
                if (eigenValuesOld != null)
                    eigenError = ComputeEigenvalueError(eigenValuesOld, eigenValues, reqModes);

                Compute_mX(X, nSize, subspaceDim, input.MultiplyMass, input.UseParallelLoops, out MX);
                // The residual is evaluated on the rotated block, for the requested modes only.
                residualError = ComputeMaxResidualError(input.K, X, MX, eigenValues, nSize, reqModes, input.UseParallelLoops);

                double error = double.IsInfinity(eigenError) ? residualError : Math.Max(eigenError, residualError);
                double reportedError = input.ReportErrorAsPercentage ? 100.0 * error : error;
                ReportError(input, iter, reportedError);

                double progress = 100.0 * iter / Math.Max(1.0, input.MaxIterations);
                if (progress > 95.0)
                    progress = 95.0;
                ReportProgress(input, progress);

                // The test needs at least two sweeps, matching the infinite eigenError of the
                // first.
                if (iter > 1 && eigenError <= input.EigenTolerance && residualError <= input.ResidualTolerance)
                    converged = true;

                // A clone is needed because the next sweep assigns a new array to eigenValues, and
                // the comparison needs the old values kept separate.
                eigenValuesOld = (double[])eigenValues.Clone();
            }

            // Mass normalization of the requested modes
            double[] phi = new double[nSize];
            double[] mPhi = new double[nSize];
            for (int mode = 0; mode < reqModes; mode++)
            {
                for (int i = 0; i < nSize; i++)
                    phi[i] = X[i, mode];

                // The sparse input.M is used here, while the iteration used the delegate; the
                // returned shapes therefore have unit modal mass with respect to input.M.
                mPhi = MultiplySparseMatrixVector(input.M, phi, nSize, input.UseParallelLoops);
                double modalMass = 0.0;
                for (int i = 0; i < nSize; i++)
                    modalMass += phi[i] * mPhi[i];
                modalMass = Math.Sqrt(modalMass);

                for (int i = 0; i < nSize; i++)
                    X[i, mode] = phi[i] / modalMass;
            }

            AnalysisStateExitEnum state = converged ? AnalysisStateExitEnum.Converged : AnalysisStateExitEnum.NotConverged;
            if (!converged)
                Log(input, string.Format("WARNING: Convergenza non raggiunta in {0} iterazioni. EigenErr: {1:E2}, ResErr: {2:E2}", iter, eigenError, residualError));
            else
                Log(input, string.Format("Convergenza raggiunta in {0} iterazioni.", iter));

            // BuildResult copies only the first reqModes eigenvalues and columns of X.
            return BuildResult(input, eigenValues, X, reqModes, iter, state);
        }

        #endregion

        /// <summary>
        /// Caller-supplied description of the problem and its options; ValidateInput and
        /// PrepareDefaultDelegates overwrite several of these fields in place during Solve.
        /// </summary>
        public class EigenSolverInput
        {
            public Program Prog;
            public ModelLibrary.Collections Collections;
            public MatrixManager.LinearSystem LS;
            public Objects.Analyses.Analysis Analysis;
            public MatrixManager.SparseMatrix K;
            public MatrixManager.SparseMatrix M;
            public int NumberOfDofs;
            public int NumberOfModes;
            /// <summary>
            /// Must return 0 on success; any other value is treated as a singular matrix.
            /// </summary>
            public Func<int> FactorizeK;
            /// <summary>
            /// Receives M·x and must return K⁻¹ of it with at least NumberOfDofs entries; a null or
            /// shorter array is treated as a failure.
            /// </summary>
            public Func<double[], double[]> SolveK;
            /// <summary>
            /// Called as (x, y) and must write M·x into the preallocated y.
            /// </summary>
            public Action<double[], double[]> MultiplyMass;
            /// <summary>
            /// Receives the iteration number and the error, which is already multiplied by 100 when
            /// ReportErrorAsPercentage is set.
            /// </summary>
            public Action<int, double> ErrorCallback;
            public Action<double> ProgressCallback;
            public Action<string> LogCallback;
            public EigenSolverMethod Method = EigenSolverMethod.SparseBlockInverseSubspace;
            public int MaxIterations = 120;
            /// <summary>
            /// Read only by the block inverse subspace method when sizing its subspace; negative
            /// values are raised to 0.
            /// </summary>
            public int ExtraVectors = 20;
            /// <summary>
            /// Seeds the starting vectors of both inverse iterations and of the block inverse
            /// subspace method.
            /// </summary>
            public int RandomSeed = 12345;
            public double EigenTolerance = 1e-08;
            public double ResidualTolerance = 1e-06;
            /// <summary>
            /// The minimum modal mass a deflated vector must keep to be accepted by
            /// MassOrthogonalizeAndNormalize.
            /// </summary>
            public double OrthogonalityTolerance = 1e-12;
            public bool UseParallelLoops = true;
            public bool ReportErrorGraph = true;
            public bool ReportErrorAsPercentage = true;
            public bool WriteWarnings = true;
        }

        /// <summary>
        /// Output of one solve: arrays are sized to the modes actually returned, vectors are stored
        /// as columns, and frequencies are NaN wherever the eigenvalue is not positive.
        /// </summary>
        public class EigenSolverResult
        {
            public double[] EigenValues;
            public double[,] EigenVectors;
            public double[] CircularFrequencies;
            public double[] FrequenciesHz;
            public int NumberOfModes;
            public int NumberOfDofs;
            public int Iterations;
            public bool Converged;
            public AnalysisStateExitEnum State;
            public double FinalEigenError;
            public double FinalResidualError;
            public double FinalReportedError;

            /// <summary>
            /// Places the eigenvalues on the diagonal of a square Matrix and copies the vectors
            /// column by column; frequencies, state and error fields are not carried over.
            /// </summary>
            public EigenResult CopyToLegacyArrays()
            {
                EigenResult legacy = new EigenResult();
                legacy.EigenValues = new Matrix(NumberOfModes, NumberOfModes, false);
                legacy.EigenVectors = new Matrix(NumberOfDofs, NumberOfModes, false);

                for (int mode = 0; mode < NumberOfModes; mode++)
                {
                    legacy.EigenValues[mode, mode] = EigenValues[mode];
                    for (int i = 0; i < NumberOfDofs; i++)
                        legacy.EigenVectors[i, mode] = EigenVectors[i, mode];
                }

                return legacy;
            }
        }

        /// <summary>
        /// Solve maps each value to one solving method; SparseBlockInverseSubspace is the default
        /// in EigenSolverInput.
        /// </summary>
        public enum EigenSolverMethod
        {
            InverseIterationLegacyLike = 0,
            InverseIterationMassOrthogonal = 1,
            SparseBlockInverseSubspace = 2,
            SparseSubspaceIteration = 3,
        }
    }
}
