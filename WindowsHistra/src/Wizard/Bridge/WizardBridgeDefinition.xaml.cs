/*
 * Edits one bridge definition in a WPF control. It covers the deck width, the width at impost
 * level, the mesh values Nl and Nt, the inclination angle and the slope, and a grid of lanes
 * (Corsia) held in the definition's wn list, plus either rail load settings or road group and
 * schema checkboxes depending on IsRailBridge. The constructor and Init copy the definition into
 * the controls while suspendEvents is set, so handlers that check the flag ignore those
 * programmatic changes; later user edits are written straight back into the definition. Grid
 * operations change wn, call ReorderId and rebind through RefreshBinding, while width changes are
 * pushed into the Span, Abutment and Pier elements of Model.wizardBridge.DataList. Listeners learn
 * of changes through UpdatePreviewChanged and SelectedElementEvent.
 */
using ModelLibrary;
using ModelLibrary.Wizard.Bridge;
using Objects.Template;
using ResourcesManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using WindowsHistra.Wizard.Bridge.Geometry_Definition;

namespace WindowsHistra.Wizard.Bridge
{
    public partial class WizardBridgeDefinition : UserControl
    {
        /// <summary>
        /// The definition being edited; it is a reference type (it is cast with as below), so every
        /// handler changes the caller's object directly.
        /// </summary>
        private BridgeDefinition _definition;
        /// <summary>
        /// Geometry control whose tab is refreshed with updateTab(false) when the impost width
        /// changes; it is assigned after Init and is checked for null before use.
        /// </summary>
        private UserControlBridgeGeometryDefinition _myUserControlBridgeGeometryDefinition;
        private SortedList<int, TemplateBase> _templates;
        private TemplateBase _SchemaDefault;

        public delegate void UpdatePreviewChangedEventHandler(object sender, UpdatePreviewChangedEventArgs e);

        public delegate void SelectedElementEventHandler(object sender, SelectedElementEventArgs e);

        /// <summary>
        /// Payload for UpdatePreviewChanged; every raise in this control passes true.
        /// </summary>
        public class UpdatePreviewChangedEventArgs : EventArgs
        {
            public bool NuovoValore;

            public UpdatePreviewChangedEventArgs(bool val)
            {
                NuovoValore = val;

            }
        }

        public event UpdatePreviewChangedEventHandler UpdatePreviewChanged;

        /// <summary>
        /// Raises only when there are subscribers, so calling it with no listeners does nothing.
        /// </summary>
        protected virtual void UpdatePreviewChangedEvent(bool val)
        {
            if (UpdatePreviewChanged != null)
            {
                UpdatePreviewChangedEventArgs e = new UpdatePreviewChangedEventArgs(val);
                UpdatePreviewChanged(this, e);

            }
        }

        public event SelectedElementEventHandler SelectedElementEvent;

        /// <summary>
        /// Reports a grid row index to listeners; the value is -1 when the selection was cleared.
        /// </summary>
        private void Raise_SelectedElementEvent(int s)
        {
            if (SelectedElementEvent != null)
            {
                SelectedElementEvent(this, new SelectedElementEventArgs(s));
            }
        }

        public class SelectedElementEventArgs : EventArgs
        {
            public int SelectedItem { get; set; }

            public SelectedElementEventArgs(int s)
            {
                SelectedItem = s;
            }
        }

        /// <summary>
        /// Last row index reported through SelectedElementEvent, starting at -1, so that a
        /// selection event fires only when the index really changes.
        /// </summary>
        int dataGridSelectedIndex = -1;

        /// <summary>
        /// QuadLengthMax is set from Nl before the controls are filled, so the shared mesher
        /// matches the definition from the start. suspendEvents is set before InitializeComponent
        /// because XAML setup can fire value handlers while _definition is still null; handlers
        /// that check the flag return early instead of dereferencing it.
        /// </summary>
        public WizardBridgeDefinition(ref SortedList<int, TemplateBase> templates, BridgeDefinition definition, UserControlBridgeGeometryDefinition wb)
        {
            _templates = templates;

            suspendEvents = true;

            InitializeComponent();

            ModelManagement.Mesher.WallMesher.QuadLengthMax = definition.Nl; // aggiornamento mesh parametro

            // Init clears suspendEvents when it finishes, so the flag is already false when the
            // geometry control is stored below.
            Init(definition);

            _myUserControlBridgeGeometryDefinition = wb;

            suspendEvents = false;
        }

