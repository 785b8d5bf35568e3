using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TeltaZo;

namespace Examples
{
    public static class BaseLibNet2020Example
    {
        public class Beam
        {
            [Serialize("Name")] public string name;
            [Serialize("Span")] public double span;
        }

        /// <summary>Opens a form with a notebook: a grid of beams (GridObjectHelper over a BindingList) and a
        /// drawing panel; with --auto it closes itself after a second.</summary>
        public static void Run(string[] args)
        {
            var form = new Form { Text = "BaseLibNet2020", ClientSize = new Size(480, 320) };
            var notebook = new NotebookControl { Dock = DockStyle.Fill };
            var gridPage = notebook.TabPages.Add("Beams");
            var drawPage = notebook.TabPages.Add("Drawing");
            form.Controls.Add(notebook);

            var grid = new DevExpress.XtraGrid.GridControl { Dock = DockStyle.Fill };
            gridPage.Controls.Add(grid);
            var helper = new GridObjectHelper(typeof(Beam))
            {
                prefix = "Beam",
                vFieldsAttributes = new Dictionary<string, AutoFieldsControl.DataDefinitionAttribute>
                {
                    ["Beam.Name"] = new AutoFieldsControl.StringDefinitionAttribute(label: "Name", columnSize: 120),
                    ["Beam.Span"] = new AutoFieldsControl.NumberDefinitionAttribute(label: "Span", decimals: 2) { columnSize = 80 },
                },
            };
            helper.Init(grid);
            grid.DataSource = new TeltaZo.BindingList<Beam>(new List<Beam> { new Beam { name = "B1", span = 4.5 }, new Beam { name = "B2", span = 6 } });

            var panel = new DrawPanel { Dock = DockStyle.Fill };
            panel.Draw += (s, e) =>
            {
                e.plot.style.Set(Color.SteelBlue, 2);
                // Inset 40 on every side of the panel; with a 400 x 240 panel the corners are
                // (40,40) and (360,200).
                e.plot.Rectangle(new Point2d(40, 40), new Point2d(e.width - 40, e.height - 40), false);
            };
            drawPage.Controls.Add(panel);

            // --auto may stand anywhere among the arguments.
            if (Array.IndexOf(args, "--auto") >= 0)
            {
                // A Windows Forms timer ticks on the UI thread, so its handler may read the grid
                // and close the form.
                var timer = new Timer { Interval = 1000 };
                // Stopping first keeps the tick from running twice; the cast assumes the grid's
                // main view is a GridView.
                timer.Tick += (s, e) => { timer.Stop(); Console.WriteLine("columns: " + ((DevExpress.XtraGrid.Views.Grid.GridView)grid.MainView).Columns.Count); form.Close(); };
                timer.Start();
            }
            Application.Run(form);
        }
    }
}
