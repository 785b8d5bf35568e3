/*
 * Code-behind for a wizard page where the user lays out a regular frame: floor count and height,
 * span counts and lengths in two directions, editable tables of spans and floors, and the beam,
 * column and slab templates. All of this state lives in the static Model.wizardFrame, which every
 * handler writes to directly. The data grids are bound to new lists built from the frame's
 * collections, so each change is followed by a RefreshBinding call that rebinds the affected grid.
 * Init loads the controls from the frame with _suspendEvents set, so the guarded handlers do not
 * write back while values are loaded. The tab buttons swap template editors in and out, and
 * IsValid checks six inputs before saving the section templates.
 */
using CommonIDEControls.CustomStandard;
using EventLoggerAndDebug;
using IDEcontrols.Template;
using ModelLibrary;
using ModelLibrary.Wizard.Frame;
using Objects.Section;
using Objects.Template;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using UtilityLibrary;
using UtilityLibrary.Tipi;

namespace WindowsHistra.Wizard.Frame
{
    /// <summary>
    /// Interaction logic for WizardFrame.xaml
    /// </summary>
    public partial class WizardFrame : UserControl
    {
        /// <summary>
        /// True only while Init loads values into the controls. Most handlers return at once when
        /// it is set, so programmatic assignments do not feed back into Model.wizardFrame or
        /// trigger extra rebinds.
        /// </summary>
        private bool _suspendEvents = false;
        /// <summary>
        /// The model's templates keyed by integer, in key order. Init fills the combos from this
        /// list. The editors receive it by ref, so a reassignment inside an editor constructor
        /// reaches this field.
        /// </summary>
        private SortedList<int, TemplateBase> _templates;
        /// <summary>
        /// Created once by the constructor's Init(true) call. IsValid uses its session directory
        /// when saving templates.
        /// </summary>
        private Model _model;
        /// <summary>
        /// At most one of these three editors is alive at a time, because each tab button removes
        /// and nulls all three before building its own.
        /// </summary>
        private UserControlEditTemplate _materialDefinition;
        private UserControlEditTemplate _sectionDefinition;
        private UserControlEditTemplate _beamColumnDefinition;

