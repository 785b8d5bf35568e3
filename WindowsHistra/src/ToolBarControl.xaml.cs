/*
 * Builds a WPF side toolbar whose icon panels, response panels and colour legends sit in
 * expanders. Icon clicks and child-control events leave through the single ClickEvent, and
 * coordinate input leaves through PointCoord. The draw and define panels are filled on Loaded
 * according to the Ordering flags. SetHeigth resizes them from their item count and width whenever
 * an expander opens, a panel loads or the size changes. The _suspendEvents flag silences handlers
 * during construction and during programmatic checkbox changes. ShowLegend records the displayed
 * result type in viewColorElement, so colour-mode choices made later in the legend are saved under
 * that key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UtilityLibrary;
using CommonIDEControls.CoordinatePoint;
using UtilityLibrary.Matematics;
using Microsoft.Xna.Framework;
using UtilityLibrary.Tipi;
using CommonIDEControls.CustomStandard;
using ModelLibrary;
using XNALibrary.Geometry;
using Objects;
using ModelManagement;
using IDEcontrols;

namespace WindowsHistra
{
    /// <summary>
    /// Interaction logic for ToolBarControl.xaml
    /// </summary>
    public partial class ToolBarControl : UserControl, INotifyPropertyChanged
    {
        // Proprietà
        double _widthIcon = 50;
        /// <summary>
        /// Both icon sizes are 50 pixels. They set each ImageIcon's size and the panels' item
        /// sizes, and they are the unit GetHeightFluidPanel uses to turn a width into icons per
        /// line and a row count into pixels.
        /// </summary>
        double _heigthIcon = 50;

        System.Collections.ObjectModel.ObservableCollection<UIElement> _source_Recents = new System.Collections.ObjectModel.ObservableCollection<UIElement>();
        System.Collections.ObjectModel.ObservableCollection<UIElement> _source_Favourite = new System.Collections.ObjectModel.ObservableCollection<UIElement>();
        System.Collections.ObjectModel.ObservableCollection<UIElement> _source_Define = new System.Collections.ObjectModel.ObservableCollection<UIElement>();
        /// <summary>
        /// ItemsSource of the draw panel. Each FluidPanelDraw_Loaded clears and refills it, and
        /// GetHeightFluidPanel counts its items to size the panel.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<UIElement> _source_Draw = new System.Collections.ObjectModel.ObservableCollection<UIElement>();
        /// <summary>
        /// ItemsSource of the define panel, not _source_Define. FluidPanelDefine_Loaded clears and
        /// refills it from _listFluidPanelDefine.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<UIElement> _source_Edit = new System.Collections.ObjectModel.ObservableCollection<UIElement>();
        System.Collections.ObjectModel.ObservableCollection<UIElement> _source_Response = new System.Collections.ObjectModel.ObservableCollection<UIElement>();
        System.Collections.ObjectModel.ObservableCollection<UIElement> _source_Layer = new System.Collections.ObjectModel.ObservableCollection<UIElement>();
        /// <summary>
        /// Result type the legend last showed, CREE until ShowLegend runs. ShowLegend(Collections)
        /// redraws with it, and LegendControl_ColorModeEvent uses it as the dictionary key when
        /// saving a new colour mode.
        /// </summary>
        public ViewColorElementEnum viewColorElement = ViewColorElementEnum.CREE;

        /// <summary>
        /// True while InitializeComponent and Init run, and briefly while ShowLegend unchecks
        /// CheckBoxSlid. SetHeigth and CheckBoxSlid_Checked return at once while it is set, so
        /// those programmatic changes neither resize panels nor write to Interface or raise
        /// ClickEvent.
        /// </summary>
        private bool _suspendEvents;

        #region Eventi
        public event PropertyChangedEventHandler PropertyChanged;
        public delegate void ClickEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Single outgoing event for icon clicks and for response, load, legend, slid and
        /// find-element changes. The sender is the child that raised the change, and an ImageIcon
        /// carries its ModeOfUseEnum in Tag. The arguments pass through unchanged, or
        /// EventArgs.Empty is used where the source supplies none.
        /// </summary>
        public event ClickEventHandler ClickEvent;
        public delegate void PointCoordEventHandler(object sender, PointCoordEventArgs e);
        /// <summary>
        /// Raised only when CoordinatePoint reports a coordinate, relaying its sender and arguments
        /// as they are.
        /// </summary>
        public event PointCoordEventHandler PointCoord;
        #endregion

        /// <summary>
        /// Descriptor list for the define panel, rebuilt on every FluidPanelDefine_Loaded. Only the
        /// icon path, tooltip and mode of each entry are turned into icons.
        /// </summary>
        private List<ToolBarVoice> _listFluidPanelDefine;

        public ToolBarControl()
        {
            // Handlers fired by XAML initialization, or by the Interface values assigned in Init,
            // must not push those values back or raise ClickEvent. Events therefore stay suspended
            // until both steps finish.
            _suspendEvents = true;
            InitializeComponent();
            Init();
            _suspendEvents = false;
        }

        private void SetLanguage()
        {
        }

        /// <summary>
        /// Inizializzazione del controllo
        /// </summary>
        private void Init()
        {
            SetLanguage();
            // Panels are filled on Loaded rather than here. WPF can raise Loaded again when the
            // control re-enters the visual tree, which is why both handlers clear their
            // collections before refilling.
            Loaded += FluidPanelDraw_Loaded;
            Loaded += FluidPanelDefine_Loaded;
            // Each opened expander triggers SetHeigth so panel heights follow the current width.
            // ExpanderDefine is routed to ExpanderEdit_Expanded, and ExpanderFindElements goes to
            // a handler with an empty body.
            ExpanderDraw.Expanded += ExpanderDraw_Expanded;
            ExpanderDefine.Expanded += ExpanderEdit_Expanded;
            ExpanderFindElements.Expanded += ExpanderFindElements_Expanded;
            ExpanderLoadView.Expanded += ExpanderLoadView_Expanded;
            ExpanderResponse.Expanded += ExpanderResponse_Expanded;
            // Changes in the response control leave through ClickEvent. ResponseControlInSolving's
            // RedrawEvent shares the scale-factor handler, so it also becomes a ClickEvent.
            ResponseControl.AnalysisChanged += ResponseControl_AnalysisChanged;
            ResponseControl.StepChangedEvent += ResponseControl_StepChanged;
            ResponseControl.ScaleFactorChangedEvent += ResponseControl_ScaleFactorChangedEvent;
            ResponseControlInSolving.RedrawEvent += ResponseControl_ScaleFactorChangedEvent;
            // The checkbox and slider start from the shared Interface settings. Because events are
            // suspended, CheckBoxSlid_Checked does not write these values back.
            CheckBoxSlid.IsChecked = Interface.ShowSlidResponse;
            SliderSlidLinks.Value = Interface.ShowSlidResponseThickness;
            // Both response panels start collapsed and disabled, with their controls disposed,
            // until ShowResponse or ShowResponseInSolving opens them.
            DisposeResponse();
            DisposeResponseInSolving();
        }

        private void ResponseControl_ScaleFactorChangedEvent(object sender, EventArgs e)
        {
            // Sender and arguments are forwarded unchanged, whether they come from the scale
            // factor or from the in-solving redraw.
            if (ClickEvent != null) { ClickEvent.Invoke(sender, e); }
        }
        private void ExpanderResponse_Expanded(object sender, RoutedEventArgs e)
        {
            SetHeigth();
        }

        private void ExpanderRecents_Expanded(object sender, RoutedEventArgs e)
        {
            SetHeigth();
        }

        private void ExpanderLoadView_Expanded(object sender, RoutedEventArgs e)
        {
            SetHeigth();
        }

        /// <summary>
        /// Metodo che gestisce l'evento ExpanderFindElements_Expanded: evento che si verifica al momento dell'espansione dell'ExpanderFindElements
        /// </summary>
        private void ExpanderFindElements_Expanded(object sender, RoutedEventArgs e)
        {
        }

        private void ExpanderEdit_Expanded(object sender, RoutedEventArgs e)
        {
            SetHeigth();
        }

        /// <summary>
        /// Metodo che gestisce l'evento ExpanderDraw_Expanded: evento che si verifica al momento dell'espansione dell'ExpanderDraw
        /// </summary>
        private void ExpanderDraw_Expanded(object sender, RoutedEventArgs e)
        {
            SetHeigth();
        }

        /// <summary>
        /// A width change alters how many icons fit on a line, so both panels are resized. This is
        /// ignored while events are suspended.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetHeigth();
        }

        /// <summary>
        /// Returns while events are suspended, so expanders and size changes during construction
        /// leave heights alone. Otherwise it recomputes the heights of both icon panels and of
        /// their stack panels.
        /// </summary>
        private void SetHeigth()
        {
            if (_suspendEvents) return;
            SetHeigthBinding(FluidPanelDraw, SP_exp_Draw);
            SetHeigthBinding(FluidPanelDefine, SP_exp_Define);
        }

        /// <summary>
        /// Chooses draw icons from Ordering. The three common icons appear unless Version is
        /// PLATE_1_0_b, and four more appear only for ARCHES_1_0_c. RST adds one icon, F adds two
        /// and B adds one. For example, ARCHES_1_0_c with F set and RST and B unset gives 3 + 4 + 2
        /// = 9 icons.
        /// </summary>
        private void FluidPanelDraw_Loaded(object sender, RoutedEventArgs e)
        {
            // Instance collection of ImageMenu
            List<ImageIcon> _list = new List<ImageIcon>();
            #region CommonItems
            if (Ordering.Version != VersionCodeEnum.PLATE_1_0_b)
            {
                //Istanzio la ImageMenu catena
                _list.Add(new ImageIcon() { Width = _widthIcon, Height = _heigthIcon, ImagePath = "pack://application:,,,/WpfStyle;component/Images/Catena.png", ToolTip = "Draw truss", Tag = ModeOfUseEnum.BARRE });
                //Istanzio la ImageMenu apertura
                _list.Add(new ImageIcon() { Width = _widthIcon, Height = _heigthIcon, ImagePath = "pack://application:,,,/WpfStyle;component/Images/Parete_apertura.png", ToolTip = "Draw opening", Tag = ModeOfUseEnum.OPENINGS });
                //Istanzio la ImageMenu fondazione
                _list.Add(new ImageIcon() { Width = _widthIcon, Height = _heigthIcon, ImagePath = "pack://application:,,,/WpfStyle;component/Images/Fondazione.png", ToolTip = "Draw ground beam", Tag = ModeOfUseEnum.GROUNDBEAMS });
            }
            #endregion
            #region ArchesItems
            if (Ordering.Version == VersionCodeEnum.ARCHES_1_0_c)
            {
                //Istanzio la ImageMenu arco
                _list.Add(new ImageIcon() { Width = _widthIcon, Height = _heigthIcon, ImagePath = "pack://application:,,,/WpfStyle;component/Images/Arco.png", ToolTip = "Draw arch", Tag = ModeOfUseEnum.ARCHES });
                //Istanzio la ImageMenu volta a botte
                _list.Add(new ImageIcon() { Width = _widthIcon, Height = _heigthIcon, ImagePath = "pack://application:,,,/WpfStyle;component/Images/Volta_botte.png", ToolTip = "Draw barrel vault", Tag = ModeOfUseEnum.BARRELVAULTS });
                //Istanzio la ImageMenu volta a cupola
                _list.Add(new ImageIcon() { Width = _widthIcon, Height = _heigthIcon, ImagePath = "pack://application:,,,/WpfStyle;component/Images/Volta_cupola_new.png", ToolTip = "Draw dome", Tag = ModeOfUseEnum.DOMEVAULTS });
                //Istanzio la ImageMenu parete
                _list.Add(new ImageIcon() { Width = _widthIcon, Height = _heigthIcon, ImagePath = "pack://application:,,,/WpfStyle;component/Images/Parete.png", ToolTip = "Draw panel", Tag = ModeOfUseEnum.PANELS });
            }
            #endregion
            #region RSTItems
            if (Ordering.RST)
            {
                //Istanzio la ImageMenu fibra
                _list.Add(new ImageIcon() { Width = _widthIcon, Height = _heigthIcon, ImagePath = "pack://application:,,,/WpfStyle;component/Images/Fiber.png", ToolTip = "Draw Fiber", Tag = ModeOfUseEnum.RST });
            }
            #endregion
            #region FramesItems
            if (Ordering.F)
            {
                //Istanzio la ImageMenu trave
                _list.Add(new ImageIcon() { Width = _widthIcon, Height = _heigthIcon, ImagePath = "pack://application:,,,/WpfStyle;component/Images/Trave.png", ToolTip = "Draw beam", Tag = ModeOfUseEnum.FRAMES });
                //Istanzio la ImageMenu montante
                _list.Add(new ImageIcon() { Width = _widthIcon, Height = _heigthIcon, ImagePath = "pack://application:,,,/WpfStyle;component/Images/Pilastro.png", ToolTip = "Draw column", Tag = ModeOfUseEnum.COLUMNS });
            }
            #endregion
            #region BridgesItems
            if (Ordering.B)
            {
                //Istanzio la ImageMenu ponte
                _list.Add(new ImageIcon() { Width = _widthIcon, Height = _heigthIcon, ImagePath = "pack://application:,,,/WpfStyle;component/Images/ponte.png", ToolTip = "Edit bridge", Tag = ModeOfUseEnum.BRIDGES });
            }
            #endregion

            // Clearing first keeps a repeated Loaded from duplicating icons. Each new icon gets
            // the click handler exactly once here.
            _source_Draw.Clear();
            for (int i = 0; i < _list.Count; i++)
            {
                _list[i].MouseLeftButtonDown += ImageIcon_Click;
                _source_Draw.Add(_list[i]);
            }
            //Setto le propriete del FluidPanel
            FluidPanelDraw.ItemWidth = _widthIcon + 5;
            // Items are 5 pixels wider and taller than the icons, leaving a gap between
            // neighbours.
            FluidPanelDraw.ItemHeight = _heigthIcon + 5;
            //Inserisco la collection di ImageMenu nel FluidPanel
            FluidPanelDraw.ItemsSource = _source_Draw;
            // The height is computed straight from the freshly filled collection, so the panel is
            // sized even before any expander opens.
            SetHeigthBinding(FluidPanelDraw, SP_exp_Draw);
        }

        /// <summary>
        /// Define icons: three material entries always, Geotechnical with B, Fiber with RST and
        /// Concrete with F. Four load entries follow, plus Vehicle with B. For example, with B and
        /// F set and RST unset the panel gets 3 + 1 + 1 + 4 + 1 = 10 icons.
        /// </summary>
        private void FluidPanelDefine_Loaded(object sender, RoutedEventArgs e)
        {
            _listFluidPanelDefine = new List<ToolBarVoice>();

            #region MaterialsItems
            _listFluidPanelDefine.Add(new ToolBarVoice { Nome = "Masonry", ToolTip = "Masonry materials", ModeOfUse = ModeOfUseEnum.MATERIAL_TYPE, CanIUse = true, IsDefault = true, PathIco = "pack://application:,,,/WpfStyle;component/Images/MaterialMasonry.png" });
            _listFluidPanelDefine.Add(new ToolBarVoice { Nome = "Steel", ToolTip = "Steel materials", ModeOfUse = ModeOfUseEnum.STEEL, CanIUse = true, IsDefault = true, PathIco = "pack://application:,,,/WpfStyle;component/Images/SteelMaterials.png" });
            _listFluidPanelDefine.Add(new ToolBarVoice { Nome = "Elastic", ToolTip = "Elastic materials", ModeOfUse = ModeOfUseEnum.SPRING_MATERIAL, CanIUse = true, IsDefault = true, PathIco = "pack://application:,,,/WpfStyle;component/Images/MaterialElastic.png" });
            if (Ordering.B)
                _listFluidPanelDefine.Add(new ToolBarVoice { Nome = "Geotechnical", ToolTip = "Geotechnical materials", ModeOfUse = ModeOfUseEnum.GEOBASED, CanIUse = true, IsDefault = true, PathIco = "pack://application:,,,/WpfStyle;component/Images/MB_0042_apps4.png" });
            if (Ordering.RST)
                _listFluidPanelDefine.Add(new ToolBarVoice { Nome = "Fiber", ToolTip = "Fiber materials", ModeOfUse = ModeOfUseEnum.FIBER, CanIUse = true, IsDefault = true, PathIco = "pack://application:,,,/WpfStyle;component/Images/MaterialFiber.png" });
            if (Ordering.F)
                _listFluidPanelDefine.Add(new ToolBarVoice { Nome = "Concrete", ToolTip = "Concrete materials", ModeOfUse = ModeOfUseEnum.CONCRETE, CanIUse = true, IsDefault = true, PathIco = "pack://application:,,,/WpfStyle;component/Images/MaterialiCalcestruzzo.png" });
            #endregion

            #region LoadItems
            // All load entries share ModeOfUseEnum.LOADS, so a ClickEvent listener cannot tell
            // them apart by Tag. Only the icon image and the tooltip differ.
            _listFluidPanelDefine.Add(new ToolBarVoice { Nome = "Vault", ToolTip = "Vault loads", ModeOfUse = ModeOfUseEnum.LOADS, CanIUse = true, IsDefault = true, PathIco = "pack://application:,,,/WpfStyle;component/Images/LoadVault.png" });
            _listFluidPanelDefine.Add(new ToolBarVoice { Nome = "Area", ToolTip = "Area loads", ModeOfUse = ModeOfUseEnum.LOADS, CanIUse = true, IsDefault = true, PathIco = "pack://application:,,,/WpfStyle;component/Images/LoadArea.png" });
            _listFluidPanelDefine.Add(new ToolBarVoice { Nome = "Line", ToolTip = "Line loads", ModeOfUse = ModeOfUseEnum.LOADS, CanIUse = true, IsDefault = true, PathIco = "pack://application:,,,/WpfStyle;component/Images/LoadLine.png" });
            _listFluidPanelDefine.Add(new ToolBarVoice { Nome = "Point", ToolTip = "Point loads", ModeOfUse = ModeOfUseEnum.LOADS, CanIUse = true, IsDefault = true, PathIco = "pack://application:,,,/WpfStyle;component/Images/LoadForce.png" });
            if (Ordering.B)
                _listFluidPanelDefine.Add(new ToolBarVoice { Nome = "Vehicle", ToolTip = "Vehicle loads", ModeOfUse = ModeOfUseEnum.LOADS, CanIUse = true, IsDefault = true, PathIco = "pack://application:,,,/WpfStyle;component/Images/LoadVehicle.png" });
            #endregion

            #region Creazione Voci nel menu Define
            // Icons go into _source_Edit, which is cleared first so a repeated Loaded does not
            // duplicate them.
            _source_Edit.Clear();
            foreach (var item in _listFluidPanelDefine)
            {
                // Instance collection of ImageMenu
                ImageIcon _imageIcon = new ImageIcon { Width = _widthIcon, Height = _heigthIcon, ImagePath = item.PathIco, ToolTip = item.ToolTip };
                // As in the draw panel, Tag carries the mode for click listeners. Nome, CanIUse
                // and IsDefault of the descriptor are not read here.
                _imageIcon.Tag = item.ModeOfUse;
                _imageIcon.MouseLeftButtonDown += ImageIcon_Click;
                _source_Edit.Add(_imageIcon);
                // The local is cleared after the icon is stored. The collection and the subscribed
                // handler keep the icon alive.
                _imageIcon = null;
            }
            #endregion

            //Setto le proprie del FluidPanel
            FluidPanelDefine.ItemWidth = _widthIcon;
            // Unlike the draw panel, items here are exactly icon-sized, with no gap.
            FluidPanelDefine.ItemHeight = _heigthIcon;
            //Inserisco la collection di ImageMenu nel FluidPanel
            FluidPanelDefine.ItemsSource = _source_Edit;
            SetHeigthBinding(FluidPanelDefine,SP_exp_Define);
        }

        /// <summary>
        /// Computes a height from the panel's items and current width and applies it to both the
        /// panel and its enclosing stack panel, keeping the two equal. The heights are fixed
        /// values, so they are only refreshed when SetHeigth or a Loaded handler runs again.
        /// </summary>
        private void SetHeigthBinding(FluidPanel fluidPanel, StackPanel SP_exp)
        {
            double _altezza = GetHeightFluidPanel(fluidPanel);
            System.Windows.Data.Binding _myBinding = new System.Windows.Data.Binding();
            _myBinding.Source = _altezza;
            //Setto l'altezza del FluidPanel
            SP_exp.Height = _altezza;
            fluidPanel.Height = _altezza;
        }

        private void ExpanderDefine_Expanded(object sender, RoutedEventArgs e)
        {
            SetHeigth();
        }

        /// <summary>
        /// Metodo per definire l'altezza del FluidPanel
        /// </summary>
        /// <param name="_fluidPanel"></param>
        private double GetHeightFluidPanel(FluidPanel _fluidPanel)
        {
            #region Calcolo dell'altezza
            // With no ItemsSource the height falls back to three rows, which is 150 pixels.
            double _rows = 3;
            if (_fluidPanel.ItemsSource != null)
            {
                try
                {
                    // This first pass reuses _rows as the number of icons per line. It takes the
                    // width divided by the icon width, with a minimum of 1, rounded by
                    // Operations.Arrotonda. Before layout ActualWidth is 0, which gives one icon
                    // per line.
                    _rows = Operations.Arrotonda(Math.Max(1, _fluidPanel.ActualWidth / _widthIcon));
                    // The number of lines is the item count divided by icons per line, rounded,
                    // plus 1.5 rows of slack. For example, width 200 with 8 icons gives 200 / 50 =
                    // 4 per line, 8 / 4 = 2, plus 1.5 = 3.5 rows, or 175 pixels. At width 0 the
                    // same 8 icons give 9.5 rows.
                    _rows = Operations.Arrotonda((double)((_fluidPanel.ItemsSource.Count) / _rows)) + 1.5;
                }
                catch (Exception ex)
                {
                    // On failure the error is logged and the height uses whatever _rows held last.
                    // That is 3 if the first assignment threw, or the per-line count if the second
                    // one did.
                    EventLoggerAndDebug.Logger.Log(ex, "Error 100 in ToolBarControl.GetHeightFluidPanel().", EventLoggerAndDebug.DebugLevel.ERROR);
                }
            }
            // Rows are turned back into pixels with the icon height, not the panel's item height.
            return _rows * _heigthIcon;
            #endregion
        }

        /// <summary>
        /// Inizializzo il controllo per il caricamento dei risultati
        /// </summary>
        public void ShowResponse(ref Collections collections
                                , string PathSessionDir
                                , bool HasResponse
                                , ResponseTypeEnum ResponseType
                                , IDEcontrols.userControlModel userControlModel)
        {
            // HasResponse decides whether the response expander is open, usable and shown. Hidden
            // keeps its layout space, unlike the Collapsed state that DisposeResponse sets.
            this.ExpanderResponse.IsExpanded = HasResponse;
            this.ExpanderResponse.IsEnabled = HasResponse;
            // A finished result replaces the live in-solving panel, so that panel is collapsed and
            // its control disposed first.
            DisposeResponseInSolving();

            if (HasResponse) ExpanderResponse.Visibility = System.Windows.Visibility.Visible;
            else ExpanderResponse.Visibility = System.Windows.Visibility.Hidden;

            // collections is passed by reference straight through. The same flag, response type
            // and model go to ResponseControl.init.
            this.ResponseControl.init(ref collections, PathSessionDir, HasResponse, ResponseType, userControlModel);
            
        }

        public void ShowLegend(Collections collections)
        {
            // Reuses the result type stored by the last ShowLegend call, or CREE if there was
            // none.
            ShowLegend(collections, viewColorElement);
        }

        internal void HideLegend()
        {
            // Disabling matters here. Espandi and EspandiLegend only open the legend while it is
            // enabled, so it stays shut until a ShowLegend call reaches its end and re-enables it.
            ExpanderLegend.IsExpanded = false;
            ExpanderLegend.IsEnabled = false;
        }

        internal void Dispose()
        {
            // Releases only ResponseControl. The in-solving control is disposed through
            // DisposeResponseInSolving.
            ResponseControl.Dispose();
        }

        private void CheckBoxSlid_Checked(object sender, RoutedEventArgs e)
        {
            // Reads IsChecked rather than relying on which event fired, so the same code handles
            // the true and false states. IsChecked.Value throws if the box is indeterminate
            // (null). The handler is skipped while events are suspended, which is how ShowLegend
            // unchecks the box silently.
            if (_suspendEvents) return;
            Interface.ShowSlidResponse = CheckBoxSlid.IsChecked.Value;
            // The slider value is saved together with the checkbox, so Interface holds both even
            // if the slider never moved.
            Interface.ShowSlidResponseThickness = Convert.ToSingle(SliderSlidLinks.Value);
            if (Interface.ShowSlidResponse)
            {
                // Checking also makes the drawer's interface settings visible. ShowLegend tests
                // that flag to decide whether the box may stay checked.
                ModelDrawer.InterfaceSettings.IsVisible = true;
                LegendControl2.Visibility = Visibility.Visible;
            }
            else
            {
                LegendControl2.Visibility = Visibility.Collapsed;
            }
            // Listeners receive the checkbox as sender and empty arguments.
            if (ClickEvent != null) { ClickEvent.Invoke(sender, EventArgs.Empty); }
        }

        /// <summary>
        /// Rebuilds both legends for one result type in three stages. First comes the optional slid
        /// legend. A first switch then initializes the main legend's title, colour mode, value
        /// range and figure. A second switch adds phase, template or colour-map entries. Only cases
        /// that reach the end enable and open the legend expander; the others return and leave it
        /// as it was.
        /// </summary>
        public void ShowLegend(Collections Collections, ViewColorElementEnum ViewColorElement)
        {
            // Stored first, so the ColorModeEvent handler saves later changes under this type.
            viewColorElement = ViewColorElement;
            // Histra remains the mode for types the first switch does not list. Every type for
            // which the second switch builds a colour map is listed in the first switch, which
            // overwrites this value.
            ColorModeEnum _colorMode = ColorModeEnum.Histra;
            // Opens the legend now only if an earlier call left it enabled. A legend hidden by
            // HideLegend waits until the end of this method.
            EspandiLegend(true);
            string _title = CustomConverter.ConvertViewColorElementToString(ViewColorElement);
            LegendControl.Clear();
            // Slid controls appear only for result types that DefaultValues.ShowSlidResponse
            // accepts. Otherwise the checkbox, slider and second legend are all collapsed.
            if (DefaultValues.ShowSlidResponse(ViewColorElement))
            {
                CheckBoxSlid.Visibility = Visibility.Visible;
                SliderSlidLinks.Visibility = Visibility.Visible;
                // If the drawer's interface settings are hidden, the box is unchecked with events
                // suspended. CheckBoxSlid_Checked then neither writes false into Interface nor
                // raises ClickEvent.
                if (!ModelDrawer.InterfaceSettings.IsVisible)
                {
                    _suspendEvents = true;
                    CheckBoxSlid.IsChecked = false;
                    _suspendEvents = false;
                }
                if (CheckBoxSlid.IsChecked == true)
                {
                    LegendControl2.Clear();
                    // The slid legend uses its own range, MapMinValue2 to MapMaxValue2, and the
                    // separately stored SlidColorMode. Init takes the minimum then the maximum,
                    // while InitColorMap takes the maximum then the minimum.
                    LegendControl2.Init("Slid", true, DefaultValues.SlidColorMode, Patch.MapMinValue2, Patch.MapMaxValue2, DimensionalFigureEnum.FORZA_SPORGENTE);
                    LegendControl2.InitColorMap(Patch.MapMaxValue2, Patch.MapMinValue2, DimensionalFigureEnum.FORZA_SPORGENTE, DefaultValues.SlidColorMode, 6, "F3");
                    LegendControl2.Visibility = Visibility.Visible;
                }
                else
                {
                    LegendControl2.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                CheckBoxSlid.Visibility = Visibility.Collapsed;
                SliderSlidLinks.Visibility = Visibility.Collapsed;
                LegendControl2.Visibility = Visibility.Collapsed;
            }
            // Each group reads its saved colour mode from DefaultValues.ColorMapModes and
            // initializes the main legend over Patch.MapMinValue to MapMaxValue. The groups differ
            // only in the DimensionalFigureEnum they pass.
            switch (ViewColorElement)
            {
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_SICUREZZA_ELASTICO_CALCESTRUZZO:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_SICUREZZA_ELASTICO_CALCESTRUZZO_VC:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_SICUREZZA_ELASTICO_ACCIAIO:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_SICUREZZA_ELASTICO_ACCIAIO_VC:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_SICUREZZA_ELASTICO_FRP:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_SICUREZZA_ELASTICO_FRP_VC:
                    _colorMode = DefaultValues.ColorMapModes[ViewColorElement];
                    LegendControl.Init(_title, true, _colorMode, Patch.MapMinValue, Patch.MapMaxValue, DimensionalFigureEnum.TRAVI_3D);
                    break;
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_SICUREZZA_STATICO_CALCESTRUZZO:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_SICUREZZA_STATICO_CALCESTRUZZO_VC:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_SICUREZZA_STATICO_ACCIAIO:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_SICUREZZA_STATICO_ACCIAIO_VC:
                    _colorMode = DefaultValues.ColorMapModes[ViewColorElement];
                    LegendControl.Init(_title, true, _colorMode, Patch.MapMinValue, Patch.MapMaxValue, DimensionalFigureEnum.DEFAULT);
                    break;
                case ViewColorElementEnum.STRUCTURE_VERIFICATION_LIVELLO_SICUREZZA:
                case ViewColorElementEnum.STRUCTURE_VERIFICATION_LIVELLO_SICUREZZA_FONDAZIONE:
                case ViewColorElementEnum.STRUCTURE_VERIFICATION_SPOSTAMENTI_ORIZZONTALI:
                case ViewColorElementEnum.STRUCTURE_VERIFICATION_SPOSTAMENTI_VERTICALI:
                case ViewColorElementEnum.BRIDGE_PIERS_ELASTIC_SAFETY_LOAD_LEVEL_CM:
                case ViewColorElementEnum.BRIDGE_PIERS_ELASTIC_SAFETY_LOAD_LEVEL_SLS:
                    _colorMode = DefaultValues.ColorMapModes[ViewColorElement];
                    LegendControl.Init(_title, true, _colorMode, Patch.MapMinValue, Patch.MapMaxValue, DimensionalFigureEnum.PILASTRO_3D);
                    break;
                case ViewColorElementEnum.STRUCTURE_VERIFICATION_LIVELLO_SICUREZZA_ELASTICO:
                case ViewColorElementEnum.STRUCTURE_VERIFICATION_LIVELLO_SICUREZZA_SLD:
                    _colorMode = DefaultValues.ColorMapModes[ViewColorElement];
                    LegendControl.Init(_title, true, _colorMode, Patch.MapMinValue, Patch.MapMaxValue, DimensionalFigureEnum.DEFAULT);
                    break;
                case ViewColorElementEnum.STRUCTURE_VERIFICATION_LIVELLO_SICUREZZA_STATICO:
                case ViewColorElementEnum.STRUCTURE_VERIFICATION_LIVELLO_SICUREZZA_SLU:
                case ViewColorElementEnum.BRIDGE_PIERS_DISPLACEMENTS:
                case ViewColorElementEnum.BRIDGE_PIERS_CM:
                    _colorMode = DefaultValues.ColorMapModes[ViewColorElement];
                    LegendControl.Init(_title, true, _colorMode, Patch.MapMinValue, Patch.MapMaxValue,DimensionalFigureEnum.PILASTRO_PLASTICO);
                    break;
                case ViewColorElementEnum.ELEMENTS_VERIFICATION_STRUCTURAL_DAMAGE_STATE_SLV:
                case ViewColorElementEnum.ELEMENTS_VERIFICATION_STRUCTURAL_DAMAGE_STATE_SLV_VC:
                case ViewColorElementEnum.ELEMENTS_VERIFICATION_STRUCTURAL_DAMAGE_STATE_SLD:
                case ViewColorElementEnum.ELEMENTS_VERIFICATION_STRUCTURAL_DAMAGE_STATE_SLD_VC:
                    _colorMode = DefaultValues.ColorMapModes[ViewColorElement];
                    LegendControl.Init(_title, true, _colorMode, Patch.MapMinValue, Patch.MapMaxValue, DimensionalFigureEnum.DEFAULT);
                    break;
                case ViewColorElementEnum.SEZ_VERIFICATION_DUCTILITY_CLASS_CONCRETE:
                case ViewColorElementEnum.SEZ_VERIFICATION_DUCTILITY_CLASS_CONCRETE_VC:
                case ViewColorElementEnum.SEZ_VERIFICATION_DUCTILITY_CLASS_STEEL:
                case ViewColorElementEnum.SEZ_VERIFICATION_DUCTILITY_CLASS_STEEL_VC:
                    _colorMode = DefaultValues.ColorMapModes[ViewColorElement];
                    LegendControl.Init(_title, true, _colorMode, Patch.MapMinValue, Patch.MapMaxValue, DimensionalFigureEnum.CLASSE_DUTTILITA);
                    break;
                case ViewColorElementEnum.BRIDGE_RC_PIERS_MRD_FLESSIONE_PLASTIC_HINGE_ROTATION:
                case ViewColorElementEnum.BRIDGE_RC_PIERS_LOCAL_DEFORMABILITY_LEVEL:
                case ViewColorElementEnum.BRIDGE_RC_PIERS_LOCAL_DEFORMABILITY_PLASTIC_HINGES_ROTATION:
                    _colorMode = DefaultValues.ColorMapModes[ViewColorElement];
                    LegendControl.Init(_title, true, _colorMode, Patch.MapMinValue, Patch.MapMaxValue, DimensionalFigureEnum.DEFAULT);
                    break;
                case ViewColorElementEnum.BRIDGE_RC_PIERS_VRD_TAGLIO_ELASTIC_SAFETY_LOAD_LEVEL:
                case ViewColorElementEnum.BRIDGE_RC_PIERS_VRD_TAGLIO_ELASTIC_SAFETY_LOAD_LEVEL_PLASTIC_HINGES:
                case ViewColorElementEnum.BRIDGE_RC_PIERS_MRD_FLESSIONE_DEFORMATION_LIMIT:
                    _colorMode = DefaultValues.ColorMapModes[ViewColorElement];
                    LegendControl.Init(_title, true, _colorMode, Patch.MapMinValue, Patch.MapMaxValue, DimensionalFigureEnum.PARETE);
                    break;
                case ViewColorElementEnum.SEZ_VERIFICATION_DUTTILITY:
                case ViewColorElementEnum.SEZ_VERIFICATION_DUTTILITY_VC:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_PRESSOFLESSIONE_STATICO_CALCESTRUZZO:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_PRESSOFLESSIONE_STATICO_CALCESTRUZZO_VC:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_WILLIAM_WARNKE_CALCESTRUZZO:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_WILLIAM_WARNKE_CALCESTRUZZO_VC:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_THOMAS_WASHA_CALCESTRUZZO_BIASSIALE:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_THOMAS_WASHA_CALCESTRUZZO_BIASSIALE_VC:
                case ViewColorElementEnum.ELASTIC_NET_LIFE_TEMPERATURE:
                case ViewColorElementEnum.PLASTIC_NET_LIFE_TEMPERATURE:
                case ViewColorElementEnum.BRIDGE_STEEL_PIERS_VEd_INSTABILITY_ELASTIC_SAFETY_LOAD_LEVEL:
                    _colorMode = DefaultValues.ColorMapModes[ViewColorElement];
                    LegendControl.Init(_title, true, _colorMode, Patch.MapMinValue, Patch.MapMaxValue, DimensionalFigureEnum.TRAVI_3D);
                    break;
                case ViewColorElementEnum.SEZ_VERIFICATION_ULTIMATE_STRAIN_CONCRETE:
                case ViewColorElementEnum.SEZ_VERIFICATION_ULTIMATE_STRAIN_CONCRETE_VC:
                case ViewColorElementEnum.SEZ_VERIFICATION_ULTIMATE_STRAIN_STEEL:
                case ViewColorElementEnum.SEZ_VERIFICATION_ULTIMATE_STRAIN_STEEL_VC:
                case ViewColorElementEnum.SPRING_ULTIMATE_INTERACTION:
                case ViewColorElementEnum.INCLUSION_ULTIMATE_INTERACTION:
                case ViewColorElementEnum.FIBER_ELASTIC_NET_LIFE_TEMPERATURE:
                case ViewColorElementEnum.FIBER_PLASTIC_NET_LIFE_TEMPERATURE:
                    _colorMode = DefaultValues.ColorMapModes[ViewColorElement];
                    LegendControl.Init(_title, true, _colorMode, Patch.MapMinValue, Patch.MapMaxValue, DimensionalFigureEnum.DEFAULT);
                    break;
                case ViewColorElementEnum.INCLUSION_FORCES:
                case ViewColorElementEnum.INCLUSION_OFFSET:
                case ViewColorElementEnum.INCLUSION_CAPACITY:
                case ViewColorElementEnum.INCLUSION_PHASE:
                    _colorMode = DefaultValues.ColorMapModes[ViewColorElement];
                    LegendControl.Init(_title, true, _colorMode, Patch.MapMinValue, Patch.MapMaxValue, DimensionalFigureEnum.FORZA_SPORGENTE);
                    break;
                case ViewColorElementEnum.STRUCTURE_REINFORCED_CONCRETE_SOLUTE_YALUE:
                    _colorMode = DefaultValues.ColorMapModes[ViewColorElement];
                    LegendControl.Init(_title, true, _colorMode, Patch.MapMinValue, Patch.MapMaxValue, DimensionalFigureEnum.BUILDING);
                    break;
                case ViewColorElementEnum.FRAMES_MAX_RELATIVE_DISPLACEMENTS:
                case ViewColorElementEnum.ARCH_MAX_RELATIVE_DISPLACEMENTS:
                case ViewColorElementEnum.BARREL_VAULT_MAX_RELATIVE_DISPLACEMENTS:
                case ViewColorElementEnum.PANELS_MAX_RELATIVE_DISPLACEMENTS:
                    _colorMode = DefaultValues.ColorMapModes[ViewColorElement];
                    LegendControl.Init(_title, true, _colorMode, Patch.MapMinValue, Patch.MapMaxValue, DimensionalFigureEnum.TRAVI_3D);
                    break;
                case ViewColorElementEnum.BRIDGE_STEEL_PIERS_SFORZO_ASSIALE_COMPRESSIONE_INSTABILITY_SLENDERNESS_RATIO:
                    _colorMode = DefaultValues.ColorMapModes[ViewColorElement];
                    LegendControl.Init(_title, true, _colorMode, Patch.MapMinValue, Patch.MapMaxValue, DimensionalFigureEnum.DEFAULT);
                    break;
                case ViewColorElementEnum.RST_CONES_LEVEL_REINFORCED_CONCRETE:
                    _colorMode = DefaultValues.ColorMapModes[ViewColorElement];
                    LegendControl.Init(_title, true, _colorMode, Patch.MapMinValue, Patch.MapMaxValue, DimensionalFigureEnum.FORZA_SPORGENTE);
                    break;
                case ViewColorElementEnum.INTERACTION_DIAGRAM_SAFETY_LEVEL:
                    _colorMode = DefaultValues.ColorMapModes[ViewColorElement];
                    LegendControl.Init(_title, true, _colorMode, Patch.MapMinValue, Patch.MapMaxValue, DimensionalFigureEnum.PILASTRO_3D);
                    break;
                case ViewColorElementEnum.INTERACTION_DIAGRAM_TENSION_STATE:
                    _colorMode = DefaultValues.ColorMapModes[ViewColorElement];
                    LegendControl.Init(_title, true, _colorMode, Patch.MapMinValue, Patch.MapMaxValue, DimensionalFigureEnum.DEFAULT);
                    break;
                case ViewColorElementEnum.BRIDGE_RC_PIERS_TRAZIONE_FLESSIONE_TENSO_TENSIONALE_STATE:
                    _colorMode = DefaultValues.ColorMapModes[ViewColorElement];
                    LegendControl.Init(_title, true, _colorMode, Patch.MapMinValue, Patch.MapMaxValue, DimensionalFigureEnum.TRAVI_3D);
                    break;
                case ViewColorElementEnum.INTERACTION_DIAGRAM_DUCTILITY_STATE:
                    _colorMode = DefaultValues.ColorMapModes[ViewColorElement];
                    // This type gets a colour mode but no range or figure. The second switch
                    // returns for it, so this call does not enable the expander.
                    LegendControl.Init(_title, true, _colorMode);
                    break;
                
                default:
                    // Any other type gets a titled legend with no colour scale. Its entries, if
                    // any, come from the second switch, and _colorMode stays Histra.
                    LegendControl.Init(_title, false);
                    break;
            }

            // MBS, spring and element purpose views add an entry for unloaded elements, in the
            // drawer's colour, ahead of the template entries. SEZ_PURPOSE does not.
            if (ViewColorElement == ViewColorElementEnum.MBS_PURPOSE || ViewColorElement == ViewColorElementEnum.SPRING_PURPOSE || ViewColorElement == ViewColorElementEnum.ELEMENTS_PURPOSE) LegendControl.AddItem("Unloaded elements", CustomConverter.ConvertXNAColorToString(ModelDrawer.ColorUnloadedElement));

            // Second stage: adds the legend entries. For colour-map cases it repeats a figure
            // type, takes the range from maximum to minimum, and adds a count of 6 and a format
            // string.
            switch (ViewColorElement)
            {
                case ViewColorElementEnum.STRESS_STRAIN:
                case ViewColorElementEnum.ELEMENT_ELONGATION:
                    // Eight fixed phases, all labelled for push-over results.
                    LegendControl.AddItem(PhaseEnum.ELASTIC, ResponseTypeEnum.PUSH_OVER);
                    LegendControl.AddItem(PhaseEnum.ELASTIC_PLASTIC, ResponseTypeEnum.PUSH_OVER);
                    LegendControl.AddItem(PhaseEnum.FIBER_DECOMPRESSED, ResponseTypeEnum.PUSH_OVER);
                    LegendControl.AddItem(PhaseEnum.FIBER_WITHOUT_ADDITION, ResponseTypeEnum.PUSH_OVER);
                    LegendControl.AddItem(PhaseEnum.FIBER_WITH_ADDITION, ResponseTypeEnum.PUSH_OVER);
                    LegendControl.AddItem(PhaseEnum.FIBER_CRUSHING, ResponseTypeEnum.PUSH_OVER);
                    LegendControl.AddItem(PhaseEnum.PLASTIC_FIBER_FATIGUE_FAILURE, ResponseTypeEnum.PUSH_OVER);
                    LegendControl.AddItem(PhaseEnum.RISK_OF_FAILURE, ResponseTypeEnum.PUSH_OVER);
                    break;
                case ViewColorElementEnum.SPRING_FORCES:
                case ViewColorElementEnum.SPRING_OFFSET:
                case ViewColorElementEnum.SPRING_CAPACITY:
                case ViewColorElementEnum.SPRING_PHASE:
                    // Lists every PhaseEnum value except the four fiber phases, with labels and
                    // colours for INCREMENTAL_2D responses. Each enum name is converted back to
                    // its value before the test.
                    foreach (string _phaseName in Enum.GetNames(typeof(PhaseEnum)))
                    {
                        PhaseEnum _phase = CustomConverter.StringToEnum<PhaseEnum>(_phaseName);
                        if (_phase == PhaseEnum.FIBER_CRUSHING || _phase == PhaseEnum.FIBER_WITHOUT_ADDITION || _phase == PhaseEnum.FIBER_WITH_ADDITION || _phase == PhaseEnum.FIBER_DECOMPRESSED) continue;

                        LegendControl.AddItem(
                            CustomConverter.GetSpringPhaseEnumToString(_phase, ResponseTypeEnum.INCREMENTAL_2D),
                            CustomConverter.GetXNAColorNameFromSpringPhaseEnum(_phase, ResponseTypeEnum.INCREMENTAL_2D)
                            );
                    }
                    break;
                case ViewColorElementEnum.SEZ_PURPOSE:
                case ViewColorElementEnum.MBS_PURPOSE:
                case ViewColorElementEnum.SPRING_PURPOSE:
                case ViewColorElementEnum.ELEMENTS_PURPOSE:
                    // The inner switch filters templates. A break leaves the inner switch and
                    // reaches AddItem, while continue skips to the next template. SEZ_PURPOSE
                    // accepts any purpose in the SEZIONE group; the others accept one exact
                    // purpose type.
                    foreach (Objects.Template.TemplateBase item in Collections.Templates.Values)
                    {
                        switch (ViewColorElement)
                        {
                            case ViewColorElementEnum.SEZ_PURPOSE:
                                if (PurposeTypeManager.SamePurposeTypeGroup(item.PurposeType, PurposeTypeEnum.SEZIONE)) break;
                                continue;
                            case ViewColorElementEnum.MBS_PURPOSE:
                                if (item.PurposeType == PurposeTypeEnum.ELEMENTO_MBS) break;
                                continue;
                            case ViewColorElementEnum.SPRING_PURPOSE:
                                if (item.PurposeType == PurposeTypeEnum.ELEMENTO_SPRING) break;
                                continue;
                            case ViewColorElementEnum.ELEMENTS_PURPOSE:
                                if (item.PurposeType == PurposeTypeEnum.ELEMENTO) break;
                                continue;
                            default:
                                continue;
                        }
                        LegendControl.AddItem(item.Name, item.Color);
                    }
                    break;
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_SICUREZZA_ELASTICO_CALCESTRUZZO:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_SICUREZZA_ELASTICO_CALCESTRUZZO_VC:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_SICUREZZA_ELASTICO_ACCIAIO:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_SICUREZZA_ELASTICO_ACCIAIO_VC:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_SICUREZZA_ELASTICO_FRP:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_SICUREZZA_ELASTICO_FRP_VC:
                    // F3, F6 and E6 match the .NET numeric formats: fixed-point with 3 or 6
                    // decimals, or exponential with 6 decimals. The same pattern repeats below
                    // with different figures and formats.
                    LegendControl.InitColorMap(Patch.MapMaxValue, Patch.MapMinValue, DimensionalFigureEnum.TRAVI_3D, _colorMode, 6, "F3");
                    break;
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_SICUREZZA_STATICO_CALCESTRUZZO:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_SICUREZZA_STATICO_CALCESTRUZZO_VC:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_SICUREZZA_STATICO_ACCIAIO:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_SICUREZZA_STATICO_ACCIAIO_VC:
                    LegendControl.InitColorMap(Patch.MapMaxValue, Patch.MapMinValue, DimensionalFigureEnum.DEFAULT, _colorMode, 6, "F3");
                    break;
                case ViewColorElementEnum.STRUCTURE_VERIFICATION_LIVELLO_SICUREZZA:
                case ViewColorElementEnum.STRUCTURE_VERIFICATION_LIVELLO_SICUREZZA_FONDAZIONE:
                case ViewColorElementEnum.STRUCTURE_VERIFICATION_SPOSTAMENTI_ORIZZONTALI:
                case ViewColorElementEnum.STRUCTURE_VERIFICATION_SPOSTAMENTI_VERTICALI:
                case ViewColorElementEnum.BRIDGE_PIERS_ELASTIC_SAFETY_LOAD_LEVEL_SLS:
                case ViewColorElementEnum.BRIDGE_PIERS_ELASTIC_SAFETY_LOAD_LEVEL_CM:
                    LegendControl.InitColorMap(Patch.MapMaxValue, Patch.MapMinValue, DimensionalFigureEnum.PILASTRO_3D, _colorMode, 6, "F3");
                    break;
                case ViewColorElementEnum.STRUCTURE_VERIFICATION_LIVELLO_SICUREZZA_ELASTICO:
                case ViewColorElementEnum.STRUCTURE_VERIFICATION_LIVELLO_SICUREZZA_SLD:
                    LegendControl.InitColorMap(Patch.MapMaxValue, Patch.MapMinValue, DimensionalFigureEnum.DEFAULT, _colorMode, 6, "F3");
                    break;
                case ViewColorElementEnum.STRUCTURE_VERIFICATION_LIVELLO_SICUREZZA_STATICO:
                case ViewColorElementEnum.STRUCTURE_VERIFICATION_LIVELLO_SICUREZZA_SLU:
                case ViewColorElementEnum.BRIDGE_PIERS_DISPLACEMENTS:
                case ViewColorElementEnum.BRIDGE_PIERS_CM:
                    LegendControl.InitColorMap(Patch.MapMaxValue, Patch.MapMinValue, DimensionalFigureEnum.PILASTRO_PLASTICO, _colorMode, 6, "F3");
                    break;
                case ViewColorElementEnum.BRIDGE_RC_PIERS_VRD_TAGLIO_ELASTIC_SAFETY_LOAD_LEVEL:
                case ViewColorElementEnum.BRIDGE_RC_PIERS_VRD_TAGLIO_ELASTIC_SAFETY_LOAD_LEVEL_PLASTIC_HINGES:
                case ViewColorElementEnum.BRIDGE_RC_PIERS_MRD_FLESSIONE_DEFORMATION_LIMIT:
                case ViewColorElementEnum.BRIDGE_RC_PIERS_MRD_FLESSIONE_PLASTIC_HINGE_ROTATION:
                case ViewColorElementEnum.BRIDGE_RC_PIERS_LOCAL_DEFORMABILITY_LEVEL:
                case ViewColorElementEnum.BRIDGE_RC_PIERS_LOCAL_DEFORMABILITY_PLASTIC_HINGES_ROTATION:
                case ViewColorElementEnum.ELEMENTS_VERIFICATION_STRUCTURAL_DAMAGE_STATE_SLV:
                case ViewColorElementEnum.ELEMENTS_VERIFICATION_STRUCTURAL_DAMAGE_STATE_SLV_VC:
                case ViewColorElementEnum.ELEMENTS_VERIFICATION_STRUCTURAL_DAMAGE_STATE_SLD:
                case ViewColorElementEnum.ELEMENTS_VERIFICATION_STRUCTURAL_DAMAGE_STATE_SLD_VC:
                    // These bridge and damage-state types use six decimals instead of three.
                    LegendControl.InitColorMap(Patch.MapMaxValue, Patch.MapMinValue, DimensionalFigureEnum.DEFAULT, _colorMode, 6, "F6");
                    break;
                case ViewColorElementEnum.SEZ_VERIFICATION_DUCTILITY_CLASS_CONCRETE:
                case ViewColorElementEnum.SEZ_VERIFICATION_DUCTILITY_CLASS_CONCRETE_VC:
                case ViewColorElementEnum.SEZ_VERIFICATION_DUCTILITY_CLASS_STEEL:
                case ViewColorElementEnum.SEZ_VERIFICATION_DUCTILITY_CLASS_STEEL_VC:
                    LegendControl.InitColorMap(Patch.MapMaxValue, Patch.MapMinValue, DimensionalFigureEnum.INFINITO, _colorMode, 6, "E6");
                    break;
                case ViewColorElementEnum.SEZ_VERIFICATION_ULTIMATE_STRAIN_CONCRETE:
                case ViewColorElementEnum.SEZ_VERIFICATION_ULTIMATE_STRAIN_CONCRETE_VC:
                case ViewColorElementEnum.FIBER_PLASTIC_NET_LIFE_TEMPERATURE:
                    LegendControl.InitColorMap(Patch.MapMaxValue, Patch.MapMinValue, DimensionalFigureEnum.DEFAULT, _colorMode, 6, "E6");
                    break;
                case ViewColorElementEnum.SEZ_VERIFICATION_ULTIMATE_STRAIN_STEEL:
                case ViewColorElementEnum.SEZ_VERIFICATION_ULTIMATE_STRAIN_STEEL_VC:
                case ViewColorElementEnum.FIBER_ELASTIC_NET_LIFE_TEMPERATURE:
                    LegendControl.InitColorMap(Patch.MapMaxValue, Patch.MapMinValue, DimensionalFigureEnum.DEFAULT, _colorMode, 6, "E6");
                    break;
                case ViewColorElementEnum.SPRING_ULTIMATE_INTERACTION:
                case ViewColorElementEnum.INCLUSION_ULTIMATE_INTERACTION:
                    LegendControl.InitColorMap(Patch.MapMaxValue, Patch.MapMinValue, DimensionalFigureEnum.DEFAULT, _colorMode, 6, "E6");
                    break;
                case ViewColorElementEnum.SEZ_VERIFICATION_DUTTILITY:
                case ViewColorElementEnum.SEZ_VERIFICATION_DUTTILITY_VC:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_PRESSOFLESSIONE_STATICO_CALCESTRUZZO:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_PRESSOFLESSIONE_STATICO_CALCESTRUZZO_VC:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_WILLIAM_WARNKE_CALCESTRUZZO:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_WILLIAM_WARNKE_CALCESTRUZZO_VC:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_THOMAS_WASHA_CALCESTRUZZO_BIASSIALE:
                case ViewColorElementEnum.SEZ_VERIFICATION_LIVELLO_THOMAS_WASHA_CALCESTRUZZO_BIASSIALE_VC:
                case ViewColorElementEnum.ELASTIC_NET_LIFE_TEMPERATURE:
                case ViewColorElementEnum.PLASTIC_NET_LIFE_TEMPERATURE:
                case ViewColorElementEnum.BRIDGE_STEEL_PIERS_VEd_INSTABILITY_ELASTIC_SAFETY_LOAD_LEVEL:
                    LegendControl.InitColorMap(Patch.MapMaxValue, Patch.MapMinValue, DimensionalFigureEnum.TRAVI_3D, _colorMode, 6, "F6");
                    break;
                case ViewColorElementEnum.INCLUSION_FORCES:
                case ViewColorElementEnum.INCLUSION_OFFSET:
                case ViewColorElementEnum.INCLUSION_CAPACITY:
                case ViewColorElementEnum.INCLUSION_PHASE:
                    LegendControl.InitColorMap(Patch.MapMaxValue, Patch.MapMinValue, DimensionalFigureEnum.FORZA_SPORGENTE, _colorMode, 6, "F3");
                    break;
                case ViewColorElementEnum.STRUCTURE_REINFORCED_CONCRETE_SOLUTE_YALUE:
                    LegendControl.InitColorMap(Patch.MapMaxValue, Patch.MapMinValue, DimensionalFigureEnum.BUILDING, _colorMode, 6, "F3");
                    break;
                case ViewColorElementEnum.BRIDGE_RC_PIERS_TRAZIONE_FLESSIONE_TENSO_TENSIONALE_STATE:
                    LegendControl.InitColorMap(Patch.MapMaxValue, Patch.MapMinValue, DimensionalFigureEnum.TRAVI_3D, _colorMode, 6, "F6");
                    break;
                case ViewColorElementEnum.INTERACTION_DIAGRAM_TENSION_STATE:
                    LegendControl.InitColorMap(Patch.MapMaxValue, Patch.MapMinValue, DimensionalFigureEnum.DEFAULT, _colorMode, 6, "F6");
                    break;
                case ViewColorElementEnum.INTERACTION_DIAGRAM_SAFETY_LEVEL:
                    LegendControl.InitColorMap(Patch.MapMaxValue, Patch.MapMinValue, DimensionalFigureEnum.PILASTRO_3D, _colorMode, 6, "F6");
                    break;
                case ViewColorElementEnum.RST_CONES_LEVEL_REINFORCED_CONCRETE:
                    LegendControl.InitColorMap(Patch.MapMaxValue, Patch.MapMinValue, DimensionalFigureEnum.FORZA_SPORGENTE, _colorMode, 6, "F6");
                    break;
                case ViewColorElementEnum.BRIDGE_STEEL_PIERS_SFORZO_ASSIALE_COMPRESSIONE_INSTABILITY_SLENDERNESS_RATIO:
                    LegendControl.InitColorMap(Patch.MapMaxValue, Patch.MapMinValue, DimensionalFigureEnum.DEFAULT, _colorMode, 6, "F6");
                    break;
                case ViewColorElementEnum.FRAMES_MAX_RELATIVE_DISPLACEMENTS:
                case ViewColorElementEnum.ARCH_MAX_RELATIVE_DISPLACEMENTS:
                case ViewColorElementEnum.BARREL_VAULT_MAX_RELATIVE_DISPLACEMENTS:
                case ViewColorElementEnum.PANELS_MAX_RELATIVE_DISPLACEMENTS:
                    LegendControl.InitColorMap(Patch.MapMaxValue, Patch.MapMinValue, DimensionalFigureEnum.TRAVI_3D, _colorMode, 6, "F6");
                    break;
                case ViewColorElementEnum.MBS_PHASE:
                case ViewColorElementEnum.INTERACTION_DIAGRAM_DUCTILITY_STATE:
                case ViewColorElementEnum.MBS_LIMITS_LINE_ELASTIC:
                case ViewColorElementEnum.MBS_LIMITS_LINE_PREAMPLIFICATION:
                case ViewColorElementEnum.MBS_LIMITS_LINE_AMPLIFICATION_AND_LOCALIZATION:
                case ViewColorElementEnum.MBS_LIMITS_LINE_LIMIT_STATE:
                case ViewColorElementEnum.MBS_LIMITS_LINE_FAILURE:
                case ViewColorElementEnum.MBS_FORCES:
                case ViewColorElementEnum.MBS_OFFSET:
                case ViewColorElementEnum.MBS_CAPACITY:
                case ViewColorElementEnum.BRIDGE_NODES_SIGMA_P_FUSTO_CM:
                case ViewColorElementEnum.BRIDGE_NODES_SIGMA_P_FUSTO_SLV_SLD:
                    // These types, and any type not listed, return before the legend expander is
                    // enabled, leaving it as earlier calls set it.
                    return;
                default:
                    return;
            }

            // Reached only through a break above, so phase, template and colour-map legends are
            // the ones enabled and opened.
            ExpanderLegend.IsExpanded = true;
            ExpanderLegend.IsEnabled = true;
        }

        public void DisposeResponse()
        {
            // Collapses and disables the response expander and disposes its control. ShowResponse
            // later restores the expander state and reinitializes the control.
            ExpanderResponse.IsExpanded = false;
            ExpanderResponse.IsEnabled = false;
            ExpanderResponse.Visibility = Visibility.Collapsed;
            ResponseControl.Dispose();
        }

        public void ShowResponseInSolving()
        {
            // Opens the live response panel and initializes its control. ShowResponse collapses it
            // again through DisposeResponseInSolving.
            this.ExpanderResponseInSolving.IsExpanded = true;
            this.ExpanderResponseInSolving.IsEnabled = true;
            ExpanderResponseInSolving.Visibility = System.Windows.Visibility.Visible;
            this.ResponseControlInSolving.init();
        }

        public void DisposeResponseInSolving()
        {
            this.ExpanderResponseInSolving.IsExpanded = false;
            this.ExpanderResponseInSolving.IsEnabled = false;
            ExpanderResponseInSolving.Visibility = System.Windows.Visibility.Collapsed;
            this.ResponseControlInSolving.Dispose();
        }

        /// <summary>
        /// Funzione che inizializza il controllo per la modifica dei carichi
        /// </summary>
        /// <param name="collections"></param>
        public void UpdateLoad(ref Collections collections, String PathSessionDir)
        {
            // Hands the collections, by reference, and the session directory to the load control's
            // init.
            LoadControl.init(ref collections, PathSessionDir);
        }
        
        /// <summary>
        /// Funzione che imposta la LoadComboConditionControl in base al load condition scelto
        /// </summary>
        /// <param name="IdLoadCondition"></param>
        public void SetLoadConditionView(int IdLoadCondition)
        {
            LoadControl.SetLoadCondition(IdLoadCondition);
        }

        #region Gestione eventi
        /// <summary>
        /// Metodo per inoltrare l'evento relativo alla selezione dei marker
        /// </summary>
        private void FindElements_FindElementsEvent(object sender, IDEcontrols.ToolBarControl.FindElementsControl.FindElementsEventArgs e)
        {
			// The FindElementsEventArgs travel unchanged inside ClickEvent.
			if (ClickEvent != null) { ClickEvent.Invoke(sender, e); }
        }

        private void ResponseControl_AnalysisChanged(object sender, IDEcontrols.ToolBarControl.ResponseControl.AnalysisChangedEventArgs e)
        {
            if (ClickEvent != null) { ClickEvent.Invoke(sender, e); }
        }

        private void ResponseControl_StepChanged(object sender, IDEcontrols.ToolBarControl.ResponseControl.StepChangedEventArgs e)
        {
            // Null arguments mean there is no step, so the panel shrinks to 200 and the legend is
            // hidden. A real step gets 450 pixels only when Software.IsHistraSolver() is true, and
            // 200 otherwise. The null is still forwarded to listeners.
            if (e == null) { ResponseControl.Height = 200; HideLegend(); }
            else if (!Software.IsHistraSolver()) { ResponseControl.Height = 200; }
            else { ResponseControl.Height = 450; }

            if (ClickEvent != null) { ClickEvent.Invoke(sender, e); }
        }

        private void ImageIcon_Click(object sender, RoutedEventArgs e)
        {
            // Attached to MouseLeftButtonDown, so the sender is the ImageIcon itself. Its Tag
            // holds the ModeOfUseEnum set when the panel was filled.
            if (ClickEvent != null) { ClickEvent.Invoke(sender, e); }
        }

        private void animat(object sender, MouseButtonEventArgs e)
        {
        }

        private void buttonEspandi_Click(object sender, RoutedEventArgs e)
        {
            // Expands all six section expanders, and the legend only if it is enabled.
            Espandi(true, true);
        }

        private void buttonCollassa_Click(object sender, RoutedEventArgs e)
        {
            // Collapses the same six expanders and the legend.
            Espandi(false, false);
        }

        private void Espandi(bool legend, bool other)
        {
            // other sets the six section expanders. legend is applied only when the legend
            // expander is enabled, so a legend hidden by HideLegend stays closed.
            // ExpanderResponseInSolving is not touched.
            ExpanderDraw.IsExpanded = other;
            ExpanderDefine.IsExpanded = other;
            ExpanderFindElements.IsExpanded = other;
            ExpanderLoadView.IsExpanded = other;
            ExpanderResponse.IsExpanded = other;
            ExpanderInput.IsExpanded = other;
            if (ExpanderLegend.IsEnabled) ExpanderLegend.IsExpanded = legend;
        }

        private void EspandiLegend(bool legend)
        {
            // Same enabled check as Espandi, applied to the legend alone.
            if (ExpanderLegend.IsEnabled) ExpanderLegend.IsExpanded = legend;
        }

        #endregion

        private void FindElements_FindElementsSelectedEvent(object sender, IDEcontrols.ToolBarControl.FindElementsControl.FindElementsSelectedEventArgs e)
        {
            if (ClickEvent != null) { ClickEvent.Invoke(sender, e); }
        }

        private void SP_exp_Draw_Loaded(object sender, RoutedEventArgs e)
        {
            // Loading of the stack panels also triggers a resize, subject to _suspendEvents.
            SetHeigth();
        }

        private void SP_exp_Define_Loaded(object sender, RoutedEventArgs e)
        {
            SetHeigth();
        }

        private void ExpanderDefine_Loaded(object sender, RoutedEventArgs e)
        {
            SetHeigth();
        }

        internal void SetCoordinateControlPoint(Vector3 point)
        {
            // Coordinates reach CoordinatePoint only while the input expander is open; otherwise
            // the point is dropped.
            if (ExpanderInput.IsExpanded)
                CoordinatePoint.SetPoint(point);
        }

        internal void SetCoordinateControlFirstPoint(Vector3 point)
        {
            // Same rule as SetCoordinateControlPoint, applied to the first point.
            if (ExpanderInput.IsExpanded)
                CoordinatePoint.SetFirstPoint(point);
        }

        private void CoordinatePoint_PointCoord(object sender, PointCoordEventArgs e)
        {
            if (PointCoord != null)
            {
                // Relays the coordinate to the PointCoord subscribers rather than to ClickEvent.
                PointCoord.Invoke(sender, e);
            }
        }

        private void LoadControl_ValueChanged(object sender, EventArgs e)
        {
            // Load edits leave through ClickEvent with their own sender.
            if (ClickEvent != null) { ClickEvent.Invoke(sender, e); }
        }

        private void LegendControl_RefreshEvent(object sender, EventArgs e)
        {
            if (ClickEvent != null) { ClickEvent.Invoke(sender, e); }
        }

        private void LegendControl_ColorModeEvent(object sender, ColorModeEnum colorMode)
        {
            // The chosen mode is saved under the result type last shown. The next ShowLegend for
            // that type reads it in its first switch.
            DefaultValues.ColorMapModes[viewColorElement] = colorMode;
            if (ClickEvent != null) { ClickEvent.Invoke(sender, EventArgs.Empty); }
        }

        private void LegendControl_ExtremeValuesEvent(object sender, LegendControl.ExtremeValuesEventArgs arg)
        {
            LegendItemControl _leg = sender as LegendItemControl;
            // A LegendItemControl sender gets a null Tag, which marks the main legend.
            // LegendControl2's handler tags it "LegendControl2" instead, so listeners can tell the
            // two ranges apart.
            if (_leg != null) _leg.Tag = null;
            if (ClickEvent != null) { ClickEvent.Invoke(sender, arg); }
        }

        private void SliderSlidLinks_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Casts the sender to Slider, so this handler must only be wired to a Slider. The
            // value is stored as a float thickness.
            Interface.ShowSlidResponseThickness = Convert.ToSingle(((Slider)sender).Value);
            if (ClickEvent != null) { ClickEvent.Invoke(sender, EventArgs.Empty); }
        }

        private void LegendControl2_ExtremeValuesEvent(object sender, LegendControl.ExtremeValuesEventArgs arg)
        {
            LegendItemControl _leg = sender as LegendItemControl;
            // Marks the sender as the slid legend before forwarding, so listeners know which range
            // changed.
            if (_leg != null) _leg.Tag = "LegendControl2";
            if (ClickEvent != null) { ClickEvent.Invoke(sender, arg); }
        }

        private void LegendControl2_ColorModeEvent(object sender, ColorModeEnum colorMode)
        {
            // Saved as the single slid colour mode, which ShowLegend passes to both calls on
            // LegendControl2.
            DefaultValues.SlidColorMode = colorMode;
            LegendItemControl _leg = sender as LegendItemControl;
            if (_leg != null) _leg.Tag = "LegendControl2";
            if (ClickEvent != null) { ClickEvent.Invoke(sender, EventArgs.Empty); }
        }
    }
}
