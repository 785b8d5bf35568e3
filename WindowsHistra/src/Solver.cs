/*
 * Runs the solver as a standalone process: it resolves assemblies from an x64 or x86 subfolder,
 * shows a splash screen on its own STA thread, starts a log, checks the license, then takes a
 * model file from a dialog or the command line. The file is opened through a modal wait window,
 * analysed in a modal WindowSolver window, and afterwards an optional front-end program may be
 * started with it. A tray icon rebuilt by SetNotify reports progress in balloons and offers Close,
 * which sets _close so StartRun and StartGUI return early and closes whichever windows are open.
 * Main drives the whole sequence and sets the state the other steps read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;

using EventLoggerAndDebug;

using Hardcodet.Wpf.TaskbarNotification;

using IDEcontrols.CustomStandard;

using ModelLibrary;

using ResourcesManager;

using TeltaZo;

using UtilityLibrary;

using WindowsHistra.WindowAnalyses;
using WindowsHistra.WindowTask;

using WpfStyle.StandardIDE;

namespace WindowsHistra
{
    public class Solver
    {
        /// <summary>
        /// Maps a requested full assembly name to the loaded assembly, or to null when no file was
        /// found, so each name is probed on disk at most once.
        /// </summary>
        Dictionary<string, Assembly> assemblyCache = new Dictionary<string, Assembly>();
        /// <summary>
        /// Initial values; CheckLicense overwrites these through its out parameters in Main.
        /// </summary>
        string _userName = "DEBUGGING MODE";
        string _updateAllow = "###";
        string _leaseDate = "###";
        /// <summary>
        /// Set by OpenModelNow; SetNotify and ShowStandardBalloon use it to tell whether a file is
        /// loaded and to show its name.
        /// </summary>
        string _fileName = "";

        /// <summary>
        /// Set when the user confirms Close from the tray menu; StartRun and StartGUI return
        /// immediately once it is true.
        /// </summary>
        bool _close = false;

        Model _model;
        bool withArgs; // true if args.length >0
        /// <summary>
        /// Set by the two-argument run form or by -CloseWithoutAsk; it is passed to WindowSolver
        /// and stops StartGUI from launching anything.
        /// </summary>
        bool closeWithoutAsk;
        /// <summary>
        /// Built only for the paired argument form, and reset to null unless it names an output
        /// file on an existing drive and at least one control point; OpenModelNow hands it to the
        /// model.
        /// </summary>
        ExternalParameters externalParameters = null;
        long _idUser = 0;
        bool _isLicensed = false;
        /// <summary>
        /// Switched on by StartRun so the balloon text changes from loading to running.
        /// </summary>
        bool _analysisIsRunning = false;

        TaskbarIcon MyNotifyIcon;
        WindowSolver WindowAnalysis;
        WindowTask.WindowWaitTask OpenModelWait;

        System.Threading.Thread _threadSplashScreen;

        WindowSplashScreen WindowSplashScreen1;

        /// <summary>
        /// Start a Thread with the STA attribute. This type of thread is required
        /// in order to display a WPF Window.
        /// </summary>
        void StartSplashScreen()
        {
            try
            {
                // The thread stays blocked in ShowDialog until CloseSplashScreen ends it; a
                // failure to start is ignored and the run continues with no splash.
                _threadSplashScreen = new System.Threading.Thread(InitSplashScreenTask);
                _threadSplashScreen.SetApartmentState(System.Threading.ApartmentState.STA);
                _threadSplashScreen.Start();
            }
            catch { }
        }

        void InitSplashScreenTask()
        {
            // Assigned from the splash thread, so the field can still be null just after
            // StartSplashScreen returns.
            this.WindowSplashScreen1 = new WindowSplashScreen();
            this.WindowSplashScreen1.ShowDialog();
        }

        void CloseSplashScreen()
        {
            Logger.Log("CloseSplashScreen", DebugLevel.Verbose);
            try
            {
                if (this._threadSplashScreen.IsAlive)
                {
                    // ElapsedThread runs on the splash window's own dispatcher before the thread
                    // is aborted; the field is then cleared so later calls see no splash.
                    if (WindowSplashScreen1 != null)
                        WindowSplashScreen1.Dispatcher.Invoke(new WindowSplashScreen.ElapsedDelegate(this.WindowSplashScreen1.ElapsedThread), System.Windows.Threading.DispatcherPriority.Normal, null);

                    this._threadSplashScreen.Abort();
                    this.WindowSplashScreen1 = null;
                }
            }
            catch { }
        }

        bool ShowVersionInSplashScreen()
        {
            bool res = false;
            try
            {
                // Returns false when the splash window does not exist yet, which Main uses to
                // retry the version display after argument parsing.
                if (WindowSplashScreen1 != null)
                {
                    WindowSplashScreen1.Dispatcher.Invoke(new WindowSplashScreen.ElapsedDelegate(this.WindowSplashScreen1.ShowVersion), System.Windows.Threading.DispatcherPriority.Normal, null);
                    res = true;
                }
            }
            catch { }
            return res;
        }

        [STAThread]
        public void Main(string[] args)
        {
            withArgs = args.Length != 0;

            // Registered before anything else so assemblies needed later in Main can be found in
            // the architecture subfolder.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

            this.StartSplashScreen();
            TeltaZo.SirioUti.InitDynamicDllLoad();

            string timestamp = UtilityLibrary.IO.MVCManager.GetTimestamp();

            // One log file per run, named with a timestamp, under the user's application data
            // folder.
            Logger.CreateInstance(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\HistraSoftware\\Histra\\logSolver_" + timestamp + ".txt");
            Logger.Log("Init color map", DebugLevel.Verbose);
            UtilityLibrary.DefaultValues.InitColorMapModes();


            ///////////////////////////////////////////////////////////////
            // licensing control
            _isLicensed = UtilityLibrary.Ordering.CheckLicense(out _userName, out _updateAllow, out _leaseDate, out _idUser);
            bool dontRun = false;
            // When the product is not activated, the splash is closed so it does not cover the
            // activation form, the license is checked again afterwards, and the splash is
            // restarted.
            if (!UtilityLibrary.Ordering.IsActiveted)
            {
                CloseSplashScreen();
                var w = new UtilityLibrary.frmActiveLicense();
                w.Prepare(doGetIcon(), doGetImage(), true);
                w.ShowDialog();
                w.Dispose();
                dontRun = w.dontRun;
                UtilityLibrary.Ordering.CheckLicense(out _userName, out _updateAllow, out _leaseDate, out _idUser);
                StartSplashScreen();
            }
            bool resultPrint = ShowVersionInSplashScreen();


            // Either a failed license check or the activation form's dontRun ends Main before any
            // file is opened.
            if (!UtilityLibrary.Ordering.S64 || dontRun)
            {
                string noLic = "You don't have a valid license to use HISTRA Solver on this pc. Please contact Northwind Engineering Customer Service in order to get more informations";

                Logger.Log(noLic, DebugLevel.NotificationAndLog);

                CloseSplashScreen();
                // Join waits for the splash thread to finish so the message box does not appear
                // while the splash is still up.
                this._threadSplashScreen.Join();

                if (this.WindowSplashScreen1 == null)
                    MessageBoxWindow.Show(noLic, Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);

                return;
            }

            /////////////////////////////////////////////////////////////////
            SetNotify();
            try
            {
                Logger.Log("Input arguments = " + args.Length.ToString(), DebugLevel.Verbose);

                foreach (string arg in args)
                {
                    Logger.Log("Input argument = " + arg, DebugLevel.Verbose);
                }

                string appPath = "";
                // This local hides the field of the same name; the field is set only when
                // OpenModelNow runs.
                string _fileName = "";

                // Argument forms: none opens a file dialog; "run file" runs and closes without
                // asking; "run file appPath" also names a program to start afterwards; an even
                // count above three is read as name and value pairs.
                if (args.Length == 0)
                {
                    System.Windows.Forms.OpenFileDialog open = new System.Windows.Forms.OpenFileDialog();
                    open.Filter = "All HISTRA types|*.hrs;*.hrx;*.hrb|All HISTRA backup types|*.hbk;*.hrxk;*.hrbk|hrs files (*.hrs)|*.hrs|hrx files (*.hrx)|*.hrx|hrb files (*.hrb)|*.hrb|hbk files (*.hbk)|*.hbk|hrxk files (*.hrxk)|*.hrxk|hrbk files (*.hrbk)|*.hrbk|All files (*.*)|*.*";
                    open.FilterIndex = 1;
                    open.DefaultExt = "hrb";
                    open.Title = "Scegli il modello";

                    if (open.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        _fileName = open.FileName;
                    }
                }
                else if (args.Length == 2)
                {
                    // The keyword check ignores case and surrounding spaces; any other first word
                    // leaves the file name empty.
                    if (args[0].Trim().ToLower().Equals("run".ToLower()))
                    {
                        _fileName = args[1].Trim();
                        closeWithoutAsk = true;
                    }
                }
                else if (args.Length == 3)
                {
                    if (args[0].Trim().ToLower().Equals("run".ToLower()))
                    {
                        _fileName = args[1].Trim();
                        appPath = args[2].Trim();
                    }
                }
                else if (args.Length > 3 && args[0].Trim().ToLower().Equals("run") && args.Length % 2 == 0)  // 4, 6, 8, ...
                {
                    externalParameters = new ExternalParameters();

                    int qi = 0;
                    // Each pass consumes one name and one value, so "run a.hrb -AppPath b.exe"
                    // gives the file a.hrb and appPath b.exe; names must match exactly, and
                    // unknown names are skipped.
                    while (qi < args.Length)
                    {
                        string args_name = args[qi++];
                        string args_value = args[qi++];
                        switch (args_name)
                        {
                            case "run":
                                _fileName = args_value.Trim();
                                break;
                            case "-AppPath":
                                appPath = args_value.Trim();
                                break;
                            case "-CloseWithoutAsk":
                                // Convert.ToBoolean accepts only true or false text, ignoring
                                // case; anything else throws and is caught by the outer handler,
                                // which logs it and closes the splash.
                                this.closeWithoutAsk = Convert.ToBoolean(args_value);
                                break;
                            case "-PrintFileResponseDisplTime":
                                externalParameters.fileResponseDisplTime = args_value;
                                // The output file's folder is created as soon as this argument is
                                // parsed.
                                Directory.CreateDirectory(Path.GetDirectoryName(args_value));
                                break;
                            case "-ControlPoints":
                                // Control points are separated by ";" and their fields by ",";
                                // each field array becomes one ControlPointData, so "a,b;c,d"
                                // yields two entries.
                                externalParameters.controlPoints = args_value.Split(';').Select(x => x.Split(',')).Select(x => new ControlPointData(x)).ToList();
                                break;
                        }
                    }
                    if (externalParameters == null || externalParameters.fileResponseDisplTime == null || Directory.Exists(Path.GetPathRoot(externalParameters.fileResponseDisplTime)) == false || externalParameters.controlPoints == null || externalParameters.controlPoints.Count <= 0)
                    {
                        externalParameters = null;
                    }
                }
                if (!resultPrint)
                    this.ShowVersionInSplashScreen();

                Logger.Log(_fileName, DebugLevel.Verbose);


                // OpenModelNow, StartRun and StartGUI run in sequence; StartRun blocks in a modal
                // window, so the front-end program starts only after analysis has closed, and
                // nothing runs if the model failed to open.
                if (_fileName.Length > 0)
                {
                    if (System.IO.File.Exists(_fileName) == true)
                    {
                        bool opened = OpenModelNow(_fileName);

                        CloseSplashScreen();
                        if (!opened) return;
                        StartRun();
                        StartGUI(appPath, _fileName);
                    }
                    else
                    {
                        CloseSplashScreen();
                        MessageBoxWindow.Show("File not found in: " + _fileName + Environment.NewLine + "HISTRA x64 bit solver is going to stop", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                    }
                }
                else
                {
                    CloseSplashScreen();
                    MessageBoxWindow.Show("File not selected." + Environment.NewLine + "HISTRA x64 bit solver is going to stop",  Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception in SolverHistra>Main: " + ex.Message, DebugLevel.Errors);
                CloseSplashScreen();
            }
        }

        void StartGUI(string appPath, string filename)
        {
            if (_close == true) return;

            if (closeWithoutAsk)
                return;

            Logger.Log("StartGUI", DebugLevel.Verbose);
            // Starts the program only if the path names an existing file; it runs in its own
            // folder and receives the model path in quotes so spaces survive.
            if (appPath.Length > 0 && System.IO.File.Exists(appPath))
            {
                Logger.Log("StartGUI: " + appPath, DebugLevel.Verbose);
                string workingDirectory = Path.GetDirectoryName(appPath);

                Software.StartProgram(appPath, workingDirectory, false, "\"" + filename + "\"");
            }

        }

        void StartRun()
        {
            if (_close == true) return;

            Logger.Log("StartRun", DebugLevel.Verbose);

            // Set before the balloon so it reports running analyses rather than loading.
            _analysisIsRunning = true;

            ShowStandardBalloon();

            // The model is passed by reference to the solver window, and ShowDialog keeps this
            // call blocked until that window closes.
            WindowAnalysis = new WindowAnalyses.WindowSolver(ref _model, true, closeWithoutAsk);
            WindowAnalysis.ShowDialog();
        }

        /// <summary>
        /// Apre il file FileName
        /// </summary>
        bool OpenModelNow(string FileName)
        {
            // Stored in the field first so the tray icon rebuilt by SetNotify shows this file.
            _fileName = FileName;
            Logger.Log("OpenModel: " + _fileName, DebugLevel.Verbose);

            SetNotify();
            try
            {
                string sessionDirModel;
                string sessionDir;
                // Session folders and the results database for this model path are prepared before
                // the model object is created.
                UtilityLibrary.IO.MVCManager.InitSessionDir(out sessionDirModel, out sessionDir);
                DBManagement.DatabaseManager.Init(UtilityLibrary.IO.MVCManager.GetDBresults(FileName));

                this._model = new Model(UtilityLibrary.Tipi.WizardEnum.HISTRAWizard, true);
                this._model.PathSessionDir = sessionDir;
                this._model.UserFilePathAndName = FileName;

                UtilityLibrary.DefaultValues.PathSessionDir = sessionDir;

                OpenModelWait = new WindowsHistra.WindowTask.WindowWaitTask();
                // The wait window performs the load; its Execute flag tells afterwards whether the
                // load succeeded.
                OpenModelWait.OpenModel(sessionDir, FileName, _model, true, false);
                OpenModelWait.ShowDialog();

                if (OpenModelWait.Execute == true)
                {
                    if (_model.Collections.Analyses.Count > 0)
                    {
                        // Only the first analysis is checked; if it has no states yet, load
                        // combinations are rebuilt from the collections.
                        if (_model.Collections.Analyses.First().Value.States.Count == 0)
                        {
                            CommonObjectManagement.LoadTemplateManager.UpdateLoadCombinations(_model.Collections);
                        }
                    }

                    // When started without arguments, every state that is neither Executed nor
                    // Completed is marked not executed and not to be executed before the analysis
                    // window opens.
                    if (!withArgs)
                    {
                        foreach (var analysis in this._model.Collections.Analyses.Values)
                        {
                            foreach (var state in analysis.States.Values)
                            {
                                if (state.State == UtilityLibrary.Tipi.AnalysisStateEnum.Executed || state.State == UtilityLibrary.Tipi.AnalysisStateEnum.Completed)
                                    continue;

                                state.SetNotExecutedNotToBeExecuted();
                            }
                        }
                    }

                    Logger.Log("Model is opened: " + _model.UserFilePathAndName, DebugLevel.Verbose);
                }

                // Assigned even when loading did not succeed; it is null unless the paired
                // argument form passed validation.
                this._model.externalParameters = this.externalParameters;

                return OpenModelWait.Execute == true;
            }
            catch (Exception error)
            {
                // Any exception while opening is reported as an invalid model file, and Main stops
                // after the false result.
                string mess = "Error this is not a valid Histra Model File";

                MessageBoxWindow.Show(mess, "", MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                Logger.Log(error, "Error in MainWindow>OpenModelNow: " + mess, DebugLevel.NotificationAndLog);
                return false;
            }
        }


        void SetNotify()
        {
            System.Windows.Controls.MenuItem item = null;

            var info = Software.ReadInstalledNameAndVersion();

            // The previous icon is disposed so repeated calls leave a single tray icon.
            if (MyNotifyIcon != null)
                MyNotifyIcon.Dispose();

            MyNotifyIcon = new TaskbarIcon();

            MyNotifyIcon.Icon = this.doGetIcon();
            MyNotifyIcon.ToolTipText = info[0];

            MyNotifyIcon.ContextMenu = new System.Windows.Controls.ContextMenu();

            item = new System.Windows.Controls.MenuItem();
            item.FontStyle = FontStyles.Italic;
            item.Header = info[0];
            MyNotifyIcon.ContextMenu.Items.Add(item);

            if (_fileName != "")
            {
                item = new System.Windows.Controls.MenuItem();
                item.FontStyle = FontStyles.Italic;
                item.Header = "File: " + Path.GetFileName(_fileName);
                MyNotifyIcon.ContextMenu.Items.Add(item);
            }

            // Tag 2 identifies the Close entry for item_Click; the first two entries have no click
            // handler.
            item = new System.Windows.Controls.MenuItem
            {
                Header = "Close",
                Tag = 2
            };
            item.FontWeight = FontWeights.Bold;
            item.Click += new RoutedEventHandler(item_Click);
            MyNotifyIcon.ContextMenu.Items.Add(item);

            ShowStandardBalloon();
        }

        void item_Click(object sender, RoutedEventArgs e)
        {
            // The Tag is cast straight to int, so every item using this handler must carry an int
            // Tag.
            int flag = (int)((System.Windows.Controls.MenuItem)sender).Tag;
            switch (flag)
            {
                case 2:
                    CloseApplication();
                    break;
            }
        }

        void CloseApplication()
        {

            Window win = null;
            // When both windows exist, the analysis window wins and owns the confirmation; with
            // neither, Close from the tray does nothing.
            if (OpenModelWait != null)
                win = OpenModelWait;
            if (WindowAnalysis != null)
                win = WindowAnalysis;

            if (win != null)
            {
                if (System.Windows.MessageBox.Show(win, "Do you want to close " + Software.NameHiStrA_Small + "? " + Environment.NewLine + Environment.NewLine + this._fileName + "?", Software.NameHiStrA, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // Setting _close keeps StartRun and StartGUI from running if they have not
                    // started; StopAndClose is set on the analysis window before it is closed.
                    _close = true;

                    Logger.ShowMessage = false;

                    if (OpenModelWait != null)
                        if (OpenModelWait.IsLoaded)
                            OpenModelWait.Close();
                    if (WindowAnalysis != null)
                        if (WindowAnalysis.IsLoaded)
                        {
                            WindowAnalysis.StopAndClose = true;
                            WindowAnalysis.Close();
                        }

                    CloseSplashScreen();
                }
            }
        }


        void ShowStandardBalloon()
        {
            if (MyNotifyIcon != null)
            {
                string title = Software.NameHiStrA_Small + " - Solver";
                // Three cases: a known file while not running gives "Loading file", running gives
                // "Running analyses...", and no file shows a prompt only when started without
                // arguments.
                if (_fileName != "")
                {
                    if (!_analysisIsRunning)
                    {
                        MyNotifyIcon.ShowBalloonTip(title, "Loading file: " + Path.GetFileName(_fileName), BalloonIcon.Info);
                    }
                    else
                    {
                        MyNotifyIcon.ShowBalloonTip(title, "Running analyses...", BalloonIcon.Info);
                    }
                }
                else
                {
                    if (!withArgs)
                        MyNotifyIcon.ShowBalloonTip(title, "Select a file to start the analyses", BalloonIcon.Info);
                }
            }
        }



        System.Drawing.Icon doGetIcon()
        {
            try
            {
                // Returns null and logs the error when the icon cannot be loaded; both the tray
                // icon and the activation form take this value.
                return ImageHelper.doGetIcon("WpfStyle", "Images/histra.ico");
            }
            catch (Exception eee)
            {
                Logger.Log(eee, DebugLevel.Errors);
                return null;
            }
        }

        static internal System.Drawing.Image doGetImage()
        {
            return ImageHelper.doGetDrawingImage("WpfStyle", "Images/HISTRA_BRIDGES-orizz-neg-colore.png");
        }

        void DeactiveLic()
        {
            // Clears the stored license key and saves the settings, then deletes files in the user
            // data folder whose name equals the product id encoded with Encrypt64Url and
            // lowercased.
            UtilityLibrary.Ordering.newLicenseKey = "";
            UtilityLibrary.Ordering.WriteSettings();
            string sPathDirectory = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Root\Users\");
            if (Directory.Exists(sPathDirectory))
            {
                string[] filestodelete = Directory.GetFiles(sPathDirectory);
                foreach (string s in filestodelete)
                {
                    if (Path.GetFileNameWithoutExtension(s) == TeltaZo.StringUti.Encrypt64Url(UtilityLibrary.Ordering.productId, "<LICENSE_FILE_KEY>").ToLower())
                        File.Delete(s);
                }
            }
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (!assemblyCache.ContainsKey(args.Name))
            {
                // Try find the assembly in directory corresponding to the process
                var assemblyFilename = args.Name.Split(',')[0] + ".dll";
                // Only the simple name before the first comma is used: a request for "Foo,
                // Culture=neutral, ..." looks for Foo.dll in the x64 or x86 folder under the
                // application base, chosen by the process bitness.
                var assemblyPath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, Environment.Is64BitProcess ? "x64" : "x86", assemblyFilename);
                // A missing file caches null, so later requests for that name get null without
                // another disk check.
                assemblyCache[args.Name] = File.Exists(assemblyPath) ? Assembly.LoadFile(assemblyPath) : null;
            }

            return assemblyCache[args.Name];
        }
    }
}