        /// <summary>
        /// Init must run after InitializeComponent, because it writes to the named controls that
        /// the XAML creates.
        /// </summary>
        public WizardFrame()
        {
            InitializeComponent();
            Init(true);
        }
        /// <summary>
        /// With atBegin true, builds a fresh Model and resets Model.wizardFrame to its default frame;
        /// then fills every control from it. The three combos select the model's templates, falling
        /// back to the kept index when a template is not listed.
        /// </summary>
        private void Init(bool atBegin)
        {
            _suspendEvents = true;

            if (atBegin)
            {
                _model = new Model(WizardEnum.QuickBeamEnum, false);
                ModelManagement.ModelOperations.Init(_model, DefaultValues.pathSessionRoaming, "", true, false);
                // This is the model's own collection, so the editors work on, and IsValid saves,
                // the same templates the combos list.
                _templates = _model.Collections.Templates;
                // These numbers are keys of the sorted list, not positions. A missing key makes
                // the indexer throw, and Init stops before any control is filled.
                int beam = 26;
                int column = 30;
                int slab = 31;

                // Because wizardFrame is reached through the type, this call replaces whatever
                // frame an earlier instance of the page left there.
                Model.wizardFrame.Init(3, 400, 2, 500, 3, 300, _templates[beam].Name, _templates[column].Name, _templates[beam].Key, _templates[column].Key, _templates[slab].Key, _templates[slab].Name, true);
            }
            // These values come from the frame, whether it was just reset or kept from earlier
            // editing.
            UnitsControlNFloors.Value = Model.wizardFrame.nFloors;
            UnitsControlHFloors.Value = Model.wizardFrame.HFloors;
            UnitsControlNSpanX.Value = Model.wizardFrame.nSpanX;
            UnitsControlNSpanY.Value = Model.wizardFrame.nSpanY;
            UnitsControlLSpanX.Value = Model.wizardFrame.LenSpanX;
            UnitsControlLSpanY.Value = Model.wizardFrame.LenSpanY;

            // Zero selects the first item of each filtered list on the first call, used only when
            // the model's template is not listed.
            var beamsIndex = 0;
            var columnsIndex = 0;
            var slabsIndex = 0;
            // The previous indexes must be read before the Clear below, since clearing the items
            // drops the selection.
            if (!atBegin)
            {
                beamsIndex = ComboBoxBeamTemplate.SelectedIndex;
                columnsIndex = ComboBoxColumnTemplate.SelectedIndex;
                slabsIndex = ComboBoxSlabSection.SelectedIndex;
            }

            ComboBoxBeamTemplate.Items.Clear();
            ComboBoxColumnTemplate.Items.Clear();
            ComboBoxSlabSection.Items.Clear();

            // Beam and column combos list the same templates, but each gets its own ComboBoxItem
            // because a WPF element can have only one parent. Templates of other purpose types are
            // skipped, and entries follow the sorted-list key order.
            foreach (var templ in _templates.Values)
            {
                if (templ.PurposeType == PurposeTypeEnum.Section_Beam_Column_rectangular)
                {
                    var item = new ComboBoxItem();
                    item.Tag = templ;
                    item.Content = templ.Name ;
                    ComboBoxBeamTemplate.Items.Add(item);
                    var item2 = new ComboBoxItem();     
                    item2.Tag = templ;
                    item2.Content = templ.Name ;
                    ComboBoxColumnTemplate.Items.Add(item2);
                    item = null;
                    item2 = null;
                }

                if (templ.PurposeType == PurposeTypeEnum.Section_Slab) 
                {
                    var item = new ComboBoxItem();
                    item.Tag = templ;
                    item.Content = templ.Name ;
                    ComboBoxSlabSection.Items.Add(item);
                    item = null;
                }
            }

            // Selecting by key rather than position lets the stored choice survive a reload after
            // editing. For example, if the beam template now sits at position 2, position 2 is
            // selected; if no item has the key, the kept index, or 0 on the first call, is used.
            var beamKeyIndex = IndexOfTemplateKey(ComboBoxBeamTemplate, Model.wizardFrame.BeamTemplateKey);
            var columnKeyIndex = IndexOfTemplateKey(ComboBoxColumnTemplate, Model.wizardFrame.ColumnTemplateKey);
            var slabKeyIndex = IndexOfTemplateKey(ComboBoxSlabSection, Model.wizardFrame.SlabTemplateKey);
            // These assignments raise SelectionChanged, but the handlers return because
            // _suspendEvents is still set. This means the frame's keys are not overwritten when a
            // fallback item is picked.
            ComboBoxBeamTemplate.SelectedIndex = beamKeyIndex >= 0 ? beamKeyIndex : beamsIndex;
            ComboBoxColumnTemplate.SelectedIndex = columnKeyIndex >= 0 ? columnKeyIndex : columnsIndex;
            ComboBoxSlabSection.SelectedIndex = slabKeyIndex >= 0 ? slabKeyIndex : slabsIndex;

            if (Model.wizardFrame.HasSlab)
            {
                checkBoxSlab.IsChecked = true;
            }
            else
            {
                checkBoxSlab.IsChecked = false;
            }

            // Visibility follows the checkbox just set, so the slab combo shows only when the
            // frame has a slab.
            if (checkBoxSlab.IsChecked == true)
            {
                slabLabel.Visibility = Visibility.Visible;
                ComboBoxSlabSection.Visibility = Visibility.Visible;
            }
            else
            {
                slabLabel.Visibility = Visibility.Collapsed;
                ComboBoxSlabSection.Visibility = Visibility.Collapsed;
            }

            // The two rows share star space. Giving one 0* and the other 1* shows only that
            // settings panel, matching the frame's IsAdvanced flag.
            if (Model.wizardFrame.IsAdvanced)
            {
                CheckBoxAdvanced.IsChecked = true;
                SimpleSettings.Height = new GridLength(0, GridUnitType.Star);
                AdvancedSettings.Height = new GridLength(1, GridUnitType.Star);
            }
            else
            {
                CheckBoxAdvanced.IsChecked = false;
                SimpleSettings.Height = new GridLength(1, GridUnitType.Star);
                AdvancedSettings.Height = new GridLength(0, GridUnitType.Star);
            }

            // The grids are rebound last, after every frame value has been pushed into the
            // controls.
            RefreshBindingCampataX();
            RefreshBindingCampataY();
            RefreshBindingPiani();

            _suspendEvents = false;
        }

