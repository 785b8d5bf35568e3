/*
 * Edits the bridge elevation table: a grid of Elevation rows (X, H1, H2, H3) kept sorted by X, a
 * checkbox for whether the stratigraphy varies, and three tabs that each host a WizardBridgeGeo
 * bound to one layer of the same Elevations object. Edits are written straight into the Elevations
 * instance passed to the constructor, so the caller sees them without a separate save step. After
 * an add, delete, X edit or checkbox change the list is re-sorted and rebound.
 * UpdatePreviewChanged then fires together with ValidationChanged, so a host can redraw around the
 * selected row. suspendEvents mutes the cell value handlers while the constructor fills the
 * controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using ModelLibrary;
using CommonIDEControls.CustomStandard;
using ModelLibrary.Wizard.Bridge;
using static ModelLibrary.Model;
using EventLoggerAndDebug;
using Objects.Template;


namespace WindowsHistra.Wizard.Bridge.Geometry_Definition
{
    /// <summary>
    /// Logica di interazione per WizardBridgeElevations.xaml
    /// </summary>
    public partial class WizardBridgeElevations : UserControl
    {

        //Stuffs
        Elevations _myElevations;
        /// <summary>
        /// True only while the constructor fills the controls, so the X/H1/H2/H3 value handlers
        /// neither write initial values back into the model nor raise preview events.
        /// </summary>
        bool suspendEvents = false;


        //Host or App
        public event ValidationChangedEventHandler ValidationChanged;
        public class ValidationChangedEventArgs : EventArgs { public bool NuovoValore; public ValidationChangedEventArgs(bool val) { NuovoValore = val; } }
        public delegate void ValidationChangedEventHandler(object sender, ValidationChangedEventArgs e);
        public event UpdatePreviewChangedEventHandler UpdatePreviewChanged;
        public class UpdatePreviewChangedEventArgs : EventArgs { public int SelectedSection; public UpdatePreviewChangedEventArgs(int val) { SelectedSection = val; } }
        public delegate void UpdatePreviewChangedEventHandler(object sender, UpdatePreviewChangedEventArgs e);


        //Trigger
        protected virtual void ValidationChangedEvent(bool val)
        {
            if (this.ValidationChanged != null)
            {
                ValidationChangedEventArgs args = new ValidationChangedEventArgs(val);
                this.ValidationChanged(this, args);
            }

        }

        /// <summary>
        /// Raises ValidationChanged with val first, then UpdatePreviewChanged carrying the grid's
        /// selected index; that index is -1 when no row is selected, so handlers must accept it.
        /// </summary>
        protected virtual void UpdatePreviewChangedEvent(bool val)
        {
            ValidationChangedEvent(val);
            if (this.UpdatePreviewChanged != null)
            {
                UpdatePreviewChangedEventArgs args = new UpdatePreviewChangedEventArgs(dataGrid.SelectedIndex);
                this.UpdatePreviewChanged(this, args);
            }

        }

        #region Inizialization

        public WizardBridgeElevations()
        {
            this.InitializeComponent();
        }



        public WizardBridgeElevations(
            ref SortedList<int, TemplateBase> templates,
            Elevations ele)
        {

            // Set before InitializeComponent so that value-changed events raised while the grid
            // and its cells are created are ignored.
            suspendEvents = true;

            this.InitializeComponent();

            //Stuffs
            _myElevations = ele;

            // Each tab gets its own editor over one layer's data, and all three share the same
            // templates list.
            TabLayer1.Content = new WizardBridgeGeo(ref templates, _myElevations.Layer1);
            TabLayer2.Content = new WizardBridgeGeo(ref templates, _myElevations.Layer2);
            TabLayer3.Content = new WizardBridgeGeo(ref templates, _myElevations.Layer3);

            checkboxStratigrafia.IsChecked = _myElevations.IsStratigraphyVariable;

            // The global wizard is given the current stratigraphy mode before the first binding,
            // the same call checkboxStratigrafia_Checked makes on later changes.
            ModelLibrary.Model.wizardBridge.loadElevationsDataParameter(_myElevations.IsStratigraphyVariable);


            RefreshBinding();

            suspendEvents = false;
        }

        #endregion

        /// <summary>
        /// Sorts the rows by X into a new list stored back on _myElevations. It then clears and
        /// resets ItemsSource so the grid rebuilds from that list. SelectedIndex and
        /// EditedElevation therefore work in sorted order. Example: rows entered with X 10, 0, 5
        /// are shown and indexed as 0, 5, 10.
        /// </summary>
        private void RefreshBinding()
        {

            //Ordino
            _myElevations.elevations = _myElevations.elevations.OrderBy(x => x.X).ToList();

            dataGrid.ItemsSource = null;
            dataGrid.ItemsSource = _myElevations.elevations;

        }

        //Clicks
        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdatePreviewChangedEvent(true);
        }

        private void DeleteElementToDataGrid()
        {

            // Nothing is removed when no row is selected; with several rows selected, each one is
            // removed by reference from the underlying list.
            if (dataGrid.SelectedIndex != -1)
            {

                foreach (ModelLibrary.Wizard.Bridge.Elevation elevation in dataGrid.SelectedItems)
                {
                    _myElevations.elevations.Remove(elevation);
                }

                RefreshBinding();
            }
        }

        private void AddElementToDataGrid()
        {
            try
            {
                // The new row is built from the bridge length reported by the global wizard; any
                // exception is logged and swallowed, so the caller still refreshes and raises the
                // preview.
                _myElevations.elevations.Add(new ModelLibrary.Wizard.Bridge.Elevation(wizardBridge.getLenghtBridge()));
            }
            catch (Exception ex)
            {
                Logger.Log(ex, DebugLevel.High);
            }
        }

        /// <summary>
        /// Prefers the Elevation bound to the editing control and falls back to the item at the
        /// selected index only when the control's DataContext is not an Elevation; callers check
        /// SelectedIndex before calling.
        /// </summary>
        private ModelLibrary.Wizard.Bridge.Elevation EditedElevation(UnitsControl uc)
        {
            ModelLibrary.Wizard.Bridge.Elevation edited = uc.DataContext as ModelLibrary.Wizard.Bridge.Elevation;
            return edited ?? _myElevations.elevations.ElementAt(dataGrid.SelectedIndex);
        }

        private void InsertElementToDataGrid(int index)
        {

        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {

            DeleteElementToDataGrid();

            RefreshBinding();

            UpdatePreviewChangedEvent(true);

        }

        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {

            AddElementToDataGrid();

            RefreshBinding();

            UpdatePreviewChangedEvent(true);
        }

        int colindex;
        int rowindex;
        bool xChanged = false;

        /// <summary>
        /// Records the display column and row index of the cell about to be edited.
        /// </summary>
        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {

            colindex = e.Column.DisplayIndex;

            rowindex = dataGrid.ItemContainerGenerator.IndexFromContainer(e.Row);
        }


        /// <summary>
        /// Runs only after an X change. The commit, re-sort and preview are posted at Background
        /// priority so they run after the current edit finishes, because RefreshBinding replaces
        /// the ItemsSource the grid is still editing.
        /// </summary>
        private void dataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (xChanged)
            {
                // Cleared before posting, so a further edit-ending event does not queue a second
                // refresh.
                xChanged = false;
                Dispatcher.BeginInvoke(new Action(() => { dataGrid.CommitEdit(DataGridEditingUnit.Row, true); RefreshBinding(); UpdatePreviewChangedEvent(true); }), System.Windows.Threading.DispatcherPriority.Background);
            }
        }

        private void X_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {

            if (suspendEvents)
                return;

            // The model is written only while a row is selected, but the preview is raised in
            // either case.
            if (dataGrid.SelectedIndex != -1)
            {

                UnitsControl uc = sender as UnitsControl;

                // X is the sort key, so the list is re-sorted once the cell edit ends and the
                // edited row may move.
                EditedElevation(uc).X = uc.Value;

                xChanged = true;

            }

            UpdatePreviewChangedEvent(true);
        }

        /// <summary>
        /// The H1, H2 and H3 handlers repeat the X pattern without setting xChanged, because
        /// heights do not affect row order.
        /// </summary>
        private void H1_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents)
                return;

            if (dataGrid.SelectedIndex != -1)
            {

                UnitsControl uc = sender as UnitsControl;

                EditedElevation(uc).H1 = uc.Value;

            }

            UpdatePreviewChangedEvent(true);
        }

        private void H2_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents)
                return;

            if (dataGrid.SelectedIndex != -1)
            {

                UnitsControl uc = sender as UnitsControl;

                EditedElevation(uc).H2 = uc.Value;

            }

            UpdatePreviewChangedEvent(true);
        }

        private void H3_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents)
                return;

            if (dataGrid.SelectedIndex != -1)
            {

                UnitsControl uc = sender as UnitsControl;

                EditedElevation(uc).H3 = uc.Value;

            }

            UpdatePreviewChangedEvent(true);

        }

        /// <summary>
        /// Stores the new flag, has the global wizard reload its elevation data parameters for that
        /// mode, then rebinds so the grid reflects the change.
        /// </summary>
        private void checkboxStratigrafia_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;

            _myElevations.IsStratigraphyVariable = cb.IsChecked.Value;

            wizardBridge.loadElevationsDataParameter(_myElevations.IsStratigraphyVariable);

            RefreshBinding();

            UpdatePreviewChangedEvent(true);

        }

        /// <summary>
        /// Toggles the split between rows 0 and 2 of mainGrid2 by their star values. When row 0 is
        /// at 1 the split becomes 0.7/0.3; otherwise row 0 collapses to 0 and row 2 takes 1.
        /// Example: from 0.7/0.3 a press gives 0/1, and from 1/0 it gives 0.7/0.3.
        /// </summary>
        private void ButtonUp_Click(object sender, RoutedEventArgs e)
        {

            if (mainGrid2.RowDefinitions[0].Height.Value == 1)
            {
                mainGrid2.RowDefinitions[0].Height = new GridLength(0.7, GridUnitType.Star);
                mainGrid2.RowDefinitions[2].Height = new GridLength(0.3, GridUnitType.Star);
            }
            else
            {
                mainGrid2.RowDefinitions[0].Height = new GridLength(0, GridUnitType.Star);
                mainGrid2.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);
            }

        }

        /// <summary>
        /// Mirror of ButtonUp_Click keyed on row 2: at 1 it restores 0.3/0.7; otherwise row 2
        /// collapses and row 0 takes the full height.
        /// </summary>
        private void ButtonDown_Click(object sender, RoutedEventArgs e)
        {
            if (mainGrid2.RowDefinitions[2].Height.Value == 1)
            {
                mainGrid2.RowDefinitions[2].Height = new GridLength(0.3, GridUnitType.Star);
                mainGrid2.RowDefinitions[0].Height = new GridLength(0.7, GridUnitType.Star);
            }
            else
            {
                mainGrid2.RowDefinitions[2].Height = new GridLength(0, GridUnitType.Star);
                mainGrid2.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
            }
        }

        /// <summary>
        /// Every wheel movement over the grid clears the selection, so later value-change events
        /// skip the model write until a row is selected again.
        /// </summary>
        private void dataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {

            dataGrid.SelectedIndex = -1;

        }



    }
}
