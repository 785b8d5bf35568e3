/*
 * Start-up chooser window that lets the user open a file, reopen a recent file, start an update,
 * or pick one of several model wizards, and reports the choice to the caller through the public
 * Wizard field (plus FileToOpen for recent files). On each solver selection change, init fills
 * Grid1 with image buttons chosen by the solver and the UtilityLibrary.Ordering flags. A click on
 * one of them reaches SetWizard, which raises StartWizard, hides the grid and adds a wizard
 * control to MainGrid. Leaving goes through _Close, which records in _okUser whether the choice
 * stands. The Closing handler resets Wizard to None when it does not.
 */
using EventLoggerAndDebug;
using IDEcontrols;
using IDEcontrols.Template;
using ResourcesManager;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using WindowsHistra.Wizard.Frame;

namespace WindowsHistra.Wizard
{
	public partial class MainWizardWindow : Window
	{
        /// <summary>
        /// Raised by SetWizard with the chosen wizard kind, before the matching wizard control is
        /// created; it is not raised for NewModel or for values without a case.
        /// </summary>
        public event StartWizardChangedEventHandler StartWizard;
        public class StartWizardChangedEventArgs : EventArgs
        {
            public WizardEnum NuovoValore;
            public StartWizardChangedEventArgs(WizardEnum val)
            {
                NuovoValore = val;
            }
        }
        public delegate void StartWizardChangedEventHandler(object sender, StartWizardChangedEventArgs e);


        /// <summary>
        /// Copies nothing from the window state: the argument travels unchanged in NuovoValore, and
        /// with no subscribers the call does nothing.
        /// </summary>
        protected virtual void StartWizardChangedEvent(WizardEnum val)
        {
            if (StartWizard != null)
            {
                // Invocazione degli eventi
                var e = new StartWizardChangedEventArgs(val);
                StartWizard(this, e);
                e = null;
            }
        }

        #region Variabili Private
        /// <summary>
        /// Set by _Close just before Close(); the Closing handler reads it to decide whether Wizard
        /// keeps the user's choice.
        /// </summary>
        private bool _okUser = false;
        private double _widthDefault;
        private double _heightDeafult;
        private const double _widthIcon = 100;
        private const double _heigthIcon = 100;
        /// <summary>
        /// MainGrid size measured just before a wizard control is added; CustomControlWizard_Loaded
        /// grows the window by how much the control exceeds it.
        /// </summary>
        private double _ScrollViewer1_width;
        private double _ScrollViewer1_height;
        private double _CustomControlWizard_width;
        private double _CustomControlWizard_height;

        /// <summary>
        /// Screen-like extents derived in Window_Loaded from the initial window placement, used to
        /// re-centre the window after each resize.
        /// </summary>
        private double WidthScreen;
        private double HeightScreen;
        #endregion

        #region Variabili Pubbliche
        /// <summary>
        /// The wizard control currently shown; it is replaced on each SetWizard and read by
        /// IsValid, Next/Back and the back-to-menu handler.
        /// </summary>
        public Control CustomControlWizard = null;
        /// <summary>
        /// Result read by the caller after the window closes; None means no action.
        /// </summary>
        public WizardEnum Wizard = WizardEnum.None;

        private ObservableCollection<MyItemClass> _recentFiles = new ObservableCollection<MyItemClass>();
        public ObservableCollection<MyItemClass> RecentFiles
        {
            get { return _recentFiles; }
            // Replacing the collection here does not rebind listView1; initRecentFiles binds
            // whatever RecentFiles holds at that moment.
            set { _recentFiles = value; }
        }

        /// <summary>
        /// Filled only on a recent-file double click, together with Wizard = LoadRecentFile.
        /// </summary>
        public string FileToOpen = "";
        #endregion

        #region Constructor
        public MainWizardWindow()
        {
            InitializeComponent();

            Icon = ImageHelper.Icon;
            this.Title = Software.NameHiStrA;

            Closing += MainWizardWindow_Closing;
        }

