/*
 * Lets the user edit the bridge trunks of the shared wizard model through a data grid. The
 * constructor fetches the bridge definition once and binds the grid to a list copied from its
 * Trunks dictionary; each edit changes that dictionary and then rebinds the grid. Adding, deleting
 * and changing a trunk's X renumber or extend the keys so they run 1, 2, 3 and so on. The value
 * handlers rely on this, because they turn a grid row position into a key by adding one. The
 * control disables itself unless the running version is v2018.
 */
#region Directives
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonIDEControls.CustomStandard;
using EventLoggerAndDebug;
using ModelLibrary;
using ModelLibrary.Wizard.Bridge;
using UtilityLibrary.Tipi;
using static UtilityLibrary.Ordering.VersioningMethods;
using Logger = EventLoggerAndDebug.Logger;
#endregion
namespace WindowsHistra.Wizard.Bridge2
{
    /// <summary>
    /// Interaction logic for WizardBridgeTrunks.xaml
    /// </summary>
    public partial class WizardBridgeTrunks 
    {
        #region Events
        public class ValidationChangedEventArgs : EventArgs
        {
            public bool NuovoValore;
            public ValidationChangedEventArgs(bool val)
            {
                NuovoValore = val;
            }
        }
        public class UpdatePreviewChangedEventArgs : EventArgs
        {
            public int SelectedSection;
            public UpdatePreviewChangedEventArgs(int val)
            {
                SelectedSection = val;
            }
        }
        public delegate void UpdatePreviewChangedEventHandler(object sender, UpdatePreviewChangedEventArgs e);
        public delegate void ValidationChangedEventHandler(object sender, ValidationChangedEventArgs e);

        public event ValidationChangedEventHandler ValidationChanged;
        protected virtual void ValidationChangedEvent(bool val)
        {
            if (ValidationChanged != null)
            {
                ValidationChangedEventArgs e = new ValidationChangedEventArgs(val);                
                ValidationChanged(this, e);
            }
        }
        public event UpdatePreviewChangedEventHandler UpdatePreviewChanged;
        /// <summary>
        /// Raises ValidationChanged with the flag first, then UpdatePreviewChanged with the grid's
        /// current selected index; the flag itself is not passed to UpdatePreviewChanged.
        /// </summary>
        protected virtual void UpdatePreviewChangedEvent(bool val)
        {
            ValidationChangedEvent(val);
            if (UpdatePreviewChanged != null)
            {
                UpdatePreviewChangedEventArgs e = new UpdatePreviewChangedEventArgs(dataGrid.SelectedIndex);
                UpdatePreviewChanged(this, e);
            }
        }
        #endregion
        

        #region Members
        BridgeDefinition bridgeDefinition;      
        /// <summary>
        /// rowindex holds a 1-based key when set by GetRowIndex, but a 0-based row position when
        /// set by DataGrid_BeginningEdit; the value handlers call GetRowIndex first, so they always
        /// read the key form.
        /// </summary>
        int rowindex, colindex;
        #endregion

        #region Constructor
        public WizardBridgeTrunks()
        {
            InitializeComponent();
            bridgeDefinition = Model.wizardBridge.GetBridgeDefinition();            
            Init();
        }
        void Init()
        {
            // In any other version the whole control stays visible but cannot be used.
            if (UtilityLibrary.Ordering.VersioningMethods.Version != VersionCodeEnum.v2018) IsEnabled = false;           
            RefreshBinding();

        }
        void RefreshBinding()
        {
            // The grid gets a snapshot list, not the dictionary, so it only shows model changes
            // when this method rebinds it.
            List<BridgeTrunk> bridgeTrunksList = bridgeDefinition.Trunks.Values.ToList();
            dataGrid.ItemsSource = null;
            dataGrid.ItemsSource = bridgeTrunksList;
        }

        #endregion

