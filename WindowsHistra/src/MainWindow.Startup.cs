/*
 * Starts the main window and builds its menus. initialize recreates the roaming session folder,
 * sets up the logger and checks the license, and can show the activation dialog, whose answer is
 * kept in dontRun. When the window loads, Init either closes the window (if dontRun is set) or
 * sets up the UI step by step, subscribes to model, output and undo/redo events, and builds the
 * tray icon through SetNotify. It may close the window if updates are not allowed, and finally
 * opens either a model file named on the command line or the wizard. SetMenu shows, hides or
 * disables menu items from _Wizard and the Ordering flags. Key events, remeshing and the tray menu
 * all act on the XNA control stored under _ActiveWindowKey.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DBModelManager;
using EventLoggerAndDebug;
using ExcelLibrary;
using HiStrA.Plugins;
using ModelManagement;
using ModelLibrary;
using ReportLibrary;
using ReportLibrary2;
using SeismicVulnerabiltyLibrary;
using SolverRuntime;
using UnityServiceClasses;
using UtilityLibrary;
using WindowsHistra.MVC;
using WindowsHistra.WindowTask;
using Tipi = UtilityLibrary.Tipi;

namespace WindowsHistra 
{
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Passes key presses to the XNA control stored under _ActiveWindowKey. When no control is
        /// stored under that key, for example before any model view exists, the key is ignored.
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The ContainsKey check stops the lookup from throwing when the active key has no
            // control. This needs _XNAcontrols to exist already, so initialize must have run
            // first.
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].KeyDownEvent(sender, e);
        }

        /// <summary>
        /// Passes key releases to the same active XNA control, with the same guard as key presses.
        /// </summary>
        private void Window_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].KeyUpEvent(sender, e);
        }

        /// <summary>
        /// Inizializza i parametri principali
        /// </summary>
        private void initialize()
        {
            // One try block covers the whole startup. If any step throws, a message is shown and
            // the steps after it are skipped. The collections created at the end are then not
            // built here.
            try
            {
                #region Logger Setting
                // The session folder is deleted recursively and created again, so every run starts
                // with an empty session directory. The deletion is logged before it happens.
                if (Directory.Exists(DefaultValues.pathSessionRoaming))
                {
					Logger.Log("Delete directory in MainWindow>Window_Loaded: " +DefaultValues.pathSessionRoaming, DebugLevel.Alert);
                    Directory.Delete(DefaultValues.pathSessionRoaming, true);
                }
                Directory.CreateDirectory(DefaultValues.pathSessionRoaming);
                Thread.Sleep(500);//ritardo per evitare che successivamente il metodo CopyDirectory non abbia problema di creare la listeners.txt   
               	// The logger is set up only after the session folder exists again.
               	SetLogger();
                #endregion

                #region license

                // The returned flag goes to isLicensed, and the out parameters fill the user name,
                // update permission, lease date and user id. SetNotify later passes _updateAllow
                // to the update check.
                isLicensed = Ordering.CheckLicense(out _userName, out _updateAllow, out _leaseDate, out _idUser);

                #region Check offline licenze active
                bool idSystemIdentified;
                // idSystemIdentified comes back together with fromServer. The warning below is
                // shown only when both are true.
                bool fromServer = Ordering.newLicenseActive(false, out idSystemIdentified);
                if (fromServer && idSystemIdentified)
                {
                    // The splash screen is closed before the modal message appears. The deadline
                    // in the message is local time now plus Ordering.newlic.serverCheckExpires.
                    // For example, a seven-day span gives a date one week ahead.
                    CloseSplashScreen();
                    MessageBoxWindow.Show("Attenzione: non è stata rilevata una connessione a internet attiva. Per poter verificare la validità della licenza è necessario che il pc sia connesso a internet. Il software smetterà di funzionare il " + DateTime.UtcNow.ToLocalTime().Add(Ordering.newlic.serverCheckExpires).ToString() + ".", Software.NameHiStrA, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                }
                #endregion

                // The activation dialog path is taken when there is no license, or when the user
                // name contains "DEBUG" or "Demo". Contains is case-sensitive, so a name holding
                // "demo" in lower case does not match.
                if (!_isLicensed() || (_userName.Contains("DEBUG") || (_userName.Contains("Demo"))))
                {
                    // fromServer gates the activation dialog; when it is true, the dialog is not
                    // shown here.
                    if (! fromServer)  //se ho gia chiamato la funzione ActiveLicense dentro newLicensrActive non la rifaccio
                    {
                        // The splash is closed so the activation dialog is not covered.
                        CloseSplashScreen();
                        frmActiveLicense frmActiveLicense = new frmActiveLicense();
                        frmActiveLicense.Prepare(doGetIcon(), doGetImage(), true);
                        frmActiveLicense.ShowDialog();
                        frmActiveLicense.Dispose();
                        // Init reads dontRun: when it is true, Init closes the main window before
                        // doing any setup.
                        dontRun = frmActiveLicense.dontRun;
                        if (!dontRun)
                        {
                            // Only the out values are read again here; isLicensed keeps the result
                            // of the first check.
                            Ordering.CheckLicense(out _userName, out _updateAllow, out _leaseDate, out _idUser); //rileggo le info della licenza appena imposta o fatta da internet        
                            Ordering.SetDemoInfo();

                            // The splash was closed for the dialog, so it is started again for the
                            // rest of startup.
                            StartSplashScreen();
                        }
                    }
                }

                #endregion
                // The debug-related items start hidden. SetMenu shows them again only for the
                // ItalianPlusPlus version.
                DebugMenuItem.Visibility = System.Windows.Visibility.Hidden;
                OtherOptionsMenuItem.Visibility = System.Windows.Visibility.Hidden;
                RunAllDebugSolver.Visibility = System.Windows.Visibility.Hidden;
                // The Sound menu check mark follows the stored default.
                SoundSubItem.IsChecked = DefaultValues.Sound;

                //Inizializza la versione della software visualizzata nella SplashScreen
                ShowVersionInSplashScreen();

                //Inizializza la lista di oggetti gestore
                _XNAcontrols = new UserControlXNACollection(); //contiene tutte i controlli xna
                // These collections are created only here. The key handlers, SetNotify and
                // _UpdateComputationalModelEvent all use _XNAcontrols, so this step must finish
                // before any of them runs.
                _openUndockWindowCollection = new XNApagesCollection(); //contiene tutte le pagine aperte
                WpfStyle.Style.CustomCursors.Init(); // Carico la collezione di icone personalizzati per i cursori

            }
            catch (Exception ex)
            {
                // The error is shown and not rethrown, so the window still raises Loaded and Init
                // still runs.
                MessageBoxWindow.Show("Error in initialize: " + ex.Message, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Crea un nuovo modello di default
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // PopulateRecents runs even when Init has just closed the window because dontRun is
            // set.
            Init();
            PopulateRecents();
        }

        private void Init()
        {
            // dontRun comes from the activation dialog in initialize. When it is set, the window
            // closes and no UI setup or event subscription happens.
            if (dontRun)
            {
                this.Close();
                return;
            }
            try
            {
                SetTitle();

                // The ribbon's Loaded handler is called directly, passing null as its event args.
                ribbonMenu_Loaded(ribbonMenu, null);

                // CopyXMLfiles must run before SetLastFilesRecentlyOpen, because it sets
                // XmlReaderUtility.LastFilesRecentlyOpenFilename, which that method reads.
                CopyXMLfiles();

                DefaultValues.InitColorMapModes();

                // The numbered Alert entries record how far startup got. The last number in the
                // log shows which step was running when startup stopped.
                Logger.Log("Window_Loaded_1", DebugLevel.Alert);

                InitDictionary();

                Logger.Log("Window_Loaded_2", DebugLevel.Alert);

                SetComboUnitSet();

                Logger.Log("Window_Loaded_3", DebugLevel.Alert);

                SetToolBarControl();

                Logger.Log("Window_Loaded_5", DebugLevel.Alert);

                SetToolBarQuickCommands();

                Logger.Log("Window_Loaded_6", DebugLevel.Alert);

                SetOsnap();

                Logger.Log("Window_Loaded_7", DebugLevel.Alert);

                SetResponseCommand();

                Logger.Log("Window_Loaded_8", DebugLevel.Alert);

                SetLastFilesRecentlyOpen();

                Logger.Log("Window_Loaded_10", DebugLevel.Alert);

                bool? UpdateNotAllowed;
                // UpdateNotAllowed stays null when no update check was made, as on the unlicensed
                // path of SetNotify.
                SetNotify(out UpdateNotAllowed);

                // Each handler is added with +=, so running Init a second time would attach every
                // handler twice.
                ModelOperations.UpdateComputationalModelEvent += new ModelOperations.UpdateComputationalModelEventHandler(_UpdateComputationalModelEvent);
                dbOutputManager.GetObjectStatusRequestEvent += new dbOutputManager.GetObjectStatusRequestEventHandler(dbOutputManager_GetObjectStatusRequestEvent);
                dbOutputManager.LoadResultsAdapticAnalysisRequestEvent += new dbOutputManager.LoadResultsAdapticAnalysisRequestEventHandler(dbOutputManager_LoadResultsAdapticAnalysisRequestEvent);
                UndoRedoOperations.AddRedoEvent += new UndoRedoOperations.AddRedoEventHandler(UndoRedoOperations_AddRedoEvent);
                UndoRedoOperations.AddUndoEvent += new UndoRedoOperations.AddUndoEventHandler(UndoRedoOperations_AddUndoEvent);
                ModelDrawer.UpdateColorMapEvent += UpdatingColorMap;
                frmTab2.CaptureFiguresEvent += CaptureFigures;

                Logger.Log("Window_Loaded_16", DebugLevel.Alert);

                // The splash is closed after setup, before any license or update message can
                // appear.
                CloseSplashScreen();

                Logger.Log("Window_Loaded_16a", DebugLevel.Alert);

                // The Rail version skips this block. The cast to bool only runs after the null
                // check, so null never reaches it. When it is true, a message is shown and the
                // window closes without opening anything.
                if (Ordering.Version != UtilityLibrary.Tipi.VersionCodeEnum.Rail && UpdateNotAllowed != null && (bool)UpdateNotAllowed)
                {
                    Logger.Log("Window_Loaded_17 License update not allowed", DebugLevel.Alert);

                    MessageBoxWindow.Show("You cannot use this version with your license. Send an email to info@vendor.example in order to get a valid license.", Software.NameHiStrA, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                    this.Close();
                    return;
                }

                Logger.Log("Window_Loaded_18", DebugLevel.Alert);

                // Without a license, startup goes on after this notice and does not close.
                if (! _isLicensed())
                {
                    MessageBoxWindow.Show("License not found. HISTRA will start in demo version.", Software.NameHiStrA, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                }
                                
                // verifica se open con parametro from command line con files correctly
                string[] args = System.Environment.GetCommandLineArgs();
                // Every command-line argument is checked, including the program path. An argument
                // counts if it contains one of the extensions anywhere in it and the file exists.
                // The last match wins: if a.hrs and b.hrb both qualify, b.hrb is opened.
                string sModelPath = "";
                foreach  (string sArg in args)
                {
                    if ( sArg.Contains(".hrs") 
                        || sArg.Contains(".hbk") 
                        || sArg.Contains(".hrb")
                        || sArg.Contains(".hrx")
                        || sArg.Contains(".hrbk")
                        || sArg.Contains(".hrxk"))
                    {
                        if (File.Exists(sArg))
                        {
                            // _Wizard is set to Model here, and that is what sends control to
                            // OpenModelNow below.
                            _Wizard = Tipi.WizardEnum.Model; //prima di wizard         
                            sModelPath = sArg ;
                        }
                    }
                }
                Logger.Log("Window_Loaded_19: " + _Wizard.ToString(), DebugLevel.Alert);
                // When no argument matched, _Wizard keeps whatever value it already had, and any
                // value other than Model opens the wizard.
                if (_Wizard == Tipi.WizardEnum.Model)
                {
                    //ANALISI DI UN MODELLO PASSATO DA COMMAND LINE!!!!!!!!!!!!!!!
                    OpenModelNow(sModelPath, false);
                }
                else
                {
                    OpenWizard();
                }

                Logger.Log("Window_Loaded_20", DebugLevel.Alert);
            }
            catch (Exception ex)
            {
                // Exceptions from any Init step, including opening the model, end here with a
                // message.
                MessageBoxWindow.Show("Error in Window_Loaded: " + ex.Message, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Later blocks override earlier ones, so order matters. WordWindowSubItem is hidden at the
        /// start, maybe again by the R flag, and once more at the end, so it always ends hidden.
        /// DrawSteelBarSubMenuItem is hidden when F is false, but the version block below resets
        /// it, so it is visible for ItalianPlusPlus in every case.
        /// </summary>
        private void SetMenu()
        {
            //Attiva gli oggetti del menu principale

            ModelProperty_SubMenuItem.Visibility = System.Windows.Visibility.Visible;
            WordWindowSubItem.Visibility =System.Windows.Visibility.Hidden;

            // Collapsed removes the item from the layout, while Hidden keeps its space. The item
            // is shown for RailB with the bridge wizard, or for the ItalianPlusPlus version.
            NewReportWindowSubItem.Visibility = (Ordering.RailB && _Wizard == Tipi.WizardEnum.BridgeWizard) || Ordering.Version == Tipi.VersionCodeEnum.ItalianPlusPlus ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            
            // BridgeWizard, RegularBuildingWizard3 and XModel share this branch, which hides the
            // panel, arch, vault, dome and drum drawing items and the residential wizard item.
            if (_Wizard == Tipi.WizardEnum.BridgeWizard || _Wizard == Tipi.WizardEnum.RegularBuildingWizard3|| _Wizard == Tipi.WizardEnum.XModel)
            {
                #region Bridge
                DrawPanelItem.Visibility = System.Windows.Visibility.Hidden;
                DrawArchItem.Visibility = System.Windows.Visibility.Hidden;
                DrawBarrelVaultItem.Visibility = System.Windows.Visibility.Hidden;
                DrawDomeItem.Visibility = System.Windows.Visibility.Hidden;
                DrawDrumItem.Visibility = System.Windows.Visibility.Hidden;		        
                DefineWizardSubMenuItem.Visibility = System.Windows.Visibility.Hidden; //Wizard reisidential building

				// RailB applies to the bridge and third building wizards; RoadB applies only to
				// XModel. When neither branch matches, for example XModel without RoadB, the
				// bridge-related items keep whatever visibility they had before.
				if ((_Wizard == Tipi.WizardEnum.BridgeWizard || _Wizard == Tipi.WizardEnum.RegularBuildingWizard3) && Ordering.RailB)
					{
						DefineBridgeSubMenuItem.Visibility = System.Windows.Visibility.Visible;
						SchemaSubMenuItem.Visibility = System.Windows.Visibility.Visible;
						VehicleLoadSubMenuItem.Visibility = System.Windows.Visibility.Visible;
						DefineGeotecnicalMaterial.Visibility = System.Windows.Visibility.Visible;
						SchemaCombinationAssignmentSubMenuItem.Visibility = System.Windows.Visibility.Visible;
						ResponseLineeInfluenzeSubItem.Visibility = System.Windows.Visibility.Visible;
					    // When Ordering.Nb is below 4, for example 3, Copy is hidden. Otherwise
					    // its visibility is left unchanged.
					    if (Ordering.Nb < 4)
					    {
					        CopySubMenuItem.Visibility = System.Windows.Visibility.Hidden;
					    }

                        VelocityCheckSubItem.Visibility = System.Windows.Visibility.Visible;
                        BridgeType.Visibility = System.Windows.Visibility.Visible;
						// The pack URI loads the image from the WpfStyle assembly's resources, and
						// BridgeType shows it as the badge for the rail branch.
						BitmapImage iconTreno = new BitmapImage(new Uri("pack://application:,,,/WpfStyle;component/Images/treno_icon.png"));
                        BridgeType.Source = iconTreno;
					}
                else if (_Wizard == Tipi.WizardEnum.XModel && Ordering.RoadB)
                {
                    DefineBridgeSubMenuItem.Visibility = System.Windows.Visibility.Visible;
                    SchemaSubMenuItem.Visibility = System.Windows.Visibility.Visible;
                    VehicleLoadSubMenuItem.Visibility = System.Windows.Visibility.Visible;
                    DefineGeotecnicalMaterial.Visibility = System.Windows.Visibility.Visible;
                    SchemaCombinationAssignmentSubMenuItem.Visibility = System.Windows.Visibility.Visible;
                    ResponseLineeInfluenzeSubItem.Visibility = System.Windows.Visibility.Visible;
                    if (Ordering.Nb < 4) CopySubMenuItem.Visibility = System.Windows.Visibility.Hidden;
                    // Unlike the rail branch, the road branch hides the velocity check item and
                    // shows the camion icon.
                    VelocityCheckSubItem.Visibility = System.Windows.Visibility.Hidden;
                    BridgeType.Visibility = System.Windows.Visibility.Visible;
                    BitmapImage iconCamion = new BitmapImage(new Uri("pack://application:,,,/WpfStyle;component/Images/camion_icon.png"));
                    BridgeType.Source = iconCamion;
                }
                #endregion
            }
            else
            {
                #region Generic building
                // For every other wizard, all bridge-specific items and the bridge badge are
                // hidden.
                VelocityCheckSubItem.Visibility = System.Windows.Visibility.Hidden;
                DefineBridgeSubMenuItem.Visibility = System.Windows.Visibility.Hidden;
                SchemaSubMenuItem.Visibility = System.Windows.Visibility.Hidden;
                VehicleLoadSubMenuItem.Visibility = System.Windows.Visibility.Hidden;
                DefineGeotecnicalMaterial.Visibility = System.Windows.Visibility.Hidden;
                SchemaCombinationAssignmentSubMenuItem.Visibility = System.Windows.Visibility.Hidden;
                ResponseLineeInfluenzeSubItem.Visibility = System.Windows.Visibility.Hidden;

                // The residential wizard item is shown only for RegularBuildingWizard1,
                // RegularBuildingWizard2 and PannelloWizard.
                if (_Wizard == Tipi.WizardEnum.RegularBuildingWizard1 || _Wizard == Tipi.WizardEnum.RegularBuildingWizard2 || _Wizard == Tipi.WizardEnum.PannelloWizard)
                {
                    DefineWizardSubMenuItem.Visibility = System.Windows.Visibility.Visible; //Wizard reisidential building
                }
                else
                {
                    DefineWizardSubMenuItem.Visibility = System.Windows.Visibility.Hidden; //Wizard reisidential building
                }
                BridgeType.Visibility = System.Windows.Visibility.Hidden;
                #endregion
            }

            DefineAccSpectrum.Visibility = System.Windows.Visibility.Hidden;

            // The Export, D, SV and R checks only ever hide items. When one of these flags is
            // true, the item keeps the visibility set earlier or in the XAML.
            if (!Ordering.Export)
            {
                ExportDxfSubMenuItem.Visibility = System.Windows.Visibility.Hidden;
            }
            if (!Ordering.D)
            {
                DefineLoadDynamicFunctionSubMenuItem.Visibility = System.Windows.Visibility.Hidden;
            }
            // RST sets the fiber items in both directions: shown when true, hidden when false.
            if (!Ordering.RST)
            {
                DefineFiberMaterial.Visibility = System.Windows.Visibility.Hidden;
                SeparatorFiber.Visibility = System.Windows.Visibility.Hidden;
                DrawFiberSubMenuItem.Visibility = System.Windows.Visibility.Hidden;
                DrawFiberByBrushSubMenuItem.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                DefineFiberMaterial.Visibility = System.Windows.Visibility.Visible;
                SeparatorFiber.Visibility = System.Windows.Visibility.Visible;
                DrawFiberSubMenuItem.Visibility = System.Windows.Visibility.Visible;
                DrawFiberByBrushSubMenuItem.Visibility = System.Windows.Visibility.Visible;
            }
            if (!Ordering.F)
            {
                DefineMomentCurvature.Visibility = System.Windows.Visibility.Hidden;
                BeamSectionSubMenuItem.Visibility = System.Windows.Visibility.Hidden;
                BeamColumnSubMenuItem.Visibility = System.Windows.Visibility.Hidden;
                DefineMaterialiConcrete.Visibility = System.Windows.Visibility.Hidden;
                SeparatorFrame1.Visibility = System.Windows.Visibility.Hidden;

                DrawGeometrySlabItem.Visibility = System.Windows.Visibility.Hidden;
                DrawSlabSubMenuItem.Visibility = System.Windows.Visibility.Hidden;

                FrameSubMenuItem.Visibility = System.Windows.Visibility.Hidden;
                LinksBy2PointSubMenuItem.Visibility = System.Windows.Visibility.Hidden;

                DrawGeometryFrameItem.Visibility = System.Windows.Visibility.Hidden;

                OutputFrameMenuItem.Visibility = System.Windows.Visibility.Hidden;
                OutputNodeMenuItem.Visibility = System.Windows.Visibility.Hidden;

                DrawSteelBarSubMenuItem.Visibility = System.Windows.Visibility.Hidden;
            }
            if (Ordering.Version != Tipi.VersionCodeEnum.ItalianPlusPlus && Ordering.Version != Tipi.VersionCodeEnum.ItalianPlus)
            {
                PendentiveSubMenuItem.Visibility = System.Windows.Visibility.Hidden;
                AbsideBy3PointSubMenuItem.Visibility = System.Windows.Visibility.Hidden;
            }
            if (!Ordering.SV)
            {
                ChecksMenuItem.Visibility = System.Windows.Visibility.Hidden;
            }
            if (!Ordering.R)
            {
                WordWindowSubItem.Visibility = System.Windows.Visibility.Hidden;
            }
            // For the Rail version these drawing items stay visible but are disabled, so they
            // appear greyed out.
            if (Ordering.Version == Tipi.VersionCodeEnum.Rail)
            {
                QuadSubMenuItem.IsEnabled = false;
                VertexSubMenuItem.IsEnabled = false;
                DrawSolidSubMenuItem.IsEnabled = false;
                DrawFiberSubMenuItem.IsEnabled = false;
                DrawFiberByBrushSubMenuItem.IsEnabled = false;
                TrussSubMenuItem.IsEnabled = false;
                TrussAdvancedSubMenuItem.IsEnabled = false;
            }
            if (Ordering.Version != Tipi.VersionCodeEnum.ItalianPlusPlus)
            {
                DebugMenuItem.Visibility = System.Windows.Visibility.Hidden;
                OtherOptionsMenuItem.Visibility = System.Windows.Visibility.Hidden;
                RunAllDebugSolver.Visibility = System.Windows.Visibility.Hidden;
                DrawSteelBarSubMenuItem.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                DebugMenuItem.Visibility = System.Windows.Visibility.Visible;
                OtherOptionsMenuItem.Visibility = System.Windows.Visibility.Visible;
                RunAllDebugSolver.Visibility = System.Windows.Visibility.Visible;
                DrawSteelBarSubMenuItem.Visibility = System.Windows.Visibility.Visible;
            }
            //----------------------------
            //La parte sotto queste riga carica i menù PLUGIN
            PluginSubItem.Items.Clear();
            // The plugin submenu is cleared first, so calling SetMenu again does not add duplicate
            // plugin entries. The submenu is collapsed when no plugin added anything.
            HiStrA.Plugins.Manager.SetPluginMenu(PluginSubItem);
            if (PluginSubItem.Items.Count > 0) // se ci sono elementi nel menu plugin
                PluginSubItem.Visibility = Visibility.Visible;
            else
                PluginSubItem.Visibility = Visibility.Collapsed;
            //----------------------------
            InterfaceTransversal2RespSubItem.Visibility = System.Windows.Visibility.Hidden;
            InterfaceTransversal2PhaseRespSubItem.Visibility = System.Windows.Visibility.Hidden;
            WordWindowSubItem.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// A key of -1 empties the Undo submenu. Any other key adds an item at index 0, so the
        /// newest action is listed first, and its Tag keeps the key for Undo_Click.
        /// </summary>
        private void UndoRedoOperations_AddUndoEvent(int key, string val)
        {
            if (key== -1) // cancello degli items
            {
                UndoSubMenuItem.Items.Clear();
            }
            else
            {
                MenuItem mit = new MenuItem { Header = val, Tag = key, ToolTip = val };
                mit.Click += Undo_Click;
                UndoSubMenuItem.Items.Insert(0, mit);
            }
        }

        /// <summary>
        /// Same pattern as Undo: -1 clears the Redo submenu, and any other key inserts a new item
        /// at the top, tagged with its key.
        /// </summary>
        private void UndoRedoOperations_AddRedoEvent(int key, string val)
        {
            if (key == -1) // cancello degli items
            {
                RedoSubMenuItem.Items.Clear();
            }
            else
            {
                MenuItem mit = new MenuItem { Header = val, Tag = key, ToolTip = val };
                mit.Click += Redo_Click;
                RedoSubMenuItem.Items.Insert(0, mit);
            }
        }

        private void Undo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MenuItem mit = sender as MenuItem;
            if (mit != null)
            {
                // The Tag was stored as an int when the item was built, so converting it back
                // gives the same key that Undo receives.
                int key = Convert.ToInt32(mit.Tag);
                Undo(key);
            }
        }

        private void Redo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MenuItem mit = sender as MenuItem;
            if (mit != null)
            {
                int key = Convert.ToInt32(mit.Tag);
                Redo(key);
            }
        }

        /// <summary>
        /// Handles the output manager's status request by running a WindowWaitTask that is given
        /// the session folder and the current model, then passing that task to ShowDialog.
        /// </summary>
        private void dbOutputManager_GetObjectStatusRequestEvent(int AnalysisKey, int Combination, int Step, Tipi.ResponseTypeEnum ResponseType, bool showWaitBar, bool envelope)
        {
            WindowWaitTask ww = new WindowWaitTask();
            ww.GetObjectStatus(AnalysisKey, Combination, Step, ResponseType, showWaitBar, PathSessionDir, model, envelope);
            ShowDialog(ww);
        }

        /// <summary>
        /// Loads results for the given analysis, combination and step through a WindowWaitTask on
        /// the current model.
        /// </summary>
        private void dbOutputManager_LoadResultsAdapticAnalysisRequestEvent(int AnalysisKey, int Combination, int Step)
        {
            WindowWaitTask ww = new WindowWaitTask();
            ww.LoadResultsAdaptic(AnalysisKey, Combination, Step, model);
            ShowDialog(ww);
        }

        private void _UpdateComputationalModelEvent()
        {
            // _suspendEvents makes the handler do nothing, so neither remeshing nor the message
            // happens.
            if (_suspendEvents)
            {
                return;
            }

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                // A locked model is neither remeshed nor redrawn. Otherwise the mesh task runs and
                // then the active view is redrawn.
                if (!model.IsLocked)
                {
                    WindowWaitTask ww = new WindowWaitTask();
                    ww.MeshModel(model);
                    ShowDialog(ww);
                    _XNAcontrols.XNAcontrols[_ActiveWindowKey].Redraw();
                }
            }
            else
            {
                // With no active view, the user gets a message instead of a remesh.
                NotModelMessage();
            }
        }

        /// <summary>
        /// Ritorna TRUE se UpdateNotAllowed == false. Ovvero ritorna TRUE se la versione pilotata dal server è minore o uguale della versione attuale
        /// </summary>
        /// <param name="UpdateNotAllowed">Diventa TRUE se UpdateNotAllowed == false. Ovvero diventa TRUE se la versione pilotata dal server è minore o uguale della versione attuale</param>
        private void SetNotify(out bool? UpdateNotAllowed)
        {
            // UpdateNotAllowed starts as null and stays null on the unlicensed path, and Init
            // reads null as "no block".
            UpdateNotAllowed = null;

            string LastVersion = null;
            bool IsUpdated = false;
            bool UpgradeIsAvailable;
            if (_isLicensed())
            {
                // CheckUpdate returns whether an upgrade is available and fills LastVersion,
                // IsUpdated and UpdateNotAllowed through ref parameters.
                UpgradeIsAvailable = UnityMainIdeUtility.CheckUpdate(ref LastVersion, true, ref IsUpdated, _updateAllow, ref UpdateNotAllowed);
            }
            else
            {
                // Without a license there is no update check. The app counts as up to date and
                // shows the installed version.
                UpgradeIsAvailable = false;
                IsUpdated = true;
                LastVersion = Software.ReadInstalledVersion();
            }

            // The results are stored in DefaultValues so other code can read them.
            DefaultValues.IsUpdated = IsUpdated;
            DefaultValues.UpgradeIsAvailable = UpgradeIsAvailable;
            DefaultValues.LastVersion = LastVersion;
            // The old tray icon is disposed before a new one is made, so calling this again leaves
            // one icon.
            if (MyNotifyIcon != null)
            {
                MyNotifyIcon.Dispose();
            }
            MyNotifyIcon = new Hardcodet.Wpf.TaskbarNotification.TaskbarIcon();
            MyNotifyIcon.Icon = doGetIcon();
            MyNotifyIcon.ToolTipText = Software.NameHiStrA + " (" + LastVersion + ")";
            MyNotifyIcon.ContextMenu = new System.Windows.Controls.ContextMenu();
            MenuItem item = new MenuItem();
            item.FontStyle = FontStyles.Italic;
            item.Header = Software.NameHiStrA + " (" + LastVersion + ")";
            MyNotifyIcon.ContextMenu.Items.Add(item);
            // The current model's file name is listed only when an active view exists and has a
            // UserFileName.
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (_XNAcontrols.XNAcontrols[_ActiveWindowKey].UserFileName != null)
                {
                    item = new MenuItem();
                    item.FontStyle = FontStyles.Italic;
                    item.Header = Path.GetFileName(_XNAcontrols.XNAcontrols[_ActiveWindowKey].UserFileName);
                    MyNotifyIcon.ContextMenu.Items.Add(item);
                }
            }
            if (UpgradeIsAvailable)
            {
                // Tag 1 means update and Tag 2 means close; item_Click switches on these values.
                // The two header items have no Tag and no handler.
                item = new MenuItem { Tag = 1 };
                item.FontWeight = FontWeights.Bold;
                item.Header = "Updates available (last version " + LastVersion + ")";
                item.Click += new RoutedEventHandler(item_Click);
                MyNotifyIcon.ContextMenu.Items.Add(item);
            }
            // The Close entry is left out while an analysis is running.
            if (! _analysisIsRunning)
            {
                item = new MenuItem { Header = "Close", Tag = 2 };
                item.FontWeight = FontWeights.Bold;
                item.Click += new RoutedEventHandler(item_Click);
                MyNotifyIcon.ContextMenu.Items.Add(item);               
            }
            ShowStandardBalloon(UpgradeIsAvailable, LastVersion);

        }

        private void item_Click(object sender, RoutedEventArgs e)
        {
            // Tags other than 1 or 2 do nothing.
            switch ((Int32)((MenuItem)sender).Tag)
            {
                case 1:
                    StartUpdate(true);
                    break;
                case 2:
                    if (AskIfYouWantSaveCurrentModel("Do you want to close this model?") )
                    {
                        CloseApplication();
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns without doing anything when there is no license, and shows a message and stops
        /// when an analysis is running or there is no internet connection. If Update returns true,
        /// the user is asked whether to close. Otherwise a balloon reports either that the app is
        /// up to date or the newer version number.
        /// </summary>
        private void StartUpdate(bool silent)
        {
            if (!_isLicensed())
            {
                return;
            }
            if (_analysisIsRunning)
            {
                MessageBoxWindow.Show("Unable to update HISTRA because solver is on running.", Software.NameHiStrA, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                return;
            }
            string WARNING = "";
            if (Software.CheckForInternetConnection(ref WARNING) == false)
            {
                MessageBoxWindow.Show("Unable to update HISTRA because internet connection is not available.", Software.NameHiStrA, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                return;   
            }
            string lastVersion;
            bool isUpdated;
            if (UnityMainIdeUtility.Update(silent, out lastVersion, out isUpdated))
            {
                if (AskIfYouWantSaveCurrentModel("Do you want to close this model?"))
                {
                    CloseApplication();
                }
            }
            else
            {
                string textA;
                if (isUpdated)
                {
                    textA = Software.NameHiStrA_Small + " is updated";
                }
                else
                {
                    textA = "A new version (" + lastVersion + ") is available";
                }
                string textB = "Current version " + Software.ReadInstalledVersion();
                MyNotifyIcon.ShowBalloonTip(textA, textB, Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Info);
            }
        }

        /// <summary>
        /// Sets _closeWithoutAsk, then goes through the same close path as CloseApplication.
        /// </summary>
        private void CloseWithoutAsk()
        {
            _closeWithoutAsk = true;
            CloseApplication();
        }

        /// <summary>
        /// Closing is refused while the solver runs. A loaded wizard window is closed first; an
        /// unloaded one only has its reference cleared.
        /// </summary>
        private void CloseApplication()
        {
            if (_analysisIsRunning)
            {
                MessageBoxWindow.Show("Unable to close HISTRA because solver is on running.", Software.NameHiStrA, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                return;
            }
            if (mainWizard != null)
            {
                if (mainWizard.IsLoaded)
                {
                    mainWizard.Close();
                }
                else
                {
                    mainWizard = null;
                }
            }
            this.Close();
        }

        /// <summary>
        /// The balloon appears only when an upgrade is available; otherwise nothing is shown.
        /// </summary>
        private void ShowStandardBalloon(bool upgradeIsAvailable, string lastVersion)
        {

            if (upgradeIsAvailable)
            {
                string textA = "A new version is available";
                string textB = "Upgrade HISTRA to " + lastVersion + " version";
                MyNotifyIcon.ShowBalloonTip(textA, textB, Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Info);

            }
        }


        /// <summary>
        /// Loads the icon from the WpfStyle resources. It is static, so initialize can use it for
        /// the activation dialog, and SetNotify uses it for the tray icon.
        /// </summary>
        internal static System.Drawing.Icon doGetIcon()
        {
            return ResourcesManager.ImageHelper.doGetIcon("WpfStyle", "Images/histra_bridge.ico");
        }

        /// <summary>
        /// Loads the image passed to the activation dialog from the same resource assembly.
        /// </summary>
        internal static System.Drawing.Image doGetImage()
        {
            return ResourcesManager.ImageHelper.doGetDrawingImage("WpfStyle", "Images/HISTRA_BRIDGES-orizz-neg-colore.png");
        }

        private void CopyXMLfiles()
        {
            //copio il file XML per caricare i modelli recentelmente usati
            string PathLastFileRecentlyOpen = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\HistraSoftware\Histra";
            // The folder is created under the user's roaming application data, and the
            // recent-files path is set before the template file is copied there.
            UtilityLibrary.IO.MVCManager.CreateDirectory(PathLastFileRecentlyOpen);
            XmlReaderUtility.LastFilesRecentlyOpenFilename = Path.Combine(new string[] {PathLastFileRecentlyOpen, "LastFiles.xml"});            

            UtilityLibrary.IO.MVCManager.CopyFile(UtilityLibrary.IO.MVCManager.BaseDir + "XML\\LastFiles.xml", XmlReaderUtility.LastFilesRecentlyOpenFilename, false);            
        }

        /// <summary>
        /// Rebuilds the recent-files submenu only when the ribbon is not visible. Old items lose
        /// their click handler before being removed. The list is added in reverse, so for [a, b, c]
        /// the menu shows c, b, a, and lastUserPath becomes c's folder. Errors are only logged.
        /// </summary>
        private void SetLastFilesRecentlyOpen()
        {
            if (ribbonMenu.Visibility != System.Windows.Visibility.Visible)
            {
                try
                {
                    foreach (MenuItem mit in LastOpenSubMenuItem.Items) mit.Click -= LastFileRecentlyOpen_Click;
                    LastOpenSubMenuItem.Items.Clear();
                    List<string> Lst = new XmlReaderUtility(XmlReaderUtility.LastFilesRecentlyOpenFilename).readAllLastFiles();
                    for (int i = Lst.Count - 1; i >= 0; i--)
                    {
                        string FileName = Lst[i];
                        MenuItem mit = new MenuItem { Header = FileName, Tag = FileName, ToolTip = ("Open file in " + FileName) };
                        mit.Click += LastFileRecentlyOpen_Click;
                        LastOpenSubMenuItem.Items.Add(mit);
                    }
                    if (Lst.Count > 0)
                        DefaultValues.lastUserPath = Path.GetDirectoryName(Lst.Last());
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }
            }
        }
    }
}
