using System;
using System.Collections.Generic;
using System.Linq;
using CommonObjectManagement;
using ModelLibrary;
using Objects;
using Objects.Analyses;
using Objects.Loads;
using Objects.Material;
using Objects.Template;

// Rows of the Excel report of the templates, loads and analyses: headers, units ([L] length,
// [F] force) and values.

namespace ModelManagement.Material
{
    public static class MasonryMaterialOperations
    {
        public static string[] GetExcelHeadersInput() => new[] { "Material", "Name", "w", "E hor", "E ver", "G", "fm hor", "fm ver", "ftm hor", "ftm ver", "c hor", "c ver", "mu" };
        /// <summary>
        /// Each dimension entry sits under the header at the same position, so the two arrays must
        /// keep the same length (13 here).
        /// </summary>
        public static string[] GetExcelHeadersDimensionInput() => new[] { "", "", "[F/L3]", "[F/L2]", "[F/L2]", "[F/L2]", "[F/L2]", "[F/L2]", "[F/L2]", "[F/L2]", "[F/L2]", "[F/L2]", "" };

        public static object[] GetExcelInputValues(Collections collections, TemplateBase template)
        {
            // This is a direct cast: a template that is not a MasonryMaterial throws, whereas the
            // steel and fiber rows write 0 instead.
            var m = (MasonryMaterial)template;
            return new object[] { m.Key, m.Name, m.w, m.Ehor, m.Ever, m.Gs, m.FmHor, m.FmVer, m.FtmHor, m.FtmVer, m.CohesionSlidingHor, m.CohesionSlidingVert, m.FrictionRatioSlidingHor };
        }
    }

    public static class SteelMaterialOperations
    {
        public static string[] GetExcelHeadersInput() => new[] { "Material", "Name", "w", "E", "fy", "fu" };
        public static string[] GetExcelHeadersDimensionInput() => new[] { "", "", "[F/L3]", "[F/L2]", "[F/L2]", "[F/L2]" };

        public static object[] GetExcelInputValues(Collections collections, TemplateBase template)
        {
            var m = template as SteelMaterial;
            // For a template that is not steel, the E, fy and fu columns read 0.
            return new object[] { template.Key, template.Name, (template as MaterialBase)?.w ?? 0, m?.E ?? 0, m?.Fy ?? 0, m?.Fu ?? 0 };
        }
    }

    public static class FiberMaterialOperations
    {
        public static string[] GetExcelHeadersInput() => new[] { "Material", "Name", "Description", "w" };
        public static string[] GetExcelHeadersDimensionInput() => new[] { "", "", "", "[F/L3]" };

        public static object[] GetExcelInputValues(Collections collections, TemplateBase template)
        {
            return new object[] { template.Key, template.Name, template.Description, (template as MaterialBase)?.w ?? 0 };
        }
    }
}

namespace ModelManagement.Load
{
    /// <summary>
    /// Rows of the load templates: a row per load condition of a template, with its value and
    /// direction.
    /// </summary>
    static class LoadRows
    {
        internal static string[] Headers() => new[] { "Load", "Load condition", "Value", "Direction" };

        internal static object[] Values(LoadTemplate load, LoadTemplateItem item, SortedList<int, LoadCondition> loadConditions)
        {
            // The condition is matched by Id, not by the list key. An unknown Id gives an empty
            // name.
            LoadCondition lc = loadConditions.Values.FirstOrDefault(c => c.Id == item.IdLoadCondition);
            return new object[] { load.Name, lc?.Name ?? "", item.Value, item.Direction.ToString() };
        }
    }

    public static class AreaLoadOperations
    {
        public static string[] GetExcelHeadersInput() => LoadRows.Headers();
        public static string[] GetExcelHeadersDimensionInput() => new[] { "", "", "[F/L2]", "" };

        public static object[] GetExcelInputValues(Collections collections, LoadTemplate load, LoadTemplateItem item, SortedList<int, CombinationCoefficient> coefficients, SortedList<int, LoadCondition> loadConditions)
        {
            return LoadRows.Values(load, item, loadConditions);
        }
    }

    public static class VaultLoadOperations
    {
        public static string[] GetExcelHeadersInput() => LoadRows.Headers();
        public static string[] GetExcelHeadersDimensionInput() => new[] { "", "", "[F/L2]", "" };

        public static object[] GetExcelInputValues(Collections collections, LoadTemplate load, LoadTemplateItem item, SortedList<int, CombinationCoefficient> coefficients, SortedList<int, LoadCondition> loadConditions)
        {
            return LoadRows.Values(load, item, loadConditions);
        }
    }

