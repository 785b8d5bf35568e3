using System;
using System.Diagnostics;
using System.IO;
using ClosedXML.Excel;
using EventLoggerAndDebug;
using UtilityLibrary.Tipi;

namespace ExcelLibrary.Excel
{
    /// <summary>
    /// Workbook of a report: sheets of tables (a header row, then the rows appended one after
    /// the other to the current sheet), written as an Excel (OOXML) workbook when the connection
    /// is closed, which then opens the file with the program that shows it.
    /// </summary>
    public class ExcelManager
    {
        XLWorkbook workbook;
        IXLWorksheet current;
        int row;
        string fileName;

        /// <summary>
        /// Starts a new workbook to be written to fileName (kind: the format asked for; both are
        /// written as an OOXML workbook, whatever the file's extension).
        /// </summary>
        public void OpenConnection(string fileName, ExtensionFilesEnum kind)
        {
            this.fileName = fileName;
            workbook = new XLWorkbook();
            current = null;
        }

        /// <summary>
        /// Adds the sheet name with the header row headers (bold when boldHeaders) and makes it
        /// the current one; a sheet of that name already there is replaced.
        /// </summary>
        public void NewSheet(string name, string[] headers, bool boldHeaders)
        {
            if (workbook.Worksheets.TryGetWorksheet(name, out IXLWorksheet old))
                old.Delete();
            current = workbook.Worksheets.Add(name);
            row = 0;
            InsertDataInCurrentSheet(headers);
            if (boldHeaders)
                current.Row(1).Style.Font.Bold = true;
        }

        /// <summary>
        /// Makes the sheet name the current one, rows going on after its last; when there is no
        /// such sheet it is added with the header row headers.
        /// </summary>
        public void SetCurrentSheet(string name, string[] headers)
        {
            if (workbook.Worksheets.TryGetWorksheet(name, out IXLWorksheet ws))
            {
                current = ws;
                row = ws.LastRowUsed()?.RowNumber() ?? 0;
            }
            else
                NewSheet(name, headers, true);
        }

        /// <summary>Appends a row to the current sheet; numbers are written as numbers.</summary>
        public void InsertDataInCurrentSheet(object[] values)
        {
            InsertDataInCurrentSheet(values, -1);
        }

        /// <summary>Appends a row, numbers rounded to decimals digits (all of them when negative).</summary>
        public void InsertDataInCurrentSheet(object[] values, int decimals)
        {
            row++;
            for (int i = 0; i < values.Length; i++)
            {
                IXLCell cell = current.Cell(row, i + 1);
                switch (values[i])
                {
                    case null:
                        break;
                    case string s:
                        cell.Value = s;
                        break;
                    case bool b:
                        cell.Value = b;
                        break;
                    case Enum e:
                        cell.Value = e.ToString();
                        break;
                    case IConvertible n when !(n is char) && !(n is DateTime):
                        double d = Convert.ToDouble(n, System.Globalization.CultureInfo.InvariantCulture);
                        cell.Value = decimals >= 0 ? Math.Round(d, decimals) : d;
                        break;
                    default:
                        cell.Value = Convert.ToString(values[i], System.Globalization.CultureInfo.InvariantCulture);
                        break;
                }
            }
        }

        /// <summary>Writes the workbook to its file and opens it.</summary>
        public void CloseConnectionAndOpenFile()
        {
            foreach (IXLWorksheet ws in workbook.Worksheets)
                ws.Columns().AdjustToContents();
            using (FileStream file = File.Create(fileName))
                workbook.SaveAs(file);
            workbook.Dispose();
            workbook = null;
            try
            {
                Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
            }
            catch (Exception ex) when (ex is System.ComponentModel.Win32Exception || ex is InvalidOperationException || ex is FileNotFoundException)
            {
                Logger.Log(ex, "ExcelManager>CloseConnectionAndOpenFile: the report " + fileName + " is written but cannot be opened: " + ex.Message, DebugLevel.Warning);
            }
        }
    }
}
