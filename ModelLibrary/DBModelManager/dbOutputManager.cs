using System;
using System.Collections.Generic;
using System.Linq;
using DBManagement;
using EventLoggerAndDebug;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using Objects.ComputationalElements;
using Objects.ElementStates;
using Objects.NodeStates;
using Objects.Section;
using UtilityLibrary;
using UtilityLibrary.Tipi;

namespace DBModelManager
{
    /// <summary>
    /// Reads the results the solver stored in the results database (DBManagement.DatabaseManager)
    /// of the model in use: element states of a step (loaded back into the elements), modal
    /// values, pushover curves, the histories of springs and frame sections (records of the
    /// element states table).
    /// </summary>
    public static class dbOutputManager
    {
        public delegate void EndTaskEventHandler();
        public delegate void LogAnalysisEventHandler(string val);
        public delegate void ProgressAnalysisEventHandler(double val);
        public delegate void GetObjectStatusRequestEventHandler(int AnalysisKey, int Combination, int Step, ResponseTypeEnum ResponseType, bool showWaitBar, bool envelope);
        public delegate void LoadResultsAdapticAnalysisRequestEventHandler(int AnalysisKey, int Combination, int Step);

        public static event EndTaskEventHandler EndTaskEvent;
        public static event LogAnalysisEventHandler LogAnalysisEvent;
        public static event ProgressAnalysisEventHandler ProgressAnalysisEvent;
        /// <summary>Raised to have the states of a step loaded (the program opens its wait window).</summary>
        public static event GetObjectStatusRequestEventHandler GetObjectStatusRequestEvent;
        /// <summary>Raised when the step ran on the external solver and its states are still in its output files.</summary>
        public static event LoadResultsAdapticAnalysisRequestEventHandler LoadResultsAdapticAnalysisRequestEvent;

        static DatabaseBase Database
        {
            get
            {
                if (DatabaseManager.database == null)
                    DatabaseManager.Init(Model.GetIstance().DBresults);
                return DatabaseManager.database;
            }
        }

        /// <summary>
        /// Asks for the states of a step: from the external solver's files when it ran there and
        /// the database has none yet, else through the program's wait window; with no one
        /// listening they are loaded at once.
        /// </summary>
        public static void GetObjectStatusRequest(int analysisKey, int combination, int step, ResponseTypeEnum responseType, bool showWaitBar, bool envelope)
        {
            if (Software.Solver == SolverEnum.Adaptic && LoadResultsAdapticAnalysisRequestEvent != null
                && Database.Select<NodeState>(DatabaseBase.Tables.NodeStates, analysisKey, combination, step).Count == 0)
                LoadResultsAdapticAnalysisRequestEvent(analysisKey, combination, step);
            else if (GetObjectStatusRequestEvent != null)
                GetObjectStatusRequestEvent(analysisKey, combination, step, responseType, showWaitBar, envelope);
            else
                GetObjectStatus(analysisKey, combination, step, responseType, showWaitBar, false, envelope);
        }

