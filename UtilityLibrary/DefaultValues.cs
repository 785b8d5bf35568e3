using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using UtilityLibrary.Tipi;

namespace UtilityLibrary
{
    /// <summary>
    /// Program-wide options and defaults (view, solver, interface grid, session folders). The
    /// XNA colours and lights are in DefaultValues.Xna.cs.
    /// </summary>
    public static partial class DefaultValues
    {
        /// <summary>
        /// Must stay above the paths built from it: static initializers run in textual order, and a
        /// null here would make Path.Combine throw.
        /// </summary>
        private static readonly string _roaming = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "HistraSoftware", "Histra");

        /// <summary>Roaming folder of the session folders of the open models.</summary>
        public static string pathSessionRoaming = Path.Combine(_roaming, "Session");
        public static string pathManualsRoaming = Path.Combine(_roaming, "Manuals");
        /// <summary>Session folder of the active model.</summary>
        public static string PathSessionDir = "";
        public static string lastUserPath = "";

        public static bool IsUpdated = true;
        public static bool UpgradeIsAvailable;
        public static string LastVersion = "";

        public static bool RunConsole;
        public static bool SolverDebug;
        public static bool SolverParallel = true;
        public static bool SaveAllSpringStatus;
        public static bool ShowGraphError = true;
        public static bool ShowGraphErrorDof;
        public static MassMatrixTypeEnum MassMatrixType = MassMatrixTypeEnum.LUMPED;
        public static string FileNameOutCesar = "";

        public static float ToleranceNode = 0.001f;
        public static float TolerancePlane = 0.001f;
        /// <summary>Largest cell size of the interface stress grid, and its number of rows.</summary>
        public static double InterfaceImax = 0.25;
        public static int InterfaceNrow = 6;

        public static bool Sound = true;
        public static bool DrawContour = true;
        public static bool UpdateCamera;
        public static bool ColorMapResolution;

        /// <summary>Curve colours of the graphs, used in turn.</summary>
        public static Color[] Colors = { Color.Blue, Color.Red, Color.Green, Color.Orange, Color.Purple, Color.Brown, Color.Magenta, Color.DarkCyan, Color.Olive, Color.Black };
        /// <summary>Curve colours of the report graphs, readable in print.</summary>
        public static Color[] reportColors = { Color.Black, Color.DarkBlue, Color.DarkRed, Color.DarkGreen, Color.DarkOrange, Color.Indigo, Color.SaddleBrown, Color.Gray };

        /// <summary>Colour mode of the legend of each coloured element map.</summary>
        public static Dictionary<ViewColorElementEnum, ColorModeEnum> ColorMapModes = new Dictionary<ViewColorElementEnum, ColorModeEnum>();
        /// <summary>
        /// Kept apart from ColorMapModes, so InitColorMapModes does not reset it.
        /// </summary>
        public static ColorModeEnum SlidColorMode = ColorModeEnum.Histra;

        public static void InitColorMapModes()
        {
            // Clearing first and then writing every enum member, None included, resets all maps to
            // Histra; later per-map changes overwrite these entries.
            ColorMapModes.Clear();
            foreach (ViewColorElementEnum v in Enum.GetValues(typeof(ViewColorElementEnum)))
                ColorMapModes[v] = ColorModeEnum.Histra;
        }

        /// <summary>
        /// Before InitColorMapModes has run the dictionary is empty, so every response falls back
        /// to Histra, the same value the reset assigns.
        /// </summary>
        public static ColorModeEnum GetColorModeEnumByResponseTypeEnum(ResponseTypeEnum responseType)
        {
            ColorModeEnum mode;
            return ColorMapModes.TryGetValue(GetViewColorElementEnum(responseType), out mode) ? mode : ColorModeEnum.Histra;
        }

        /// <summary>Interface maps can show the sliding response of the links beside the main one.</summary>
        public static bool ShowSlidResponse(ViewColorElementEnum viewColorElement)
        {
            string name = viewColorElement.ToString();
            // Matches by name prefix, so members added or renamed with these prefixes change the
            // result. VerificationTransversal1 does not start with Transversal, so it is listed by
            // its full name.
            return name.StartsWith("Transversal") || name.StartsWith("Sliding") || name == ViewColorElementEnum.VerificationTransversal1.ToString();
        }

