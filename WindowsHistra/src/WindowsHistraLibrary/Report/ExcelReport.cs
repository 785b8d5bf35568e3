/*
 * Exports a structural model's input data and chosen analysis results into an Excel workbook
 * through ExcelManager. SaveAs deletes any existing file and opens an OLEDB connection chosen by
 * the dialog filter index. It writes the selected input tables with ExportInputTables, then works
 * out the step or steps for each selected analysis item and calls ExportOutputTables once per
 * step, and finally calls CloseConnectionAndOpenFile. Each ExportOutputTables call first loads
 * that step's results into the model objects through GetObjectStatusFromDB and then writes each
 * selected result table. Sheet creation versus reuse depends on the shared _AddSheet flag, and
 * modal totals are carried between calls in the Sum and last fields. Progress and ProgressMax
 * events report per-table progress to any listener.
 */
using System;
using System.IO;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;
using EventLoggerAndDebug;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement.GeometryElementsOperations;
using Objects;
using Objects.Analyses;
using Objects.ElementStates;
using Objects.Loads;
using Objects.Others;
using Objects.Template;
using ExcelLibrary.Excel;
using ModelManagement.Material;
using ModelManagement.Analyses;
using ModelManagement.Load;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using ModelManagement.ComputationalElementsOperations;
using DBModelManager;
using DebugLevel = EventLoggerAndDebug.DebugLevel;
using Tipi = UtilityLibrary.Tipi;


namespace WindowsHistraLibrary.Report
{
    /// <summary>
    /// Instances keep state between calls: _AddSheet, Sum and last all survive from one
    /// ExportOutputTables call to the next, and from one SaveAs call to the next on the same
    /// instance. A fresh instance starts with _AddSheet true and with Sum and last null.
    /// </summary>
    public class ExcelReport
    {
        /// <summary>
        /// Carries one progress figure to subscribers. Callers always pass an int, so Value holds a
        /// whole number widened to double. Sender is set to the reporting ExcelReport, the same
        /// object passed as the handler's sender argument.
        /// </summary>
        public class ProgressEventArgs : EventArgs
        {
            public object Sender { get; set; }
            public double Value { get; set; }
        }
        /// <summary>
        /// Shared signature for both the Progress and ProgressMax events, so one handler method can
        /// subscribe to either.
        /// </summary>
        public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);
        /// <summary>
        /// Raised with the running count of items handled in the current table. The count restarts
        /// at zero at the start of each table, so a listener sees it climb once per table rather
        /// than once for the whole export.
        /// </summary>
        public event ProgressEventHandler Progress;
        /// <summary>
        /// Progress and ProgressMax are raised only when a handler is attached. Both pass the int
        /// value widened to double.
        /// </summary>
        protected virtual void OnProgress(int val)
        {
            if (Progress != null)
            {
                // A new args object is built for every raise, so a handler that keeps a reference
                // never sees its Value changed by a later report.
                ProgressEventArgs e = new ProgressEventArgs();
                e.Sender = this;
                e.Value = val;
                Progress(this, e);
            }
        }

        /// <summary>
        /// Raised before a table's loop with the number of items that loop walks, not the number of
        /// rows written. For example, LoadCombination reports the count of combinations even though
        /// each combination writes one row per sub-combination, and ModelPoint reports the count of
        /// analyses.
        /// </summary>
        public event ProgressEventHandler ProgressMax;
        protected virtual void OnProgressMax(int val)
        {
            if (ProgressMax != null)
            {
                ProgressEventArgs e = new ProgressEventArgs();
                e.Sender = this;
                e.Value = val;
                ProgressMax(this, e);
            }
        }

        /// <summary>
        /// Entry point for a whole export. tabsSelected drives both the input and the output
        /// passes, because each pass ignores the enum values it does not handle. analyses may be
        /// null, which exports inputs only. Any exception that escapes the inner handlers lands in
        /// the outer catch and is only logged. In that case CloseConnectionAndOpenFile is not
        /// reached, and the caller gets no sign of the failure.
        /// </summary>
        public void SaveAs(List<ReportTableEnum> tabsSelected, List<ReportTableEnum> tabsNotSelected, List<TableItem> analyses, string FileName, int FilterIndex, Model _model, string _pathSessionDir, bool OnlySelectedElements)
        {
            try
            {
                // A leftover file is deleted first so the export starts from a new workbook. If
                // the delete fails because another process holds the file, the failure is only
                // logged and the export goes on.
                if (File.Exists(FileName))
                {
                    try
                    {
                        // File.Delete removes the file outright. If it throws, the existing file
                        // stays in place, and the OpenConnection call that follows works against
                        // it as it is.
                        File.Delete(FileName);
                    }
                    catch (Exception)
                    {
                        // Only this message is logged. The exception object itself is discarded,
                        // so its type and details are not recorded.
                        Logger.Log("Unable to write in " + FileName + " because already exist this file and it is open by another process.", DebugLevel.Error);
                    }
                }

                // One ExcelManager serves the whole export. Every input and output table is
                // written through this same instance and its current-sheet state, so the order of
                // NewSheet and SetCurrentSheet calls below decides where each row lands.
                ExcelManager xls = new ExcelManager();
                // FilterIndex follows the save dialog's one-based order. Any other value leaves
                // the connection unopened, and the writes that follow fail inside the outer catch.
                switch (FilterIndex)
                {
                    case 1: //.xlsx
                        // Filter index 1 selects the 2007-format OLEDB provider, matching the
                        // .xlsx choice of the save dialog.
                        xls.OpenConnection(FileName, ExtensionFilesEnum.Excel2007By_OLEDB);
                        break;
                    case 2: //.xls
                        // Filter index 2 selects the older OLEDB provider for the binary .xls
                        // format.
                        xls.OpenConnection(FileName, ExtensionFilesEnum.ExcelByOLEDB);
                        break;
                }

                // These collections are fetched once and shared across the input tables so that
                // each table can resolve cross references, such as condition names inside
                // combinations.
                SortedList<int, CombinationCoefficient> CombCoeffList = _model.Collections.CombinationCoefficients; //it is necessary to export load conditions and load elements
                SortedList<int, LoadCondition> LoadConditions = _model.Collections.LoadConditions; //it is necessary to export load combinations and load elements
                SortedList<int, LoadCombination> LoadCombinations = _model.Collections.LoadCombinations; //it is necessary to export analysis
                SortedList<int, Analysis> Analyses = _model.Collections.Analyses; //it is necessary to export analysis
                SortedList<int, LoadFunctionItem> LoadFunctionItems = _model.Collections.LoadFunctionItems; //it is necessary to export pushover analysis

                ///scrivo gli INPUT di modello
                ExportInputTables(xls, tabsSelected, _model, _pathSessionDir, CombCoeffList, LoadConditions, LoadCombinations, Analyses, LoadFunctionItems, OnlySelectedElements);

                ///scrivo gli OUTPUT di analisi
                int Count = 0;    //mi dice la posizione corrente nella successione delle analisi selezionate per solo intestazione
                // With a null list no output tables are written, but the connection is still
                // closed normally after the input tables.
                if (analyses != null)
                {
                    // Items are handled in list order. Count keeps rising across items, so only
                    // the first step actually exported, over the whole list, counts as the first
                    // for dimension rows.
                    foreach (TableItem item in analyses)
                    {
                        // Unselected items are skipped entirely. They do not raise Count and never
                        // reach GetObjectStatusFromDB.
                        if (item.isSelected)
                        {
                            // step is reassigned in every branch before use. The zero here matters
                            // only for the -3 branch, where the loop starts from it.
                            int step = 0;
                            // StepValue is either a negative mode code (-1, -2, -3) or a concrete
                            // step number. State.Step is the upper bound for both the -3 loop and
                            // the concrete-step check.
                            switch (item.StepValue)
                            {
                                // StepValue -1 exports step 0.
                                case -1:
                                    //solo l'ultimo step
                                    Count += 1;
                                    step = 0;
                                    ExportOutputTables(xls, item, step, tabsSelected, analyses, FileName, Count, _model, _pathSessionDir, OnlySelectedElements);
                                    break;
                                // StepValue -2 exports the last step stored in the analysis state.
                                case -2:
                                    //solo l'ultimo step
                                    Count += 1;
                                    // If State.Step is 0, this branch exports the same step as the
                                    // -1 branch.
                                    step = item.State.Step; //l'ultimo step nello StepRuleType.MultyStepsSelection è l'ultimo della combinazione
                                    ExportOutputTables(xls, item, step, tabsSelected, analyses, FileName, Count, _model, _pathSessionDir, OnlySelectedElements);
                                    break;
                                // StepValue -3 exports every step from 0 through State.Step
                                // inclusive. Count rises once per step, so only the very first
                                // export writes dimension rows.
                                case -3:
                                    //tutti gli step della combinazione
                                    step = 0;
                                    // Example: with State.Step = 2 this loop makes three calls for
                                    // steps 0, 1 and 2, and Count goes from, say, 0 to 3. Only the
                                    // call made when Count is 1 writes dimension rows.
                                    for (; step <= item.State.Step; step++)
                                    {
                                        Count += 1;
                                        ExportOutputTables(xls, item, step, tabsSelected, analyses, FileName, Count, _model, _pathSessionDir, OnlySelectedElements);
                                    }
                                    break;
                                // A non-negative StepValue is exported only if it does not exceed
                                // the last step available. Otherwise the step is logged and
                                // skipped without raising Count.
                                default:
                                    step = item.StepValue;
                                    // Example: StepValue 5 with State.Step 3 fails this check and
                                    // is logged. StepValue 3 passes and is exported as step 3.
                                    if (step <= item.State.Step)
                                    {
                                        Count += 1;
                                        ExportOutputTables(xls, item, step, tabsSelected, analyses, FileName, Count, _model, _pathSessionDir, OnlySelectedElements);
                                    }
                                    else
                                    {
                                        Logger.Log("Error100 in ExcelReport>SaveAs: Unable to export response for step = " + step + " because this value is larger than max value " + item.State.Step, DebugLevel.Error);
                                    }
                                    break;
                            }
                        }
                    }
                }
                // Reached only when nothing escaped to the outer catch. Per-table failures are
                // caught inside ExportInputTables and ExportOutputTables, so they do not stop the
                // workbook from being closed.
                xls.CloseConnectionAndOpenFile();
            }
            catch (Exception exc)
            {
                // Failures in the file delete, the switch on FilterIndex, the collection fetches,
                // or a GetObjectStatusFromDB call end up here, and nothing after the failing point
                // runs.
                Logger.Log(exc, DebugLevel.Error);
            }
        }

