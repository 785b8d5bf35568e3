/*
 * Edits a model's general, building, structure and site properties, its spectral responses and its
 * seismic criteria in a WPF dialog, and plots the spectra on Graph1. The constructor wraps the
 * model's ModelProperty, SpectralResponses and SeismicCriterias in a SeismicVulnerabilityData held
 * in _bk. Init fills the controls from _bk, and the handlers write back into _bk or the objects it
 * holds. Shared handlers find the edited field through the string Tag that Init or
 * updateStructureInfo puts on each control. Combo box and value edits end in Update, which
 * recomputes spectra and criteria and, under the Italian regulation, rebinds the grids and redraws
 * the graph. ButtonOk_Click alone assigns _bk's collections into the model, after its checks pass,
 * and sets _Accepted so closing skips the discard prompt.
 */
using CommonIDEControls;
using CommonIDEControls.CustomStandard;
using IDEcontrols;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using UtilityLibrary.Units;
using Microsoft.Win32;
using System.IO;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using ModelLibrary;
using System.Windows.Input;
using System.Collections.Specialized;
using System.Diagnostics;

namespace WindowsHistra
{
    /// <summary>
    /// Interaction logic for ModelPropertyWindow.xaml
    /// </summary>
    public partial class ModelPropertyWindow : Window
    {
        /// <summary>
        /// The model being edited. ButtonOk_Click reads it to look for existing seismic check
        /// results and then gives it the edited collections.
        /// </summary>
        private Model _model;
        /// <summary>
        /// Holds the edited ModelProperty, SpectralResponses and SeismicCriterias. Controls read
        /// from and write to this object, and its three collections go into _model.Collections only
        /// when OK succeeds.
        /// </summary>
        private SeismicVulnerabilityData _bk;

        /// <summary>
        /// ButtonOk_Click sets this just before closing so Window_Closing skips the confirmation
        /// prompt. While it is false, closing the window asks the user first.
        /// </summary>
        public bool _Accepted;

        /// <summary>
        /// Grid source for the custom spectral responses. UpdateSeismicCriteriaAndGraph rebuilds it
        /// from _bk.SpectralResponses under the Italian regulation. It stays null if that
        /// regulation is never active.
        /// </summary>
        public ObservableCollection<SpectralResponseCustom> MyListSpectralResponseCustom { set; get; }

        /// <summary>
        /// Grid source for the code-based spectral responses, filtered from the same dictionary by
        /// type. The collection holds its own copy of the item list, so adding to it or removing
        /// from it does not touch _bk. Changes must go through the dictionary, followed by a
        /// rebuild.
        /// </summary>
        public ObservableCollection<SpectralResponseITA2018> MyListSpectralResponseITA2018 { set; get; }

        /// <summary>
        /// One list serves as ItemsSource for both DataGridSeismicCriteria and
        /// DataGridSeismicCheck, so both grids show and edit the same SeismicCriteria objects.
        /// </summary>
        public ObservableCollection<SeismicCriteria> MyListSeismicCriteria { set; get; }

        /// <summary>
        /// Data Constructor
        /// </summary>
        public ModelPropertyWindow(Model model)
        {
            // Built before InitializeComponent. The window edits only through _bk, and
            // ButtonOk_Click replaces the model's collections with _bk's.
            _bk = new SeismicVulnerabilityData(model.Collections.ModelProperty, model.Collections.SpectralResponses, model.Collections.SeismicCriterias);
            _model = model;

            InitializeComponent();
        }

        public void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Graph1's own load routine runs explicitly here, before Init sets its titles and
            // legend and before Refresh_Graph1 adds curves.
            Graph1.UserControl_Loaded(sender, e);

            // azioni da inserire solo alla creazione della window
            Init();

            SetSize();

            // First draw of the spectra. It relies on Init having run, because Init sets the axis
            // titles and legend through Graph1.Set and ShowLegend.
            Refresh_Graph1();

        }

