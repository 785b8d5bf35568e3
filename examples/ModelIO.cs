/*
 * Loads a drawing named on the command line into the collections of a new model, then exports it
 * two ways beside the input. A quick read of layers or instances runs first and gates the full
 * import, so an unreadable file writes nothing. The same collections then feed the DXF save and
 * the node sheet of the workbook.
 */
using System;
using System.IO;
using CommonIDEControls.CustomStandard;
using ExcelLibrary.Excel;
using ModelLibrary;
using Objects;
using UtilityLibrary.Tipi;

namespace Examples
{
    /// <summary>
    /// Imports a DXF or INP file (first argument) into a new model, writes the model back as a
    /// DXF of 3D faces and its nodes to an Excel workbook beside the input.
    /// </summary>
    public static class ModelIOExample
    {
        public static void Run(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: Examples.exe ModelIO <file.dxf|file.inp>");
                return;
            }
            string path = Path.GetFullPath(args[0]);
            Collections c = new Model(WizardEnum.WizardOpen, true).Collections;
            // Only a .dxf ending, in any letter case, picks the DXF reader; every other extension
            // goes to the INP reader.
            bool dxf = path.EndsWith(".dxf", StringComparison.OrdinalIgnoreCase);
            if (!(dxf ? DxfIO.ReadLayers(c, path) : InpIO.ReadInstances(c, path)))
            {
                Console.WriteLine("Not a readable drawing: " + path);
                return;
            }
            if (dxf)
                DxfIO.ReadFromFile(c, path, 1, new ReferenceSystem(), DxfNormalEnum.AsDrawn);
            else
                InpIO.ReadFromFile(c, path, 1, new ReferenceSystem(), DxfNormalEnum.AsDrawn);
            Console.WriteLine("Imported: {0} nodes, {1} quads, {2} frames, {3} trusses", c.Nodes.Count, c.Quads.Count, c.Frames.Count, c.Truss.Count);

            // For C:\m\beam.dxf this gives C:\m\beam_export, so the outputs are beam_export.dxf
            // and beam_export.xlsx.
            string output = Path.ChangeExtension(path, null) + "_export";
            DxfIO.SaveDxf(c, output + ".dxf", new object[] { SaveQuadDxfEnum.Face3D, 1.0, 5 });
            var xls = new ExcelManager();
            xls.OpenConnection(output + ".xlsx", ExtensionFilesEnum.Excel2007By_OLEDB);
            // The sheet gets its header row here, before the loop adds one row per node.
            xls.NewSheet("Nodes", Node.GetExcelHeadersNodeCoordinate(), true);
            foreach (Node n in c.Nodes.Collection.Values)
                xls.InsertDataInCurrentSheet(n.GetExcelValuesNodeCoordinate());
            xls.CloseConnectionAndOpenFile();
            Console.WriteLine("Written: " + output + ".dxf, " + output + ".xlsx");
        }
    }
}
