/*
 * Manages the life of model documents in the main window: building one through the wizard, opening
 * one from a file, saving it and closing it. Each open model is a userControlModel held in
 * _XNAcontrols.XNAcontrols under an integer key, and _ActiveWindowKey picks the one that the menus
 * act on. Creating and opening follow the same sequence: pause the other controls and detach their
 * handlers, create a session folder, build a control, wire its events, then add it to the dock and
 * the dictionary. Closing goes through a prompt chain in which AskIfYouWantSaveCurrentModel may
 * call SaveNow, and SaveNow's result decides whether the close goes ahead. Long steps run inside
 * modal WindowWaitTask dialogs.
 */
using EventLoggerAndDebug;
using IDEcontrols;
using Microsoft.Win32;
using ModelLibrary;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using DBManagement;

using UtilityLibrary.IO;
using WindowsHistra.MVC;
using WindowsHistra.Wizard;
using ModelManagement;
using WindowsHistra.WindowTask;
using System.Text;
using UtilityLibrary;
using System.Windows.Forms;
using UnityServiceClasses;

namespace WindowsHistra
{
    /// <summary>
    /// Logica di interazione per MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        //crea un nuovo modello
        #region Generic Functions
        private void NewModel_Click(object sender, RoutedEventArgs e)
        {
            // Like the other menu handlers here, the click is ignored while _suspendEvents is set.
            if (_suspendEvents)
                return;
            // The wizard opens only after the user has allowed the current model to close. A
            // Cancel, a No or a failed save keeps the current model and skips the wizard.
            if (AskIfYouWantSaveCurrentModelAndCloseModel("Do you want to close this model?"))
            {
                OpenWizard(); 
            }
        }
        /// <summary>
        /// Returns true once CloseModel() has been called with forceClosing left false. If the
        /// prompt refuses the close, nothing is closed and false is returned.
        /// </summary>
        private bool AskIfYouWantSaveCurrentModelAndCloseModel(string msg)
        {
            if (AskIfYouWantSaveCurrentModel(msg))
            {
                CloseModel();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true when closing may go ahead. If _closeWithoutAsk is set, or there is no
        /// active control, it returns true without asking. A modified model gets a Yes/No/Cancel
        /// save prompt: Cancel gives false, Yes needs SaveNow to succeed, and No discards the
        /// changes and gives true. An unmodified model gets only a Yes/No confirmation that shows
        /// msg.
        /// </summary>
        private bool AskIfYouWantSaveCurrentModel(string msg)
        {
            if (!_closeWithoutAsk)
                if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
                {
                    if (_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsModified)
                    {
                        // This question text is fixed. The msg argument is shown only in the
                        // unmodified branch below.
                        MessageBoxResult answer = MessageBoxWindow.Show("Do you want to save this model?", Software.NameHiStrA,
                            MessageBoxButton.YesNoCancel, MessageBoxImage.Information, MessageBoxResult.OK);
                        if (answer == MessageBoxResult.Cancel)
                        {
                            return false;
                        }
                        else if (answer == MessageBoxResult.Yes)
                        {
                            // The close is stopped when the save fails or the user cancels
                            // the Save As dialog.
                            if (!SaveNow())
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        if (MessageBoxWindow.Show(msg, Software.NameHiStrA, MessageBoxButton.YesNo, MessageBoxImage.Information, MessageBoxResult.OK) == MessageBoxResult.No)
                        {
                            return false;
                        }
                    }
                }
            return true;
        }
        /// <summary>
        /// The title is built as name | order | user block | file name. For example, _idUser 42 is
        /// formatted as "000042", giving "... | User: name (000042) | Model3". The file name part
        /// is added only when an active control exists.
        /// </summary>
        private void SetTitle()
        {
            string[] nameVersion = Software.ReadInstalledNameAndVersion();

            this.Title = nameVersion[0] + " | " + Ordering.GetOrder() +
                " | User: " + _userName + " (" + _idUser.ToString("000000") + ")";
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                this.Title = this.Title + " | " + _XNAcontrols.XNAcontrols[_ActiveWindowKey].UserFileName;
            }
        }
        /// <summary>
        /// Shows the wizard modally and then acts on the chosen WizardEnum. None only refreshes the
        /// menu. WizardSolver starts the solver update. WizardOpen shows the file dialog.
        /// WizardOpenNow opens the wizard's FileToOpen directly. Any other value builds a new
        /// model.
        /// </summary>
        private void OpenWizard()
        {
            mainWizard = new MainWizardWindow();
            mainWizard.ShowInTaskbar = false;
            mainWizard.Owner = this;
            // StartWizard fires while the wizard dialog is still open, so its WindowWaitTask runs
            // on top of the wizard.
            mainWizard.StartWizard += mainWizard_StartWizard;
            ShowDialog(mainWizard);
            // Stored in the field because NewWindowModel reads _Wizard to build the control and
            // the wait task. OpenModelNow later overwrites it.
            _Wizard = mainWizard.Wizard;
            if (_Wizard != UtilityLibrary.Tipi.WizardEnum.None)
            {
                if (_Wizard == UtilityLibrary.Tipi.WizardEnum.WizardSolver)
                {
                    StartUpdate(false);
                }
                else if (_Wizard == UtilityLibrary.Tipi.WizardEnum.WizardOpen)
                {
                    OpenModel(false);
                }
                else if (_Wizard == UtilityLibrary.Tipi.WizardEnum.WizardOpenNow)
                {
                    OpenModelNow(mainWizard.FileToOpen, false);

                }
                else
                {
                    if (_Wizard == UtilityLibrary.Tipi.WizardEnum.WizardNewCustomPath)
                    {
                        // Only the custom-path wizard gets its session folder set up under the
                        // roaming session path before the model is built.
                        NewModelOperations.InitWizardSessionDir(_Wizard, UtilityLibrary.DefaultValues.pathSessionRoaming);
                    }
                    UpdateStatusBar("Building new model");
                    // NewWindowModel sets _ActiveWindowKey to the new key, so the dictionary
                    // lookups below address the freshly created control.
                    NewWindowModel();
                    WizardManager wz = new WizardManager(mainWizard.CustomControlWizard, _XNAcontrols.XNAcontrols[_ActiveWindowKey].model);
                    // Element events are switched back on before the computational model and the
                    // property panel are refreshed from the wizard's result.
                    Objects.Element.SuspendEvents = false;
                    if (_Wizard != UtilityLibrary.Tipi.WizardEnum.WizardNewCustomPath || _Wizard != UtilityLibrary.Tipi.WizardEnum.None)
                    {
                        // Refreshes the computational model and the properties, then fits the
                        // camera to the XZ plane. Bridge models are also coloured by material.
                        _UpdateComputationalModelEvent();
                        UpdatePropertyControl();
                        _XNAcontrols.XNAcontrols[_ActiveWindowKey].AutoZoom(UtilityLibrary.Tipi.ViewDirectionEnum.ViewXZ);
                        if (model.IsBridge)
                        {
                            ColorAsMaterialSubMenuItem_Click(null, null);
                        }  
                    }
                }
            }
            // Runs on every path, including a cancelled wizard (None), so the menu state always
            // matches whatever model is now active.
            SetMenu();
        }
        /// <summary>
        /// Runs the task chosen in the wizard, using the event's NuovoValore, inside a modal wait
        /// window. The handler returns only after that window closes.
        /// </summary>
        private void mainWizard_StartWizard(object sender, MainWizardWindow.StartWizardChangedEventArgs e)
        {
            WindowWaitTask window = new WindowWaitTask();
            window.OpenWizard(e.NuovoValore);
            ShowDialog(window);
        }
        /// <summary>
        /// Sets reference-line visibility and camera for the wizard type. The custom path shows
        /// reference lines and leaves the view unchanged. Arches and vaults (AQ) switch to the XZ
        /// view. DXF import runs the import first and then uses the 3D view. Every other type uses
        /// the 3D view. All branches except the custom path index the dictionary with
        /// _ActiveWindowKey, so an active control must exist or a KeyNotFoundException is thrown.
        /// </summary>
        private void SetViewWizard(UtilityLibrary.Tipi.WizardEnum Wizard)
        {
            switch (Wizard)
            {
                case UtilityLibrary.Tipi.WizardEnum.WizardNewCustomPath:
                    ModelManagement.ModelDrawer.LineReferenceSettings.IsVisible = true;
                    break;
                case UtilityLibrary.Tipi.WizardEnum.WizardArchesVaultsAQ:
                    ModelManagement.ModelDrawer.LineReferenceSettings.IsVisible = false;
                    _XNAcontrols.XNAcontrols[_ActiveWindowKey].View3D_XZ();
                    break;
                case UtilityLibrary.Tipi.WizardEnum.WizardArchesVaultsImportDXF:
                    ImportDxfSubMenuItem_Click(null, null);
                    ModelManagement.ModelDrawer.LineReferenceSettings.IsVisible = false;
                    _XNAcontrols.XNAcontrols[_ActiveWindowKey].View3D();
                    break;
                default:
                    ModelManagement.ModelDrawer.LineReferenceSettings.IsVisible = false;
                    _XNAcontrols.XNAcontrols[_ActiveWindowKey].View3D();
                    break;
            }
        }
        /// <summary>
        /// Creates and registers a new model control. It deletes the active session folder, pauses
        /// any other controls, takes a new key, creates a session folder, runs the new-model wait
        /// task, builds and wires the control, and finally makes it active. Exceptions are only
        /// logged, so the caller gets no signal of failure and _ActiveWindowKey keeps its previous
        /// value.
        /// </summary>
        private void NewWindowModel()
        {
            try
            {
                int key;
                string wd;
                string pathSessionDir;
                WindowWaitTask window;
                if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
                {
                    // The active control's session folder is deleted before a new session folder
                    // is created.
                    MVCManager.DeleteDirectory(_XNAcontrols.XNAcontrols[_ActiveWindowKey].SessionDirPathAbsolute);
                }
                if (_XNAcontrols.XNAcontrols.Count == 0)
                {
                    //Siamo nel primo sto avviando il programma e non ci sono modelli aperti.
                }
                else
                {
                    //Ci sono altri modelli. Siamo in Multisession, quindi devo sospendere il primo e creare un nuovo modello.
                    foreach (var item in _XNAcontrols.XNAcontrols)
                    {
                        // The paused controls stop drawing and lose their window-handle, mouse,
                        // mode-of-use, analysis and response handlers, so their events no longer
                        // reach MainWindow. The handlers not listed here stay attached.
                        item.Value.StopRendering = true;
                        item.Value.updateWindowHandle -= controllo_updateWindowHandle;
                        item.Value.updateMousePosition -= _ControlXNA_updateMousePosition;
                        item.Value.updateModeOfUseEvent -= _ControlXNA_updateModeOfUseEvent;
                        item.Value.AnalysisExecuted -= _ControlXNA_AnalysisExecuted;
                        item.Value.ResponseEvent -= _ControlXNA_ResponseEvent;
                    }

                }
                key = _XNAcontrols.getNewKey();
                //Inizializzo la cartella di sessione con il path relativo, pathSessionDir assoluto e pathUserDir(che viene creata dentro pathSessionDir) assoluto

                UtilityLibrary.IO.MVCManager.InitSessionDir(out pathSessionDir, out wd);
                // The wait task receives the wizard type and the absolute session folder wd, not
                // the relative pathSessionDir.
                window = new WindowWaitTask();
                window.NewModel(_Wizard, wd);
                ShowDialog(window);

                _ControlXNA = null;
                _ControlXNA = new userControlModel(_Wizard, false);
                _ControlXNA.Key = key;
                _ControlXNA.StopRendering = false;
                _ControlXNA.SessionDirPathRelative = pathSessionDir;
                _ControlXNA.SessionDirPathAbsolute = wd;//pathSessionDir non e' identica a wd; inoltre pathSessionDir va resettato perche altrimenti inizializzazioni successive terrano conto dell'ultimo pathSessionDir invece di quello nuovo.
                // Both here and in OpenModelNow, this global is set to the newest session folder.
                UtilityLibrary.DefaultValues.PathSessionDir = wd;
                // Default names come from the key: for key 3 they are UserFileName "Model3" and
                // UserFilePathAndName "Model3.hsr", with no directory part.
                _ControlXNA.UserFileName = "Model"+key;
                _ControlXNA.UserFilePathAndName = "Model" + key + ".hsr";
                // The model is initialised against the new session folder before InitModelEvents
                // and the handlers below are attached.
                ModelOperations.Init(_ControlXNA.model, wd, "", true, true);
                _ControlXNA.InitModelEvents();
                _ControlXNA.updateProperty += _ControlXNA_updateProperty;
                _ControlXNA.updateWindowHandle += controllo_updateWindowHandle;
                _ControlXNA.updateMousePosition += _ControlXNA_updateMousePosition;
                _ControlXNA.updateModeOfUseEvent += _ControlXNA_updateModeOfUseEvent;
                _ControlXNA.Loaded += controllo_Loaded;
                // This is the new-model variant of the device-initialised handler. OpenModelNow
                // attaches the _InOpening variant instead, so the work done after the device is
                // ready differs between the two paths.
                _ControlXNA.NotifyDeviceIsInitializedEventHandler += _ControlXNA_NotifyDeviceIsInitializedEventHandler_InNewModel;
                _ControlXNA.AnalysisExecuted += _ControlXNA_AnalysisExecuted;
                _ControlXNA.ResponseEvent += _ControlXNA_ResponseEvent;
                _ControlXNA.UpdateComputationalModelEvent += _UpdateComputationalModelEvent;
                _ControlXNA.ShowLegendEvent += _ControlXNA_ShowLegendEvent;
                _ControlXNA.LogStatusEvent += _ControlXNA_LogStatusEvent;                

                // The key is set before Add so that the indexed assignment after Add reaches this
                // control. CloseModel later removes the control from both the dock and the
                // dictionary.
                _ActiveWindowKey = key;
                this.dock.Children.Add(_ControlXNA);
                _XNAcontrols.XNAcontrols.Add(key, _ControlXNA);
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].ViewTypeCurrent = UtilityLibrary.Tipi.ViewTypeEnum.Geometric;
                Logger.Log("Log in MainWindow>NewWindowModel: _ActiveWindowKey=" + _ActiveWindowKey.ToString());
            }
            catch (Exception ex)
            {
                // Logged only: a half-built control may already be in the dock without being in
                // the dictionary.
                Logger.Log(ex, "Error in MainWindow>NewWindowModel: " + ex.Message);
            }
        }
        /// <summary>
        /// Refreshes the property panel when the control raises updateProperty, but only while an
        /// active model exists.
        /// </summary>
        private void _ControlXNA_updateProperty(object sender, EventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                UpdatePropertyControl();
            }
        }
        /// <summary>
        /// Gives the active control's session folder, model collections and graphics device to the
        /// database model manager so it can refresh textures. With no active control, it logs an
        /// error and changes nothing.
        /// </summary>
        private void InitializeCollections()
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                var dbModelManager = new DBModelManager.dbModelManager();
                dbModelManager.UpdateTextureCollection(_XNAcontrols.XNAcontrols[_ActiveWindowKey].SessionDirPathAbsolute,
                                                       _XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections,
                                                       _XNAcontrols.XNAcontrols[_ActiveWindowKey].GetDevice());
            }
            else
            {
                Logger.Log("Log in MainWindow>InitializeCollections: _ActiveWindowKey=" + _ActiveWindowKey.ToString(), DebugLevel.Error);
            }
        }
        #endregion
        #region MenuFile
        /// <summary>
        /// Opens a model and keeps its stored results (ignoreResults false).
        /// </summary>
        private void OpenSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;
            OpenModel(false);
        }
        /// <summary>
        /// Same as Open, but passes ignoreResults true to the load task.
        /// </summary>
        private void OpenIgnoreResultsSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;
            OpenModel(true);
        }
        /// <summary>
        /// The current model is closed before the file dialog appears. If the user then cancels the
        /// dialog, no model is opened and the old one stays closed.
        /// </summary>
        private void OpenModel(bool ignoreResults)
        {
            if (AskIfYouWantSaveCurrentModelAndCloseModel("Do you want to close this model?"))
            {
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                // Starts in the active model's folder if a control is still active, otherwise in
                // the last folder the user picked.
                if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
                {
                    openFileDialog.InitialDirectory = _XNAcontrols.XNAcontrols[_ActiveWindowKey].UserFilePath;
                }
                else
                {
                    openFileDialog.InitialDirectory = DefaultValues.lastUserPath;
                }
                // Each pair of description|pattern strings is one filter entry. FilterIndex is
                // 1-based, so index 1 selects the first entry, "All HISTRA types".
                openFileDialog.Filter = "All HISTRA types|*.hrs;*.hrx;*.hrb|All HISTRA backup types|*.hbk;*.hrxk;*.hrbk|" +
                    "hrs files (*.hrs)|*.hrs|" +
                    "hrx files (*.hrx)|*.hrx|" +
                    "hrb files (*.hrb)|*.hrb|" +
                    "hbk files (*.hbk)|*.hbk|"+
                    "hrxk files (*.hrxk)|*.hrxk|" +
                    "hrbk files (*.hrbk)|*.hrbk|" +
                    "All files (*.*)|*.*";
                openFileDialog.FilterIndex = 1;
                openFileDialog.RestoreDirectory = true;
                openFileDialog.DefaultExt = "hrs";
                openFileDialog.Title = Software.NameHiStrA + " - Open model files";

                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Remembers the chosen folder so the next dialog opened with no active model
                    // starts there.
                    UtilityLibrary.DefaultValues.lastUserPath = Path.GetDirectoryName(openFileDialog.FileName);
                    OpenModelNow(openFileDialog.FileName, ignoreResults);
                }
            }
        }

        /// <summary>
        /// Loads FileName into a new control. It points the results database at the file, pauses
        /// the other controls, creates a session folder, builds and wires a control with rendering
        /// held, and runs the load in a wait task. Only when that task reports Execute is the
        /// control registered, checked against the license, added to the recent files and shown in
        /// the title. Any exception shows one generic invalid-file message.
        /// </summary>
        private void OpenModelNow(string FileName, bool ignoreResults)
        {
            try
            {
                // WizardOpen is used only while the control is built. After a successful load it
                // is replaced by the wizard type stored in the model.
                _Wizard = UtilityLibrary.Tipi.WizardEnum.WizardOpen;
                ModelManagement.ModelDrawer.LineReferenceSettings.IsVisible = false;
                UpdateStatusBar("Open model in: " + FileName);
                //Imposto il database result predefinito, cosi si la lettura che la scrittura avverra' su questo database
                DatabaseManager.Init(MVCManager.GetDBresults(FileName));

                if (_XNAcontrols.XNAcontrols.Count == 0)
                {
                    //Siamo nel primo sto avviando il programma e non ci sono modelli aperti.
                }
                else
                {
                    //Ci sono altri modelli aperti.
                    foreach (var item in _XNAcontrols.XNAcontrols)
                    {
                        // Other controls are paused as in NewWindowModel, but here ResponseEvent
                        // stays attached.
                        item.Value.StopRendering = true;
                        item.Value.updateWindowHandle -= controllo_updateWindowHandle;
                        item.Value.updateMousePosition -= _ControlXNA_updateMousePosition;
                        item.Value.updateModeOfUseEvent -= _ControlXNA_updateModeOfUseEvent;
                        item.Value.AnalysisExecuted -= _ControlXNA_AnalysisExecuted;
                    }

                }
                // As in NewWindowModel, the active control's session folder is removed before the
                // new one is made.
                if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
                {
                    MVCManager.DeleteDirectory(_XNAcontrols.XNAcontrols[_ActiveWindowKey].SessionDirPathAbsolute);
                }
                int key = _XNAcontrols.getNewKey();
                string pathSessionDir;
                string wd;

                //Inizializzo la cartella di sessione con il path relativo (pathSessionDir) assoluto (wd)
                UtilityLibrary.IO.MVCManager.InitSessionDir(out pathSessionDir, out wd);
                _ControlXNA = new userControlModel(_Wizard, true);
                _ControlXNA.Key = key;
                _ControlXNA.StopRendering = true; // arresto il caricamento contemporaneo.
                _ControlXNA.updateProperty += _ControlXNA_updateProperty;
                _ControlXNA.updateWindowHandle += controllo_updateWindowHandle;
                _ControlXNA.updateMousePosition += _ControlXNA_updateMousePosition;
                _ControlXNA.updateModeOfUseEvent += _ControlXNA_updateModeOfUseEvent;
                _ControlXNA.Loaded += controllo_Loaded;
                // The opening variant of the device-initialised handler; the new-model path uses
                // _InNewModel.
                _ControlXNA.NotifyDeviceIsInitializedEventHandler += _ControlXNA_NotifyDeviceIsInitializedEventHandler_InOpening;
                _ControlXNA.AnalysisExecuted += _ControlXNA_AnalysisExecuted;
                _ControlXNA.ResponseEvent += _ControlXNA_ResponseEvent;
                _ControlXNA.UpdateComputationalModelEvent += _UpdateComputationalModelEvent;
                _ControlXNA.ShowLegendEvent += _ControlXNA_ShowLegendEvent;
                _ControlXNA.LogStatusEvent += _ControlXNA_LogStatusEvent;                

                _ControlXNA.SessionDirPathAbsolute = wd;
                _ControlXNA.SessionDirPathRelative = pathSessionDir;
                UtilityLibrary.DefaultValues.PathSessionDir = wd;
                // For example, "C:\Models\bridge.hrs" gives UserFilePath "C:\Models" and
                // UserFileName "bridge".
                _ControlXNA.UserFilePathAndName = FileName;
                _ControlXNA.UserFilePath = Path.GetDirectoryName(FileName);
                _ControlXNA.UserFileName = Path.GetFileNameWithoutExtension(FileName);
                _ControlXNA.ViewTypeCurrent = UtilityLibrary.Tipi.ViewTypeEnum.Geometric;
                WindowWaitTask window = new WindowWaitTask();
                // The file is loaded into this control's model, with ignoreResults passed through
                // from the menu choice.
                window.OpenModel(wd, FileName, _ControlXNA.model, false, ignoreResults);
                ShowDialog(window);
                // When Execute is false, none of the steps below run, so the control never joins
                // the dock or the dictionary and the title and menu are not refreshed.
                if (window.Execute)
                {
                    _ControlXNA.InitModelEvents();
                    // The wizard type read from the loaded file drives the license rules below.
                    _Wizard = _ControlXNA.model.Wizard;
                    _XNAcontrols.XNAcontrols.Add(_ControlXNA.Key, _ControlXNA);
                    _ActiveWindowKey = _ControlXNA.Key;
                    this.dock.Children.Add(_ControlXNA);
                    UpdateLoadToolBarControl();
                    UpdatePropertyControl();

                    // License check
                    string licenseTyoeMissing = "";
                    // Each rule that matches sets isNotLicenced and overwrites the missing-license
                    // name, so the last matching rule decides the text. For example,
                    // WizardRoadBridges with RoadB false reports "HISTRA Road Bridge". The AQ rule
                    // does not apply to the Demo version. The DXF-import rule applies only to
                    // Demo. The other arches and vaults wizards and the custom path need AV
                    // whatever the version.
                    bool isNotLicenced = false;
                    if (_Wizard == UtilityLibrary.Tipi.WizardEnum.WizardRailBridges &&
                        !Ordering.RailB)
                    {
                        isNotLicenced = true;
                        licenseTyoeMissing = "HISTRA Rail Bridge";
                    }
                    if (_Wizard == UtilityLibrary.Tipi.WizardEnum.WizardRoadBridges &&
                        !Ordering.RoadB)
                    {
                        isNotLicenced = true;
                        licenseTyoeMissing = "HISTRA Road Bridge";
                    }
                    if (_Wizard == UtilityLibrary.Tipi.WizardEnum.WizardArchesVaultsAQ &&
                        !Ordering.AV &&
                        Ordering.Version != UtilityLibrary.Tipi.VersionCodeEnum.Demo) 
                    {
                        isNotLicenced = true;
                        licenseTyoeMissing = "HISTRA Arches and Vaults";
                    }
                    if((_Wizard == UtilityLibrary.Tipi.WizardEnum.WizardArchesVaultsPoints || _Wizard == UtilityLibrary.Tipi.WizardEnum.WizardArchesVaultsPointer || 
                        _Wizard == UtilityLibrary.Tipi.WizardEnum.WizardArchesVaultsCustomPath || _Wizard == UtilityLibrary.Tipi.WizardEnum.WizardArchesVaultsNaturalLine ||
                        _Wizard == UtilityLibrary.Tipi.WizardEnum.WizardNewCustomPath) &&
                        !Ordering.AV) 
                    {
                        isNotLicenced = true;
                        licenseTyoeMissing = "HISTRA Arches and Vaults";
                    }
                    if (_Wizard == UtilityLibrary.Tipi.WizardEnum.WizardArchesVaultsImportDXF &&
                        Ordering.Version == UtilityLibrary.Tipi.VersionCodeEnum.Demo) 
                    {
                        isNotLicenced = true;
                        licenseTyoeMissing = "HISTRA Arches and Vaults";
                    }
                    if (isNotLicenced)
                    {
                        Ordering.GetVersion();

                        MessageBoxWindow.Show(
                            $"Cannot open this file [ {model.UserFileNameWithoutExtension} ] because you are running an '{Software.NameHiStrA_Small}' version " +
                            $"and it is required a license for '{licenseTyoeMissing}' version. The file will be closed automatically. For more info go to www.software-vendor.example",
                            Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Error);
                        
                        Logger.Log($"Model not licensed: {model.UserFilePathAndName}", DebugLevel.Warning);
                        // A report listing the license held, the missing license and the file path
                        // is passed to Logger.SendMail.
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine("Opening HISTRA model file from a not licensed version");
                        sb.AppendLine("The user has the license for " + Software.NameHiStrA_Small + " " + Ordering.Version);
                        sb.AppendLine("The user doesn't have the license for " + licenseTyoeMissing);
                        sb.AppendLine("Version: " + licenseTyoeMissing);
                        sb.AppendLine("File saved in: " + model.UserFilePathAndName);

                        Logger.SendMail("Opening Histra model file from a not licensed version", sb.ToString());

                        // With forceClosing true, CloseApplication runs only when no active
                        // control is found. Here the control just registered is active, so only
                        // that model is closed.
                        CloseModel(true);
                    }
                    else
                    {
                        Logger.Log($"Model is opened: {model.UserFilePathAndName}");
                    }

                    // Recent files
                    UtilityLibrary.XmlReaderUtility xmlRead = new UtilityLibrary.XmlReaderUtility(UtilityLibrary.XmlReaderUtility.LastFilesRecentlyOpenFilename);
                    // The file is added to the recent list even when the license check has just
                    // closed it.
                    xmlRead.AddNewNodeInLastFiles(FileName);
                    SetLastFilesRecentlyOpen();

                // Title, menu and notifications are refreshed only after a successful load.
                SetTitle();
                SetMenu();
                bool? showOnlyErrors;
                SetNotify(out showOnlyErrors);
                }
            }
            catch (Exception ex)
            {
                // Every failure, whether from session setup, loading or registration, gives the
                // same message and is logged at warning level.
                string msg = "Error this is not a valid Histra Model File";
                MessageBoxWindow.Show(msg, "", MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK);
                Logger.Log(ex, "Error in MainWindow>OpenModelNow: " + msg, DebugLevel.Warning);
            }
        }
        /// <summary>
        /// Reads the recent-file list from its XML file and adds one left-aligned ribbon button per
        /// entry to the recents gallery, all with the same small model icon. Entries are appended
        /// to the gallery's current items.
        /// </summary>
        private void PopulateRecents()
        {
            // https://docs.microsoft.com/en-us/windows/win32/uxguide/cmd-recent-backstage?redirectedfrom=MSDN#recent-items
            // https://community.idera.com/developer-tools/windows-api-sourcecode/f/how-do-i/15441/backstage-recents-pane

            UtilityLibrary.XmlReaderUtility xmlRead = new UtilityLibrary.XmlReaderUtility(UtilityLibrary.XmlReaderUtility.LastFilesRecentlyOpenFilename);
            System.Windows.Media.ImageSource imgSrc;
            imgSrc = ResourcesManager.ImageHelper.doGetImageSourceFromResource("WpfStyle", "Images/hrs_small.png"); 
            List<string> files = xmlRead.readAllLastFiles();
            foreach (string fileName in files) 
            {
                recentsGallery.Items.Add(new RibbonButton() { Label = fileName, HorizontalAlignment = System.Windows.HorizontalAlignment.Left, SmallImageSource = imgSrc });
            }
        }


        #endregion
        #region MenuClose
        /// <summary>
        /// With an active model, the user is asked first and then the model is closed with
        /// forceClosing true. With no active model, CloseModel(true) finds no control and closes
        /// the application.
        /// </summary>
        private void CloseAsSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (AskIfYouWantSaveCurrentModel("Do you want to close this model?"))
                {
                    CloseModel(true);
                }
            }
            else
            {
                CloseModel(true);
            }
        }
        /// <summary>
        /// Refuses to run while an analysis is running. Otherwise it closes the database in a wait
        /// task, tears down the toolbar legend and responses, and deletes the session folder. With
        /// no active control it stops there, exiting the application only if forceClosing is set.
        /// With an active control it aborts meshing, removes and disposes the control, and makes
        /// another control active.
        /// </summary>
        private void CloseModel(bool forceClosing = false)
        {
            if (_analysisIsRunning)
            {
                MessageBoxWindow.Show("Unable to close because analysis is running", Software.NameHiStrA,
                         MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK);
                return;
            }
            var window = new WindowWaitTask();
            // With no model, the null-conditional operator passes null as the name.
            window.CloseDatabase(model?.UserFileNameWithoutExtension);
            ShowDialog(window);

            this.ToolBarControl.HideLegend();
            this.ToolBarControl.Dispose();
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                MVCManager.DeleteDirectory(_XNAcontrols.XNAcontrols[_ActiveWindowKey].SessionDirPathAbsolute);
            }
            // This check controls whether forceClosing ends the application; it applies only when
            // there is nothing to remove.
            if (!_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (forceClosing)
                {
                    CloseApplication();
                }
                return;
            }
            try
            {
                UpdateStatusBar("Closing Model");
                //Aborto la creazione della mesh
                ModelManagement.ModelMesher.Dispose();
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].SuspendEvents = true;
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].StopRendering = true;


                //Cancellazione della cartella di sessione
                if (!MVCManager.DeleteDirectory(_XNAcontrols.XNAcontrols[_ActiveWindowKey].SessionDirPathAbsolute))
                {
                    _XNAcontrols.XNAcontrols[_ActiveWindowKey].StopRendering = false;
                    Logger.Log("Warning in MainWindow>CloseModel: Cannot delete Session Directory " + _XNAcontrols.XNAcontrols[_ActiveWindowKey].SessionDirPathAbsolute, DebugLevel.Warning);
                }

            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                Logger.Log(ex, "Error in MainWindow>CloseModel: " + ex.Message);
            }
            finally
            {
                // The finally block runs even after an exception, so the control is always
                // detached, removed from the dock, disposed and dropped from the dictionary.
                this.docktbProperty.Visibility = Visibility.Collapsed;
                this.ToolBarControl.DisposeResponse();
                this.ToolBarControl.DisposeResponseInSolving();
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].updateWindowHandle -= controllo_updateWindowHandle;
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].updateMousePosition -= _ControlXNA_updateMousePosition;
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].updateModeOfUseEvent -= _ControlXNA_updateModeOfUseEvent;
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].AnalysisExecuted -= _ControlXNA_AnalysisExecuted;

                this.dock.Children.Remove(_XNAcontrols.XNAcontrols[_ActiveWindowKey]);
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].Dispose();
                // The control's Key equals its dictionary key, because both creation paths assign
                // Key and Add with the same value.
                _XNAcontrols.XNAcontrols.Remove(_XNAcontrols.XNAcontrols[_ActiveWindowKey].Key);
                if (_XNAcontrols.XNAcontrols.Count == 0)
                {
                    _ActiveWindowKey = 0; // Nessun modello
                }
                else
                {
                    // The first entry the dictionary enumerates becomes active: its handlers are
                    // reattached and its rendering is resumed.
                    _ActiveWindowKey = _XNAcontrols.XNAcontrols.FirstOrDefault().Key;
                    if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
                    {
                        _XNAcontrols.XNAcontrols[_ActiveWindowKey].updateWindowHandle += controllo_updateWindowHandle;
                        _XNAcontrols.XNAcontrols[_ActiveWindowKey].updateMousePosition += _ControlXNA_updateProperty;
                        _XNAcontrols.XNAcontrols[_ActiveWindowKey].updateMousePosition += _ControlXNA_updateMousePosition;
                        _XNAcontrols.XNAcontrols[_ActiveWindowKey].updateModeOfUseEvent += _ControlXNA_updateModeOfUseEvent;
                        _XNAcontrols.XNAcontrols[_ActiveWindowKey].AnalysisExecuted += _ControlXNA_AnalysisExecuted;
                        _XNAcontrols.XNAcontrols[_ActiveWindowKey].StopRendering = false;
                    }
                }
                UpdateStatusBar("Model closed");
            }
        }
        #endregion
        #region MenuSave
        /// <summary>
        /// Save returns nothing, so this field carries its outcome back to SaveNow.
        /// </summary>
        private bool _lastSaveSucceeded;
        private void SaveSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;
            SaveNow();
        }
        /// <summary>
        /// Returns true only when the model was actually written. It returns false with no active
        /// control, always returns false in Demo after a notice, calls Save when both the folder
        /// and the file already exist, and calls SaveAs otherwise. On success it clears IsModified,
        /// so the next close prompt asks only for confirmation.
        /// </summary>
        private bool SaveNow()
        {
            bool save = false;
            if (!_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                return false;
            }
            // The Demo version never saves and returns false, so an ask-to-save prompt answered
            // Yes keeps the model open.
            if(Ordering.Version == UtilityLibrary.Tipi.VersionCodeEnum.Demo)
            {
                MessageBoxWindow.Show("Demo version limitations: command not enabled.", Software.NameHiStrA + " - Demo", MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK);
                return save;
            }
            // An empty path, or a folder or file that no longer exists, sends the save through
            // SaveAs so the user picks a location.
            if (model.UserFilePathAndName != "" && model.UserFilePath != "" && Directory.Exists(model.UserFilePath) && File.Exists(model.UserFilePathAndName))
            {
                Save();
                save = _lastSaveSucceeded;
            }
            else
            {
                save = SaveAs();
            }
            SetTitle();
            if (save)
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsModified = false;
            }
            return save;
        }
        /// <summary>
        /// Unlike SaveNow, SaveAs's result is ignored here, IsModified is not cleared, and Demo is
        /// not checked at this level.
        /// </summary>
        private void SaveAsSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;
            if (!_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                return;
            }
            SaveAs();
            SetTitle();
        }
        /// <summary>
        /// The flag becomes true only if SaveModel returns without throwing. Any exception sets it
        /// to false and is logged.
        /// </summary>
        private void Save()
        {
            try
            {
                #region Salvataggio On Demand

                SaveModel();
                _lastSaveSucceeded = true;

                #endregion 
            }
            catch (Exception ex)
            {
                // Save errors are logged, and SaveNow counts the save as not done.
                _lastSaveSucceeded = false;
                Logger.Log(ex);
            }
        }
        #endregion
        #region MenuGeometry
        #endregion
        #region MenuMaterial
        #endregion
        #region MenuSection
        #endregion
        #region MenuMesh
        #endregion
        #region MenuBC
        #endregion
        #region MenuLoad
        #endregion
        #region MenuAnalysis
        #endregion
        #region MenuResponse
        #endregion
        #region MenuTools
        #endregion
        #region Tab Home
        #endregion
        #region Tab Meshing
        #endregion
        #region Tab BC
        #endregion
        #region Tab Loding
        #endregion
        #region Tab Analysis
        #endregion
        #region Tab Tools
        #endregion
        #region Tab Plot
        #endregion
        #region Tab View
        #endregion
        #region Tab Help
        #endregion
                        
        #region Tools Bridge Surface
        #endregion
        #region Mono To Animation
        #endregion
        #region Tool Palette        
        #endregion
    }

}
