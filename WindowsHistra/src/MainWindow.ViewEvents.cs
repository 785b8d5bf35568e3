/*
 * Handles the main window's ribbon, toolbar, status bar and 3D view events, and keeps those panels
 * in step with the active model view. Most handlers look up the active view control in
 * `_XNAcontrols.XNAcontrols` by `_ActiveWindowKey` and act on its model. Afterwards they redraw it
 * or refresh the toolbar, property panel and status bar. `controllo_updateWindowHandle` sets that
 * key. The `_suspendEvents` flag silences many handlers while it is set, and
 * `_ControlXNA_AnalysisExecuted` clears it. The device-initialized handlers unsubscribe themselves
 * so they run once, and they pause rendering while they prepare an opened or new model. When an
 * analysis finishes, the model is either kept locked with its results shown or unlocked and saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Input;
using System.Collections.ObjectModel;
using ModelLibrary;
using Objects;
using IDEcontrols;
using CommonIDEControls;
using EventLoggerAndDebug;
using ModelManagement;
using UtilityLibrary;
using UnityServiceClasses;
using UtilityLibrary.IO;
using UtilityLibrary.Tipi;
using UtilityLibrary.Units;
using System.Windows.Media.Effects;
using WindowTask = WindowsHistra.WindowTask;
using Convert = System.Convert;
using System.Windows.Input.Manipulations;
using System.CodeDom.Compiler;
using System.Windows.Interop;
using WindowsHistra.MVC;
using System.Security.AccessControl;
using WindowsHistra.Response;
using System.IO.Ports;
using System.Globalization;
using System.Collections.Concurrent;
using Google.Apis.Auth.OAuth2;
using Google.Cloud.Translation.V2;
using System.Web.UI;
using Microsoft.Win32;
using Application = System.Windows.Application;
using System.Windows.Media.Animation;

namespace WindowsHistra
{
    /// <summary>
    /// Logica di interazione per MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Opens the beam window through the window's own `Show` helper rather than a dialog call,
        /// so this handler does not wait for it to close.
        /// </summary>
        private void ShapeFunctionsWindowSubItem_Click(object sender, RoutedEventArgs e)
        {
            WindowShapeFunctionBeam window = new WindowShapeFunctionBeam();
            this.Show(window);
        }

        private void SectionBuilderWindowSubItem_Click(object sender, RoutedEventArgs e)
        {
            // The section builder is a Windows Forms form, so it is shown with the Forms
            // `ShowDialog`. With `ShowInTaskbar` set to false it gets no taskbar button of its own
            // while it blocks.
            System.Windows.Forms.Form window = new SectionBuilderUI.MainSectionBuilder();
            window.ShowInTaskbar = false;
            window.ShowDialog();
        }

        private void ConstitutiveLawWindowSubItem_Click(object sender, RoutedEventArgs e)
        {
            WindowConstitutiveLaw window = new WindowConstitutiveLaw();
            this.ShowDialog(window);
        }

        private void TestGroupWindow_Click(object sender, RoutedEventArgs e)
        {
            // Passes the active control's model by reference to the dialog. `_ActiveWindowKey`
            // must be present in the dictionary, because the indexer throws `KeyNotFoundException`
            // for a missing key.
            WindowTestGroup window = new WindowTestGroup(ref _XNAcontrols.XNAcontrols[_ActiveWindowKey].model);
            this.ShowDialog(window);
        }

        private void CheckNodeC_Click(object sender, RoutedEventArgs e)
        {
            // After the node definitions are checked, `_UpdateComputationalModelEvent` is raised
            // so that listeners rebuild what depends on them.
            ModelManagement.ComputationalElementsOperations.NodeCOperations.CheckNodeCDefinition(_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections);
            _UpdateComputationalModelEvent();
        }

        private void ClearNodeFiberConnection_Click(object sender, RoutedEventArgs e)
        {
            ModelManagement.ComputationalElementsOperations.NodeCOperations.CheckNodeCDefinition(_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections);
        }

        private void RunAllSubItem_Click(object sender, MouseButtonEventArgs e)
        {
            // Ignored while events are suspended, for example while an analysis started by
            // `RunAll` is still running.
            if (_suspendEvents)
                return;

            // Turns off solver debug mode first, so this menu item always runs the analyses in
            // normal mode.
            DefaultValues.SolverDebug = false;
            this.RunAll();
        }

        private void ImageShowProperty_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Toggles the property panel. When it is turned on, `UpdatePropertyControl` refreshes
            // the panel and makes it visible. When it is turned off, the panel and its dock are
            // collapsed so they take no layout space.
            _showProperty = !_showProperty;
            if (_showProperty)
                UpdatePropertyControl();
            else
            {
                PropertyControl1.Visibility = Visibility.Collapsed;
                docktbProperty.Visibility = Visibility.Collapsed;
            }
        }

        private void LockModel_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;
            // Does nothing when no view is active or the model is not locked. A locked model is
            // unlocked only after the user confirms, because `UnlockModel` is called with
            // `askIfUnlock` set to true.
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (this._XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsLocked)
                    UnlockModel(true);
            }
        }

        private void SetLabelGeometricOrComputational()
        {
            // Shows "C" only for the computational view and "G" for any other view type.
            if ((this._XNAcontrols.XNAcontrols[_ActiveWindowKey].ViewTypeCurrent == ViewTypeEnum.Computational)
                )
                this.LabelGeometricOrComputational.Content = "C";
            else
                this.LabelGeometricOrComputational.Content = "G";
        }

        private void ButtonGeomComp_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                // Switches between the geometric and computational view, then redraws the active
                // control so the change appears at once.
                Click_ViewGeometricOrComputationalModel(sender, e);
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].Redraw();
            }
        }

        private void ButtonExtruded_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                // Flips the extruded flag and passes it to `ModelDrawer` before the redraw, so the
                // next frame is drawn in the new mode.
                _isExtruded = !_isExtruded;
                ModelManagement.ModelDrawer.SetViewExtruded(_isExtruded);
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].Redraw();
            }
        }

        /// <summary>
        /// Discards analysis results and returns the model to editing. Only a `No` answer stops it;
        /// with `askIfUnlock` false there is no prompt at all. The order is: clear the results
        /// database, unlock or delete the result files, save, then switch the lock icon and the
        /// drawing back to the undeformed view.
        /// </summary>
        private void UnlockModel(bool askIfUnlock)
        {
            if (askIfUnlock && MessageBoxWindow.Show("Do you want to unlock this model? If you click on button yes results will be lost.", Software.NameHiStrA, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.OK, 0, 0) == MessageBoxResult.No)
                return;

            // The results database is opened on this model's `DBresults` and cleared before any
            // other step, whether or not the model is locked.
            DBManagement.DatabaseManager.Init(this.model.DBresults);
            DBManagement.DatabaseManager.database.Clear();

            // A locked model is unlocked by a modal wait window that works on the active control's
            // model. Otherwise, for solvers other than `NativeLibrary` and a model that has a file
            // path, the result files stored next to the user's file are deleted.
            if (model.IsLocked)
            {
                WindowTask.WindowWaitTask window = new WindowTask.WindowWaitTask();
                window.UnlockModel(_XNAcontrols.XNAcontrols[_ActiveWindowKey].model);
                this.ShowDialog(window);
            }
            else
            if (Software.Solver != SolverEnum.NativeLibrary && this.model.UserFilePathAndName != "")
                MVCManager.DeleteResultAnalysisInUserDirectory(this.model.UserFilePathAndName);

            // Saves after unlocking, so the saved file matches the state that has no results.
            this.Save();

            // Refreshes the lock icon and the drawing for the view type currently shown.
            UpdateLockUnlock(_XNAcontrols.XNAcontrols[_ActiveWindowKey].ViewTypeCurrent);
        }

        private void dropSelectGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_suspendEvents)
                return;

            // The selected value is split on ';' and the second field is parsed as the layer
            // index. For example, "Walls;3" makes layer 3 current. A value with no ';' throws
            // `IndexOutOfRangeException`, and a non-numeric second field throws `FormatException`.
            var array = (sender as ComboBox).SelectedValue.ToString().Split(';');

            _XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections.Layers.LayerCurrent = Convert.ToInt32(array[1]);
        }

        private void apri_finestra_grid(object sender, RoutedEventArgs e)
        {
            EditGridCoordinate();
        }

        private void UpdateLoadToolBarControl()
        {
            if (_suspendEvents)
                return;

            // Reloads the load toolbar from the active model's collections, passed by reference,
            // and from the session directory of that view.
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
                ToolBarControl.UpdateLoad(ref _XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections, _XNAcontrols.XNAcontrols[_ActiveWindowKey].SessionDirPathAbsolute);
        }

        private void UpdateResponseToolBarControl(ResponseTypeEnum ResponseType)
        {
            // Runs only for a locked model, since only a locked model has results to show.
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey) && this.model.IsLocked)
            {
                // The response type is stored in the drawer even while events are suspended. The
                // toolbar and color map below are refreshed only when events are live.
                ModelManagement.ModelDrawer.SetResponseType(ResponseType, false);

                if (_suspendEvents)
                    return;

                this.ToolBarControl.ShowResponse(ref this.model.Collections, this.model.DBresults, this.model.IsLocked, ResponseType, this._XNAcontrols.XNAcontrols[_ActiveWindowKey]);

                // Rebuilds the color map so the colors match the response just shown on the
                // toolbar.
                UpdatingColorMap(true, true);
            }
        }

        private void UpdatePropertyControl()
        {
            // Returns at once when the property panel is hidden, so hidden panels cost no refresh.
            if (!_showProperty)
                return;

            if (this._XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                try
                {
                    // `Dispatcher.Invoke` runs the refresh synchronously on the window's UI
                    // thread, so it can be called from other threads. Exceptions are logged with
                    // `DebugNonStop` and not rethrown, so a failed refresh does not interrupt the
                    // caller.
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                        () => { this.UpdatePropertyControl_CallByDelegate(); }));
                }
                catch (Exception ex)
                {
                    Logger.Log(ex, DebugLevel.DebugNonStop);
                }
            }
        }
        private void UpdatePropertyControl_CallByDelegate()
        {
            try
            {
                // Checks that the thread running this code is single-threaded apartment (STA),
                // which WPF controls require. On any other thread the refresh is skipped silently.
                if (System.Windows.Threading.Dispatcher.CurrentDispatcher.Thread.GetApartmentState() != System.Threading.ApartmentState.STA)
                    return;

                // Refreshes from the active model by reference. The panel is made visible only if
                // it is still switched on, because the flag may have changed after the call was
                // queued.
                this.PropertyControl1.Refresh(ref this._XNAcontrols.XNAcontrols[_ActiveWindowKey].model);
                if (_showProperty)
                {
                    this.PropertyControl1.Visibility = Visibility.Visible;
                    this.docktbProperty.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex) { Logger.Log(ex, DebugLevel.DebugNonStop); }
        }

        private void SetCurrentLevel()
        {
            if (_suspendEvents)
                return;

            // Moves the active view to its current level only when a view exists and events are
            // not suspended.
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].SetCurrentLevel();
        }

        private void SetDropSelectGroup()
        {
        }

        private void SetCurrentLevelAndGroup()
        {
            SetCurrentLevel();
            SetDropSelectGroup();
        }

        private void NotModelMessage()
        {
            MessageBoxWindow.Show("No model is defined. Click on \"New model\" or \"Open model\" in File menu", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, 0, 0);
        }

        private void ModalAnalysisSelectedMessage()
        {
            MessageBoxWindow.Show("The selected analysis is modal: it's not possible to perform the required operation.", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, 0, 0);
        }

        private void NotAnalysisExecutedMessage()
        {
            MessageBoxWindow.Show("No analysis has been performed", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, 0, 0);
        }

        /// <summary>
        /// The status label shows the level and coordinate text that the active view reports for
        /// itself.
        /// </summary>
        private void UpdateCurrentLevelText()
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
                labelStatusView.Content = _XNAcontrols.XNAcontrols[_ActiveWindowKey].GetLevelTextCoordinate();
        }

        private void buttonUpView_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                // Changes level first and then rewrites the label, so the label shows the new
                // level.
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].SetUpperLevel();
                UpdateCurrentLevelText();
            }
        }

        private void buttonDownView_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                // Same order as for the up button: change level, then update the label.
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].SetLowerLevel();
                UpdateCurrentLevelText();
            }
        }

        /// <summary>
        /// These toolbar buttons forward to the matching view menu handlers, so the button and the
        /// menu item always switch the view in the same way.
        /// </summary>
        private void View_3D_XY_Click(object sender, RoutedEventArgs e)
        {
            TreDXYSubMenuItem_Click(sender, e);
        }

        private void View_3D_XZ_Click(object sender, RoutedEventArgs e)
        {
            TreDXZSubMenuItem_Click(sender, e);
        }

        private void View_3D_YZ_Click(object sender, RoutedEventArgs e)
        {
            TreDYZSubMenuItem_Click(sender, e);
        }

        private void buttonYZview_Click(object sender, RoutedEventArgs e)
        {
            PlaneYZSubMenuItem_Click(sender, e);
        }

        private void buttonXZview_Click(object sender, RoutedEventArgs e)
        {
            PlaneXZSubMenuItem_Click(sender, e);
        }

        private void buttonXYview_Click(object sender, RoutedEventArgs e)
        {
            PlaneXYSubMenuItem_Click(sender, e);
        }

        private void button3Dview_Click(object sender, RoutedEventArgs e)
        {
            TreDSubMenuItem_Click(sender, e);
        }

        private void dropSelectUnitSetDefault_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // `SelectionChanged` can fire with nothing selected, for example when the list is
            // cleared. Returning here avoids casting a null item.
            if (dropSelectUnitSetDefault.SelectedItem == null)
                return;

            // Each `ComboBoxItem` must carry a `UnitSetEnum` in its `Tag`, otherwise the unboxing
            // cast throws. The new unit set becomes the default, and the property panel is
            // refreshed so its values show in the new units.
            UnitsManagement.SetUnitSetDefaultByUnitSetEnum((UnitSetEnum)((ComboBoxItem)dropSelectUnitSetDefault.SelectedItem).Tag);
            UpdatePropertyControl();

            // Response values and the legend are redrawn only when the legend is enabled and
            // expanded. A collapsed legend needs no conversion.
            if (this.ToolBarControl != null &&
                this.ToolBarControl.ExpanderLegend.IsEnabled && this.ToolBarControl.ExpanderLegend.IsExpanded)
            {
                this.UpdateResponseToolBarControl(ModelManagement.ModelDrawer.ResponseType);
                this.ToolBarControl.ShowLegend(_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections);
            }
        }

        private void UpdateStatusBar(userControlModel.ModeOfUseEventArgs e)
        {
            UpdateStatusBar(e.ModeOfUse, e.ResponseType);
        }

        private void UpdateStatusBar(ModeOfUseEnum ModeOfUse, ResponseTypeEnum ResponseType)
        {
            // Builds the status text from the response type and the mode of use, plus the number
            // of designer nodes and of selected elements.
            string Content = CustomConverter.GetStringStatusBar(ResponseType, ModeOfUse, ModelManagement.ModelDesigner.Nodes.Count, ModelManagement.ModelDesigner.ElementsSelected.Count);

            // In the `DesignElem` and `DesignNode` modes the text only replaces the status line.
            // Every other mode also adds it to the status log and the trace log.
            if (ModeOfUse != ModeOfUseEnum.DesignElem && ModeOfUse != ModeOfUseEnum.DesignNode)
            {
                this.statusBar2.AddLogStatus(Content);
                Logger.Log(Content, DebugLevel.TraceOn);
            }

            this.statusBar2.StatusText = Content;

            SetLabelGeometricOrComputational();
        }

        private void UpdateStatusBar(string content)
        {
            // Uses the same text for the status bar and for the log.
            UpdateStatusBar(content, content);
        }

        private void UpdateStatusBar(string content, string log)
        {
            // The `log` text goes only to the trace logger. The `content` text goes to both the
            // status line and the status log.
            Logger.Log(log, DebugLevel.TraceOn);
            this.statusBar2.StatusText = content;
            this.statusBar2.AddLogStatus(content);
        }

        private void UpdateLockUnlock(ViewTypeEnum ViewType)
        {
            if (_suspendEvents)
                return;

            // The icon is taken from the third merged resource dictionary, which must define
            // `botton_Lock` and `botton_Unlock`. A locked model draws its displacements. An
            // unlocked model disposes the response panels, hides the legend and draws the
            // undeformed shape.
            if (this._XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsLocked)
            {
                this.Lock_Unlock.Data = (Geometry)this.Resources.MergedDictionaries[2]["botton_Lock"];
                DrawResponseDisplacements();
            }
            else
            {
                this.Lock_Unlock.Data = (Geometry)this.Resources.MergedDictionaries[2]["botton_Unlock"];
                this.ToolBarControl.DisposeResponse();
                this.ToolBarControl.DisposeResponseInSolving();
                this.ToolBarControl.HideLegend();
                DrawUndeformed(ViewType);
            }
            // A single redraw at the end shows whichever branch ran.
            _XNAcontrols.XNAcontrols[_ActiveWindowKey].Redraw();
        }

        private void DockPanelSplitterRight_MouseEnter(object sender, MouseEventArgs e)
        {
            // `Mouse.OverrideCursor` applies to the whole application, so the horizontal resize
            // cursor shows while the pointer is over the splitter.
            Mouse.OverrideCursor = Cursors.ScrollWE;
        }

        private void DockPanelSplitterRight_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Arrow;
        }

        private void DockPanelSplitterLeft_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.ScrollWE;
        }

        private void DockPanelSplitterLeft_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Arrow;
        }

        private void controllo_updateWindowHandle(object sender, userControlModel.handleEventArgs e)
        {
            // Records which view control is active. Every handler that indexes `XNAcontrols` uses
            // this key.
            this._ActiveWindowKey = e.Key;
        }

        private void controllo_Loaded(object sender, RoutedEventArgs e)
        {
            // Rendering resumes once the control is loaded.
            _ControlXNA.StopRendering = false;
        }

        private void _ControlXNA_updateMousePosition(object sender, userControlModel.MousePositionEventArgs e)
        {
            // When the designer holds nodes, the last node's point becomes the first point of the
            // coordinate control. The current pointer position is then set as the second point.
            if (ModelManagement.ModelDesigner.Nodes.Count > 0)
                this.ToolBarControl.SetCoordinateControlFirstPoint(ModelManagement.ModelDesigner.Nodes.Collection.Last().Value.GetAs<Node>().Point);
            this.ToolBarControl.SetCoordinateControlPoint(e.Position);

            // Each axis is converted from base units to the displacement unit of the current unit
            // set before the label text is built.
            string X = UnitsManagement.ConvertFromBaseToString(e.Position.X, DimensionalFigureEnum.Displacements, true, 2);
            string Y = UnitsManagement.ConvertFromBaseToString(e.Position.Y, DimensionalFigureEnum.Displacements, true, 2);
            string Z = UnitsManagement.ConvertFromBaseToString(e.Position.Z, DimensionalFigureEnum.Displacements, true, 2);

            this.labelStatusCoordXYZValue.Content = "(" + "X=" + X + "; Y=" + Y + "; Z=" + Z + ")";
        }

        private void _ControlXNA_updateModeOfUseEvent(object sender, userControlModel.ModeOfUseEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                // Updates the property panel's mode before the status bar, so both reflect the new
                // mode.
                UpdateElementSelected(e.ModeOfUse);
                UpdateStatusBar(e);
            }
        }

        private void UpdateElementSelected(ModeOfUseEnum modeOfUse)
        {
            // Skips the refresh only when a design mode (its name contains "Design") is repeated.
            // For example, `DesignNode` reported twice refreshes once, and any change of mode
            // always refreshes.
            if (modeOfUse.ToString().Contains("Design") && PropertyControl1.ModeOfUse == modeOfUse)
                return;
            else
            {
                PropertyControl1.ModeOfUse = modeOfUse;
                UpdatePropertyControl();
            }
        }

        private void _ControlXNA_NotifyDeviceIsInitializedEventHandler_InOpening(object sender, userControlModel.NotifyDeviceIsInitializedEventArgs e)
        {
            // The handler unsubscribes itself first, so it runs only for the first device
            // initialization after an open. Rendering stops while textures and the grid are
            // prepared.
            _XNAcontrols.XNAcontrols[_ActiveWindowKey].NotifyDeviceIsInitializedEventHandler -= _ControlXNA_NotifyDeviceIsInitializedEventHandler_InOpening;
            _XNAcontrols.XNAcontrols[_ActiveWindowKey].StopRendering = true;

            if (e.IsModelOpened)
            {
                // Textures need the freshly created device, which is why this work waits for this
                // event rather than running when the file is read.
                OpenModelOperations.InitTexture(_XNAcontrols.XNAcontrols[_ActiveWindowKey].SessionDirPathAbsolute, _XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections, e.Device);
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].UpdateGridCoordinate();
                // Loading is not an edit, so the model is marked unmodified after its setup steps.
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsModified = false;

                UpdateLockUnlock(ViewTypeEnum.Geometric);
                ModelManagement.ModelDrawer.ResponseType = ResponseTypeEnum.NONE;
            }

            // Rendering resumes whether or not a model was opened.
            _XNAcontrols.XNAcontrols[_ActiveWindowKey].StopRendering = false;
        }

        private void _ControlXNA_NotifyDeviceIsInitializedEventHandler_InNewModel(object sender, userControlModel.NotifyDeviceIsInitializedEventArgs e)
        {
            // A one-shot handler like the opening one. It detaches itself and pauses rendering
            // while collections, toolbars, panels, the status bar and the title are set up for the
            // new model.
            _XNAcontrols.XNAcontrols[_ActiveWindowKey].NotifyDeviceIsInitializedEventHandler -= _ControlXNA_NotifyDeviceIsInitializedEventHandler_InNewModel;
            _XNAcontrols.XNAcontrols[_ActiveWindowKey].StopRendering = true;


            UpdateLockUnlock(ViewTypeEnum.Geometric);
            InitializeCollections();
            this.UpdateCurrentLevelText();
            this.UpdateLoadToolBarControl();
            this.UpdatePropertyControl();
            this.UpdateStatusBar("New model builded");
            this.SetTitle();
            ModelManagement.ModelDrawer.ResponseType = ResponseTypeEnum.NONE;
            // The window state cycles from minimized to maximized, so the window always ends up
            // maximized.
            this.WindowState = WindowState.Minimized;
            this.WindowState = WindowState.Maximized;

            _XNAcontrols.XNAcontrols[_ActiveWindowKey].StopRendering = false;
            // The new model is flagged as modified after setup, so it counts as unsaved until it
            // is first saved.
            _XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsModified = true;

            SetViewWizard(this._Wizard);

            // The final redraw happens after the wizard view is set, so the first frame shows that
            // view.
            _XNAcontrols.XNAcontrols[_ActiveWindowKey].Redraw();
        }

        /// <summary>
        /// Routes a response type requested by the view to the handler that shows it. Types with no
        /// case do nothing.
        /// </summary>
        private void _ControlXNA_ResponseEvent(object sender, ResponseTypeEnum e)
        {
            switch (e)
            {
                case ResponseTypeEnum.ThrustRespDetailed:
                    // The thrust and tensor handlers are called with null event arguments.
                    this.ThrustRespDetailedSubItem_Click(sender, null);
                    break;
                case ResponseTypeEnum.ElemShearElasticDebug:
                case ResponseTypeEnum.NodalEquilibriumDebug:
                case ResponseTypeEnum.GaussPointForcesDebug:
                case ResponseTypeEnum.GaussPointForcesTotalDebug:
                    this.InterfaceDebugDetailedSubItem_Click(e);
                    break;
                case ResponseTypeEnum.InterfaceRespDetailed:
                case ResponseTypeEnum.NodalEquilibriumRespDetailed:
                    this.InterfaceRespDetailedSubItem_Click(e);
                    break;
                case ResponseTypeEnum.GaussPointForcesRespDetailed:
                    this.InterfaceRespDetailedSubItem_Click(e);
                    break;
                case ResponseTypeEnum.ElemDiagrRespDetailed:
                case ResponseTypeEnum.GaussPointForcesTotalRespDetailed:
                    this.InterfaceRespDetailedSubItem_Click(e);
                    break;
                case ResponseTypeEnum.ElemShearElasticRespDetailed:
                case ResponseTypeEnum.InterfaceManageForceRespDetailed:
                    this.InterfaceRespDetailedSubItem_Click(e);
                    break;
                case ResponseTypeEnum.StressesRespDetailed:
                    this.InterfaceRespDetailedSubItem_Click(e);
                    break;
                case ResponseTypeEnum.RampFrameSpringRespDetailed:
                    {
                        // The ramp frame spring response opens in its own window built on the
                        // active model's collections. The window is shown without waiting for it.
                        WindowFrameResponse2 window = new WindowFrameResponse2(_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections);
                        this.Show(window);
                    }
                    break;
                case ResponseTypeEnum.PlateShellFromKirchhoff:
                case ResponseTypeEnum.PlateShellFromReissner:
                case ResponseTypeEnum.PlateFromReissner:
                case ResponseTypeEnum.PlateFromKirchhoff:
                case ResponseTypeEnum.FrameSpringRespGraphic:
                case ResponseTypeEnum.FrameSpringRespDetailed:
                case ResponseTypeEnum.FrameSpringRespDetailed100:
                case ResponseTypeEnum.WallRespGraphic:
                    this.FrameSpringRespSubItem_Click(sender, e);
                    break;
                case ResponseTypeEnum.ConstraintInterfaceRespDetailed:
                    this.InterfaceRespDetailedSubItem_Click(e);
                    break;
                case ResponseTypeEnum.TensorRespDetailed:
                    this.TensorRespDetailedSubItem_Click(sender, null);
                    break;
                default:
                    break;
            }
        }

        private void _ControlXNA_LogStatusEvent(object sender, userControlModel.LogStatusEventArgs e)
        {
            UpdateStatusBar(e.Log);
        }

        private void _ControlXNA_ShowLegendEvent(object sender, userControlModel.ShowLegendEventArgs e)
        {
            // Node, plate and frame dimension coloring never shows a legend. Any other coloring
            // shows or hides the legend by `showLegend`, using the model of the sending view. That
            // sender must be a `userControlModel`.
            switch (e.ViewColorElement)
            {
                case ViewColorElementEnum.NODE:
                case ViewColorElementEnum.PLATE:
                case ViewColorElementEnum.FrameDimensions:
                    this.ToolBarControl.HideLegend();
                    break;
                default:
                    if (e.showLegend)
                        this.ToolBarControl.ShowLegend(((IDEcontrols.userControlModel)sender).model.Collections, e.ViewColorElement);
                    else
                        this.ToolBarControl.HideLegend();
                    break;
            }
        }

        private void _ControlXNA_AnalysisExecuted(object sender, EventArgs e)
        {
            // Re-enables events and clears the running flag before anything else, so the handlers
            // called below are not silenced.
            _suspendEvents = false;
            _analysisIsRunning = false;
            // The sender must be the solver window. If that window asked to close the program
            // without a prompt, the main window closes that way.
            if (((WindowAnalyses.WindowSolver)sender).CloseWithoutAsk)
                this.CloseWithoutAsk();

            ModelManagement.ModelDrawer.DrawActive = true;
            this.ToolBarControl.DisposeResponseInSolving();

            switch (Software.Solver)
            {
                case SolverEnum.NativeLibrary:
                    {
                        // With the `NativeLibrary` solver, the model stays locked in the
                        // computational view only if at least one analysis produced results.
                        // Otherwise it is unlocked without asking, which clears and saves the
                        // model.
                        if (ThereAreAnalysesExecuted())
                            UpdateLockUnlock(ViewTypeEnum.Computational);
                        else
                            UnlockModel(false);
                        break;
                    }
                case SolverEnum.HiperSIS:
                default:
                    // Every other solver always goes to the locked computational view.
                    UpdateLockUnlock(ViewTypeEnum.Computational);
                    break;
            }
        }

        private bool ThereAreAnalysesExecuted()
        {
            // True when the model's collections report one or more executed analyses.
            return this.model.Collections.GetAnalysesExecuted().Count > 0;
        }

        private void RadioButtonAutoOsnap_Click(object sender, RoutedEventArgs e)
        {
            // Each radio button sets the application-wide snap option that `ModelSnapOperations`
            // reads.
            ModelManagement.ModelSnapOperations.SnapOption = SnapOptionEnum.Automatic;
        }

        private void RadioButtonTopPlaneOsnap_Click(object sender, RoutedEventArgs e)
        {
            ModelManagement.ModelSnapOperations.SnapOption = SnapOptionEnum.TopPlane;
        }

        private void RadioButtonBottomPlaneOsnap_Click(object sender, RoutedEventArgs e)
        {
            ModelManagement.ModelSnapOperations.SnapOption = SnapOptionEnum.BottomPlane;
        }

        private void RadioButtonAllOsnap_Click(object sender, RoutedEventArgs e)
        {
            ModelManagement.ModelSnapOperations.SnapOption = SnapOptionEnum.All;
        }

        private void checkBoxEndPoint_Click(object sender, RoutedEventArgs e)
        {
            // `IsChecked` is a nullable bool, and `.Value` throws in the indeterminate state.
            // These check boxes must therefore stay two-state. Each one sets one flag in the
            // shared snap settings.
            ModelManagement.ModelSnapOperations.SnapSetting.EndPoint = ((CheckBox)sender).IsChecked.Value;
        }

        private void checkBoxNearPoint_Click(object sender, RoutedEventArgs e)
        {
            ModelManagement.ModelSnapOperations.SnapSetting.NearPoint = ((CheckBox)sender).IsChecked.Value;
        }

        private void checkBoxMidlePoint_Click(object sender, RoutedEventArgs e)
        {
            ModelManagement.ModelSnapOperations.SnapSetting.MidlePoint = ((CheckBox)sender).IsChecked.Value;
        }

        private void checkBoxIntersectPoint_Click(object sender, RoutedEventArgs e)
        {
            ModelManagement.ModelSnapOperations.SnapSetting.IntersectionPoint = ((CheckBox)sender).IsChecked.Value;
        }

        private void checkBoxPerpendicularPoint_Click(object sender, RoutedEventArgs e)
        {
            ModelManagement.ModelSnapOperations.SnapSetting.PerpendicularPoint = ((CheckBox)sender).IsChecked.Value;
        }

        private void checkBoxOrthoPointX_Click(object sender, RoutedEventArgs e)
        {
            ModelManagement.ModelSnapOperations.SnapSetting.OrthoPointX = ((CheckBox)sender).IsChecked.Value;
        }

        private void checkBoxOrthoPointY_Click(object sender, RoutedEventArgs e)
        {
            ModelManagement.ModelSnapOperations.SnapSetting.OrthoPointY = ((CheckBox)sender).IsChecked.Value;
        }

        private void checkBoxOrthoPointZ_Click(object sender, RoutedEventArgs e)
        {
            ModelManagement.ModelSnapOperations.SnapSetting.OrthoPointZ = ((CheckBox)sender).IsChecked.Value;
        }

        private void checkBoxAlignment_Click(object sender, RoutedEventArgs e)
        {
            ModelManagement.ModelSnapOperations.SnapSetting.Alignment = ((CheckBox)sender).IsChecked.Value;
        }

        private void checkBoxOrthoAlignment_Click(object sender, RoutedEventArgs e)
        {
            ModelManagement.ModelSnapOperations.SnapSetting.OrthoAlignment = ((CheckBox)sender).IsChecked.Value;
        }

        private void textBoxTolleranceSnap_TextChanged(object sender, TextChangedEventArgs e)
        {
            float tollerance;
            // A comma is turned into a dot and the text is parsed with the invariant culture, so
            // "0,5" and "0.5" both give 0.5. Text that fails to parse, such as "1,000.5" (which
            // becomes "1.000.5"), leaves the snap radius unchanged.
            if (float.TryParse(((TextBox)sender).Text.Replace(Convert.ToChar(","), Convert.ToChar(".")), NumberStyles.Any, CultureInfo.InvariantCulture, out tollerance))
                ModelManagement.ModelDesigner.R = tollerance;
        }

        private void OnExitClick(object sender, RoutedEventArgs e)
        {
            // `Close` goes through the window's normal closing events rather than ending the
            // program directly.
            this.Close();
        }

        private void ribbonMenu_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Searches the visual tree depth first, in child order. Each child is returned if it has
        /// the wanted type; otherwise its own subtree is searched before the next sibling. For
        /// example, in a Grid holding a Border with a TextBox inside and then a second TextBox, the
        /// TextBox inside the Border is returned.
        /// </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            // No match anywhere below `obj` gives null, so callers must check for it.
            return null;
        }
    }
}