        /// <summary>
        /// Loads the stored states of a step into the elements, the springs of the trusses and
        /// interfaces and the frame sections of the model in use (the frame response windows read
        /// the sections' states; intStresses is not needed for them, the program passes false).
        /// With envelope each component of an element keeps the larger in absolute value of its
        /// current state and the stored one.
        /// </summary>
        public static void GetObjectStatus(int analysisKey, int combination, int step, ResponseTypeEnum responseType, bool showWaitBar, bool intStresses, bool envelope)
        {
            Collections c = Model.GetIstance().Collections;
            var states = Database.Select<ElementState>(DatabaseBase.Tables.ElementStates, analysisKey, combination, step)
                .Select(s => new KeyValuePair<ComputationalElement, ElementState>(Owner(c, s), s))
                .Concat(Database.Select<NodeState>(DatabaseBase.Tables.NodeStates, analysisKey, combination, step)
                .Select(n => new KeyValuePair<ComputationalElement, ElementState>(c.NodeC.Get(n.NodeKey), new ElementState(n.NodeKey, 6) { U = n.U, F = n.Reactions })))
                .Where(p => p.Key != null).ToList();
            LogAnalysisEvent?.Invoke("Loading " + responseType + ": " + states.Count + " states of analysis " + analysisKey + ", combination " + combination + ", step " + step);
            for (int i = 0; i < states.Count; i++)
            {
                ComputationalElement el = states[i].Key;
                ElementState state = states[i].Value;
                el.Status = envelope && el.Status != null && el.Status.GetType() == state.GetType() ? Envelope(el.Status, state) : Copy(state);
                if (showWaitBar && i % 100 == 0)
                    ProgressAnalysisEvent?.Invoke((double)i / states.Count);
            }
            foreach (SpringStateDBclass s in Database.Select<SpringStateDBclass>(DatabaseBase.Tables.ElementStates, analysisKey, combination, step))
                if (c.TryGetElement(s.ElementKey, s.ElementType) is ComputationalElement el && Springs(el, s.SpringPurpose) is Spring[] springs && s.SpringIndex < springs.Length)
                    s.SetSpring(ref springs[s.SpringIndex], false);
            foreach (FrameSectionState s in Database.Select<FrameSectionState>(DatabaseBase.Tables.ElementStates, analysisKey, combination, step))
            {
                FrameSection fs = c.FrameSections.Get(s.ParentKey);
                if (fs != null)
                    fs.Status = s;
            }
            if (showWaitBar)
                ProgressAnalysisEvent?.Invoke(1);
            EndTaskEvent?.Invoke();
        }

        static ComputationalElement Owner(Collections c, ElementState s)
        {
            switch (s)
            {
                case QuadState _: return c.Quads.Get(s.ElementKey);
                case VertexState _: return c.Vertices.Get(s.ElementKey);
                case SolidState _: return c.Solids.Get(s.ElementKey);
                case FrameState _: return c.Frames.Get(s.ElementKey);
                default: return null;
            }
        }

        static ElementState Copy(ElementState s)
        {
            return (ElementState)BaseObject.CopyFrom(s);
        }

        static ElementState Envelope(ElementState current, ElementState s)
        {
            ElementState e = Copy(s);
            for (int i = 0; i < Math.Min(e.U.Length, current.U.Length); i++)
                if (Math.Abs(current.U[i]) > Math.Abs(e.U[i])) e.U[i] = current.U[i];
            for (int i = 0; i < Math.Min(e.F.Length, current.F.Length); i++)
                if (Math.Abs(current.F[i]) > Math.Abs(e.F[i])) e.F[i] = current.F[i];
            return e;
        }

        /// <summary>
        /// Values of mode (1-based) of a modal analysis; null when they are not stored.
        /// </summary>
        public static void GetModalValues(int analysisKey, int mode, out ModalValues modalValues)
        {
            modalValues = Database.Select<ModalValues>(DatabaseBase.Tables.ModalValues, analysisKey, 1, mode).FirstOrDefault();
        }

        /// <summary>
        /// Capacity curve of a pushover at a model point, step by step: the displacement of the
        /// point and the base shear, both along direction.
        /// </summary>
        public static void GetPushOverDataFromDB(int analysisKey, int combination, int modelPointKey, Vector3 direction, out double[] displacements, out double[] forces)
        {
            List<PushOverValues> points = Database.Select<PushOverValues>(DatabaseBase.Tables.PushOverValues, analysisKey, combination)
                .Where(p => p.ModelPointKey == modelPointKey).OrderBy(p => p.Step).ToList();
            displacements = points.Select(p => p.Ux * direction.X + p.Uy * direction.Y + p.Uz * direction.Z).ToArray();
            forces = points.Select(p => p.Fx * direction.X + p.Fy * direction.Y + p.Fz * direction.Z).ToArray();
        }

