using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using ModelLibrary;
using Objects.Analyses;
using Objects.Loads;
using UtilityLibrary.Tipi;

namespace CommonObjectManagement
{
    /// <summary>
    /// Load combinations generated from the load conditions and the bridge load schemas, and the
    /// analysis states that follow them.
    /// </summary>
    public static class LoadTemplateManager
    {
        /// <summary>
        /// The coefficient as the combination tables show and read it: the number, or the
        /// symbolic factor "Type*value" ("Type*SecondType*value" with a second symbolic factor).
        /// </summary>
        public static string GetCoefficient(LoadCondition loadCondition, CombinationCoefficientData coefficient)
        {
            string value = coefficient.Value.ToString(CultureInfo.InvariantCulture);
            if (coefficient.TypeData == TypeDataEnum.Number)
                return value;
            return coefficient.TypeData + "*" + (coefficient.SecondTypeData == TypeDataEnum.Number ? "" : coefficient.SecondTypeData + "*") + value;
        }

        /// <summary>
        /// Generates the coefficients of every load combination of the model and brings the
        /// states of the analyses in line with them.
        /// </summary>
        public static void UpdateLoadCombinations(Collections collections)
        {
            foreach (LoadCombination combination in collections.LoadCombinations.Values)
                UpdateLoadCombination(collections, combination);
            SortedList<int, Analysis> analyses = collections.Analyses;
            UpdateAnalysisState(ref analyses, collections.LoadCombinations, false);
        }

        /// <summary>
        /// Generates the coefficient table of a combination: a column per load condition, and a
        /// sub-combination per load position of each bridge load schema (a single one without
        /// schemas or traffic loads). Each condition takes the partial factor of the limit state
        /// (STR for the ultimate states, GEO for SLU_GEO, 1 for the serviceability states),
        /// unfavourable or favourable as the condition is; traffic loads keep their symbolic
        /// factor, valued with the schema's coefficient. A user combination (U) keeps the
        /// coefficients it has; new conditions enter it with 1.
        /// </summary>
        public static void UpdateLoadCombination(Collections collections, LoadCombination combination)
        {
            DataTable old = combination.Coefficient;
            var table = new DataTable("Coefficient");
            table.Columns.Add("SubComboName", typeof(string));
            foreach (LoadCondition lc in collections.LoadConditions.Values)
                table.Columns.Add(lc.Name, typeof(CombinationCoefficientData));
            table.Columns.Add("Schema", typeof(string));
            table.Columns.Add("Position", typeof(int));
            table.Columns.Add("Combination", typeof(int));

            List<Schema> schemas = collections.Templates.Values.OfType<Schema>().ToList();
            bool traffic = collections.LoadConditions.Values.Any(lc => lc.TypeData != TypeDataEnum.Number);
            var rows = new List<Tuple<Schema, int>>();
            if (traffic && schemas.Count > 0)
            {
                foreach (Schema s in schemas)
                    for (int p = 1; p <= Math.Max(1, s.NumPositionsDefined); p++)
                        rows.Add(Tuple.Create(s, p));
            }
            else
                rows.Add(Tuple.Create<Schema, int>(null, 0));

            for (int i = 0; i < rows.Count; i++)
            {
                Schema schema = rows[i].Item1;
                DataRow row = table.NewRow();
                row["SubComboName"] = (i + 1).ToString(CultureInfo.InvariantCulture);
                row["Schema"] = schema?.Name ?? "NoSchema";
                row["Position"] = rows[i].Item2;
                row["Combination"] = i + 1;
                foreach (LoadCondition lc in collections.LoadConditions.Values)
                {
                    if (combination.LimitState == LimitStateEnum.U)
                    {
                        bool kept = i < old.Rows.Count && old.Columns.Contains(lc.Name) && old.Rows[i][lc.Name] is CombinationCoefficientData;
                        row[lc.Name] = kept ? old.Rows[i][lc.Name] : new CombinationCoefficientData(lc.TypeData, 1, TypeDataEnum.Number);
                        continue;
                    }
                    float gamma = (float)PartialFactor(lc, combination.LimitState);
                    row[lc.Name] = lc.TypeData == TypeDataEnum.Number ? new CombinationCoefficientData(TypeDataEnum.Number, gamma, TypeDataEnum.Number)
                        : new CombinationCoefficientData(lc.TypeData, gamma * SchemaCoefficient(schema, lc), TypeDataEnum.Number);
                }
                table.Rows.Add(row);
            }
            combination.Coefficient = table;
        }