        /// <summary>
        /// Copies the definition into the controls. When the impost width is not custom, it is
        /// forced equal to the deck width (for example Width 800 gives WidthTopPile 800) and its
        /// box is made read-only. Rail bridges hide the road column and panel and fill the vehicle
        /// combos; road bridges restore the group action flags and derive the schema checkboxes
        /// from the lanes.
        /// </summary>
        private void Init(BridgeDefinition definition)
        {
            suspendEvents = true;

            _definition = definition;



            UnitsControlWidth.Value = _definition.Width;
            CheckBoxWidth.IsChecked = _definition.IsWidthTopPileCustom;

            if (!_definition.IsWidthTopPileCustom)
            {
                _definition.WidthTopPile = _definition.Width;
            }
            UnitsControlWidthBottom.Value = _definition.WidthTopPile;

            UnitsControlWidthBottom.IsReadOnly = !_definition.IsWidthTopPileCustom;

            UnitsControlNl.Value = _definition.Nl;
            UnitsControlNt.Value = _definition.Nt;

            UnitsControlInclinationAngle.Value = _definition.InclinationAngle;
            UnitsControlSlope.Value = _definition.Slope;

            if (_definition.IsRailBridge())
            {
                Col3.Width = new GridLength(0, GridUnitType.Star);
                BorderRoad.Visibility = Visibility.Hidden;
                InitComboBoxVehicleLoad();
                if (_definition.IsVehicleLoad)
                {
                    // Train load combo: index 1 stands for vehicle load and index 0 for none,
                    // matching ComboBoxTrainLoad_SelectionChanged.
                    ComboBoxTrainLoad.SelectedIndex = 1;
                    StackPanelNumVehicles.Visibility = Visibility.Visible;
                }
                else
                {
                    ComboBoxTrainLoad.SelectedIndex = 0;
                    StackPanelNumVehicles.Visibility = Visibility.Hidden;
                }
                BorderRoad.Visibility = Visibility.Hidden;
                BorderRFI.Visibility = Visibility.Visible;
                UnitsControlNumVehicles.Value = _definition.NumVehicles;

            }
            else
            {
                CheckBoxRoadGroupAction1.IsChecked = _definition.RoadGroupAction1;
                CheckBoxRoadGroupAction2a.IsChecked = _definition.RoadGroupAction2a;
                CheckBoxRoadGroupAction3.IsChecked = _definition.RoadGroupAction3;
                CheckBoxRoadGroupAction4.IsChecked = _definition.RoadGroupAction4;
                BorderRoad.Visibility = Visibility.Visible;
                BorderRFI.Visibility = Visibility.Hidden;
                // Schema 1 counts a lane when the sum of its area key and vehicle key is above
                // zero; for example keys 0 and 2 give 2, so the checkbox is ticked. Schemas 2 to 5
                // test a single key each.
                var LineSchema1 = _definition.wn.Where(w => w.LaneLoadsSchema1 + w.LaneLoadsSchema1Vehicle > 0);
                var LineSchema2 = _definition.wn.Where(w => w.LaneLoadsSchema2 > 0);
                var LineSchema3 = _definition.wn.Where(w => w.LaneLoadsSchema3 > 0);
                var LineSchema4 = _definition.wn.Where(w => w.LaneLoadsSchema4 > 0);
                var LineSchema5 = _definition.wn.Where(w => w.LaneLoadsSchema5 > 0);

                CheckBoxRoadSchema1.IsChecked = LineSchema1.Count() > 0;
                CheckBoxRoadSchema2.IsChecked = LineSchema2.Count() > 0;
                CheckBoxRoadSchema3.IsChecked = LineSchema3.Count() > 0;
                CheckBoxRoadSchema4.IsChecked = LineSchema4.Count() > 0;
                CheckBoxRoadSchema5.IsChecked = LineSchema5.Count() > 0;
            }


            // Binds the grid last, so column visibility already reflects the schema checkboxes set
            // above.
            RefreshBinding();

            suspendEvents = false;
        }

