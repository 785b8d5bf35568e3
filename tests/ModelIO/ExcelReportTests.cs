using System;
using System.Collections.Generic;
using System.IO;
using ClosedXML.Excel;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using WindowsHistraLibrary.Report;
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

        [Fact]
        public void ReportOfASmallModelIsWritten()
        {
            var model = new Model(WizardEnum.WizardOpen, true);
            model.Collections.Nodes.Insert(new Node("", new Vector3(1.234f, 0, 5)));
            model.Collections.Nodes.Insert(new Node("", new Vector3(2, 0, 5)));
            string file = Path.Combine(dir, "report.xlsx");

            new ExcelReport().SaveAs(new List<ReportTableEnum> { ReportTableEnum.Nodes }, new List<ReportTableEnum>(), null, file, 1, model, dir, false);

            using (var wb = new XLWorkbook(file))
            {
                IXLWorksheet ws = wb.Worksheet(CustomConverter.GetReportSheetName(ReportTableEnum.Nodes));
                Assert.Equal(Node.GetExcelHeadersNodeCoordinate()[0], ws.Cell(1, 1).GetString());
                Assert.Equal(4, ws.LastRowUsed().RowNumber());
                Assert.Equal(1.234, ws.Cell(3, 2).GetDouble(), 3);
                Assert.Equal(2.0, ws.Cell(4, 1).GetDouble());
            }
        }
    }
}
