/*
 * Wires the main window's toolbars, quick-command bar, recent-files ribbon menu, session logger,
 * unit-set combo, snap defaults and close handling. Nearly every action targets the view stored in
 * _XNAcontrols.XNAcontrols under _ActiveWindowKey, and most handlers first check that this key
 * exists. Toolbar clicks all arrive in ToolBar_ClickEvent, which branches on the sender's type.
 * From there it refreshes the colour map through a WindowWaitTask dialog, redraws the active view,
 * updates the property panel, or starts a drawing or template command. Undo and Redo pop entries
 * from UndoRedoOperations until they reach a requested key, and remove the matching submenu items
 * as they go. SetToolBarControl must run before any legend call, because those calls go through
 * the ToolBarControl it creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WindowsHistra.WindowTask;
using MatrixManager;
using ModelLibrary;
using ModelManagement;
using UtilityLibrary;
using CommonIDEControls;
using CommonIDEControls.CustomStandard;
using CommonIDEControls.CoordinatePoint;
using UtilityLibrary.IO;
using UtilityLibrary.Units;
using IDEcontrols;
using LanguageManager;
using IDEcontrols.ToolBarControl;
using System.Windows.Media;
using IDEcontrols.CommandProgram;
using EventLoggerAndDebug;
using Tipi = UtilityLibrary.Tipi;

namespace WindowsHistra
{
    /// <summary>
    /// Classe principale per l'UI dell'applicazione desktop HiStrA (MainWindow).
    /// </summary>
    public partial class MainWindow : Window
    {
        #region recently files

        /// <summary>
        /// Definisce i menu con gli ultimi file recentemente aperti di ciascun ribbon
        /// </summary>
        private void SetLastFilesRecentlyOpenRibbon()
        {
            // The menu is rebuilt only while the ribbon is visible; otherwise the recent-file
            // items stay as they were.
            if (ribbonMenu.Visibility == System.Windows.Visibility.Visible)
            {
                // Reading the XML list or building items may fail after Clear, in which case the
                // exception is only logged and the menu keeps just the labels added before the
                // failure.
                try
                {
                    //rimuovo handler
                    foreach (Control item in RibbonOpen.Items)
                        item.MouseDown -= new MouseButtonEventHandler(MyItem_MouseDown);
                    //pulisco voci esistenti di ribbon
                    RibbonOpen.Items.Clear();
                    //leggo lista file
                    List<String> list = (new XmlReaderUtility(XmlReaderUtility.LastFilesRecentlyOpenFilename)).readAllLastFiles();
                    //creo label con tutti i file
                    for (int i = list.Count - 1; i >= 0; i--)
                    {
                        // The list is walked from its end, so the last stored entry becomes the
                        // first label: for [a, b, c] the menu shows c, b, a.
                        string item = list[i];
                        // Tag keeps the full path, which the click handler reads back, while
                        // Content shows only the file name.
                        Label Item = new System.Windows.Controls.Label() { Tag = item, ToolTip = "Open file in " + item, Content = Path.GetFileName(item), Foreground = System.Windows.Media.Brushes.Black };
                        // Each rebuild attaches exactly one handler per new label, matching the
                        // removal performed on the old items at the top.
                        Item.MouseDown += new MouseButtonEventHandler(MyItem_MouseDown);
                        RibbonOpen.Items.Add(Item);
                    }
                    // The guard keeps Last() from throwing on an empty list; the default folder
                    // becomes that of the list's last entry, which is the label shown first.
                    if (list.Count > 0)
                        UtilityLibrary.DefaultValues.lastUserPath = Path.GetDirectoryName(list.Last());
                }
                catch (Exception ex)
                {
                    // Errors go to the log only and are not shown to the user.
                    Logger.Log(ex, EventLoggerAndDebug.DebugLevel.Error);
                }
            }
        }

        /// <summary>
        /// Apre il file recente selezionato nel ribbon MENU
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // MouseButtonEventArgs derives from RoutedEventArgs, so label clicks reuse the same
            // handler as menu clicks.
            LastFileRecentlyOpen_Click(sender, e);
        }

        /// <summary>
        /// Apre il modello corrispondente al file analizzato
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LastFileRecentlyOpen_Click(object sender, RoutedEventArgs e)
        {
            // Isolate the menu item that was clicked.
            Control currentItem = sender as Control;
            // Senders that are not Controls carry no path in Tag and are ignored.
            if (currentItem == null)
                return;

            //Opzione selezionata
            string fullName = currentItem.Tag as string;
            // If Tag holds no string, fullName is null, File.Exists returns false and the
            // missing-file branch runs.
            if (File.Exists(fullName))
            {
                // The model is opened only when the save/close prompt returns true; otherwise the
                // current model stays open.
                if (AskIfYouWantSaveCurrentModelAndCloseModel("Do you want to open a model from file " + fullName + "?"))
                {
                    OpenModelNow(fullName, false);
                    // The default folder is updated only after OpenModelNow returns, so a failing
                    // open that throws leaves the previous folder.
                    UtilityLibrary.DefaultValues.lastUserPath = Path.GetDirectoryName(fullName);//serve per l'open
                }
            }
            else
            {
                // A missing file is not opened; the user may instead drop it from the stored list.
                if (MessageBoxWindow.Show("Unable to find file " + fullName + ". File does not exist in this path. Do you want to remove this file from list of recently files opened?", UtilityLibrary.Software.NameHiStrA, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    // The entry is removed from the XML store by its full path, and
                    // SetLastFilesRecentlyOpen then rebuilds the menus from the updated store.
                    new XmlReaderUtility(XmlReaderUtility.LastFilesRecentlyOpenFilename).RemoveNodeInLastFiles(fullName);
                    SetLastFilesRecentlyOpen();
                }
            }
        }

        #endregion

        #region Logger

        /// <summary>
        /// Imposta Logger
        /// </summary>
        private void SetLogger()
        {
            // A failure here cannot be logged because the logger may not exist yet, so it is shown
            // in a message box instead.
            try
            {
                string timeStamp = MVCManager.GetTimestamp();
                // The log goes under the roaming ApplicationData folder, and its name includes the
                // timestamp from MVCManager.GetTimestamp, so each session writes its own file.
                EventLoggerAndDebug.Logger.CreateInstance(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\HistraSoftware\\Histra\\logGUI_" + timeStamp + ".txt");
                // The user and licence fields are written at Status level right after the logger
                // is created, so they head every session log.
                EventLoggerAndDebug.Logger.Log("UserName=" + _userName, EventLoggerAndDebug.DebugLevel.Status);
                EventLoggerAndDebug.Logger.Log("IdUser=" + _idUser.ToString(), EventLoggerAndDebug.DebugLevel.Status);
                EventLoggerAndDebug.Logger.Log("LeaseDate=" + _leaseDate, EventLoggerAndDebug.DebugLevel.Status);
                EventLoggerAndDebug.Logger.Log("UpdateAllow=" + _updateAllow, EventLoggerAndDebug.DebugLevel.Status);
            }
            catch (Exception ex)
            {
                MessageBoxWindow.Show("Error in SetLogger(): " + ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        #endregion

        #region Unit set

        /// <summary>
        /// Fills the default unit-set combo from the names of Tipi.UnitSetEnum and preselects the
        /// entry whose text equals UnitsManagement.UnitSetDefault's text.
        /// </summary>
        private void SetComboUnitSet()
        {
            dropSelectUnitSetDefault.Items.Clear();
            foreach (string item in Enum.GetNames(typeof(Tipi.UnitSetEnum)))
            {
                // Each enum name is parsed back to its value so it can be excluded by value and
                // used to look up its UnitSet.
                Tipi.UnitSetEnum tmp = item.StringToEnum<Tipi.UnitSetEnum>();
                // Two filters apply: Si_Unit_Rad is skipped by value, and any name without the
                // case-sensitive substring "deg" is skipped as well.
                if (tmp != Tipi.UnitSetEnum.Si_Unit_Rad) //non viene esposto uno solo per esigenze di UI
                    if (item.Contains("deg"))
                    {
                        UnitSet u = UnitsManagement.GetUnitSetByUnitSetEnum(tmp);
                        // Tag keeps the enum value for later use, while Content shows the
                        // UnitSet's text.
                        ComboBoxItem cbi = new ComboBoxItem() { Tag = tmp, Content = u.ToString() };
                        dropSelectUnitSetDefault.Items.Add(cbi);
                        // The match is by string text, so if no unit set's text equals the
                        // default's, nothing is selected.
                        if (UnitsManagement.UnitSetDefault.ToString().Equals(u.ToString()))
                            dropSelectUnitSetDefault.SelectedItem = cbi;

                        u = null;
                        cbi = null;
                    }
            }
        }

        #endregion

        #region ToolBar

        /// <summary>
        /// Setta il ToolBarControl nel caso di Nuovo modello o apertura di modello
        /// </summary>
        private void SetToolBarControl()
        {
            // Each call creates a new ToolBarControl and appends it to docktb.
            ToolBarControl = new ToolBarControl();
            ToolBarControl.VerticalAlignment = VerticalAlignment.Stretch;
            ToolBarControl.HorizontalAlignment = HorizontalAlignment.Stretch;
            // Every toolbar click is routed to ToolBar_ClickEvent, whatever the clicked child
            // control is.
            ToolBarControl.ClickEvent += new ToolBarControl.ClickEventHandler(ToolBar_ClickEvent);
            ToolBarControl.PointCoord += new ToolBarControl.PointCoordEventHandler(ToolBarControl_PointCoord);
            docktb.Children.Add(ToolBarControl);//devo aggiungerlo

        }

        void ToolBarControl_PointCoord(object sender, CoordinatePoint.PointCoordEventArgs e)
        {
            // Coordinates typed in the toolbar are forwarded only when an active view exists;
            // otherwise they are dropped.
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].CoordPointControl(e.V);
        }

        private void SetToolBarQuickCommands()
        {
            ToolBarQuickCommands = new ToolBarQuickCommand();
            ToolBarQuickCommandsItems.Children.Add(ToolBarQuickCommands);
            // The quick-command bar is added to its container before the handler is attached, so
            // it is already shown when commands can be raised.
            ToolBarQuickCommands.AttachedToolBarQuickCommandEvent += new ToolBarQuickCommand.AttachedToolBarQuickCommand(ToolBarQuickCommands_AttachedToolBarQuickCommandEvent);
        }

        private void ToolBarQuickCommands_AttachedToolBarQuickCommandEvent(object sender, ToolBarQuickCommand.AttachedToolBarQuickCommandEventArgs e)
        {
            // Maps each quick command onto the same handlers used by the menus; values not listed
            // in the switch do nothing.
            switch (e.ComandoVeloce)
            {
                case UtilityLibrary.Tipi.QuickCommandEnum.New:
                    NewModel_Click(sender, null);
                    break;
                case UtilityLibrary.Tipi.QuickCommandEnum.Open:
                    OpenSubMenuItem_Click(sender, null);
                    break;
                case UtilityLibrary.Tipi.QuickCommandEnum.Save:
                    SaveNow();
                    break;
                case UtilityLibrary.Tipi.QuickCommandEnum.SaveAs:
                    SaveAs();
                    break;
                case UtilityLibrary.Tipi.QuickCommandEnum.Redo:
                    if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
                        Redo(UndoRedoOperations.GetRedoLastKey());
                    break;
                case UtilityLibrary.Tipi.QuickCommandEnum.Undo:
                    if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
                        Undo(UndoRedoOperations.GetUndoLastKey());
                    break;
            }
        }

        /// <summary>
        /// Re-applies redo entries from the top down to and including key: with a stack of 7 then 5
        /// and key 5, it executes 7, then 5, and then stops; a locked model is left untouched.
        /// </summary>
        private void Redo(int key)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
                if (!this._XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsLocked)
                {
                    int lastkey;
                    bool firstCycle = true;
                    while (firstCycle)
                    {
                        lastkey = UndoRedoOperations.GetRedoLastKey();
                        // The comparison comes before the zero check, so the entry equal to key is
                        // still executed before the loop ends.
                        firstCycle = key != lastkey;
                        // A key of 0 is treated as no entry left and ends the loop without
                        // executing anything, which also bounds the loop when key is never met.
                        if (lastkey == 0) break;
                        this._XNAcontrols.XNAcontrols[_ActiveWindowKey].Deselect();
                        // Collections is passed by reference, so the redo step may replace the
                        // model's collection object and not just change it.
                        UndoRedoOperations.ExecuteLastRedo(ref this._XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections);
                        this._XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsModified = true;
                        // The model is flagged as modified and the computational-model update is
                        // raised after every single step, not once at the end.
                        _UpdateComputationalModelEvent();
                        // Menu items whose Tag converts to the executed key are looked up, and
                        // only the first is removed, so the submenu keeps one item per stack
                        // entry.
                        IEnumerable<MenuItem> repeatedValues = (from x in this.RedoSubMenuItem.Items.Cast<MenuItem>() where Convert.ToInt64(x.Tag) == lastkey select x);
                        if (repeatedValues.Count() > 0) this.RedoSubMenuItem.Items.Remove(repeatedValues.First());
                    }
                    // The view is redrawn once after all steps, even when the loop stopped at once
                    // on key 0.
                    this._XNAcontrols.XNAcontrols[_ActiveWindowKey].Redraw();
                }
        }

        /// <summary>
        /// Mirrors Redo on the undo stack: entries are undone from the top down to and including
        /// key, with the same zero stop and menu cleanup.
        /// </summary>
        private void Undo(int key)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
                if (!this._XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsLocked)
                {
                    int lastkey;
                    bool firstCycle = true;
                    while (firstCycle)
                    {
                        lastkey = UndoRedoOperations.GetUndoLastKey();
                        firstCycle = key != lastkey;
                        // Zero ends the loop before any Deselect or undo is performed.
                        if (lastkey == 0) break;
                        this._XNAcontrols.XNAcontrols[_ActiveWindowKey].Deselect();
                        UndoRedoOperations.ExecuteLastUndo(ref this._XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections);
                        this._XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsModified = true;
                        _UpdateComputationalModelEvent();
                        // Tag values are converted with Convert.ToInt64 so that they compare with
                        // the int key.
                        IEnumerable<MenuItem> repeatedValues = (from x in this.UndoSubMenuItem.Items.Cast<MenuItem>() where Convert.ToInt64(x.Tag) == lastkey select x);

                        if (repeatedValues.Count() > 0) this.UndoSubMenuItem.Items.Remove(repeatedValues.First());
                    }
                    this._XNAcontrols.XNAcontrols[_ActiveWindowKey].Redraw();
                }
        }

        #endregion

        #region color map

        /// <summary>
        /// Update colormap only for main view (geometick view).
        /// </summary>
        /// <param name="UpdColorMap">true if color map must be update</param>
        /// <param name="updLimits">true if color limits must be updates</param>
        /// <remarks>
        /// Color limits are not updates of min and max values present in current model. If UpdColorMap equal true then ColorMapUpdate is called. 
        /// </remarks>
        private void UpdatingColorMap(bool UpdColorMap, bool updLimits)
        {
            // Null limits mean no explicit extremes are passed on to the colour map task.
            UpdatingColorMap(UpdColorMap, updLimits, null, null);
        }

        /// <summary>
        /// Update colormap only for main view (geometick view).
        /// </summary>
        /// <param name="UpdColorMap">true if color map must be update</param>
        /// <param name="updLimits">true if color limits must be updates</param>
        /// <remarks>
        /// Color limits are not updates of min and max values present in current model. If UpdColorMap equal true then ColorMapUpdate is called. 
        /// </remarks>
        private void UpdatingColorMap(bool UpdColorMap, bool updLimits, Single? minValue, Single? maxValue)
        {
            // Without an active view nothing happens, including no change to the legend.
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                WindowWaitTask w = new WindowWaitTask();
                try
                {
                    // The work runs inside WindowWaitTask on the active view's control and is
                    // shown modally through ShowDialog.
                    w.UpdatingColorMap(this._userControl, UpdColorMap, updLimits, minValue, maxValue);
                    ShowDialog(w);
                    // The legend is touched only when the map was rebuilt and a response type is
                    // active; a response that maps to no colour element hides it.
                    if (UpdColorMap && ModelManagement.ModelDrawer.ResponseType != Tipi.ResponseTypeEnum.None)
                    {
                        Tipi.ViewColorElementEnum viewColorElementEnum = DefaultValues.GetViewColorElementEnum(ModelManagement.ModelDrawer.ResponseType);
                        if (viewColorElementEnum == Tipi.ViewColorElementEnum.None)
                            ToolBarControl.HideLegend();
                        else
                            ToolBarControl.ShowLegend(model.Collections, viewColorElementEnum);
                    }
                }
                catch
                {
                    if (w.IsLoaded == true)
                        w.Close();
                }
            }
        }

        /// <summary>
        /// Same flow as UpdatingColorMap, but the task's UpdatingColorMap2 does the work; it serves
        /// the legend items tagged "LegendControl2".
        /// </summary>
        private void UpdatingColorMap2(bool UpdColorMap, bool updLimits, Single? minValue, Single? maxValue)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                WindowWaitTask w = new WindowWaitTask();
                try
                {
                    w.UpdatingColorMap2(this._userControl, UpdColorMap, updLimits, minValue, maxValue);
                    ShowDialog(w);
                    if (UpdColorMap && ModelManagement.ModelDrawer.ResponseType != Tipi.ResponseTypeEnum.None)
                    {
                        Tipi.ViewColorElementEnum viewColorElementEnum = DefaultValues.GetViewColorElementEnum(ModelManagement.ModelDrawer.ResponseType);
                        if (viewColorElementEnum == Tipi.ViewColorElementEnum.None)
                            ToolBarControl.HideLegend();
                        else
                            ToolBarControl.ShowLegend(model.Collections, viewColorElementEnum);
                    }
                }
                catch
                {
                    if (w.IsLoaded == true)
                        w.Close();
                }
            }
        }

        /// <summary>
        /// Element control involved
        /// </summary>
        private userControlModel _userControl
        {
            // Indexes the dictionary directly, so it throws when _ActiveWindowKey is missing; both
            // colour map methods check the key before using it.
            get
            {
                return _XNAcontrols.XNAcontrols[_ActiveWindowKey];
            }
        }

        #endregion

        /// <summary>
        /// Branches on the sender type in this order, and the first match wins. Most branches index
        /// the active view directly and so need one to exist. Senders that match no branch only
        /// redraw.
        /// </summary>
        private void ToolBar_ClickEvent(object sender, EventArgs e)
        {
            if (sender is ResponseControl)
            {
                if (e is ResponseControl.AnalysisChangedEventArgs)
                {
                    // An analysis change recomputes both the colours and their limits, while a
                    // step change below keeps the current limits.
                    UpdatingColorMap(true, true); //aggiorno la colormap
                    ResponseControl.AnalysisChangedEventArgs e1 = e as ResponseControl.AnalysisChangedEventArgs;
                    // The selected analysis, combination and step are stored on the view so that
                    // Redraw and the property panel show that response.
                    this._XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseAnalysisKey = e1.AnalysisKey;
                    this._XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseCombinationKey = e1.CombinationKey;
                    this._XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseStep = e1.Step;
                    this._XNAcontrols.XNAcontrols[_ActiveWindowKey].Redraw();
                    UpdatePropertyControl();
                }
                else if (e is ResponseControl.StepChangedEventArgs)
                {
                    UpdatingColorMap(true, false); //aggiorno la colormap
                    ResponseControl.StepChangedEventArgs e1 = e as ResponseControl.StepChangedEventArgs;
                    this._XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseStep = e1.Step;
                    this._XNAcontrols.XNAcontrols[_ActiveWindowKey].Redraw();
                    UpdatePropertyControl();
                }
                else
                {
                    this._XNAcontrols.XNAcontrols[_ActiveWindowKey].Redraw();
                }
            }
            else if (sender is FindElementsControl)
            {
                FindElementsControl f = sender as FindElementsControl;
                if (e is FindElementsControl.FindElementsEventArgs)
                {
                    FindElementsControl.FindElementsEventArgs e1 = e as FindElementsControl.FindElementsEventArgs;
                    // The name search result is written back into the find control, which lists
                    // it.
                    f.ListElementsFound = ModelManagement.ModelSelector.SelectByName(ref this._XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections, e1.Name);
                }
                if (e is FindElementsControl.FindElementsSelectedEventArgs)
                {
                    // Choosing a found element puts the property panel in Select mode before it is
                    // refreshed.
                    PropertyControl1.ModeOfUse = Tipi.ModeOfUseEnum.Select;
                    UpdatePropertyControl();
                    this._XNAcontrols.XNAcontrols[_ActiveWindowKey].Redraw();
                }
            }
            else if (sender is CheckBox || sender is Slider)
            {
                // A Slider gives a null c, and an unchecked box skips the colour refresh; both
                // still redraw.
                CheckBox c = sender as CheckBox;
                if (c != null)
                    if (c.IsChecked.Value)
                    {
                        UpdatingColorMap(true, true);
                    }
                this._XNAcontrols.XNAcontrols[_ActiveWindowKey].Redraw();
            }
            else if (sender is LoadControl)
            {
                this._XNAcontrols.XNAcontrols[_ActiveWindowKey].Redraw();
            }
            else if (sender is LegendItemControl && ((LegendItemControl)sender).Tag == null)
            {
                if (e is LegendControl.ExtremeValuesEventArgs)
                {
                    LegendControl.ExtremeValuesEventArgs e1 = e as LegendControl.ExtremeValuesEventArgs;
                    // Explicit extremes from the legend are applied, and the limits are not
                    // recomputed.
                    UpdatingColorMap(true, false, e1.minValue, e1.maxValue);
                }
                else
                {
                    UpdatingColorMap(true, true);
                }
                this._XNAcontrols.XNAcontrols[_ActiveWindowKey].Redraw();
                // The legend is rebuilt from the active view's collections using the toolbar's
                // current colour element.
                ToolBarControl.ShowLegend(_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections, ToolBarControl.viewColorElement);
            }
            else if (sender is LegendItemControl && ((LegendItemControl)sender).Tag.ToString() == "LegendControl2")
            {
                if (e is LegendControl.ExtremeValuesEventArgs)
                {
                    LegendControl.ExtremeValuesEventArgs e1 = e as LegendControl.ExtremeValuesEventArgs;
                    UpdatingColorMap2(true, false, e1.minValue, e1.maxValue);
                }
                else
                {
                    UpdatingColorMap2(true, true, null, null);
                }
                this._XNAcontrols.XNAcontrols[_ActiveWindowKey].Redraw();
                ToolBarControl.ShowLegend(_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections, ToolBarControl.viewColorElement);
            }
            else if (sender is ResponseControlInSolving)
            {
                // Unlike most branches, this one checks for an active view before redrawing.
                if (this._XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
                {
                    this._XNAcontrols.XNAcontrols[_ActiveWindowKey].Redraw();
                }
            }
            else if (sender is ImageIcon && ((ImageIcon)sender).Tag != null)
            {
                // The icon's Tag must hold a boxed ModeOfUseEnum; any other non-null value makes
                // this cast throw.
                Tipi.ModeOfUseEnum modeOfUseEnum = (Tipi.ModeOfUseEnum)((ImageIcon)sender).Tag;
                // The status bar shows the enum name of the chosen mode.
                UpdateStatusBar(modeOfUseEnum.ToString());
                switch (modeOfUseEnum)
                {
                    case Tipi.ModeOfUseEnum.DRAW_GEOMETRY_BY_TWO_POINTS:
                        DrawGeometryPanelBy2Point();
                        break;
                    case Tipi.ModeOfUseEnum.DRAW_GEOMETRY_1_POINT:
                        DrawGeometryFrameBy1Point(); //attenzione per FRAME si deve definire un punto
                        break;
                    case Tipi.ModeOfUseEnum.DRAW_GEOMETRY_BY_TWO_POINTS2:
                        DrawGeometryFrameBy2Points();
                        break;
                    case Tipi.ModeOfUseEnum.DRAW_TO_LINE_RESTRAINT:
                        DrawLineRestraintBy2Points();
                        break;
                    case Tipi.ModeOfUseEnum.DRAW_SURFACE_BARREL_VAULT_BY_3_POINT:
                        DrawBarrelVaultBy4PointSubMenuItem_Click(sender, null);
                        break;
                    case Tipi.ModeOfUseEnum.DRAW_ARCH:
                        ArchBy2PointsSubMenuItem_Click(sender, null);
                        break;
                    case Tipi.ModeOfUseEnum.DRAW_TRUSS:
                        DrawTrussSubMenuItem_Click(sender, null);
                        break;
                    case Tipi.ModeOfUseEnum.DRAW_OPENING_SURFACE_BY_3_POINT:
                        DrawOpeningBy2Point();
                        break;
                    case Tipi.ModeOfUseEnum.DRAW_FIBER_BY_BRUSH:
                        DrawFiberByBrushSubMenuItem_Click(sender, null);
                        break;
                    case Tipi.ModeOfUseEnum.MaterialStressStrainEdit:
                        // The template modes open the template editor, each with its own purpose
                        // type.
                        DefineTemplates(Tipi.PurposeTypeEnum.StressStrain);
                        break;
                    case Tipi.ModeOfUseEnum.SectionEdit:
                        DefineTemplates(Tipi.PurposeTypeEnum.Section);
                        break;
                    case Tipi.ModeOfUseEnum.MaterialMechanicsEdit:
                        DefineTemplates(Tipi.PurposeTypeEnum.MaterialMechanics);
                        break;
                    case Tipi.ModeOfUseEnum.LoadConditionEdit:
                        DefineTemplates(Tipi.PurposeTypeEnum.LoadCondition);
                        break;
                    case Tipi.ModeOfUseEnum.SeismicLoadConditionEdit:
                        DefineTemplates(Tipi.PurposeTypeEnum.SeismicLoadCondition);
                        break;
                    case Tipi.ModeOfUseEnum.PropertyShapeStraightEdit:
                        DefineTemplates(Tipi.PurposeTypeEnum.PropertyShapeStraightLine);
                        break;
                    case Tipi.ModeOfUseEnum.PropertyShapeBidimensionalEdit:
                        DefineTemplates(Tipi.PurposeTypeEnum.PropertyShapeBidimensionalLine);
                        break;
                    case Tipi.ModeOfUseEnum.DEFINE_BRIDGE:
                        DefineBridgeSubMenuItem_Click(sender, null);
                        break;
                    case Tipi.ModeOfUseEnum.LoadDefinition:
                        DefineLoadConditions();
                        break;
                    case Tipi.ModeOfUseEnum.LoadCombinationDefinition:
                        DefineLoadCombinations();
                        break;
                    case Tipi.ModeOfUseEnum.AnalysisDefinition:
                        DefineAnalysis();
                        break;
                    // These material and load modes all share one path.
                    case Tipi.ModeOfUseEnum.MATERIAL_TYPE:
                    case Tipi.ModeOfUseEnum.STEEL:
                    case Tipi.ModeOfUseEnum.SPRING_MATERIAL:
                    case Tipi.ModeOfUseEnum.GEOBASED:
                    case Tipi.ModeOfUseEnum.FIBER:
                    case Tipi.ModeOfUseEnum.CONCRETE:
                    case Tipi.ModeOfUseEnum.LOADS:
                        // The property panel offers the templates of the mode for the selection.
                        UpdateElementSelected(modeOfUseEnum);
                        break;
                    default:
                        // Unknown modes show a message only while a debugger is attached;
                        // otherwise they do nothing.
                        if (System.Diagnostics.Debugger.IsAttached)
                            MessageBoxWindow.Show("Command not available!", UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Warning);
                        break;
                }
            }
            else
            {
                
                // Any other sender just redraws the active view if one exists.
                if (this._XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
                {
                    this._XNAcontrols.XNAcontrols[_ActiveWindowKey].Redraw();
                }
            }
        }

        /// <summary>
        /// Imposta i comandi OSNAP
        /// </summary>
        private void SetOsnap()
        {
            //set osnap
            ModelSnapOperations.SnapOption = Tipi.SnapOptionEnum.Auto;
            // The radio button and each checkbox below are set from the snap settings, so the UI
            // starts matching ModelSnapOperations.
            RadioButtonAutoOsnap.IsChecked = true;
            ModelSnapOperations.SnapSetting.EndPoint = true;
            ModelSnapOperations.SnapSetting.MidlePoint = true;
            ModelSnapOperations.SnapSetting.NearPoint = false;
            ModelSnapOperations.SnapSetting.IntersectionPoint = true;
            ModelSnapOperations.SnapSetting.PerpendicularPoint = true;
            ModelSnapOperations.SnapSetting.OrthoPointX = true;
            ModelSnapOperations.SnapSetting.OrthoPointY = true;
            ModelSnapOperations.SnapSetting.OrthoPointZ = false;
            ModelSnapOperations.SnapSetting.Alignment = true;
            ModelSnapOperations.SnapSetting.OrthoAlignment = true;
            checkBoxEndPoint.IsChecked = ModelSnapOperations.SnapSetting.EndPoint;
            checkBoxMidlePoint.IsChecked = ModelSnapOperations.SnapSetting.MidlePoint;
            checkBoxNearPoint.IsChecked = ModelSnapOperations.SnapSetting.NearPoint;
            checkBoxIntersectPoint.IsChecked = ModelSnapOperations.SnapSetting.IntersectionPoint;
            checkBoxPerpendicularPoint.IsChecked = ModelSnapOperations.SnapSetting.PerpendicularPoint;
            checkBoxOrthoPointX.IsChecked = ModelSnapOperations.SnapSetting.OrthoPointX;
            checkBoxOrthoPointY.IsChecked = ModelSnapOperations.SnapSetting.OrthoPointY;
            checkBoxOrthoPointZ.IsChecked = ModelSnapOperations.SnapSetting.OrthoPointZ;
            checkBoxAlignment.IsChecked = ModelSnapOperations.SnapSetting.Alignment;
            checkBoxOrthoAlignment.IsChecked = ModelSnapOperations.SnapSetting.OrthoAlignment;
            ModelDesigner.R = 10;
            // The text box shows the value just written to ModelDesigner.R.
            textBoxTolleranceSnap.Text = ModelDesigner.R.ToString();


        }

        /// <summary>
        /// Imposta i comandi in relazione al polder response control
        /// </summary>
        private void SetResponseCommand()
        {
            // Each of these response items is enabled only when DefaultValues.SaveAllSpringStatus
            // is true.
            InterfaceTransversal1RespSubItem.IsEnabled = DefaultValues.SaveAllSpringStatus;
            InterfaceTransversal2RespSubItem.IsEnabled = DefaultValues.SaveAllSpringStatus;
            InterfaceSlidRespSubItem.IsEnabled = DefaultValues.SaveAllSpringStatus;
            InterfaceSlidOutOfPlaneRespSubItem.IsEnabled = DefaultValues.SaveAllSpringStatus;
            InterfaceTransversal1PhaseRespSubItem.IsEnabled = DefaultValues.SaveAllSpringStatus;
            InterfaceTransversal2PhaseRespSubItem.IsEnabled = DefaultValues.SaveAllSpringStatus;
            InterfaceSlidPhaseRespSubItem.IsEnabled = DefaultValues.SaveAllSpringStatus;
            InterfaceSlidOutOfPlanePhaseRespSubItem.IsEnabled = DefaultValues.SaveAllSpringStatus;
            QuadPressureCurveShowSubItem.IsEnabled = DefaultValues.SaveAllSpringStatus;
            QuadPressureCurveHideSubItem.IsEnabled = DefaultValues.SaveAllSpringStatus;
            QuadDiagonalPhaseRespSubItem.IsEnabled = DefaultValues.SaveAllSpringStatus;
        }

        /// <summary>
        /// Top-level window that is closing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Plugin data is saved first, even if closing is cancelled below.
            HiStrA.Plugins.Manager.Save();
            
            // While an analysis runs, closing is refused unless _closeWithoutAsk is set.
            if (_closeWithoutAsk == false && _analysisIsRunning == true)
            {
                MessageBoxWindow.Show("Unable to close HISTRA because analysis is running", UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Information);
                e.Cancel = true;
                return;
            }
            else
            {
                // On confirmation, the active view's session directory is deleted, then the writer
                // thread is stopped, then the log file is removed.
                if (AskIfYouWantSaveCurrentModel("Do you want to close this model?"))
                {
                    if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
                        MVCManager.DeleteDirectory(_XNAcontrols.XNAcontrols[_ActiveWindowKey].SessionDirPathAbsolute);

                    //stop logger
                    UtilityLibrary.IO.TextWriterManager.StopThreadWriter();
                    // The session log is deleted on a confirmed close, so only sessions that end
                    // another way keep their log file.
                    if (System.IO.File.Exists(Logger.PathLogTextFile))
                        System.IO.File.Delete(Logger.PathLogTextFile);
                }
                else
                {
                    e.Cancel = true; // cancel closing and back to current running instance
                }
            }
        }

        /// <summary>
        /// Esce se è possibile eseguire l'acquisizione della licenza
        /// </summary>
        /// <returns></returns>
        private bool _isLicensed()
        {
            // The method returns true when either the isLicensed field or
            // UtilityLibrary.Ordering.IsActiveted is true, and false otherwise.
            if (isLicensed)
                return true;
            else
            {
                if (UtilityLibrary.Ordering.IsActiveted)
                    return true;
                else
                    return false;
            }
        }
    }
}
