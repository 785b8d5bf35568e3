using System.Collections.Generic;
using System.Linq;
using Objects;
using Objects.Analyses;
using Objects.ComputationalElements;
using Objects.Loads;
using Objects.Object;
using Objects.Section;
using Objects.Template;
using TeltaZo;
using UtilityLibrary.Tipi;

namespace ModelLibrary
{
    /// <summary>
    /// Everything a model holds: nodes, geometric and computational elements, templates
    /// (materials, sections, groups, load templates), load conditions and combinations,
    /// analyses and their states.
    /// </summary>
    public partial class Collections
    {
        [Serialize("Nodes")] public ElementCollection<Node> Nodes { get; set; } = new ElementCollection<Node>();
        [Serialize("NodeC")] public ElementCollection<NodeC> NodeC { get; set; } = new ElementCollection<NodeC>();
        [Serialize("Quads")] public ElementCollection<Quad> Quads { get; set; } = new ElementCollection<Quad>();
        [Serialize("Vertices")] public ElementCollection<Vertex> Vertices { get; set; } = new ElementCollection<Vertex>();
        [Serialize("Frames")] public ElementCollection<Frame> Frames { get; set; } = new ElementCollection<Frame>();
        [Serialize("FrameSections")] public ElementCollection<FrameSection> FrameSections { get; set; } = new ElementCollection<FrameSection>();
        [Serialize("Solids")] public ElementCollection<Solid> Solids { get; set; } = new ElementCollection<Solid>();
        [Serialize("Fibers")] public ElementCollection<Fiber> Fibers { get; set; } = new ElementCollection<Fiber>();
        [Serialize("Interfaces")] public ElementCollection<Interface> Interfaces { get; set; } = new ElementCollection<Interface>();
        [Serialize("InterfacesMF")] public ElementCollection<InterfaceMF> InterfacesMF { get; set; } = new ElementCollection<InterfaceMF>();
        [Serialize("Truss")] public ElementCollection<Truss> Truss { get; set; } = new ElementCollection<Truss>();
        [Serialize("Restraints")] public ElementCollection<Restraint> Restraints { get; set; } = new ElementCollection<Restraint>();
        [Serialize("SurfaceRestraints")] public ElementCollection<SurfaceRestraint> SurfaceRestraints { get; set; } = new ElementCollection<SurfaceRestraint>();
        [Serialize("GeometryFrames")] public ElementCollection<GeometryFrame> GeometryFrames { get; set; } = new ElementCollection<GeometryFrame>();
        [Serialize("GeometryPanels")] public ElementCollection<GeometryPanel> GeometryPanels { get; set; } = new ElementCollection<GeometryPanel>();
        [Serialize("GeometryLineRestraints")] public ElementCollection<GeometryLineRestraint> GeometryLineRestraints { get; set; } = new ElementCollection<GeometryLineRestraint>();
        [Serialize("Archs")] public ElementCollection<Arch> Archs { get; set; } = new ElementCollection<Arch>();
        [Serialize("Bridges")] public ElementCollection<Bridge> Bridges { get; set; } = new ElementCollection<Bridge>();
        [Serialize("Openings")] public ElementCollection<Opening> Openings { get; set; } = new ElementCollection<Opening>();
        [Serialize("ModelPoints")] public ElementCollection<ModelPoint> ModelPoints { get; set; } = new ElementCollection<ModelPoint>();
        [Serialize("Layers")] public LayerCollection Layers { get; set; } = new LayerCollection();
        [Serialize("GridCoordinates")] public GridCoordinateCollection GridCoordinates { get; set; } = new GridCoordinateCollection();
        [Serialize("LoadElements")] public ElementCollection<LoadElement> LoadElements { get; set; } = new ElementCollection<LoadElement>();
        /// <summary>
        /// SortedList enumerates Values in ascending key order, and the queries below rely on that
        /// order.
        /// </summary>
        [SerializeList("ActionTables", true, false, 0, "ActionTable")] public SortedList<int, ActionTable> ActionTables { get; set; } = new SortedList<int, ActionTable>();