        /// <summary>
        /// The coloured map that draws a response: the one of the same name, or the one the
        /// response is drawn with (the pairs passed together to DrawResponseMap); None when the
        /// response has no map.
        /// </summary>
        public static ViewColorElementEnum GetViewColorElementEnum(ResponseTypeEnum responseType)
        {
            ViewColorElementEnum v;
            // The explicit pairs are checked first, so they win over a map that shares the
            // response's name.
            if (_responseMaps.TryGetValue(responseType, out v))
                return v;
            // The name match is case-sensitive. An undefined response value prints as digits,
            // which TryParse accepts as a number that may name no map.
            return Enum.TryParse(responseType.ToString(), out v) ? v : ViewColorElementEnum.None;
        }

        /// <summary>
        /// Filled with Add, so a repeated key throws while the class initializes. List only
        /// responses whose map has a different name.
        /// </summary>
        private static readonly Dictionary<ResponseTypeEnum, ViewColorElementEnum> _responseMaps = new Dictionary<ResponseTypeEnum, ViewColorElementEnum>
        {
            { ResponseTypeEnum.DiagonalQuadPhase, ViewColorElementEnum.Phase },
            { ResponseTypeEnum.FrameBetaT, ViewColorElementEnum.FrameResponseBetaT },
            { ResponseTypeEnum.FrameBetaX, ViewColorElementEnum.FrameResponseBetaX },
            { ResponseTypeEnum.FrameBetaY, ViewColorElementEnum.FrameResponseBetaY },
            { ResponseTypeEnum.FrameBetaZ, ViewColorElementEnum.FrameResponseBetaZ },
            { ResponseTypeEnum.FrameChordRotation, ViewColorElementEnum.FrameResponseChordRot },
            { ResponseTypeEnum.FrameChordRotationRatio, ViewColorElementEnum.FrameResponseChordRotRatio },
            { ResponseTypeEnum.FrameChordRotationY, ViewColorElementEnum.FrameResponseChordRotY },
            { ResponseTypeEnum.FrameChordRotationYRatio, ViewColorElementEnum.FrameResponseChordRotYRatio },
            { ResponseTypeEnum.FrameChordRotationZ, ViewColorElementEnum.FrameResponseChordRotZ },
            { ResponseTypeEnum.FrameChordRotationZRatio, ViewColorElementEnum.FrameResponseChordRotZRatio },
            { ResponseTypeEnum.FrameCurva, ViewColorElementEnum.FrameResponseCurv },
            { ResponseTypeEnum.FrameCurvaT, ViewColorElementEnum.FrameResponseCurvT },
            { ResponseTypeEnum.FrameCurvaY, ViewColorElementEnum.FrameResponseCurvY },
            { ResponseTypeEnum.FrameCurvaZ, ViewColorElementEnum.FrameResponseCurvZ },
            { ResponseTypeEnum.FrameM, ViewColorElementEnum.FrameResponseM },
            { ResponseTypeEnum.FrameMt, ViewColorElementEnum.FrameResponseMt },
            { ResponseTypeEnum.FrameMy, ViewColorElementEnum.FrameResponseMy },
            { ResponseTypeEnum.FrameMz, ViewColorElementEnum.FrameResponseMz },
            { ResponseTypeEnum.FrameN, ViewColorElementEnum.FrameResponseN },
            { ResponseTypeEnum.FrameVRdRatioY, ViewColorElementEnum.FrameResponseRdRatioVy },
            { ResponseTypeEnum.FrameVRdRatioZ, ViewColorElementEnum.FrameResponseRdRatioVz },
            { ResponseTypeEnum.FrameVRdY, ViewColorElementEnum.FrameResponseRdVy },
            { ResponseTypeEnum.FrameVRdZ, ViewColorElementEnum.FrameResponseRdVz },
            { ResponseTypeEnum.FrameVY, ViewColorElementEnum.FrameResponseVy },
            { ResponseTypeEnum.FrameVZ, ViewColorElementEnum.FrameResponseVz },
            { ResponseTypeEnum.MapLocalPlasticStrainDirX, ViewColorElementEnum.SigmaLocalPlasticStrainResponseX },
            { ResponseTypeEnum.MapLocalPlasticStrainDirY, ViewColorElementEnum.SigmaLocalPlasticStrainResponseY },
            { ResponseTypeEnum.MapLocalRatioPlasticStrainDirX, ViewColorElementEnum.SigmaLocalRatioPlasticStrainResponseX },
            { ResponseTypeEnum.MapLocalRatioPlasticStrainDirY, ViewColorElementEnum.SigmaLocalRatioPlasticStrainResponseY },
            { ResponseTypeEnum.MapLocalStrainDirX, ViewColorElementEnum.SigmaLocalStrainResponseX },
            { ResponseTypeEnum.MapLocalStrainDirY, ViewColorElementEnum.SigmaLocalStrainResponseY },
            { ResponseTypeEnum.MapQuadRatioStrainPlastic, ViewColorElementEnum.QuadShellRatioStrainPlasticResponse },
            { ResponseTypeEnum.MapQuadStrainPlastic, ViewColorElementEnum.QuadShellStrainPlasticResponse },
            { ResponseTypeEnum.NRdRatio, ViewColorElementEnum.NResponseRdRatio },
            { ResponseTypeEnum.QuadDiagonalCombination, ViewColorElementEnum.Sigma },
            { ResponseTypeEnum.SigmaGlobalX, ViewColorElementEnum.SigmaGlobalResponseX },
            { ResponseTypeEnum.SigmaGlobalXY, ViewColorElementEnum.SigmaGlobalResponseXY },
            { ResponseTypeEnum.SigmaGlobalXZ, ViewColorElementEnum.SigmaGlobalResponseXZ },
            { ResponseTypeEnum.SigmaGlobalY, ViewColorElementEnum.SigmaGlobalResponseY },
            { ResponseTypeEnum.SigmaGlobalYZ, ViewColorElementEnum.SigmaGlobalResponseYZ },
            { ResponseTypeEnum.SigmaGlobalZ, ViewColorElementEnum.SigmaGlobalResponseZ },
            { ResponseTypeEnum.SigmaLocalX, ViewColorElementEnum.SigmaLocalResponseX },
            { ResponseTypeEnum.SigmaLocalY, ViewColorElementEnum.SigmaLocalResponseY },
            { ResponseTypeEnum.SigmaMainCompressionStress, ViewColorElementEnum.SigmaMainCompressionResponse },
            { ResponseTypeEnum.SigmaMainTensileStress, ViewColorElementEnum.SigmaMainTensileResponse },
            { ResponseTypeEnum.SigmaNcX, ViewColorElementEnum.SigmaNcXResponse },
            { ResponseTypeEnum.SigmaNcXRatio, ViewColorElementEnum.SigmaNcXResponseRatio },
            { ResponseTypeEnum.SigmaNcY, ViewColorElementEnum.SigmaNcYResponse },
            { ResponseTypeEnum.SigmaNcYRatio, ViewColorElementEnum.SigmaNcYResponseRatio },
            { ResponseTypeEnum.SigmaNtRdRatio, ViewColorElementEnum.SigmaNtResponseRdRatio },
            { ResponseTypeEnum.SigmaNtX, ViewColorElementEnum.SigmaNtXResponse },
            { ResponseTypeEnum.SigmaNtXRatio, ViewColorElementEnum.SigmaNtXResponseRatio },
            { ResponseTypeEnum.SigmaNtY, ViewColorElementEnum.SigmaNtYResponse },
            { ResponseTypeEnum.SigmaNtYRatio, ViewColorElementEnum.SigmaNtYResponseRatio },
            { ResponseTypeEnum.VonMisesStress, ViewColorElementEnum.VonMisesStressResponse },
        };
    }
}