        /// <summary>
        /// Rebuilds the vehicle load combo from VehicleLoads and selects the stored VehicleLoad
        /// index; it does nothing for road bridges. If clearing the items resets the selection to
        /// -1, the -1 check in ComboBoxVehicleLoads_SelectionChanged keeps the stored index from
        /// being overwritten.
        /// </summary>
        internal void InitComboBoxVehicleLoad()
        {
            if (_definition.IsRailBridge())
            {

                ComboBoxVehicleLoads.Items.Clear();
                foreach (var Load in _definition.VehicleLoads)
                {
                    ComboBoxVehicleLoads.Items.Add(Load);
                }
                ComboBoxVehicleLoads.SelectedIndex = _definition.VehicleLoad;

            }

        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so the impost-width control is checked only when the deck
        /// width passes, and message describes the first failure found.
        /// </summary>
        internal bool IsValid(out string message)
        {
            message = "";
            return UnitsControlWidth.GetIsValid("Width", ref message)
                && UnitsControlWidthBottom.GetIsValid("Width at impost level", ref message);
        }

        /// <summary>
        /// Chooses the mode from the global Model wizard type, not from _definition.Wizard. In
        /// Bridge mode the train column is hidden and each schema column follows its checkbox:
        /// Collapsed removes the column's space. In other modes the train column is shown and the
        /// schema columns are Hidden.
        /// </summary>
        private void ShowColumns()
        {
            if (Model.GetIstance().Wizard == WizardEnum.Bridge)
            {
                TrainLoadColumn.Visibility = Visibility.Hidden;
                RoadSchema1Column.Visibility = CheckBoxRoadSchema1.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                RoadSchema2Column.Visibility = CheckBoxRoadSchema2.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                RoadSchema3Column.Visibility = CheckBoxRoadSchema3.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                RoadSchema4Column.Visibility = CheckBoxRoadSchema4.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                RoadSchema5Column.Visibility = CheckBoxRoadSchema5.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                TrainLoadColumn.Visibility = Visibility.Visible;
                RoadSchema1Column.Visibility = Visibility.Hidden;
                RoadSchema2Column.Visibility = Visibility.Hidden;
                RoadSchema3Column.Visibility = Visibility.Hidden;
                RoadSchema4Column.Visibility = Visibility.Hidden;
                RoadSchema5Column.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Clearing ItemsSource before setting it forces the grid to rebuild even when wn is the
        /// same list instance. The flag hides the resulting selection changes from
        /// dataGrid_SelectionChanged, but it is left false afterwards even if a caller had set it.
        /// </summary>
        private void RefreshBinding()
        {
            ShowColumns();
            suspendEvents = true;
            dataGrid.ItemsSource = null;
            dataGrid.ItemsSource = _definition.wn;
            suspendEvents = false;
        }

        /// <summary>
        /// Removes every selected lane, which allows multi-row delete, then renumbers the rest with
        /// ReorderId before rebinding.
        /// </summary>
        private void DeleteElementFromGrid()
        {
            if (dataGrid.SelectedIndex != -1)
            {
                foreach (Corsia cor in dataGrid.SelectedItems)
                {
                    _definition.wn.Remove(cor);
                }

                _definition.ReorderId();
                RefreshBinding();
            }
        }

        /// <summary>
        /// Finds the first unused name of the form ComponentN, compared without regard to case:
        /// with Component1 and Component2 present it picks Component3. It then inserts a lane at i
        /// with width 150 and the name also used as description, using the constructor overload
        /// that matches the wizard type. Exceptions are logged and not rethrown, so the caller
        /// still rebinds.
        /// </summary>
        private void AddElementFromGrid(int i)
        {
            try
            {
                int code = 1;
                string name = "Component" + code;
                while (CheckSameName(name))
                {
                    code++;
                    name = "Component" + code;
                }
                if (_definition.Wizard == WizardEnum.Bridge)
                {

                    _definition.wn.Insert(i, new Corsia(i, name, 150, name, 0, 0, 0, 0));
                }
                else
                {
                    _definition.wn.Insert(i, new Corsia(i, name, 150, name, false, 0));
                }
                _definition.ReorderId();


            }
            catch (Exception ex) { EventLoggerAndDebug.Logger.Log(ex, EventLoggerAndDebug.DebugLevel.Error); }


        }

        /// <summary>
        /// Compares names after ToLower. With ExcludeCurrentSelected, the lane whose Key equals the
        /// selected row index is skipped, which treats Key as the row position.
        /// </summary>
        private bool CheckSameName(string name, bool ExcludeCurrentSelected = false)
        {
            name = name.ToLower();
            int nElementi;

            if (ExcludeCurrentSelected)
            {
                nElementi = _definition.wn.Where(x => x.Name.ToLower() == name && x.Key != dataGrid.SelectedIndex).Count();
            }
            else
            {
                nElementi = _definition.wn.Where(x => x.Name.ToLower() == name).Count();
            }


            return (nElementi > 0);
        }

        /// <summary>
        /// Inserts after the selected row; with no selection the index is -1 + 1 = 0, so the new
        /// lane goes to the top.
        /// </summary>
        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            int index = dataGrid.SelectedIndex + 1;
            AddElementFromGrid(index);
            RefreshBinding();

            // The new row is selected under suspendEvents, so no SelectedElementEvent is raised
            // for it.
            suspendEvents = true;
            dataGrid.SelectedIndex = index; // Come se avessi cliccato su dataGrid
            suspendEvents = false;

            if (dataGrid.SelectedItem != null)
                dataGrid.ScrollIntoView(dataGrid.SelectedItem);

            // Adding a lane can change the deck width, so the width controls and the element
            // widths are brought up to date before the preview is requested.
            UpdateWidth(true);

            UpdatePreviewChangedEvent(true);
        }

        /// <summary>
        /// After a delete, the row above the old selection is selected: deleting row 3 selects row
        /// 2, and Math.Max turns row 0, or no selection (-1), into row 0. This selection is not
        /// suspended, so SelectedElementEvent can fire.
        /// </summary>
        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            int index = dataGrid.SelectedIndex;
            DeleteElementFromGrid();
            RefreshBinding();
            index = Math.Max(0, index - 1);

            dataGrid.SelectedIndex = index;

            if (dataGrid.SelectedItem != null)
                dataGrid.ScrollIntoView(dataGrid.SelectedItem);

            UpdateWidth(true);

            UpdatePreviewChangedEvent(true);
        }

        /// <summary>
        /// Shows _definition.Width as it stands; the value is read here, not computed. Without a
        /// custom impost width, WidthTopPile follows Width and its box is locked; with one, the box
        /// is unlocked and the stored value is kept.
        /// </summary>
        private void UpdateWidth(bool UpdateSchema)
        {
            UnitsControlWidth.Value = _definition.Width;
            if (!CheckBoxWidth.IsChecked.Value)
            {
                _definition.WidthTopPile = _definition.Width;

                UnitsControlWidthBottom.MinValue = _definition.WidthTopPile;

                UnitsControlWidthBottom.Value = _definition.WidthTopPile;
                UnitsControlWidthBottom.IsReadOnly = true;
            }
            else
            {
                UnitsControlWidthBottom.IsReadOnly = false;
            }

            // Pushes the impost width into the model elements: W for each Span and w2 for each
            // Abutment and Pier.
            foreach (var el in Model.wizardBridge.DataList)
            {
                if (el is Span)
                {
                    ((Span)el).W = _definition.WidthTopPile;
                }
                else if (el is Abutment)
                {
                    ((Abutment)el).w2 = _definition.WidthTopPile;
                }
                else if (el is Pier)
                {
                    ((Pier)el).w2 = _definition.WidthTopPile;
                }
            }

            // The minimum and tooltip, in cm, are set in both branches, so the impost width can
            // never be entered below the deck width.
            UnitsControlWidthBottom.ToolTip = "Width should be larger than " + _definition.Width + " cm";
            UnitsControlWidthBottom.MinValue = _definition.Width;

        }

        /// <summary>
        /// Writes the new width to the lane at the selected row position through ElementAt, then
        /// calls UpdateWidth so the deck and element widths follow the change.
        /// </summary>
        private void UnitsControlWidthCorsia_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            if (dataGrid.SelectedIndex != -1)
            {
                CommonIDEControls.CustomStandard.UnitsControl UnitsControlCorsia = (CommonIDEControls.CustomStandard.UnitsControl)sender;
                _definition.wn.ElementAt(dataGrid.SelectedIndex).Width = UnitsControlCorsia.Value;
                UpdateWidth(false);

                UpdatePreviewChangedEvent(true);
            }
        }