        private void SetSize()
        {
            // Specify a size 
            Graph1.SetSize(0, 0);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Without a successful OK the user must confirm. The dialog defaults to No, and
            // answering No cancels the close and leaves the window open.
            if (!_Accepted)
            {
                if (EventLoggerAndDebug.MessageBoxWindow.Show("Do you want to close this window? " +
                    "All changes will be ignored.",
                    UtilityLibrary.Software.NameHiStrA,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question,
                    MessageBoxResult.No) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // When the close goes ahead, the graph curves are cleared and this window's handler is
            // detached from every spectral response in _bk. After that, the response objects no
            // longer call back into the closed window.
            if (!e.Cancel)
            {
                // prima di chiudere la window rimuoviamo i dati eventualmente inseriti nei vari UnitControl
                // altrimenti poi al reload non li toglie
                Graph1.Clear();

                foreach (SpectralResponse sp in _bk.SpectralResponses.Values)
                {
                    sp.IsModifiedEvent -= SpectralResponse_IsModifiedEvent;
                }
            }
        }

        private void Init()
        {
            // icona
            this.Icon = ResourcesManager.ImageHelper.Icon;

            // titolo
            Title = UtilityLibrary.Software.NameHiStrA + " - Model informations";

            // Without the SV ordering flag the criteria grid starts disabled. Under the Italian
            // regulation, the later assignment from SeismicCriteriaDefault sets IsEnabled again
            // and takes over.
            if (!UtilityLibrary.Ordering.SV) DataGridSeismicCriteria.IsEnabled = false;

            #region Init Regulation (Code)

            // Each Tag set here is the key that the shared TextBox, ComboBox and UnitsControl
            // handlers switch on. An untagged text box is ignored, while an untagged combo box or
            // units control reaches the default branch and shows a message.
            ComboBoxCode.Tag = "ComboBoxCode";

            // Maps the regulation to ComboBoxCode positions: ItalianNTC18 is index 0 and NZS1170_5
            // is index 1. Custom leaves the current selection untouched. ComboBox_SelectionChanged
            // applies the reverse mapping.
            switch (_bk.ModelProperty.BuildingInfo.Regulation)
            {
                case UtilityLibrary.Tipi.RegulationEnum.ItalianNTC18:
                    ComboBoxCode.SelectedIndex = 0;
                    break;

                case UtilityLibrary.Tipi.RegulationEnum.NZS1170_5:
                    ComboBoxCode.SelectedIndex = 1;
                    break;

                case UtilityLibrary.Tipi.RegulationEnum.Custom:
                    break;
            }

            #endregion Init Regulation (Code)

            #region Init User Info

            TextBoxUserName.Tag = "TextBoxUserName";
            TextBoxUserSociety.Tag = "TextBoxUserSociety";
            TextBoxUserCountry.Tag = "TextBoxUserCountry";
            TextBoxUserRegion.Tag = "TextBoxUserRegion";
            TextBoxUserProvince.Tag = "TextBoxUserProvince";
            TextBoxUserCity.Tag = "TextBoxUserCity";
            TextBoxUserAddress.Tag = "TextBoxUserAddress";
            TextBoxUserCAP.Tag = "TextBoxUserCAP";
            TextBoxUserEmail.Tag = "TextBoxUserEmail";
            TextBoxUserTelephone.Tag = "TextBoxUserTelephone";

            // User fields are copied as plain strings. TextBox_TextChanged writes each change back
            // into GeneralInfo under the same Tag names.
            TextBoxUserName.Text = _bk.ModelProperty.GeneralInfo.Author;
            TextBoxUserSociety.Text = _bk.ModelProperty.GeneralInfo.Society;
            TextBoxUserCountry.Text = _bk.ModelProperty.GeneralInfo.Country;
            TextBoxUserRegion.Text = _bk.ModelProperty.GeneralInfo.Region;
            TextBoxUserProvince.Text = _bk.ModelProperty.GeneralInfo.Province;
            TextBoxUserCity.Text = _bk.ModelProperty.GeneralInfo.City;
            TextBoxUserAddress.Text = _bk.ModelProperty.GeneralInfo.Address;
            TextBoxUserCAP.Text = _bk.ModelProperty.GeneralInfo.CAP;
            TextBoxUserEmail.Text = _bk.ModelProperty.GeneralInfo.Email;
            TextBoxUserTelephone.Text = _bk.ModelProperty.GeneralInfo.Tel;

            #endregion Init User Info

            #region Init Building Info

            TextBoxBuildingName.Tag = "TextBoxBuildingName";
            TextBoxBuildingOwner.Tag = "TextBoxBuildingOwner";


            TextBoxBuildingName.Text = _bk.ModelProperty.BuildingInfo.Name;
            TextBoxBuildingOwner.Text = _bk.ModelProperty.BuildingInfo.Owner;

            ComboBoxCoordReferenceSystem.Tag = "ComboBoxCoordReferenceSystem";
            TextBoxBuildingCountry.Tag = "TextBoxBuildingCountry";
            TextBoxBuildingRegion.Tag = "TextBoxBuildingRegion";
            TextBoxBuildingProvince.Tag = "TextBoxBuildingProvince";
            TextBoxBuildingCity.Tag = "TextBoxBuildingCity";
            TextBoxBuildingAddress.Tag = "TextBoxBuildingAddress";
            TextBoxBuildingCAP.Tag = "TextBoxBuildingCAP";
            UnitsControlBuildingLatitude.Tag = "UnitsControlBuildingLatitude";
            UnitsControlBuildingintitude.Tag = "UnitsControlBuildingintitude";
            TextBoxBuildingNotes.Tag = "TextBoxBuildingNotes";
            CheckBoxAutomaticCoordinate.Tag = "CheckBoxAutomaticCoordinate";


            // The datum enum value is used directly as the combo index, so the combo items must
            // follow the enum order. ComboBox_SelectionChanged casts back the same way.
            ComboBoxCoordReferenceSystem.SelectedIndex = (int)_bk.ModelProperty.BuildingInfo.Datum;
            TextBoxBuildingCountry.Text = _bk.ModelProperty.BuildingInfo.Country;
            TextBoxBuildingRegion.Text = _bk.ModelProperty.BuildingInfo.Region;
            TextBoxBuildingProvince.Text = _bk.ModelProperty.BuildingInfo.Province;
            TextBoxBuildingCity.Text = _bk.ModelProperty.BuildingInfo.City;
            TextBoxBuildingAddress.Text = _bk.ModelProperty.BuildingInfo.Address;
            TextBoxBuildingCAP.Text = _bk.ModelProperty.BuildingInfo.CAP;
            UnitsControlBuildingLatitude.Value = _bk.ModelProperty.BuildingInfo.Latitude;
            UnitsControlBuildingintitude.Value = _bk.ModelProperty.BuildingInfo.Longitude;
            TextBoxBuildingNotes.Text = _bk.ModelProperty.BuildingInfo.Notes;
            CheckBoxAutomaticCoordinate.IsChecked = _bk.ModelProperty.BuildingInfo.AutoCoordinates;

            InitComboBoxBuildingCountry();

            #endregion Init Building Info

            #region Init Structure Info

            ComboBoxStructureType.Tag = "ComboBoxStructureType";
            ComboBoxStructureTypology.Tag = "ComboBoxStructureTypology";
            ComboBoxStructureLC.Tag = "ComboBoxStructureLC";
            ComboBoxTypeOfBuilding.Tag = "ComboBoxTypeOfBuilding";
            ComboBoxStructureClasseUso.Tag = "ComboBoxStructureClasseUso";
            UnitsControldamping.Tag = "UnitsControldamping";

            // ExistingBuilding true selects index 0 and false selects index 1, matching the
            // ComboBoxStructureType case in ComboBox_SelectionChanged.
            ComboBoxStructureType.SelectedIndex = (_bk.ModelProperty.BuildingInfo.ExistingBuilding) ? 0 : 1;

            ComboBoxStructureTypology.SelectedIndex = (int)_bk.ModelProperty.BuildingInfo.StructureTypology;
            // Combo indices are one lower than the LC enum values. An LC of 2 shows index 1, and
            // ComboBox_SelectionChanged adds 1 back when the user picks a level.
            ComboBoxStructureLC.SelectedIndex = (int)_bk.ModelProperty.BuildingInfo.LC - 1;
            ComboBoxTypeOfBuilding.SelectedIndex = (int)_bk.ModelProperty.VitaUtile.TipoDiCostruzione;
            ComboBoxStructureClasseUso.SelectedIndex = (int)_bk.ModelProperty.VitaUtile.ClasseDiUso;
            // Fills the derived service-life fields. It also sets the UnitsControlVitaNominale
            // Tag, which Init does not set itself, so this call must come before that control's
            // edits can be routed.
            updateStructureInfo();
            UnitsControldamping.Value = _bk.ModelProperty.BuildingInfo.Damping;

            #endregion Init Structure Info

            #region Init Site Info

            ComboBoxSiteAreaContext.Tag = "ComboBoxSiteAreaContext";
            ComboBoxSiteSoilType.Tag = "ComboBoxSiteSoilType";
            ComboBoxSiteTopographicType.Tag = "ComboBoxSiteTopographicType";
            UnitsControlSoilSlopeHeight.Tag = "UnitsControlSoilSlopeHeight";
            UnitsControlSoilSlopeLevel.Tag = "UnitsControlSoilSlopeLevel";

            // The soil and area enums map directly onto combo positions, so each combo's items
            // must stay in enum order.
            ComboBoxSiteAreaContext.SelectedIndex = (int)_bk.ModelProperty.Soil.AreaContext;
            ComboBoxSiteSoilType.SelectedIndex = (int)_bk.ModelProperty.Soil.CatSuolo;
            ComboBoxSiteTopographicType.SelectedIndex = (int)_bk.ModelProperty.Soil.CatTopo;
            UnitsControlSoilSlopeHeight.Value = _bk.ModelProperty.Soil.SlopeHeight;
            UnitsControlSoilSlopeLevel.Value = _bk.ModelProperty.Soil.SlopeLevel;


            // Runs Visibility, recomputes spectra and criteria, and rebinds the grids before this
            // window subscribes to IsModifiedEvent. Because of that order, the initial recompute
            // does not reach SpectralResponse_IsModifiedEvent.
            Update();

            foreach (SpectralResponse sp in _bk.SpectralResponses.Values)
            {
                sp.IsModifiedEvent += SpectralResponse_IsModifiedEvent;
            }

            foreach (SeismicCriteria sc in _bk.SeismicCriterias.Values)
            {
                // Each criterion receives the full spectral response dictionary from _bk.
                sc.init(_bk.SpectralResponses);
            }

            // The grids are bound only under the Italian regulation. For other regulations the
            // three list properties stay null, and this code gives the grids no ItemsSource.
            if (_bk.ModelProperty.BuildingInfo.Regulation == UtilityLibrary.Tipi.RegulationEnum.ItalianNTC18)
            {
                #region  Check and Spectral Response

                CheckBoxSpectrumResponseITA2018.Tag = "CheckBoxSpectrumResponseITA2018";
                DataGridSpectralResponseITA2018.Tag = "DataGridSpectrumResponseITA2018";
                CheckBoxSpectrumResponseITA2018.IsChecked = _bk.ModelProperty.RegulationSpectralResponseCustom;



                // The criteria check box shows the inverse of SeismicCriteriaDefault: checked
                // means custom criteria, which matches CheckBoxSeismicCriteria_Checked.
                CheckBoxSeismicCriteria.IsChecked = !(_bk.ModelProperty.SeismicCriteriaDefault);
                CheckBoxSeismicCheck.IsChecked = _bk.ModelProperty.RegulationCheckCustom;

             

                // The ITA2018 and custom lists are split out of one dictionary by runtime type. A
                // response of neither type appears in no grid, but Refresh_Graph1 still plots it
                // because it walks every value.
                var query = from x in _bk.SpectralResponses.Values
                            where x is SpectralResponseITA2018
                            select x as SpectralResponseITA2018;

                MyListSpectralResponseITA2018 = new ObservableCollection<SpectralResponseITA2018>(query);
                MyListSpectralResponseITA2018.CollectionChanged += MyListSpectralResponseITA2018_CollectionChanged;
                DataGridSpectralResponseITA2018.ItemsSource = MyListSpectralResponseITA2018;

                var query1 = from x in _bk.SpectralResponses.Values
                             where x is SpectralResponseCustom
                             select x as SpectralResponseCustom;

                MyListSpectralResponseCustom = new ObservableCollection<SpectralResponseCustom>(query1);
                DataGridSpectralResponseCustom.ItemsSource = MyListSpectralResponseCustom;

                var query2 = from x in _bk.SeismicCriterias.Values
                             select x;

                MyListSeismicCriteria = new ObservableCollection<SeismicCriteria>(query2);

                DataGridSeismicCriteria.ItemsSource = MyListSeismicCriteria;
                // Both grids share MyListSeismicCriteria, so an edit made through the check grid
                // is on the same object the criteria grid shows.
                DataGridSeismicCheck.ItemsSource = MyListSeismicCriteria;

                // Grid enablement mirrors the two flags. Criteria are editable only when defaults
                // are off, and checks are editable only when custom checks are on.
                DataGridSeismicCriteria.IsEnabled = !(_bk.ModelProperty.SeismicCriteriaDefault);
                DataGridSeismicCheck.IsEnabled = _bk.ModelProperty.RegulationCheckCustom;




                #endregion Check and Spectral Response
            }

            #endregion Init Site Info

            #region IDE Init

            // Initial axis setup with a time-based X title. Refresh_Graph1 replaces both titles
            // for the selected plot mode on every redraw.
            Graph1.Set("",
                    "T [" + UtilityLibrary.Units.UnitsManagement.UnitSetDefault.GetSymbol(UtilityLibrary.Tipi.DimensionalFigureEnum.Time) + "]",
                    "A=Sa/g",
                    "", UtilityLibrary.Tipi.DimensionalFigureEnum.Displacement, UtilityLibrary.Tipi.DimensionalFigureEnum.Displacement, false, false, false, false);

            Graph1.ShowLegend(true);
            #endregion IDE Init

        }

        #region Event

        private void SpectralResponse_IsModifiedEvent(object sender, bool e)
        {
            // A response's modification only propagates while custom editing of the code spectra
            // is on. The event's bool becomes Update's updSpectrum, so false skips recomputing the
            // spectra and only refreshes criteria, grids and graph.
            if (_bk.ModelProperty.BuildingInfo.RegulationSpectralResponseCustom)
            {
                Update(e);
            }
        }

        #endregion

        private void MyListSpectralResponseITA2018_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        private void InitComboBoxBuildingCountry()
        {
        }

        public void CaptureSpectrumGraph(double w, double h)
        {
            // questa e' una operazione fisica che salva la window su file immagine, quindi non va in conflitto col performance


            // creo le curve aggionate nella 
            Refresh_Graph1(true);

            // The preceding Refresh_Graph1(true) bypasses the IsLoaded guard, so the curves are
            // current even for a window that was never shown. The graph is then sized to w by h
            // for the image.
            Graph1.SetSize(w, h);



            // NOTE as written in the software description and analyiss the images needs to be burned on disk insite the %appdata% folder
            // we need to burn it on disk, next time we call this method it would be updated with the new data
                string reportDirectory = Model.GetImagesReportDir();
                // The directory string is joined to the file name without a separator, so
                // GetImagesReportDir must return a path that already ends in one. The same file
                // name is written again on each call.
                if (!Directory.Exists(reportDirectory)) Directory.CreateDirectory(reportDirectory);
                Graph1.CaptureImage(reportDirectory + "spectrumgraph.png", true);
        }

        /// <summary>
        /// Redraws Graph1
        /// </summary>
        private void Refresh_Graph1(bool fromreport = false)
        {
            // Skipped until the window is loaded. CaptureSpectrumGraph passes fromreport to force
            // the draw anyway.
            if (!IsLoaded && !fromreport) return;

            // prima di refreshare puliamo Graph1
            Graph1.Clear();

            // The plot mode comes from ComboBoxSpectralResponse. Index 0 plots against period T
            // with A=Sa/g, and index 2 plots displacement against acceleration in the default unit
            // set. Any other index plots both quantities normalized by g.
            if (ComboBoxSpectralResponse.SelectedIndex == 0)
            {
                Graph1.SetXLabel("T [" + UtilityLibrary.Units.UnitsManagement.UnitSetDefault.GetSymbol(UtilityLibrary.Tipi.DimensionalFigureEnum.Time) + "]",
                    UtilityLibrary.Tipi.DimensionalFigureEnum.Time);

                Graph1.SetYLabel("A=Sa/g", UtilityLibrary.Tipi.DimensionalFigureEnum.Pure);
                // For index 0, the final SetAxisLimits call after the curves are drawn replaces
                // these limits.
                Graph1.ExtremeValues(out double xMin, out double xMax, out double yMin, out double yMax);
                Graph1.SetAxisLimits(true, false, xMin, xMax, yMin, yMax * 1.05);
            }
            else if (ComboBoxSpectralResponse.SelectedIndex == 2)
            {
                Graph1.SetXLabel("D=Sd [" + UtilityLibrary.Units.UnitsManagement.UnitSetDefault.GetSymbol(UtilityLibrary.Tipi.DimensionalFigureEnum.Displacement) + "]",
                    UtilityLibrary.Tipi.DimensionalFigureEnum.Displacement);

                Graph1.SetYLabel("A=Sa [" + UtilityLibrary.Units.UnitsManagement.UnitSetDefault.GetSymbol(UtilityLibrary.Tipi.DimensionalFigureEnum.Acceleration) + "]",
                    UtilityLibrary.Tipi.DimensionalFigureEnum.Acceleration);
            }
            else
            {
                Graph1.SetXLabel("D=Sd/g",
                   UtilityLibrary.Tipi.DimensionalFigureEnum.Pure);

                Graph1.SetYLabel("A=Sa/g", UtilityLibrary.Tipi.DimensionalFigureEnum.Pure);
            }

            // sospendo la redraw
            Graph1.SuspendEvents = true;

            System.Drawing.Color col;
            int i = 0;
            double[] xx = null;
            double[] yy = null;

            // max_val tracks the largest value of the second data array across all curves and sets
            // the upper axis limit. With no responses it stays 0.
            double max_val = 0;
            foreach (SpectralResponse sp in _bk.SpectralResponses.Values)
            {
                // Each mode fills yy and xx by reference from the response. The period plot uses
                // GetData, index 2 uses GetAdsrData with the default unit set, and any other index
                // uses GetAdsrData normalized with no unit set.
                if (ComboBoxSpectralResponse.SelectedIndex == 0)
                {
                    sp.GetData(ref yy, ref xx);
                }
                else if (ComboBoxSpectralResponse.SelectedIndex == 2)
                {
                    sp.GetAdsrData(ref yy, ref xx, false, UnitsManagement.UnitSetDefault);
                }
                else
                {
                    sp.GetAdsrData(ref yy, ref xx, true, null);
                }
                // Colors cycle through the default palette. With three colors, the fourth curve
                // wraps back to index 0, the fifth gets index 1, and so on.
                if (UtilityLibrary.DefaultValues.Colors.Length == i)
                {
                    i = 0;
                }
                col = UtilityLibrary.DefaultValues.Colors[i++];
                Graph1.AddCurve(yy, xx, col, sp.Name);

                max_val = Math.Max(max_val, xx.Max());
            }

            // ripristino la redraw
            Graph1.SuspendEvents = false;

            // The curves are added with events suspended and then drawn by this one explicit
            // Redraw.
            Graph1.Redraw(this, null);

            // Final limits: in mode 0 one axis spans 0 to 4 and the other spans 0 to 5% above
            // max_val, so a peak of 0.8 gives 0.84. Other modes use 0 to 1 and 0 to max_val.
            if (ComboBoxSpectralResponse.SelectedIndex == 0)
            {
                Graph1.SetAxisLimits(true, false, 0, 4, 0, max_val * 1.05);
            }
            else
            {
                Graph1.SetAxisLimits(false, false, 0, 1, 0, max_val);
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Writes each change straight into GeneralInfo or BuildingInfo, keyed by the sender's
            // Tag. Unlike the ComboBox and UnitsControl handlers, it does not call Update
            // afterwards.
            if (!IsLoaded) return;

            TextBox textBox = (sender as TextBox);

            // An untagged text box gets an empty name, which matches no case, so its text is not
            // stored.
            string name = textBox.Tag as string;
            if (name == null)
            {
                name = "";
            }

            switch (name)
            {
                #region User Info

                case "TextBoxUserName":
                    _bk.ModelProperty.GeneralInfo.Author = textBox.Text;
                    break;

                case "TextBoxUserSociety":
                    _bk.ModelProperty.GeneralInfo.Society = textBox.Text;
                    break;

                case "TextBoxUserCountry":
                    _bk.ModelProperty.GeneralInfo.Country = textBox.Text;
                    break;

                case "TextBoxUserRegion":
                    _bk.ModelProperty.GeneralInfo.Region = textBox.Text;
                    break;

                case "TextBoxUserProvince":
                    _bk.ModelProperty.GeneralInfo.Province = textBox.Text;
                    break;

                case "TextBoxUserCity":
                    _bk.ModelProperty.GeneralInfo.City = textBox.Text;
                    break;

                case "TextBoxUserAddress":
                    _bk.ModelProperty.GeneralInfo.Address = textBox.Text;
                    break;

                case "TextBoxUserCAP":
                    _bk.ModelProperty.GeneralInfo.CAP = textBox.Text;
                    break;

                case "TextBoxUserEmail":
                    _bk.ModelProperty.GeneralInfo.Email = textBox.Text;
                    break;

                case "TextBoxUserTelephone":
                    _bk.ModelProperty.GeneralInfo.Tel = textBox.Text;
                    break;

                #endregion User Info

                #region Building Info

                case "TextBoxBuildingName":
                    _bk.ModelProperty.BuildingInfo.Name = textBox.Text;
                    break;

                case "TextBoxBuildingOwner":
                    _bk.ModelProperty.BuildingInfo.Owner = textBox.Text;
                    break;

                case "TextBoxBuildingCountry":
                    _bk.ModelProperty.BuildingInfo.Country = textBox.Text;
                    break;

                case "TextBoxBuildingRegion":
                    _bk.ModelProperty.BuildingInfo.Region = textBox.Text;
                    break;

                case "TextBoxBuildingProvince":
                    _bk.ModelProperty.BuildingInfo.Province = textBox.Text;
                    break;

                case "TextBoxBuildingCity":
                    _bk.ModelProperty.BuildingInfo.City = textBox.Text;
                    break;

                case "TextBoxBuildingAddress":
                    _bk.ModelProperty.BuildingInfo.Address = textBox.Text;
                    break;

                case "TextBoxBuildingCAP":
                    _bk.ModelProperty.BuildingInfo.CAP = textBox.Text;
                    break;

                case "TextBoxBuildingNotes":
                    _bk.ModelProperty.BuildingInfo.Notes = textBox.Text;
                    break;

                    #endregion Building Info
            }
        }

        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!IsLoaded) return;

            // Enter triggers the same GetLocation step that leaving a building location field
            // does.
            if (e.Key == Key.Return)
            {
                GetLocation();
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!IsLoaded) return;

            string name = (sender as TextBox).Tag as string;
            if (name == null)
            {
                name = "";
            }

            // When focus leaves, only the building country, region, province, city and address
            // fields call GetLocation. The other tagged cases do nothing.
            switch (name)
            {
                #region User Info

                case "TextBoxUserName":
                    break;

                case "TextBoxUserSociety":
                    break;

                case "TextBoxUserCountry":
                    break;

                case "TextBoxUserRegion":
                    break;

                case "TextBoxUserProvince":
                    break;

                case "TextBoxUserCity":
                    break;

                case "TextBoxUserAddress":
                    break;

                case "TextBoxUserCAP":
                    break;

                case "TextBoxUserEmail":
                    break;

                case "TextBoxUserTelephone":
                    break;

                #endregion User Info

                #region Building Info

                case "TextBoxBuildingName":
                    break;

                case "TextBoxBuildingOwner":
                    break;

                case "TextBoxBuildingCountry":
                    GetLocation();
                    break;

                case "TextBoxBuildingRegion":
                    GetLocation();
                    break;

                case "TextBoxBuildingProvince":
                    GetLocation();
                    break;

                case "TextBoxBuildingCity":
                    GetLocation();
                    break;

                case "TextBoxBuildingAddress":
                    GetLocation();
                    break;

                case "TextBoxBuildingCAP":
                    break;

                case "TextBoxBuildingNotes":
                    break;

                    #endregion Building Info
            }
        }

        private void GetAddress()
        {
            if (!IsLoaded) return;
            // Needs automatic coordinates to be checked. The coordinates come from the two
            // UnitsControls, not from _bk.
            if (!(bool)CheckBoxAutomaticCoordinate.IsChecked) return;

            float latitude = UnitsControlBuildingLatitude.Value;
            float longitude = UnitsControlBuildingintitude.Value;

            string postalCode = null;
            string cityName = null;
            string provinceName = null;
            string countryName = null;

            // The reverse lookup fills the four strings by reference from latitude and longitude.
            // Only provinceName is used below.
            UtilityLibrary.Localization.GetAddress(ref postalCode, ref cityName, ref provinceName, ref countryName, latitude, longitude);

            // A province name that matches one of the listed islands sets Location to Islands,
            // with LocationIndex 0 to 7 following the order of the checks. Any other name leaves
            // Location and LocationIndex unchanged.
            if (provinceName == "Arcipelago Toscano")
            {
                _bk.ModelProperty.BuildingInfo.Location = SpectralResponseITA2018.LocationITA18Enum.Islands;
                _bk.ModelProperty.BuildingInfo.LocationIndex = 0;
            }
            else if (provinceName == "Isole Egadi")
            {
                _bk.ModelProperty.BuildingInfo.Location = SpectralResponseITA2018.LocationITA18Enum.Islands;
                _bk.ModelProperty.BuildingInfo.LocationIndex = 1;
            }
            else if (provinceName == "Pantelleria")
            {
                _bk.ModelProperty.BuildingInfo.Location = SpectralResponseITA2018.LocationITA18Enum.Islands;
                _bk.ModelProperty.BuildingInfo.LocationIndex = 2;
            }
            else if (provinceName == "Lampedusa")
            {
                _bk.ModelProperty.BuildingInfo.Location = SpectralResponseITA2018.LocationITA18Enum.Islands;
                _bk.ModelProperty.BuildingInfo.LocationIndex = 3;
            }
            else if (provinceName == "Linosa")
            {
                _bk.ModelProperty.BuildingInfo.Location = SpectralResponseITA2018.LocationITA18Enum.Islands;
                _bk.ModelProperty.BuildingInfo.LocationIndex = 4;
            }
            else if (provinceName == "Ponza")
            {
                _bk.ModelProperty.BuildingInfo.Location = SpectralResponseITA2018.LocationITA18Enum.Islands;
                _bk.ModelProperty.BuildingInfo.LocationIndex = 5;
            }
            else if (provinceName == "Palmarola")
            {
                _bk.ModelProperty.BuildingInfo.Location = SpectralResponseITA2018.LocationITA18Enum.Islands;
                _bk.ModelProperty.BuildingInfo.LocationIndex = 6;
            }
            else if (provinceName == "Zannone")
            {
                _bk.ModelProperty.BuildingInfo.Location = SpectralResponseITA2018.LocationITA18Enum.Islands;
                _bk.ModelProperty.BuildingInfo.LocationIndex = 7;
            }
        }

        private void GetLocation()
        {
        }

        private void Visibility()
        {
            // Site Info (TAB - 3)
            if (_bk.ModelProperty.Soil.CatTopo == UtilityLibrary.Tipi.CatTopoIta18Enum.CatT1)
            {
                // Slope height and level are disabled for topographic category T1 and enabled for
                // every other category. Update calls this first each time.
                UnitsControlSoilSlopeHeight.IsEnabled = false;
                UnitsControlSoilSlopeLevel.IsEnabled = false;
            }
            else
            {
                UnitsControlSoilSlopeHeight.IsEnabled = true;
                UnitsControlSoilSlopeLevel.IsEnabled = true;
            }
        }

        /// <summary>
        /// Updates User and Building info
        /// </summary>
        private void Update(bool updSpectrum = true)
        {
            // Attiva/disattiva elementi
            Visibility();

            // Aggiorna la grafica
            if (updSpectrum)
            {
                // When updSpectrum is false, as from SpectralResponse_IsModifiedEvent or
                // CheckBoxDisplRatio_Checked, the spectra stay as they are. Only criteria, grids
                // and graph are refreshed.
                _bk.UpdateSpectralResponse(true);
            }
                
            UpdateSeismicCriteriaAndGraph();
        }

        private void UpdateSeismicCriteriaAndGraph()
        {
            // Criteria are rebuilt from the current spectra using SeismicCriteriaDefault. This
            // step runs for any regulation, while the rebinding below is limited to the Italian
            // regulation.
            _bk.UpdateSeismicCriteria(_bk.ModelProperty.SeismicCriteriaDefault);


            if (_bk.ModelProperty.BuildingInfo.Regulation == UtilityLibrary.Tipi.RegulationEnum.ItalianNTC18)
            {
                var query = from x in _bk.SpectralResponses.Values
                            where x is SpectralResponseITA2018
                            select x as SpectralResponseITA2018;

                // New collections are built each time because the lists are snapshots of the
                // dictionaries. Setting ItemsSource to null before assigning detaches each grid
                // from its old list.
                MyListSpectralResponseITA2018 = new ObservableCollection<SpectralResponseITA2018>(query);

                DataGridSpectralResponseITA2018.ItemsSource = null;
                DataGridSpectralResponseITA2018.ItemsSource = MyListSpectralResponseITA2018;

                var query1 = from x in _bk.SpectralResponses.Values
                             where x is SpectralResponseCustom
                             select x as SpectralResponseCustom;

                MyListSpectralResponseCustom = new ObservableCollection<SpectralResponseCustom>(query1);
                DataGridSpectralResponseCustom.ItemsSource = null;
                DataGridSpectralResponseCustom.ItemsSource = MyListSpectralResponseCustom;

                var query2 = from x in _bk.SeismicCriterias.Values
                             select x;

                MyListSeismicCriteria = new ObservableCollection<SeismicCriteria>(query2);

                DataGridSeismicCriteria.ItemsSource = null;
                DataGridSeismicCriteria.ItemsSource = MyListSeismicCriteria;
                DataGridSeismicCheck.ItemsSource = null;
                DataGridSeismicCheck.ItemsSource = MyListSeismicCriteria;

                // ridisegno grafico
                Refresh_Graph1();
            }
        }


        private void UnitsControl_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (!IsLoaded) return;

            if (sender != null)
            {
                UnitsControl unitsControl = sender as UnitsControl;
                if (unitsControl != null)
                {
                    // The Tag selects which property receives the control's value. Tag names must
                    // match those set in Init and updateStructureInfo, including
                    // UnitsControlBuildingintitude as spelled there.
                    string name = unitsControl.Tag as string;
                    if (name == null)
                    {
                        name = "";
                    }

                    switch (name)
                    {
                        #region Building Info

                        case "UnitsControlVitaNominale":
                            // Changing the nominal life recomputes the derived service-life values
                            // through SetValues, then shows them again through
                            // updateStructureInfo.
                            _bk.ModelProperty.VitaUtile.VitaNominale = unitsControl.Value;
                            //continua la signature in setvalues, ma non va utilizzata
                            _bk.ModelProperty.VitaUtile.SetValues();
                            updateStructureInfo();
                            break;

                        case "UnitsControlBuildingLatitude":
                            _bk.ModelProperty.BuildingInfo.Latitude = unitsControl.Value;
                            break;

                        case "UnitsControlBuildingintitude":
                            _bk.ModelProperty.BuildingInfo.Longitude = unitsControl.Value;
                            break;

                            #endregion Building Info

                            #region Site Info

                        case "UnitsControlSoilSlopeHeight":
                            _bk.ModelProperty.Soil.SlopeHeight = unitsControl.Value;
                            break;

                        case "UnitsControlSoilSlopeLevel":
                            _bk.ModelProperty.Soil.SlopeLevel = unitsControl.Value;
                            break;

                            #endregion Site Info

                            #region Spectrum (Italy 2018)

                        case "UnitsControldamping":
                            _bk.ModelProperty.BuildingInfo.Damping = unitsControl.Value;
                            break;
                        default:
                         // An unknown Tag only shows a message; the Update below still runs.
                         EventLoggerAndDebug.MessageBoxWindow.Show("Parametro non definito in UnitsControl_ValueChanged", "",
                            MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                        break;

                        #endregion Spectrum (Italy 2018)
                    }

                    // Every routed value change ends in a full Update, which recomputes spectra
                    // and criteria and then rebinds and redraws under the Italian regulation.
                    Update();
                }
            }
             
        }

        private void SetVisibility()
        {
        }


        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoaded) return;