        [SerializeList("Templates", true, false, 0, "Template")] public SortedList<int, TemplateBase> Templates { get; set; } = new SortedList<int, TemplateBase>();
        [SerializeList("LoadConditions", true, false, 0, "LoadCondition")] public SortedList<int, LoadCondition> LoadConditions { get; set; } = new SortedList<int, LoadCondition>();
        [SerializeList("LoadCombinations", true, false, 0, "LoadCombination")] public SortedList<int, LoadCombination> LoadCombinations { get; set; } = new SortedList<int, LoadCombination>();
        [SerializeList("Analyses", true, false, 0, "Analysis")] public SortedList<int, Analysis> Analyses { get; set; } = new SortedList<int, Analysis>();
        [SerializeList("LoadFunctions", true, false, 0, "LoadFunction")] public SortedList<int, LoadFunction> LoadFunctions { get; set; } = new SortedList<int, LoadFunction>();
        [SerializeList("LoadFunctionItems", true, false, 0, "LoadFunctionItem")] public SortedList<int, LoadFunctionItem> LoadFunctionItems { get; set; } = new SortedList<int, LoadFunctionItem>();

        /// <summary>
        /// Element of the given kind and key from its collection, or null.
        /// </summary>
        public Element TryGetElement(int key, ElementTypeEnum type)
        {
            switch (type)
            {
                case ElementTypeEnum.Node: return Nodes.Get(key);
                case ElementTypeEnum.NodeC: return NodeC.Get(key);
                case ElementTypeEnum.Quad: return Quads.Get(key);
                case ElementTypeEnum.Vertex: return Vertices.Get(key);
                case ElementTypeEnum.Frame:
                // Bar keys share the Frames collection, and FiberFrameSection keys share
                // FrameSections.
                case ElementTypeEnum.Bar: return Frames.Get(key);
                case ElementTypeEnum.FrameSection:
                case ElementTypeEnum.FiberFrameSection: return FrameSections.Get(key);
                case ElementTypeEnum.Solid: return Solids.Get(key);
                case ElementTypeEnum.Fiber: return Fibers.Get(key);
                case ElementTypeEnum.Interface: return Interfaces.Get(key);
                case ElementTypeEnum.InterfaceMF: return InterfacesMF.Get(key);
                case ElementTypeEnum.Truss: return Truss.Get(key);
                case ElementTypeEnum.Restraint: return Restraints.Get(key);
                case ElementTypeEnum.SurfaceRestraint: return SurfaceRestraints.Get(key);
                case ElementTypeEnum.GeometryFrame: return GeometryFrames.Get(key);
                case ElementTypeEnum.GeometryPanel: return GeometryPanels.Get(key);
                case ElementTypeEnum.GeometryLineRestraint: return GeometryLineRestraints.Get(key);
                case ElementTypeEnum.Arch: return Archs.Get(key);
                case ElementTypeEnum.bridge: return Bridges.Get(key);
                case ElementTypeEnum.Opening: return Openings.Get(key);
                case ElementTypeEnum.ModelPoint: return ModelPoints.Get(key);
                case ElementTypeEnum.Layer: return Layers.Get(key);
                case ElementTypeEnum.GeometrySlab: return GeometrySlabs.Get(key);
                case ElementTypeEnum.GeometryPointRestraint: return GeometryPointRestraints.Get(key);
                case ElementTypeEnum.Slab: return Slabs.Get(key);
                case ElementTypeEnum.LineReference: return LineReferences.Get(key);
                // Any kind not listed returns null rather than throwing.
                default: return null;
            }
        }

        /// <summary>
        /// Nonlinear static analyses (nonlinear, nonlinear static and pushover).
        /// </summary>
        public List<Analysis> GetNonLinearStaticAnalyses()
        {
            // Results follow the ascending key order of Analyses.
            return Analyses.Values.Where(a => a.AnalysisTypeEnum == TypeAnalysisEnum.Nonlinear || a.AnalysisTypeEnum == TypeAnalysisEnum.NonLinearStatic || a.AnalysisTypeEnum == TypeAnalysisEnum.Pushover).ToList();
        }

        /// <summary>
        /// Analyses with at least one executed state, by key.
        /// </summary>
        public SortedList<int, Analysis> GetAnalysesExecuted()
        {
            // An analysis with no states is never counted, because Any over an empty set is false.
            return ByKey(Analyses.Values.Where(a => a.States.Values.Any(s => s.IsExecuted())));
        }