        /// <summary>
        /// Height does not affect the widths, so only the preview is requested.
        /// </summary>
        private void UnitsControlHeightCorsia_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            if (dataGrid.SelectedIndex != -1)
            {
                CommonIDEControls.CustomStandard.UnitsControl UnitsControlCorsia = (CommonIDEControls.CustomStandard.UnitsControl)sender;
                _definition.wn.ElementAt(dataGrid.SelectedIndex).Height = UnitsControlCorsia.Value;
                UpdatePreviewChangedEvent(true);
            }
        }

        /// <summary>
        /// Writes to the lane of the grid's current cell, not the selected index. The Contains
        /// check skips items no longer in wn after a rebind, and no preview event is raised for
        /// text edits.
        /// </summary>
        private void TextBox_TextChanged_1(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            if (!dataGrid.CurrentCell.IsValid) return;

            Corsia c = (Corsia)dataGrid.CurrentCell.Item;
            if (c != null)
                if (_definition.wn.Contains(c))
                {
                    TextBox text = sender as TextBox;
                    c.Name = text.Text;
                }
        }

        private void TextBox_TextChanged_2(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            if (!dataGrid.CurrentCell.IsValid) return;

            Corsia c = (Corsia)dataGrid.CurrentCell.Item;
            if (c != null)
                if (_definition.wn.Contains(c))
                {
                    TextBox text = sender as TextBox;
                    c.Description = text.Text;
                }
        }

