/*
 * Hosts the bridge geometry editor in a maximized dialog, pairing an editing control with two
 * preview views and keeping a way back to the state before editing. The constructor clones the
 * model's templates into a working list before the XAML loads. Then init snapshots the wizard
 * bridge data list, builds both previews and the editing control, and wires their selection events
 * both ways, so picking in a preview selects the matching tab or cross-section and the reverse. On
 * closing, an accepted dialog copies the working templates back into the model, while any other
 * close puts the snapshot list back.
 */
using EventLoggerAndDebug;
using ModelLibrary;
using ModelLibrary.Wizard.Bridge;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using WindowsHistra.Wizard.Bridge2;

namespace WindowsHistra.WindowModel
{
    /// <summary>
    /// Interaction logic for WindowBridge2GeometryDefinition.xaml
    /// </summary>
    public partial class WindowBridge2GeometryDefinition : Window
    {
        /// <summary>
        /// Editing control built in init and placed in row 1, column 0 of mainGrid; its events
        /// drive both previews.
        /// </summary>
        private UserControlBridgeGeometryDefinition _geometryDefinition;
        /// <summary>
        /// Profile preview; it is not in previewGrid until an UpdateGeometryDefinition request
        /// swaps it in.
        /// </summary>
        private BridgeGraphicView _previewBridgeView;
        /// <summary>
        /// Section preview; this is the view shown in previewGrid when the window opens.
        /// </summary>
        private SectionBridgeGraphicView _previewSectionView;
        /// <summary>
        /// Copies of the wizard bridge data list taken in init, assigned back as the live list when
        /// the window closes without being accepted.
        /// </summary>
        private List<object> OldDataList;
        /// <summary>
        /// Working copy of the model templates, edited through the control and written back to the
        /// model only when the dialog is accepted.
        /// </summary>
        System.Collections.Generic.SortedList<int, Objects.Template.TemplateBase> _templates;
        Model _model;

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowBridge2GeometryDefinition"/> class.
        /// </summary>
        /// <param name="model"> Model</param>
        public WindowBridge2GeometryDefinition(Model model)
        {
            _model = model;
            // Must run before init, which hands _templates to the bridge wizard Init and, by ref,
            // to the editing control.
            CloneTemplate();
            InitializeComponent();
            init();
            this.WindowState = WindowState.Maximized;
        }
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void init()
        {
            Title = Software.NameHiStrA + " Bridge geometry definition";
            this.Icon = ResourcesManager.ImageHelper.Icon;
            OldDataList = new List<object>();
            var dataList = Model.wizardBridge.DataList;
            // Each item is copied so that the snapshot holds separate objects; bridge definitions
            // and backfills get their nested data handled below.
            foreach (var itemdatali in dataList)
            {
                var item = Objects.BaseObject.CopyFrom(itemdatali);
                if (itemdatali is BridgeDefinition)
                {
                    BridgeDefinition variz = itemdatali as BridgeDefinition;
                    BridgeDefinition varznew = item as BridgeDefinition;
                    // Binaries and Trunks are emptied and refilled with per-element copies, so the
                    // snapshot's children are its own objects rather than the ones being edited.
                    varznew.Binaries.Clear();
                    for (int i = 0; i < variz.Binaries.Count; i++)
                    {
                        varznew.Binaries.Add((Binary)Objects.BaseObject.CopyFrom(variz.Binaries[i]));
                    }
                    varznew.Trunks.Clear();
                    foreach (var tr in variz.Trunks)
                    {
                        var newtrunk = (BridgeTrunk)Objects.BaseObject.CopyFrom(tr.Value);
                        // The rebuilt dictionary is keyed by each copied trunk's own Key, not by
                        // the key it was stored under in the original.
                        varznew.Trunks.Add(newtrunk.Key, newtrunk);
                    }
                }
                else if (itemdatali is BackFill)
                {
                    BackFill variz = itemdatali as BackFill;
                    var valoren = item as BackFill;
                    // For backfills, CopyFrom on the copy also pulls the original's contents into
                    // it.
                    valoren.CopyFrom(variz);
                }

                OldDataList.Add(item);
            }

            _previewBridgeView = new BridgeGraphicView();
            _previewBridgeView.SelectedElementEvent += _previewBridgeView_SelectedElementEvent;
            _previewSectionView = new SectionBridgeGraphicView();
            _previewSectionView.SelectedElementEvent += _previewSectionView_SelectedElementEvent;
            // Data is seeded from the templates only when the list is empty, so reopening keeps
            // earlier edits; in that case the snapshot is empty too, and cancelling restores an
            // empty list.
            if (Model.wizardBridge.DataList.Count == 0)
            {
                Model.wizardBridge.Init(_templates, _model.Wizard);
            }

            // Passed by ref, so the control works on this window's _templates variable, which
            // SaveTemplate later copies into the model.
            _geometryDefinition = new UserControlBridgeGeometryDefinition(ref _templates, _model.Wizard);
            _geometryDefinition.UpdatePreviewChanged += UserControlBridgeGeometryDefinition_UpdatePreviewChanged;
            _geometryDefinition.SelectedTabItemPreviewChanged += UserControlBridgeGeometryDefinition_SelectedTabItemPreviewChanged;
            _geometryDefinition.SelectedSectionPreviewChanged += _geometryDefinition_SelectedSectionPreviewChanged;
            _geometryDefinition.SelectedCrossSectionEvent += _geometryDefinition_SelectedCrossSectionEvent;
            // Removing it first keeps the control from being added to mainGrid twice before it is
            // placed in row 1, column 0.
            this.mainGrid.Children.Remove(_geometryDefinition);
            Grid.SetRow(_geometryDefinition, 1);
            Grid.SetColumn(_geometryDefinition, 0);
            this.mainGrid.VerticalAlignment = VerticalAlignment.Stretch;
            this.mainGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
            this.mainGrid.Margin = new Thickness(0, 0, 0, 0);
            this.mainGrid.Children.Add(_geometryDefinition);
            // Only the section preview starts visible; changePreview swaps between the two views
            // later.
            previewGrid.Children.Add(_previewSectionView);

            // In this window's code only ButtonOk_Click sets DialogResult to true, so with OK
            // hidden a locked model always gets its snapshot restored on close.
            if (_model.IsLocked)
            {
                ButtonOk.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// A tab change in the control moves the profile preview's selection to the same index.
        /// </summary>
        private void UserControlBridgeGeometryDefinition_SelectedTabItemPreviewChanged(object sender, UserControlBridgeGeometryDefinition.SelectedTabItemPreviewChangedEventArgs e)
        {
            _previewBridgeView.setSelectedIndex(e.NuovoValore);
        }
        private void _geometryDefinition_SelectedCrossSectionEvent(object sender, UserControlBridgeGeometryDefinition.SelectedCrossSectionEventArgs e)
        {
            _previewSectionView.setSelectedIndex(e.SelectedItem);
        }
        private void _geometryDefinition_SelectedSectionPreviewChanged(object sender, UserControlBridgeGeometryDefinition.SelectedSectionPreviewChangedEventArgs e)
        {
            _previewBridgeView.SelectedSection = e.SelectedSection;
        }

        /// <summary>
        /// Reverse direction: clicking an element in the profile preview selects the tab at that
        /// index.
        /// </summary>
        private void _previewBridgeView_SelectedElementEvent(object sender, BridgeGraphicView.SelectedElementEventArgs e)
        {
            _geometryDefinition.TabControl1.SelectedIndex = e.SelectedItem;
        }
        /// <summary>
        /// Clicking in the section preview selects the matching cross-section in the control.
        /// </summary>
        private void _previewSectionView_SelectedElementEvent(object sender, SectionBridgeGraphicView.SelectedElementEventArgs e)
        {
            _geometryDefinition.SetActualCrossSectionSelectedIndex(e.SelectedItem);
        }

        private void CloneTemplate()
        {
            IDEcontrolsLibrary.EditTemplateUtility EditTemplateUtility = new IDEcontrolsLibrary.EditTemplateUtility();
            // The copy is taken so that edits in this window leave the model's templates untouched
            // until SaveTemplate.
            _templates = EditTemplateUtility.CopyFrom(_model.Collections.Templates);
            EditTemplateUtility = null;
        }
        private void SaveTemplate()
        {
            IDEcontrolsLibrary.EditTemplateUtility EditTemplateUtility = new IDEcontrolsLibrary.EditTemplateUtility();
            // A fresh copy replaces the model's collection, so after saving the model does not
            // share the window's working list.
            _model.Collections.Templates = EditTemplateUtility.CopyFrom(_templates);
            EditTemplateUtility = null;
        }

        /// <summary>
        /// Handles the UpdatePreviewChanged event of the UserControlBridgeGeometryDefinition control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="UserControlBridgeGeometryDefinition.UpdatePreviewChangedEventArgs"/> instance containing the event data.</param>
        private void UserControlBridgeGeometryDefinition_UpdatePreviewChanged(object sender, UserControlBridgeGeometryDefinition.UpdatePreviewChangedEventArgs e)
        {
            changePreview(e.NuovoValore);
        }
        private void changeSection(int i)
        {
            _previewBridgeView.SelectedSection = i;
        }
        private void changePreview(updatePreviewEnum i)
        {
            // UpdateSection and UpdateGeometryDefinition swap which preview sits in previewGrid:
            // both are removed, then only the wanted one is added back and redrawn.
            // UpdatePreviewSection and UpdatePreviewProfile just redraw the named view in place.
            if (i == updatePreviewEnum.UpdateSection)
            {
                this.previewGrid.Children.Remove(_previewSectionView);
                this.previewGrid.Children.Remove(_previewBridgeView);
                this.previewGrid.Children.Add(_previewSectionView);
                _previewSectionView.InvalidateVisual();
            }
            else if (i == updatePreviewEnum.UpdateGeometryDefinition)
            {
                this.previewGrid.Children.Remove(_previewSectionView);
                this.previewGrid.Children.Remove(_previewBridgeView);
                this.previewGrid.Children.Add(_previewBridgeView);
                _previewBridgeView.InvalidateVisual();
            }
            else if (i == updatePreviewEnum.UpdatePreviewSection)
            {
                _previewSectionView.InvalidateVisual();
            }
            else if (i == updatePreviewEnum.UpdatePreviewProfile)
            {
                _previewBridgeView.InvalidateVisual();
            }
        }

        /// <summary>
        /// Handles the Click event of the ButtonUp control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the 
        /// event data.</param>
        private void ButtonUp_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the star heights of rows 1 and 3: when row 1 is at 1 they become 0.7 and
            // 0.3, otherwise row 1 collapses to 0 and row 3 takes 1. For example, from 1/0 one
            // click gives 0.7/0.3, a second gives 0/1, and further clicks keep 0/1.
            if (this.mainGrid.RowDefinitions[1].Height.Value == 1.0)
            {
                this.mainGrid.RowDefinitions[1].Height = new GridLength(0.7, GridUnitType.Star);
                this.mainGrid.RowDefinitions[3].Height = new GridLength(0.3, GridUnitType.Star);
            }
            else
            {
                this.mainGrid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Star);
                this.mainGrid.RowDefinitions[3].Height = new GridLength(1, GridUnitType.Star);
            }

        }
        /// <summary>
        /// Handles the Click event of the ButtonDown control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the 
        /// event data.</param>
        private void ButtonDown_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of ButtonUp_Click with the rows reversed: from row 1/row 3 heights of 0/1 a
            // click gives 0.7/0.3, and another collapses row 3 to 0 with row 1 at 1.
            if (this.mainGrid.RowDefinitions[3].Height.Value == 1.0)
            {
                this.mainGrid.RowDefinitions[3].Height = new GridLength(0.3, GridUnitType.Star);
                this.mainGrid.RowDefinitions[1].Height = new GridLength(0.7, GridUnitType.Star);
            }
            else
            {
                this.mainGrid.RowDefinitions[3].Height = new GridLength(0, GridUnitType.Star);
                this.mainGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
            }
        }

        /// <summary>
        /// Handles the Click event of the ButtonOk control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the 
        /// event data.</param>
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true is what makes Window_Closing save the templates instead
            // of restoring the snapshot.
            DialogResult = true;
            this.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Any close where DialogResult is not true, such as the title-bar close, takes the
            // restore path.
            if (this.DialogResult == true)
            {
                SaveTemplate();
            }
            else
            {
                // Only the data list needs restoring here; template edits went to the _templates
                // copy, which is simply not saved.
                Model.wizardBridge.DataList = OldDataList;
            }
        }
    }
}
