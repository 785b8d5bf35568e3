using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xna.Framework;

namespace CommonIDEControls.CoordinatePoint
{
    /// <summary>
    /// The event data of PointCoord: the point typed. It derives from CoordinatePoint.PointCoordEventArgs,
    /// so handlers written against either name receive it.
    /// </summary>
    public class PointCoordEventArgs : CoordinatePoint.PointCoordEventArgs
    {
        public PointCoordEventArgs(Vector3 v) : base(v) { }
    }

    public delegate void PointCoordEventHandler(object sender, PointCoordEventArgs e);

    /// <summary>
    /// Coordinate input of the drawing tools: shows the point under the cursor (SetPoint), and
    /// raises PointCoord with the point typed in X, Y, Z, taken from the first point of the
    /// drawing (SetFirstPoint) when Relative is checked.
    /// </summary>
    public class CoordinatePoint : UserControl
    {
        public class PointCoordEventArgs : EventArgs
        {
            public Vector3 V;
            public PointCoordEventArgs(Vector3 v) { V = v; }
        }

        public event PointCoordEventHandler PointCoord;

        private readonly TextBox _x = new TextBox();
        private readonly TextBox _y = new TextBox();
        private readonly TextBox _z = new TextBox();
        private readonly CheckBox _relative = new CheckBox { Content = "Relative to first point", Margin = new Thickness(2) };
        private readonly Button _insert = new Button { Content = "Insert point", Margin = new Thickness(2) };
        private Vector3 _firstPoint;

        public CoordinatePoint()
        {
            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            string[] names = { "X", "Y", "Z" };
            TextBox[] boxes = { _x, _y, _z };
            for (int i = 0; i < 3; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                Label label = new Label { Content = names[i] };
                Grid.SetRow(label, i);
                Grid.SetRow(boxes[i], i);
                Grid.SetColumn(boxes[i], 1);
                boxes[i].Margin = new Thickness(2);
                boxes[i].KeyDown += (s, e) => { if (e.Key == Key.Enter) Insert(); };
                grid.Children.Add(label);
                grid.Children.Add(boxes[i]);
            }
            StackPanel panel = new StackPanel();
            panel.Children.Add(grid);
            panel.Children.Add(_relative);
            panel.Children.Add(_insert);
            Content = panel;
            _insert.Click += (s, e) => Insert();
            _relative.Click += (s, e) => Show(Read() ?? Vector3.Zero, !(_relative.IsChecked == true));
        }

        /// <summary>Shows the point under the cursor (relative to the first point when Relative).</summary>
        public void SetPoint(Vector3 point)
        {
            Show(point, true);
        }

        /// <summary>The first point of the drawing: the origin of relative coordinates.</summary>
        public void SetFirstPoint(Vector3 point)
        {
            _firstPoint = point;
        }

        private void Show(Vector3 point, bool absolute)
        {
            if (_relative.IsChecked == true && absolute) point -= _firstPoint;
            if (_relative.IsChecked != true && !absolute) point += _firstPoint;
            _x.Text = point.X.ToString(CultureInfo.CurrentCulture);
            _y.Text = point.Y.ToString(CultureInfo.CurrentCulture);
            _z.Text = point.Z.ToString(CultureInfo.CurrentCulture);
        }

        private Vector3? Read()
        {
            float x, y, z;
            if (!float.TryParse(_x.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out x)
                || !float.TryParse(_y.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out y)
                || !float.TryParse(_z.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out z)) return null;
            return new Vector3(x, y, z);
        }

        private void Insert()
        {
            Vector3? typed = Read();
            if (typed == null) return;
            Vector3 v = _relative.IsChecked == true ? _firstPoint + typed.Value : typed.Value;
            PointCoord?.Invoke(this, new CommonIDEControls.CoordinatePoint.PointCoordEventArgs(v));
        }
    }
}