    public static class LineLoadOperations
    {
        public static string[] GetExcelHeadersInput() => LoadRows.Headers();
        public static string[] GetExcelHeadersDimensionInput() => new[] { "", "", "[F/L]", "" };

        public static object[] GetExcelInputValues(Collections collections, LoadTemplate load, LoadTemplateItem item, SortedList<int, CombinationCoefficient> coefficients, SortedList<int, LoadCondition> loadConditions)
        {
            return LoadRows.Values(load, item, loadConditions);
        }
    }

    public static class PointLoadOperations
    {
        public static string[] GetExcelHeadersInput() => LoadRows.Headers();
        public static string[] GetExcelHeadersDimensionInput() => new[] { "", "", "[F]", "" };

        public static object[] GetExcelInputValues(Collections collections, LoadTemplate load, LoadTemplateItem item, SortedList<int, CombinationCoefficient> coefficients, SortedList<int, LoadCondition> loadConditions)
        {
            return LoadRows.Values(load, item, loadConditions);
        }
    }

    public static class LoadConditionOperations
    {
        public static string[] GetExcelHeadersInput() => new[] { "Load condition", "Name", "Description", "Action", "γ fav EQU", "γ unfav EQU", "γ fav STR", "γ unfav STR", "γ fav GEO", "γ unfav GEO", "Main", "Mass X", "Mass Y", "Mass Z" };

        public static object[] GetExcelInputValues(Collections collections, LoadCondition lc)
        {
            // Without an action table, the action enum's own text is written.
            string action = collections.ActionTables.TryGetValue(lc.Action, out ActionTable a) ? a.ShortName : lc.Action.ToString();
            return new object[] { lc.Id, lc.Name, lc.Description, action, lc.GammaFavEQU, lc.GammaUnfavEQU, lc.GammaFavSTR, lc.GammaUnfavSTR, lc.GammaFavGEO, lc.GammaUnfavGEO, lc.isMainLoad, lc.MassInDirX, lc.MassInDirY, lc.MassInDirZ };
        }
    }

    public static class LoadCombinationOperations
    {
        public static string[] GetExcelHeadersInput(SortedList<int, LoadCondition> loadConditions)
        {
            // There is one column per load condition in key order. GetExcelInputValues walks the
            // same list, so the values line up under these headers.
            return new[] { "Combination", "Limit state", "Sub-combination" }.Concat(loadConditions.Values.Select(lc => lc.Name)).ToArray();
        }

        /// <summary>
        /// Sub-combination index (0-based) of the combination: its coefficient for each load
        /// condition, as the combination tables show it.
        /// </summary>
        public static object[] GetExcelInputValues(Collections collections, LoadCombination combination, SortedList<int, LoadCondition> loadConditions, int index)
        {
            var row = combination.Coefficient.Rows[index];
            // The SubComboName cell is used when that column exists; otherwise the 1-based index
            // is written (index 0 shows as 1).
            var values = new List<object> { combination.Name, combination.LimitState.ToString(), combination.Coefficient.Columns.Contains("SubComboName") ? row["SubComboName"] : index + 1 };
            foreach (LoadCondition lc in loadConditions.Values)
                values.Add(combination.Coefficient.Columns.Contains(lc.Name) && row[lc.Name] is CombinationCoefficientData c ? LoadTemplateManager.GetCoefficient(lc, c) : "");
            return values.ToArray();
        }
    }
}

namespace ModelManagement.Analyses
{
    public static class AnalysesDefinitionOperations
    {
        public static string[] GetExcelHeadersInput() => new[] { "Analysis", "Name", "Type", "Load combination", "Initial analysis", "Direction X", "Direction Y", "Direction Z", "Modes", "States" };

        public static object[] GetExcelInputValues(Collections collections, Analysis an, SortedList<int, Analysis> analyses, SortedList<int, LoadCombination> combinations)
        {
            // A missing combination or initial analysis gives an empty name.
            string combination = combinations.TryGetValue(an.LoadCombinationKey, out LoadCombination lc) ? lc.Name : "";
            string initial = analyses.TryGetValue(an.InitialAnalysisKey, out Analysis a) ? a.Name : "";
            return new object[] { an.Key, an.Name, an.AnalysisTypeEnum.ToString(), combination, initial, an.DirX, an.DirY, an.DirZ, an.NumberOfEigenModes, an.States.Count };
        }

