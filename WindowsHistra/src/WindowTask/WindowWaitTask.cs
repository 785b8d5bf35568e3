/*
 * Shows a small topmost progress window that runs one long model or results operation on a
 * background thread while the UI stays responsive. A caller first invokes one setup method
 * (MeshModel, OpenModel, SaveModel, UpdatingColorMap and so on). That method stores the
 * operation's inputs in fields, sets _taskOperation, and sets the title and fits the window to it.
 * The call must come before the window loads, because Window_Loaded reads _taskOperation to choose
 * and start an STA worker thread. Workers report text and progress through the UpdateUIinThread
 * overloads, which post to the window's Dispatcher, and they end by posting Close through
 * UpdateUIinThread_EndThread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using DBManagement;
using System.Threading;
using ModelManagement;
using ModelLibrary;
using XNALibrary;
using UtilityLibrary.Tipi;
using DBModelManager;
using UtilityLibrary;
using UnityServiceClasses;
using IDEcontrols;
using MatrixManager;
using Microsoft.Xna.Framework;
using Objects.Analyses;
using ModelManagement.GeometryElementsOperations;
using SolverRuntime;
using AdapticIO;

namespace WindowsHistra.WindowTask {
    /// <summary>
    /// Logica di interazione per WindowWaitTask.xaml
    /// </summary>
    public partial class WindowWaitTask : Window {
        /// <summary>
        /// Control whose color map the UpdateColorMap and UpdateColorMap2 workers redraw; it is set
        /// only by UpdatingColorMap and UpdatingColorMap2.
        /// </summary>
        private userControlModel _uc;
        /// <summary>
        /// Passed to _uc.UpdateColorMap; together with _updLimits it decides whether the colour map
        /// is touched at all.
        /// </summary>
        private bool _updColorMap;
        /// <summary>
        /// When true the stored patch map limits are cleared; when false the explicit min/max
        /// values below are pushed instead.
        /// </summary>
        private bool _updLimits;
        /// <summary>
        /// Limits for the first colour map; null values are passed through unchanged to
        /// Patch.SetMapValues.
        /// </summary>
        private float? _minValue;
        private float? _maxValue;
        /// <summary>
        /// Limits for the second colour map, used only by UpdatingColorMap2OnThread through
        /// Patch.SetMapValues2.
        /// </summary>
        private float? _minValue2;
        private float? _maxValue2;
        private Model _model;
        /// <summary>
        /// Passed to OpenModelOperations.OpenModel as its OnlySolver argument.
        /// </summary>
        private bool _OnlySolverVersion;

        private string _SessionDirPathAbsolute;
        private string _UserFilePathAndName;
        /// <summary>
        /// Chooses which worker Window_Loaded starts. If several setup methods are called, the last
        /// one wins, while fields set by earlier calls stay as they were.
        /// </summary>
        private TaskOperationsEnum _taskOperation;

        //Variabili di stato
        private int _AnalysisKey;
        /// <summary>
        /// Load-combination index sent to the results readers along with _AnalysisKey and _Step.
        /// </summary>
        private int _Combination;
        /// <summary>
        /// In GetObjectStatus mode with _envelope set this is a step count to loop over; otherwise
        /// it is a single step index.
        /// </summary>
        private int _Step;
        private int _IdFile;
        private string _tableName;
        private ResponseTypeEnum _ResponseType;
        /// <summary>
        /// Forwarded to dbOutputManager.GetObjectStatus on every call.
        /// </summary>
        private bool _ShowWaitBar;
 
        //Variabili thread
        private Thread _thread;
        /// <summary>
        /// Set on the worker thread from the result of OpenModelOperations.OpenModel; no other
        /// worker writes it.
        /// </summary>
        private bool _execute = false;

        //Variabili new model wizard
        private WizardEnum _Wizard;

        //stati per analisi di risposta
        private bool _envelope;


        /// <summary>
        /// Read by the caller after the window closes to learn whether opening the model returned
        /// true.
        /// </summary>
        public bool Execute
        {
            get { return _execute; }
            set { _execute = value; }
        }

        /// <summary>
        /// The window stays above other windows and is kept out of the taskbar; the icon is
        /// assigned after InitializeComponent so it replaces whatever the markup sets.
        /// </summary>
        public WindowWaitTask()
        {
            Title = Software.NameHiStrA;
            Topmost = true;
            ShowInTaskbar = false;
            InitializeComponent();
            this.Icon = ResourcesManager.ImageHelper.Icon;
        }

        /// <summary>
        /// Setup for remeshing: the worker rebuilds the computational model from
        /// Modello.Collections and closes when the mesher raises its end event.
        /// </summary>
        public void MeshModel(Model Modello)
        {
            _model = Modello;
            _taskOperation = TaskOperationsEnum.MeshModel;
            Title = Software.NameHiStrA + " - Generating computational model";
            SetWidthWindow(Title);
        }
        /// <summary>
        /// Setup for loading object status from the results database. With envelope true, Step is
        /// read as a step count and every step from 0 up to Step-1 is loaded; otherwise only the
        /// single step Step is loaded.
        /// </summary>
        public void GetObjectStatus(int AnalysisKey, int Combination, int Step, ResponseTypeEnum ResponseType, bool showWaitBar, string SessionDirPathAbsolute, Model Modello, bool envelope)
        {
            _AnalysisKey = AnalysisKey;
            _Combination = Combination;
            _Step = Step;
            _ResponseType = ResponseType;
            _ShowWaitBar = showWaitBar;
            _SessionDirPathAbsolute = SessionDirPathAbsolute;
            _model = Modello;
            _taskOperation = TaskOperationsEnum.GetObjectStatus;
            _envelope = envelope;
            Title = Software.NameHiStrA + " - Loading response analysis";
            SetWidthWindow(Title);
        }

        /// <summary>
        /// Setup for reading Adaptic results; the session directory and user file path are taken
        /// from Modello, not from parameters.
        /// </summary>
        public void LoadResultsAdaptic(int AnalysisKey, int Combination, int Step, Model Modello) {
            _AnalysisKey = AnalysisKey;
            _Combination = Combination;
            _Step = Step;
            _SessionDirPathAbsolute = Modello.PathSessionDir;
            _UserFilePathAndName = Modello.UserFilePathAndName;
            _model =Modello;
            _taskOperation = TaskOperationsEnum.LoadResultsAdaptic;
            Title = Software.NameHiStrA + " - Loading Adaptic file .num";
            SetWidthWindow(Title);
        }

        /// <summary>
        /// Setup for saving; only the file name part of UserFilePathAndName appears in the title.
        /// </summary>
        public void SaveModel(Model Modello, string SessionDirPathAbsolute, string UserFilePathAndName)
        {
            _model = Modello;
            _SessionDirPathAbsolute = SessionDirPathAbsolute;
            _UserFilePathAndName = UserFilePathAndName;
            _taskOperation = TaskOperationsEnum.SaveModel;
            Title = Software.NameHiStrA + " - Save in " + System.IO.Path.GetFileName(UserFilePathAndName);
            SetWidthWindow(Title); 
        }

        /// <summary>
        /// Widens the window so the title or message fits. The text is measured with a GDI+
        /// Graphics built on a 1x1 bitmap, and the result gets a one percent margin. The window
        /// only ever grows: a shorter text leaves the width alone. After growing, the window is
        /// pinned again to the bottom-right corner of the work area, so its right edge stays in
        /// place.
        /// </summary>
        private void SetWidthWindow(string content)
        {
            System.Drawing.Bitmap objBitmap = new System.Drawing.Bitmap(1, 1);
            using (System.Drawing.Graphics objGraphics = System.Drawing.Graphics.FromImage(objBitmap))
            {
                System.Drawing.Font fontStyle = new System.Drawing.Font("Segoe UI", 11, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
                System.Drawing.SizeF stringSize = objGraphics.MeasureString(content, fontStyle);
                // Example: if the text measures 400 wide, the target is 404. A window already 450
                // wide is left unchanged, and one 300 wide becomes 404.
                if (this.Width < 1.01*stringSize.Width)
                {
                    this.Width = 1.01*stringSize.Width;
                    System.Windows.Rect workingArea = SystemParameters.WorkArea;
                    Left = workingArea.Right - this.Width;
                    Top = workingArea.Bottom - this.Height;
                }
            }
        }

        /// <summary>
        /// Unlike the other setup methods, this one and CloseDatabase keep no model or path; the
        /// worker acts on the static DatabaseManager.
        /// </summary>
        public void FlushAndWaitDatabase(string UserFileName)
        {
            _taskOperation = TaskOperationsEnum.FlushAndWaitDatabase;
            Title = "Saving file " + UserFileName + ".results";
            SetWidthWindow(Title);
        }
        public void CloseDatabase(string UserFileName)
        {
            _taskOperation = TaskOperationsEnum.CloseDatabase;
            Title = "Saving file " + UserFileName + ".results";
            SetWidthWindow(Title);
        }

        /// <summary>
        /// Setup for opening a model. OnlySolver and ignoreResults are passed straight to
        /// OpenModelOperations.OpenModel, whose return value later appears through Execute.
        /// </summary>
        public void OpenModel(string SessionDirPathAbsolute, string UserFilePathAndName, Model Modello, bool OnlySolver, bool ignoreResults)
        {
            _model = Modello;
            _OnlySolverVersion = OnlySolver;
            _SessionDirPathAbsolute = SessionDirPathAbsolute;
            _UserFilePathAndName = UserFilePathAndName;

            _taskOperation = TaskOperationsEnum.OpenModel;
            _ignoreResults = ignoreResults;
            Title = Software.NameHiStrA + " - Open file " + System.IO.Path.GetFileName(UserFilePathAndName);                
            SetWidthWindow(Title);
        }

        /// <summary>
        /// Setup for creating a new model's session directory from the roaming session path; Wizard
        /// is stored, but NewModelThread does not pass it on.
        /// </summary>
        public void NewModel(WizardEnum Wizard, string SessionDirPathAbsolute)
        {
            _Wizard = Wizard;
            _SessionDirPathAbsolute = SessionDirPathAbsolute;
            _taskOperation = TaskOperationsEnum.NewModel;
            Title = Software.NameHiStrA + " - New model";
            SetWidthWindow(Title);
        }

        /// <summary>
        /// Setup for preparing a wizard session directory; the title is left as the plain product
        /// name.
        /// </summary>
        public void OpenWizard(WizardEnum wiz)
        {
            _taskOperation = TaskOperationsEnum.OpenWizard;
            _Wizard = wiz;
            Title =  Software.NameHiStrA;
            SetWidthWindow(Title);
        }

        /// <summary>
        /// Setup for redrawing the first colour map on the user control. minValue and maxValue
        /// matter only when updLimits is false.
        /// </summary>
        public void UpdatingColorMap(userControlModel uc, bool updColorMap, bool updLimits, float? minValue =null, float? maxValue = null)
        {
            _uc = uc;
            _updColorMap = updColorMap;
            _updLimits = updLimits;
            _minValue = minValue;
            _maxValue = maxValue;

            _taskOperation = TaskOperationsEnum.UpdateColorMap;
            Title = Software.NameHiStrA + " - Updating color map..";
            SetWidthWindow(Title);
        }

        /// <summary>
        /// Variant of UpdatingColorMap that targets the second colour map and keeps its limits in
        /// the separate _minValue2 and _maxValue2 fields.
        /// </summary>
        public void UpdatingColorMap2(userControlModel uc, bool updColorMap, bool updLimits, float? minValue2 = null, float? maxValue2 = null)
        {
            _uc = uc;
            _updColorMap = updColorMap;
            _updLimits = updLimits;
            _minValue2 = minValue2;
            _maxValue2 = maxValue2;

            _taskOperation = TaskOperationsEnum.UpdateColorMap2;
            Title = Software.NameHiStrA + " - Updating color map2..";
            SetWidthWindow(Title);
        }

        /// <summary>
        /// Setup for unlocking a model; the worker calls ModelOperations.UnlockModel and then
        /// closes.
        /// </summary>
        internal void UnlockModel(Model model) {
            _taskOperation = TaskOperationsEnum.UnlockModel;
            _model = model;
            Title = Software.NameHiStrA + " - Unlock model..";
            SetWidthWindow(Title);
        }

        /// <summary>
        /// Runs after the window is loaded. It first places the window in the bottom-right corner
        /// of the work area, then starts the worker for _taskOperation. Every worker is an STA
        /// thread and is added to WindowWaitTaskOperations.Threads before it starts, so code
        /// outside this window can reach it. Any operation not listed here closes the window at
        /// once.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            Rect workingArea = SystemParameters.WorkArea;
            Left = workingArea.Right - this.Width;
            Top = workingArea.Bottom - this.Height;
            switch (_taskOperation)
            {
                case TaskOperationsEnum.UnlockModel:
                    _thread = new Thread(new ThreadStart(UnlockModelThread));
                    _thread.SetApartmentState(ApartmentState.STA);
                    WindowWaitTaskOperations.Threads.Add(_thread);
                    _thread.Start();
                    break;
                case TaskOperationsEnum.CloseDatabase:
                    _thread = new Thread(new ThreadStart(CloseDatabaseThread));
                    _thread.SetApartmentState(ApartmentState.STA);
                    WindowWaitTaskOperations.Threads.Add(_thread);
                    _thread.Start();
                    break;
                case TaskOperationsEnum.FlushAndWaitDatabase:
                    _thread = new Thread(new ThreadStart(FlushAndWaitDatabaseThread));
                    _thread.SetApartmentState(ApartmentState.STA);
                    WindowWaitTaskOperations.Threads.Add(_thread);
                    _thread.Start();
                    break;
                case TaskOperationsEnum.OpenWizard:
                    _thread = new Thread(new ThreadStart(OpenWizardThread));
                    _thread.SetApartmentState(ApartmentState.STA);
                    WindowWaitTaskOperations.Threads.Add(_thread);
                    _thread.Start();
                    break;
                case TaskOperationsEnum.NewModel:
                    _thread = new Thread(new ThreadStart(NewModelThread));
                    _thread.SetApartmentState(ApartmentState.STA);
                    WindowWaitTaskOperations.Threads.Add(_thread);
                    _thread.Start();
                    break;
                case TaskOperationsEnum.SaveModel:
                    _thread = new Thread(new ThreadStart(SaveModelThread));
                    _thread.SetApartmentState(ApartmentState.STA);
                    WindowWaitTaskOperations.Threads.Add(_thread);
                    _thread.Start();
                    break;
                case TaskOperationsEnum.OpenModel:
                    _thread = new Thread(new ThreadStart(OpenModelThread));
                    _thread.SetApartmentState(ApartmentState.STA);
                    WindowWaitTaskOperations.Threads.Add(_thread);
                    _thread.Start();
                    break;
                case TaskOperationsEnum.MeshModel:
                    _thread = new Thread(new ThreadStart(MeshModelThread));
                    _thread.SetApartmentState(ApartmentState.STA);
                    WindowWaitTaskOperations.Threads.Add(_thread);
                    _thread.Start();
                    break;
                case TaskOperationsEnum.LoadResultsAdaptic:
					_thread = new Thread(new ThreadStart(LoadResultsAdapticThread));
					_thread.SetApartmentState(ApartmentState.STA);
					WindowWaitTaskOperations.Threads.Add(_thread);
					_thread.Start();
                    break;
                case TaskOperationsEnum.GetObjectStatus:
                    _thread = new Thread(new ThreadStart(GetObjectStatusThread));
                    _thread.SetApartmentState(ApartmentState.STA);
                    WindowWaitTaskOperations.Threads.Add(_thread);
                    _thread.Start();
                    break;
                case TaskOperationsEnum.UpdateColorMap:
                    _thread = new Thread(new ThreadStart(UpdateColorMapThread));
                    _thread.SetApartmentState(ApartmentState.STA);
                    WindowWaitTaskOperations.Threads.Add(_thread);
                    _thread.Start();
                    break;
                case TaskOperationsEnum.UpdateColorMap2:
                    _thread = new Thread(new ThreadStart(UpdateColorMap2Thread));
                    _thread.SetApartmentState(ApartmentState.STA);
                    WindowWaitTaskOperations.Threads.Add(_thread);
                    _thread.Start();
                    break;
                default:
                    Close();
                    break;
            }
           

        }

        /// <summary>
        /// Shows an indeterminate bar, because -1 switches the progress bar to indeterminate, while
        /// the results database flushes.
        /// </summary>
        private void FlushAndWaitDatabaseThread()
        {
            UpdateUIinThread("Please wait while analyses results are saved");
            UpdateUIinThread(-1);
            DatabaseManager.database.FlushAndWait();
            UpdateUIinThread_EndThread();
        }

        /// <summary>
        /// Same pattern as the flush worker, except that DatabaseManager.Close is called instead of
        /// FlushAndWait.
        /// </summary>
        private void CloseDatabaseThread()
        {
            UpdateUIinThread("Please wait while analyses results are saved");
            UpdateUIinThread(-1);
            DatabaseManager.Close();

            UpdateUIinThread_EndThread();
        }

        private void UnlockModelThread() {
            UpdateUIinThread("Please wait while model is unlocked");
            UpdateUIinThread(-1);
            ModelOperations.UnlockModel(_model);
            UpdateUIinThread_EndThread();
        }

        /// <summary>
        /// Posts the message and the indeterminate state first, then updates the colour map on this
        /// worker thread; the close is posted only after the update returns.
        /// </summary>
        private void UpdateColorMapThread()
        {
            UpdateUIinThread("Please wait while color map is beeing updated");
            UpdateUIinThread(-1);
            UpdatingColorMapOnThread(_minValue,_maxValue);
            UpdateUIinThread_EndThread();
        }

        private void UpdateColorMap2Thread() {
            UpdateUIinThread("Please wait while color map is beeing updated");
            UpdateUIinThread(-1);
            UpdatingColorMap2OnThread(minValue2:_minValue2, maxValue2:_maxValue2);
            UpdateUIinThread_EndThread();
        }

        /// <summary>
        /// Does nothing when no response type is being drawn. Otherwise it either clears the patch
        /// map limits or sets them from the given values; note that the max value is passed before
        /// the min value. The control's view type is switched to Model for the update and restored
        /// afterwards. Any exception is swallowed, so the worker still posts its close.
        /// </summary>
        private void UpdatingColorMapOnThread(float? minValue = null, float? maxValue = null)
        {
            if (ModelDrawer.ResponseType == ResponseTypeEnum.NONE)
            {
                return;
            }

            try
            {
                if (_updLimits)
                {
                    XNALibrary.Geometry.Patch.ClearMapValues();
                }
                else
                {
                    XNALibrary.Geometry.Patch.SetMapValues(maxValue, minValue);
                }

                ViewTypeEnum currentViewType = _uc.ViewTypeCurrent;
                _uc.ViewTypeCurrent = ViewTypeEnum.Model;
                // The redraw runs only when the model has collections and the control has a
                // device; in every other case only the patch limits change.
                if (_uc.model.Collections != null && _uc.GetDevice() != null)
                {
                    if (_updLimits || _updColorMap)
                    {
                        _uc.UpdateColorMap(_updColorMap, _updLimits);
                        // When DefaultValues.ColorMapResolution is set, the texture is also
                        // rebuilt, but only for displacement-, velocity-, acceleration-, rotation-
                        // and reaction-type responses; other response types get only the colour
                        // map update.
                        if (DefaultValues.ColorMapResolution)
                        {
                            //Aggiorna la texture in caso di displacement, velocità o accelerazione
                            switch (ModelDrawer.ResponseType)
                            {
                                case ResponseTypeEnum.DISPLACEMENT:
                                case ResponseTypeEnum.VELOCITY:
                                case ResponseTypeEnum.ACCELERATION:
                                case ResponseTypeEnum.TRANSLATIONS:
                                case ResponseTypeEnum.ROTATIONS_X:
                                case ResponseTypeEnum.ROTATIONS_Y:
                                case ResponseTypeEnum.ROTATIONS_Z:
                                case ResponseTypeEnum.REACTIONS:
                                case ResponseTypeEnum.REACTIONS_X:
                                case ResponseTypeEnum.REACTIONS_Y:
                                case ResponseTypeEnum.REACTIONS_Z:
                                case ResponseTypeEnum.REACTIONM_X:
                                case ResponseTypeEnum.REACTIONM_Y:
                                case ResponseTypeEnum.REACTIONM_Z:
                                    _uc.UpdateTexture();
                                    break;
                            }
                        }
                    }
                }
                _uc.ViewTypeCurrent = currentViewType;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Mirrors UpdatingColorMapOnThread for the second map: in the limits branch it calls
        /// SetMapValues2 with the second pair of values, and it never rebuilds the texture.
        /// </summary>
        private void UpdatingColorMap2OnThread(float? minValue = null, float? maxValue = null, float? minValue2 = null, float? maxValue2 = null)
        {
            if (ModelDrawer.ResponseType == ResponseTypeEnum.NONE)
            {
                return;
            }

            try
            {
                if (_updLimits)
                {
                    XNALibrary.Geometry.Patch.ClearMapValues();
                }
                else
                {
                    XNALibrary.Geometry.Patch.SetMapValues2(maxValue2, minValue2);
                }

                ViewTypeEnum currentViewType = _uc.ViewTypeCurrent;
                _uc.ViewTypeCurrent = ViewTypeEnum.Model;
                if (_uc.model.Collections != null && _uc.GetDevice() != null)
                {
                    if (_updLimits || _updColorMap)
                    {
                        _uc.UpdateColorMap(_updColorMap, _updLimits);
                    }
                }
                _uc.ViewTypeCurrent = currentViewType;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Initialises DatabaseManager with the model's results database and opens it only if it
        /// exists, then reads object status through the static dbOutputManager.
        /// </summary>
        private void GetObjectStatusThread()
        {
            UpdateUIinThread("Loading status...");

            DatabaseManager.Init(_model.DBresults);

            if (DatabaseManager.database.exists) {
                DatabaseManager.database.Open();
            }

            // Envelope mode: the handlers are detached before the loop, so events raised by the
            // per-step reads do not reach this window, and the close is queued once after the loop
            // ends. If _Step is 0, the loop does not run and the window just closes.
            if (_envelope)
            {
                dbOutputManager.EndTaskEvent -= new dbOutputManager.EndTaskEventHandler(dbOutputManager_EndTaskEvent);
                dbOutputManager.LogAnalysisEvent -= new dbOutputManager.LogAnalysisEventHandler(dbOutputManager_LogAnalysisEvent);
                dbOutputManager.ProgressAnalysisEvent -= new dbOutputManager.ProgressAnalysisEventHandler(dbOutputManager_ProgressAnalysisEvent);
                dbOutputManager.LogAnalysisEvent -= new dbOutputManager.LogAnalysisEventHandler(dbOutputManager_LogAnalysisEvent);
                double progress;
                double oldValue = 0;
                for (int i = 0; i < _Step; i++)
                {
                    // Stops early once the window is no longer visible; the close is still posted
                    // after the loop.
                    if (!this.IsVisible)
                        break;
                    // Progress is a fraction holding a whole percentage. Example with _Step 3 and
                    // i 1: 100*1/3 = 33.33, which rounds to 33 and becomes 0.33. The label and bar
                    // change only when that percentage differs from the previous one.
                    progress = 100 * System.Convert.ToSingle(i) / _Step;
                    progress = Math.Round(progress, 0);
                    progress /= 100;
                    if (progress != oldValue) {
                        UpdateUIinThread("Loading status... Step " + i.ToString() + " / " + _Step.ToString() + " (" + (progress * 100).ToString() + " %)");
                        UpdateUIinThread(progress);
                        oldValue = progress;
                    }
                    

                    // The first step passes false as the last argument, and every later step
                    // passes true.
                    if (i == 0)
                    {
                        dbOutputManager.GetObjectStatus(_AnalysisKey, _Combination, i, _ResponseType, _ShowWaitBar, false, false);
                    }
                    else
                    {
                        dbOutputManager.GetObjectStatus(_AnalysisKey, _Combination, i, _ResponseType, _ShowWaitBar, false, true);
                    }

                }
                dbOutputManager_EndTaskEvent();
            }
            else
            {
                // Single-step mode: the handlers are attached so that log, progress and end events
                // from dbOutputManager update this window. The end handler is also called directly
                // after GetObjectStatus returns, so the close is queued even if no end event
                // arrives.
                dbOutputManager.EndTaskEvent +=new dbOutputManager.EndTaskEventHandler(dbOutputManager_EndTaskEvent);
                dbOutputManager.LogAnalysisEvent += new dbOutputManager.LogAnalysisEventHandler(dbOutputManager_LogAnalysisEvent);
                dbOutputManager.ProgressAnalysisEvent += new dbOutputManager.ProgressAnalysisEventHandler(dbOutputManager_ProgressAnalysisEvent);

                dbOutputManager.GetObjectStatus(_AnalysisKey, _Combination, _Step, _ResponseType, _ShowWaitBar, false, false);
                dbOutputManager_EndTaskEvent();
            }

        }

        /// <summary>
        /// The window closes only through EndTaskEvent, via
        /// dbOutputManager_EndLoadResultsTaskEvent. If ReadFileNumPartition never raises it, the
        /// window stays open.
        /// </summary>
        private void LoadResultsAdapticThread() {
			UpdateUIinThread("Loading Adaptic results...");

			OutputManager dbOutput = new AdapticIO.OutputManager();
            dbOutput.EndTaskEvent += new OutputManager.EndTaskEventHandler(dbOutputManager_EndLoadResultsTaskEvent);
            dbOutput.LogAnalysisEvent += new OutputManager.LogAnalysisEventHandler(dbOutputManager_LogAnalysisEvent);
            dbOutput.ProgressAnalysisEvent += new OutputManager.ProgressAnalysisEventHandler(dbOutputManager_ProgressAnalysisEvent);

            dbOutput.ReadFileNumPartition(_model,_AnalysisKey,_Combination, _SessionDirPathAbsolute,_UserFilePathAndName,_Step);
        }

        /// <summary>
        /// Forwards a results reader's progress fraction to the bar, on the UI thread.
        /// </summary>
        private void dbOutputManager_ProgressAnalysisEvent(double val)
        {
            UpdateUIinThread(val);
        }
        /// <summary>
        /// Forwards a results reader's log text to the label; the window may widen to fit it.
        /// </summary>
        private void dbOutputManager_LogAnalysisEvent(string val)
        {
            UpdateUIinThread(val);
        }

        /// <summary>
        /// Chord rotations are set before nodal forces on beam-columns are computed from the loaded
        /// results, and the state is stored. Only then is the close queued, so the caller resumes
        /// after the worker has finished with the model's collections.
        /// </summary>
        private void dbOutputManager_EndLoadResultsTaskEvent()
        {
            GeometryFrameOperations.SetChordRotations(_model.Collections);

            _model.Collections.ComputeForcesOnNodeBeamColumn();
            CommonOperations.AddStateNonLinearAnalysis(_model.Collections, _AnalysisKey, _Combination, _Step);
            UpdateUIinThread_EndThread();
        }

        /// <summary>
        /// Shared end handler for the status reads; it only posts the close.
        /// </summary>
        private void dbOutputManager_EndTaskEvent()
        {
            UpdateUIinThread_EndThread();
        }
        /// <summary>
        /// The worker returns without posting a close; the window closes only when ModelMesher
        /// raises EndTaskEvent and ModelMesher_EndTaskEvent runs.
        /// </summary>
        private void MeshModelThread()
        {
            UpdateUIinThread("Updating computational model...");
            UpdateUIinThread(-1);
            ModelMesher.EndTaskEvent +=new ModelMesher.EndTaskEventHandler(ModelMesher_EndTaskEvent);
            ModelMesher.UpdateComputationalModel(_model.Collections);
        }

        private void ModelMesher_EndTaskEvent()
        {
            UpdateUIinThread_EndThread();
        }          

        /// <summary>
        /// Progress values raised by NewModelOperations during wizard setup drive the bar. The
        /// handler is removed right after the call, so later operations do not update this window.
        /// </summary>
        private void OpenWizardThread() {
            UpdateUIinThread("Please wait..", 0);
            NewModelOperations.ValueEvent +=new dbModelManager.ValueEventHandler(UpdateUI_ValueEvent);
            NewModelOperations.InitWizardSessionDir(_Wizard, DefaultValues.pathSessionRoaming, 1);
            NewModelOperations.ValueEvent -= new dbModelManager.ValueEventHandler(UpdateUI_ValueEvent);
            UpdateUIinThread_EndThread();
        }

        /// <summary>
        /// After the session directory is set up, the success message and a 0 value are posted.
        /// That 0 resets the bar, and the close is posted right after it.
        /// </summary>
        private void NewModelThread()
        {
            UpdateUIinThread("Please wait..", 0);
            NewModelOperations.ValueEvent += new dbModelManager.ValueEventHandler(UpdateUI_ValueEvent);
            NewModelOperations.InitSessionDir(DefaultValues.pathSessionRoaming, _SessionDirPathAbsolute, 1);
            NewModelOperations.ValueEvent -= new dbModelManager.ValueEventHandler(UpdateUI_ValueEvent);
            UpdateUIinThread("New model created", 0);
            UpdateUIinThread_EndThread();
        }

        /// <summary>
        /// The results database is initialised from the path derived from the target file before
        /// SaveModel runs. SaveModelOperations progress is forwarded to the bar while the save is
        /// in progress.
        /// </summary>
        private void SaveModelThread()
        {
            UpdateUIinThread("Please wait..", 0);
            SaveModelOperations.ValueEvent += new dbModelManager.ValueEventHandler(UpdateUI_ValueEvent);

            DatabaseManager.Init(UtilityLibrary.IO.MVCManager.GetDBresults(_UserFilePathAndName));
            SaveModelOperations.SaveModel(_model, _SessionDirPathAbsolute, _UserFilePathAndName);
            SaveModelOperations.ValueEvent -= new dbModelManager.ValueEventHandler(UpdateUI_ValueEvent);
            UpdateUIinThread("Model saved in: " + _UserFilePathAndName, 0);
            UpdateUIinThread_EndThread();
        }

        /// <summary>
        /// Set only by OpenModel and passed to OpenModelOperations.OpenModel.
        /// </summary>
        bool _ignoreResults = false;

        /// <summary>
        /// Opening can report both messages and progress values. The model is passed by ref, so
        /// _model may be replaced by the opened instance, and the return value is stored in
        /// _execute for the caller.
        /// </summary>
        private void OpenModelThread()
        {
            UpdateUIinThread("Please wait..", 0);
            OpenModelOperations.MessageEvent +=new dbModelManager.MessageEventHandler(UpdateUI_MessageEvent);
            OpenModelOperations.ValueEvent += new dbModelManager.ValueEventHandler(UpdateUI_ValueEvent);
            _execute = OpenModelOperations.OpenModel(ref _model, _UserFilePathAndName, _SessionDirPathAbsolute, _OnlySolverVersion, _ignoreResults);
            OpenModelOperations.ValueEvent -= new dbModelManager.ValueEventHandler(UpdateUI_ValueEvent);
            UpdateUIinThread_EndThread();
        }

        private void UpdateUI_ValueEvent(object sender, dbModelManager.ValueEventArgs e)
        {
            UpdateUIinThread(e.value);
        }

        private void UpdateUI_MessageEvent(object sender, dbModelManager.MessageEventArgs e)
        {
            UpdateUIinThread(e.Message);
        }

        private delegate void NoArgDelegate();
        /// <summary>
        /// Queues Close on the UI thread at Normal priority, behind any progress updates already
        /// posted at that priority. Exceptions thrown while posting are swallowed.
        /// </summary>
        private void UpdateUIinThread_EndThread()
        {
            try
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new NoArgDelegate(UpdateUserInterface_EndThread));
            }
            catch
            {
            }
        }

            
        private delegate void MessageAndValueArgDelegate(string Message, double Value);
        /// <summary>
        /// Posts a message and a progress value together; they are applied in one UI callback, the
        /// label first and then the bar.
        /// </summary>
        private void UpdateUIinThread(string message, double value)
        {
            try
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new MessageAndValueArgDelegate(UpdateUserInterface), message, value);
            }
            catch
            {
            }
        }

        private delegate void MessageArgDelegate(string Message);
        private void UpdateUIinThread(string message)
        {
            try
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new MessageArgDelegate(UpdateUserInterface), message);
            }
            catch
            {
            }
        }

        private delegate void ValueArgDelegate(double Value);
        private void UpdateUIinThread(double value)
        {
            try
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ValueArgDelegate(UpdateUserInterface), value);
            }
            catch
            {
            }
        }
        
        private void UpdateUserInterface_EndThread()
        {
            Close();
        }

        private void UpdateUserInterface(string Message, double Value)
        {
            UpdateUserInterface(Message);
            UpdateUserInterface(Value);
        }

        /// <summary>
        /// Sets the label text on the UI thread and lets SetWidthWindow widen the window if the
        /// message is longer than the current width.
        /// </summary>
        private void UpdateUserInterface(string Message)
        {
            Label1.Content = Message;
            SetWidthWindow(Message);
        }

        /// <summary>
        /// Last value applied to the bar, either as a percentage or as -1 for indeterminate, so
        /// that unchanged values skip the bar update.
        /// </summary>
        double oldValue = 0;
        /// <summary>
        /// Turns a fraction into a whole percentage on the bar. NaN and infinity become 1, which
        /// shows as 100. A value of -1 switches the bar to indeterminate. Any other value first
        /// clears the indeterminate state, then is multiplied by 100 and rounded: 0.456 shows as
        /// 46. The bar is set only when the percentage differs from the last one.
        /// </summary>
        private void UpdateUserInterface(double Value)
        {
            if (Double.IsInfinity(Value) || Double.IsNaN(Value))
                Value = 1;
            if (Value == -1)
            {
                progressBar1.IsIndeterminate = true;
                progressBar1.UpdateLayout();
            }
            else
            {
                if (progressBar1.IsIndeterminate)
                {
                    progressBar1.IsIndeterminate = false;
                    progressBar1.UpdateLayout();
                }
                Value *= 100;
                Value = Math.Round(Value, 0);
                if (Value != oldValue)
                {
                    progressBar1.Value = Value;
                    progressBar1.UpdateLayout();
                }
            }
            oldValue = Value;
        }
    }
}