            ComboBox comboBox = (sender as ComboBox);

            string name = comboBox.Tag as string;
            if (name == null)
            {
                name = "";
            }

            switch (name)
            {
                #region First Section 
                case "ComboBoxCode":
                    // Indices other than 0 and 1 leave the regulation unchanged. This is the
                    // reverse of the mapping in Init.
                    switch (ComboBoxCode.SelectedIndex)
                    {
                        case 0:
                            _bk.ModelProperty.BuildingInfo.Regulation = UtilityLibrary.Tipi.RegulationEnum.ItalianNTC18;
                            break;
                        case 1:
                            _bk.ModelProperty.BuildingInfo.Regulation = UtilityLibrary.Tipi.RegulationEnum.NZS1170_5;
                            break;
                        default:
                            break;
                    }
                    break;

                case "ComboBoxSpectralResponse":
                    // Changing the plot mode redraws here, and the Update at the end of this
                    // handler redraws again under the Italian regulation.
                    Refresh_Graph1();
                    break;

                case "ComboBoxSeismicCriteria":
                    // Index 0 locks the ITA2018 grid and turns off custom code spectra. Index 1
                    // unlocks the grid and turns them on, which also lets
                    // SpectralResponse_IsModifiedEvent propagate edits.
                    switch (comboBox.SelectedIndex)
                    {
                        case 0:
                            _bk.ModelProperty.BuildingInfo.RegulationSpectralResponseCustom = false;
                            DataGridSpectralResponseITA2018.IsReadOnly = true;
                            break;

                        case 1:
                            _bk.ModelProperty.BuildingInfo.RegulationSpectralResponseCustom = true;
                            DataGridSpectralResponseITA2018.IsReadOnly = false;
                            break;
                    }

                    break;
                #endregion First Section

                #region Building Info

                case "ComboBoxCoordReferenceSystem":
                    // The combo position casts straight to the datum enum, so the item order must
                    // match the enum.
                    _bk.ModelProperty.BuildingInfo.Datum = (UtilityLibrary.Tipi.DatumEnum)comboBox.SelectedIndex;
                    GetLocation();
                    break;

                #endregion Building Info

                #region Structure Info

                case "ComboBoxStructureType":
                    if (comboBox.SelectedIndex == 0)
                    {
                        _bk.ModelProperty.BuildingInfo.ExistingBuilding = true;
                    }
                    else
                    {
                        _bk.ModelProperty.BuildingInfo.ExistingBuilding = false;
                    }
                    break;

                case "ComboBoxStructureTypology":
                    _bk.ModelProperty.BuildingInfo.StructureTypology = (UtilityLibrary.Tipi.StructureTypologyEnum)comboBox.SelectedIndex;
                    break;

                case "ComboBoxStructureLC":
                    // Adds 1 after the cast: index 0 becomes LC value 1 and index 2 becomes value
                    // 3. This undoes the minus one applied in Init.
                    _bk.ModelProperty.BuildingInfo.LC = (UtilityLibrary.Tipi.LivelloConoscenza)comboBox.SelectedIndex+1;
                    break;

                case "ComboBoxTypeOfBuilding":
                    _bk.ModelProperty.VitaUtile.TipoDiCostruzione = (UtilityLibrary.Tipi.TipoDiCostruzioneEnum)comboBox.SelectedIndex;
                    // Construction type and use class feed SetValues, which recalculates the
                    // derived service-life values before updateStructureInfo shows them.
                    _bk.ModelProperty.VitaUtile.SetValues();
                    updateStructureInfo();
                    break;

                case "ComboBoxStructureClasseUso":
                    _bk.ModelProperty.VitaUtile.ClasseDiUso = (UtilityLibrary.Tipi.ClasseDiUsoEnum)comboBox.SelectedIndex;
                    _bk.ModelProperty.VitaUtile.SetValues();
                    updateStructureInfo();
                    break;
                #endregion Structure Info

                #region Site Info

                case "ComboBoxSiteSoilType":
                    _bk.ModelProperty.Soil.CatSuolo = (UtilityLibrary.Tipi.CatSuoloIta18Enum)comboBox.SelectedIndex;
                    break;

                case "ComboBoxSiteAreaContext":
                    _bk.ModelProperty.Soil.AreaContext = (UtilityLibrary.Tipi.AreaContextEnum)comboBox.SelectedIndex;
                    break;

                case "ComboBoxSiteTopographicType":
                    // Changing the topographic category also changes whether the slope controls
                    // are enabled, through Visibility in the Update below.
                    _bk.ModelProperty.Soil.CatTopo = (UtilityLibrary.Tipi.CatTopoIta18Enum)comboBox.SelectedIndex;
                    break;

                    #endregion Site Info
                default:
                 // An unknown Tag only shows a message, and Update still runs afterwards.
                 EventLoggerAndDebug.MessageBoxWindow.Show("Parametro non definito in ComboBox_SelectionChanged", "",
                            MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                break;
            }

            // Every selection change that gets past the IsLoaded guard ends here, recomputing
            // spectra and criteria and, under the Italian regulation, redrawing.
            Update();
        }

