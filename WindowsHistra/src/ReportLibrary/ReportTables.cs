using System;
using System.Collections.Generic;
using System.Linq;
using ModelLibrary;
using Objects.Analyses;
using Objects.Others;
using UtilityLibrary.Tipi;
using WindowsHistraLibrary.Report;

namespace ReportLibrary
{
    /// <summary>
    /// What the report windows offer and write: the report's tables and the executed analysis
    /// states (last step), written as one workbook through ExcelReport.
    /// </summary>
    public static class ReportTables
    {
        public static List<ReportTableEnum> Tables()
        {
            // Null is never offered. Distinct drops repeats coming from enum names that share one
            // value.
            return Enum.GetValues(typeof(ReportTableEnum)).Cast<ReportTableEnum>().Where(t => t != ReportTableEnum.Null).Distinct().ToList();
        }

        public static List<TableItem> Analyses(Model model)
        {
            var items = new List<TableItem>();
            foreach (Analysis a in model.Collections.GetAnalysesExecuted().Values)
                foreach (AnalysisState s in a.States.Values.Where(s => s.IsExecuted()))
                    items.Add(new TableItem { Key = items.Count, isSelected = true, Name = a.GetName(model.Collections.LoadCombinations, s.Combination), StepValue = s.Step, Analysis = a, State = s });
            return items;
        }

        public static void Write(Model model, List<ReportTableEnum> selected, List<TableItem> analyses, string fileName)
        {
            // ExcelReport gets both lists; the unselected ones are all offered tables minus the
            // ticked ones.
            List<ReportTableEnum> notSelected = Tables().Except(selected).ToList();
            new ExcelReport().SaveAs(selected, notSelected, analyses, fileName, 1, model, model.PathSessionDir, false);
        }
    }
}
