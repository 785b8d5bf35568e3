/*
 * Handles the main window's menu commands: saving under a new name, opening the log, DXF and INP
 * import and export, measurements, grid editing, selection, view layout and colouring, and
 * template definition. Most handlers look up the active view control in _XNAcontrols.XNAcontrols
 * by _ActiveWindowKey. They act only when that key is present, and otherwise do nothing or call
 * NotModelMessage. Several handlers return at once while _suspendEvents is set. Dialog-driven
 * commands pass the active model, or its Collections, to a window shown through ShowDialog, then
 * refresh the view, toolbar, legend or property panel once it closes. Some commands check Ordering
 * flags first and show a message instead of running.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Xml.Serialization;

using Microsoft.Win32;

using ModelLibrary;
using LanguageManager;
using Objects;
using Objects.Object;
using Objects.Template;
using CommonObjectManagement;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using ComputationalElementsOperations = ModelManagement.ComputationalElementsOperations;
using ReportLibrary2;
using EventLoggerAndDebug;
using Hardcodet.Wpf.TaskbarNotification;
using BelleLio;
using IDEcontrolsLibrary;
using ModelManagement;
using WindowsHistra.WindowTask;
using WindowsHistra.MVC;
using WindowsHistra.GridEditor;
using WindowsHistra.WindowModel;
using WindowsHistra.IO;
using System.Text.RegularExpressions;
using System.Web;
using WindowsHistra.Wizard;
using System.Windows.Threading;
using WpfStyle;
using System.Runtime.InteropServices;
using MessageBoxWindow = EventLoggerAndDebug.MessageBoxWindow;
using MenuItem = System.Windows.Controls.MenuItem;
using Path = System.IO.Path;

namespace WindowsHistra
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Save

        /// <summary>
        /// Returns true only when the user confirms the dialog and every later step completes
        /// without an exception. Cancelling returns false. An exception shows an error box, is
        /// logged, and also returns false, even if the file was already written before a later step
        /// threw.
        /// </summary>
        private bool SaveAs()
        {
            var saveFileDialog = new System.Windows.Forms.SaveFileDialog();

            // An empty UserFilePath means the active view has no saved location yet, as for a
            // model never saved, so the dialog starts in the last folder used anywhere in the
            // application.
            if (_XNAcontrols.XNAcontrols[_ActiveWindowKey].UserFilePath != "")
            {
                saveFileDialog.InitialDirectory = _XNAcontrols.XNAcontrols[_ActiveWindowKey].UserFilePath;
            }
            else
            {
                saveFileDialog.InitialDirectory = DefaultValues.lastUserPath;
            }


            // The name box is pre-filled with the current base name, without extension, so
            // re-saving next to the existing file only needs a confirm.
            saveFileDialog.FileName = _XNAcontrols.XNAcontrols[_ActiveWindowKey].UserFileName;
            // Each filter is a description|pattern pair. FilterIndex is one-based, so the value 1
            // on the next line selects the hrb entry, not the hrs entry that DefaultExt names.
            saveFileDialog.Filter =
                "hrb file (*.hrb)|*.hrb|hrs file (*.hrs)|*.hrs|hrx file (*.hrx)|*.hrx|All files (*.*)|*.*";

            saveFileDialog.FilterIndex = 1;
            // RestoreDirectory puts the process's current directory back after the dialog closes,
            // so browsing here does not change relative-path resolution elsewhere.
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.DefaultExt = "hrs";
            saveFileDialog.Title = Software.NameHiStrA + " - Save model files";

            bool ret = false;
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // The full path is stored on both the view control and its model, then split.
                    // For example, D:\models\beam.hrs gives UserFilePath D:\models and
                    // UserFileName beam.
                    _XNAcontrols.XNAcontrols[_ActiveWindowKey].UserFilePathAndName = saveFileDialog.FileName;
                    _XNAcontrols.XNAcontrols[_ActiveWindowKey].model.UserFilePathAndName = saveFileDialog.FileName;
                    _XNAcontrols.XNAcontrols[_ActiveWindowKey].UserFilePath = Path.GetDirectoryName(saveFileDialog.FileName);
                    _XNAcontrols.XNAcontrols[_ActiveWindowKey].UserFileName = Path.GetFileNameWithoutExtension(saveFileDialog.FileName);
                    // The next dialog opened for a view that has no folder of its own starts from
                    // this folder.
                    DefaultValues.lastUserPath = _XNAcontrols.XNAcontrols[_ActiveWindowKey].UserFilePath;

                    // These path fields must be set before SaveModel runs, because SaveModel reads
                    // UserFilePathAndName from the view control to know where to write.
                    UnlockModel(false);
                    ToolBarControl.SetLoadConditionView(0);
                    SaveModel();
                    // The saved file is appended to the recent-files store, and
                    // SetLastFilesRecentlyOpen then rebuilds the menu entries from it.
                    new XmlReaderUtility(XmlReaderUtility.LastFilesRecentlyOpenFilename).AddNewNodeInLastFiles(saveFileDialog.FileName);
                    SetLastFilesRecentlyOpen();
                    SetTitle();

                    // The status bar text includes the full chosen path. ret becomes true only
                    // after all preceding steps succeeded.
                    UpdateStatusBar("Save model in: " + saveFileDialog.FileName);
                    ret = true;
                }
                catch (Exception e)
                {
                    // The message carries the chosen file name, so the log entry identifies which
                    // target failed.
                    string msg = "Error in MainWindow>SaveAs: FileName = " + saveFileDialog.FileName;
                    MessageBoxWindow.Show(msg, Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Error,
                        MessageBoxResult.OK);
                    Logger.Log(e, msg, DebugLevel.Error);
                }
            }

            return ret;
        }

        /// <summary>
        /// Stamps the installed version onto the model field, then gives the active view's model,
        /// its absolute session directory and its target path to a WindowWaitTask. That window is
        /// shown modally, so this method returns only once it closes. SetNotify runs afterwards.
        /// </summary>
        private void SaveModel()
        {
            // The version stamp is written on the window's model field before the save is handed
            // off.
            model.version = Software.ReadInstalledVersion();

            WindowWaitTask windowWaitTask = new WindowWaitTask();
            windowWaitTask.SaveModel(_XNAcontrols.XNAcontrols[_ActiveWindowKey].model, _XNAcontrols.XNAcontrols[_ActiveWindowKey].SessionDirPathAbsolute, _XNAcontrols.XNAcontrols[_ActiveWindowKey].UserFilePathAndName);
            // Modal display blocks the caller, so SaveAs continues with the recent-files update
            // only after the save window has closed.
            ShowDialog(windowWaitTask);
            // The out value from SetNotify is not used here.
            SetNotify(out bool? showNotify);
        }

        #endregion

        #region Event Report

        /// <summary>
        /// Passes the log text file path from Logger straight to Process.Start. There is no
        /// active-model check, because the log does not depend on an open model.
        /// </summary>
        private void OpenLogFileSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(Logger.PathLogTextFile);
        }

        #endregion

        #region DXF

        /// <summary>
        /// Opens the DXF import window on the active model's Collections, with a start folder
        /// chosen the same way as in SaveAs, then redraws the view so the result is shown.
        /// </summary>
        private void ImportDxfSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents) return;

            // Demo builds get a notice box at this point.
            if (Ordering.Version == VersionCodeEnum.Versione_Demo)
            {
                MessageBoxWindow.Show("Demo version limitations: command not enabled.", Software.NameHiStrA + " - Demo",
                    MessageBoxButton.OK, MessageBoxImage.Asterisk,
                    MessageBoxResult.OK);
            }

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                string defaultPath;
                if (_XNAcontrols.XNAcontrols[_ActiveWindowKey].UserFilePath != "")
                {
                    defaultPath = _XNAcontrols.XNAcontrols[_ActiveWindowKey].UserFilePath;
                }
                else
                {
                    defaultPath = DefaultValues.lastUserPath;
                }

                // Collections is passed by ref, so the window may assign a whole new collections
                // object to the model field and not only change its contents. Redraw afterwards
                // makes the view draw whatever is there now.
                var ImportDxf = new DxfImportWindow(ref _XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections, defaultPath);
                ShowDialog(ImportDxf);
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].Redraw();
            }
            else
                NotModelMessage();
        }

        /// <summary>
        /// Works like the DXF import but opens InpImportWindow. The same folder choice applies, and
        /// the view is redrawn after the window closes.
        /// </summary>
        private void ImportInpSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents) return;

            if (Ordering.Version == VersionCodeEnum.Versione_Demo)
            {
                MessageBoxWindow.Show("Demo version limitations: command not enabled.", Software.NameHiStrA + " - Demo",
                    MessageBoxButton.OK, MessageBoxImage.Asterisk,
                    MessageBoxResult.OK);
            }

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                string defaultPath;
                if (_XNAcontrols.XNAcontrols[_ActiveWindowKey].UserFilePath != "")
                {
                    defaultPath = _XNAcontrols.XNAcontrols[_ActiveWindowKey].UserFilePath;
                }
                else
                {
                    defaultPath = DefaultValues.lastUserPath;
                }

                // As with DXF, the by-ref Collections lets the import window replace the model's
                // collections object.
                var ImportInp = new InpImportWindow(ref _XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections, defaultPath);
                ShowDialog(ImportInp);
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].Redraw();
            }
            else
                NotModelMessage();
        }

        /// <summary>
        /// Exports through DxfExportWindow using the same start-folder rule. Unlike the imports, it
        /// has no _suspendEvents check and no redraw after the window closes.
        /// </summary>
        private void ExportDxfSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                string defaultPath;
                if (_XNAcontrols.XNAcontrols[_ActiveWindowKey].UserFilePath != "")
                {
                    defaultPath = _XNAcontrols.XNAcontrols[_ActiveWindowKey].UserFilePath;
                }
                else
                {
                    defaultPath = DefaultValues.lastUserPath;
                }

                var ExportDxf = new DxfExportWindow(ref _XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections, defaultPath);
                ShowDialog(ExportDxf);
            }
            else
                NotModelMessage();
        }

        #endregion

        #region Tools

        /// <summary>
        /// Rebuilds the computational model from the window's model field, passing true as the
        /// second argument. Nothing happens when no view is active.
        /// </summary>
        private void UpdateModelItem_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents) return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                ModelOperations.UpdateComputationalModel(model, true);
            }
        }

        #endregion

        #region Measures

        /// <summary>
        /// Starts a linear measurement on the active view. With no active view the click is ignored
        /// silently.
        /// </summary>
        private void LinearMeasurementSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].LinearMeasurement();
            }
        }

        /// <summary>
        /// Starts an area measurement on the active view. It is silent when no view is active, like
        /// the linear variant.
        /// </summary>
        private void AreaMeasurementSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].AreaMeasurement();
            }
        }

        #endregion

        #region Model

        /// <summary>
        /// Lets the advanced options window edit the active model, which it receives by ref.
        /// Afterwards the computational model is updated and SetResponseCommand runs, but only when
        /// the model is not locked; a locked model skips both steps.
        /// </summary>
        private void AdvancedOptionSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents) return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                var advancedOptionsWindow = new AdvancedOptionsWindow(ref _XNAcontrols.XNAcontrols[_ActiveWindowKey].model);
                ShowDialog(advancedOptionsWindow);

                if (!_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsLocked)
                {
                    _UpdateComputationalModelEvent();
                    SetResponseCommand();
                }
            }
        }

        #endregion

        #region Property

        /// <summary>
        /// Shows the model property window for the window's model field, once an active view is
        /// confirmed.
        /// </summary>
        private void ModelProperty_SubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents) return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                var modelPropertyWindow = new ModelPropertyWindow(model);
                ShowDialog(modelPropertyWindow);
            }
        }

        /// <summary>
        /// The level menu entry forwards to EditGridCoordinate, which holds the _suspendEvents and
        /// active-view checks.
        /// </summary>
        private void LevelSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            EditGridCoordinate();
        }

        /// <summary>
        /// Lets the user edit the active model's grid coordinates, line references and layers in
        /// one GridWindow. All three are passed from the same Collections, so the edits land
        /// directly in the model.
        /// </summary>
        private void EditGridCoordinate()
        {
            if (_suspendEvents) return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                var levellingWindow = new GridWindow(_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections.GridCoordinates,
                    _XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections.LineReferences,
                    _XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections.Layers);
                bool? levellingRet = ShowDialog(levellingWindow);
                // ShowDialog returns bool?, and .Value would throw on null. Grid lookups are
                // rebuilt only when the dialog confirms. The view reads its grid lines again
                // (and redraws) and the level text is refreshed either way.
                if (levellingRet.Value)
                {
                    ModelGridOperations.Init(_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections);
                }
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].UpdateGridCoordinate();
                UpdateCurrentLevelText();
            }
        }

        #endregion

        #region Select

        /// <summary>
        /// Opens the selection window in Group mode on the active model, passed by ref. This
        /// variant shows in the taskbar and opens centred on screen. The property panel is
        /// refreshed after the window closes, so it matches the new selection.
        /// </summary>
        private void SelectByGroupSubItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                var windowSelectGroup = new WindowSelectGroup(ref _XNAcontrols.XNAcontrols[_ActiveWindowKey].model, SelectionByEnum.Group)
                {
                    ShowInTaskbar = true,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
                ShowDialog(windowSelectGroup);
                UpdatePropertyControl();
            }
        }

        /// <summary>
        /// Same selection window in Loads mode, with default window placement, and the property
        /// panel refreshed afterwards.
        /// </summary>
        private void SelectByLoadSubItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                var windowSelectGroup = new WindowSelectGroup(ref _XNAcontrols.XNAcontrols[_ActiveWindowKey].model, SelectionByEnum.Loads);
                ShowDialog(windowSelectGroup);
                UpdatePropertyControl();
            }
        }

        /// <summary>
        /// Same selection window in Material mode. The three select handlers differ only in the
        /// SelectionByEnum value and, for Group, the placement settings.
        /// </summary>
        private void SelectByMaterialSubItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                var windowSelectGroup = new WindowSelectGroup(ref _XNAcontrols.XNAcontrols[_ActiveWindowKey].model, SelectionByEnum.Material);
                ShowDialog(windowSelectGroup);
                UpdatePropertyControl();
            }
        }

        #endregion

        #region View

        /// <summary>
        /// The four layout handlers differ only in the number passed to SetNumberOfView: 1 here,
        /// then 2, 3 and 4.
        /// </summary>
        private void OneViewMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].SetNumberOfView(1);
            }
        }

        private void TwoViewMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].SetNumberOfView(2);
            }
        }

        private void ThreeViewMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].SetNumberOfView(3);
            }
        }

        private void FourViewMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].SetNumberOfView(4);
            }
        }

        /// <summary>
        /// Switches the active view between geometric and computational display. Going to
        /// computational first runs _UpdateComputationalModelEvent and only then switches the view
        /// type. Going back to geometric switches without an update. The label is refreshed in both
        /// cases.
        /// </summary>
        private void Click_ViewGeometricOrComputationalModel(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (_XNAcontrols.XNAcontrols[_ActiveWindowKey].ViewTypeCurrent == ViewTypeEnum.ViewGeometricModel)
                {
                    _UpdateComputationalModelEvent();
                    _XNAcontrols.XNAcontrols[_ActiveWindowKey].ViewTypeCurrent = ViewTypeEnum.ViewComputationalModel;
                }
                else
                {
                    _XNAcontrols.XNAcontrols[_ActiveWindowKey].ViewTypeCurrent = ViewTypeEnum.ViewGeometricModel;
                }

                SetLabelGeometricOrComputational();
            }
        }

        private void ViewAllSubItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].SetAllAsVisibleItem_Click(sender, e);
            }
        }

        private void ViewSelectedSubItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].SetSelectedAsVisibleItem_Click(sender, e);
            }
        }

        /// <summary>
        /// Runs on mouse-down over the View menu, before it opens, and rebuilds the group submenu
        /// from the model's current templates. The submenu is found by matching Name against
        /// ViewElementsInGroupSubItem. If it is already open it is left alone, so its entries are
        /// not replaced while the user browses them.
        /// </summary>
        private void ViewMenuItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                var viewItem = (sender as MenuItem).Items.Cast<MenuItem>()
                    .Where(x => x.Name == ViewElementsInGroupSubItem.Name).Last();

                if (viewItem.IsSubmenuOpen) return;

                // Clearing first keeps repeated opens from piling up duplicates. Without it,
                // opening the menu three times with two groups would list six entries.
                viewItem.Items.Clear();
                // Only templates whose PurposeType is Group get an entry. For example, five
                // templates of which two are groups produce two menu items, each labelled with the
                // template name.
                foreach (TemplateBase template in _XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections.Templates.Values)
                {
                    if (template.PurposeType == PurposeTypeEnum.Group)
                    {
                        GroupObjects gd = template as GroupObjects;
                        MenuItem mi = new MenuItem();
                        mi.Header = template.Name;
                        // The group object is kept in Tag, because ViewElementsInGroup_Click reads
                        // it back from the clicked item to know which group to show.
                        mi.Tag = gd;
                        mi.Click += ViewElementsInGroup_Click;
                        viewItem.Items.Add(mi);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the group back from the Tag set in ViewMenuItem_PreviewMouseDown and asks the
        /// active view to show that group's elements.
        /// </summary>
        private void ViewElementsInGroup_Click(object sender, RoutedEventArgs e)
        {
            GroupObjects gd = (sender as MenuItem).Tag as GroupObjects;
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].SetElementsInGroupAsVisibleItem_Click(gd);
            }
        }

        /// <summary>
        /// Asks the active view to hide the currently selected items. The menu event arguments are
        /// forwarded unchanged.
        /// </summary>
        private void HideSelectedSubItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].SetSelectedAsInVisibleItem_Click(sender, e);
            }
        }

        /// <summary>
        /// Asks the active view to invert visibility, forwarding the event arguments as the other
        /// visibility handlers do.
        /// </summary>
        private void ViewInvertVisibilitySubItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].SetInvertVisibilityItem_Click(sender, e);
            }
        }

        /// <summary>
        /// The view options window takes no model. Its result is discarded, and the view is redrawn
        /// regardless, so changed options appear at once.
        /// </summary>
        private void ViewOptionsSubItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                var viewOptionsWindow = new ViewOptionsWindow();
                _ = ShowDialog(viewOptionsWindow);
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].Redraw();
            }
        }

        /// <summary>
        /// Colours elements by material and shows a legend built from the model's Collections for
        /// the same ViewColorElementEnum value. The load and section variants below follow this
        /// pattern, and the view and the legend must be given the same enum value to agree.
        /// </summary>
        private void ColorAsMaterialSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].ColorAs(ViewColorElementEnum.Material, true);
                ToolBarControl.ShowLegend(_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections, ViewColorElementEnum.Material);
            }
        }

        /// <summary>
        /// Default colouring has no legend, so the legend is hidden.
        /// </summary>
        private void ColorAsDefaultSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].ColorAs(ViewColorElementEnum.Default, true);
                ToolBarControl.HideLegend();
            }
        }

        /// <summary>
        /// Area-load colouring, with the matching area-load legend.
        /// </summary>
        private void ColorAsAreaLoadSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].ColorAs(ViewColorElementEnum.AreaLoad_Color, true);
                ToolBarControl.ShowLegend(_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections, ViewColorElementEnum.AreaLoad_Color);
            }
        }

        /// <summary>
        /// Section colouring, with the matching section legend.
        /// </summary>
        private void ColorAsSectionSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].ColorAs(ViewColorElementEnum.Section, true);
                ToolBarControl.ShowLegend(_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections, ViewColorElementEnum.Section);
            }
        }

        /// <summary>
        /// Line-load colouring, with the matching line-load legend.
        /// </summary>
        private void ColorAsLineLoadSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].ColorAs(ViewColorElementEnum.LineLoad_Color, true);
                ToolBarControl.ShowLegend(_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections, ViewColorElementEnum.LineLoad_Color);
            }
        }

        /// <summary>
        /// Point-load colouring, with the matching point-load legend.
        /// </summary>
        private void ColorAsPointLoadSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].ColorAs(ViewColorElementEnum.PointLoad_Color, true);
                ToolBarControl.ShowLegend(_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections, ViewColorElementEnum.PointLoad_Color);
            }
        }

        /// <summary>
        /// Texture colouring does not touch the legend, so whatever legend the previous colouring
        /// showed stays on screen.
        /// </summary>
        private void ColorAsMaterialTextureSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].ColorAs(ViewColorElementEnum.MaterialTexture, true);
            }
        }

        /// <summary>
        /// Resets the active view's target to the model's centre, forwarding the menu event
        /// arguments.
        /// </summary>
        private void SetViewTargetDefaultSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].SetCenterModelAsViewTarget(sender, e);
            }
        }

        /// <summary>
        /// The 3D and plane view handlers change the camera on the active view, then refresh the
        /// current level text so it matches the new orientation.
        /// </summary>
        private void TreDSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].View3D();
                UpdateCurrentLevelText();
            }
        }

        /// <summary>
        /// XY plane view, followed by the level text refresh.
        /// </summary>
        private void PlaneXYSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].ViewXY();
                UpdateCurrentLevelText();
            }
        }

        /// <summary>
        /// YZ plane view, followed by the level text refresh.
        /// </summary>
        private void PlaneYZSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].ViewYZ();
                UpdateCurrentLevelText();
            }
        }

        /// <summary>
        /// XZ plane view, followed by the level text refresh.
        /// </summary>
        private void PlaneXZSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].ViewXZ();
                UpdateCurrentLevelText();
            }
        }

        /// <summary>
        /// 3D view aligned to XY, followed by the level text refresh.
        /// </summary>
        private void TreDXYSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].View3D_XY();
                UpdateCurrentLevelText();
            }
        }

        /// <summary>
        /// 3D view aligned to YZ, followed by the level text refresh.
        /// </summary>
        private void TreDYZSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].View3D_YZ();
                UpdateCurrentLevelText();
            }
        }

        /// <summary>
        /// 3D view aligned to XZ, followed by the level text refresh.
        /// </summary>
        private void TreDXZSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].View3D_XZ();
                UpdateCurrentLevelText();
            }
        }

        private void PlaneViewSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents) return;
        }

        /// <summary>
        /// This handler and the next set the same three elements to opposite states. As a result,
        /// only one of the pair classic menu plus quick toolbar, or ribbon, is visible after either
        /// click.
        /// </summary>
        private void RibbonOldMenuButton_Click(object sender, RoutedEventArgs e)
        {
            ToolBarQuickCommandsItems.Visibility = Visibility.Visible;
            MainMenu.Visibility = Visibility.Visible;
            ribbonMenu.Visibility = Visibility.Collapsed;
        }

        private void NewRibbonMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ToolBarQuickCommandsItems.Visibility = Visibility.Collapsed;
            MainMenu.Visibility = Visibility.Collapsed;
            ribbonMenu.Visibility = Visibility.Visible;
        }


        #endregion

        #region Define

        /// <summary>
        /// Runs only for a model that carries WizardData; any other model gets an error box. A
        /// dialog result of true replaces the whole model content with the wizard's output, marks
        /// the model modified, updates the computational model and the load toolbar, and colours by
        /// material. A false or null result changes nothing.
        /// </summary>
        private void DefineWizard_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents) return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (model.WizardData != null)
                {
                    WindowWizardGeometryDefinition wrw = new WindowWizardGeometryDefinition(model);
                    bool? bridgeRet = ShowDialog(wrw);
                    // Cancelling leaves bridgeRet false, so the model is untouched. The return
                    // further down still skips the error box.
                    if (bridgeRet.HasValue)
                    {
                        if (bridgeRet.Value)
                        {
                            // Collections are emptied before the wizard builds, so the result is
                            // the wizard's output alone and not merged with existing objects.
                            model.Collections.Clear();

                            // The WizardManager instance is not kept; constructing it with the
                            // wizard control and the model is the whole call.
                            new WizardManager(wrw.CustomControlWizard, model);
                            model.IsModified = true;
                            _UpdateComputationalModelEvent();

                            UpdateLoadToolBarControl();

                            // Calls the material colouring handler directly to apply material
                            // colours and show the material legend for the new content.
                            ColorAsMaterialSubMenuItem_Click(sender, e);
                        }
                    }
                    return;
                }
                MessageBoxWindow.Show("Unable to show bridge definition because this is not a bridge model", Software.NameHiStrA,
                    MessageBoxButton.OK, MessageBoxImage.Error,
                    MessageBoxResult.OK);
            }
        }

        /// <summary>
        /// Available only when the static ModelLibrary.Model.wizardBridge.DataList has entries. The
        /// dialog edits the active view's model. After a confirmed result on an unlocked model that
        /// has at least one bridge, it resets the default schema templates, updates load
        /// combinations, marks the model and the bridge geometry modified, rebuilds the
        /// computational model and colours by material.
        /// </summary>
        private void DefineBridgeSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents) return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                // DataList is static on Model, so this check does not depend on which view is
                // active.
                if (ModelLibrary.Model.wizardBridge.DataList.Count > 0)
                {
                    WindowBridgeGeometryDefinition bridgeWindow = new WindowBridgeGeometryDefinition(_XNAcontrols.XNAcontrols[_ActiveWindowKey].model);
                    bool? bridgeRet = ShowDialog(bridgeWindow);
                    if (bridgeRet.HasValue)
                    {
                        if (bridgeRet.Value && !model.IsLocked)
                        {
                            // A confirmed dialog that leaves no bridge is only logged at the else
                            // branch, so the user sees no message.
                            if (model.Collections.Bridges.Collection.Count > 0)
                            {
                                Bridge bridgeGeometryDefinition;
                                // With several bridges, only the first one enumerated from the
                                // collection's values is used.
                                bridgeGeometryDefinition =
                                    (model.Collections.Bridges.Collection.Values.First()).GetAs<Bridge>();

                                EditTemplateUtility editTemplateUtility = new EditTemplateUtility();
                                // Default schema templates are written into the active model's
                                // templates using PathSessionDir as the directory.
                                editTemplateUtility.SetDefaultSchemaTemplate(_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections.Templates, PathSessionDir);


                                LoadTemplateManager.UpdateLoadCombinations(model.Collections);

                                _XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsModified = true;

                                // IsGeometryModified is set while Element.SuspendEvents is
                                // switched on, then switched off. The computational update is then
                                // requested once, explicitly, on the following lines.
                                Element.SuspendEvents = true;
                                bridgeGeometryDefinition.IsGeometryModified = true;
                                Element.SuspendEvents = false;

                                _UpdateComputationalModelEvent();

                                UpdateLoadToolBarControl();

                                ColorAsMaterialSubMenuItem_Click(sender, e);
                            }
                            else
                            {
                                Logger.Log("Error100 in BridgeGeometryDefinitionSubMenuItem_Click(): Error on Bridge object definition",
                                    DebugLevel.Error);
                            }
                        }
                    }
                    // Returning here skips the not-a-bridge message for every outcome once
                    // DataList had entries, including a cancelled dialog.
                    return;
                }

                MessageBoxWindow.Show("Unable to show bridge definition because this is not a bridge model", Software.NameHiStrA,
                    MessageBoxButton.OK, MessageBoxImage.Error,
                    MessageBoxResult.OK);
            }
        }

        /// <summary>
        /// Opens the template editor for one PurposeTypeEnum on the window's model field, then
        /// refreshes the unit-set combo whatever the editor did. It runs a follow-up step only for
        /// FiberSection, LoadCombination, Response and Group; other purposes get none. With no
        /// active view, only NotModelMessage runs.
        /// </summary>
        private void DefineTemplates(PurposeTypeEnum PurposeType)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                try
                {
                    var wins = new WindowsHistra.WindowEditTemplate.WindowEditTemplate(model, PurposeType);
                    ShowDialog(wins);
                }
                catch (Exception)
                {
                }

                SetComboUnitSet();
                // This if stands apart from the chain below it, so FiberSection gets
                // SetFiberProperty and then falls through the chain, matching none of its
                // branches.
                if (PurposeType == PurposeTypeEnum.Element_FiberSection)
                {
                    ModelOperations.SetFiberProperty(model.Collections);
                }

                if (PurposeType == PurposeTypeEnum.LoadCombination)
                {
                    // After combinations are edited, the load condition view is reset to index 0,
                    // as SaveAs also does.
                    ToolBarControl.SetLoadConditionView(0);
                }
                else if (PurposeType == PurposeTypeEnum.Response)
                {
                    ModelDrawer.ScaleFactorResponse = ModelDrawer.ScaleFactorResponse;
                }
                else if (PurposeType == PurposeTypeEnum.Group)
                {
                    // Group templates may have changed, so the group keys in the model's
                    // Collections are recomputed.
                    ComputationalElementsOperations.GroupObjectOperations.SetGroupKeys(model.Collections);
                }
            }
            else
                NotModelMessage();
        }


        /// <summary>
        /// Opens the dynamic load function templates only when Ordering.Ad or Ordering.D is true.
        /// Otherwise it shows a message and edits nothing.
        /// </summary>
        private void DefineLoadDynamicFunctionSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (Ordering.Ad || Ordering.D)
            {
                DefineTemplates(PurposeTypeEnum.LoadDynamicFunction_Special);
            }
            else
            {
                MessageBoxWindow.Show("Command not enabled in this version. This command require Dynamic Analyses Version",
                    Software.NameHiStrA, MessageBoxButton.OK,
                    MessageBoxImage.Asterisk, MessageBoxResult.OK);
            }
        }

        #region Material type

        /// <summary>
        /// The material handlers each pass one PurposeTypeEnum to DefineTemplates. Concrete first
        /// requires Ordering.F, and fiber requires Ordering.RST; when the flag is false they call
        /// CommandNotEnabled and return.
        /// </summary>
        private void DefineElasticMaterial_Click(object sender, RoutedEventArgs e)
        {
            DefineTemplates(PurposeTypeEnum.Material_Elastic);
        }

        private void DefineMaterialiMuratura_Click(object sender, RoutedEventArgs e)
        {
            DefineTemplates(PurposeTypeEnum.Material_Masonry);
        }

        private void DefineMaterialiConcrete_Click(object sender, RoutedEventArgs e)
        {
            if (!Ordering.F)
            {
                Ordering.CommandNotEnabled();
                return;
            }
            DefineTemplates(PurposeTypeEnum.Material_Concrete);
        }

        private void DefineMaterialiSteel_Click(object sender, RoutedEventArgs e)
        {
            DefineTemplates(PurposeTypeEnum.Material_Steel);
        }

        private void DefineGeotecnicalMaterial_Click(object sender, RoutedEventArgs e)
        {
            DefineTemplates(PurposeTypeEnum.Material_Geotechnical);
        }

        /// <summary>
        /// The fiber entry passes Element_FiberSection rather than a material purpose, which is
        /// what makes DefineTemplates run SetFiberProperty after the editor closes.
        /// </summary>
        private void DefineFiberMaterial_Click(object sender, RoutedEventArgs e)
        {
            if (!Ordering.RST)
            {
                Ordering.CommandNotEnabled();
                return;
            }

            DefineTemplates(PurposeTypeEnum.Element_FiberSection);
        }

        private void DefineMaterialiWood_Click(object sender, RoutedEventArgs e)
        {
            DefineTemplates(PurposeTypeEnum.Material_Timber);
        }

        /// <summary>
        /// Moment-curvature templates are passed to DefineTemplates unguarded, with no follow-up
        /// step.
        /// </summary>
        private void DefineMomentCurvature_Click(object sender, RoutedEventArgs e)
        {
            DefineTemplates(PurposeTypeEnum.MomentCurvature);
        }
        #endregion

        #endregion
    }
}