        private void updateStructureInfo()
        {
            // Sets the Tags for the service-life and damping controls on every call. This is where
            // UnitsControlVitaNominale receives its Tag.
            TextBoxCoefficienteUso.Tag = "TextBoxCoefficienteUso";
            TextBoxStructurePeriodoRiferimento.Tag = "TextBoxStructurePeriodoRiferimento";
            UnitsControlVitaNominale.Tag = "UnitsControlVitaNominale";
            UnitsControlVitaNominale.Tag = "UnitsControlVitaNominale";
            UnitsControldamping.Tag = "UnitsControldamping";

            // Pushes the derived use coefficient, reference period, nominal life and damping back
            // into the controls, with the class and construction descriptions as tooltips.
            TextBoxCoefficienteUso.ToolTip = _bk.ModelProperty.VitaUtile.DescrizioneClasseDiUso;
            TextBoxCoefficienteUso.Text = _bk.ModelProperty.VitaUtile.CoefficienteUso.ToString();
            TextBoxStructurePeriodoRiferimento.Text = _bk.ModelProperty.VitaUtile.PeriodoDiRiferimento.ToString();
            UnitsControlVitaNominale.ToolTip = _bk.ModelProperty.VitaUtile.DescrizioneTipoDiCostruzione;
            UnitsControlVitaNominale.Value = _bk.ModelProperty.VitaUtile.VitaNominale;
            UnitsControldamping.Value = _bk.ModelProperty.BuildingInfo.Damping;
        }

