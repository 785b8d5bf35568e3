using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CommonObjectManagement;
using EventLoggerAndDebug;
using ModelLibrary;
using ModelManagement.ComputationalElementsOperations;
using Objects;
using Objects.Loads;
using Objects.Material;
using Objects.Object;
using Objects.Section;
using Objects.Template;
using UtilityLibrary.Tipi;

namespace ModelManagement
{
    /// <summary>
    /// Operations on a whole model: set-up, lock and unlock, preparation of a run, remeshing.
    /// </summary>
    public static class ModelOperations
    {
        public delegate void UpdateComputationalModelEventHandler();

        /// <summary>
        /// Raised when the computational model must be generated again from the geometric one.
        /// </summary>
        public static event UpdateComputationalModelEventHandler UpdateComputationalModelEvent;

        /// <summary>
        /// Prepares a new model worked in the session folder pathSessionDir, saved as
        /// userFilePathAndName: with defaultTemplates it gets a masonry and a steel material (the
        /// materials new elements take), the sections the frame wizard starts from (beam 26, column
        /// 30, slab 31) and the templates saved in the session folder (a wizard's, replacing those
        /// of the same key); it gets the load combination ULS (ultimate limit state) of its load
        /// conditions; with setAsIstance it becomes the model in use.
        /// </summary>
        public static void Init(Model model, string pathSessionDir, string userFilePathAndName, bool defaultTemplates, bool setAsIstance)
        {
            model.PathSessionDir = pathSessionDir;
            model.UserFilePathAndName = userFilePathAndName;
            var templates = model.Collections.Templates;
            if (defaultTemplates && !templates.Values.OfType<MasonryMaterial>().Any())
            {
                int key = templates.Count == 0 ? 1 : templates.Keys.Max() + 1;
                templates.Add(key, new MasonryMaterial { Key = key, Name = "Masonry", w = 18000, Ehor = 1.5e9, Ever = 1.5e9, FmHor = 2.4e6, FmVer = 2.4e6, FrictionRatioShear = 0.4, FrictionRatioSlidingHor = 0.4, FrictionRatioSlidingVert = 0.4 });
            }
            if (defaultTemplates && !templates.Values.OfType<SteelMaterial>().Any())
            {
                int key = templates.Keys.Max() + 1;
                templates.Add(key, new SteelMaterial { Key = key, Name = "Steel", w = 78500, E = 2.1e11, Fy = 2.75e8, Fu = 4.3e8 });
            }
            if (defaultTemplates)
            {
                int steel = templates.Values.OfType<SteelMaterial>().First().Key;
                foreach (FrameSectionTemplateBase s in new FrameSectionTemplateBase[] { new BeamColumnTemplate { Key = 26, Name = "Beam 30x50", B = 0.3f, H = 0.5f, MaterialKey = steel },
                    new BeamColumnTemplate { Key = 30, Name = "Column 30x30", B = 0.3f, H = 0.3f, MaterialKey = steel }, new SlabCompositeSectionTemplate { Key = 31, Name = "Slab 20", H = 0.2f, MaterialKey = steel } })
                    if (!templates.ContainsKey(s.Key))
                        templates.Add(s.Key, s);
                foreach (string file in Directory.Exists(pathSessionDir) ? Directory.GetFiles(pathSessionDir, "Templates*.xml") : new string[0])
                {
                    var saved = new Model(WizardEnum.WizardOpen, false);
                    ModelFile.Read(saved, file);
                    foreach (TemplateBase t in saved.Collections.Templates.Values)
                        templates[t.Key] = t;
                }
            }
            model.Collections.LoadCombinations.Add(1, new LoadCombination { Key = 1, Name = "ULS", LimitState = LimitStateEnum.SLU_ALL });
            LoadTemplateManager.UpdateLoadCombinations(model.Collections);
            ModelDesigner.MasonryMaterialKey = ModelDesigner.MasonryMaterialVaultKey = templates.Values.OfType<MasonryMaterial>().Select(t => t.Key).DefaultIfEmpty(-1).First();
            ModelDesigner.SteelMaterialKey = templates.Values.OfType<SteelMaterial>().Select(t => t.Key).DefaultIfEmpty(-1).First();
            if (setAsIstance)
                model.SetAsIstance();
            model.IsModified = false;
        }

