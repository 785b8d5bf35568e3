/*
 * A WPF user control for one bridge wizard step that edits a BridgeDefinition's load settings and
 * its list of Binary rows shown in a data grid. Init copies the definition's values into the
 * controls, and the handlers write user edits back into it. The add and delete buttons change the
 * Binaries collection through the definition, rebind the grid, restore a selection, push Width2
 * into the shared wizard model and raise UpdatePreviewChanged. Grid selection changes are reported
 * through SelectedElementEvent. The suspendEvents flag stops handlers that test it from writing
 * back while the code itself is changing controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonIDEControls.CustomStandard;
using ModelLibrary.Wizard.Bridge;
using ModelManagement.Mesher;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using ModelLibrary;
using System.Windows.Threading;
using EventLoggerAndDebug;
using Objects.Template;



namespace WindowsHistra.Wizard.Bridge2
{
    /// <summary>
    /// Interaction logic for WizardBridgeDefinitionTabThree.xaml
    /// </summary>
    public partial class WizardBridgeDefinitionTabThree : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Set true around programmatic control changes. Only the handlers that test it return
        /// early, and the combo box, velocity and vehicle-count handlers run regardless.
        /// </summary>
        bool suspendEvents = false;

        /// <summary>
        /// Assigned by Init. Every handler reads and writes values through this field.
        /// </summary>
        BridgeDefinition _definition;

        UserControlBridgeGeometryDefinition _myUserControlBridgeGeometryDefinition;

        SortedList<int, TemplateBase> _templates;

        TemplateBase _SchemaDefault;

        /// <summary>
        /// The flag is raised before InitializeComponent so that change events fired while the XAML
        /// loads are ignored. QuadLengthMax is set on the WallMesher type itself, so its value
        /// applies beyond this control.
        /// </summary>
        public WizardBridgeDefinitionTabThree(ref SortedList<int, TemplateBase> templates, BridgeDefinition definition, UserControlBridgeGeometryDefinition wb)
        {
            _templates = templates;
            suspendEvents = true;

            InitializeComponent();
            WallMesher.QuadLengthMax = definition.Nl;
            Init(definition);
            _myUserControlBridgeGeometryDefinition = wb;
            suspendEvents = false;
        }

        internal void Init(BridgeDefinition definition)
        {
            suspendEvents = true;
            _definition = definition;
            unitsControlVelocity.Value = _definition.Velocity;
            ComboBoxLineeTyp.SelectedIndex = _definition.LineaType;
            // Load names are appended to whatever the combo already holds. The selected index is
            // set afterwards so that it refers to the filled list.
            foreach (var s in _definition.VehicleLoads)
            {
                ComboBoxVehicleLoads.Items.Add(s);
            }
            ComboBoxVehicleLoads.SelectedIndex = _definition.VehicleLoad;
            // Index 1 means vehicle load and 0 means train load.
            // ComboBoxTrainLoad_SelectionChanged does not test suspendEvents, so a real index
            // change here also updates the visibility of StackPanelNumVehicles.
            if (_definition.IsVehicleLoad == true)
                ComboBoxTrainLoad.SelectedIndex=1;
            else
                ComboBoxTrainLoad.SelectedIndex = 0;
            UnitsControlNumVehicles.Value = _definition.NumVehicles;

            RefreshBinding();
            suspendEvents = false;
            
        }

                
        /// <summary>
        /// Clearing ItemsSource before reassigning it makes the grid rebuild its rows even when the
        /// collection instance is the same. It always leaves suspendEvents false, even when called
        /// from Init while the flag was set.
        /// </summary>
        private void RefreshBinding()
        {
            suspendEvents = true;
            dataGridBinary.ItemsSource = null;
            dataGridBinary.ItemsSource = _definition.Binaries;
            suspendEvents = false;
        }

        /// <summary>
        /// Does nothing when no row is selected. The selected items are copied into a list before
        /// removal, so the loop does not enumerate SelectedItems while the bound collection
        /// shrinks. ReorderId then renumbers the remaining rows.
        /// </summary>
        private void DeleteElementFromGrid()
        {
            if(dataGridBinary.SelectedIndex!=-1)
            {
                
                IList<Binary> yy = dataGridBinary.SelectedItems.Cast<Binary>().ToList();
                foreach (var item in yy)
                {
                    _definition.Binaries.Remove(item);
                }
                _definition.ReorderId();
                RefreshBinding();
            }
        }

        private void AddElementFromGrid(int i)
        {
            _definition.AddBinary(i);
        }

        /// <summary>
        /// The new row goes just below the selection. With row 2 selected it is inserted at 3, and
        /// with nothing selected (-1) it goes to 0. The new row is selected under suspendEvents, so
        /// SelectedElementEvent is not raised and dataGridSelectedIndex keeps its old value.
        /// Preview listeners get false from UpdateWidth, then true.
        /// </summary>
        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            int i = dataGridBinary.SelectedIndex + 1;
            AddElementFromGrid(i);
            RefreshBinding();
            
            suspendEvents = true;
            dataGridBinary.SelectedIndex = i;
            suspendEvents = false;
            if (dataGridBinary.SelectedItem != null)
            {
                dataGridBinary.ScrollIntoView(dataGridBinary.SelectedItem);
            }
            UpdateWidth();
          
            UpdatePreviewChangedEvent(true);
        }

        /// <summary>
        /// After deletion the row above is selected. Deleting row 3 selects row 2, and deleting row
        /// 0, or having no selection (-1), selects 0. That first selection is not suspended, so it
        /// may raise SelectedElementEvent. Positions and ids are then recomputed, and the grid is
        /// rebound and reselected silently so that it shows the updated values.
        /// </summary>
        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {


            int i = dataGridBinary.SelectedIndex;
            DeleteElementFromGrid();
            RefreshBinding();
            
            i = Math.Max(0, i - 1);
            dataGridBinary.SelectedIndex = i;
            if (dataGridBinary.SelectedItem != null)
            {
                dataGridBinary.ScrollIntoView(dataGridBinary.SelectedItem);
            }
            UpdateWidth();
            _definition.UpdateBinaryPositions();
            _definition.ReorderId();
            suspendEvents = true;
            dataGridBinary.ItemsSource = null;
            dataGridBinary.ItemsSource = _definition.Binaries;
            dataGridBinary.SelectedIndex = i;
            suspendEvents = false;

            UpdatePreviewChangedEvent(true);
        }

        /// <summary>
        /// Copies Width2 into every Span (W), Abutment and Pier (w2) in the shared wizard DataList
        /// and leaves other element types unchanged. It raises a preview update with false.
        /// </summary>
        private void UpdateWidth()
        {
            //aggiorno le larghezze se cambio il numero di corsie
            foreach (var dato in ModelLibrary.Model.wizardBridge.DataList)
            {
                if (dato is Span)
                {
                    Span t = (Span)dato;
                    t.W = _definition.Width2;
                }
                else if (dato is Abutment)
                {
                    Abutment t = (Abutment)dato;
                    t.w2 = _definition.Width2;
                }
                else if (dato is Pier)
                {
                    Pier t = (Pier)dato;
                    t.w2 = _definition.Width2;
                }
            }
            UpdatePreviewChangedEvent(false);
        }

        /// <summary>
        /// The grid index addresses Binaries directly through ElementAt. This matches because the
        /// grid is bound to that same collection in the same order.
        /// </summary>
        private void UnitsControlBinaryPosition_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            
            if (dataGridBinary.SelectedIndex != -1)
            {
                UnitsControl uc = sender as UnitsControl;
                _definition.Binaries.ElementAt(dataGridBinary.SelectedIndex).Position = uc.Value;
                RefreshBinding();
                UpdatePreviewChangedEvent(true);
            }
        }

        /// <summary>
        /// The selected grid row index is also used to address wn, so wn must have an element at
        /// every index the grid can select.
        /// </summary>
        private void UnitsControlHeightCorsia_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            
            if (dataGridBinary.SelectedIndex != -1)
            {
                UnitsControl uc = sender as UnitsControl;
                _definition.wn.ElementAt(dataGridBinary.SelectedIndex).Height = uc.Value;
                RefreshBinding();
                UpdatePreviewChangedEvent(true);
            }
        }

        /// <summary>
        /// This runs on every text change. When CheckSameName reports a clash, a message is shown
        /// and the Binary keeps its previous name, even though the box still shows the typed text.
        /// </summary>
        private void TextBox_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            
            if (dataGridBinary.SelectedIndex != -1)
            {
                TextBox t = sender as TextBox;
                if (_definition.CheckSameName(t.Text, true, dataGridBinary.SelectedIndex))
                {
                    EventLoggerAndDebug.MessageBoxWindow.Show("This name (" + t.Text + ") is yet used. Please use an other name for this lane", UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK, 0, 0);
                    return;
                }
                _definition.Binaries.ElementAt(dataGridBinary.SelectedIndex).Name = t.Text;
            }
        }

        /// <summary>
        /// Writes the text into the wn element at the selected row index, with no rebind or preview
        /// update.
        /// </summary>
        private void TextBox_TextChanged_2(object sender, TextChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            
            if (dataGridBinary.SelectedIndex != -1)
            {
                TextBox t = sender as TextBox;
                _definition.wn.ElementAt(dataGridBinary.SelectedIndex).Description = t.Text;
            }
        }

        /// <summary>
        /// The event is raised only when the index differs from the last reported one. Selections
        /// made under suspendEvents are not recorded, so the next user selection is compared with
        /// the last value actually reported.
        /// </summary>
        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            
            if (dataGridBinary.SelectedIndex != dataGridSelectedIndex)
            {
                dataGridSelectedIndex = dataGridBinary.SelectedIndex;
                Raise_SelectedElementEvent(dataGridBinary.SelectedIndex);
            }
        }

        /// <summary>
        /// Stores the box state on the wn element for the selected row and requests a preview
        /// refresh without rebinding the grid.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            
            if (dataGridBinary.SelectedIndex != -1)
            {
                CheckBox t = sender as CheckBox;
                _definition.wn.ElementAt(dataGridBinary.SelectedIndex).AllowVehicle = t.IsChecked.Value;
                UpdatePreviewChangedEvent(true);
            }
        }

        #region cambio nome dgrid

        private void dataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
        }

        private void dataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
        }
        #endregion


        /// <summary>
        /// Clearing the selection is not suspended. If a row was selected,
        /// dataGrid_SelectionChanged reports -1 through SelectedElementEvent.
        /// </summary>
        private void dataGrid_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            dataGridBinary.SelectedIndex = -1;
        }

        private void dataGrid_PreviewTouchMove(object sender, TouchEventArgs e)
        {
            
        }

        private void dataGrid_PreviewStylusMove(object sender, StylusEventArgs e)
        {
            
        }        
        

        /// <summary>
        /// UpdateWidth sends NuovoValore as false, and row additions, deletions and edits send
        /// true.
        /// </summary>
        public class UpdatePreviewChangedEventArgs : EventArgs
        {

            public bool NuovoValore;

            public UpdatePreviewChangedEventArgs(bool val)
            {
                NuovoValore = val;
            }
        }

        public delegate void UpdatePreviewChangedEventHandler(object sender, UpdatePreviewChangedEventArgs e);

        public event UpdatePreviewChangedEventHandler UpdatePreviewChanged;

        /// <summary>
        /// Raised only when there is at least one subscriber.
        /// </summary>
        protected virtual void UpdatePreviewChangedEvent(bool val)
        {

            if (UpdatePreviewChanged != null)
            {
                UpdatePreviewChangedEventArgs e = new UpdatePreviewChangedEventArgs(val);
                UpdatePreviewChanged(this, e);
                e = null;
            }
        }
        

        //******EVENTO SELECT ELEMENT
        int dataGridSelectedIndex = -1;
        /// <summary>
        /// Carries the grid row index, with -1 when nothing is selected.
        /// </summary>
        public class SelectedElementEventArgs : EventArgs
        {
            public SelectedElementEventArgs(int s)
                : base()
            {
                SelectedItem = s;
            }

            public int SelectedItem { get; set; }
        }

        public delegate void SelectedElementEventHandler(object sender, SelectedElementEventArgs e);
        public event SelectedElementEventHandler SelectedElementEvent;

        private void Raise_SelectedElementEvent(int s)
        {
            if (SelectedElementEvent != null)
            {
                SelectedElementEventArgs eventArgs = new SelectedElementEventArgs(s);
                SelectedElementEvent(this, eventArgs);
            }
        }
        internal void SetActualCrossSectionSelectedIndex(int actualSectionSelectedIndex)
        {

        }

        /// <summary>
        /// Like the other combo handlers, this does not test suspendEvents. It also runs while Init
        /// sets the index and writes that index straight back.
        /// </summary>
        private void ComboBoxVehicleLoads_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _definition.VehicleLoad = ComboBoxVehicleLoads.SelectedIndex;
        }

        /// <summary>
        /// Index 0 turns vehicle load off and hides the vehicle count panel. Any other index turns
        /// it on and shows the panel.
        /// </summary>
        private void ComboBoxTrainLoad_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboBoxTrainLoad.SelectedIndex == 0)
            {
                _definition.IsVehicleLoad = false;
                StackPanelNumVehicles.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                _definition.IsVehicleLoad = true;
                StackPanelNumVehicles.Visibility = System.Windows.Visibility.Visible;
            }
        }



        /// <summary>
        /// The cast truncates toward zero, so a value of 2.7 is stored as 2.
        /// </summary>
        private void UnitsControlNumVehicles_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            _definition.NumVehicles = (int)UnitsControlNumVehicles.Value;
        }

      
        private void unitsControlVelocity_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            _definition.Velocity = unitsControlVelocity.Value;
        }

        /// <summary>
        /// Stores the raw index, so clearing the selection stores -1.
        /// </summary>
        private void ComboBoxLineeTyp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _definition.LineaType = ComboBoxLineeTyp.SelectedIndex;
        }


    }
}