        /// <summary>
        /// Setting ItemsSource to null first makes the grid drop its rows, and then a new list
        /// built from SpansX is bound. The grid is not tied to the live collection, so this must
        /// run after every change to the x spans.
        /// </summary>
        private void RefreshBindingCampataX()
        {
            DataGridSpanX.ItemsSource = null;
            DataGridSpanX.ItemsSource = Model.wizardFrame.SpansX.ToList();

        }
        /// <summary>
        /// The same rebinding as for the x spans, applied to SpansY.
        /// </summary>
        private void RefreshBindingCampataY()
        {
            DataGridSpanY.ItemsSource = null;
            DataGridSpanY.ItemsSource = Model.wizardFrame.SpansY.ToList();

        }
        /// <summary>
        /// The same rebinding, applied to the floors grid and Floors.
        /// </summary>
        private void RefreshBindingPiani()
        {
            DataGridFloors.ItemsSource = null;
            DataGridFloors.ItemsSource = Model.wizardFrame.Floors.ToList();

        }
        /// <summary>
        /// Returns the position of the first item whose Tag is a TemplateBase with the given key,
        /// or -1 when none matches. object.Equals compares boxed value keys by value, so a key
        /// equal to 5 matches a stored 5.
        /// </summary>
        private static int IndexOfTemplateKey(ComboBox combo, object key)
        {
            for (int i = 0; i < combo.Items.Count; i++)
            {
                var templ = (combo.Items[i] as ComboBoxItem)?.Tag as TemplateBase;
                if (templ != null && object.Equals(templ.Key, key))
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// Each GetIsValid call gets a label and the shared message by ref. The &amp;&amp; chain
        /// stops at the first control that reports invalid, so later controls are not checked. Only
        /// when all six pass are the templates saved with the Section purpose type to the model's
        /// session directory; the returned flag is the same result.
        /// </summary>
        internal bool IsValid(out string message)
        {
            bool valid = true;
            message = "";

            valid = valid && UnitsControlNFloors.GetIsValid("Floors number", ref message)
                && UnitsControlHFloors.GetIsValid("Floors height", ref message)
                && UnitsControlNSpanX.GetIsValid("Number of span in x direction", ref message)
                 && UnitsControlLSpanX.GetIsValid("Span X length", ref message)
                 && UnitsControlNSpanY.GetIsValid("Number of span in y direction", ref message)
                 && UnitsControlLSpanY.GetIsValid("Span Y length", ref message);

            if (valid)
                new IDEcontrolsLibrary.EditTemplateUtility().SaveTemplates(_model.PathSessionDir, _templates, PurposeTypeEnum.Section);

            return valid;
        }
        /// <summary>
        /// Selects the row at rowIndex and, when its container exists, focuses it. Throws
        /// ArgumentException unless the grid selects full rows and the index lies in 0..Count-1;
        /// with 5 rows, 5 throws. If the row has no container yet, the method scrolls to the item
        /// and returns without focusing it.
        /// </summary>
        public static void SelectRowByIndex(DataGrid dataGrid, int rowIndex)
        {
            // Typically it's better to deal with DataGrids using them in the MVVM way. 
            // However, if you want unbound DataGrid select then scroll to an item, this is the way to do it:

            if (!dataGrid.SelectionUnit.Equals(DataGridSelectionUnit.FullRow))
            {
                throw new ArgumentException("The SelectionUnit of the DataGrid must be set to FullRow.");
            }

            if (rowIndex < 0 || rowIndex > (dataGrid.Items.Count - 1))
            {
                throw new ArgumentException(string.Format("{0} is an invalid row index.", rowIndex));
            }

            // Clearing first leaves the given item as the only selected one.
            dataGrid.SelectedItems.Clear();


            object item = dataGrid.Items[rowIndex];
            dataGrid.SelectedItem = item;


            // ContainerFromIndex returns null for rows the grid has not generated, such as
            // virtualized rows off screen.
            DataGridRow row = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
            if (row == null)
            {
                dataGrid.ScrollIntoView(item);
                row = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
                return;
            }
            row.Focus();
            row.IsSelected = true;
        }

        /// <summary>
        /// Drops all three template editors and reloads the geometry form so it lists templates
        /// changed in the other tabs; the model and its frame are kept through Init(false).
        /// </summary>
        private void GeometryButton_Click(object sender, RoutedEventArgs e)
        {
            structureTabControl.SelectedItem = Geometry;
            SectionGrid.Children.Remove(_sectionDefinition);
            _sectionDefinition = null;
            BeamColumnGrid.Children.Remove(_beamColumnDefinition);
            _beamColumnDefinition = null;
            MaterialGrid.Children.Remove(_materialDefinition);
            _materialDefinition = null;
            Init(false);
        }

        /// <summary>
        /// Each tab button shows its tab, removes all three editors, and builds a fresh editor for
        /// its purpose type, so no editor state carries over between visits. Clicks that arrive
        /// during Init are ignored.
        /// </summary>
        private void MaterialsButton_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;

            // Materials is a named XAML tab. If it is null the button does nothing.
            if (Materials != null)
            {
                structureTabControl.SelectedItem = Materials;

                SectionGrid.Children.Remove(_sectionDefinition);
                _sectionDefinition = null;
                BeamColumnGrid.Children.Remove(_beamColumnDefinition);
                _beamColumnDefinition = null;
                MaterialGrid.Children.Remove(_materialDefinition);
                _materialDefinition = null;
                // The model and template list are passed by ref, and the editor receives the
                // Material purpose type.
                _materialDefinition = new UserControlEditTemplate(ref _model, ref _templates ,PurposeTypeEnum.Material);

                // Here the stretch and margin settings go on the grid itself, while the other two
                // buttons apply them to the editor.
                MaterialGrid.VerticalAlignment = VerticalAlignment.Stretch;
                MaterialGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
                MaterialGrid.Margin = new Thickness(0);
                MaterialGrid.Children.Add(_materialDefinition);
            }
        }

        private void SectionsButton_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;

            if (Sections != null)
            {
                structureTabControl.SelectedItem = Sections;

                SectionGrid.Children.Remove(_sectionDefinition);
                _sectionDefinition = null;
                BeamColumnGrid.Children.Remove(_beamColumnDefinition);
                _beamColumnDefinition = null;
                MaterialGrid.Children.Remove(_materialDefinition);
                _materialDefinition = null;
                // Uses the Section purpose type, the same one IsValid saves with.
                _sectionDefinition = new UserControlEditTemplate(ref _model, ref _templates, PurposeTypeEnum.Section);

                _sectionDefinition.VerticalAlignment = VerticalAlignment.Stretch;
                _sectionDefinition.HorizontalAlignment = HorizontalAlignment.Stretch;
                _sectionDefinition.Margin = new Thickness(0);
                SectionGrid.Children.Add(_sectionDefinition);
            }
        }