        /// <summary>
        /// Has no suspendEvents check, so it also runs while the grid is being bound and stores the
        /// combo's current key on the lane.
        /// </summary>
        private void ComboMaterials1_SelectionChanged(object sender, CommonIDEControls.ComboMaterials.LoadComboBoxSelectionChangeEventArgs e)
        {
            if (!dataGrid.CurrentCell.IsValid) return;

            Corsia c = (Corsia)dataGrid.CurrentCell.Item;
            if (c != null)
                if (_definition.wn.Contains(c))
                {
                    c.MaterialKey = e.NuovoValore.Key;
                }
        }

        /// <summary>
        /// Schema 1 has two combos: IsAreaLoad chooses whether the area key or the vehicle key is
        /// stored. The lane's SetAllowVehicleRoadBridge is then called, as it is for schemas 2 to
        /// 4.
        /// </summary>
        private void ComboLaneLoadsSchema1_LoadComboSelectionChange(object sender, CommonIDEControls.ComboLaneLoadsSchema1.LoadComboBoxSelectionChangeEventArgs e)
        {
            if (!dataGrid.CurrentCell.IsValid) return;

            Corsia c = (Corsia)dataGrid.CurrentCell.Item;
            if (c != null)
            {
                if (_definition.wn.Contains(c))
                {
                    if (e.IsAreaLoad)
                    {
                        c.LaneLoadsSchema1 = e.NuovoValore.Key;
                    }
                    else
                    {
                        c.LaneLoadsSchema1Vehicle = e.NuovoValore.Key;
                    }
                    c.SetAllowVehicleRoadBridge();
                }

            }
        }

        private void ComboLaneLoadsSchema2_LoadComboSelectionChange(object sender, CommonIDEControls.ComboLaneLoadsSchema2.LoadComboBoxSelectionChangeEventArgs e)
        {
            if (!dataGrid.CurrentCell.IsValid) return;

            Corsia c = (Corsia)dataGrid.CurrentCell.Item;
            if (c != null)
                if (_definition.wn.Contains(c))
                {
                    c.LaneLoadsSchema2 = e.NuovoValore.Key;
                    c.SetAllowVehicleRoadBridge();
                }
        }

