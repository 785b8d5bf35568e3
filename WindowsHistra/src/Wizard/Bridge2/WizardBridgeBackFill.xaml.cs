/*
 * Lets the user edit a bridge backfill: whether it uses advanced mode, which JETGROUTING1
 * templates fill its three material layers, and the z-levels kept in the bridge definition
 * returned by Model.wizardBridge. The constructor takes the template list and a BackFill, then
 * Init fills the check box, the three combo boxes and the grid. The suspendEvents flag tells
 * handlers to skip work while the code changes controls itself. The grid shows a list copied from
 * bd.zLevels, so adding, removing or re-keying levels is followed by RefreshBinding, while Z and X
 * edits go to the selected level found by its key.
 */
using ModelLibrary.Wizard;
using ModelLibrary;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EventLoggerAndDebug;
using UtilityLibrary;
using CommonIDEControls.CustomStandard;
using ModelLibrary.Wizard.Bridge;
using Objects.Template;
using System.Windows.Controls.Primitives;
using ModelManagement.Mesher;

namespace WindowsHistra.Wizard.Bridge2
{
    /// <summary>
    /// Interaction logic for WizardBridgeBackFill.xaml
    /// </summary>
    public partial class WizardBridgeBackFill : UserControl
    {
        /// <summary>
        /// rowindex holds a zLevels key when GetRowIndex sets it, but a grid row position when
        /// DataGrid_BeginningEdit sets it; colindex is 1-based.
        /// </summary>
        private int rowindex, colindex;
        /// <summary>
        /// True while the code itself changes controls, so handlers that check it return without
        /// acting.
        /// </summary>
        private bool suspendEvents;
        private ModelLibrary.Wizard.Bridge.BackFill _myBackFill;
        /// <summary>
        /// Held by reference to the caller's list, so templates added there show up the next time
        /// updateComboboxMaterial runs.
        /// </summary>
        SortedList<int, TemplateBase> _templates;

        #region Event ValidationChanged
        public delegate void ValidationChangedEventHandler(object sender, ValidationChangedEventArgs e);

        public class ValidationChangedEventArgs : EventArgs
        {
            public Boolean NuovoValore;
            public ValidationChangedEventArgs(Boolean val)
            {
                NuovoValore = val;
            }
        }

        // dichiarato evento per trasmettere lo stato di validazione
        public event ValidationChangedEventHandler ValidationChanged;
        /// <summary>
        /// Raises ValidationChanged with the given flag; nothing happens when no handler is
        /// attached.
        /// </summary>
        protected virtual void ValidationChangedEvent(Boolean val)
        {
            if (ValidationChanged != null)
            {
                ValidationChangedEventArgs e = new ValidationChangedEventArgs(val);
                ValidationChanged(this, e);
                e = null;
            }
        }
        #endregion Event ValidationChanged

        #region Event UpdatePreviewChanged
        public delegate void UpdatePreviewChangedEventHandler(object sender, UpdatePreviewChangedEventArgs e);

        public class UpdatePreviewChangedEventArgs : EventArgs
        {
            public Boolean NuovoValore;
            public UpdatePreviewChangedEventArgs(Boolean val)
            {
                NuovoValore = val;
            }
        }

        // dichiarato evento per trasmettere l'aggiornamento dell'anteprima
        public event UpdatePreviewChangedEventHandler UpdatePreviewChanged;
        /// <summary>
        /// Raises UpdatePreviewChanged with the given flag; nothing happens when no handler is
        /// attached.
        /// </summary>
        protected virtual void UpdatePreviewChangedEvent(Boolean val)
        {
            if (UpdatePreviewChanged != null)
            {
                UpdatePreviewChangedEventArgs e = new UpdatePreviewChangedEventArgs(val);
                UpdatePreviewChanged(this, e);
                e = null;
            }
        }
        #endregion Event UpdatePreviewChanged

        /// <summary>
        /// Listato z-Level per i Backfill
        /// </summary>
        SortedList<int, BridgeZlevel> zLevelList = Model.wizardBridge.GetBridgeDefinition().zLevels;
        /// <summary>
        /// Read from Model.wizardBridge when the control is created, before either constructor body
        /// runs; every z-level add, delete and edit below goes through this definition.
        /// </summary>
        BridgeDefinition bd = Model.wizardBridge.GetBridgeDefinition();

        /// <summary>
        /// Builds the controls only; no templates or backfill are attached.
        /// </summary>
        public WizardBridgeBackFill()
        {
            suspendEvents = true;
            InitializeComponent();
            suspendEvents = false;
        }

