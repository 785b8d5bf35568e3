/*
 * Dialog that replaces a grid coordinate collection with a regular grid. On OK it reads a line
 * count and a spacing for each direction and refills the collection in place with evenly spaced
 * lines starting at 0. Abort closes without touching the collection. GridWindow reads the public
 * field afterwards, and that field still refers to the collection it passed in.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Objects.Object;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using ResourcesManager;

namespace WindowsHistra.GridEditor
{
    /// <summary>
    /// Interaction logic for WindowSetGrid.xaml
    /// </summary>
    public partial class WindowSetGrid : Window
    {
        public GridCoordinateCollection _gridCoordinateCollection;
        public WindowSetGrid(GridCoordinateCollection GridCoordinateCollection)
        {
            _gridCoordinateCollection = GridCoordinateCollection;
            InitializeComponent();
            init();
        }

        private void init()
        {
            this.Title = Software.NameHiStrA + " - Set grid";
            this.Icon = ImageHelper.Icon;
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            UpdateModel();
            this.Close();
        }

        /// <summary>
        /// Each loop runs from 0 to the count inclusive, so a count of 3 with spacing 500 gives 4
        /// lines at 0, 500, 1000 and 1500.
        /// </summary>
        private void UpdateModel()
        {
            int numX = Convert.ToInt32(DecimalUpDownNumDirX.Value);
            int numY = Convert.ToInt32(DecimalUpDownNumDirY.Value);
            int numZ = Convert.ToInt32(DecimalUpDownNumDirZ.Value);

            float distX = unitsControlDistDirX.Value;
            float distY = unitsControlDistDirY.Value;
            float distZ = unitsControlDistDirZ.Value;

            // Emptying the collection first removes every existing line in every direction, not
            // only the ones regenerated here.
            _gridCoordinateCollection.Clear();

            for (int i = 0; i <= numX; i++)
            {
                var ff = i * distX;
                GridCoordinate data = new GridCoordinate();
                data.Name = "X = " + ff.ToString();
                data.Coordinate = ff;
                data.Visible = true;
                data.IsSeismic = false;
                data.Description = "X-coordinate";
                data.Direction = DirectionEnum.X;
                _gridCoordinateCollection.Insert(data);
                data = null;
            }

            for (int i = 0; i <= numY; i++)
            {
                var ff = i * distY;
                GridCoordinate data = new GridCoordinate();
                data.Name = "Y = " + ff.ToString();
                data.Coordinate = ff;
                data.Visible = true;
                data.IsSeismic = false;
                data.Description = "Y-coordinate";
                data.Direction = DirectionEnum.Y;
                _gridCoordinateCollection.Insert(data);
                data = null;
            }

            for (int i = 0; i <= numZ; i++)
            {
                var ff = i * distZ;
                GridCoordinate data = new GridCoordinate();
                data.Name = "Z = " + ff.ToString();
                data.Coordinate = ff;
                data.Visible = true;
                // Only the Z lines are marked seismic; X and Y lines are not.
                data.IsSeismic = true;
                data.Description = "Z-coordinate";
                data.Direction = DirectionEnum.Z;
                _gridCoordinateCollection.Insert(data);
                data = null;
            }
        }

        private void ButtonAbort_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
