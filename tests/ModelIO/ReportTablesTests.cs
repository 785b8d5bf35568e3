/*
 * Writes report workbooks through ReportTables.Write into a temporary folder owned by each test
 * instance, then reopens them with ClosedXML to check which sheets exist and what their rows hold.
 * Each test creates the folder itself before writing, and Dispose removes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using Objects.Analyses;
using Objects.Others;
using ReportLibrary;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.ModelIO
{
    [Collection("Model")]
    public class ReportTablesTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form gives every instance its own folder, so tests never find one
        /// another's workbooks.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "HistraTables_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // A test that fails before creating the folder leaves nothing behind, and deleting a
            // missing folder would throw.
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        // The tables the report windows offer by their Input names are written as the report's
        // node and analysis sheets.
        [Fact]
        public void OfferedTablesAreWrittenAsTheirSheets()
        {
            var model = new Model(WizardEnum.WizardOpen, true) { PathSessionDir = dir };
            Directory.CreateDirectory(dir);
            model.Collections.Nodes.Insert(new Node("", new Vector3(1, 0, 5)));
            model.Collections.Nodes.Insert(new Node("", new Vector3(2, 0, 5)));
            var offered = new List<ReportTableEnum> { ReportTableEnum.InputNodiElem, ReportTableEnum.InputAnalysesAnalysis };
            string file = Path.Combine(dir, "report.xlsx");

            ReportTables.Write(model, offered, null, file);

            using (var wb = new XLWorkbook(file))
            {
                // Sheet names and their order must match the offered list, each mapped through the
                // report's own sheet-name converter.
                Assert.Equal(offered.Select(CustomConverter.GetReportSheetName), wb.Worksheets.Select(w => w.Name));
                // Four rows fit a header row and a units row above the two inserted nodes.
                Assert.Equal(4, wb.Worksheet(1).LastRowUsed().RowNumber());
            }
        }

        // The main compression table of the first item exported carries its own units row under
        // its headers: the corner's coordinates and the stress.
        [Fact]
        public void MainCompressionUnitsRowMatchesItsHeaders()
        {
            var model = new Model(WizardEnum.WizardOpen, true) { PathSessionDir = dir };
            Directory.CreateDirectory(dir);
            var item = new TableItem { isSelected = true, Name = "A", StepValue = -1, Analysis = new Analysis { Key = 1, Name = "A", AnalysisTypeEnum = TypeAnalysisEnum.Static } };
            string file = Path.Combine(dir, "report.xlsx");

            ReportTables.Write(model, new List<ReportTableEnum> { ReportTableEnum.QuadMainCompression }, new List<TableItem> { item }, file);

            // Row 2 is the units row: three blank cells, then length units for the three
            // coordinates and force over length squared for the stress.
            using (var wb = new XLWorkbook(file))
                Assert.Equal(new[] { "", "", "", "[L]", "[L]", "[L]", "[F/L2]" }, Enumerable.Range(1, 7).Select(c => wb.Worksheet(1).Cell(2, c).GetString()));
        }
    }
}
