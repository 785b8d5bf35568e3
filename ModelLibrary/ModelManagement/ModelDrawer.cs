using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using Objects.Loads;
using Objects.Object;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using XNALibrary;
using XNALibrary.Geometry;

namespace ModelManagement
{
    /// <summary>
    /// How one kind of object is drawn: shown or hidden, extruded (with its thickness) or as its
    /// mid-surface/axis, and its colour.
    /// </summary>
    public class DrawSettings
    {
        public DrawSettings(Color color, bool isVisible = true, bool isExtruded = false)
        {
            Color = color;
            IsVisible = isVisible;
            IsExtruded = isExtruded;
        }

        public bool IsVisible { get; set; }
        public bool IsExtruded { get; set; }
        public Color Color { get; set; }
    }

    /// <summary>
    /// Marker the response windows place on the model at the point they describe.
    /// </summary>
    public class CursorPointer
    {
        public Vector3 Point { get; set; }
    }

    /// <summary>
    /// State of the 3D view shared by the viewports and the windows that drive them: what is drawn
    /// and how (settings per kind of object), the response shown and its scale, the camera and the
    /// colour map. The drawing itself is done by the viewport.
    /// </summary>
    public static class ModelDrawer
    {
        public delegate void UpdateColorMapEventHandler(bool UpdColorMap, bool updLimits);

        /// <summary>
        /// Raised when the colour map must be computed again (a new response type).
        /// </summary>
        public static event UpdateColorMapEventHandler UpdateColorMapEvent;

        // Geometric model
        public static DrawSettings NodeSettings = new DrawSettings(Color.Black);
        public static DrawSettings GeometryFrameSettings = new DrawSettings(new Color(0, 0, 160));
        public static DrawSettings GeometrySlabSettings = new DrawSettings(new Color(190, 190, 150));
        public static DrawSettings GeometryPanelSettings = new DrawSettings(new Color(200, 120, 80));
        public static DrawSettings GeometryLineRestraintSettings = new DrawSettings(new Color(90, 90, 90));
        public static DrawSettings GeometryPointRestraintSettings = new DrawSettings(new Color(90, 90, 90));
        public static DrawSettings SurfaceRestraintSettings = new DrawSettings(new Color(120, 100, 60));
        public static DrawSettings BridgeSettings = new DrawSettings(new Color(190, 140, 100));
        public static DrawSettings ArchiSettings = new DrawSettings(new Color(210, 130, 90));
        public static DrawSettings BarrelVaultSettings = new DrawSettings(new Color(210, 130, 90));
        public static DrawSettings CloisterVaultSettings = new DrawSettings(new Color(210, 130, 90));
        public static DrawSettings CrossVaultSettings = new DrawSettings(new Color(210, 130, 90));
        public static DrawSettings DomicalVaultSettings = new DrawSettings(new Color(210, 130, 90));
        public static DrawSettings SpecchioVaultSettings = new DrawSettings(new Color(210, 130, 90));
        public static DrawSettings DomeSettings = new DrawSettings(new Color(210, 130, 90));
        public static DrawSettings DrumSettings = new DrawSettings(new Color(210, 130, 90));
        public static DrawSettings OpeningSettings = new DrawSettings(new Color(120, 170, 220));
        public static DrawSettings LineReferenceSettings = new DrawSettings(Color.Gray, false);

        // Computational model
        public static DrawSettings QuadSettings = new DrawSettings(new Color(220, 150, 110));
        public static DrawSettings VertexSettings = new DrawSettings(new Color(220, 150, 110));
        public static DrawSettings SolidSettings = new DrawSettings(new Color(160, 160, 160));
        public static DrawSettings FrameSettings = new DrawSettings(Color.Blue);
        public static DrawSettings FiberSettings = new DrawSettings(new Color(0, 150, 0));
        public static DrawSettings TrussSettings = new DrawSettings(Color.Red);
        public static DrawSettings RestraintSettings = new DrawSettings(new Color(90, 90, 90));
        public static DrawSettings InterfaceSettings = new DrawSettings(Color.Yellow, false);
        public static DrawSettings SlabSettings = new DrawSettings(new Color(190, 190, 150));
        public static DrawSettings LinkSettings = new DrawSettings(new Color(128, 0, 128));

        // Loads
        public static DrawSettings AreaLoadSettings = new DrawSettings(new Color(0, 120, 200));
        public static DrawSettings VaultLoadSettings = new DrawSettings(new Color(0, 120, 200));
        public static DrawSettings LineLoadSettings = new DrawSettings(new Color(0, 120, 200));
        public static DrawSettings PointLoadSettings = new DrawSettings(new Color(0, 120, 200));

        public static Color ColorUnloadedElement = new Color(200, 200, 200);
        public static bool IsVisibleGlobalAxis = true;