        /// <summary>
        /// History (steps 0 to stepMax) of spring index of purpose purpose of an element.
        /// </summary>
        public static List<SpringStateDBclass> GetSpringStates(int analysisKey, int combination, int stepMax, int elementKey, ElementTypeEnum elementType, SpringPurposeEnum purpose, int index)
        {
            return Database.Select<SpringStateDBclass>(DatabaseBase.Tables.ElementStates, analysisKey, combination)
                .Where(s => s.Step <= stepMax && s.ElementKey == elementKey && s.ElementType == elementType && s.SpringPurpose == purpose && s.SpringIndex == index)
                .OrderBy(s => s.Step).ToList();
        }

        /// <summary>
        /// Sets the springs of purpose purpose of el to their stored state at step (at most stepMax).
        /// </summary>
        public static void UpdateSpringStates(int analysisKey, int combination, int step, int stepMax, ref ComputationalElement el, SpringPurposeEnum purpose)
        {
            Spring[] springs = Springs(el, purpose);
            int key = el.Key;
            ElementTypeEnum type = el.TypeElem;
            foreach (SpringStateDBclass s in Database.Select<SpringStateDBclass>(DatabaseBase.Tables.ElementStates, analysisKey, combination, Math.Min(step, stepMax))
                .Where(s => s.ElementKey == key && s.ElementType == type && s.SpringPurpose == purpose && s.SpringIndex < springs.Length))
            {
                Spring spring = springs[s.SpringIndex];
                spring.F = s.F;
                spring.U = s.U;
                spring.Phase = s.Phase;
            }
        }

        static Spring[] Springs(ComputationalElement el, SpringPurposeEnum purpose)
        {
            if (el is Truss truss)
                return new[] { truss.Spring };
            switch (purpose)
            {
                case SpringPurposeEnum.SlidStress: return el.GetSlid();
                case SpringPurposeEnum.SlidOutOfPlanStress: return el.GetSlidOutPlan();
                default: return el.GetTrasv();
            }
        }

        /// <summary>
        /// History (steps 0 to stepMax) of the frame section sectionKey.
        /// </summary>
        public static List<FrameSectionState> GetFrameSectionStates(int analysisKey, int combination, int stepMax, int sectionKey)
        {
            return Database.Select<FrameSectionState>(DatabaseBase.Tables.ElementStates, analysisKey, combination)
                .Where(s => s.Step <= stepMax && s.ParentKey == sectionKey).OrderBy(s => s.Step).ToList();
        }

        /// <summary>
        /// Quantity dof of a fiber (spring) along its stored history.
        /// </summary>
        public static double[] GetValues(Spring fiber, ResponseTypeEnum dof, List<SpringStateDBclass> states)
        {
            switch (dof)
            {
                case ResponseTypeEnum.TrussForce: return states.Select(s => s.F).ToArray();
                case ResponseTypeEnum.TrussDisplacement: return states.Select(s => s.U).ToArray();
                case ResponseTypeEnum.TrussStress: return states.Select(s => fiber.Area != 0 ? s.F / fiber.Area : 0).ToArray();
                case ResponseTypeEnum.TrussStrain: return states.Select(s => fiber.Length != 0 ? s.U / fiber.Length : 0).ToArray();
                case ResponseTypeEnum.TrussPhase: return states.Select(s => (double)s.Phase).ToArray();
                default: throw new ArgumentOutOfRangeException(nameof(dof), dof, "Not a fiber response");
            }
        }