        /// <summary>
        /// Init runs with events suspended, so its UpdateCheckBox call returns false at once,
        /// without a prompt, and leaves the grid row height as the markup sets it.
        /// </summary>
        public WizardBridgeBackFill(ref SortedList<int, TemplateBase> templates, ModelLibrary.Wizard.Bridge.BackFill b)
        {
            _templates = templates;
            suspendEvents = true;
            InitializeComponent();
            Init(b);
            suspendEvents = false;
        }

        /// <summary>
        /// Re-applies the stored backfill; called with events not suspended, the UpdateCheckBox
        /// step shows its confirmation prompt.
        /// </summary>
        internal void Init()
        {
            Init(_myBackFill);
        }

        internal void Init(ModelLibrary.Wizard.Bridge.BackFill b)
        {
            _myBackFill = b;
            // inizializzazioni variabili
            Advanced.IsChecked = _myBackFill.AdvancedMode;
            UpdateCheckBox();
            // updateComboboxMaterial ends by setting suspendEvents to false, so everything after
            // it runs with events live, even inside the constructor.
            updateComboboxMaterial();
            RefreshBinding();
        }

        /// <summary>
        /// Fills each layer combo box with the JETGROUTING1 templates in ascending key order and
        /// selects the one whose key matches that layer's stored key. item counts only matching
        /// templates, so it equals the position in the box: templates A (JETGROUTING1), B (other),
        /// C (JETGROUTING1) with MaterialLayer1Key equal to C's key give CmbBFL1 the items A, C and
        /// index 1. With no match the box has nothing selected.
        /// </summary>
        public void updateComboboxMaterial()
        {
            // Keeps the selection changes made here from reaching handlers; the flag is set false
            // at the end whatever it was on entry.
            suspendEvents = true;

            CmbBFL1.Items.Clear();
            CmbBFL2.Items.Clear();
            CmbBFL3.Items.Clear();

            Int32 item = 0;
            foreach (TemplateBase t in  _templates.Values)
            {
                if (t.PurposeType == UtilityLibrary.Tipi.PurposeTypeEnum.JETGROUTING1)
                {
                    ComboBoxItem c = new ComboBoxItem();
                    c.Tag = t;
                    c.Content = t.Name;
                    CmbBFL1.Items.Add(c);

                    if (_myBackFill.MaterialLayer1Key == t.Key)
                    {
                        CmbBFL1.SelectedIndex = item;
                    }
                    item++;
                }
            }

            // set value
            item = 0;
            // Same pass for layer 2, matched on MaterialLayer2Key.
            foreach (TemplateBase t in  _templates.Values)
            {
                if (t.PurposeType == UtilityLibrary.Tipi.PurposeTypeEnum.JETGROUTING1)
                {
                    ComboBoxItem c = new ComboBoxItem();
                    c.Tag = t;
                    c.Content = t.Name;
                    CmbBFL2.Items.Add(c);

                    if (_myBackFill.MaterialLayer2Key == t.Key)
                    {
                        CmbBFL2.SelectedIndex = item;
                    }
                    item++;
                }
            }

            // set value
            item = 0;
            // Same pass for layer 3, matched on MaterialLayer3Key.
            foreach (TemplateBase t in _templates.Values)
            {
                if (t.PurposeType == UtilityLibrary.Tipi.PurposeTypeEnum.JETGROUTING1)
                {
                    ComboBoxItem c = new ComboBoxItem();
                    c.Tag = t;
                    c.Content = t.Name;
                    CmbBFL3.Items.Add(c);
                    if (_myBackFill.MaterialLayer3Key == t.Key)
                    {
                        CmbBFL3.SelectedIndex = item;
                    }
                    item++;
                }
            }

            suspendEvents = false;
        }

        /// <summary>
        /// Wired to both Checked and Unchecked; if the change is refused, the box is set back to the
        /// stored mode with events suspended, and this handler ignores changes made while suspended.
        /// </summary>
        private void Advanced_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            if (!UpdateCheckBox())
            {
                CheckBox chk = sender as CheckBox;
                suspendEvents = true;
                chk.IsChecked = _myBackFill.AdvancedMode;
                suspendEvents = false;
            }
        }

        /// <summary>
        /// Asks the user to confirm the mode switch and applies the check box state only on OK;
        /// returns true only then, and false without a prompt while events are suspended.
        /// </summary>
        private bool UpdateCheckBox()
        {
            if (suspendEvents)
            {
                return false;
            }

            Boolean verify = false;
            if (MessageBoxWindow.Show("Attenzione il passaggio tra la modalità semplice ed avanzata resetta le quote del ferro", Software.NameHiStrA, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk, MessageBoxResult.OK) == MessageBoxResult.OK)
            {
                // Auto shows row 1 at its content height (the 0 is ignored for Auto); simple mode
                // shrinks it to one pixel.
                if (Advanced.IsChecked == true)
                {
                    mainGrid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Auto);
                    _myBackFill.AdvancedMode = true;
                }
                else
                {
                    mainGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Pixel);
                    _myBackFill.AdvancedMode = false;
                }
                verify = true;