        /// <summary>
        /// True when the model has a template of that purpose.
        /// </summary>
        public static bool HasTemplates(Collections collections, PurposeTypeEnum purpose)
        {
            return collections.Templates.Values.Any(t => t.PurposeType == purpose);
        }

        /// <summary>
        /// Sets every analysis state that ran back to "to be executed": the results no longer hold.
        /// </summary>
        public static void UnlockModel(ref Collections collections)
        {
            foreach (var state in collections.Analyses.Values.SelectMany(a => a.States.Values))
            {
                if (state.IsExecuted() || state.State == AnalysisStateEnum.ExecuteInProgress)
                    state.SetNotExecutedToBeExecute();
            }
        }

        /// <summary>
        /// Unlocks the model for editing: its results are deleted and its analyses are to be
        /// executed again.
        /// </summary>
        public static void UnlockModel(Model model)
        {
            UnlockModel(ref model.Collections);
            DeleteResults(model.DBresults);
            model.IsLocked = false;
            model.IsModified = true;
        }

        static void DeleteResults(string dbResults)
        {
            if (File.Exists(dbResults))
                File.Delete(dbResults);
            else if (Directory.Exists(dbResults))
                Directory.Delete(dbResults, true);
        }

        /// <summary>
        /// Makes the computational restraints of the model in use be generated again from its
        /// geometric restraints (at the next remeshing).
        /// </summary>
        public static void ResetGeometryRestraints()
        {
            Collections c = Model.GetIstance().Collections;
            foreach (Restraint r in c.Restraints.Collection.Values.Where(r => r.ParentTypeElement == ElementTypeEnum.GeometryLineRestraint || r.ParentTypeElement == ElementTypeEnum.SurfaceRestraint).ToList())
                c.Restraints.Remove(r.Key);
            foreach (Element e in c.GeometryLineRestraints.Collection.Values.Cast<Element>().Concat(c.SurfaceRestraints.Collection.Values))
                e.IsGeometryModified = true;
        }

        /// <summary>
        /// Checks that the model can be run and queues its analyses: there must be analyses and a
        /// computational model; every analysis gets a state per sub-combination of its load
        /// combination; an unlocked model runs all of them again (its old results in dbResults
        /// are deleted), a locked one only those not run yet. False, with a log entry, when there
        /// is nothing to run.
        /// </summary>
        public static bool PrepareSolverWindowOpen(ref Collections collections, string pathSessionDir, string dbResults, bool isLocked)
        {
            if (collections.Analyses.Count == 0)
            {
                Logger.Log("No analysis is defined: define the analyses before running them.", DebugLevel.Warning);
                return false;
            }
            if (collections.Quads.Count + collections.Vertices.Count + collections.Frames.Count + collections.Solids.Count + collections.Truss.Count == 0)
            {
                Logger.Log("The computational model is empty: nothing to analyse.", DebugLevel.Warning);
                return false;
            }
            foreach (var an in collections.Analyses.Values)
                LoadTemplateManager.UpdateThisAnalysisState(an, collections.LoadCombinations);
            if (!isLocked)
            {
                foreach (var state in collections.Analyses.Values.SelectMany(a => a.States.Values))
                    state.SetNotExecutedToBeExecute();
                DeleteResults(dbResults);
            }
            if (collections.GetAnalysisStateForSolver().Count == 0)
            {
                Logger.Log("Every analysis has already been executed.", DebugLevel.Warning);
                return false;
            }
            Directory.CreateDirectory(pathSessionDir);
            return true;
        }

        /// <summary>
        /// Keys of the nodes shared by an element of group1 and an element of group2.
        /// </summary>
        public static List<int> FindListNodeBetweenTwoGroups(ref Collections collections, GroupObjects group1, GroupObjects group2)
        {
            Collections c = collections;
            var nodes1 = new HashSet<int>(GroupObjectOperations.GetElements(c, group1).SelectMany(e => GetNodeKeys(c, e)));
            return GroupObjectOperations.GetElements(c, group2).SelectMany(e => GetNodeKeys(c, e))
                .Where(nodes1.Contains).Distinct().OrderBy(k => k).ToList();
        }