        private void ComboLaneLoadsSchema3_LoadComboSelectionChange(object sender, CommonIDEControls.ComboLaneLoadsSchema2.LoadComboBoxSelectionChangeEventArgs e)
        {
            if (!dataGrid.CurrentCell.IsValid) return;

            Corsia c = (Corsia)dataGrid.CurrentCell.Item;
            if (c != null)
                if (_definition.wn.Contains(c))
                {
                    c.LaneLoadsSchema3 = e.NuovoValore.Key;
                    c.SetAllowVehicleRoadBridge();
                }
        }

        private void ComboLaneLoadsSchema4_LoadComboSelectionChange(object sender, CommonIDEControls.ComboLaneLoadsSchema2.LoadComboBoxSelectionChangeEventArgs e)
        {
            if (!dataGrid.CurrentCell.IsValid) return;

            Corsia c = (Corsia)dataGrid.CurrentCell.Item;
            if (c != null)
                if (_definition.wn.Contains(c))
                {
                    c.LaneLoadsSchema4 = e.NuovoValore.Key;
                    c.SetAllowVehicleRoadBridge();
                }
        }

        /// <summary>
        /// Unlike schemas 1 to 4, this handler does not call SetAllowVehicleRoadBridge after
        /// storing the key.
        /// </summary>
        private void ComboLaneLoadsSchema5_LoadComboSelectionChange(object sender, CommonIDEControls.ComboLaneLoadsSchema5.LoadComboBoxSelectionChangeEventArgs e)
        {
            if (!dataGrid.CurrentCell.IsValid) return;

            Corsia c = (Corsia)dataGrid.CurrentCell.Item;
            if (c != null)
                if (_definition.wn.Contains(c))
                {
                    c.LaneLoadsSchema5 = e.NuovoValore.Key;
                }
        }