        /// <summary>
        /// Decides whether a table calls NewSheet, which creates the sheet and may write dimension
        /// rows, or SetCurrentSheet, which selects a sheet by name. ExportInputTables only reads
        /// it. ExportOutputTables sets it true at its start, and the modal table sets it false. As
        /// a result, an input pass on a reused instance sees whatever value the last output call
        /// left behind.
        /// </summary>
        private bool _AddSheet = true;

        /// <summary>
        /// Running totals for modal rows. The array is passed by ref into
        /// ModalAnalysisOperations.GetExcelValuesResponse, which receives null on the first modal
        /// row and after each reset. It is set back to null only when the analysis of the current
        /// item differs from that of last.
        /// </summary>
        private double[] Sum;
        /// <summary>
        /// The item most recently exported by ExportOutputTables. It is only read by the modal
        /// table to decide whether Sum must be cleared, and it persists across SaveAs calls on the
        /// same instance.
        /// </summary>
        private TableItem last;


        /// <summary>
        /// Writes one sheet per input table in tabsSelected order. Each case follows the same
        /// pattern: create or select the sheet, report the maximum, then loop over the source
        /// collection, writing one row or several per item. Output table values fall through to the
        /// default branch and are ignored here. The shared collections passed in are used only by
        /// the load, combination and analysis tables.
        /// </summary>
        private void ExportInputTables(ExcelManager xls, List<ReportTableEnum> tabsSelected, Model _model, string _pathSessionDir, SortedList<int, CombinationCoefficient> CombCoeffList, SortedList<int, LoadCondition> LoadConditions, SortedList<int, LoadCombination> LoadCombinations, SortedList<int, Analysis> Analyses, SortedList<int, LoadFunctionItem> LoadFunctionItems, bool OnlySelectedElements)
        {
            // The progress counter restarts at zero for each table. OnProgressMax then sets the
            // maximum for that table's loop.
            int successivi = 0;
            // Indexed loop over the selected tables. A table listed twice is exported twice, each
            // time through NewSheet or SetCurrentSheet with the same sheet name.
            for (int i = 0; i < tabsSelected.Count; i++)
            {
                ReportTableEnum tabella = tabsSelected[i];
                successivi = 0;
                // Reporting zero before each table lets a progress display reset before
                // ProgressMax sets the new maximum.
                OnProgress(successivi);

                // A failure in one table is logged and the loop moves on to the next table, so a
                // single bad table does not abort the workbook.
                try
                {
                    // Every case in this switch derives its sheet name from
                    // CustomConverter.GetReportSheetName, so the name depends only on the enum
                    // value.
                    switch (tabella)
                    {
                        // Applied loads: one row per load element, labelled with the name of the
                        // load template it uses.
                        case ReportTableEnum.LoadElements:
                            // The third NewSheet argument is always true in this class. The
                            // dimension row written right after the headers is the units line that
                            // the output tables write only for the first exported step.
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), LoadElement.GetExcelHeaders(), true);
                                xls.InsertDataInCurrentSheet(LoadElement.GetExcelHeadersDimension());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), LoadElement.GetExcelHeaders());
                            }

                            // The maximum is the full collection count even when
                            // OnlySelectedElements filters rows out, so progress always reaches
                            // the maximum whatever the filter.
                            OnProgressMax(_model.Collections.LoadElements.Count);
                            // Templates[item.IdLoadTemplate] uses an indexer, so a load whose
                            // template id is absent throws. The per-table catch then logs the
                            // failure and ends this table partway through.
                            foreach (LoadElement item in _model.Collections.LoadElements.Collection.Values)
                            {
                                OnProgress(++successivi);
                                // With OnlySelectedElements set, a load is kept only when the
                                // element it is applied to is selected. The lookup result is used
                                // without a null check.
                                if (!OnlySelectedElements || _model.Collections.TryGetElement(item.ElementKey, item.ElementType).Selected)
                                    xls.InsertDataInCurrentSheet(item.GetExcelValues(_model.Collections.Templates[item.IdLoadTemplate].Name));
                            }
                            break;

                        #region geometry

                        // Node coordinates: one row per node, filtered by the node's own Selected
                        // flag.
                        case ReportTableEnum.Nodes:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), Node.GetExcelHeadersNodeCoordinate(), true);
                                xls.InsertDataInCurrentSheet(Node.GetExcelHeadersDimensionNodeCoordinate());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), Node.GetExcelHeadersNodeCoordinate());
                            }

                            OnProgressMax(_model.Collections.Nodes.Count);
                            foreach (Node item in _model.Collections.Nodes.Collection.Values)
                            {
                                OnProgress(++successivi);
                                // In the geometry tables progress is reported before the filter,
                                // so skipped elements still advance the count.
                                if (!OnlySelectedElements || item.Selected)
                                    xls.InsertDataInCurrentSheet(item.GetExcelValuesNodeCoordinate());
                            }
                            break;
                        // Solid elements. Row values come from SolidOperations, which receives the
                        // whole collection set so it can resolve references from the solid to
                        // other objects.
                        case ReportTableEnum.Solids:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), SolidOperations.GetExcelHeadersSolidInput(), true);
                                xls.InsertDataInCurrentSheet(SolidOperations.GetExcelHeadersDimensionSolidInput());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), SolidOperations.GetExcelHeadersSolidInput());
                            }

                            OnProgressMax(_model.Collections.Solids.Count);
                            foreach (Solid item in _model.Collections.Solids.Collection.Values)
                            {
                                OnProgress(++successivi);
                                if (!OnlySelectedElements || item.Selected)
                                    xls.InsertDataInCurrentSheet(SolidOperations.GetExcelValuesSolidInput(_model.Collections, item));
                            }
                            break;
                        // Fiber elements; each row comes from the element's own
                        // GetExcelValuesFiberInput method. This is a different table from the
                        // Fiber material table further down.
                        case ReportTableEnum.Fibers:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), Fiber.GetExcelHeadersFiberInput(), true);
                                xls.InsertDataInCurrentSheet(Fiber.GetExcelHeadersDimensionFiberInput());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), Fiber.GetExcelHeadersFiberInput());
                            }

                            OnProgressMax(_model.Collections.Fibers.Count);
                            foreach (Fiber item in _model.Collections.Fibers.Collection.Values)
                            {
                                OnProgress(++successivi);
                                if (!OnlySelectedElements || item.Selected)
                                    xls.InsertDataInCurrentSheet(item.GetExcelValuesFiberInput());
                            }
                            break;
                        // Quad elements. Both the headers and the values use the "Input1" variants
                        // of the Quad static methods.
                        case ReportTableEnum.Quads:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), Quad.GetExcelHeadersQuadInput1(), true);
                                xls.InsertDataInCurrentSheet(Quad.GetExcelHeadersDimensionQuadInput1());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), Quad.GetExcelHeadersQuadInput1());
                            }

                            OnProgressMax(_model.Collections.Quads.Count);
                            foreach (Quad item in _model.Collections.Quads.Collection.Values)
                            {
                                OnProgress(++successivi);
                                if (!OnlySelectedElements || item.Selected)
                                    xls.InsertDataInCurrentSheet(Quad.GetExcelValuesQuadInput1(_model.Collections, item));
                            }
                            break;
                        // Vertex elements, written through VertexOperations with the collections
                        // passed in for lookups.
                        case ReportTableEnum.Vertices:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), VertexOperations.GetExcelHeadersVertexInput(), true);
                                xls.InsertDataInCurrentSheet(VertexOperations.GetExcelHeadersDimensionVertexInput());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), VertexOperations.GetExcelHeadersVertexInput());
                            }

                            OnProgressMax(_model.Collections.Vertices.Count);
                            foreach (Vertex item in _model.Collections.Vertices.Collection.Values)
                            {
                                OnProgress(++successivi);
                                if (!OnlySelectedElements || item.Selected)
                                    xls.InsertDataInCurrentSheet(VertexOperations.GetExcelValuesVertexInput(_model.Collections, item));
                            }
                            break;
                        // Truss elements, one row each, built by TrussOperations.
                        case ReportTableEnum.Truss:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), TrussOperations.GetExcelHeadersTrussInput(), true);
                                xls.InsertDataInCurrentSheet(TrussOperations.GetExcelHeadersDimensionTrussInput());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), TrussOperations.GetExcelHeadersTrussInput());
                            }

                            OnProgressMax(_model.Collections.Truss.Count);
                            foreach (Truss item in _model.Collections.Truss.Collection.Values)
                            {
                                OnProgress(++successivi);
                                if (!OnlySelectedElements || item.Selected)
                                    xls.InsertDataInCurrentSheet(TrussOperations.GetExcelTrussInputValues(_model.Collections, item));
                            }
                            break;
                        // Frame elements, one row each, built by FrameOperations from the frame
                        // and the collections.
                        case ReportTableEnum.Frames:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), FrameOperations.GetExcelHeadersFrameInput(), true);
                                xls.InsertDataInCurrentSheet(FrameOperations.GetExcelHeadersDimensionFrameInput());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), FrameOperations.GetExcelHeadersFrameInput());
                            }

                            OnProgressMax(_model.Collections.Frames.Count);
                            foreach (Frame item in _model.Collections.Frames.Collection.Values)
                            {
                                OnProgress(++successivi);
                                if (!OnlySelectedElements || item.Selected)
                                    xls.InsertDataInCurrentSheet(FrameOperations.GetExcelFrameInputValues(_model.Collections, item));
                            }
                            break;
                        #endregion geometry

                        #region Restraints
                        // Line restraints. The sheet lists only restraints whose Type is line, but
                        // the loop walks all restraints.
                        case ReportTableEnum.LineRestraints:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), Restraint.GetExcelHeadersLineRestraintInput(), true);
                                xls.InsertDataInCurrentSheet(Restraint.GetExcelHeadersDimensionLineRestraintInput());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), Restraint.GetExcelHeadersLineRestraintInput());
                            }

                            OnProgressMax(_model.Collections.Restraints.Count);
                            // Both restraint sheets walk every restraint, so the progress maximum
                            // counts all of them. Each sheet writes only the restraints of its own
                            // type.
                            foreach (Restraint item in _model.Collections.Restraints.Collection.Values)
                            {
                                OnProgress(++successivi);
                                if (!OnlySelectedElements || item.Selected)
                                {
                                    // The type test runs after the selection test. A restraint of
                                    // another type still advances progress but writes nothing to
                                    // this sheet.
                                    if (item.Type == TypeRestraintEnum.line)
                                        xls.InsertDataInCurrentSheet(item.GetExcelLineRestraintInputValues());
                                }
                            }
                            break;
                        // Point restraints: the same walk as the line sheet, keeping only
                        // TypeRestraintEnum.point.
                        case ReportTableEnum.PointRestraints:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), Restraint.GetExcelHeadersPointRestraintInput(), true);
                                xls.InsertDataInCurrentSheet(Restraint.GetExcelHeadersDimensionPointRestraintInput());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), Restraint.GetExcelHeadersPointRestraintInput());
                            }

                            OnProgressMax(_model.Collections.Restraints.Count);
                            foreach (Restraint item in _model.Collections.Restraints.Collection.Values)
                            {
                                OnProgress(++successivi);
                                if (!OnlySelectedElements || item.Selected)
                                {
                                    if (item.Type == TypeRestraintEnum.point)
                                        xls.InsertDataInCurrentSheet(item.GetExcelPointRestraintInputValues());
                                }
                            }
                            break;

                        #endregion

                        #region Materials
                        // Masonry materials are the templates whose PurposeType is Masonry. The
                        // query is deferred, so Count() and the foreach below each enumerate
                        // Templates. The material tables ignore OnlySelectedElements and always
                        // write every matching template.
                        case ReportTableEnum.Masonry:
                            var allMasonMaterialsList = from masonMaterial in _model.Collections.Templates.Values where masonMaterial.PurposeType == PurposeTypeEnum.Masonry select masonMaterial;
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), MasonryMaterialOperations.GetExcelHeadersInput(), true);
                                xls.InsertDataInCurrentSheet(MasonryMaterialOperations.GetExcelHeadersDimensionInput());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), MasonryMaterialOperations.GetExcelHeadersInput());
                            }

                            OnProgressMax(allMasonMaterialsList.Count());
                            foreach (TemplateBase item in allMasonMaterialsList)
                            {
                                // In the material and load tables progress is reported after the
                                // row is written, the reverse of the geometry tables. The count
                                // reached is the same.
                                xls.InsertDataInCurrentSheet(MasonryMaterialOperations.GetExcelInputValues(_model.Collections, item));
                                OnProgress(++successivi);
                            }
                            break;
                        // Fiber materials: the templates whose PurposeType is Fiber, written
                        // through FiberMaterialOperations. This is distinct from the Fibers
                        // element table above.
                        case ReportTableEnum.Fiber:
                            var allFibMaterialsList = from fibMaterial in _model.Collections.Templates.Values where fibMaterial.PurposeType == PurposeTypeEnum.Fiber select fibMaterial;
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), FiberMaterialOperations.GetExcelHeadersInput(), true);
                                xls.InsertDataInCurrentSheet(FiberMaterialOperations.GetExcelHeadersDimensionInput());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), FiberMaterialOperations.GetExcelHeadersInput());
                            }

                            OnProgressMax(allFibMaterialsList.Count());
                            foreach (TemplateBase item in allFibMaterialsList)
                            {
                                xls.InsertDataInCurrentSheet(FiberMaterialOperations.GetExcelInputValues(_model.Collections, item));
                                OnProgress(++successivi);
                            }
                            break;
                        // Templates whose PurposeType is IronBarsDefinition are written with the
                        // SteelMaterialOperations headers and values. This sheet therefore has the
                        // same columns as the Steel sheet, under its own sheet name.
                        case ReportTableEnum.Iron:
                            var allIronMaterialsList = from ironMaterial in _model.Collections.Templates.Values where ironMaterial.PurposeType == PurposeTypeEnum.IronBarsDefinition select ironMaterial;
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), SteelMaterialOperations.GetExcelHeadersInput(), true);
                                xls.InsertDataInCurrentSheet(SteelMaterialOperations.GetExcelHeadersDimensionInput());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), SteelMaterialOperations.GetExcelHeadersInput());
                            }

                            OnProgressMax(allIronMaterialsList.Count());
                            foreach (TemplateBase item in allIronMaterialsList)
                            {
                                xls.InsertDataInCurrentSheet(SteelMaterialOperations.GetExcelInputValues(_model.Collections, item));
                                OnProgress(++successivi);
                            }
                            break;
                        // Steel materials: the templates whose PurposeType is Steel, one row each.
                        case ReportTableEnum.Steel:
                            var allSteelMaterialsList = from steelMaterial in _model.Collections.Templates.Values where steelMaterial.PurposeType == PurposeTypeEnum.Steel select steelMaterial;
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), SteelMaterialOperations.GetExcelHeadersInput(), true);
                                xls.InsertDataInCurrentSheet(SteelMaterialOperations.GetExcelHeadersDimensionInput());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), SteelMaterialOperations.GetExcelHeadersInput());
                            }

                            OnProgressMax(allSteelMaterialsList.Count());
                            foreach (TemplateBase item in allSteelMaterialsList)
                            {
                                xls.InsertDataInCurrentSheet(SteelMaterialOperations.GetExcelInputValues(_model.Collections, item));
                                OnProgress(++successivi);
                            }
                            break;

                        #endregion


                        #region Loads
                        // Area load templates. Each template may expand to several rows, one per
                        // entry in its LoadtemplateItemList.
                        case ReportTableEnum.LoadArea:
                            var allLoadAreaList = from loadArea in _model.Collections.Templates.Values where loadArea.PurposeType == PurposeTypeEnum.AreaLoad select loadArea;
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), AreaLoadOperations.GetExcelHeadersInput(), true);
                                xls.InsertDataInCurrentSheet(AreaLoadOperations.GetExcelHeadersDimensionInput());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), AreaLoadOperations.GetExcelHeadersInput());
                            }

                            OnProgressMax(allLoadAreaList.Count());
                            foreach (TemplateBase item in allLoadAreaList)
                            {
                                // The query yields TemplateBase values, and the cast to
                                // LoadTemplate is what gives access to the sub-item list.
                                LoadTemplate currentLoad = item as LoadTemplate;
                                // Each load template yields one row per sub-item, but progress
                                // advances once per template.
                                foreach (LoadTemplateItem subItem in currentLoad.LoadtemplateItemList.Values)
                                {
                                    // CombCoeffList and LoadConditions are passed so each row can
                                    // resolve the condition and coefficient that its sub-item
                                    // refers to.
                                    xls.InsertDataInCurrentSheet(AreaLoadOperations.GetExcelInputValues(_model.Collections, currentLoad, subItem, CombCoeffList, LoadConditions));
                                }
                                OnProgress(++successivi);
                            }
                            break;
                        // Line load templates: the same one-row-per-sub-item expansion as area
                        // loads, using LineLoadOperations.
                        case ReportTableEnum.LoadLine:
                            var allLoadLineList = from loadLine in _model.Collections.Templates.Values where loadLine.PurposeType == PurposeTypeEnum.LineLoad select loadLine;
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), LineLoadOperations.GetExcelHeadersInput(), true);
                                xls.InsertDataInCurrentSheet(LineLoadOperations.GetExcelHeadersDimensionInput());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), LineLoadOperations.GetExcelHeadersInput());
                            }

                            OnProgressMax(allLoadLineList.Count());
                            foreach (TemplateBase item in allLoadLineList)
                            {
                                LoadTemplate currentLoad = item as LoadTemplate;
                                foreach (LoadTemplateItem subItem in currentLoad.LoadtemplateItemList.Values)
                                {
                                    xls.InsertDataInCurrentSheet(LineLoadOperations.GetExcelInputValues(_model.Collections, currentLoad, subItem, CombCoeffList, LoadConditions));
                                }
                                OnProgress(++successivi);
                            }
                            break;
                        // Point load templates: the same expansion, built by PointLoadOperations.
                        case ReportTableEnum.LoadPoint:
                            var allLoadPointList = from loadPoint in _model.Collections.Templates.Values where loadPoint.PurposeType == PurposeTypeEnum.PointLoad select loadPoint;
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), PointLoadOperations.GetExcelHeadersInput(), true);
                                xls.InsertDataInCurrentSheet(PointLoadOperations.GetExcelHeadersDimensionInput());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), PointLoadOperations.GetExcelHeadersInput());
                            }

                            OnProgressMax(allLoadPointList.Count());
                            foreach (TemplateBase item in allLoadPointList)
                            {
                                LoadTemplate currentLoad = item as LoadTemplate;
                                foreach (LoadTemplateItem subItem in currentLoad.LoadtemplateItemList.Values)
                                {
                                    xls.InsertDataInCurrentSheet(PointLoadOperations.GetExcelInputValues(_model.Collections, currentLoad, subItem, CombCoeffList, LoadConditions));
                                }
                                OnProgress(++successivi);
                            }
                            break;
                        // Templates whose PurposeType is VaultLoad are exported under the
                        // LoadStraight table, with VaultLoadOperations providing headers and
                        // values.
                        case ReportTableEnum.LoadStraight:
                            var allLoadVaultstrightList = from loadVaultstright in _model.Collections.Templates.Values where loadVaultstright.PurposeType == PurposeTypeEnum.VaultLoad select loadVaultstright;
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), VaultLoadOperations.GetExcelHeadersInput(), true);
                                xls.InsertDataInCurrentSheet(VaultLoadOperations.GetExcelHeadersDimensionInput());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), VaultLoadOperations.GetExcelHeadersInput());
                            }

                            OnProgressMax(allLoadVaultstrightList.Count());
                            foreach (TemplateBase item in allLoadVaultstrightList)
                            {
                                LoadTemplate currentLoad = item as LoadTemplate;
                                foreach (LoadTemplateItem subItem in currentLoad.LoadtemplateItemList.Values)
                                {
                                    xls.InsertDataInCurrentSheet(VaultLoadOperations.GetExcelInputValues(_model.Collections, currentLoad, subItem, CombCoeffList, LoadConditions));
                                }
                                OnProgress(++successivi);
                            }
                            break;

                        // Load conditions are written straight from the shared LoadConditions
                        // list. This sheet has no dimension row, and no selection filter applies.
                        case ReportTableEnum.LoadCondition:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), LoadConditionOperations.GetExcelHeadersInput(), true);
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), LoadConditionOperations.GetExcelHeadersInput());
                            }

                            OnProgressMax(LoadConditions.Count);
                            foreach (LoadCondition item in LoadConditions.Values)
                            {
                                xls.InsertDataInCurrentSheet(LoadConditionOperations.GetExcelInputValues(_model.Collections, item));
                                OnProgress(++successivi);
                            }
                            break;
                        // The header list is built from LoadConditions, so the set of columns
                        // follows the conditions defined in the model. No dimension row is written
                        // for this sheet.
                        case ReportTableEnum.LoadCombination:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), LoadCombinationOperations.GetExcelHeadersInput(LoadConditions), true);
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), LoadCombinationOperations.GetExcelHeadersInput(LoadConditions));
                            }

                            OnProgressMax(LoadCombinations.Count);
                            foreach (LoadCombination item in LoadCombinations.Values)
                            {
                                // A combination that reports zero sub-combinations writes no rows,
                                // but progress still advances once for it.
                                int countSubcombinations = item.NumSubCombination();
                                // Each combination is written as one row per sub-combination.
                                for (int iSubComb = 0; iSubComb < countSubcombinations; iSubComb++)
                                {
                                    xls.InsertDataInCurrentSheet(LoadCombinationOperations.GetExcelInputValues(_model.Collections, item, LoadConditions, iSubComb));
                                }
                                OnProgress(++successivi);
                            }
                            break;
                        #endregion

                        #region Analyses
                        // Analysis definitions: one row per analysis. The full Analyses and
                        // LoadCombinations lists are passed so each row can refer to other
                        // analyses and combinations.
                        case ReportTableEnum.Analysis:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), AnalysesDefinitionOperations.GetExcelHeadersInput(), true);
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), AnalysesDefinitionOperations.GetExcelHeadersInput());
                            }

                            OnProgressMax(Analyses.Count);
                            foreach (Analysis item in Analyses.Values)
                            {
                                xls.InsertDataInCurrentSheet(AnalysesDefinitionOperations.GetExcelInputValues(_model.Collections, item, Analyses, LoadCombinations));
                                OnProgress(++successivi);
                            }
                            break;
                        // Solver settings: one row per analysis. LoadFunctionItems is passed,
                        // which the pushover entries need.
                        case ReportTableEnum.AnalysisSolutionStrategy:
                                if (_AddSheet)
                                {
                                    xls.NewSheet(CustomConverter.GetReportSheetName(tabella), SolverParametersOperations.GetExcelHeadersInput(), true);
                                    xls.InsertDataInCurrentSheet(SolverParametersOperations.GetExcelHeadersDimensionInput());
                                }
                                else
                                {
                                    xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), SolverParametersOperations.GetExcelHeadersInput());
                                }

                                OnProgressMax(Analyses.Count);
                                foreach (Analysis item in Analyses.Values)
                                {
                                    xls.InsertDataInCurrentSheet(SolverParametersOperations.GetExcelInputValues(_model.Collections, item, Analyses, LoadFunctionItems));
                                    OnProgress(++successivi);
                                }
                                break;
                        // This sheet has no dimension row. Progress counts analyses, not rows.
                        case ReportTableEnum.ModelPoint:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), ModelPointOperations.GetExcelHeadersInput(), true);
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), ModelPointOperations.GetExcelHeadersInput());
                            }

                            // Example: with 3 analyses and 4 model points, 12 rows are written
                            // while progress goes from 1 to 3.
                            OnProgressMax(Analyses.Count);
                            // Every model point is written once for each analysis, so the row
                            // count is the number of analyses times the number of model points.
                            foreach (Analysis item in Analyses.Values)
                            {
                                foreach (ModelPoint mItem in _model.Collections.ModelPoints.Collection.Values)
                                {
                                    xls.InsertDataInCurrentSheet(ModelPointOperations.GetExcelInputValues(_model.Collections, item, mItem));                                    
                                }
                                OnProgress(++successivi);
                            }

                            break;
                        #endregion
                        // Output table values such as NodeDispl or Pushover land here and are
                        // skipped silently during the input pass.
                        default:
                            break;
                    }
                }
                catch (Exception exc)
                {
                    // The sheet name, not the enum name, appears in the log. The loop then
                    // continues with the next table, so a partly written sheet can remain in the
                    // workbook.
                    Logger.Log(exc, "Error 200 in ExcelReport>SaveAs: Unable to export table " + CustomConverter.GetReportSheetName(tabella), DebugLevel.Error);
                }
            }
        }

        /// <summary>
        /// Writes every output table in tabs for one item at one step. Count is the 1-based
        /// position of this call among all output calls in the current SaveAs, and it controls
        /// whether dimension rows are written. Rows from successive calls go to sheets with the
        /// same names, and stepAsString tells them apart. Input table values hit the default branch
        /// and are ignored.
        /// </summary>
        private void ExportOutputTables(ExcelManager xls, TableItem item, int _step, List<ReportTableEnum> tabs, List<TableItem> analyses, string FileName, int Count, Model _model, string _pathSessionDir, bool OnlySelectedElements)
        {
            // Results for the requested step are loaded into the model objects before any table
            // reads them. Every table below depends on this call.
            GetObjectStatusFromDB(ref _model.Collections, item, _step, _model.DBresults, tabs);

            // Reset to zero at the top of each table, so each table reports its own progress
            // range.
            int successivi;
            // Spectral modal results are labelled with the item name alone. Every other analysis
            // type appends the step, for example "Name Step (3)".
            string stepAsString = item.Analysis.AnalysisTypeEnum == TypeAnalysisEnum.SpectralModal ? item.Name : item.Name + " Step (" + _step.ToString() + ")";

            // Each call to ExportOutputTables, one per analysis and step, starts out adding
            // sheets. The modal table is the only place that clears the flag, which changes how
            // the tables after it are handled within this call.
            _AddSheet = true;

            // Tables are handled in tabs order. That order matters because a modal table turns
            // _AddSheet off for every table after it within this call.
            foreach (var tabella in tabs)
            {
                successivi = 0;
                OnProgress(successivi);

                try
                {
                    switch (tabella)
                    {
                        #region Displacement
                        // Node displacements: one row per node, each labelled with stepAsString so
                        // that rows from different items and steps in the same sheet can be told
                        // apart.
                        case ReportTableEnum.NodeDispl:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), NodeOperations.GetExcelHeadersDispl(), true);
                                // The dimension (units) row is written only under the header of
                                // the first analysis and step exported. Later items append their
                                // data rows without it.
                                if (Count == 1)
                                    xls.InsertDataInCurrentSheet(NodeOperations.GetExcelHeadersDimensionDispl());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), NodeOperations.GetExcelHeadersDispl());
                            }
                            OnProgressMax(_model.Collections.Nodes.Count);
                            foreach (Node nodo in _model.Collections.Nodes.Collection.Values)
                            {
                                OnProgress(++successivi);
                                if (!OnlySelectedElements || nodo.Selected)
                                    xls.InsertDataInCurrentSheet(NodeOperations.GetExcelValuesDispl(_model.Collections, stepAsString, nodo));
                            }
                            break;
                        // Global displacement of each quad: one row per quad, built by
                        // Quad.GetExcelValuesGDispl.
                        case ReportTableEnum.QuadGDispl:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), Quad.GetExcelHeadersGDispl(), true);
                                if (Count == 1)
                                    xls.InsertDataInCurrentSheet(Quad.GetExcelHeadersDimensionGDispl());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), Quad.GetExcelHeadersGDispl());
                            }

                            OnProgressMax(_model.Collections.Quads.Count);
                            foreach (Quad quad in _model.Collections.Quads.Collection.Values)
                            {
                                OnProgress(++successivi);
                                if (!OnlySelectedElements || quad.Selected)
                                    xls.InsertDataInCurrentSheet(Quad.GetExcelValuesGDispl(stepAsString, quad));
                            }
                            break;
                        // The node displacements are computed once per quad and passed by ref to
                        // each of the four row calls, which index them with jj.
                        case ReportTableEnum.QuadNodeDispl:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), Quad.GetExcelHeadersNodeDispl(), true);
                                if (Count == 1)
                                    xls.InsertDataInCurrentSheet(Quad.GetExcelHeadersDimensionNodeDispl());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), Quad.GetExcelHeadersNodeDispl());
                            }

                            OnProgressMax(_model.Collections.Quads.Count);
                            foreach (Quad quad in _model.Collections.Quads.Collection.Values)
                            {
                                OnProgress(++successivi);
                                if (!OnlySelectedElements || quad.Selected)
                                {
                                    Vector3[] vecTemp = quad.GetNodeDisplacement();

                                    // A quad has four nodes, so four rows are written, one per
                                    // node displacement.
                                    for (int jj = 0; jj < 4; jj++)
                                    {
                                        xls.InsertDataInCurrentSheet(quad.GetExcelValuesNodeDispl(stepAsString, jj, ref vecTemp));
                                    }
                                }
                            }
                            break;
                        // quad.Interfaces holds one list of interface keys per edge. The index i
                        // is passed along so each row records which edge it belongs to.
                        case ReportTableEnum.QuadStressEdges:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), Quad.GetExcelHeadersStressEdges(), true);
                                if (Count == 1)
                                    xls.InsertDataInCurrentSheet(Quad.GetExcelHeadersDimensionStressEdges());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), Quad.GetExcelHeadersStressEdges());
                            }

                            OnProgressMax(_model.Collections.Quads.Count);
                            foreach (Quad quad in _model.Collections.Quads.Collection.Values)
                            {
                                OnProgress(++successivi);
                                if (!OnlySelectedElements || quad.Selected)
                                {
                                    // The edge count comes from the array length rather than a
                                    // fixed number, unlike the vertex version below, which walks
                                    // exactly three edges.
                                    for (int i = 0; i < quad.Interfaces.Length; i++)
                                    {
                                        foreach (int interf in quad.Interfaces[i])
                                        {
                                            // An interface key may not resolve to an Interface.
                                            // Those keys are skipped rather than writing an empty
                                            // row.
                                            if (_model.Collections.Interfaces.Get(interf).GetAs<Objects.Interface>() != null)
                                                xls.InsertDataInCurrentSheet(Quad.GetExcelValuesStressEdges(stepAsString, quad.Name, i, _model.Collections.Interfaces.Get(interf).GetAs<Objects.Interface>()));
                                        }
                                    }
                                }
                            }
                            break;
                        // Quad shear: one row per quad. Having this table in tabs also changes the
                        // response type that GetObjectStatusFromDB requests.
                        case ReportTableEnum.QuadShear:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), Quad.GetExcelHeadersQuadShear(), true);
                                if (Count == 1)
                                    xls.InsertDataInCurrentSheet(Quad.GetExcelHeadersDimensionQuadShear());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), Quad.GetExcelHeadersQuadShear());
                            }

                            OnProgressMax(_model.Collections.Quads.Count);
                            foreach (Quad quad in _model.Collections.Quads.Collection.Values)
                            {
                                OnProgress(++successivi);
                                if (!OnlySelectedElements || quad.Selected)
                                {
                                    xls.InsertDataInCurrentSheet(Quad.GetExcelValuesQuadShear(stepAsString, quad));
                                }
                            }
                            break;
                        // Main compression values, written as eight rows per quad: four for the
                        // top face and four for the bottom face.
                        case ReportTableEnum.QuadMainCompression:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), Quad.GetExcelHeadersQuadMainCompression(), true);
                                if (Count == 1)
                                    xls.InsertDataInCurrentSheet(Quad.GetExcelHeadersDimensionQuadMainCompression());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), Quad.GetExcelHeadersQuadMainCompression());
                            }

                            OnProgressMax(_model.Collections.Quads.Count);
                            foreach (Quad quad in _model.Collections.Quads.Collection.Values)
                            {
                                OnProgress(++successivi);
                                if (!OnlySelectedElements || quad.Selected)
                                {
                                    // The max-index values start at zero for each quad, so values
                                    // from one quad never carry into the next.
                                    int maxIndexTop = 0;
                                    int maxIndexBottom = 0;
                                    // vectempTop and vectempBottom are read from the quad. The
                                    // third argument of GetColorMapValues, 0 or 1, selects which
                                    // of the two value sets is returned.
                                    Vector3[] vectempTop = quad.vectempTop;
                                    Vector3[] vectempBot = quad.vectempBottom;

                                    // Common parameter
                                    float[] ValuesTop = quad.GetColorMapValues(vectempTop, quad.vectempBottom, 0, ref maxIndexTop, ref maxIndexBottom);
                                    float[] ValuesBottom = quad.GetColorMapValues(vectempTop, quad.vectempBottom, 1, ref maxIndexTop, ref maxIndexBottom);
                                    // Four rows are written for the top face and then four for the
                                    // bottom face, eight rows per quad. Both colour-map calls
                                    // receive the same max-index refs, so the second call sees any
                                    // indices the first call set.
                                    for (int jj = 0; jj < 4; jj++)
                                    {
                                        xls.InsertDataInCurrentSheet(Quad.GetExcelValuesQuadMainCompression(stepAsString, quad, ValuesTop, vectempTop, jj));
                                    }
                                    for (int jj = 0; jj < 4; jj++)
                                    {
                                        xls.InsertDataInCurrentSheet(Quad.GetExcelValuesQuadMainCompression(stepAsString, quad, ValuesBottom, vectempBot, jj));
                                    }
                                }
                            }
                            break;
                        // Interface stress results: one row per interface, filtered by the
                        // interface's own Selected flag.
                        case ReportTableEnum.InterfaceDeltaStresses:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), Objects.Interface.GetExcelHeadersStressEdges(), true);
                                if (Count == 1)
                                    xls.InsertDataInCurrentSheet(Objects.Interface.GetExcelHeadersDimensionStressEdges());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), Objects.Interface.GetExcelHeadersStressEdges());
                            }

                            OnProgressMax(_model.Collections.Interfaces.Count);
                            foreach (Objects.Interface interf in _model.Collections.Interfaces.Collection.Values)
                            {
                                OnProgress(++successivi);
                                if (!OnlySelectedElements || interf.Selected)
                                {
                                    xls.InsertDataInCurrentSheet(interf.GetExcelValuesStressEdges(stepAsString));
                                }
                            }
                            break;
                        // Restraint stress results: each restraint writes one row per interface
                        // attached to it, so a restraint with no such interface writes nothing.
                        case ReportTableEnum.RestraintDeltaStresses:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), Restraint.GetExcelHeadersStressEdges(), true);
                                if (Count == 1)
                                    xls.InsertDataInCurrentSheet(Restraint.GetExcelHeadersDimensionStressEdges());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), Restraint.GetExcelHeadersStressEdges());
                            }

                            OnProgressMax(_model.Collections.Restraints.Count);
                            foreach (Restraint restraint in _model.Collections.Restraints.Collection.Values)
                            {
                                OnProgress(++successivi);
                                if (!OnlySelectedElements || restraint.Selected)
                                {
                                    // Finds the interfaces whose first parent is this restraint,
                                    // matching both element type and key. ToList never returns
                                    // null, so an empty result simply writes no rows.
                                    var interfs = _model.Collections.Interfaces.Collection.Values.Cast<Objects.Interface>().Where(x => x.ParentTypeElement1 == restraint.TypeElem && x.ParentElementKey1 == restraint.Key).ToList();
                                    if (interfs != null)
                                    {
                                        for (int i = 0; i < interfs.Count; i++)
                                        {
                                            xls.InsertDataInCurrentSheet(Restraint.GetExcelValuesStressEdges(stepAsString, restraint.Name, interfs[i]));
                                        }
                                    }
                                }
                            }
                            break;

                        // Global displacement of each vertex: one row per vertex.
                        case ReportTableEnum.VertexGDispl:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), VertexOperations.GetExcelHeadersGDispl(), true);
                                if (Count == 1)
                                    xls.InsertDataInCurrentSheet(VertexOperations.GetExcelHeadersDimensionGDispl());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), VertexOperations.GetExcelHeadersGDispl());
                            }

                            OnProgressMax(_model.Collections.Vertices.Count);
                            foreach (Vertex item1 in _model.Collections.Vertices.Collection.Values)
                            {
                                OnProgress(++successivi);
                                if (!OnlySelectedElements || item1.Selected)
                                    xls.InsertDataInCurrentSheet(VertexOperations.GetExcelValuesGDispl(stepAsString, item1));
                            }
                            break;
                        // The header row comes from VertexOperations, while the dimension row
                        // comes from Quad.GetExcelHeadersDimensionNodeDispl.
                        case ReportTableEnum.VertexNodeDispl:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), VertexOperations.GetExcelHeadersNodeDispl(), true);
                                if (Count == 1)
                                    xls.InsertDataInCurrentSheet(Quad.GetExcelHeadersDimensionNodeDispl());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), VertexOperations.GetExcelHeadersNodeDispl());
                            }
                            OnProgressMax(_model.Collections.Vertices.Count);
                            foreach (Vertex item1 in _model.Collections.Vertices.Collection.Values)
                            {
                                OnProgress(++successivi);
                                if (!OnlySelectedElements || item1.Selected)
                                {
                                    // Unlike the quad case, the displacements come from
                                    // VertexOperations with the collections passed in, rather than
                                    // from a method on the element.
                                    Vector3[] vecTemp = VertexOperations.GetNodeDisplacement(_model.Collections,item1);

                                    // A vertex has three nodes, so three rows are written per
                                    // vertex. The header for these rows comes from the quad
                                    // node-displacement dimensions.
                                    for (int jj = 0; jj < 3; jj++)
                                    {
                                        xls.InsertDataInCurrentSheet(VertexOperations.GetExcelValuesNodeDispl(stepAsString, item1, jj, ref vecTemp));
                                    }
                                }
                            }
                            break;
                        // Vertex edge stresses: the same interface walk as QuadStressEdges, over a
                        // fixed three edges per vertex.
                        case ReportTableEnum.VertexStressEdges:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), VertexOperations.GetExcelHeadersStressEdges(), true);
                                if (Count == 1)
                                    xls.InsertDataInCurrentSheet(VertexOperations.GetExcelHeadersDimensionStressEdges());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), VertexOperations.GetExcelHeadersStressEdges());
                            }

                            OnProgressMax(_model.Collections.Vertices.Count);
                            foreach (Vertex item1 in _model.Collections.Vertices.Collection.Values)
                            {
                                OnProgress(++successivi);
                                if (!OnlySelectedElements || item1.Selected)
                                {
                                    // Three vertex edges are walked, each with its own list of
                                    // interface keys.
                                    for (int i = 0; i < 3; i++)
                                    {
                                        // item1.Interfaces[i] is read for i from 0 to 2, so each
                                        // vertex is expected to carry at least three edge lists.
                                        foreach (int interf in item1.Interfaces[i])
                                        {
                                            // Interfaces.Get is called twice per key: once for the
                                            // null test and again to build the row.
                                            if (_model.Collections.Interfaces.Get(interf).GetAs<Objects.Interface>() != null)
                                                xls.InsertDataInCurrentSheet(VertexOperations.GetExcelValuesStressEdges(stepAsString, item1, i, _model.Collections.Interfaces.Get(interf).GetAs<Objects.Interface>()));
                                        }
                                    }
                                }
                            }
                            break;
                        #endregion

                        // Truss axial response: one row per truss. Having this table in tabs
                        // switches the response type requested in GetObjectStatusFromDB.
                        case ReportTableEnum.TrussResponse:
                            if (_AddSheet)
                            {
                                xls.NewSheet(CustomConverter.GetReportSheetName(tabella), TrussOperations.GetExcelHeadersResponse(), true);
                                if (Count == 1)
                                    xls.InsertDataInCurrentSheet(TrussOperations.GetExcelHeadersDimensionResponse());
                            }
                            else
                            {
                                xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), TrussOperations.GetExcelHeadersResponse());
                            }

                            OnProgressMax(_model.Collections.Truss.Count);
                            foreach (Truss truss in _model.Collections.Truss.Collection.Values)
                            {
                                OnProgress(++successivi);
                                if (!OnlySelectedElements || truss.Selected)
                                    xls.InsertDataInCurrentSheet(TrussOperations.GetExcelValuesResponse(stepAsString, truss));
                            }
                            break;

                        // Pushover curves are read per model point straight from the results
                        // database through dbOutputManager, not from the model objects loaded for
                        // the step.
                        case ReportTableEnum.Pushover:
                            // A pushover curve is not written for spectral modal analyses.
                            if (item.Analysis.AnalysisTypeEnum != Tipi.TypeAnalysisEnum.SpectralModal)
                            {
                                // When every step of a combination is exported (StepValue -3), the
                                // pushover curve is written only for step 0. The curve read from
                                // the database does not depend on the step, so this keeps it from
                                // being repeated once per step.
                                if (item.StepValue != -3 || _step <= 0)
                                {
                                    // These stay null until the first GetPushOverDataFromDB call.
                                    // The post-loop check relies on DisplsMatrix remaining null
                                    // when no model point has been accepted.
                                    double[] Forces = null;
                                    double[] Displacements = null;

                                    double[] list = null;
                                    double[,] DisplsMatrix = null;

                                    // _AnalState refers to item.State, so any change GetW_OldWay
                                    // makes to Fo is visible through item.State as well.
                                    AnalysisState _AnalState = item.State;
                                    // When Fo is zero, the value is rebuilt the old way from the
                                    // results database before it is used.
                                    if (_AnalState.Fo == 0)
                                    {
                                        AnalysesDefinitionOperations.GetW_OldWay(_model.Collections, _AnalState, _model.DBresults);
                                    }
                                    // The divisor falls back to 1 when Fo is zero, so the division
                                    // on line 1044 never divides by zero. For example, with Fo =
                                    // 2.5 and a relative displacement of 0.01, the listed value is
                                    // Math.Round(0.004, 4) = 0.004.
                                    double coefficient = _AnalState.Fo == 0 ? 1 : _AnalState.Fo;

                                    // The analysis direction is passed to every database read, so
                                    // all model points are read along the same direction.
                                    Vector3 dir = item.Analysis.GetDirection();

                                    // Sheet creation sits inside the two guards above, so a
                                    // skipped pushover step neither creates nor selects the
                                    // pushover sheet.
                                    if (_AddSheet)
                                    {
                                        xls.NewSheet(CustomConverter.GetReportSheetName(tabella), PushoverOperations.GetExcelHeadersResponse(_model.Collections), true);
                                        if (Count == 1)
                                            xls.InsertDataInCurrentSheet(PushoverOperations.GetExcelHeadersDimensionResponse(_model.Collections));
                                    }
                                    else
                                    {
                                        xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), PushoverOperations.GetExcelHeadersResponse(_model.Collections));
                                    }

                                    // The first progress phase counts model points, one per
                                    // database read.
                                    OnProgressMax(_model.Collections.ModelPoints.Count);
                                    // Advances for every model point, including rejected ones, so
                                    // a point's column in DisplsMatrix matches its position in the
                                    // ModelPoints enumeration.
                                    int indexModelPoint = 0;
                                    // Starts true and can only become false. One bad model point
                                    // rejects the curve for this item.
                                    bool flgCorr = true;
                                    foreach (ModelPoint mItem in _model.Collections.ModelPoints.Collection.Values)
                                    {
                                        // Reads the curve for this analysis, combination and model
                                        // point. The combination comes from item.State, not from
                                        // the step being exported.
                                        dbOutputManager.GetPushOverDataFromDB(item.Analysis.Key, item.State.Combination, mItem.Key, dir, out Forces, out Displacements);
                                        // A curve is accepted only if both arrays are non-empty
                                        // and equal in length. Once any model point fails this
                                        // check, flgCorr stays false for the rest of the loop and
                                        // the whole table is skipped, even if later points read
                                        // correctly.
                                        if (flgCorr && Displacements != null && Displacements.Length > 0 && Forces != null && Forces.Length > 0 && Displacements.Length == Forces.Length)
                                        {
                                            // The matrix is sized from the first valid model
                                            // point, with one row per force sample and one column
                                            // per model point. A later point with more samples
                                            // than the first would index past the end of a row.
                                            // That exception is caught per table.
                                            if (DisplsMatrix == null)
                                                DisplsMatrix = new double[Forces.Length, _model.Collections.ModelPoints.Count]; //al termine dell'analisi per ogni valore di taglio alla base ho (#ModelPoints).

                                            // list is allocated once, with the length of the first
                                            // accepted curve, and reused for every later point.
                                            if (list == null)
                                                list = new double[Displacements.Length];

                                            // Both the force and the displacement series are
                                            // shifted so that the first sample becomes the origin.
                                            // For example, forces 5, 12, 20 become 0, 7, 15.
                                            double minima_forza_di_taglio_alla_base = Forces[0];
                                            // Together with the force offset above, this makes the
                                            // first sample of every accepted curve exactly zero in
                                            // both series.
                                            double dispMin = Displacements[0]; //includo il punto di "partenza" dell'analisi pushover //0

                                            // The shift changes the Displacements array returned
                                            // by the read, in place. Example: displacements 0.2,
                                            // 0.5, 0.9 become 0, 0.3, 0.7.
                                            for (int i = 0; i < Displacements.Length; i++)
                                            {
                                                Displacements[i] -= dispMin;

                                                //spostamento relativo
                                                DisplsMatrix[i, indexModelPoint] = Forces[i] - minima_forza_di_taglio_alla_base;
                                                // list is overwritten for every model point, so
                                                // after the loop it holds only the scaled
                                                // displacements of the last point read.
                                                list[i] = Math.Round(Displacements[i] / coefficient, 4);
                                            }
                                        }
                                        else { flgCorr = false; }

                                        // Runs for rejected points as well, so progress reaches
                                        // the model-point count either way.
                                        ++successivi;
                                        OnProgress(successivi);
                                        indexModelPoint += 1;
                                    }

                                    // Displacements here is the array from the last model point
                                    // read. It sets the number of rows written.
                                    if (flgCorr && Displacements != null && DisplsMatrix != null)
                                    {
                                        // The second progress phase resets the maximum, but
                                        // successivi keeps counting up from the model-point phase.
                                        // The reported value can therefore go past the new
                                        // maximum.
                                        OnProgressMax(Displacements.Length);
                                        for (int i = 0; i < Displacements.Length; i++)
                                        {
                                            // Row i combines the scaled value list[i], the shifted
                                            // displacement and force matrix row i. Rows are
                                            // labelled with item.Name alone, not with
                                            // stepAsString.
                                            xls.InsertDataInCurrentSheet(PushoverOperations.GetExcelResponseValues(item.Name, i, list, Displacements, DisplsMatrix));
                                            ++successivi;
                                            OnProgress(successivi);
                                        }
                                    }
                                    else
                                    {
                                        // This is logged both when a model point failed the checks
                                        // and when there are no model points at all, since both
                                        // leave DisplsMatrix null or flgCorr false.
                                        Logger.Log("Error100 in ExcelReport>ExportOutputTables: unable to export pushover data values", DebugLevel.Error);
                                    }
                                }
                            }
                            break;

                        #region Modal Response Spectrum
                        case ReportTableEnum.ModalResponseSpectrum:
                            // Sum accumulates values across the modal rows written for one
                            // analysis and is passed by ref into every call. It is cleared only
                            // when the analysis object changes from the previous call, so
                            // consecutive items of the same analysis keep adding to the same
                            // running totals.
                            if (last != null && last.Analysis != item.Analysis)
                            {
                                Sum = null;
                            }

                            // Called before the modal values are read. Its return value, if any,
                            // is not used here.
                            _model.Collections.GetModalAnalysesExecuted();

                            ModalValues _MV;
                            // Modal values are looked up by analysis key and item.StepValue. A
                            // null result writes nothing, creates no sheet and leaves _AddSheet
                            // unchanged.
                            dbOutputManager.GetModalValues(item.Analysis.Key, item.StepValue, out _MV);
                            if (_MV != null)
                            {
                                if (_AddSheet)
                                {
                                    // Only the modal table turns _AddSheet off. After the first
                                    // modal item has created its sheet, later tables in the same
                                    // call reuse existing sheets through SetCurrentSheet instead
                                    // of creating new ones. The flag is set back to true at the
                                    // start of every ExportOutputTables call, so each analysis and
                                    // step starts by creating sheets again.
                                    _AddSheet = false;
                                    xls.NewSheet(CustomConverter.GetReportSheetName(tabella), ModalAnalysisOperations.GetExcelHeadersResponse(), true);
                                    if (Count == 1)
                                        xls.InsertDataInCurrentSheet(ModalAnalysisOperations.GetExcelHeadersDimensionResponse());
                                }
                                else
                                {
                                    xls.SetCurrentSheet(CustomConverter.GetReportSheetName(tabella), ModalAnalysisOperations.GetExcelHeadersResponse());
                                }

                                // Modal rows are written with the extra argument 4, unlike every
                                // other table. The ref Sum lets the operation keep running totals
                                // from one item to the next.
                                xls.InsertDataInCurrentSheet(ModalAnalysisOperations.GetExcelValuesResponse(item, _MV, ref Sum), 4);
                            }
                            break;
                        #endregion
                        default:
                            break;
                    }
                }
                catch (Exception exc)
                {
                    // The enum name is logged here, not the sheet name used by the input pass. The
                    // loop then moves on to the next table with a fresh progress count.
                    Logger.Log(exc, "Table: " + tabella.ToString(), DebugLevel.Error);
                }
            }
            // Remembers the item just exported so that the next call can tell whether the modal
            // analysis changed and Sum must be reset. On the first call last is null and Sum is
            // kept as it is.
            last = item;
        }

        /// <summary>
        /// Sends one request through dbOutputManager so that the model objects hold the results for
        /// one analysis state and step before the output tables read them. The response type
        /// depends on which tables are selected. _collections and _resultsDirectory are accepted
        /// but not read in this body.
        /// </summary>
        private void GetObjectStatusFromDB(ref Collections _collections, TableItem item, int _step, string _resultsDirectory, List<ReportTableEnum> tabs)
        {

            //qui carico i risultati per tutti gli elementi richiesti dall'utente

            if (item.State == null)
            {
                // ExportOutputTables carries on after this return and writes its tables from
                // whatever the model objects currently hold.
                Logger.Log("Error in ExcelReport>GetObjectStatusFromDB: SelectedAnalysisState is null", DebugLevel.Error);
                return;
            }

            // Displacement results are requested by default, since every analysis type needs them.
            // If truss response or quad shear is among the tables, forces are requested instead.
            ResponseTypeEnum _AnalysisResponse = ResponseTypeEnum.Spectral; //alllora sono spostamenti e per tutti i tipi di analisi ho bisogno di quelle info
            // The whole list is scanned with no early exit. Either table, or both, selects IsoAni,
            // and the order in tabs makes no difference.
            foreach (var tabella in tabs)
            {
                if (tabella == ReportTableEnum.TrussResponse || tabella == ReportTableEnum.QuadShear)
                {
                    _AnalysisResponse = ResponseTypeEnum.IsoAni; //forze
                }
            }

            // Named local passed as the last argument. It is false on every call, so internal
            // stresses are never requested.
            bool IntStresses = false; 

            // The fourth argument is always false and internal stresses are never requested here.
            dbOutputManager.GetObjectStatusRequest(item.State.Key, item.State.Combination, _step, _AnalysisResponse, false, IntStresses);
        }
    }
}