        /// <summary>
        /// False while the viewports are not to draw (the model is being built or loaded).
        /// </summary>
        public static bool DrawActive;

        public static ViewTypeEnum ViewType = ViewTypeEnum.Geometric;
        public static ResponseTypeEnum ResponseType = ResponseTypeEnum.NONE;
        public static float ScaleFactorResponse = 1;
        public static float ScaleFactorLoad = 1;
        /// <summary>Id of the load condition whose loads are drawn (-1: none), picked in the toolbar's load panel.</summary>
        public static int LoadConditionKey = -1;
        public static Camera Camera = new Camera();
        public static CursorPointer CursorPointer;

        /// <summary>
        /// Groups whose thrust curves are drawn, and whether they are drawn.
        /// </summary>
        public static List<GroupObjects> groupsForDrawingPressureCurves = new List<GroupObjects>();
        public static bool ThrustCurvesVisible { get; private set; }

        /// <summary>
        /// Largest point load or reaction of the model in use: the one drawn at full length.
        /// </summary>
        public static double MaxPointLoadReaction { get; private set; }

        /// <summary>
        /// Sets the response shown; with updateColorMap the colour map is computed again.
        /// </summary>
        public static void SetResponseType(ResponseTypeEnum responseType, bool updateColorMap)
        {
            ResponseType = responseType;
            if (updateColorMap)
                UpdateColorMapEvent?.Invoke(true, true);
        }

        /// <summary>
        /// Draws the elements with their thickness (Extruded) or as their mid-surfaces and axes.
        /// </summary>
        public static void SetViewExtruded(bool Extruded)
        {
            foreach (DrawSettings s in new[] { GeometryFrameSettings, GeometrySlabSettings, GeometryPanelSettings, GeometryLineRestraintSettings,
                GeometryPointRestraintSettings, SurfaceRestraintSettings, BridgeSettings, ArchiSettings, BarrelVaultSettings, CloisterVaultSettings,
                CrossVaultSettings, DomicalVaultSettings, SpecchioVaultSettings, DomeSettings, DrumSettings, QuadSettings, VertexSettings, SolidSettings,
                FrameSettings, FiberSettings, TrussSettings, RestraintSettings, SlabSettings })
                s.IsExtruded = Extruded;
        }

        public static void ShowThrustCurves(bool show)
        {
            ThrustCurvesVisible = show;
        }

        /// <summary>
        /// Computes MaxPointLoadReaction from the point loads of the model in use.
        /// </summary>
        public static void UpdateMaxPointLoadReaction()
        {
            MaxPointLoadReaction = Model.GetIstance().Collections.Templates.Values.OfType<LoadTemplate>()
                .Where(t => t.PurposeType == PurposeTypeEnum.PointLoad)
                .SelectMany(t => t.LoadtemplateItemList.Values).Select(i => Math.Abs(i.Value)).DefaultIfEmpty(0).Max();
        }

        /// <summary>
        /// Box holding every node of the model; false for a model without nodes.
        /// </summary>
        public static bool GetBoundingBox(Collections collections, out Vector3 min, out Vector3 max)
        {
            min = max = Vector3.Zero;
            if (collections.Nodes.Count == 0)
                return false;
            min = new Vector3(float.MaxValue);
            max = new Vector3(float.MinValue);
            foreach (Node n in collections.Nodes.Collection.Values)
            {
                min = Vector3.Min(min, n.Point);
                max = Vector3.Max(max, n.Point);
            }
            return true;
        }

        /// <summary>
        /// Points the camera along direction at the centre of the model, at the distance that
        /// shows all of it; a model without nodes is shown as a box 5 m across around the origin.
        /// </summary>
        public static void ZoomAll(Collections collections, ViewDirectionEnum direction)
        {
            Camera.ViewDirection = direction;
            bool hasNodes = GetBoundingBox(collections, out Vector3 min, out Vector3 max);
            Camera.Fit(hasNodes ? min : new Vector3(-2.5f), hasNodes ? max : new Vector3(2.5f));
        }

        /// <summary>
        /// Value of the current response for each computational element of the model that has
        /// one (from its current state: displacements, spring forces, a frame's internal forces
        /// from its end forces, a quad's stresses from its interfaces), keyed by element; the
        /// limits of the colour map grow to hold them.
        /// </summary>
        public static Dictionary<ComputationalElement, float> GetResponseValues(Collections collections)
        {
            var values = new Dictionary<ComputationalElement, float>();
            IEnumerable<ComputationalElement> elements = collections.Quads.Collection.Values.Cast<ComputationalElement>()
                .Concat(collections.Vertices.Collection.Values).Concat(collections.Solids.Collection.Values)
                .Concat(collections.Frames.Collection.Values).Concat(collections.Truss.Collection.Values)
                .Concat(collections.Interfaces.Collection.Values).Concat(collections.InterfacesMF.Collection.Values);
            foreach (ComputationalElement e in elements)
            {
                float? v = GetResponseValue(e);
                if (v.HasValue)
                {
                    values[e] = v.Value;
                    Patch.AddMapValue(v.Value);
                }
            }
            return values;
        }

