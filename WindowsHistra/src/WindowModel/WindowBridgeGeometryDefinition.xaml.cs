/*
 * Hosts the bridge geometry editor in a maximized dialog with two live previews, and lets the user
 * either keep or discard the edits. Before editing, it copies the model's templates and takes a
 * deep copy of the shared wizard bridge DataList; the editor control works on the template copy
 * and on the shared data. Events flow both ways: editor changes redraw or reselect items in the
 * section and bridge previews, and clicks in the previews select tabs or cross sections in the
 * editor. On OK the edited templates are copied back into the model, and any other close restores
 * the saved DataList copy. A locked model opens disabled and without the OK button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Hardcodet.Wpf.TaskbarNotification;
using WindowsHistra.Wizard.Bridge.Geometry_Definition;
using ModelLibrary;
using EventLoggerAndDebug;
using ModelLibrary.Wizard.Bridge;
using UtilityLibrary.Tipi;

namespace WindowsHistra.WindowModel
{
    /// <summary>
    /// Interaction logic for WindowBridgeGeometryDefinition.xaml
    /// </summary>
    public partial class WindowBridgeGeometryDefinition : Window
    {
        WindowsHistra.Wizard.Bridge.Geometry_Definition.UserControlBridgeGeometryDefinition _geometryDefinition;
        WindowsHistra.Wizard.Bridge.Geometry_Definition.BridgeGraphicView _previewBridgeView;
        WindowsHistra.Wizard.Bridge.Geometry_Definition.SectionBridgeGraphicView _previewSectionView;
        /// <summary>
        /// Deep copy of the wizard bridge DataList taken in init; it is put back as the live list
        /// when the window closes without OK.
        /// </summary>
        List<Object> OldDataList;
        /// <summary>
        /// Working copy of the model templates, handed by reference to the editor and copied back
        /// to the model only on OK.
        /// </summary>
        SortedList<Int32, Objects.Template.TemplateBase> _templates;
        Model _model;

        public WindowBridgeGeometryDefinition(Model model)
        {
            _model = model;
            // The template copy must exist before init, which passes it to the editor control.
            CloneTemplate();
            InitializeComponent();
            init();
            if (_model.IsLocked)
            { this.IsEnabled = false; }
            this.WindowState = WindowState.Maximized;
        }

        private void init()
        {
            this.Title = UtilityLibrary.Software.NameHiStrA + " Bridge geometry definition";
            this.Icon = ResourcesManager.ImageHelper.Icon;
            OldDataList = new List<object>();
            // Besides copying each item, the inner lists of bridge definitions (wn and Trunks) and
            // of elevation sets are rebuilt from per-element copies, so the backup holds its own
            // inner objects.
            foreach (object item in ModelLibrary.Model.wizardBridge.DataList)
            {
                object copia = Objects.BaseObject.CopyFrom(item);
                if (item is BridgeDefinition)
                {
                    BridgeDefinition ol = (item as BridgeDefinition);
                    BridgeDefinition br = (copia as BridgeDefinition);//copia profonda 
                    br.wn.Clear();
                    for (int i = 0; i < ol.wn.Count; i++)
                    {
                        br.wn.Add((ModelLibrary.Wizard.Bridge.Corsia)Objects.BaseObject.CopyFrom(ol.wn[i]));
                    }
                    br.Trunks.Clear();
                    foreach (var v in ol.Trunks)
                    {
                        var newItem = (BridgeTrunk)Objects.BaseObject.CopyFrom(v.Value);
                        // Each copied trunk is re-added under its own Key.
                        br.Trunks.Add(newItem.Key, newItem);
                    }
                }
                else if (item is Elevations)
                {
                    Elevations el = (item as Elevations);
                    Elevations iEl = (copia as Elevations);
                    iEl.elevations.Clear();
                    for (int i = 0; i < el.elevations.Count; i++)
                    {
                        iEl.elevations.Add((ModelLibrary.Wizard.Bridge.Elevation)Objects.BaseObject.CopyFrom(el.elevations[i]));
                    }
                }
                OldDataList.Add(copia);
            }

            // Requires the last DataList entry to be an Elevations set; its elevations are copied
            // once more into a fresh list on the backup's last entry.
            Elevations elOld = (ModelLibrary.Model.wizardBridge.DataList[ModelLibrary.Model.wizardBridge.DataList.Count - 1] as Elevations);
            Elevations elNewToBeEdited = (OldDataList[OldDataList.Count - 1] as Elevations);
            elNewToBeEdited.elevations = new List<Elevation>();            
            foreach (ModelLibrary.Wizard.Bridge.Elevation el in elOld.elevations)
            {
                ModelLibrary.Wizard.Bridge.Elevation newel = (Objects.BaseObject.CopyFrom(el) as Elevation);
                elNewToBeEdited.elevations.Add(newel);
            }
                       

            _previewBridgeView = new BridgeGraphicView();
            _previewBridgeView.SelectedElementEvent += new BridgeGraphicView.SelectedElementEventHandler(_previewBridgeView_SelectedElementEvent);
            _previewSectionView = new SectionBridgeGraphicView();
            _previewSectionView.SelectedElementEvent += new SectionBridgeGraphicView.SelectedElementEventHandler(_previewSectionView_SelectedElementEvent);
            GridPreview1.Children.Add(_previewSectionView);
            GridPreview2.Children.Add(_previewBridgeView);

            _geometryDefinition = new UserControlBridgeGeometryDefinition(ref _templates,this._model.Wizard);
            _geometryDefinition.UpdatePreviewChanged += new UserControlBridgeGeometryDefinition.UpdatePreviewChangedEventHandler(UserControlBridgeGeometryDefinition_UpdatePreviewChanged);

            _geometryDefinition.SelectedTabItemPreviewChanged += new UserControlBridgeGeometryDefinition.SelectedTabItemPreviewChangedEventHandler(UserControlBridgeGeometryDefinition_SelectedTabItemPreviewChanged);
            _geometryDefinition.SelectedSectionPreviewChanged += new UserControlBridgeGeometryDefinition.SelectedSectionPreviewChangedEventHandler(_geometryDefinition_SelectedSectionPreviewChanged);
            _geometryDefinition.SelectedCrossSectionEvent += new UserControlBridgeGeometryDefinition.SelectedCrossSectionEventHandler(_geometryDefinition_SelectedCrossSectionEvent);
            
            // Removing first keeps the editor from being added to mainGrid twice; it is then
            // placed in row 1, column 0.
            mainGrid.Children.Remove(_geometryDefinition);
            Grid.SetRow(_geometryDefinition, 1);
            Grid.SetColumn(_geometryDefinition, 0);
            mainGrid.VerticalAlignment = VerticalAlignment.Stretch;
            mainGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
            mainGrid.Margin = new Thickness(0, 0, 0, 0);
            mainGrid.Children.Add(_geometryDefinition);


            if (_model.IsLocked) { ButtonOk.Visibility = Visibility.Collapsed; }


        }

        private void UserControlBridgeGeometryDefinition_SelectedTabItemPreviewChanged(object sender, UserControlBridgeGeometryDefinition.SelectedTabItemPreviewChangedEventArgs e)
        {
            _previewBridgeView.setSelectedIndex(e.NuovoValore);
        }

        void _geometryDefinition_SelectedCrossSectionEvent(object sender, UserControlBridgeGeometryDefinition.SelectedCrossSectionEventArgs e)
        {
            _previewSectionView.setSelectedIndex(e.SelectedItem);
        }

        void _geometryDefinition_SelectedSectionPreviewChanged(object sender, UserControlBridgeGeometryDefinition.SelectedSectionPreviewChangedEventArgs e)
        {
            _previewBridgeView.SelectedSection = e.SelectedSection;
        }

        void _previewBridgeView_SelectedElementEvent(object sender, BridgeGraphicView.SelectedElementEventArgs e)
        {
            // A click on an element of the bridge preview selects the editor tab with the same
            // index.
            _geometryDefinition.TabControl1.SelectedIndex = e.SelectedItem;
        }

        void _previewSectionView_SelectedElementEvent(object sender, SectionBridgeGraphicView.SelectedElementEventArgs e)
        {
            // A click in the section preview switches the editor to its first tab before selecting
            // the matching cross section.
            _geometryDefinition.TabControl1.SelectedIndex = 0;
            _geometryDefinition.SetActualCrossSectionSelectedIndex(e.SelectedItem);
        }

        void CloneTemplate()
        {
            IDEcontrolsLibrary.EditTemplateUtility editTemplateUtility = new IDEcontrolsLibrary.EditTemplateUtility();
            _templates = editTemplateUtility.CopyFrom(this._model.Collections.Templates);
            editTemplateUtility = null;
        }

        void SaveTemplate()
        {
            IDEcontrolsLibrary.EditTemplateUtility editTemplateUtility = new IDEcontrolsLibrary.EditTemplateUtility();
            // Called only from Window_Closing after OK; it replaces the model's templates with a
            // copy of the working set.
            _model.Collections.Templates = editTemplateUtility.CopyFrom(this._templates);
            editTemplateUtility = null;
        }

        void UserControlBridgeGeometryDefinition_UpdatePreviewChanged(object sender, UserControlBridgeGeometryDefinition.UpdatePreviewChangedEventArgs e)
        {
            this.changePreview(e.NuovoValore);
        }

        void changeSection(int i)
        {
            /*visualizza sezione*/
            _previewBridgeView.SelectedSection = i;
        }

        /// <summary>
        /// Each update kind redraws one preview: section updates and combined updates redraw the
        /// section view, while project and cross-section-definition updates redraw the bridge view.
        /// </summary>
        void changePreview(updatePreviewEnum i)
        {
            if (i == updatePreviewEnum.updateSection)
            {
                _previewSectionView.InvalidateVisual();
            }
            else if (i == updatePreviewEnum.updateProject)
            {
                _previewBridgeView.InvalidateVisual();
            }
            else if (i == updatePreviewEnum.updateProjectAndSection)
            {
                _previewSectionView.InvalidateVisual();
            }
            else if (i == updatePreviewEnum.updateCrossSectionDefinition)
            {
                _previewBridgeView.InvalidateVisual();
            }
        }
        private void ButtonUp_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the split between row 1 (the editor) and row 3. When row 1 holds the full
            // star value 1, the split becomes 0.7 to 0.3; otherwise row 1 collapses to 0 and row 3
            // takes everything. So from 0.7/0.3 a press gives 0/1, and further presses keep 0/1.
            if (mainGrid.RowDefinitions[1].Height.Value == 1)
            {
                mainGrid.RowDefinitions[1].Height = new GridLength(0.7, GridUnitType.Star);
                mainGrid.RowDefinitions[3].Height = new GridLength(0.3, GridUnitType.Star);
            }
            else
            {
                mainGrid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Star);
                mainGrid.RowDefinitions[3].Height = new GridLength(1, GridUnitType.Star);
            }
        }
        private void ButtonDown_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of ButtonUp_Click with the rows swapped: from a full row 3 it returns to
            // 0.3/0.7, otherwise row 3 collapses and row 1 takes all the space.
            if (mainGrid.RowDefinitions[3].Height.Value == 1)
            {
                mainGrid.RowDefinitions[3].Height = new GridLength(0.3, GridUnitType.Star);
                mainGrid.RowDefinitions[1].Height = new GridLength(0.7, GridUnitType.Star);
            }
            else
            {
                mainGrid.RowDefinitions[3].Height = new GridLength(0, GridUnitType.Star);
                mainGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
            }
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // DialogResult is still null when the window is closed from the title bar, so only the
            // OK path saves templates and keeps the edited DataList.
            if (this.DialogResult != null)
            {               
                if (this.DialogResult.Value == true)
                {
                    SaveTemplate();
                    return;
                }
            }
            // Restores the snapshot and drops the edits made to the shared wizard data; the
            // model's templates stay as they were, since the working copy is simply dropped.
            ModelLibrary.Model.wizardBridge.DataList = OldDataList;
        }

        private void GridSplitter1_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // OverrideCursor applies to the whole application until it is set again, here on
            // leaving GridSplitter1.
            System.Windows.Input.Mouse.OverrideCursor = Cursors.ScrollNS;
        }

        private void GridSplitter2_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Input.Mouse.OverrideCursor = Cursors.ScrollWE;
        }

        private void GridSplitter1_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Input.Mouse.OverrideCursor = Cursors.Arrow;
        }
    }
}
