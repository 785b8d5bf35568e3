/*
 * Sets up the main application window. The constructor loads dynamic DLL support, routes
 * domain-wide unhandled exceptions to the logger, starts a splash window on its own STA thread,
 * builds the XAML content and runs initialize() while the window stays minimized. Once the native
 * window handle exists, a message hook is attached and DWM transitions are turned off for that
 * handle. The splash window is reached only through its own dispatcher, and closing it aborts its
 * thread and maximizes the main window. The Show and ShowDialog helpers make child windows owned
 * by this window and keep them off the taskbar.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EventLoggerAndDebug;
using IDEcontrols.PropertyControl;
using Menu = System.Windows.Controls.Menu;
using MenuItem = System.Windows.Controls.MenuItem;
using RibbonButton = System.Windows.Controls.Ribbon.RibbonButton;
using RibbonGallery = System.Windows.Controls.Ribbon.RibbonGallery;
using Separator = System.Windows.Controls.Separator;
using SeismicVulnerabiltyLibrary;
using Image = System.Windows.Controls.Image;
using TeltaZo;
using Point = System.Windows.Point;
using Window = System.Windows.Window;

namespace WindowsHistra
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private ModelLibrary.Collections Collections { get; }

        /// <summary>
        /// Assigned in HandleSourceInitialized, so it is null until the native window handle has
        /// been created.
        /// </summary>
        private System.Windows.Interop.HwndSource m_hwndSource;

        private bool dontRun;
        public bool _closeWithoutAsk;
        private List<string> _lastFilesRecentlyOpen = new List<string>();
        private string _userName = "DEBUGGING MODE";
        private string _updateAllow = "###";
        private string _leaseDate = "###";
        private bool _analysisIsRunning;
        private Hardcodet.Wpf.TaskbarNotification.TaskbarIcon MyNotifyIcon = null;

        private long _idUser;
        private bool isLicensed;
        private bool _updateAllowed;
        private UtilityLibrary.Tipi.WizardEnum _Wizard = UtilityLibrary.Tipi.WizardEnum.None;
        private bool _showProperty = true;
        private bool _isExtruded = true;
        /// <summary>
        /// Assigned on the splash thread, not the UI thread, so the close and version methods may
        /// still see null right after StartSplashScreen returns.
        /// </summary>
        private WindowSplashScreen WindowSplashScreen1;
        private WindowsHistra.Wizard.MainWizardWindow mainWizard = null;
        ProgressBar progbar = new ProgressBar();
        public ObservableCollection<UIElement> sourceIcon = new ObservableCollection<UIElement>();

        private ToolBarControl ToolBarControl;

        private ToolBarQuickCommand ToolBarQuickCommands;

        private int _ActiveWindowKey = -1;
        private bool _suspendEvents;

        IDEcontrols.userControlModel _ControlXNA;
        MVC.UserControlXNACollection _XNAcontrols;
        private MVC.XNApagesCollection _openUndockWindowCollection;

        /// <summary>
        /// Subscribes to SourceInitialized here, before the base call, so the handler is attached
        /// before the native handle can exist.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            SourceInitialized += HandleSourceInitialized;
            GotKeyboardFocus += HandleGotKeyboardFocus;
            LostKeyboardFocus += HandleLostKeyboardFocus;
            base.OnInitialized(e);
        }

        void HandleSourceInitialized(object sender, EventArgs e)
        {
            //load the hwnd source 
            m_hwndSource = (System.Windows.Interop.HwndSource)PresentationSource.FromVisual(this);

            // The hook receives every window message, but WindowProc leaves all of them to WPF.
            System.Windows.Interop.HwndSource mainWindowSrc = System.Windows.Interop.HwndSource.FromHwnd(m_hwndSource.Handle);
            mainWindowSrc.AddHook(NativeMethods.WindowProc);

            // DWM reads this as a BOOL, and any nonzero value counts as TRUE, so 2 turns
            // transitions off.
            int trueValue = 0x02;
            NativeMethods.DwmSetWindowAttribute(m_hwndSource.Handle,
                                                NativeMethods.DWMWA_TRANSITIONS_FORCEDISABLED,
                                                ref trueValue, sizeof(int));
        }
        public void HandleGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {


        }
        public void HandleLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        /// <summary>
        /// Setting Owner keeps the child above this window and centred relative to it. Hiding it
        /// from the taskbar leaves a single taskbar entry, and the modal result is passed back
        /// unchanged.
        /// </summary>
        private bool? ShowDialog(Window w)
        {
            w.Owner = this;
            w.ShowInTaskbar = false;
            return w.ShowDialog();
        }

        /// <summary>
        /// Non-modal version of the helper above: it has the same owner and taskbar settings but
        /// returns without waiting.
        /// </summary>
        private void Show(Window w)
        {
            w.Owner = this;
            w.ShowInTaskbar = false;
            w.Show();
        }

        void StartSplashScreen()
        {
            try
            {
                // WPF windows require an STA thread. The splash window gets a dedicated one so its
                // message loop keeps running while the UI thread is busy in the constructor.
                _thread = new Thread(InitSplashScreenTask);
                _thread.SetApartmentState(ApartmentState.STA);
                _thread.Start();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Kept so that CloseSplashScreen can abort the splash thread after the window has been
        /// told to finish.
        /// </summary>
        Thread _thread;
        void InitSplashScreenTask()
        {
            WindowSplashScreen1 = new WindowSplashScreen();
            // ShowDialog blocks the splash thread in its own message loop until the window closes
            // or the thread is aborted.
            WindowSplashScreen1.ShowDialog();
        }

        void CloseSplashScreen()
        {
            try
            {
                if (WindowSplashScreen1!=null)
                {
                    // The call goes through the splash window's dispatcher because only its owning
                    // thread may touch it, and Invoke waits until ElapsedThread has run there.
                    WindowSplashScreen1.Dispatcher.Invoke(new WindowSplashScreen.ElapsedDelegate(WindowSplashScreen1.ElapsedThread));

                    _thread.Abort();
                    WindowSplashScreen1 = null;
                    // Brings the window back from the minimized state that the constructor set
                    // during loading. This only happens when a splash window existed.
                    WindowState = WindowState.Maximized;
                }
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Uses the same cross-thread dispatch as CloseSplashScreen; any failure is swallowed so
        /// the version display never stops startup.
        /// </summary>
        private void ShowVersionInSplashScreen()
        {
            try
            {
                if (WindowSplashScreen1 != null)
                {
                    WindowSplashScreen1.Dispatcher.Invoke(new WindowSplashScreen.ElapsedDelegate(WindowSplashScreen1.ShowVersion));
                }
            }
            catch
            {
                
            }
        }

        public MainWindow()
        {
            // Inizializza il sistema di caricamento DLL dinamico
            TeltaZo.SirioUti.InitDynamicDllLoad();

            try
            {
                // Listener per la cattura di eccezioni non gestite a livello di dominio
                AppDomain.CurrentDomain.UnhandledException +=
                    new System.UnhandledExceptionEventHandler(Domain_UnhandledException);

                // Avvia la schermata di caricamento
                StartSplashScreen();

                // Must come before the icon and menu lines, because the named XAML elements are
                // created here.
                InitializeComponent();

                // Carica l'icona dalle risorse
                this.Icon = ResourcesManager.ImageHelper.Icon;

                MessageBoxWindow.iconFile = "histra_bridge.ico";

                // Nasconde la finestra durante l'inizializzazione
                this.WindowState = WindowState.Minimized;

                // Chiamata alla procedura di inizializzazione dell'interfaccia e del modello
                initialize();

                // Nasconde voci di menu
                this.NewRibbonMenuItem.Visibility = System.Windows.Visibility.Collapsed;
                this.DefineWizardSubMenuItem.Visibility = System.Windows.Visibility.Collapsed;
                this.ImportInpSubMenuItem.Visibility = System.Windows.Visibility.Collapsed;
                this.InteractionSubMenuItem.Visibility = System.Windows.Visibility.Collapsed;

                // Imposta la cartella personale come percorso di default per la sessione corrente
                UtilityLibrary.DefaultValues.lastUserPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            catch (Exception exception)
            {
                // In caso di fallimento critico, chiude lo splash e mostra il messaggio
                CloseSplashScreen();
                MessageBoxWindow.Show("Error in MainWindow(): " + exception.Message);
            }
        }

        public void Domain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = (Exception)e.ExceptionObject;

            // When an inner exception exists, its message is logged together with the outer
            // exception's stack trace; otherwise the outer message is used.
            if (ex.InnerException != null)
            {
                Logger.Log(
                    ex, ex.InnerException.Message + " StackTrace: " + ex.StackTrace, DebugLevel.Critical);
            }
            else
            {
                Logger.Log(ex, ex.Message + " StackTrace: " + ex.StackTrace, DebugLevel.Critical);
            }
        }

        public static class NativeMethods
        {
            /// <summary>
            /// Always returns zero with handled false, so the hook never consumes or alters a
            /// message.
            /// </summary>
            public static IntPtr WindowProc(System.IntPtr hwnd, int msg, System.IntPtr wParam,
                                            System.IntPtr lParam, ref bool handled)
            {
                handled = false;

                // The incoming message number is compared with the attribute constant 2, not with
                // a window message constant; a message with that number is also left unhandled so
                // that WPF still processes it normally.
                if (msg == DWMWA_TRANSITIONS_FORCEDISABLED)
                {
                    handled = false;
                }

                return System.IntPtr.Zero;

            }
            public const int DWMWA_TRANSITIONS_FORCEDISABLED = 2;
            /// <summary>
            /// With PreserveSig false, a failing HRESULT from DWM is raised as an exception. Inside
            /// HandleSourceInitialized nothing catches it.
            /// </summary>
            [DllImport("dwmapi.dll", PreserveSig = false)]
            public static extern void DwmSetWindowAttribute(System.IntPtr hwnd, int attr, ref int attrValue, int attrSize);
        }
    }
}