        /// <summary>
        /// Reports only real index changes, including a change to -1 when the selection is cleared.
        /// Suppressed changes do not update dataGridSelectedIndex, so the next user selection is
        /// compared with the last index that was reported.
        /// </summary>
        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            if (dataGrid.SelectedIndex != dataGridSelectedIndex)
            {
                dataGridSelectedIndex = dataGrid.SelectedIndex;
                Raise_SelectedElementEvent(dataGrid.SelectedIndex);
            }
        }

        /// <summary>
        /// Moves the selected lane up by swapping its Key with the row above, then rebuilds wn
        /// sorted by Key. For row 2, that row's Key becomes 1 and row 1's becomes 2, so sorting
        /// swaps them. This relies on Keys matching positions before the swap.
        /// </summary>
        private void ButtonUp_Click(object sender, RoutedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            int index = dataGrid.SelectedIndex;
            if (dataGrid.SelectedIndex != -1)
                if (dataGrid.SelectedIndex != 0)
                {
                    // wn is replaced by a new list below, so the grid is unbound first.
                    dataGrid.ItemsSource = null;

                    _definition.wn.ElementAt(index).Key = index - 1;
                    _definition.wn.ElementAt(index - 1).Key = index;

                    // reorder dataGrid
                    var sortedOrderByKey = _definition.wn.OrderBy(x => x.Key);
                    _definition.wn = sortedOrderByKey.ToList();

                    _definition.ReorderId();
                    RefreshBinding();

                    // Set without suspendEvents, so the moved row is reported through
                    // SelectedElementEvent.
                    dataGrid.SelectedIndex = index - 1;

                }
        }

        /// <summary>
        /// Mirror of ButtonUp_Click; the last row cannot move down (index Items.Count - 1).
        /// </summary>
        private void ButtonDown_Click(object sender, RoutedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }

            int index = dataGrid.SelectedIndex;

            if (dataGrid.SelectedIndex != -1)
                if (dataGrid.SelectedIndex != dataGrid.Items.Count - 1)
                {
                    dataGrid.ItemsSource = null;
                    _definition.wn.ElementAt(index).Key = index + 1;
                    _definition.wn.ElementAt(index + 1).Key = index;

                    // reorder dataGrid
                    var sortedOrderByKeyINC = _definition.wn.OrderBy(x => x.Key);
                    _definition.wn = sortedOrderByKeyINC.ToList();

                    _definition.ReorderId();
                    RefreshBinding();

                    // Here the new selection is suppressed, so no SelectedElementEvent is raised,
                    // unlike in ButtonUp_Click.
                    suspendEvents = true;
                    dataGrid.SelectedIndex = index + 1;
                    suspendEvents = false;
                }

        }

        /// <summary>
        /// Updates only the minimum of the impost width box, using the stored _definition.Width;
        /// the edited value is not written back to the definition here.
        /// </summary>
        private void UnitsControlWidth_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            UnitsControlWidthBottom.MinValue = _definition.Width;
        }

        /// <summary>
        /// Stores the new impost width, then for each Span reads the BridgeDefinition at
        /// DataList[0] and copies its WidthTopPile into W, refreshing the geometry tab once per
        /// Span. If element 0 is not a BridgeDefinition, the spans are left unchanged. Abutments
        /// and piers are not updated here, unlike in UpdateWidth.
        /// </summary>
        private void UnitsControlWidthBottom_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {

            _definition.WidthTopPile = UnitsControlWidthBottom.Value;

            foreach (var el in Model.wizardBridge.DataList)
            {
                if (el is Span)
                {
                    Span s = el as Span;
                    BridgeDefinition def = Model.wizardBridge.DataList.ElementAt(0) as BridgeDefinition;
                    if (def != null)
                    {
                        s.W = def.WidthTopPile;
                        if (_myUserControlBridgeGeometryDefinition != null)
                            _myUserControlBridgeGeometryDefinition.updateTab(false);
                    }
                }
            }
        }

        /// <summary>
        /// True while this control itself changes controls or the grid; handlers that check it
        /// return at once. Not every handler checks it.
        /// </summary>
        bool suspendEvents;
        /// <summary>
        /// The value is converted to int, rounding halves to even (2.5 gives 2), and written to the
        /// shared mesher first, then copied back so the definition and the mesher hold the same
        /// integer.
        /// </summary>
        private void UnitsControlNl_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            ModelManagement.Mesher.WallMesher.QuadLengthMax = Convert.ToInt32(UnitsControlNl.Value); // aggiornamento mesh parametro
            _definition.Nl = ModelManagement.Mesher.WallMesher.QuadLengthMax;
        }

        /// <summary>
        /// Same conversion as Nl, with rounding halves to even, but the mesher is not touched.
        /// </summary>
        private void UnitsControlNt_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            _definition.Nt = Convert.ToInt32(UnitsControlNt.Value);
        }

        /// <summary>
        /// Sets AllowVehicle on the current cell's lane. suspendEvents is held while the preview is
        /// raised, so handlers that check it ignore any changes the listeners make.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            if (!dataGrid.CurrentCell.IsValid) return;

            Corsia c = (Corsia)dataGrid.CurrentCell.Item;
            if (c != null)
                if (_definition.wn.Contains(c))
                {
                    suspendEvents = true;
                    CheckBox check = sender as CheckBox;
                    c.AllowVehicle = check.IsChecked.Value;

                    UpdatePreviewChangedEvent(true);
                    suspendEvents = false;
                }
        }

        private void dataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {

        }

        private void dataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
        }

        /// <summary>
        /// Scrolling clears the selection, which is reported as -1 through
        /// dataGrid_SelectionChanged if a row was selected.
        /// </summary>
        private void dataGrid_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            dataGrid.SelectedIndex = -1;
        }

        private void dataGrid_PreviewTouchMove(object sender, System.Windows.Input.TouchEventArgs e)
        {

        }

        private void dataGrid_PreviewStylusMove(object sender, System.Windows.Input.StylusEventArgs e)
        {

        }

        /// <summary>
        /// Reads IsChecked.Value, so it stores the right state whichever checkbox event it is wired
        /// to; UpdateWidth then locks or unlocks the impost width and resynchronises it.
        /// </summary>
        private void CheckBoxWidthTopPileCustom_Checked(object sender, RoutedEventArgs e)
        {
            _definition.IsWidthTopPileCustom = CheckBoxWidth.IsChecked.Value;
            UpdateWidth(false);

        }

        /// <summary>
        /// Angle and slope are stored directly, with no suspendEvents check.
        /// </summary>
        private void UnitsControlInclinationAngle_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            _definition.InclinationAngle = UnitsControlInclinationAngle.Value;
        }

        private void UnitsControlSlope_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            _definition.Slope = UnitsControlSlope.Value;
        }

        /// <summary>
        /// Keeps the selection when focus moves to one of the four row buttons, so they still act
        /// on the selected row; any other focus loss clears it.
        /// </summary>
        private void dataGrid_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!(buttonUp.IsMouseOver || buttonDown.IsMouseOver || buttonDelete.IsMouseOver || buttonAdd.IsMouseOver))
                dataGrid.SelectedIndex = -1;
        }

        /// <summary>
        /// Lets another view select a row here. No suspension is applied, so if the index differs
        /// from the last one reported, it is echoed back as SelectedElementEvent.
        /// </summary>
        internal void SetActualCrossSectionSelectedIndex(int actualSectionSelectedIndex)
        {
            dataGrid.SelectedIndex = actualSectionSelectedIndex;
            if (dataGrid.SelectedItem != null)
                dataGrid.ScrollIntoView(dataGrid.SelectedItem);
        }



        /// <summary>
        /// The IsLoaded guard ignores selection changes made before the control is loaded, as
        /// during Init, and -1 is ignored so a cleared combo never overwrites VehicleLoad.
        /// </summary>
        private void ComboBoxVehicleLoads_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoaded)
            {
                return;
            }
            if (ComboBoxVehicleLoads.SelectedIndex != -1)
            {
                _definition.VehicleLoad = ComboBoxVehicleLoads.SelectedIndex;
            }
        }

        /// <summary>
        /// Index 0 means no vehicle load and any other index means vehicle load; the vehicle combo
        /// is then rebuilt from the definition.
        /// </summary>
        private void ComboBoxTrainLoad_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoaded)
            {
                return;
            }
            if (ComboBoxTrainLoad.SelectedIndex == 0)
            {
                _definition.IsVehicleLoad = false;
                StackPanelNumVehicles.Visibility = Visibility.Hidden;
            }
            else
            {
                _definition.IsVehicleLoad = true;
                StackPanelNumVehicles.Visibility = Visibility.Visible;
            }

            InitComboBoxVehicleLoad();
        }

        private void UnitsControlNumVehicles_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            // The cast truncates toward zero, so 2.9 vehicles are stored as 2.
            _definition.NumVehicles = (int)UnitsControlNumVehicles.Value;
        }

        /// <summary>
        /// Each group action handler reads IsChecked.Value, so the stored flag follows the box in
        /// either state.
        /// </summary>
        private void CheckBoxRoadGroupAction1_Checked(object sender, RoutedEventArgs e)
        {
            _definition.RoadGroupAction1 = ((CheckBox)sender).IsChecked.Value;
        }

        private void CheckBoxRoadGroupAction2a_Checked(object sender, RoutedEventArgs e)
        {
            _definition.RoadGroupAction2a = ((CheckBox)sender).IsChecked.Value;
        }

        private void CheckBoxRoadGroupAction3_Checked(object sender, RoutedEventArgs e)
        {
            _definition.RoadGroupAction3 = ((CheckBox)sender).IsChecked.Value;
        }

        private void CheckBoxRoadGroupAction4_Checked(object sender, RoutedEventArgs e)
        {
            _definition.RoadGroupAction4 = ((CheckBox)sender).IsChecked.Value;
        }

        /// <summary>
        /// Schema checkboxes only change which columns are shown; the lanes' load keys are kept.
        /// </summary>
        private void CheckBoxRoadSchema1_Checked(object sender, RoutedEventArgs e)
        {
            ShowColumns();
        }


        private void CheckBoxRoadSchema2_Checked(object sender, RoutedEventArgs e)
        {
            ShowColumns();
        }

        private void CheckBoxRoadSchema3_Checked(object sender, RoutedEventArgs e)
        {
            ShowColumns();
        }

        private void CheckBoxRoadSchema4_Checked(object sender, RoutedEventArgs e)
        {
            ShowColumns();
        }

        private void CheckBoxRoadSchema5_Checked(object sender, RoutedEventArgs e)
        {
            ShowColumns();
        }
    }
}
