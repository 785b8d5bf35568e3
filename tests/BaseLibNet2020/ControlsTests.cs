/*
 * Tests the TeltaZo Windows Forms helpers with xUnit: data-aware editors filled from an object and
 * saved back to it, recursive control enumeration, label binding, the grid columns
 * GridObjectHelper builds, TreeLink defaults, BindingDictionary and DrawPanel drawing. Beam,
 * Order, OrderLine and Note are fixtures whose attributes decide which members DataInterface and
 * GridObjectHelper pick up. Every test that creates controls does so inside Ui.Run. ColumnsOf
 * copies the column names into a local from inside that callback and returns them after it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TeltaZo;
using Xunit;

namespace Tests.BaseLibNet2020
{
    /// <summary>
    /// Each member has a Serialize name and an editor definition, and the tests use the prefix
    /// "Beam", so attribute keys read "Beam.Span". Columns take the capitalised Serialize names,
    /// not the lowercase field names.
    /// </summary>
    public class Beam
    {
        [Serialize("Name")] [AutoFieldsControl.StringDefinition(label = "Name")] public string name;
        [Serialize("Span")] [AutoFieldsControl.NumberDefinition(label = "Span", decimals = 2)] public double span;
        [Serialize("Loaded")] [AutoFieldsControl.CheckDefinition(label = "Loaded")] public bool loaded;
    }

    /// <summary>
    /// The class name "Ord" is the segment between the prefix and the member in the key
    /// "P.Ord.Rows.Qty" used by the group-expansion test.
    /// </summary>
    [AutoFieldsControl.ClassDefinition("Ord")]
    public class Order
    {
        /// <summary>
        /// With expandGrupsCount 2, this list becomes two numbered column groups, Rows1 and Rows2,
        /// numbered from 1.
        /// </summary>
        [BindingExpandable] public List<OrderLine> Rows = new List<OrderLine>();
    }

    /// <summary>
    /// No attributes at all; a column is still built from the key "L.Qty".
    /// </summary>
    public class OrderLine
    {
        public double Qty;
        public string Code;
    }

    /// <summary>
    /// A ClassDefinition with no name, so the key goes straight from prefix to member: "P.Text".
    /// </summary>
    [AutoFieldsControl.ClassDefinition]
    public class Note
    {
        [Serialize("Text")] public string Text;
    }

    public class ControlsTests
    {
        // Numbers only: for a string or bool member ReflectUti.IsNull looks a method name up in the
        // hidden string table.
        [Fact]
        public void DataAwareEditorsArePopulatedFromAnObjectAndSavedBack()
        {
            Ui.Run(() =>
            {
                var panel = new Panel();
                // The editor is matched to the member through TableName and FieldName, the same
                // table name that Populate and Save are given.
                var span = new global::TeltaZo.SpinEdit { TableName = "Beam", FieldName = "Span" };
                panel.Controls.Add(span);
                var beam = new Beam { span = 4.5 };

                DataInterface.Populate("Beam", panel, beam);
                // EditValue is an object, so it is converted before the comparison, which keeps
                // the check independent of the boxed type.
                Assert.Equal(4.5m, Convert.ToDecimal(span.EditValue));

                span.EditValue = 6m;
                // Save writes the decimal 6 back into the double field, which the next line checks
                // as 6.0.
                DataInterface.Save("Beam", panel, beam);
                Assert.Equal(6.0, beam.span);
            });
        }

        [Fact]
        public void NestedControlsAreEnumeratedOnce()
        {
            Ui.Run(() =>
            {
                var form = new Form();
                var outer = new Panel();
                var inner = new Panel();
                var box = new TextBox();
                inner.Controls.Add(box);
                outer.Controls.Add(inner);
                form.Controls.Add(outer);

                // Order is parent before children (outer, inner, box), each control appears once,
                // and the form itself is excluded.
                Assert.Equal(new Control[] { outer, inner, box }, ControlUti.GetControls(form.Controls).ToArray());
                form.Dispose();
            });
        }

        [Fact]
        public void BindingAcceptsATextWithAnUnclosedBracket()
        {
            Ui.Run(() =>
            {
                var ui = new UIDataInterface();
                // The bracket is never closed, so Bind must leave the text unchanged rather than
                // throw.
                var label = new Label { Text = "Length [mm" };
                ui.Controls.Add(label);

                ui.Bind();

                Assert.Equal("Length [mm", label.Text);
                ui.Dispose();
            });
        }

        [Fact]
        public void GridObjectHelperBuildsColumnsOfTheDecoratedMembersOverABindingList()
        {
            Ui.Run(() =>
            {
                var fields = new Dictionary<string, AutoFieldsControl.DataDefinitionAttribute>
                {
                    ["Beam.Name"] = new AutoFieldsControl.StringDefinitionAttribute(label: "Name", columnSize: 80),
                    ["Beam.Span"] = new AutoFieldsControl.NumberDefinitionAttribute(label: "Span", decimals: 2),
                };
                // Keys are prefix, dot and Serialize name; the expected columns follow the
                // dictionary's order, Name then Span.
                var helper = new GridObjectHelper(typeof(Beam)) { prefix = "Beam", vFieldsAttributes = fields };
                var grid = new DevExpress.XtraGrid.GridControl();
                var form = new Form();
                form.Controls.Add(grid);
                helper.Init(grid);
                // The data source is set after Init; the columns come from the helper's
                // attributes, not from the list.
                grid.DataSource = new global::TeltaZo.BindingList<Beam>(new List<Beam> { new Beam { name = "B1", span = 4.5 }, new Beam { name = "B2", span = 3 } });
                form.Show();

                var view = (DevExpress.XtraGrid.Views.Grid.GridView)grid.MainView;
                Assert.Equal(new[] { "Name", "Span" }, view.Columns.Cast<DevExpress.XtraGrid.Columns.GridColumn>().Select(c => c.FieldName));
                form.Dispose();
            });
        }

        [Fact]
        public void GridObjectHelperInitializedWithAGridReportsTheFocusedRow()
        {
            Ui.Run(() =>
            {
                var fields = new Dictionary<string, AutoFieldsControl.DataDefinitionAttribute>
                {
                    ["Beam.Name"] = new AutoFieldsControl.StringDefinitionAttribute(label: "Name", columnSize: 80),
                };
                var helper = new GridObjectHelper(typeof(Beam)) { prefix = "Beam", vFieldsAttributes = fields };
                object focused = null;
                // Records the row object the helper reports, so the test can compare it by
                // reference.
                helper.OnFocusedRowChangedHandler += (s, e) => focused = e.row;
                var grid = new DevExpress.XtraGrid.GridControl();
                var form = new Form();
                form.Controls.Add(grid);
                helper.Init(grid);
                var b2 = new Beam { name = "B2" };
                grid.DataSource = new global::TeltaZo.BindingList<Beam>(new List<Beam> { new Beam { name = "B1" }, b2 });
                form.Show();

                // Moving the current cell to the second row is what moves the focus; the handler
                // should then report b2.
                grid.DataGridView.CurrentCell = grid.DataGridView.Rows[1].Cells[0];

                Assert.Same(b2, focused);
                form.Dispose();
            });
        }

        // The field names of the columns a GridObjectHelper builds for one attribute key.
        static string[] ColumnsOf(Type type, string prefix, string key, AutoFieldsControl.DataDefinitionAttribute field, int expandGroups = 0)
        {
            string[] names = null;
            Ui.Run(() =>
            {
                var fields = new Dictionary<string, AutoFieldsControl.DataDefinitionAttribute> { [key] = field };
                // The grid is initialised without a form and disposed at once; only the column
                // definitions are read.
                var helper = new GridObjectHelper(type) { prefix = prefix, vFieldsAttributes = fields, expandGrupsCount = expandGroups };
                var grid = new DevExpress.XtraGrid.GridControl();
                helper.Init(grid);
                names = ((DevExpress.XtraGrid.Views.Grid.GridView)grid.MainView).Columns.Cast<DevExpress.XtraGrid.Columns.GridColumn>().Select(c => c.FieldName).ToArray();
                grid.Dispose();
            });
            return names;
        }

        [Fact]
        public void GridObjectHelperExpandsAGroupOfAClassUsedAsNamePrefix()
        {
            // Two groups of Order.Rows give one numbered column per group for each line member,
            // Qty here and Code below.
            Assert.Equal(new[] { "Rows1.Qty", "Rows2.Qty" }, ColumnsOf(typeof(Order), "P", "P.Ord.Rows.Qty", new AutoFieldsControl.NumberDefinitionAttribute(label: "Qty"), 2));
            Assert.Equal(new[] { "Rows1.Code", "Rows2.Code" }, ColumnsOf(typeof(Order), "P", "P.Ord.Rows.Code", new AutoFieldsControl.StringDefinitionAttribute(label: "Code"), 2));
        }

        [Fact]
        public void GridObjectHelperBuildsColumnsOfAClassDefinitionWithoutAName()
        {
            Assert.Equal(new[] { "Text" }, ColumnsOf(typeof(Note), "P", "P.Text", new AutoFieldsControl.StringDefinitionAttribute(label: "Text")));
        }

        [Fact]
        public void GridObjectHelperBuildsAColumnOfAMemberWithoutANameAttribute()
        {
            Assert.Equal(new[] { "Qty" }, ColumnsOf(typeof(OrderLine), "L", "L.Qty", new AutoFieldsControl.NumberDefinitionAttribute(label: "Qty")));
        }

        [Fact]
        public void BindingLeavesATextWithAnUnregisteredUnitKeyAsItIs()
        {
            Ui.Run(() =>
            {
                var ui = new UIDataInterface();
                // "furlong" is not a registered unit key, so binding keeps the bracketed text as
                // written.
                var label = new Label { Text = "Length [furlong]" };
                ui.Controls.Add(label);

                ui.Bind();

                Assert.Equal("Length [furlong]", label.Text);
                ui.Dispose();
            });
        }

        [Fact]
        public void ATreeLinkSelectsSeveralNodesAndHidesItsColumnHeaders()
        {
            Ui.Run(() =>
            {
                var tree = new TreeLink();

                Assert.True(tree.OptionsSelection.MultiSelect);
                Assert.False(tree.OptionsView.ShowColumns);
                tree.Dispose();
            });
        }

        [Fact]
        public void ABindingDictionaryWithoutADictionaryAddsItemsByKey()
        {
            // Items are keyed by their "Name" member: the second B1 leaves the count at 1, and
            // after Reset only B2 is counted.
            var list = new BindingDictionary<string, Beam>("Name");
            list.Add(new Beam { name = "B1" });
            list.Add(new Beam { name = "B1", span = 2 });
            Assert.Equal(1, list.Count);

            list.Reset();
            list.Add(new Beam { name = "B2" });
            Assert.Equal(1, list.Count);
        }

        [Fact]
        public void DrawPanelDrawsTheShapesOfItsDrawHandlerToABitmap()
        {
            Ui.Run(() =>
            {
                var form = new Form { ClientSize = new Size(200, 150) };
                var panel = new DrawPanel { Dock = DockStyle.Fill };
                form.Controls.Add(panel);
                panel.Draw += (s, e) =>
                {
                    // Red with width 1, then a filled rectangle from (20, 20) to (80, 60) in plot
                    // coordinates.
                    e.plot.style.Set(Color.Red, 1);
                    e.plot.Rectangle(new Point2d(20, 20), new Point2d(80, 60), true);
                };
                form.Show();
                // The drawing happens on the panel's first child, so that child is the one
                // captured.
                Control area = panel.Controls[0];
                var bitmap = new Bitmap(area.Width, area.Height);

                // The pixels checked below assume one plot unit per pixel, counted from the area's
                // bottom-left corner. Pixel (50, Height - 40) lies inside the rectangle's x range
                // 20..80 and y range 20..60. Pixel (150, 20), counted from the top, lies outside
                // it on white.
                area.DrawToBitmap(bitmap, new Rectangle(0, 0, area.Width, area.Height));

                // Plot Y grows upward: the rectangle sits at the bottom left of the area.
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, area.Height - 40).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(150, 20).ToArgb());
                form.Dispose();
            });
        }
    }
}