        static float? GetResponseValue(ComputationalElement e)
        {
            double[] u = e.Status?.U ?? new double[0];
            switch (ResponseType)
            {
                case ResponseTypeEnum.Displacements:
                case ResponseTypeEnum.DisplacementsAbsolute:
                case ResponseTypeEnum.DISPLACEMENT:
                case ResponseTypeEnum.TRANSLATIONS:
                    return u.Length < 3 ? null : (float)Math.Sqrt(u[0] * u[0] + u[1] * u[1] + u[2] * u[2]);
                case ResponseTypeEnum.DisplacementsX: return Component(u, 0);
                case ResponseTypeEnum.DisplacementsY: return Component(u, 1);
                case ResponseTypeEnum.DisplacementsZ: return Component(u, 2);
                case ResponseTypeEnum.ROTATIONS_X: return Component(u, 3);
                case ResponseTypeEnum.ROTATIONS_Y: return Component(u, 4);
                case ResponseTypeEnum.ROTATIONS_Z: return Component(u, 5);
                case ResponseTypeEnum.TrussForce:
                    return e is Truss t ? (float)t.Spring.F : null;
                case ResponseTypeEnum.Transversal1:
                case ResponseTypeEnum.Force_Trasv_1:
                    return e.GetTrasv().Length == 0 ? null : (float)e.GetTrasv().Sum(s => s.F);
                case ResponseTypeEnum.Sliding:
                case ResponseTypeEnum.Force_Slid:
                    return e.GetSlid().Length == 0 ? null : (float)e.GetSlid().Sum(s => s.F);
                case ResponseTypeEnum.SlidingOutOfPlane:
                case ResponseTypeEnum.Force_SlidOutPlan:
                    return e.GetSlidOutPlan().Length == 0 ? null : (float)e.GetSlidOutPlan().Sum(s => s.F);
                case ResponseTypeEnum.FrameN:
                case ResponseTypeEnum.FrameVY:
                case ResponseTypeEnum.FrameVZ:
                case ResponseTypeEnum.FrameMt:
                case ResponseTypeEnum.FrameMy:
                case ResponseTypeEnum.FrameMz:
                case ResponseTypeEnum.FrameM:
                    if (!(e is Frame f))
                        return null;
                    // Of the values at the two ends, the larger in absolute value.
                    double a = ComputationalElementsOperations.FrameOperations.SectionValue(new Objects.Section.FrameSectionState { Forces = f.SectionForces(0) }, ResponseType);
                    double b = ComputationalElementsOperations.FrameOperations.SectionValue(new Objects.Section.FrameSectionState { Forces = f.SectionForces(f.L) }, ResponseType);
                    return (float)(Math.Abs(a) >= Math.Abs(b) ? a : b);
                case ResponseTypeEnum.SigmaGlobalX:
                case ResponseTypeEnum.SigmaGlobalY:
                case ResponseTypeEnum.SigmaGlobalZ:
                case ResponseTypeEnum.SigmaGlobalXY:
                case ResponseTypeEnum.SigmaGlobalXZ:
                case ResponseTypeEnum.SigmaGlobalYZ:
                case ResponseTypeEnum.SigmaLocalX:
                case ResponseTypeEnum.SigmaLocalY:
                case ResponseTypeEnum.SigmaMainTensileStress:
                case ResponseTypeEnum.SigmaMainCompressionStress:
                case ResponseTypeEnum.VonMisesStress:
                    // The stress tensor of the quad's mid-surface at its centroid.
                    return e is Quad q ? q.GetTensorValue(2, q.G, ResponseType) : null;
                default:
                    return null;
            }
        }

        static float? Component(double[] u, int i)
        {
            return u.Length > i ? (float)u[i] : null;
        }

        /// <summary>
        /// Colour of value on the colour map (DefaultValues.ColorMap) between the map limits.
        /// </summary>
        public static Color GetColor(float value)
        {
            ColorMapItem[] map = DefaultValues.ColorMap;
            float range = Patch.MapMaxValue - Patch.MapMinValue;
            float t = range > 0 ? (value - Patch.MapMinValue) / range : 0;
            t = Math.Max(0, Math.Min(1, t));
            for (int i = 1; i < map.Length; i++)
            {
                if (t <= map[i].Value)
                {
                    float f = (t - map[i - 1].Value) / (map[i].Value - map[i - 1].Value);
                    Vector3 c = map[i - 1].Color.ToVector3() * (1 - f) + map[i].Color.ToVector3() * f;
                    return new Color(c);
                }
            }
            return map[map.Length - 1].Color;
        }
    }
}