        /// <summary>
        /// Nodes of an element: its own, and those of the quads generated from it.
        /// </summary>
        public static IEnumerable<int> GetNodeKeys(Collections collections, Element e)
        {
            IEnumerable<int> keys = e is ComputationalElement c ? c.NodeKeys : e is GeometryElement g ? g.NodeKeys : new int[0];
            if (e is Node)
                keys = new[] { e.Key };
            return keys.Concat(e.GetQuadKeysList().Select(k => collections.Quads.Get(k)).Where(q => q != null).SelectMany(q => q.NodeKeys));
        }

        /// <summary>
        /// Divides the fibre sections of the frames into their fibres from their rectangular
        /// section templates: Ny × Nz fibres (10 × 10 when not given) of the template's material
        /// (its cover of the unconfined one when reinforced), centred on the section.
        /// </summary>
        public static void SetFiberProperty(Collections collections)
        {
            foreach (FiberFrameSection fs in collections.FrameSections.Collection.Values.OfType<FiberFrameSection>())
            {
                if (!collections.Templates.TryGetValue(fs.TemplateKey, out TemplateBase t) || !(t is RectangularSectionTemplate r))
                    continue;
                var material = collections.Templates.TryGetValue(r.GetMaterialKey(), out TemplateBase m) ? m as MaterialBase : null;
                var cover = collections.Templates.TryGetValue(r.GetUnconfinedMaterialKey(), out TemplateBase u) ? u as MaterialBase : null;
                fs.discretize(material, cover, null, 0, r, null);
            }
        }

        /// <summary>
        /// Makes an edit of the model's elements (drawing, copy, stretch, delete, move, property
        /// changes) and records it as an undo/redo step named description.
        /// </summary>
        public static void Edit(Model model, string description, System.Action edit)
        {
            Collections before = CopyElements(model.Collections, new Collections());
            edit();
            RecordEdit(model, description, before);
        }

        /// <summary>
        /// Records an edit of the model's elements just made as an undo/redo step: undo puts back
        /// the element collections of before (a CopyElements taken before the edit), redo those
        /// the edit left, into this model's collections only (the steps of all open models share
        /// one list); the model is marked modified. Returns the latter, the "before" of the next
        /// edit.
        /// </summary>
        public static Collections RecordEdit(Model model, string description, Collections before)
        {
            Collections after = CopyElements(model.Collections, new Collections()), edited = model.Collections;
            UndoRedoOperations.Add(description, c => c == edited ? CopyElements(before, edited) : c, c => c == edited ? CopyElements(after, edited) : c);
            model.IsModified = true;
            return after;
        }

        /// <summary>
        /// Puts copies of the element collections of from (nodes, geometric and computational
        /// elements, layers, grid lines, load assignments) into to, and returns to; templates,
        /// loads and analyses are left as they are.
        /// </summary>
        public static Collections CopyElements(Collections from, Collections to)
        {
            foreach (PropertyInfo p in typeof(Collections).GetProperties())
                for (System.Type t = p.PropertyType; t != null; t = t.BaseType)
                    if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ElementCollection<>))
                        p.SetValue(to, BaseObject.CopyFrom(p.GetValue(from)));
            return to;
        }

        /// <summary>
        /// Asks for the computational model to be generated again.
        /// </summary>
        public static void UpdateComputationalModel()
        {
            UpdateComputationalModelEvent?.Invoke();
        }

        /// <summary>
        /// Asks for the computational model to be generated again; with all, every geometric
        /// element is meshed again, not only those changed.
        /// </summary>
        public static void UpdateComputationalModel(Model model, bool all)
        {
            if (all)
            {
                foreach (Element e in ModelMesher.GetGeometryElements(model.Collections))
                    e.IsGeometryModified = true;
            }
            model.IsModified = true;
            UpdateComputationalModel();
        }
    }
}