        public SortedList<int, Analysis> GetModalAnalysesExecuted()
        {
            // Both Modal and MODAL count as modal.
            return ByKey(GetAnalysesExecuted().Values.Where(a => a.AnalysisTypeEnum == TypeAnalysisEnum.Modal || a.AnalysisTypeEnum == TypeAnalysisEnum.MODAL));
        }

        public SortedList<int, Analysis> GetNonLinearAnalysesExecuted()
        {
            // Takes every executed analysis that is neither Modal nor MODAL, whatever its other
            // type.
            return ByKey(GetAnalysesExecuted().Values.Where(a => a.AnalysisTypeEnum != TypeAnalysisEnum.Modal && a.AnalysisTypeEnum != TypeAnalysisEnum.MODAL));
        }

        public SortedList<int, Analysis> GetNonLinearStaticAnalysesExecuted()
        {
            // Uses the same executed test as GetAnalysesExecuted, limited to the three nonlinear
            // static types.
            return ByKey(GetNonLinearStaticAnalyses().Where(a => a.States.Values.Any(s => s.IsExecuted())));
        }

        static SortedList<int, Analysis> ByKey(IEnumerable<Analysis> analyses)
        {
            var list = new SortedList<int, Analysis>();
            foreach (Analysis a in analyses)
                list.Add(a.Key, a);
            return list;
        }

        /// <summary>
        /// Copy of the analyses, to edit and assign back.
        /// </summary>
        public SortedList<int, Analysis> GetAnalyses()
        {
            return Copy(Analyses);
        }

        /// <summary>
        /// Copy of the load conditions, to edit and assign back.
        /// </summary>
        public SortedList<int, LoadCondition> GetLoadConditions()
        {
            return Copy(LoadConditions);
        }

        /// <summary>
        /// Copy of the load functions, to edit and assign back.
        /// </summary>
        public SortedList<int, LoadFunction> GetLoadFunctions()
        {
            return Copy(LoadFunctions);
        }

        /// <summary>
        /// Copy of the points of the load functions, to edit and assign back.
        /// </summary>
        public SortedList<int, LoadFunctionItem> GetLoadFunctionItems()
        {
            return Copy(LoadFunctionItems);
        }

        static SortedList<int, T> Copy<T>(SortedList<int, T> list)
        {
            // The cast throws InvalidCastException if CopyFrom returns anything but a
            // SortedList<int, T>.
            return (SortedList<int, T>)BaseObject.CopyFrom(list);
        }

        /// <summary>
        /// States of the analyses waiting for the solver (to be executed), analysis by analysis.
        /// </summary>
        public List<AnalysisState> GetAnalysisStateForSolver()
        {
            // States come out in analysis key order, then in state order within each analysis.
            // Only states still marked to be executed are kept.
            return Analyses.Values.SelectMany(a => a.States.Values).Where(s => s.State == AnalysisStateEnum.NotExecutedToBeExecute).ToList();
        }

        public List<TemplateBase> GetTemplates(PurposeTypeEnum purpose)
        {
            // Returns an empty list when no template has that purpose.
            return Templates.Values.Where(t => t.PurposeType == purpose).ToList();
        }

        /// <summary>
        /// First template with that name, or null.
        /// </summary>
        public TemplateBase GetTemplate(string name)
        {
            // The == comparison is exact and case-sensitive. Returns null when no template
            // matches.
            return Templates.Values.FirstOrDefault(t => t.Name == name);
        }

        /// <summary>
        /// Empties the model.
        /// </summary>
        public void Clear()
        {
            // Reflection clears every property whose value has a parameterless Clear, so
            // collections added to this class are emptied without being listed here.
            foreach (var p in GetType().GetProperties())
            {
                object v = p.GetValue(this);
                // Null values and types without a parameterless Clear are skipped. The collection
                // objects themselves stay in place and are only emptied.
                var clear = v?.GetType().GetMethod("Clear", System.Type.EmptyTypes);
                clear?.Invoke(v, null);
            }
        }
    }
}