        /// <summary>
        /// Partial factor of a load condition in a limit state.
        /// </summary>
        static double PartialFactor(LoadCondition lc, LimitStateEnum limitState)
        {
            switch (limitState)
            {
                case LimitStateEnum.SLU_ALL:
                case LimitStateEnum.SLU_OTHER:
                    return lc.isUnFavourable ? lc.GammaUnfavSTR : lc.GammaFavSTR;
                case LimitStateEnum.SLU_GEO:
                    return lc.isUnFavourable ? lc.GammaUnfavGEO : lc.GammaFavGEO;
                default:
                    return 1;
            }
        }

        static float SchemaCoefficient(Schema schema, LoadCondition lc)
        {
            if (schema == null) return 1;
            if (lc.IsVehicle()) return schema.VehicleCoeff;
            if (lc.IsCentrifuga()) return schema.CentrifugaCoeff;
            if (lc.IsfrenaturaAvviamento()) return schema.FrenaturaCoeff;
            if (lc.IsSerpeggio()) return schema.SerpeggioCoeff;
            return 1;
        }

        /// <summary>
        /// Brings the states of the analyses on the given combinations in line with them; with
        /// toBeExecuted every state of those analyses is set to be executed again.
        /// </summary>
        public static void UpdateAnalysisState(ref SortedList<int, Analysis> analyses, SortedList<int, LoadCombination> combinations, bool toBeExecuted)
        {
            foreach (Analysis an in analyses.Values.Where(a => combinations.ContainsKey(a.LoadCombinationKey)))
            {
                UpdateThisAnalysisState(an, combinations);
                if (toBeExecuted)
                    foreach (AnalysisState s in an.States.Values)
                        s.SetNotExecutedToBeExecute();
            }
        }

        /// <summary>
        /// Gives the analysis one state per sub-combination of its load combination (keys 1, 2
        /// ...): new ones are to be executed, those beyond the count are dropped; an analysis
        /// without a combination gets a single state.
        /// </summary>
        public static void UpdateThisAnalysisState(Analysis analysis, SortedList<int, LoadCombination> combinations)
        {
            int count = combinations.TryGetValue(analysis.LoadCombinationKey, out LoadCombination lc) ? Math.Max(1, lc.NumSubCombination()) : 1;
            foreach (int key in analysis.States.Keys.Where(k => k > count).ToList())
                analysis.States.Remove(key);
            for (int comb = 1; comb <= count; comb++)
            {
                if (!analysis.States.ContainsKey(comb))
                    analysis.States.Add(comb, new AnalysisState(analysis.Key, comb));
            }
        }

        /// <summary>
        /// Copies the load function key with its points under new keys; returns the key of the
        /// copy (key itself when there is no such function).
        /// </summary>
        public static int CopyLoadFunction(ref SortedList<int, LoadFunction> loadFunctions, ref SortedList<int, LoadFunctionItem> loadFunctionItems, int key)
        {
            if (!loadFunctions.TryGetValue(key, out LoadFunction source))
                return key;
            int newKey = loadFunctions.Keys.Max() + 1;
            var copy = new LoadFunction { key = newKey, Name = source.Name + " (copy)", DiscrVal = source.DiscrVal, typeDiscr = source.typeDiscr };
            loadFunctions.Add(newKey, copy);
            int itemKey = loadFunctionItems.Count == 0 ? 0 : loadFunctionItems.Keys.Max();
            foreach (LoadFunctionItem item in loadFunctionItems.Values.Where(i => i.loadFunctionKey == key).ToList())
            {
                itemKey++;
                loadFunctionItems.Add(itemKey, new LoadFunctionItem { key = itemKey, loadFunctionKey = newKey, pseudoTime = item.pseudoTime, multiplier = item.multiplier });
            }
            return newKey;
        }
    }
}
