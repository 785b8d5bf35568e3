/*
 * Dialog that edits the grid lines of a shared coordinate collection, with one DataGrid per
 * direction X, Y and Z. On opening, the entries of each direction are copied into three in-memory
 * row lists that the grids bind to. Adding rows, editing coordinates and deleting rows change only
 * those lists. OK rebuilds the shared collection from the lists, sorted by coordinate, and then
 * refreshes the line references in the layer collection from it. Cancel writes nothing back
 * itself. The set-grid button instead regenerates a regular grid through a second dialog and
 * reloads the lists from the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonIDEControls.CustomStandard;
using CommonObjectManagement;
using EventLoggerAndDebug;
using Objects.Object;
using ResourcesManager;
using UtilityLibrary;
using UtilityLibrary.Tipi;

namespace WindowsHistra.GridEditor
{
    /// <summary>
    /// Interaction logic for GridWindow.xaml
    /// </summary>
    public partial class GridWindow : Window
    {
        /// <summary>
        /// Row lists bound to the three DataGrids. Each Load method builds its list anew, and only
        /// UpdateModel writes them back to the shared collection.
        /// </summary>
        private List<DatiGriglia> datiX;
        private List<DatiGriglia> datiY;
        private List<DatiGriglia> datiZ;
        /// <summary>
        /// Shared with the caller and cleared and refilled in place on OK. It is also handed to
        /// WindowSetGrid, which can overwrite its content.
        /// </summary>
        private GridCoordinateCollection _gridCoordinateCollection;
        private LineReferenceCollection _lineReferenceCollection;
        /// <summary>
        /// Layer collection whose line references are cleared and recreated from the grid
        /// coordinates on OK.
        /// </summary>
        private LayerCollection _GroupCollection;

        /// <summary>
        /// Stores the three collections before Init runs, because the Load methods read the grid
        /// collection.
        /// </summary>
        public GridWindow(GridCoordinateCollection GridCoordinateCollection, LineReferenceCollection LineReferenceCollection, LayerCollection GroupCollection)
        {
            InitializeComponent();
            this.Icon = ImageHelper.Icon;
            _lineReferenceCollection = LineReferenceCollection;
            _GroupCollection = GroupCollection;
            _gridCoordinateCollection = GridCoordinateCollection;
            Init();
        }

        private void Init()
        {
            this.Title = Software.NameHiStrA + " - Define grid";
            XDataGrid.ItemsSource = LoadCollectionDataX();
            YDataGrid.ItemsSource = LoadCollectionDataY();
            ZDataGrid.ItemsSource = LoadCollectionDataZ();
        }

        /// <summary>
        /// Copies every X-direction entry into a fresh row list. Keys are numbered 0, 1, 2… in the
        /// collection's enumeration order, so they are local to this list. The double-click handler
        /// is attached again on each call.
        /// </summary>
        private List<DatiGriglia> LoadCollectionDataX()
        {
            datiX = new List<DatiGriglia>();
            XDataGrid.MouseDoubleClick += XDataGrid_MouseDoubleClick;
            int key = 0;
            foreach (GridCoordinate coordinate in _gridCoordinateCollection.Collection.Values)
            {
                if (coordinate.Direction == DirectionEnum.X)
                {
                    datiX.Add(new DatiGriglia(key++)
                    {
                        Name = coordinate.Name,
                        Coordinate = coordinate.Coordinate,
                        Description = coordinate.Description,
                        IsVisible = coordinate.Visible
                    });
                }
            }
            return datiX;
        }

        /// <summary>
        /// Works like the X loader but for Y entries. The seismic flag is not copied, so Y rows
        /// keep IsSeismic false.
        /// </summary>
        private List<DatiGriglia> LoadCollectionDataY()
        {
            datiY = new List<DatiGriglia>();
            YDataGrid.MouseDoubleClick += YDataGrid_MouseDoubleClick;
            int key = 0;
            foreach (GridCoordinate coordinate in _gridCoordinateCollection.Collection.Values)
            {
                if (coordinate.Direction == DirectionEnum.Y)
                {
                    datiY.Add(new DatiGriglia(key++)
                    {
                        Name = coordinate.Name,
                        Coordinate = coordinate.Coordinate,
                        Description = coordinate.Description,
                        IsVisible = coordinate.Visible
                    });
                }
            }
            return datiY;
        }

        /// <summary>
        /// Z loader. Unlike X and Y, it also copies the seismic flag, which UpdateModel writes back
        /// only for Z.
        /// </summary>
        private List<DatiGriglia> LoadCollectionDataZ()
        {
            datiZ = new List<DatiGriglia>();
            ZDataGrid.MouseDoubleClick += ZDataGrid_MouseDoubleClick;
            int key = 0;
            foreach (GridCoordinate coordinate in _gridCoordinateCollection.Collection.Values)
            {
                if (coordinate.Direction == DirectionEnum.Z)
                {
                    datiZ.Add(new DatiGriglia(key++)
                    {
                        Name = coordinate.Name,
                        Coordinate = coordinate.Coordinate,
                        Description = coordinate.Description,
                        IsVisible = coordinate.Visible,
                        IsSeismic = coordinate.IsSeismic
                    });
                }
            }
            return datiZ;
        }

        private void XDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void YDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void ZDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Returns false to the caller without writing the row lists back. Changes already made
        /// through WindowSetGrid stay in the collection.
        /// </summary>
        private void btCanc_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// The collection must be rebuilt before the line references are cleared and re-added,
        /// because the add step reads the grid collection and would otherwise use the old grid.
        /// </summary>
        private void btOK_Click(object sender, RoutedEventArgs e)
        {
            UpdateModel();
            LineReferenceOperations.ClearLineReferenceInGroupLineReference(_GroupCollection, _lineReferenceCollection);
            LineReferenceOperations.TryAddLineReferenceFromGridCoordinate(_GroupCollection, _lineReferenceCollection, _gridCoordinateCollection);
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Replaces the whole shared collection with the row lists: Z first, then X, then Y, each
        /// sorted ascending by coordinate. Entries exist afterwards only if they are in a list, so
        /// anything left only in the old collection is lost.
        /// </summary>
        private void UpdateModel()
        {
            _gridCoordinateCollection.Clear();

            GridCoordinate data;

            datiZ.Sort();
            foreach (DatiGriglia item in datiZ)
            {
                data = new GridCoordinate();
                // A row with no name gets a default name from its coordinate, so 350 gives "Z =
                // 350".
                data.Name = item.Name == null ? "Z = " + item.Coordinate.ToString() : item.Name;
                data.Coordinate = item.Coordinate;
                data.Visible = item.IsVisible;
                data.IsSeismic = item.IsSeismic;
                data.Description = item.Description;
                data.Direction = DirectionEnum.Z;
                _gridCoordinateCollection.Insert(data);
            }

            datiX.Sort();
            foreach (DatiGriglia item in datiX)
            {
                // IsSeismic is not set for X and Y entries; only Z entries carry it.
                data = new GridCoordinate();
                data.Name = item.Name == null ? "X = " + item.Coordinate.ToString() : item.Name;
                data.Coordinate = item.Coordinate;
                data.Visible = item.IsVisible;
                data.Description = item.Description;
                data.Direction = DirectionEnum.X;
                _gridCoordinateCollection.Insert(data);
            }

            datiY.Sort();
            foreach (DatiGriglia item in datiY)
            {
                data = new GridCoordinate();
                data.Name = item.Name == null ? "Y = " + item.Coordinate.ToString() : item.Name;
                data.Coordinate = item.Coordinate;
                data.Visible = item.IsVisible;
                data.Description = item.Description;
                data.Direction = DirectionEnum.Y;
                _gridCoordinateCollection.Insert(data);
            }
        }

        /// <summary>
        /// Appends a row 100 beyond the largest X coordinate, or at 100 when the list is empty;
        /// with rows at 0 and 300, the new row goes at 400. Its key is one more than the last row's
        /// key, which need not be the largest key.
        /// </summary>
        private void buttonAddRowX_Click(object sender, RoutedEventArgs e)
        {
            float coordinate = 0f;
            int key = 0;
            if (datiX.Count > 0)
            {
                var coordinates = datiX.Select(x => x.Coordinate);
                if (coordinates.Count() > 0)
                    coordinate = coordinates.Max();
                key = datiX.Last().Key;
            }
            coordinate += 100f;
            datiX.Add(new DatiGriglia(++key)
            {
                Name = "X = " + coordinate.ToString(),
                Coordinate = coordinate,
                Description = "",
                IsVisible = true
            });
            // A plain List raises no change notifications, so the ItemsSource is detached and
            // reattached to make the grid show the new row.
            XDataGrid.ItemsSource = null;
            XDataGrid.ItemsSource = datiX;
        }

        /// <summary>
        /// Same as the X version, applied to the Y list and grid.
        /// </summary>
        private void buttonAddRowY_Click(object sender, RoutedEventArgs e)
        {
            float coordinate = 0f;
            int key = 0;
            if (datiY.Count > 0)
            {
                var coordinates = datiY.Select(x => x.Coordinate);
                if (coordinates.Count() > 0)
                    coordinate = coordinates.Max();
                key = datiY.Last().Key;
            }
            coordinate += 100f;
            datiY.Add(new DatiGriglia(++key)
            {
                Name = "Y = " + coordinate.ToString(),
                Coordinate = coordinate,
                Description = "",
                IsVisible = true
            });
            YDataGrid.ItemsSource = null;
            YDataGrid.ItemsSource = datiY;
        }

        /// <summary>
        /// Same as the X version, applied to the Z list and grid.
        /// </summary>
        private void buttonAddRowZ_Click(object sender, RoutedEventArgs e)
        {
            float coordinate = 0f;
            int key = 0;
            if (datiZ.Count > 0)
            {
                var coordinates = datiZ.Select(x => x.Coordinate);
                if (coordinates.Count() > 0)
                    coordinate = coordinates.Max();
                key = datiZ.Last().Key;
            }
            coordinate += 100f;
            datiZ.Add(new DatiGriglia(++key)
            {
                Name = "Z = " + coordinate.ToString(),
                Coordinate = coordinate,
                Description = "",
                IsVisible = true
            });
            ZDataGrid.ItemsSource = null;
            ZDataGrid.ItemsSource = datiZ;
        }

        /// <summary>
        /// Writes the UnitsControl value into the selected X row and renames the row in fixed-point
        /// format with a cm suffix, e.g. "X = 250.00 cm" under a culture using two decimals.
        /// Nothing happens when no row is selected.
        /// </summary>
        private void UnitsControlCoordX_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            DatiGriglia selected = XDataGrid.SelectedItem as DatiGriglia;
            if (selected == null)
                return;
            selected.Coordinate = e.NewValue;
            selected.Name = "X = " + e.NewValue.ToString("F") + " cm";
            // Rebinding shows the new value and name. The list is not re-sorted here, so the row
            // keeps its position until UpdateModel sorts.
            XDataGrid.ItemsSource = null;
            XDataGrid.ItemsSource = datiX;
        }

        private void UnitsControlCoordY_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            DatiGriglia selected = YDataGrid.SelectedItem as DatiGriglia;
            if (selected == null)
                return;
            selected.Coordinate = e.NewValue;
            selected.Name = "Y = " + e.NewValue.ToString("F") + " cm";
            YDataGrid.ItemsSource = null;
            YDataGrid.ItemsSource = datiY;
        }

        private void UnitsControlCoordZ_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            DatiGriglia selected = ZDataGrid.SelectedItem as DatiGriglia;
            if (selected == null)
                return;
            selected.Coordinate = e.NewValue;
            selected.Name = "Z = " + e.NewValue.ToString("F") + " cm";
            ZDataGrid.ItemsSource = null;
            ZDataGrid.ItemsSource = datiZ;
        }

        /// <summary>
        /// Opens the regular-grid generator modally on the same collection object. Whether that
        /// dialog was confirmed or aborted, the field takes back its collection and Init reloads
        /// all three lists, which drops row edits not yet saved in this window.
        /// </summary>
        private void buttonSetGrid_Click(object sender, RoutedEventArgs e)
        {
            WindowSetGrid windowSetGrid = new WindowSetGrid(_gridCoordinateCollection);
            windowSetGrid.ShowDialog();
            _gridCoordinateCollection = null;
            _gridCoordinateCollection = windowSetGrid._gridCoordinateCollection;
            Init();
        }

        /// <summary>
        /// Clearing the selection on a wheel scroll makes the coordinate handlers above return
        /// early until a row is picked again.
        /// </summary>
        private void XDataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            XDataGrid.SelectedIndex = -1;
        }

        private void YDataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            YDataGrid.SelectedIndex = -1;
        }

        private void ZDataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ZDataGrid.SelectedIndex = -1;
        }

        /// <summary>
        /// Star heights of 0 collapse the other two rows so that the X grid takes all the space;
        /// Show all gives each row an equal share.
        /// </summary>
        private void buttonShowOnlyX_Click(object sender, RoutedEventArgs e)
        {
            RowX.Height = new GridLength(1, GridUnitType.Star);
            RowY.Height = new GridLength(0, GridUnitType.Star);
            RowZ.Height = new GridLength(0, GridUnitType.Star);
        }

        private void buttonShowOnlyY_Click(object sender, RoutedEventArgs e)
        {
            RowX.Height = new GridLength(0, GridUnitType.Star);
            RowY.Height = new GridLength(1, GridUnitType.Star);
            RowZ.Height = new GridLength(0, GridUnitType.Star);
        }

        private void buttonShowOnlyZ_Click(object sender, RoutedEventArgs e)
        {
            RowX.Height = new GridLength(0, GridUnitType.Star);
            RowY.Height = new GridLength(0, GridUnitType.Star);
            RowZ.Height = new GridLength(1, GridUnitType.Star);
        }

        private void buttonShowAll_Click(object sender, RoutedEventArgs e)
        {
            RowX.Height = new GridLength(1, GridUnitType.Star);
            RowY.Height = new GridLength(1, GridUnitType.Star);
            RowZ.Height = new GridLength(1, GridUnitType.Star);
        }

        /// <summary>
        /// Each grid passes its own row list, so the row-count check counts the right direction.
        /// </summary>
        private void XDataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            HandleDeleteKey(sender as DataGrid, datiX, e);
        }

        private void YDataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            HandleDeleteKey(sender as DataGrid, datiY, e);
        }

        private void ZDataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            HandleDeleteKey(sender as DataGrid, datiZ, e);
        }

        /// <summary>
        /// Acts only on Delete for a selected row that is not in edit mode, so Delete inside a cell
        /// editor still edits text. With no selection, SelectedIndex is -1 and no row container is
        /// found.
        /// </summary>
        private void HandleDeleteKey(DataGrid dataGrid, List<DatiGriglia> dati, KeyEventArgs e)
        {
            if (dataGrid == null)
                return;

            DataGridRow row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(dataGrid.SelectedIndex);
            if (e.Key == Key.Delete && row != null && !row.IsEditing)
            {
                // With fewer than 3 rows, a delete would leave fewer than 2, so it is refused and
                // the key is swallowed.
                if (dati.Count < 3)
                {
                    MessageBoxWindow.Show("Unable to delete the current row because it's necessary to define 2 values at least", "Delete", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, 0, 0);
                    e.Handled = true;
                    return;
                }
                MessageBoxResult result = MessageBoxWindow.Show("About to delete the current row.\n\nProceed?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No, 0, 0);
                // Marking the key handled on No stops the DataGrid's own delete. On Yes the key
                // passes through, and the grid's default Delete handling proceeds on the bound
                // list.
                e.Handled = result == MessageBoxResult.No;
            }
        }
    }
}
