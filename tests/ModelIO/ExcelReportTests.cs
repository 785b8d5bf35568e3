using System;
using System.IO;
using ClosedXML.Excel;
using ExcelLibrary.Excel;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.ModelIO
{
    [Collection("Model")]
    public class ExcelReportTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "HistraExcel_" + Guid.NewGuid().ToString("N"));

        public ExcelReportTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        // The node table as the report writes it: a sheet with headers and units, then a row per node.
        static string Report(string file, Collections c)
        {
            var xls = new ExcelManager();
            xls.OpenConnection(file, ExtensionFilesEnum.ExcelByOLEDB);
            string sheet = CustomConverter.GetReportSheetName(ReportTableEnum.Nodes);
            xls.NewSheet(sheet, Node.GetExcelHeadersNodeCoordinate(), true);
            xls.InsertDataInCurrentSheet(Node.GetExcelHeadersDimensionNodeCoordinate());
            foreach (Node n in c.Nodes.Collection.Values)
            {
                xls.SetCurrentSheet(sheet, Node.GetExcelHeadersNodeCoordinate());
                xls.InsertDataInCurrentSheet(n.GetExcelValuesNodeCoordinate(), 2);
            }
            xls.CloseConnectionAndOpenFile();
            return sheet;
        }

        [Fact]
        public void ReportOfASmallModelIsWritten()
        {
            var c = new Model(WizardEnum.WizardOpen, true).Collections;
            c.Nodes.Insert(new Node("", new Vector3(1.234f, 0, 5)));
            c.Nodes.Insert(new Node("", new Vector3(2, 0, 5)));
            string file = Path.Combine(dir, "report.xlsx");

            string sheet = Report(file, c);

            using (var wb = new XLWorkbook(file))
            {
                IXLWorksheet ws = wb.Worksheet(sheet);
                Assert.Equal(Node.GetExcelHeadersNodeCoordinate()[0], ws.Cell(1, 1).GetString());
                Assert.Equal(4, ws.LastRowUsed().RowNumber());
                Assert.Equal(1.23, ws.Cell(3, 2).GetDouble());
                Assert.Equal(2.0, ws.Cell(4, 1).GetDouble());
            }
        }

        [Fact]
        public void EmptyModelGivesHeadersOnly()
        {
            string file = Path.Combine(dir, "empty.xlsx");

            string sheet = Report(file, new Model(WizardEnum.WizardOpen, true).Collections);

            using (var wb = new XLWorkbook(file))
                Assert.Equal(2, wb.Worksheet(sheet).LastRowUsed().RowNumber());
        }
    }
}