        /// <summary>
        /// Reference force of a pushover state computed from the model, as the weight of its
        /// masonry and solid elements (volume times the unit weight of their material); stored
        /// as the state's Fo and returned.
        /// </summary>
        public static double GetW_OldWay(Collections collections, AnalysisState state, string dbResults)
        {
            // Materials that are not found, or are not a MaterialBase, add 0. For example, 2 m³ at
            // w = 18 adds 36. This overwrites state.Fo.
            double w = 0;
            foreach (Quad q in collections.Quads.Collection.Values)
                w += q.GetVolume() * UnitWeight(collections, q.MaterialKey);
            foreach (Vertex v in collections.Vertices.Collection.Values)
                w += v.GetVolume() * UnitWeight(collections, v.MaterialKey);
            foreach (Solid s in collections.Solids.Collection.Values)
                w += s.GetVolume() * UnitWeight(collections, s.MaterialKey);
            state.Fo = w;
            return w;
        }

        static double UnitWeight(Collections collections, int materialKey)
        {
            return collections.Templates.TryGetValue(materialKey, out TemplateBase t) && t is MaterialBase m ? m.w : 0;
        }
    }

    public static class SolverParametersOperations
    {
        public static string[] GetExcelHeadersInput() => new[] { "Analysis", "Method", "Convergence", "Tolerance", "Max iterations", "Step size", "Save every", "Max displacement", "Load function points" };
        public static string[] GetExcelHeadersDimensionInput() => new[] { "", "", "", "", "", "", "", "[L]", "" };

        public static object[] GetExcelInputValues(Collections collections, Analysis an, SortedList<int, Analysis> analyses, SortedList<int, LoadFunctionItem> loadFunctionItems)
        {
            // This counts the points of this analysis's load function only.
            int points = loadFunctionItems.Values.Count(i => i.loadFunctionKey == an.LoadFunctionKey);
            return new object[] { an.Name, an.Method.ToString(), an.ConvergenceCriteria.ToString(), an.ConvergenceTolerance, an.MaxIterations, an.AnalysisStepSize, an.StepSave, an.maxU, points };
        }
    }

    public static class ModalAnalysisOperations
    {
        public static string[] GetExcelHeadersResponse() => new[] { "Analysis", "Mode", "T", "f", "ω", "Γx", "Γy", "Γz", "Mx", "My", "Mz", "ΣMx", "ΣMy", "ΣMz" };
        public static string[] GetExcelHeadersDimensionResponse() => new[] { "", "", "[s]", "[Hz]", "[rad/s]", "", "", "", "[%]", "[%]", "[%]", "[%]", "[%]", "[%]" };

        /// <summary>
        /// Row of a mode: period, frequencies, participation factors, the shares of mass of the
        /// mode and, summed over the modes written so far (sum, started when null), the
        /// cumulative shares.
        /// </summary>
        public static object[] GetExcelValuesResponse(Objects.Others.TableItem item, Objects.ElementStates.ModalValues mode, ref double[] sum)
        {
            // The caller passes the same array for every mode of an analysis and null to restart
            // the totals. For example, modes with Mx 60 and 25 give ΣMx of 60, then 85.
            if (sum == null)
                sum = new double[3];
            sum[0] += mode.Mx_pcent;
            sum[1] += mode.My_pcent;
            sum[2] += mode.Mz_pcent;
            return new object[] { item.Analysis.Name, mode.Mode, mode.Tn, mode.Fn, mode.Wn, mode.Gammax, mode.Gammay, mode.Gammaz, mode.Mx_pcent, mode.My_pcent, mode.Mz_pcent, sum[0], sum[1], sum[2] };
        }
    }

    public static class PushoverOperations
    {
        /// <summary>
        /// Columns of the capacity curves: step, displacement over the reference force, control
        /// displacement, and the base shear increment of each model point.
        /// </summary>
        public static string[] GetExcelHeadersResponse(Collections collections)
        {
            // The point columns follow the order of the collection's values; the second index of
            // forces must follow the same order.
            return new[] { "Analysis", "Step", "d / Fo", "d" }.Concat(collections.ModelPoints.Collection.Values.Select(p => "ΔF " + (string.IsNullOrEmpty(p.Name) ? p.Key.ToString() : p.Name))).ToArray();
        }

        public static string[] GetExcelHeadersDimensionResponse(Collections collections)
        {
            return new[] { "", "", "[L/F]", "[L]" }.Concat(collections.ModelPoints.Collection.Values.Select(p => "[F]")).ToArray();
        }

        public static object[] GetExcelResponseValues(string name, int step, double[] normalized, double[] displacements, double[,] forces)
        {
            var row = new List<object> { name, step, normalized[step], displacements[step] };
            // The number of force columns comes from the array, not from the headers.
            for (int k = 0; k < forces.GetLength(1); k++)
                row.Add(forces[step, k]);
            return row.ToArray();
        }
    }
}