        /// <summary>
        /// Quantity dof of a frame section along its stored history: displacements, damage
        /// factors, generalized deformations (axial strain, curvatures, twist) and forces (N, My,
        /// Mz, Mt).
        /// </summary>
        public static double[] GetValues(ResponseTypeEnum dof, List<FrameSectionState> states)
        {
            Func<FrameSectionState, double> f;
            switch (dof)
            {
                case ResponseTypeEnum.DisplacementsX: f = s => s.DisplacementsSx[0]; break;
                case ResponseTypeEnum.DisplacementsY: f = s => s.DisplacementsSx[1]; break;
                case ResponseTypeEnum.DisplacementsZ: f = s => s.DisplacementsSx[2]; break;
                case ResponseTypeEnum.FrameBetaX: f = s => s.BetaX; break;
                case ResponseTypeEnum.FrameBetaY: f = s => s.BetaY; break;
                case ResponseTypeEnum.FrameBetaZ: f = s => s.BetaZ; break;
                case ResponseTypeEnum.FrameBetaT: f = s => s.BetaT; break;
                case ResponseTypeEnum.SectionDeformation: f = s => s.Deformations[0]; break;
                case ResponseTypeEnum.FrameCurvaY: f = s => s.Deformations[1]; break;
                case ResponseTypeEnum.FrameCurvaZ: f = s => s.Deformations[2]; break;
                case ResponseTypeEnum.FrameCurvaT: f = s => s.Deformations[3]; break;
                case ResponseTypeEnum.FrameN: f = s => s.Forces[0]; break;
                case ResponseTypeEnum.FrameMy: f = s => s.Forces[1]; break;
                case ResponseTypeEnum.FrameMz: f = s => s.Forces[2]; break;
                case ResponseTypeEnum.FrameMt: f = s => s.Forces[3]; break;
                default: throw new ArgumentOutOfRangeException(nameof(dof), dof, "Not a frame section response");
            }
            return states.Select(f).ToArray();
        }

        /// <summary>
        /// Axis label of a response quantity and its dimension.
        /// </summary>
        public static string GetLabel(ResponseTypeEnum dof, out DimensionalFigureEnum dimensionalFigure)
        {
            switch (dof)
            {
                case ResponseTypeEnum.DisplacementsX: dimensionalFigure = DimensionalFigureEnum.Length; return "Ux";
                case ResponseTypeEnum.DisplacementsY: dimensionalFigure = DimensionalFigureEnum.Length; return "Uy";
                case ResponseTypeEnum.DisplacementsZ: dimensionalFigure = DimensionalFigureEnum.Length; return "Uz";
                case ResponseTypeEnum.TrussDisplacement: dimensionalFigure = DimensionalFigureEnum.Length; return "U";
                case ResponseTypeEnum.FrameBetaX: dimensionalFigure = DimensionalFigureEnum.Adimensional; return "βx";
                case ResponseTypeEnum.FrameBetaY: dimensionalFigure = DimensionalFigureEnum.Adimensional; return "βy";
                case ResponseTypeEnum.FrameBetaZ: dimensionalFigure = DimensionalFigureEnum.Adimensional; return "βz";
                case ResponseTypeEnum.FrameBetaT: dimensionalFigure = DimensionalFigureEnum.Adimensional; return "βt";
                case ResponseTypeEnum.SectionDeformation: dimensionalFigure = DimensionalFigureEnum.Adimensional; return "εx";
                case ResponseTypeEnum.TrussStrain: dimensionalFigure = DimensionalFigureEnum.Adimensional; return "ε";
                case ResponseTypeEnum.FrameCurvaY: dimensionalFigure = DimensionalFigureEnum.Curvature; return "χy";
                case ResponseTypeEnum.FrameCurvaZ: dimensionalFigure = DimensionalFigureEnum.Curvature; return "χz";
                case ResponseTypeEnum.FrameCurvaT: dimensionalFigure = DimensionalFigureEnum.Adimensional; return "χt";
                case ResponseTypeEnum.FrameN: dimensionalFigure = DimensionalFigureEnum.Force; return "N";
                case ResponseTypeEnum.TrussForce: dimensionalFigure = DimensionalFigureEnum.Force; return "F";
                case ResponseTypeEnum.TrussStress: dimensionalFigure = DimensionalFigureEnum.Stress; return "σ";
                case ResponseTypeEnum.FrameMy: dimensionalFigure = DimensionalFigureEnum.Moment; return "My";
                case ResponseTypeEnum.FrameMz: dimensionalFigure = DimensionalFigureEnum.Moment; return "Mz";
                case ResponseTypeEnum.FrameMt: dimensionalFigure = DimensionalFigureEnum.Moment; return "Mt";
                default: dimensionalFigure = DimensionalFigureEnum.None; return dof.ToString();
            }
        }
    }
}