        private void BeamColumnsButton_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;

            if (BeamColumn != null)
            {
                structureTabControl.SelectedItem = BeamColumn;

                SectionGrid.Children.Remove(_sectionDefinition);
                _sectionDefinition = null;
                BeamColumnGrid.Children.Remove(_beamColumnDefinition);
                _beamColumnDefinition = null;
                MaterialGrid.Children.Remove(_materialDefinition);
                _materialDefinition = null;
                // Uses the rectangular beam-column purpose type, the same one the beam and column
                // combos list.
                _beamColumnDefinition = new UserControlEditTemplate(ref _model, ref _templates, PurposeTypeEnum.Section_Beam_Column_rectangular);
                _beamColumnDefinition.VerticalAlignment = VerticalAlignment.Stretch;
                _beamColumnDefinition.HorizontalAlignment = HorizontalAlignment.Stretch;
                _beamColumnDefinition.Margin = new Thickness(0);
                BeamColumnGrid.Children.Add(_beamColumnDefinition);
            }
        }

        /// <summary>
        /// Convert.ToInt32 rounds a fractional value to the nearest integer with ties to even, so
        /// 2.5 becomes 2 and 3.5 becomes 4. The x span grid is then rebound to show the frame's
        /// spans after the count change.
        /// </summary>
        private void UnitsControlNSpanX_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (_suspendEvents)
                return;