        private void CheckBoxAutomaticCoordinate_Checked(object sender, RoutedEventArgs e)
        {
            // Stores the check state in BuildingInfo as AutoCoordinates.
            _bk.ModelProperty.BuildingInfo.AutoCoordinates = (bool)CheckBoxAutomaticCoordinate.IsChecked;

            // With automatic coordinates on, the datum choice is enabled, latitude and longitude
            // become read-only, and GetLocation runs. Switching back reverses both settings and
            // skips GetLocation.
            if (_bk.ModelProperty.BuildingInfo.AutoCoordinates)
            {
                ComboBoxCoordReferenceSystem.IsEnabled = true;
                UnitsControlBuildingLatitude.IsReadOnly = true;
                UnitsControlBuildingintitude.IsReadOnly = true;

                GetLocation();
            }
            else
            {
                ComboBoxCoordReferenceSystem.IsEnabled = false;
                UnitsControlBuildingLatitude.IsReadOnly = false;
                UnitsControlBuildingintitude.IsReadOnly = false;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string lat = "";
            string lon = "";

            StringBuilder sb = new StringBuilder();
            // Builds a map search query from the building coordinates as degree-minute-second
            // text, joins latitude and longitude with an encoded comma, and hands the query to the
            // shell's start command.
            sb.Append("http://maps.google.com/maps?q=");
            {
                lat = FormatLatitude(UnitsControlBuildingLatitude.Value);
                sb.Append(lat + "%2C");
                lon = Formatintitude(UnitsControlBuildingintitude.Value);
                sb.Append(lon);
            }

            RunCommandCom("start", sb.ToString(), false);
        }

        private void RunCommandCom(String command, String arguments, bool permanent)
        {
            Process p = new Process();
            ProcessStartInfo pb = new ProcessStartInfo();
            // With permanent false the arguments read " /C start <query>", so the hidden command
            // shell runs start and exits. /K would keep the shell running.
            pb.Arguments = " " + ((permanent == true) ? "/K" : "/C") + " " + command + " " + arguments;
            pb.FileName = "cmd.exe"; pb.WindowStyle = ProcessWindowStyle.Hidden;
            pb.CreateNoWindow = true;
            p.StartInfo = pb;
            p.Start();
        }

        private string FormatLatitude(float lat)
        {
            string latdir;

            // Negative latitude means south. The sign is dropped so the arithmetic below works on
            // the absolute value.
            if (lat < 0)
            {
                latdir = "S";
                lat = -lat;
            }
            else
            {
                latdir = "N";
            }

            // Degrees, minutes and seconds are truncated, not rounded. For example, -12.75 gives
            // 12 degrees, 0.75 * 60 = 45 minutes and 0 seconds, which reads 12°45'0"S once the
            // spaces are removed.
            int latdeg = (int)(Math.Floor(lat));

            var latmff = (lat - latdeg) * 60;

            int latmin = (int)Math.Floor(latmff);

            int latsec = (int)Math.Floor((latmff - latmin) * 60);

            // Spaces are stripped from the result, so the parts run together with no separator.
            return (latdeg + "° " + latmin + "' " + latsec + "\"" + latdir).Replace(",", ".").Replace(" ", "");
        }

        private string Formatintitude(float lon)
        {
            string londir;

            // Negative longitude gets the letter O and positive longitude gets E. The same
            // truncating degree-minute-second steps follow.
            if (lon < 0)
            {
                londir = "O";
                lon = -lon;
            }
            else
            {
                londir = "E";
            }

            int londeg = (int)(Math.Floor(lon));

            var lonmff = (lon - londeg) * 60;

            int lonmin = (int)Math.Floor(lonmff);

            int lonsec = (int)Math.Floor((lonmff - lonmin) * 60);

            // The space before the direction letter is removed along with the others, so 7.5 gives
            // 7°30'0"E.
            return (londeg + "° " + lonmin + "' " + lonsec + "\"" + " " + londir).Replace(",", ".").Replace(" ", "");
        }


        private void ButtonDriftEdit_Click(object sender, RoutedEventArgs e)
        {
            SeismicCriteria rec = (SeismicCriteria)DataGridSeismicCriteria.SelectedItem;
        }

        private void ButtonRotationEdit_Click(object sender, RoutedEventArgs e)
        {
            SeismicCriteria rec = (SeismicCriteria)DataGridSeismicCriteria.SelectedItem;
        }

        

        #region DEBUG CHECK - START

        private void UnitsControlMaxForceCheck_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            // Writes into whichever criterion is selected in the check grid. With no selection,
            // the value is dropped.
            var item = (SeismicCriteria)DataGridSeismicCheck.SelectedItem;
            if (item != null)
            {
                item.MaxForceCheck = ((UnitsControl)sender).Value;
            }
        }