        /// <summary>
        /// Closing by any route other than _Close with okUser true (title bar close, Alt+F4, abort)
        /// leaves Wizard as None, so the caller never acts on a half-made choice.
        /// </summary>
        private void MainWizardWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!_okUser)
            {
                this.Wizard = WizardEnum.None;
            }
        }
        #endregion

        #region Window Event Handler

        /// <summary>
        /// Assumes the window starts centred: if Left = (screen - Width) / 2, then screen = 2 *
        /// Left + Width. For example Left 100 and Width 984 give 1184, and later placements at
        /// (1184 - Width) / 2 keep the same centre.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Calcola la larghezza e altezza x il posizionamento della finesta
            WidthScreen = 2 * this.Left + this.Width;
            HeightScreen = 2 * this.Top + this.Height;

            //Solo Admin può attivare o disattivare Adapticit
            if (!UtilityLibrary.Ordering.Ad)
            {
                LabelSolver.Visibility = Visibility.Collapsed;
                ComboBoxSolver.Visibility = Visibility.Collapsed;
            }

            // Index 0 is the linear solver in ComboBoxSolver_SelectionChanged.
            ComboBoxSolver.SelectedIndex = 0;

        }

        /// <summary>
        /// Every way out that should keep the choice goes through here; okUser defaults to true and
        /// only the abort button passes false. ElementDetailUImanager.Dispose runs before the
        /// window closes.
        /// </summary>
        private void _Close(bool okUser = true)
        {
            ElementDetailUImanager.Dispose();
            _okUser = okUser;
            this.Close();
        }
        #endregion

        #region Control Event Handler
        /// <summary>
        /// Grows the window by the difference between the control's real size and the free area
        /// measured in SetWizard, then re-centres. For example, a control 1200 wide over a 964-wide
        /// area adds 236 to Width. A control with no width yet leaves the window unchanged.
        /// </summary>
        private void CustomControlWizard_Loaded(object sender, RoutedEventArgs e)
        {
            if (CustomControlWizard.ActualWidth > 0)
            {
                Width = Width + (CustomControlWizard.ActualWidth - _ScrollViewer1_width);
                Height = Height + (CustomControlWizard.ActualHeight - _ScrollViewer1_height);

                var widthScreen = WidthScreen;
                var heightScreen = HeightScreen;

                this.Left = (widthScreen - Width) / 2;
                this.Top = (heightScreen - Height) / 2;

            }
        }
        #endregion
        #region Metodi

        /// <summary>
        /// Entries are read from the recently-opened list file and added in reverse order, so the
        /// last entry in the file is shown first.
        /// </summary>
        private void initRecentFiles()
        {
            XmlReaderUtility xmlUtility = new XmlReaderUtility(XmlReaderUtility.LastFilesRecentlyOpenFilename);
            var filelist = xmlUtility.readAllLastFiles();

            _recentFiles.Clear();
            // An empty list still gets one placeholder row with no image, so the list view never
            // appears blank.
            if (filelist.Count == 0)
            {
                MyItemClass item = new MyItemClass("", "No recent files found", "HISTRA file", "", null);
                _recentFiles.Add(item);
            }
            else
            {
                for (int i = filelist.Count - 1; i >= 0; i--)
                {
                    string name = filelist[i];
                    string nameShort = Path.GetFileName(name);
                    MyItemClass item = new MyItemClass(nameShort, name, "HISTRA file", name, ImageHelper.doGetImageSourceFromResource("WpfStyle", "Images/hrs_small.png"));
                    _recentFiles.Add(item);
                }
            }

            listView1.ItemsSource = RecentFiles;
        }

        /// <summary>
        /// Builds one image button and its caption for slot number count in a four-column layout.
        /// Each slot takes two grid rows: the button row and the caption row below it. Only
        /// WidthIcon reaches this overload's image; the DXF button passes 70 there.
        /// </summary>
        private void SetButton(string labelContent, WizardEnum Wizard, string filename, int count, double WidthIcon = 100, double HeightIcon = 100)
        {
            // Creare il pulsante immagine
            ImageIcon imgIcon = new ImageIcon
            {
                Width = WidthIcon,
                Height = HeightIcon,
                ImagePath = "pack://application:,,,/WpfStyle;component/Images/" + filename,
                Tag = Wizard,
            };

            Label label = new Label()
            {
                Content = labelContent,
            };

            // Worked example for count = 5: column 5 % 4 = 1, 5 / 4.0 = 1.25 floors to 1, so the
            // button goes in row 1 + 2 * 1 = 3 and its label in row 4. Slots 0 to 3 use rows 1 and
            // 2, so row 0 is never used by buttons.
            int idCol = count % 4; // resto della divisione (colonna 0,1,2,3
            double Cols = count / 4.0; // intero che va in parte intera
            int idRow = 1 + 2 * (int)Math.Floor(Cols); // riga associata a parte intera

            SetButton(label, imgIcon, idRow, idCol);
        }

        /// <summary>
        /// The button wraps the ImageIcon as Content, and button_Click relies on that to read the
        /// wizard kind from the icon's Tag.
        /// </summary>
        private void SetButton(Label label, ImageIcon imgIcon, int idRow, int idCol)
        {
            label.Height = 25;
            label.FontSize = 14;
            label.HorizontalContentAlignment = HorizontalAlignment.Center;

            imgIcon.VerticalAlignment = VerticalAlignment.Center;
            imgIcon.HorizontalAlignment = HorizontalAlignment.Center;


            Button myButton = new Button
            {
                Width = 100,
                Height = 100,
                Content = imgIcon,
            };

            myButton.Click += button_Click;
            // inserisci pulsante nel Grid solver

            Grid.SetRow(myButton, idRow);
            Grid.SetColumn(myButton, idCol);
            Grid1.Children.Add(myButton);

            Grid.SetRow(label, idRow + 1);
            Grid.SetColumn(label, idCol);
            Grid1.Children.Add(label);

        }

        /// <summary>
        /// Rebuilds the main menu: update notice, recent files, the wizard buttons allowed for the
        /// current solver and Ordering flags, the column layout, and the default window size. Grid1
        /// must already be empty, which is why the solver handler clears it first.
        /// </summary>
        private void init()
        {

            // The upgrade notice needs all three conditions: an upgrade flagged, not yet
            // installed, and a known version string.
            if (DefaultValues.UpgradeIsAvailable && !DefaultValues.IsUpdated && !String.IsNullOrEmpty(DefaultValues.LastVersion))
            {
                LabelUpdate.Foreground = CustomConverter.GetSystemWindowsMediaBrushFromHtmlString("#00FF00"); ;
                LabelUpdate.Text = "A new version (" + DefaultValues.LastVersion + ") is available. Click here to get it";
            }
            else
            {
                // Without a pending upgrade the label shows the first item returned by
                // ReadInstalledNameAndVersion.
                LabelUpdate.Text = Software.ReadInstalledNameAndVersion()[0];
            }

            initRecentFiles();


            // Counts the buttons placed; it is both the slot index handed to SetButton and the
            // test for the single-wizard layout below.
            int temp = 0;

            // The nonlinear solver always offers exactly Frame and Rail Bridge, so temp ends at 2
            // and no single wizard is chosen.
            if (Software.Solver == SolverEnum.HiStrANonLinear)
            {
                SetButton("Frame", WizardEnum.Frame, "telaioscalato2.png", temp++);
                SetButton("Rail Bridge", WizardEnum.Bridge, "Bridge2.png", temp++);
            }
            else
            {
                // The Ordering.AV branch alone adds eight buttons, so when it is true temp can
                // never end at 1.
                if (UtilityLibrary.Ordering.AV)
                {
                    SetButton("Arch", WizardEnum.Arch, "Arco.png", temp++);
                    SetButton("Barrel vault", WizardEnum.BarrelVault, "Volta_botte.png", temp++);
                    SetButton("Cross vault", WizardEnum.CrossVault, "Volta_crociera.png", temp++);
                    SetButton("Domical vault", WizardEnum.DomicalVault, "Volta_vela.png", temp++);
                    SetButton("Cloister vault", WizardEnum.CloisterVault, "Volta_padiglione.png", temp++);
                    SetButton("Roofed cloister vault", WizardEnum.SpecchioVault, "Volta_schifo.png", temp++);
                    SetButton("Dome", WizardEnum.Dome, "Volta_cupola_big_new.png", temp++);
                    SetButton("DXF", WizardEnum.DXF, "Chiesa.png", temp++, 70);
                }
                if (UtilityLibrary.Ordering.RailB)
                {
                    SetButton("Rail Bridge", WizardEnum.Bridge, "Bridge_Rail.png", temp++);
                    // Each licensed branch records its wizard as the possible single choice; if
                    // several run, the last one wins here, but the temp check below then clears
                    // it.
                    _WizardSingle = WizardEnum.Bridge;
                }
                if (UtilityLibrary.Ordering.RoadB)
                {
                    SetButton("Road Bridge", WizardEnum.Bridge2, "Bridge_Road.png", temp++);
                    _WizardSingle = WizardEnum.Bridge2;
                }
                if (UtilityLibrary.Ordering.F)
                {
                    SetButton("Frame", WizardEnum.Frame, "telaioscalato2.png", temp++);
                    _WizardSingle = WizardEnum.Frame;
                }
                if (UtilityLibrary.Ordering.Version == VersionCodeEnum.Build_New || UtilityLibrary.Ordering.Version == VersionCodeEnum.Build_NewRailA)
                {
                    SetButton("New model", WizardEnum.NewModel, "newmodel2.png", temp++);
                    _WizardSingle = WizardEnum.NewModel;
                }
            }

            // Only when exactly one button was placed does _WizardSingle survive. It then stays
            // the value set by the one branch that ran, and the new-model shortcut opens that
            // wizard directly.
            if (temp != 1)
            {
                _WizardSingle = WizardEnum.None;
            }

            SetWizardColumn();

            // The 4 added to 980 is kept as written. Window_Loaded measured the screen extents
            // before this resize, so the centring math there is unaffected.
            this._widthDefault = 980 + 4;
            this._heightDeafult = 650;
            this.Width = _widthDefault;
            this.Height = _heightDeafult;
        }

        /// <summary>
        /// Switching the solver rebuilds the whole menu, because the set of buttons depends on
        /// Software.Solver. Clearing Grid1 first prevents duplicate buttons stacking in the same
        /// cells.
        /// </summary>
        private void ComboBoxSolver_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboBoxSolver.SelectedIndex == 0)
            {
                Software.Solver = SolverEnum.HiStrALinear;
            }
            else
            {
                Software.Solver = SolverEnum.HiStrANonLinear;
            }
            Grid1.Children.Clear();
            init();
        }

        /// <summary>
        /// The solver selector is locked while a wizard is open and unlocked again in
        /// ButtonBackMainMenu_Click. The button's Content is the ImageIcon created in SetButton,
        /// passed on as the sender.
        /// </summary>
        private void button_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            ComboBoxSolver.IsEnabled = false;
            LabelSolver.IsEnabled = false;
            imgIcon_MouseLeftButtonDown(btn.Content, null);
        }

        private void imgIcon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var imgIcon = sender as ImageIcon;

            // The Tag was set to the WizardEnum when the icon was built, so this unboxing matches
            // the stored type.
            Wizard = (WizardEnum)imgIcon.Tag;

            SetWizard(Wizard);
        }

        /// <summary>
        /// Sets Wizard first, so IsValid, Next and Back dispatch on it. It then creates the
        /// matching control, or closes straight away for DXF and NewModel. Values with no case only
        /// show a message and leave the menu visible.
        /// </summary>
        private void SetWizard(WizardEnum Wizard)
        {
            this.Wizard = Wizard;
            var isBridge = false;

            // Cleared so a wizard kind without a control never leaves the previous control in
            // place.
            CustomControlWizard = null;
            ButtonOk.IsEnabled = true;
            switch (Wizard)
            {
                case WizardEnum.Arch:
                    StartWizardChangedEvent(Wizard);
                    CustomControlWizard = new WizardArch();
                    break;
                case WizardEnum.Dome:
                    StartWizardChangedEvent(Wizard);

                    CustomControlWizard = new WizardDome();
                    break;
                case WizardEnum.BarrelVault:
                    StartWizardChangedEvent(Wizard);
                    CustomControlWizard = new WizardBarrelVault();
                    break;
                case WizardEnum.CrossVault:
                    StartWizardChangedEvent(Wizard);
                    CustomControlWizard = new WizardCrossVault();
                    break;
                case WizardEnum.DomicalVault:
                    StartWizardChangedEvent(Wizard);
                    CustomControlWizard = new WizardDomicalVault();
                    break;
                case WizardEnum.CloisterVault:
                    StartWizardChangedEvent(Wizard);
                    CustomControlWizard = new WizardCloisterVault();
                    break;
                case WizardEnum.SpecchioVault:
                    StartWizardChangedEvent(Wizard);
                    CustomControlWizard = new WizardSpecchioVault();
                    break;
                case WizardEnum.Bridge:
                case WizardEnum.Bridge2:  // nuovo Ponte
                    StartWizardChangedEvent(Wizard);
                    // Bridge and Bridge2 share the same control type, which receives the kind so
                    // it can tell them apart; only bridges get Next/Back navigation.
                    CustomControlWizard = new WizardBridge(Wizard);
                    ((WizardBridge)CustomControlWizard).GoToBridgeCreationChanged += MainWizardWindow_GoToBridgeCreationChanged;
                    ButtonNext.IsEnabled = true;
                    ButtonOk.IsEnabled = true;
                    isBridge = true;
                    break;
                case WizardEnum.Bridge3:  // nuovo Ponte
                    StartWizardChangedEvent(Wizard);
                    CustomControlWizard = new Bridge2.WizardBridge(Wizard);
                    ((Bridge2.WizardBridge)CustomControlWizard).GoToBridgeCreationChanged += MainWizardWindow_GoToBridgeCreationChanged;
                    ButtonNext.IsEnabled = true;
                    ButtonOk.IsEnabled = true;
                    isBridge = true;
                    break;
                // DXF is handled by the caller after closing, so no control is built; the event is
                // still raised first.
                case WizardEnum.DXF:
                    StartWizardChangedEvent(Wizard);
                    _Close();
                    return;
                case WizardEnum.Frame:
                    StartWizardChangedEvent(Wizard);
                    CustomControlWizard = new WizardFrame();
                    break;
                // NewModel closes with Wizard = NewModel and, unlike DXF, does not raise
                // StartWizard.
                case WizardEnum.NewModel:
                    _Close();
                    return;
                default:
                    MessageBoxWindow.Show("Command not enabled in this version of HiStrA.",
                        Software.NameHiStrA,
                        MessageBoxButton.OK,
                        MessageBoxImage.Information);
                    return;
            }


            // Measured before the control is added, so this is the free area the menu occupied;
            // CustomControlWizard_Loaded compares the control against it, 20 below MainGrid's
            // height.
            _ScrollViewer1_width = MainGrid.ActualWidth;
            _ScrollViewer1_height = MainGrid.ActualHeight - 20;
            Grid1.Visibility = Visibility.Collapsed;

            ButtonOk.Visibility = Visibility.Visible;
            ButtonBackMainMenu.Visibility = Visibility.Visible;
            if (isBridge)
            {
                ButtonBack.Visibility = Visibility.Visible;
                ButtonNext.Visibility = Visibility.Visible;
            }

            // Subscribing before adding to MainGrid guarantees the resize handler sees the first
            // Loaded event.
            CustomControlWizard.Loaded += CustomControlWizard_Loaded;
            Grid.SetRow(CustomControlWizard, 0);
            SetWizardColumn(false);
            MainGrid.Children.Add(CustomControlWizard);



            // Every bridge variant opens maximized; ButtonBackMainMenu_Click restores the normal
            // state.
            switch (Wizard)
            {
                case WizardEnum.Bridge:
                    this.WindowState = System.Windows.WindowState.Maximized;
                    break;
                case WizardEnum.Bridge2:
                    this.WindowState = System.Windows.WindowState.Maximized;

                    break;
                case WizardEnum.Bridge3:
                    this.WindowState = System.Windows.WindowState.Maximized;
                    break;

                default:
                    break;
            }
        }




        /// <summary>
        /// Handles the event of the WizardBridge used for Bridge and Bridge2; it leaves the OK
        /// button as it is.
        /// </summary>
        private void MainWizardWindow_GoToBridgeCreationChanged(object sender, WizardBridge.GoToBridgeCreationChangedEventArgs e)
        {
        }

        /// <summary>
        /// Handles the Bridge2.WizardBridge variant: the event's NuovoValore directly enables or
        /// disables OK.
        /// </summary>
        private void MainWizardWindow_GoToBridgeCreationChanged(object sender, Bridge2.WizardBridge.GoToBridgeCreationChangedEventArgs e)
        {
            if (e.NuovoValore)
                ButtonOk.IsEnabled = true;
            else
                ButtonOk.IsEnabled = false;
        }


        /// <summary>
        /// Invalid data keeps the window open with a warning naming the problem; valid data closes
        /// with okUser true, so Wizard survives the Closing handler.
        /// </summary>
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            var message = "";
            if (IsValid(out message) == false)
            {
                MessageBoxWindow.Show("Error invalid data: " + message,
                                Software.NameHiStrA,
                                MessageBoxButton.OK,
                                MessageBoxImage.Warning);
                return;
            }
            _Close();
        }

        /// <summary>
        /// Dispatches to the current control's own check. Wizard kinds with no case (None, Load and
        /// others) count as valid with an empty message.
        /// </summary>
        private bool IsValid(out string message)
        {
            bool result = true;
            message = "";
            // Each cast assumes CustomControlWizard is the control SetWizard created for the same
            // Wizard value.
            switch (Wizard)
            {
                case WizardEnum.Arch:
                    result = ((WizardArch)CustomControlWizard).IsValid(out message);
                    break;
                case WizardEnum.Dome:
                    result = ((WizardDome)CustomControlWizard).IsValid(out message);
                    break;
                case WizardEnum.BarrelVault:
                    result = ((WizardBarrelVault)CustomControlWizard).IsValid(out message);
                    break;
                case WizardEnum.CrossVault:
                    result = ((WizardCrossVault)CustomControlWizard).IsValid(out message);
                    break;
                case WizardEnum.DomicalVault:
                    result = ((WizardDomicalVault)CustomControlWizard).IsValid(out message);
                    break;
                case WizardEnum.CloisterVault:
                    result = ((WizardCloisterVault)CustomControlWizard).IsValid(out message);
                    break;
                case WizardEnum.SpecchioVault:
                    result = ((WizardSpecchioVault)CustomControlWizard).IsValid(out message);
                    break;
                case WizardEnum.Bridge:
                case WizardEnum.Bridge2:  // nuovo Ponte
                    result = ((WizardBridge)CustomControlWizard).IsValid(out message);
                    break;
                case WizardEnum.Bridge3:  // nuovo Ponte
                    result = ((Bridge2.WizardBridge)CustomControlWizard).IsValid(out message);
                    break;
                case WizardEnum.Frame:
                    result = ((WizardFrame)CustomControlWizard).IsValid(out message);
                    break;
                default:
                    break;
            }
            return result;
        }
        /// <summary>
        /// Next on a bridge control returns true when there is no further page; that is treated as
        /// pressing OK, validation included.
        /// </summary>
        private void ButtonNext_Click(object sender, RoutedEventArgs e)
        {
            bool changeWizard = false;
            switch (Wizard)
            {
                case WizardEnum.Bridge:
                case WizardEnum.Bridge2:  // nuovo Ponte
                    changeWizard = ((WizardBridge)CustomControlWizard).Next();
                    break;
                case WizardEnum.Bridge3:  // nuovo Ponte
                    changeWizard = ((Bridge2.WizardBridge)CustomControlWizard).Next();
                    break;
                default:
                    break;
            }

            if (changeWizard)
            {
                ButtonOk_Click(sender, e);
            }
        }
        /// <summary>
        /// Back returning true on the first page is treated as returning to the main menu.
        /// </summary>
        private void ButtonBack_Click(object sender, RoutedEventArgs e)
        {
            bool changeWizard = false;
            switch (Wizard)
            {
                case WizardEnum.Bridge:
                case WizardEnum.Bridge2:  // nuovo Ponte
                    changeWizard = ((WizardBridge)CustomControlWizard).Back();
                    break;
                case WizardEnum.Bridge3:  // nuovo Ponte
                    changeWizard = ((Bridge2.WizardBridge)CustomControlWizard).Back();
                    break;
                default:
                    break;
            }

            if (changeWizard)
            {
                ButtonBackMainMenu_Click(sender, e);
            }
        }


        /// <summary>
        /// Clears the choice here and passes okUser false, so the Closing handler also keeps Wizard
        /// at None.
        /// </summary>
        private void ButtonAbort_Click(object sender, RoutedEventArgs e)
        {
            Wizard = WizardEnum.None;
            _Close(false);
        }

        /// <summary>
        /// Returns from a wizard to the menu. The control is collapsed rather than removed from
        /// MainGrid, and its last size is stored. The window returns to its default size, centred
        /// with the extents from Window_Loaded. The solver selector is re-enabled.
        /// </summary>
        private void ButtonBackMainMenu_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Normal;

            ComboBoxSolver.IsEnabled = true;
            LabelSolver.IsEnabled = true;

            _CustomControlWizard_width = CustomControlWizard.ActualWidth;
            _CustomControlWizard_height = CustomControlWizard.ActualHeight;
            CustomControlWizard.Visibility = Visibility.Collapsed;

            ButtonOk.Visibility = Visibility.Collapsed;
            ButtonBackMainMenu.Visibility = Visibility.Collapsed;
            ButtonBack.Visibility = Visibility.Collapsed;
            ButtonNext.Visibility = Visibility.Collapsed;

            Wizard = WizardEnum.None;
            Grid1.Visibility = Visibility.Visible;

            Width = _widthDefault;
            Height = _heightDeafult;

            var widthScreen = WidthScreen;
            var heightScreen = HeightScreen;

            this.Left = (widthScreen - Width) / 2;
            this.Top = (heightScreen - Height) / 2;

            SetWizardColumn();
        }

        /// <summary>
        /// Set in init when the menu has exactly one wizard button, otherwise None;
        /// NewModelSingleWizard opens it.
        /// </summary>
        private WizardEnum _WizardSingle = WizardEnum.None;


        /// <summary>
        /// IsMain true lays out the menu. With no single wizard, Column1 and Column3 share the
        /// space with a 10-pixel gap and ColumnSingleNew is hidden. With a single wizard, Column1
        /// and Column2 collapse and Column3 shares with ColumnSingleNew. IsMain false gives all the
        /// width to Column1 for the wizard control.
        /// </summary>
        private void SetWizardColumn(bool IsMain = true)
        {
            if (IsMain)
            {
                if (this._WizardSingle == WizardEnum.None)
                {
                    Column1.Width = new GridLength(1, GridUnitType.Star);
                    Column2.Width = new GridLength(10);
                    Column3.Width = new GridLength(1, GridUnitType.Star);
                    ColumnSingleNew.Width = new GridLength(0);
                }
                else
                {
                    Column1.Width = new GridLength(0);
                    Column2.Width = new GridLength(0);
                    Column3.Width = new GridLength(1, GridUnitType.Star);

                    ColumnSingleNew.Width = new GridLength(1, GridUnitType.Star);
                }
            }
            else
            {
                Column1.Width = new GridLength(1, GridUnitType.Star);
                Column2.Width = new GridLength(0);
                Column3.Width = new GridLength(0, GridUnitType.Star);
                ColumnSingleNew.Width = new GridLength(0);
            }
        }

        #endregion

        private void ImageNewModel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            NewModelSingleWizard();
        }
        private void ImageOpen_MouseUp(object sender, MouseButtonEventArgs e)
        {
            OpenFile();
        }

        private void labelNewModel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            NewModelSingleWizard();
        }
        private void labelOpenFile_MouseUp(object sender, MouseButtonEventArgs e)
        {
            OpenFile();
        }

        /// <summary>
        /// With _WizardSingle at None this reaches SetWizard's default case, which only shows the
        /// not-enabled message.
        /// </summary>
        private void NewModelSingleWizard()
        {
            SetWizard(_WizardSingle);
        }
        /// <summary>
        /// The file dialog itself is left to the caller, which sees Wizard = Load after the window
        /// closes.
        /// </summary>
        private void OpenFile()
        {
            this.Wizard = WizardEnum.Load;
            _Close();
        }

        /// <summary>
        /// A double click with no selected item does nothing.
        /// </summary>
        private void listView1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            MyItemClass item = listView1.SelectedItem as MyItemClass;
            if (item != null)
            {
                this.Wizard = WizardEnum.LoadRecentFile;
                FileToOpen = item.FileName;
                _Close();
            }
        }

        private void LabelUpdate_MouseUp(object sender, MouseButtonEventArgs e)
        {
            StartUpdating();
        }
        private void ImageUpdate_MouseUp(object sender, MouseButtonEventArgs e)
        {
            StartUpdating();
        }

        /// <summary>
        /// The update is started by the caller after closing, from Wizard = ModelUpdate.
        /// </summary>
        private void StartUpdating()
        {
            this.Wizard = WizardEnum.ModelUpdate;
            _Close();
        }
        /// <summary>
        /// Mouse.OverrideCursor is application-wide, so the matching MouseLeave handler must reset
        /// it to Arrow. The underline added here is the same first entry of
        /// TextDecorations.Underline that MouseLeave removes.
        /// </summary>
        private void TextBlockUnderline_MouseEnter(object sender, MouseEventArgs e)
        {
            var myTextDecoration = TextDecorations.Underline.FirstOrDefault();
            ((TextBlock)sender).TextDecorations.Add(myTextDecoration);
            Mouse.OverrideCursor = Cursors.Hand;

        }

        private void TextBlockNoUnderline_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Arrow;
            var myTextDecoration = TextDecorations.Underline.FirstOrDefault();
            ((TextBlock)sender).TextDecorations.Remove(myTextDecoration);
        }

        /// <summary>
        /// Same hover effect as above, plus an orange foreground; the matching MouseLeave sets it
        /// back to white, not to any earlier colour.
        /// </summary>
        private void TextBlockUnderlineColor_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
            var myTextDecoration = TextDecorations.Underline.FirstOrDefault();
            ((TextBlock)sender).TextDecorations.Add(myTextDecoration);
            ((TextBlock)sender).Foreground = Brushes.Orange;
        }

        private void TextBlockNoUnderlineColor_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Arrow;
            var myTextDecoration = TextDecorations.Underline.FirstOrDefault();
            ((TextBlock)sender).TextDecorations.Remove(myTextDecoration);
            ((TextBlock)sender).Foreground = Brushes.White;
        }
    }

}