        #region DataGrid events
        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        int GetRowIndex()
        {
            // A 0-based selected index becomes a 1-based key; with nothing selected, -1 gives 0,
            // which matches no key, so the callers' ContainsKey checks skip the update.
            rowindex = dataGrid.SelectedIndex + 1;
            return rowindex;
        }
        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Stored 1-based so it lines up with GetColumnName, which subtracts one.
            colindex = e.Column.DisplayIndex + 1;
            rowindex = dataGrid.ItemContainerGenerator.IndexFromContainer(e.Row);
        }
        private void dataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
        }
        object ExtractValue(int row, int col)
        {
            return (dataGrid.Items[row] as System.Data.DataRowView)[col];
        }
        string GetColumnName(int col)
        {
            return dataGrid.Columns[col - 1].Header.ToString();
        }
        private void dataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
        }
        void DeleteElementToDataGrid()
        {
            // Nothing is selected, so nothing is removed and the grid is not rebound.
            if (dataGrid.SelectedIndex == -1) return;

            foreach (BridgeTrunk item in dataGrid.SelectedItems)
            {
                bridgeDefinition.Trunks.Remove(item.Key);
            }
            // Renumbers the surviving trunks in key order to close gaps, e.g. keys 1,2,3,4 with 2
            // deleted become 1,2,3.
            List<BridgeTrunk> remaining = bridgeDefinition.Trunks.Values.OrderBy(it => it.Key).ToList();
            bridgeDefinition.Trunks.Clear();
            int key = 1;
            foreach (BridgeTrunk item in remaining)
            {
                item.Key = key++;
                bridgeDefinition.Trunks.Add(item.Key, item);
            }
            RefreshBinding();
        }
        void AddElementToDataGrid()
        {
            try
            {
                // With no entries the last position defaults to zero and the first key is 1.
                float Xmax = bridgeDefinition.Trunks.Values.Select(item => item.X).DefaultIfEmpty().Max();
                // The new trunk goes 1000 past the farthest existing one, e.g. X values 0 and 2500
                // give 3500, so sorting by X keeps it last.
                Xmax = Xmax + 1000;
                BridgeTrunk bridgeTrunk = new BridgeTrunk()
                {
                    Key = bridgeDefinition.Trunks.Keys.DefaultIfEmpty().Max() + 1,
                    Trunk = TrunkEnum.Isolator,
                    X = Xmax,

                };
                bridgeDefinition.Trunks.Add(bridgeTrunk.Key, bridgeTrunk);
                RefreshBinding();
            }
            catch (Exception exc)
            {
                // On failure the model is left unchanged and the grid is not refreshed.
                Logger.Log(exc);
            }
        }


        #endregion

        #region Columns events
        private void R_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            GetRowIndex();
            // Guards against a missing key, e.g. when no row is selected.
            if (bridgeDefinition.Trunks.ContainsKey(rowindex))
            {
                bridgeDefinition.Trunks[rowindex].R = e.NewValue;
            }
            RefreshBinding();

        }

        private void X_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            GetRowIndex();
            if (bridgeDefinition.Trunks.ContainsKey(rowindex))
            {
                bridgeDefinition.Trunks[rowindex].X = e.NewValue;
            }
            // Changing X can change the trunk order, so trunks are sorted by X and renumbered. For
            // example, with X values 1000 and 3000, setting the second to 500 swaps their keys and
            // the edited row moves to the top.
            List<BridgeTrunk> Sorted_list =
                    bridgeDefinition.Trunks.Values.OrderBy(it => it.X).ToList();

            bridgeDefinition.Trunks.Clear();

            int key = 1;
            foreach (BridgeTrunk item in Sorted_list)
            {
                item.Key = key++;
                bridgeDefinition.Trunks.Add(item.Key, item);
            }
            RefreshBinding();


        }

        private void ComboBoxTrunk_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBoxCollegamento = sender as ComboBox;
            // A cleared selection (-1) is ignored so it does not overwrite the stored trunk type.
            if (comboBoxCollegamento.SelectedIndex > -1)
            {
                int index = GetRowIndex();
                if (bridgeDefinition.Trunks.ContainsKey(index))
                {
                    // The combo box position is stored directly as TrunkIndex, so the item order
                    // in the combo box defines its meaning.
                    bridgeDefinition.Trunks[index].TrunkIndex = comboBoxCollegamento.SelectedIndex;
                    RefreshBinding();
                }                
            }

        }


        #endregion

        #region Buttons events

        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            AddElementToDataGrid();
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteElementToDataGrid();
        }

        #endregion


    }
}