            Model.wizardFrame.nSpanX = Convert.ToInt32(UnitsControlNSpanX.Value);
            RefreshBindingCampataX();
        }

        private void UnitsControlLSpanX_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (_suspendEvents)
                return;

            // The length goes to the frame as entered, and the rebind shows the frame's spans
            // afterwards.
            Model.wizardFrame.LenSpanX = UnitsControlLSpanX.Value;
            RefreshBindingCampataX();
        }

        private void UnitsControlNSpanY_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (_suspendEvents)
                return;

            // The same rounding as for nSpanX, followed by a rebind of the y span grid.
            Model.wizardFrame.nSpanY = Convert.ToInt32(UnitsControlNSpanY.Value);
            RefreshBindingCampataY();
        }

        private void UnitsControlLSpanY_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (_suspendEvents)
                return;
            Model.wizardFrame.LenSpanY = UnitsControlLSpanY.Value;
            RefreshBindingCampataY();
        }

        private void UnitsControlNFloors_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (_suspendEvents)
                return;

            // The floor count is rounded the same way, and the floors grid is rebound to show the
            // frame's floors.
            Model.wizardFrame.nFloors = Convert.ToInt32(UnitsControlNFloors.Value);
            RefreshBindingPiani();
        }
        private void UnitsControlHFloors_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (_suspendEvents)
                return;

            // The height goes to the frame, and the floors grid is rebound afterwards.
            Model.wizardFrame.HFloors = UnitsControlHFloors.Value;
            RefreshBindingPiani();
        }
        /// <summary>
        /// Writes into the floor of the row whose control raised the event; if that row is not
        /// found the index is -1, the indexer throws, and the error is only logged.
        /// </summary>
        private void UnitsControlHeigthFloors_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (_suspendEvents)
                return;
            try
            {
                // The grid's items are a list built from Floors in the same order, so the item's
                // position is also its index in Floors. For example, editing the third row gives 2
                // and sets Floors[2].Length.
                Model.wizardFrame.Floors[DataGridFloors.Items.IndexOf((sender as FrameworkElement)?.DataContext)].Length = e.NewValue;
            }
            catch (Exception ex)
            {
                string mex = "Error in WizardBeamStructure>UnitsControlHeigthFloors_ValueChanged: " + ex.Message;
                Logger.Log(ex, mex, DebugLevel.Severe);
            }
        }

         /// <summary>
         /// Takes the template from the selected item's Tag, stores its name and key in the frame,
         /// and rebinds the floors grid.
         /// </summary>
         private void ComboBoxBeamTemplate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_suspendEvents)
                return;

           // Returns only when there is neither a selected item nor an index, as happens after the
           // combo is cleared.
           if (ComboBoxBeamTemplate.SelectedItem == null && ComboBoxBeamTemplate.SelectedIndex < 0)
                return;

            var templ = (ComboBoxBeamTemplate.SelectedItem as ComboBoxItem).Tag as BeamColumnTemplate;

            Model.wizardFrame.BeamName = templ.Name;
            Model.wizardFrame.BeamTemplateKey = templ.Key;
            RefreshBindingPiani();
        }

        /// <summary>
        /// Same as the beam combo, but fills the frame's column name and key.
        /// </summary>
        private void ComboBoxColumnTemplate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_suspendEvents)
                return;

            if (ComboBoxColumnTemplate.SelectedItem == null && ComboBoxColumnTemplate.SelectedIndex < 0)
                return;

            var templ = (ComboBoxColumnTemplate.SelectedItem as ComboBoxItem).Tag as BeamColumnTemplate;

            Model.wizardFrame.ColumnName = templ.Name;
            Model.wizardFrame.ColumnTemplateKey = templ.Key;
            RefreshBindingPiani();
        }

        private void ComboBoxSlabSection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_suspendEvents)
                return;

            if (ComboBoxSlabSection.SelectedItem == null && ComboBoxSlabSection.SelectedIndex < 0)
                return;
            // Because of the null check below, an item whose Tag is not a
            // SlabCompositeSectionTemplate leaves the frame unchanged.
            var templ = (ComboBoxSlabSection.SelectedItem as ComboBoxItem).Tag as SlabCompositeSectionTemplate;
            if (templ != null)
            {
                Model.wizardFrame.SlabName = templ.Name;
                Model.wizardFrame.SlabTemplateKey = templ.Key;
                RefreshBindingPiani();
            }
        }

        /// <summary>
        /// Stores the checkbox state as the frame's HasSlab, shows the slab combo only when it is
        /// checked, and rebinds the floors grid.
        /// </summary>
        private void checkBoxSlab_Checked(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.CheckBox cb = sender as CheckBox;
            Model.wizardFrame.HasSlab = cb.IsChecked.Value;

            if (cb.IsChecked.Value)
            {
                slabLabel.Visibility = Visibility.Visible;
                ComboBoxSlabSection.Visibility = Visibility.Visible;
            }
            else
            {
                slabLabel.Visibility = Visibility.Collapsed;
                ComboBoxSlabSection.Visibility = Visibility.Collapsed;
            }

            RefreshBindingPiani();
        }
        /// <summary>
        /// Applies the same row switch Init uses and records the mode in the frame, so a later
        /// Init(false) restores it.
        /// </summary>
        private void CheckBoxAdvanced_Checked(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;

            if (CheckBoxAdvanced.IsChecked == true)
            {
                SimpleSettings.Height = new GridLength(0, GridUnitType.Star);
                AdvancedSettings.Height = new GridLength(1, GridUnitType.Star);
                Model.wizardFrame.IsAdvanced = true;
            }
            else
            {
                SimpleSettings.Height = new GridLength(1, GridUnitType.Star);
                AdvancedSettings.Height = new GridLength(0, GridUnitType.Star);
                Model.wizardFrame.IsAdvanced = false;
            }
        }


        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are 1-based: the row at index 0 shows "1", so numbering follows the
            // current order after each rebind.
            e.Row.Header = (e.Row.GetIndex() + 1).ToString();
        }

        /// <summary>
        /// With no row selected, AddCampataX is called. Otherwise InsertCampataX gets the selected
        /// index and the selection moves to index + 1; for example, row 1 selected leads to row 2
        /// selected.
        /// </summary>
        private void ButtonAddSpanx_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;
            if (DataGridSpanX.SelectedIndex == -1)
            {
                Model.wizardFrame.AddCampataX();
                RefreshBindingCampataX();
            }
            else
            {
                int index = DataGridSpanX.SelectedIndex;
                Model.wizardFrame.InsertCampataX(index);
                // The rebind must come before selecting, because the grid has the new row only
                // after it.
                RefreshBindingCampataX();
                DataGridSpanX.SelectedIndex = index + 1;
            }
        }

        /// <summary>
        /// Same add-or-insert rule as for x spans, applied to the y spans.
        /// </summary>
        private void ButtonAddSpanY_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;
            if (DataGridSpanY.SelectedIndex == -1)
            {
                Model.wizardFrame.AddCampataY();
                RefreshBindingCampataY();
            }
            else
            {
                int index = DataGridSpanY.SelectedIndex;
                Model.wizardFrame.InsertCampataY(index);
                RefreshBindingCampataY();
                DataGridSpanY.SelectedIndex = index + 1;
            }
        }

        /// <summary>
        /// Same add-or-insert rule, applied to the floors.
        /// </summary>
        private void ButtonAddFloor_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;
            if (DataGridFloors.SelectedIndex == -1)
            {
                Model.wizardFrame.AddPiano();
                RefreshBindingPiani();
            }
            else
            {
                int index = DataGridFloors.SelectedIndex;
                Model.wizardFrame.InsertPiano(index);
                RefreshBindingPiani();
                DataGridFloors.SelectedIndex = index + 1;
            }
        }

        /// <summary>
        /// Only runs with a selected row. The selection then moves to the previous row, so deleting
        /// row 0 sets -1 and leaves nothing selected.
        /// </summary>
        private void ButtonDelSpanX_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;
            if (DataGridSpanX.SelectedIndex > -1)
            {
                int index = DataGridSpanX.SelectedIndex;
                Model.wizardFrame.DeleteCampataX(index);
                RefreshBindingCampataX();
                DataGridSpanX.SelectedIndex = index - 1;
            }
        }

        /// <summary>
        /// Same delete rule as for x spans, applied to the y spans.
        /// </summary>
        private void ButtonDelSpanY_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;
            if (DataGridSpanY.SelectedIndex > -1)
            {
                int index = DataGridSpanY.SelectedIndex;
                Model.wizardFrame.DeleteCampataY(index);
                RefreshBindingCampataY();
                DataGridSpanY.SelectedIndex = index - 1;
            }
        }

        /// <summary>
        /// Same delete rule, applied to the floors.
        /// </summary>
        private void ButtonDelFloor_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;
            if (DataGridFloors.SelectedIndex > -1)
            {
                int index = DataGridFloors.SelectedIndex;
                Model.wizardFrame.DeletePiano(index);
                RefreshBindingPiani();
                DataGridFloors.SelectedIndex = index - 1;
            }
        }

        /// <summary>
        /// Refused for the first row, index 0. After the move the selection follows the row up to
        /// index - 1.
        /// </summary>
        private void ButtonMoveUpSpanX_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;
            if (DataGridSpanX.SelectedIndex > 0)
            {
                int index = DataGridSpanX.SelectedIndex;
                Model.wizardFrame.MoveUpCampataX(index);
                RefreshBindingCampataX();
                DataGridSpanX.SelectedIndex = index - 1;
            }
        }

        /// <summary>
        /// Requires a selected row that is not the last; with 4 rows, index 3 is refused. The
        /// selection follows the row down to index + 1.
        /// </summary>
        private void ButtonMoveDownSpanX_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;
            if (DataGridSpanX.SelectedIndex > -1 && DataGridSpanX.SelectedIndex < DataGridSpanX.Items.Count - 1)
            {
                int index = DataGridSpanX.SelectedIndex;
                Model.wizardFrame.MoveDownCampataX(index);
                RefreshBindingCampataX();
                DataGridSpanX.SelectedIndex = index + 1;
            }
        }

        /// <summary>
        /// Same move-up rule as for x spans, applied to the y spans.
        /// </summary>
        private void ButtonMoveUpSpanY_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;
            if (DataGridSpanY.SelectedIndex > 0)
            {
                int index = DataGridSpanY.SelectedIndex;
                Model.wizardFrame.MoveUpCampataY(index);
                RefreshBindingCampataY();
                DataGridSpanY.SelectedIndex = index - 1;
            }
        }

        /// <summary>
        /// Same move-down rule, applied to the y spans.
        /// </summary>
        private void ButtonMoveDownSpanY_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;
            if (DataGridSpanY.SelectedIndex > -1 && DataGridSpanY.SelectedIndex < DataGridSpanY.Items.Count - 1)
            {
                int index = DataGridSpanY.SelectedIndex;
                Model.wizardFrame.MoveDownCampataY(index);
                RefreshBindingCampataY();
                DataGridSpanY.SelectedIndex = index + 1;
            }
        }

        /// <summary>
        /// Same move-up rule, applied to the floors.
        /// </summary>
        private void ButtonMoveUpFloor_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;
            if (DataGridFloors.SelectedIndex > 0)
            {
                int index = DataGridFloors.SelectedIndex;
                Model.wizardFrame.MoveUpFloor(index);
                RefreshBindingPiani();
                DataGridFloors.SelectedIndex = index - 1;
            }
        }

        private void ButtonMoveDownFloor_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;
            if (DataGridFloors.SelectedIndex > -1 && DataGridFloors.SelectedIndex < DataGridFloors.Items.Count - 1)
            {
                int index = DataGridFloors.SelectedIndex;
                Model.wizardFrame.MoveDownFloor(index);
                RefreshBindingPiani();
                DataGridFloors.SelectedIndex = index + 1;
                // For floors, the row is also focused or scrolled into view through
                // SelectRowByIndex, using the selection just set.
                SelectRowByIndex(DataGridFloors, DataGridFloors.SelectedIndex);
            }
        }
        /// <summary>
        /// The edit goes to the span of the row that raised it; failures are logged, not shown.
        /// </summary>
        private void UnitsControlLenSpanX_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (_suspendEvents)
                return;
            try
            {
                Model.wizardFrame.SpansX[DataGridSpanX.Items.IndexOf((sender as FrameworkElement)?.DataContext)].Length = e.NewValue;
            }
            catch (Exception ex)
            {
                string mex = "Error in WizardBeamStructure>UnitsControlLenSpanX_ValueChanged: " + ex.Message;
                Logger.Log(ex, mex, DebugLevel.Severe);
            }
        }
        /// <summary>
        /// Same as the x span edit: the row's position in the grid is its index in SpansY, and
        /// failures are only logged.
        /// </summary>
        private void UnitsControlLenSpanY_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (_suspendEvents)
                return;
            try
            {
                Model.wizardFrame.SpansY[DataGridSpanY.Items.IndexOf((sender as FrameworkElement)?.DataContext)].Length = e.NewValue;
            }
            catch (Exception ex)
            {
                string mex = "Error in WizardBeamStructure>UnitsControlLenSpanY_ValueChanged: " + ex.Message;
                Logger.Log(ex, mex, DebugLevel.Severe);
            }
        }
        /// <summary>
        /// The choice goes to the floor row whose combo raised it; with no selection the choice is
        /// not stored.
        /// </summary>
        private void Beam_SectionComboSelectionChange(object sender, CommonIDEControls.ComboBeamTemplate.ComboBoxSelectionChangeEventArgs e)
        {
            try
            {
                // A selected row only gates the update. The floor edited is the row whose combo
                // raised the event, found through its DataContext.
                if (DataGridFloors.SelectedIndex != -1)
                {
                    int rowIndex = DataGridFloors.Items.IndexOf((sender as FrameworkElement)?.DataContext);
                    Model.wizardFrame.Floors[rowIndex].BeamTemplateKey = e.NuovoValore.Key;
                    Model.wizardFrame.Floors[rowIndex].BeamName = e.NuovoValore.Name;

                    RefreshBindingPiani();
                }
            }
            catch (Exception ex)
            {
                string mex = "Error in WizardBeamStructure>Beam_SectionComboSelectionChange: " + ex.Message;
                Logger.Log(ex, mex, DebugLevel.Severe);
            }
        }
        /// <summary>
        /// Stores the chosen key and name on the floor of the row whose combo raised the event, and
        /// only when some row is selected. Errors are logged.
        /// </summary>
        private void Column_SectionComboSelectionChange(object sender, CommonIDEControls.ComboBeamTemplate.ComboBoxSelectionChangeEventArgs e)
        {
            try
            {
                if (DataGridFloors.SelectedIndex != -1)
                {
                    int rowIndex = DataGridFloors.Items.IndexOf((sender as FrameworkElement)?.DataContext);
                    Model.wizardFrame.Floors[rowIndex].ColumnTemplateKey = e.NuovoValore.Key;
                    Model.wizardFrame.Floors[rowIndex].ColumnName = e.NuovoValore.Name;

                    RefreshBindingPiani();
                }
            }
            catch (Exception ex)
            {
                string mex = "Error in WizardBeamStructure>Column_SectionComboSelectionChange: " + ex.Message;
                Logger.Log(ex, mex, DebugLevel.Severe);
            }
        }
        /// <summary>
        /// Sets HasSlab on the floor of the checkbox's own row, found through its DataContext, and
        /// only while some row is selected.
        /// </summary>
        private void hasSlabCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            var cb = sender as System.Windows.Controls.CheckBox;
           try
            {
                if (DataGridFloors.SelectedIndex != -1)
                {
                    Model.wizardFrame.Floors[DataGridFloors.Items.IndexOf(cb.DataContext)].HasSlab = cb.IsChecked.Value;
                    RefreshBindingPiani();
                }
            }
            catch (Exception ex)
            {
                string mex = "Error in WizardBeamStructure>hasslabChecked: " + ex.Message;
                Logger.Log(ex, mex, DebugLevel.Severe);
            }
        }
        /// <summary>
        /// Stores the chosen slab key and name on the floor of the row whose combo raised the
        /// event, when some row is selected, and then rebinds the floors grid.
        /// </summary>
        private void SlabCTemplate_SectionComboSelectionChange(object sender, CommonIDEControls.ComboSlabTemplate.ComboBoxSelectionChangeEventArgs e)
        {
            try
            {
                if (DataGridFloors.SelectedIndex != -1)
                {
                    int rowIndex = DataGridFloors.Items.IndexOf((sender as FrameworkElement)?.DataContext);
                    Model.wizardFrame.Floors[rowIndex].SlabTemplateKey = e.NuovoValore.Key;
                    Model.wizardFrame.Floors[rowIndex].SlabName = e.NuovoValore.Name;

                    RefreshBindingPiani();
                }
            }
            catch (Exception ex)
            {
                string mex = "Error in WizardBeamStructure>Slab_SectionComboSelectionChange: " + ex.Message;
                Logger.Log(ex, mex, DebugLevel.Severe);
            }
        }
    }
}