                // Runs after AdvancedMode is stored; RefreshBinding below shows whatever levels it
                // leaves in bd.zLevels.
                bd.setZlevel();
            }
            else
            {
                // Cancel flips the box back with events suspended, so Advanced_Checked does not
                // start another prompt.
                suspendEvents = true;
                Advanced.IsChecked = !Advanced.IsChecked;
                suspendEvents = false;
            }

            RefreshBinding();
            return verify;
        }

        private void dataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
        }

        private void dataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private object ExtractValue(int row, int col)
        {
            return (dataGrid.Items[row] as System.Data.DataRowView)[col];
        }

        private int GetRowIndex()
        {
            // Gives the zLevels key of the selected level, or 0 when nothing is selected.
            BridgeZlevel selected = dataGrid.SelectedItem as BridgeZlevel;
            rowindex = selected != null ? selected.Key : 0;
            return rowindex;
        }

        /// <summary>
        /// col is 1-based, matching how DataGrid_BeginningEdit stores colindex.
        /// </summary>
        private string GetColumnName(int col)
        {
            return dataGrid.Columns[col - 1].Header.ToString();
        }

        private void RefreshBinding()
        {
            // The grid binds to a snapshot in key order; the level objects are shared, but added
            // or removed levels appear only after the next call.
            List<BridgeZlevel> currentSort = bd.zLevels.Values.ToList();
            dataGrid.ItemsSource = null;
            dataGrid.ItemsSource = currentSort;
        }

        // assegnamento righe e colonne per edit
        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            colindex = e.Column.DisplayIndex + 1;
            // A row position in the grid, not a zLevels key.
            rowindex = dataGrid.ItemContainerGenerator.IndexFromContainer(e.Row);
        }

        private void AddElementToDataGrid()
        {
            // With no levels left, the new level gets key 1 and starts 1000 past zero.
            try
            {
                Single newX = (from item in bd.zLevels.Values select item.X).DefaultIfEmpty().Max();
                newX += 1000;
                // Example: levels keyed 1 and 2 with X 0 and 2500 give a new level with key 3, X
                // 3500 and Z from bd.Zlevel. Using the highest key plus one keeps SortedList.Add
                // from meeting an existing key; any exception is logged, not rethrown.
                BridgeZlevel bz = new BridgeZlevel()
                {
                    Key = bd.zLevels.Keys.DefaultIfEmpty().Max() + 1,
                    Z = bd.Zlevel,
                    X = newX
                };
                bd.zLevels.Add(bz.Key, bz);
                RefreshBinding();
            }
            catch (Exception e)
            {
                Logger.Log(e, DebugLevel.Error);
            }
        }

        private void DeleteElementToDataGrid()
        {
            // Removes each selected level by key; the remaining keys keep their gaps until
            // X_ValueChanged renumbers them.
            if (dataGrid.SelectedIndex != -1)
            {
                foreach (BridgeZlevel item in dataGrid.SelectedItems)
                {
                    bd.zLevels.Remove(item.Key);
                }
                RefreshBinding();
            }
        }

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            AddElementToDataGrid();
        }

        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteElementToDataGrid();
        }

        private void Z_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            // With nothing selected the key is 0, so the ContainsKey check changes no level unless
            // key 0 exists.
            GetRowIndex();
            if (bd.zLevels.ContainsKey(rowindex))
                bd.zLevels[rowindex].Z = e.NewValue;
        }

        private void X_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            GetRowIndex();
            if (bd.zLevels.ContainsKey(rowindex))
                bd.zLevels[rowindex].X = e.NewValue;

            // Re-sorts by X and renumbers keys from 1 so key order follows X order. Example: keys
            // 1, 2, 3 with X 0, 1000, 2000; setting key 1 to X 1500 orders them 1000, 1500, 2000,
            // so the levels formerly keyed 2, 1, 3 become 1, 2, 3. Levels with equal X keep their
            // previous relative order.
            List<BridgeZlevel> currentSort = (from it in bd.zLevels.Values orderby it.X select it).ToList();
            // Cleared and refilled because the keys themselves change; the same level objects are
            // added back.
            bd.zLevels.Clear();
            Int32 index = 1;
            foreach (var item in currentSort)
            {
                item.Key = index++;
                bd.zLevels.Add(item.Key, item);
            }

            RefreshBinding();
        }
    }
}