        #endregion DEBUG CHECK - END

        #region DEBUG GRAPH -START

        private void UnitsControlShearReduction_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            // Handlers in this region write into the criterion selected in the criteria grid.
            // Because both grids share one list, the check grid's rows are the same objects.
            var item = (SeismicCriteria)DataGridSeismicCriteria.SelectedItem;
            if (item != null)
            {
                item.ShearReduction = ((UnitsControl)sender).Value;
            }
        }

        private void CheckBoxYieldingPointEnabled_Checked(object sender, RoutedEventArgs e)
        {
            var item = (SeismicCriteria)DataGridSeismicCriteria.SelectedItem;
            if (item != null)
            {
                item.YieldingPointEnabled = ((CheckBox)sender).IsChecked.Value;
            }
        }

        private void CheckBoxMaxShearForceEnabled_Checked(object sender, RoutedEventArgs e)
        {
            var item = (SeismicCriteria)DataGridSeismicCriteria.SelectedItem;
            if (item != null)
            {
                item.MaxShearForceEnabled = ((CheckBox)sender).IsChecked.Value;
            }
        }

        private void CheckBoxDisplCheckEnabled_Checked(object sender, RoutedEventArgs e)
        {
            var item = (SeismicCriteria)DataGridSeismicCheck.SelectedItem;
            if (item != null)
            {
                item.DisplCheckEnabled = ((CheckBox)sender).IsChecked.Value;
            }
        }

        private void CheckBoxPgaCheckEnabled_Checked(object sender, RoutedEventArgs e)
        {
            var item = (SeismicCriteria)DataGridSeismicCheck.SelectedItem;
            if (item != null)
            {
                item.PgaCheckEnabled = ((CheckBox)sender).IsChecked.Value;
            }
        }

        private void CheckBoxForceEnabled_Checked(object sender, RoutedEventArgs e)
        {
            var item = (SeismicCriteria)DataGridSeismicCheck.SelectedItem;
            if (item != null)
            {
                item.ForceCheckEnabled = ((CheckBox)sender).IsChecked.Value;
            }
        }

        private void CheckBoxShearReduction_Checked(object sender, RoutedEventArgs e)
        {
            var item = (SeismicCriteria)DataGridSeismicCriteria.SelectedItem;
            if (item != null)
            {
                item.ShearReductionEnabled = ((CheckBox)sender).IsChecked.Value;
            }
        }

        private void CheckBoxDrift_Checked(object sender, RoutedEventArgs e)
        {
            var item = (SeismicCriteria)DataGridSeismicCriteria.SelectedItem;
            if (item != null)
            {
                item.DriftEnabled = ((CheckBox)sender).IsChecked.Value;
            }
        }

        private void CheckBoxDisplRatio_Checked(object sender, RoutedEventArgs e)
        {
            var item = (SeismicCriteria)DataGridSeismicCriteria.SelectedItem;
            if (item != null)
            {
                item.DisplRatioEnabled = ((CheckBox)sender).IsChecked.Value;
                // The displacement ratio switch also refreshes criteria, grids and graph without
                // recomputing the spectra.
                Update(false);
            }
        }

        private void ComboBoxDisplRatioLimitState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = (SeismicCriteria)DataGridSeismicCriteria.SelectedItem;
            int ind = ((ComboBox)sender).SelectedIndex;
            // A cleared selection gives -1 and is ignored. Otherwise the chosen item's text is
            // stored as the limit state.
            if (ind > -1)
            {
                string st = ((ComboBox)sender).Items[ind].ToString();
                if (item != null && st != null)
                {
                    item.DisplRatioLimitState = st;
                }
            }
        }

        private void CheckBoxRotation_Checked(object sender, RoutedEventArgs e)
        {
            var item = (SeismicCriteria)DataGridSeismicCriteria.SelectedItem;
            if (item != null)
            {
                item.RotationEnabled = ((CheckBox)sender).IsChecked.Value;
            }
        }

        private void UnitsControlDrift_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            var item = (SeismicCriteria)DataGridSeismicCriteria.SelectedItem;
            if (item != null)
            {
                item.Drift = ((UnitsControl)sender).Value;
            }
        }

        private void UnitsControlDisplRatio_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            var item = (SeismicCriteria)DataGridSeismicCriteria.SelectedItem;
            if (item != null)
            {
                item.DisplRatio = ((UnitsControl)sender).Value;
            }
        }

        private void UnitsControlRotation_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            var item = (SeismicCriteria)DataGridSeismicCriteria.SelectedItem;
            if (item != null)
            {
                item.Rotation = ((UnitsControl)sender).Value;
            }
        }

        #endregion DEBUG GRAPH -END

        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            EventLoggerAndDebug.MessageBoxWindow.Show("Feature not available", UtilityLibrary.Software.NameHiStrA, 
                                MessageBoxButton.OK , MessageBoxImage.Asterisk, MessageBoxResult.OK);
            return;
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            EventLoggerAndDebug.MessageBoxWindow.Show("Feature not available", UtilityLibrary.Software.NameHiStrA, 
                                MessageBoxButton.OK , MessageBoxImage.Asterisk, MessageBoxResult.OK);
            return;
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // Accepting clears existing seismic check results, so the user is asked first.
            // Answering No leaves the window open and writes nothing into the model.
            if (_model.Collections.SeismicVulnerability.Count > 0)
            {
                if (EventLoggerAndDebug.MessageBoxWindow.Show("All seismic check results will be deleted. Do you want to continue?",
                   UtilityLibrary.Software.NameHiStrA,
                   MessageBoxButton.YesNo,
                   MessageBoxImage.Asterisk,
                   MessageBoxResult.No) == MessageBoxResult.No)
                {
                    return;
                }
            }
            // Verifica tr doppi
            var convalues = _bk.SpectralResponses.Values.
                Where(o => o is SpectralResponseCustom).Select(grp => grp.getTr()).GroupBy(tr => tr).Select(
                grp => grp.FirstOrDefault()).Count();

            // convalues is the number of distinct return periods among the custom spectra, and
            // exactly one is rejected. Two custom spectra that both have Tr 50 count as 1 and are
            // refused. Tr 50 and 100 count as 2 and pass, and no custom spectra count as 0 and
            // pass.
            if (convalues > 0 && convalues < 2)
            {
                EventLoggerAndDebug.MessageBoxWindow.Show("Unable to run because it was defined a custom spectral response. "+
                "In this case it requires to define 2 custom spectral response at least.", UtilityLibrary.Software.NameHiStrA,
                                MessageBoxButton.OK , MessageBoxImage.Asterisk, MessageBoxResult.OK);
                return;
            }

            bool crossedCurves = false;
            // Verifica incrocio curve
            var cospectralResponses = _bk.SpectralResponses.Values.
                        Where(o => o is SpectralResponseCustom).OrderBy(o => o.getTr()).ToList();
            // The crossing test orders the custom spectra by Tr and samples T from 0 in steps of
            // one thousandth of the largest period in any of them. At each step, the accelerations
            // listed in Tr order must already be ascending.
            if (cospectralResponses.Count > 0)
            {
                List<float> xs = cospectralResponses.Select(o => o.getTr()).ToArray().ToList();
                List<float> yss = cospectralResponses.Select(o => o.A(0)).ToArray().ToList();

                var Tsupperlimit = (float)cospectralResponses.Max(o => o.GetT().Max());
                float Tstar = 0;
                while (Tstar < Tsupperlimit)
                {
                    var ys = cospectralResponses.Select(o => o.A(Tstar)).ToArray().ToList();
                    var ysOrder = ys.OrderBy(o => o);
                    for (int i = 0; i < ys.Count; i++)
                    {
                        // Any position where the Tr-ordered values differ from their sorted order
                        // marks a crossing. If Tr 50 gives 0.30 and Tr 100 gives 0.25 at the same
                        // T, the sorted list starts with 0.25 and the flag is set. Equal values do
                        // not set it.
                        if (ys[i] != ysOrder.ElementAtOrDefault(i)) crossedCurves = true;
                    }
                    Tstar = Tstar + Tsupperlimit / 1000;
                }

                if (crossedCurves)
                {
                    // A crossing is only a warning; answering Yes continues with the accept.
                    if (EventLoggerAndDebug.MessageBoxWindow.Show("Warning! Custom Spectral Response are not correctly defined: the curves are crossed among them. Do you want to continue?",
                       UtilityLibrary.Software.NameHiStrA,
                       MessageBoxButton.YesNo,
                       MessageBoxImage.Asterisk,
                       MessageBoxResult.No) == MessageBoxResult.No)
                    {
                        return;
                    }
                }
            }

            // Set before Close so Window_Closing does not ask to discard changes.
            _Accepted = true;

            // Handlers are detached before the collections move into the model.
            foreach (SpectralResponse sp in _bk.SpectralResponses.Values)
            {
                sp.IsModifiedEvent -= SpectralResponse_IsModifiedEvent;
            }

            //save selection to model collection
            _model.Collections.SeismicVulnerability.Clear();
            // The model takes _bk's collection objects themselves, after its previous seismic
            // check results have been cleared.
            _model.Collections.SeismicCriterias = _bk.SeismicCriterias;
            _model.Collections.SpectralResponses = _bk.SpectralResponses;
            _model.Collections.ModelProperty = _bk.ModelProperty;
            this.Close();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Goes through Window_Closing, which asks for confirmation because _Accepted is still
            // false.
            this.Close();
        }

        private void CheckBoxSpectrumResponseITA2018_Checked(object sender, RoutedEventArgs e)
        {
            // Checked unlocks the ITA2018 grid and turns on custom code spectra, and unchecked
            // locks the grid. Either way, Update then recomputes the spectra.
            if (!(bool)CheckBoxSpectrumResponseITA2018.IsChecked)
            {
                _bk.ModelProperty.BuildingInfo.RegulationSpectralResponseCustom = false;
                DataGridSpectralResponseITA2018.IsReadOnly = true;
            }
            else
            {
                _bk.ModelProperty.BuildingInfo.RegulationSpectralResponseCustom = true;
                DataGridSpectralResponseITA2018.IsReadOnly = false;
            }

            Update();
        }



        private void CheckBoxSeismicCheck_Click(object sender, RoutedEventArgs e)
        {
            // Turning custom checks off recomputes the criteria before disabling the grid. Turning
            // them on only enables the grid and recomputes nothing.
            if (!(bool)((CheckBox)sender).IsChecked)
            {
                _bk.ModelProperty.RegulationCheckCustom = false;
                UpdateSeismicCriteriaAndGraph();
                DataGridSeismicCheck.IsEnabled = false;
            }
            else
            {
                _bk.ModelProperty.RegulationCheckCustom = true;
                DataGridSeismicCheck.IsEnabled = true;
            }
        }

        private void CheckBoxSeismicCriteria_Checked(object sender, RoutedEventArgs e)
        {
            // Unchecked means default criteria: the grid is disabled and the criteria are rebuilt
            // with the default flag set. Checked clears the flag and enables editing. Both paths
            // refresh grids and graph.
            if (!(bool)((CheckBox)sender).IsChecked)
            {
                _bk.ModelProperty.SeismicCriteriaDefault = true;
                DataGridSeismicCriteria.IsEnabled = false;
                UpdateSeismicCriteriaAndGraph();
              
            }
            else
            {
                _bk.ModelProperty.SeismicCriteriaDefault = false;
                DataGridSeismicCriteria.IsEnabled = true;
                UpdateSeismicCriteriaAndGraph();
            }
        }

        private bool? ShowDialog(Window w)
        {
            // Owning the dialog keeps it above this window and out of the taskbar. The call blocks
            // until the dialog closes.
            w.Owner = this;
            w.ShowInTaskbar = false;
            return w.ShowDialog();
        }

        private void BtnAddCustSpectResp_Click(object sender, RoutedEventArgs e)
        {
            
                AddCustomSpectralResponseWindow w = new AddCustomSpectralResponseWindow();
                ShowDialog(w);

            // Only an accepted dialog adds a response, built from the name, values, Tc and Tr the
            // dialog collected.
            if (w.ok)
            {
                _bk.AddSpectralResponseCustom(w.name, w.Values, w.Tc, w.Tr);
                foreach (SpectralResponse sp in _bk.SpectralResponses.Values)
                {
                    // Removing before adding leaves each response with exactly one subscription.
                    // Older responses are not subscribed twice, and the new one gets its first.
                    sp.IsModifiedEvent -= SpectralResponse_IsModifiedEvent;
                    sp.IsModifiedEvent += SpectralResponse_IsModifiedEvent;
                }
                UpdateSeismicCriteriaAndGraph();
            }

        }

        private void BtnDelCustSpectResp_Click(object sender, RoutedEventArgs e)
        {
            List<SpectralResponse> recs = new List<SpectralResponse>();
            // The selection is copied first so the removal loop works on a fixed set of rows.
            foreach (var item in DataGridSpectralResponseCustom.SelectedItems)
            {
                SpectralResponse rec = item as SpectralResponse;
                recs.Add(rec);
            }

            foreach (SpectralResponse rec in recs)
            {
                _bk.SpectralResponses.Remove(rec.Key);
                // A criterion stored under the same key as the deleted response is removed along
                // with it.
                if (_bk.SeismicCriterias.ContainsKey(rec.Key)) _bk.SeismicCriterias.Remove(rec.Key);
            }
            UpdateSeismicCriteriaAndGraph();
        }


    
        private void ButtonDataCustomSpectralResponse_Click(object sender, RoutedEventArgs e)
        {
            
         }

       

        private void ButtonDeleteSpectralResponseITA2018_Click(object sender, RoutedEventArgs e)
        {
            List<SpectralResponse> recs = new List<SpectralResponse>();
            foreach (var item in DataGridSpectralResponseITA2018.SelectedItems)
            {
                SpectralResponse rec = item as SpectralResponse; 
                recs.Add(rec);
            }

            foreach (SpectralResponse rec in recs)
            {
                // Only the response is removed here; no criterion is removed with it.
                _bk.SpectralResponses.Remove(rec.Key);
            }
            UpdateSeismicCriteriaAndGraph();
        }

        private void ButtonAddSpectralResponseITA2018_Click(object sender, RoutedEventArgs e)
        {
            // Adds a code-based response under the name SpectralResp, then resubscribes every
            // response the same way BtnAddCustSpectResp_Click does.
            _bk.AddSpectralResponseAsCode("SpectralResp");
            foreach (SpectralResponse sp in _bk.SpectralResponses.Values)
            {
                sp.IsModifiedEvent -= SpectralResponse_IsModifiedEvent;
                sp.IsModifiedEvent += SpectralResponse_IsModifiedEvent;
            }
            UpdateSeismicCriteriaAndGraph();
        }


        private void GridSplitter1_MouseEnter(object sender, MouseEventArgs e)
        {
            // Mouse.OverrideCursor applies to the whole application until it is reset, which is
            // why the leave handler sets it back to the arrow.
            Mouse.OverrideCursor = Cursors.ScrollNS;
        }
        private void GridSplitter2_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.ScrollWE;
        }
        private void GridSplitter1_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Arrow;
        }

        private void DataGridSpectralResponseCustom_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // A cancelled edit changes nothing.
            if (e.EditAction == DataGridEditAction.Cancel)
                return;
            // Rename della spectral response custom.
            if(e.Column.DisplayIndex == 0)
            {
                // A commit in the column displayed first is treated as a rename. It relies on that
                // column using a TextBox editor and keeping display position 0. The grids and
                // graph are then rebuilt so the lists and legend show the new name.
                string newName = ((TextBox)e.EditingElement).Text;
                var row = (SpectralResponseCustom)e.Row.Item;
                row.Name = newName;
                UpdateSeismicCriteriaAndGraph();
            }
           
        }
    }

  
}
