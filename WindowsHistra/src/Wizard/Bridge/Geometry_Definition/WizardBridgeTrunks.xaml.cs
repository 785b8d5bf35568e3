/*
 * A WPF user control that shows the bridge definition's trunks in a data grid and lets the user
 * add, delete and edit them. The trunk dictionary is taken from wizardBridge in the constructor
 * and is the state every handler changes, after which RefreshBinding rebinds the grid to a fresh
 * list of its values. Trunk keys are renumbered 1..n after deletions and X edits, so a selected
 * row's index plus one is used as its trunk key. Events for validation and preview changes are
 * declared for listeners.
 */
using System.Linq;
using CommonIDEControls.CustomStandard;
using EventLoggerAndDebug;
using ModelLibrary.Wizard.Bridge;
using static ModelLibrary.Model;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WindowsHistra.Wizard.Bridge.Geometry_Definition
{
    /// <summary>
    /// Interaction logic for WizardBridgeTrunks.xaml
    /// </summary>
    public partial class WizardBridgeTrunks : UserControl
    {
        public WizardBridgeTrunks()
        {
            InitializeComponent();

            // This must run before Init, because RefreshBinding reads this definition's Trunks.
            this.bridgeDefinition = wizardBridge.GetBridgeDefinition();

            Init();
        }

        private BridgeDefinition bridgeDefinition;

        #region Validation Event

        public delegate void ValidationChangedEventHandler(object sender, ValidationChangedEventArgs e);
        public event ValidationChangedEventHandler ValidationChanged;
        public class ValidationChangedEventArgs : EventArgs
        {
            public bool NuovoValore;

            public ValidationChangedEventArgs(bool val)
            {
                NuovoValore = val;
            }
        }
        /// <summary>
        /// Raises ValidationChanged with the given flag, and only when at least one handler is
        /// attached.
        /// </summary>
        protected virtual void ValidationChangedEvent(bool val)
        {
            if (ValidationChanged != null)
            {
                ValidationChangedEventArgs e = new ValidationChangedEventArgs(val);
                this.ValidationChanged(this, e);
            }
        }



        #endregion

        #region OnUpdatePreview Event

        public delegate void UpdatePreviewChangedEventHandler(object sender, UpdatePreviewChangedEventArgs e);
        public event UpdatePreviewChangedEventHandler UpdatePreviewChanged;
        public class UpdatePreviewChangedEventArgs : EventArgs
        {
            public int SelectedSection;

            public UpdatePreviewChangedEventArgs(int val)
            {
                SelectedSection = val;
            }
        }
        /// <summary>
        /// Raises ValidationChanged with val first, then UpdatePreviewChanged carrying the grid's
        /// zero-based selected index, which is -1 when no row is selected.
        /// </summary>
        protected virtual void UpdatePreviewChangedEvent(bool val)
        {
            ValidationChangedEvent(val);

            if (UpdatePreviewChanged != null)
            {
                UpdatePreviewChangedEventArgs e = new UpdatePreviewChangedEventArgs(this.dataGrid.SelectedIndex);
                this.UpdatePreviewChanged(this, e);
            }
        }



        #endregion


        /// <summary>
        /// GetRowIndex sets rowindex to the selected index plus one, a trunk key, while
        /// DataGrid_BeginningEdit stores the zero-based row index; colindex is 1-based, to match
        /// GetColumnName.
        /// </summary>
        private int rowindex = 0; 
        private int colindex = 0;
        private void Init()
        {
            RefreshBinding();
        }

        private void RefreshBinding()
        {
            List<BridgeTrunk> datasource = bridgeDefinition.Trunks.Values.ToList();
            // The grid is bound to a list copy of the dictionary values, so changes to the
            // dictionary appear in the grid only when this method runs again.
            this.dataGrid.ItemsSource = null; ;
            this.dataGrid.ItemsSource = datasource;
        }

        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
        }

        /// <summary>
        /// With no selection this returns 0; keys written in this class start at 1, so the handlers
        /// that use it then leave every trunk unchanged.
        /// </summary>
        private int GetRowIndex()
        { 
            rowindex = dataGrid.SelectedIndex + 1;
            return rowindex;
        }


        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            colindex = e.Column.DisplayIndex + 1;
            rowindex = dataGrid.ItemContainerGenerator.IndexFromContainer(e.Row);
        }

        private void dataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
           
        }

        private object ExtractValue(int row, int col)
        {
            return (dataGrid.Items[row] as System.Data.DataRowView)[col];
        }

        private string GetColumnName(int col)
        {
            return dataGrid.Columns[col - 1].Header.ToString();
        }

        private void dataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            
        }

        private void DeleteElementToDataGrid()
        {
            // Nothing happens when no row is selected.
            if (dataGrid.SelectedIndex != -1)
            {
                foreach (BridgeTrunk item in dataGrid.SelectedItems)
                {
                    // Entries are removed from the dictionary, not the grid's bound list, so
                    // SelectedItems stays intact until RefreshBinding.
                    bridgeDefinition.Trunks.Remove(item.Key);
                }
                // The survivors are sorted by old key and re-added as 1..n after Clear so no key
                // collides; e.g. deleting key 2 from 1,2,3,4 leaves 1,2,3 in the same order.
                List<BridgeTrunk> remainingTrunks = bridgeDefinition.Trunks.Values.OrderBy(it => it.Key).ToList();
                bridgeDefinition.Trunks.Clear();
                int i = 1;
                foreach (BridgeTrunk item in remainingTrunks)
                {
                    item.Key = i++;
                    bridgeDefinition.Trunks.Add(item.Key, item);
                }
                RefreshBinding();
            }
        }

        private void AddElementToDataGrid()
        {
            try
            {
                IEnumerable<float> xKeys = bridgeDefinition.Trunks.Values.Select(item => item.X);

                float max;
                BridgeTrunk newItem;
                // With no trunks, the first one gets key 1, X 0 and type EsternaSinistra.
                if (xKeys.Count() == 0)
                {
                    max = 0;
                    newItem = new BridgeTrunk()
                    {
                        Key = 1,
                        Trunk = UtilityLibrary.Tipi.TrunkEnum.EsternaSinistra,
                        X = max,
                    };
                }
                else
                {
                    // Otherwise the new trunk sits 1000 past the largest X with the next key; e.g.
                    // X values 0, 1000 and 2500 give a new X of 3500.
                    max = xKeys.Max();
                    max += 1000;
                    newItem = new BridgeTrunk()
                    {
                        Key = bridgeDefinition.Trunks.Keys.Max() + 1,
                        Trunk = UtilityLibrary.Tipi.TrunkEnum.EsternaSinistra,
                        X = max,
                    };
                }

                bridgeDefinition.Trunks.Add(newItem.Key, newItem);

                RefreshBinding();
            }
            catch (Exception ex)
            {
                // Any exception is logged at medium level and swallowed, and the grid is not
                // rebound.
                Logger.Log(ex, DebugLevel.Medium);
            }
        }

        private void R_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            this.GetRowIndex();

            // R is written only when the key exists, and the grid is not rebound here.
            if (bridgeDefinition.Trunks.ContainsKey(rowindex))
            {
                bridgeDefinition.Trunks[rowindex].R = e.NewValue;
            }
        }

        private void X_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            this.GetRowIndex();

            if (bridgeDefinition.Trunks.ContainsKey(rowindex))
            {
                bridgeDefinition.Trunks[rowindex].X = e.NewValue;
            }

            // Every X change renumbers keys by ascending X, even when no trunk was updated; e.g.
            // trunks at 0, 1000 and 2000 with the first moved to 1500 become key 1 at 1000, key 2
            // at 1500, key 3 at 2000. OrderBy is stable, so equal X values keep their previous
            // order.
            List<BridgeTrunk> sortedTrunks = bridgeDefinition.Trunks.Values.OrderBy(it => it.X).ToList();
            bridgeDefinition.Trunks.Clear();
            int i = 1;
            foreach (BridgeTrunk item in sortedTrunks)
            {
                item.Key = i++;
                bridgeDefinition.Trunks.Add(item.Key, item);
            }

            RefreshBinding();
        }

        private void ComboBoxTrunk_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cb = sender as System.Windows.Controls.ComboBox;
            // A cleared combo box (index -1) is ignored.
            if (cb.SelectedIndex > -1)
            {
                this.GetRowIndex();

                if (bridgeDefinition.Trunks.ContainsKey(rowindex))
                {
                    // The combo box's position is stored directly as the trunk's index, and the
                    // grid is rebound only when the key was found.
                    bridgeDefinition.Trunks[rowindex].TrunkIndex = cb.SelectedIndex;

                    RefreshBinding();
                }
            }
        }


        #region Button Events

        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            this.AddElementToDataGrid();
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            this.DeleteElementToDataGrid();
        }

        #endregion
    }
}
