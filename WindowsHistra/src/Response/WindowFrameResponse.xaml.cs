/*
 * Shows the nonlinear response of one frame element: a diagram of a chosen quantity along the
 * frame, the step history of a clicked section as a curve or a table, and, for fiber sections, the
 * fiber layout and one fiber's history. The constructor takes the first directly selected frame
 * and the state of its first section. Window_Loaded then calls init, which fills the analysis
 * list, presets the parameter combos and draws the first plots. Shared fields hold the current
 * analysis key, combination, step, section and fiber; handlers update them and then redraw through
 * Refresh_GrapichsUserControl1, ShowFrameSectionResponse or ShowFiberResponse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using EventLoggerAndDebug;
using IDEcontrols.CustomStandard;
using LanguageManager;
using ModelLibrary;
using ModelManagement;
using Objects;
using Objects.Analyses;
using Objects.ElementStates;
using Objects.Loads;
using Objects.Section;
using OpenSourceControls;
using ResourcesManager;
using SolverRuntime;
using Frame = Objects.Frame;
using SymbolType = ZedGraph.SymbolType;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using UnitsManagement = UtilityLibrary.Units.UnitsManagement;

namespace WindowsHistra.Response
{
    /// <summary>
    /// Interaction logic for WindowFrameResponse.xaml
    /// </summary>
    public partial class WindowFrameResponse : Window
	{
		/// <summary>
		/// Highest step of the current analysis and combination. It is the upper limit when
		/// fetching section and spring state histories, and the maximum of the step box.
		/// </summary>
		int _stepMax;
		/// <summary>
		/// Default-unit symbols are read once, at construction. unit_len labels the frame graph
		/// axes in init.
		/// </summary>
		string unit_len = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Length);
		string unit_force = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Force);
		string unit_forcePerLen = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.ForcePerLenght);
		string unit_sigma = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Pressure); 
		/// <summary>
		/// Set true only when an analysis key is given and a frame is selected; it is exposed
		/// through CanShow.
		/// </summary>
		bool _canShow = false;
		/// <summary>
		/// True from the constructor until Window_Loaded has run init. While true,
		/// Window_SizeChanged and ComboBoxAnalysis_SelectionChanged ignore events raised as the
		/// controls are filled.
		/// </summary>
		bool _suspendEvents = false;
		string _resultsDirectory;
		int _analysisKey;
		int _combination;
		int _step;
		Color ColorUnselected = Color.Black;
		Color ColorSelected = Color.Red;

		Collections _collections;
		ResponseTypeEnum _responseType;

		/// <summary>
		/// The frame element being inspected. When it is null, Refresh_GrapichsUserControl1 draws
		/// no frame diagram.
		/// </summary>
		Frame _el;
        Analysis _SelectedAnalysis;
        /// <summary>
        /// State of the section whose history is shown. Its ParentKey locates the frame section,
        /// and a click on a section polygon replaces it.
        /// </summary>
        FrameSectionState _FrameSectionStatusSelected;
        /// <summary>
        /// Index along the frame of the selected section, -1 for none. It matches the index given
        /// to each polygon, so the selected polygon is drawn with a yellow fill.
        /// </summary>
        int IdFrameSectionSelected = -1;
        /// <summary>
        /// Index into the fiber list of the selected fiber. While it is -1, ShowFiberResponse
        /// returns without drawing.
        /// </summary>
        int IdFiberSelected = -1;
        /// <summary>
        /// Rows of the step table, rebuilt on every ShowFrameSectionResponse call.
        /// </summary>
        List<FrameSectionResponseGridItem> myItems = null;
        public bool CanShow { get => _canShow; set => _canShow = value; }

        /// <summary>
        /// Executed nonlinear analyses keyed by analysis key; _analysisKey and each selected
        /// state's Key index it.
        /// </summary>
        SortedList<int, Analysis> AnalysesExecuted;
        SortedList<int, LoadCombination> LoadCombinations;

        /// <summary>
        /// Stores the request and then checks it. A zero analysis key shows a message and returns
        /// before InitializeComponent, leaving CanShow false. Otherwise the first frame in the
        /// direct selection is used; FirstOrDefault yields null on an empty selection, the is-check
        /// then fails and a message is shown. The state of the frame's first section is cloned, and
        /// the window works on that clone.
        /// </summary>
        public WindowFrameResponse(Collections collections,
            string ResultsDirectory, int AnalysisKey, int Combination, int Step, ResponseTypeEnum ResponseType)
		{
			// Set first so that events raised during InitializeComponent and init are ignored
			// until Window_Loaded clears the flag.
			_suspendEvents = true;

			_collections = collections;
			_resultsDirectory = ResultsDirectory;
			_analysisKey = AnalysisKey;
			_combination = Combination;
			_step = Step;
			_responseType = ResponseType;

			if (_analysisKey == 0)
			{
                MessageBoxWindow.Show("Unable to show results: select Displacement from main menu to load result analysis", Software.NameHiStrA,
                    MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
				_canShow = false;
				return;
			}

            var a = ModelSelector.CollectionsDirectSelected.Frames.Collection
                .Select(elem1 => elem1.Value)
                .FirstOrDefault();
            if (a is Frame)
            {
                var frameSelected = a;
                _el = frameSelected;

                // Only the first section key is used here; the other sections are reached later by
                // clicking the frame diagram.
                var fs = _collections.FrameSections.Get(frameSelected.SectionKeys.First());
                _FrameSectionStatusSelected = fs.Status.Clone() as FrameSectionState;

                _canShow = true;


            }
            else
            {
				MessageBoxWindow.Show("Unable to show response because no element is selected.", Software.NameHiStrA,
					MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
            }

            InitializeComponent();
            this.Icon = ImageHelper.Icon;
        }


		/// <summary>
		/// Loads the executed analyses, derives the step range, fills the analysis combo and
		/// presets the parameter combos from the response type. It then draws the section and fiber
		/// panels. It runs once, from Window_Loaded, after the graph controls have run their own
		/// Loaded logic.
		/// </summary>
		void init()
		{
            AnalysesExecuted = _collections.GetNonLinearAnalysesExecuted();
            LoadCombinations = _collections.LoadCombinations;
            _SelectedAnalysis = AnalysesExecuted[_analysisKey];

			// Keeps the Step of the last matching state in iteration order. For example, states
			// for combination 2 at steps 5 and then 10 leave _stepMax at 10; if no state matches,
			// it keeps its previous value.
			foreach (var st in _SelectedAnalysis.States.Values)
				if (st.Combination == _combination)
					_stepMax = st.Step;

            Title = Title + " - Analysis: " + (_SelectedAnalysis.GetName(LoadCombinations, _combination)) +
                " (Step=" + _step + ")";


			GraphUserControlFrame.Set("", "e1 [" + unit_len + "]", "e3 [" + unit_len + "]", Title, DimensionalFigureEnum.Length, DimensionalFigureEnum.Length);
            GraphUserControlFrame.ShowLegend(false);

            GraphUserControlSection.Set("CurveTitle", "", "", "Curve", DimensionalFigureEnum.Adimensional, DimensionalFigureEnum.Adimensional, false, true, false, true);
            GraphUserControlSection.ShowLegend(false);
            GraphUserControlSectionResponse.Set("CurveTitle", "", "", "Curve",
                DimensionalFigureEnum.Adimensional, DimensionalFigureEnum.Adimensional, false, true, true, true);
            GraphUserControlSectionResponse.ShowLegend(false);
            GraphUserControlFiberResponse.Set("CurveTitle", "", "", "Curve",
                DimensionalFigureEnum.Adimensional, DimensionalFigureEnum.Adimensional, false, true, true, true);
            GraphUserControlFiberResponse.ShowLegend(false);

            DecimalUpDownStep.Maximum = _stepMax;
            DecimalUpDownStep.Value = (Decimal) _step;
            ComboBoxAnalysis.Items.Clear();
            // Each executed state of each analysis becomes one item. Its Tag holds the
            // AnalysisState, which ComboBoxAnalysis_SelectionChanged reads back.
            if (AnalysesExecuted.Count > 0)
            {
                int _analysisIndex = 0;
                foreach (var analysis in AnalysesExecuted.Values)
                {
                    foreach (var state in analysis.States.Values)
                    {
                        if (state.IsExecuted())
                        {
                            var ite = new ComboBoxItem();
                            ite.Content = analysis.GetName(LoadCombinations, state.Combination);
                            ite.Tag = state;
                            ComboBoxAnalysis.Items.Add(ite);
                            // _stepMax is overwritten here by the step of the last executed state
                            // of the selected analysis for the current combination.
                            if (_SelectedAnalysis.Key == analysis.Key && state.Combination == _combination)
                            {
                                _stepMax = state.Step;
                                _analysisIndex = ComboBoxAnalysis.Items.Count - 1;
                            }

                        }
                    }
                }
                // Selects the item for the current analysis and combination, or the first item
                // when none matched. The resulting change event is ignored because _suspendEvents
                // is still true.
                if (ComboBoxAnalysis.Items.Count > 0)
                    ComboBoxAnalysis.SelectedIndex = _analysisIndex;
            }


            Title = Title + " - Frame " + _el.Key;

            // Presets the X and Y parameter combos for the requested response. The Tags of their
            // items hold the ResponseTypeEnum values that the plots read later.
            switch (_responseType)
			{
				case (ResponseTypeEnum.SectionDisplacement):
                    ComboBoxParameterX.SelectedIndex = 8;
                    ComboBoxParameterY.SelectedIndex = 12;
					break;
				case (ResponseTypeEnum.SectionDeformation):
                    ComboBoxParameterX.SelectedIndex = 9;
                    ComboBoxParameterY.SelectedIndex = 13;
					break;
				case (ResponseTypeEnum.SectionForce):
                    ComboBoxParameterX.SelectedIndex = 10;
                    ComboBoxParameterY.SelectedIndex = 14;
					break;
				case (ResponseTypeEnum.ForceDisplacement):
					ComboBoxParameterX.SelectedIndex = 0;
					ComboBoxParameterY.SelectedIndex = 16;
					break;
				case (ResponseTypeEnum.ForceDeformation):
					ComboBoxParameterX.SelectedIndex = 0;
					ComboBoxParameterY.SelectedIndex = 17;
					break;
				case (ResponseTypeEnum.MomentCurvature):
					ComboBoxParameterX.SelectedIndex = 0;
					ComboBoxParameterY.SelectedIndex = 18;
					break;
				case (ResponseTypeEnum.ShearStrain):
					ComboBoxParameterX.SelectedIndex = 0;
					ComboBoxParameterY.SelectedIndex = 19;
					break;

				// Only an undefined enum value resets both combos to the first item; defined
				// values that are not listed keep their current selection.
				default:
					if (!Enum.IsDefined(typeof(ResponseTypeEnum), _responseType))
					{
						ComboBoxParameterX.SelectedIndex = 0;
						ComboBoxParameterY.SelectedIndex = 0;
					}
					break;
			}

			// Draws the history of the section state chosen in the constructor, before any polygon
			// has been clicked.
			ShowFrameSectionResponse(_FrameSectionStatusSelected, IdFrameSectionSelected,
                ToogleButtonSkeletonCurve.IsChecked.Value);

            // The fiber panels are shown only for fiber sections. For other sections both rows
            // collapse to zero height.
            if (_collections.FrameSections.Get(_FrameSectionStatusSelected.ParentKey)
                is FiberFrameSection)
            {
                GridControlGrapichsUserControlFiberResponse.Visibility = Visibility.Visible;
                GraphUserControlFiberResponse.Visibility = Visibility.Visible;

                ShowFiberResponse(_FrameSectionStatusSelected, IdFrameSectionSelected,
                    IdFiberSelected,
                    ToogleButtonSkeletonCurve.IsChecked.Value);
			}
            else
            {
                GridControlGrapichsUserControlFiberResponse.Visibility = Visibility.Hidden;
                GraphUserControlFiberResponse.Visibility = Visibility.Hidden;

                RowDefinitionGridFiberResponse.Height = new GridLength(0);
                RowDefinitionSection.Height = new GridLength(0);
            }

            this.Visibility = Visibility.Visible;
			
		}

		/// <summary>
		/// Redraws the frame diagram for the quantity selected in ComboBoxParameterY, or for
		/// _responseType when nothing is selected. A first pass finds the largest absolute
		/// converted value, which sizes the band of each section and the vertical axis. A second
		/// pass draws one polygon per section, labels it with its 1-based number and joins the
		/// section values with a black line. The method ends by redrawing the section panel.
		/// </summary>
		private void Refresh_GrapichsUserControl1()
		{
			GraphUserControlFrame.Clear();

			double[] abscissa, ordinate;
			double ordinatediagToShow;
			Color colordiagToShow = Color.Red;
			Color ColorUnselected = this.ColorUnselected;
			float LineWidth= 1;
			if (_el != null)
			{
				int Num = _el.NSections;
				var coorX = new double[Num];
				var coorY = new double[Num];

				GraphUserControlFrame.SuspendEvents = true;

				ResponseTypeEnum rtype = _responseType;
				if (ComboBoxParameterY.SelectedItem != null)
					rtype = (ResponseTypeEnum)Convert.ToInt32(((ComboBoxItem)ComboBoxParameterY.SelectedItem).Tag);

				DimensionalFigureEnum dimDist;
				string labelDist = DBModelManager.dbOutputManager.GetLabel(rtype, out dimDist);
				GraphUserControlFrame.Set("", "x [cm]", labelDist, Title,
					DimensionalFigureEnum.Length, dimDist);

				// Despite its name, minOrdinate ends as the largest absolute value over all
				// sections. It starts from 0, so it is never negative.
				double minOrdinate = 0;
				for (int el = 0; el < Num; el++)
				{
                    ModelManagement.ComputationalElementsOperations.FrameOperations.GetResponse(_el, el, out abscissa, out ordinate, out colordiagToShow, out ordinatediagToShow,
                        rtype);
					ordinatediagToShow = UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(ordinatediagToShow), dimDist);
					minOrdinate = Math.Max(minOrdinate, Math.Abs(ordinatediagToShow));

				}

				// The half-height of each band is 5% of that maximum: with a largest value of 200,
				// every polygon spans -10 to +10. When all values are zero, the band is flat.
				double offsetOrdinateE3 = minOrdinate*0.05;
				for (int el = 0; el < Num; el++)
				{
                    FrameSection frame_el = _collections.FrameSections.Get(_el.SectionKeys[el]);
                    // When no state is selected, the status of the first section drawn is cloned
                    // and section 0 becomes the selection.
                    if (_FrameSectionStatusSelected == null)
                    {
                        _FrameSectionStatusSelected = ModelManagement.ObjectCopier.Clone<FrameSectionState>(frame_el.Status);
                        IdFrameSectionSelected = 0;
                    }

                    ModelManagement.ComputationalElementsOperations.FrameOperations.GetResponse(_el, el, out abscissa, out ordinate,
						out colordiagToShow, out ordinatediagToShow, rtype);

					// The returned ordinates are overwritten so that every polygon is the same
					// band around zero, with corners 0 and 1 at the bottom and 2 and 3 at the top.
					// The colour returned by GetResponse still reflects the value.
					ordinate[0] = -offsetOrdinateE3;
					ordinate[1] = ordinate[0];
					ordinate[2] = -ordinate[0];
					ordinate[3] = -ordinate[0];

					ordinatediagToShow = UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(ordinatediagToShow), dimDist);


					// Each section adds one point, its abscissa and its converted value, to the
					// black line drawn after the loop.
					coorX[el] = frame_el.Abscissa;
					coorY[el] = ordinatediagToShow;

					GraphUserControlFrame.AddCurve(abscissa, ordinate, colordiagToShow,
						"", SymbolType.None, null, true, 2.0F, 7.0F, false, false, 1.0,
						DashStyle.Solid);
					
                    // The status and the section index passed with each polygon come back in
                    // MouseClickOnPolygonEventArgs as ObjectSelected and KeyObjectSelected.
                    if (el == IdFrameSectionSelected)
                    {
                        GraphUserControlFrame.AddPolygon(abscissa, ordinate, colordiagToShow,
                        System.Drawing.Color.Yellow, 5.0F, 
                        ordinatediagToShow.ToString("E3"), frame_el.Status, el);
                    }
                    else
                    {
                        GraphUserControlFrame.AddPolygon(abscissa, ordinate, colordiagToShow,
                        ColorUnselected, LineWidth,
                         ordinatediagToShow.ToString("E3"), frame_el.Status, el);
                    }
					// The label sits at the mean of the four corner coordinates, which is the
					// centre of the band.
					GraphUserControlFrame.AddText(abscissa.Sum() / 4, ordinate.Sum() / 4, (el + 1).ToString(), System.Drawing.Color.Black);

				}

				GraphUserControlFrame.AddCurve(coorX, coorY, System.Drawing.Color.Black,
						"", SymbolType.None, dimDist, true, 2.0F, 7.0F, false, false, 1.0,
						DashStyle.Solid);

				// Brings the selected polygon to the front so that neighbouring polygons do not
				// cover its highlight.
				if (IdFrameSectionSelected >= 0)
					GraphUserControlFrame.ShowPolygonInFront(IdFrameSectionSelected, true);

				GraphUserControlFrame.SuspendEvents = false;
				GraphUserControlFrame.Redraw(this, null);
				// A zero length is filled in from the distance between the first two nodes, so
				// that the x axis can span 0 to L. This writes the length into the frame object.
				if (_el.L == 0)
					_el.L = (_collections.Nodes.Get(_el.NodeKeys[1]).GetAs<Node>().Point - _collections.Nodes.Get(_el.NodeKeys[0]).GetAs<Node>().Point).Length();
				// The vertical range is symmetric, plus and minus the largest absolute value, so
				// both the bands and the value line fit.
				GraphUserControlFrame.SetAxisLimits(true, false, 0, _el.L, -minOrdinate, minOrdinate);

			}
			Refresh_GrapichsUserControlSection();

		}

        /// <summary>
        /// For a rectangular fiber section, draws the section outline and one marker per fiber,
        /// coloured by the sign of its stress; the selected fiber is a larger black star. Each
        /// fiber curve carries its index as its tag, which
        /// GrapichsUserControlSection_MouseClickOnPoint reads back. For other section types, only
        /// the final polygon and rectangle calls run.
        /// </summary>
        private void Refresh_GrapichsUserControlSection()
        {
            var fs = _collections.FrameSections.Get(_FrameSectionStatusSelected.ParentKey) as FiberFrameSection;
            if (fs != null)
            {
                if (fs is FiberRectangularFrameSection)
                {
                    var fs1 = fs as FiberRectangularFrameSection;


                    float sectionHeight = _collections.Templates[_el.SectionTemplateKey].GetH();
                    // The width is derived as area over height: an area of 600 with a height of 30
                    // gives a width of 20.
                    float sectionWidth = (float)_collections.Templates[_el.SectionTemplateKey].GetA() / sectionHeight;
                    // Five points close the rectangle, the fifth repeating the first.
                    double[] xWeb = new double[5];
                    {
                        xWeb[0] = Convert.ToDouble(-sectionWidth / 2);
                        xWeb[1] = +Convert.ToDouble(+sectionWidth / 2);
                        xWeb[2] = +Convert.ToDouble(+sectionWidth / 2);
                        xWeb[3] = Convert.ToDouble(-sectionWidth / 2);
                        xWeb[4] = Convert.ToDouble(-sectionWidth / 2);
                    };
                    double[] yWeb = new double[5];
                    {
                        yWeb[0] = Convert.ToDouble(-sectionHeight / 2);
                        yWeb[1] = Convert.ToDouble(-sectionHeight / 2);
                        yWeb[2] = Convert.ToDouble(+sectionHeight / 2);
                        yWeb[3] = Convert.ToDouble(+sectionHeight / 2);
                        yWeb[4] = Convert.ToDouble(-sectionHeight / 2);
                    };
                    GraphUserControlSection.Clear();
                    GraphUserControlSection.AddCurve(yWeb, xWeb, System.Drawing.Color.Black,
                        "", SymbolType.None, null, true, 2.0F, 7.0F, false, false, 1.0,
                        System.Drawing.Drawing2D.DashStyle.Solid);

                    // The marker size is twice the smaller grid spacing. For example, a height of
                    // 30 in 10 rows and a width of 20 in 5 columns give dy 3, dz 4 and s 6.
                    float dy = (float)(sectionHeight / fs1.Ny);
                    float dz = (float)(sectionWidth / fs1.Nz);
                    float s = Math.Min(dy, dz) * 2;
                    double[] y = new double[1];
                    double[] z = new double[1];
                    Color FiberColor;
                    // Graph events are suspended while the markers are added and are restored
                    // before Redraw.
                    GraphUserControlSection.SuspendEvents = true;
                    for (int fiber = 0; fiber < fs1.FiberX.Count; fiber++)
                    {
                        y[0] = fs1.BaricentricFiber(fiber, 0);
                        z[0] = fs1.BaricentricFiber(fiber, 1);
                        double val = fs1.FiberX[fiber].GetStress();
                        // Positive stress is drawn red, negative stress blue, and exactly zero
                        // grey.
                        if (val > 0)
                            FiberColor = Color.Red;
                        else if (val < 0)
                            FiberColor = Color.Blue;
                        else
                            FiberColor = Color.Gray;

                        if (fiber == IdFiberSelected)
                        {
                            FiberColor = Color.Black;
                            GraphUserControlSection.AddCurve(z, y, FiberColor,
                     "", SymbolType.Star, fiber, true, 4 * s, 7.0F, false, false, 1.0,
                     System.Drawing.Drawing2D.DashStyle.Solid);
                        }
                        else
                        {
                            GraphUserControlSection.AddCurve(z, y, FiberColor,
                    "", SymbolType.Circle, fiber, true, s, 7.0F, false, false, 1.0,
                    System.Drawing.Drawing2D.DashStyle.Solid);
                        }

                    }
                    GraphUserControlSection.SuspendEvents = false;
                    GraphUserControlSection.Redraw(this, null);
                    GraphUserControlSection.SetRect();
                }
            }

            GraphUserControlSection.ShowPolygonInFront(IdFrameSectionSelected, true);
            GraphUserControlSection.SetRect();

        }

        /// <summary>
        /// The order matters. The graph controls run their Loaded logic before init draws into
        /// them, and _suspendEvents is cleared only after init, so selection changes made during
        /// init are ignored.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			GraphUserControlFrame.UserControl_Loaded(sender, e);
            GraphUserControlSection.UserControl_Loaded(sender, e);
            GraphUserControlSectionResponse.UserControl_Loaded(sender, e);
            GraphUserControlFiberResponse.UserControl_Loaded(sender, e);

            init();
			_suspendEvents = false;
			SetSize();

        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (_suspendEvents)
				return;
			SetSize();
		}

		/// <summary>
		/// Clears the frame and section-response graphs when the window closes.
		/// </summary>
		private void Window_Closing(object sender, CancelEventArgs e)
		{
			GraphUserControlFrame.Clear();
            GraphUserControlSectionResponse.Clear();
		}

		/// <summary>
		/// Called on load and on every resize after setup.
		/// </summary>
		private void SetSize()
		{
			GraphUserControlFrame.SetSize(0.0, 0.0);
            GraphUserControlSectionResponse.SetSize(0.0, 0.0);
        }

		/// <summary>
		/// Builds the click tooltip for the frame diagram; the Y label follows ComboBoxParameterY,
		/// as in Refresh_GrapichsUserControl1. A tagged point also shows its ordinate; otherwise
		/// only x is shown. The x unit text is fixed as cm.
		/// </summary>
		private void GrapichsUserControlFrame_MouseClickOnPoint(object sender, GraphichsUserControl.MouseClickOnPointEventArgs e)
		{
			var timeResponse = _responseType;
			if (ComboBoxParameterY.SelectedItem != null)
				timeResponse = (ResponseTypeEnum)Convert.ToInt32(((ComboBoxItem)ComboBoxParameterY.SelectedItem).Tag);

			DimensionalFigureEnum dimDist;
			string labelDist = DBModelManager.dbOutputManager.GetLabel(timeResponse, out dimDist);

			if (e.Tag != null)
			{
				GraphUserControlFrame.ToolTipInMouseClick = "{x = " + e.MousePosition.X + " cm, " + labelDist + " = " + e.MousePosition.Y + "}";
			}
			else
				GraphUserControlFrame.ToolTipInMouseClick = "{x = " + e.MousePosition.X + " cm}";
		}

		/// <summary>
		/// A clicked polygon carries the section status and index set in
		/// Refresh_GrapichsUserControl1, and these become the selection. The section layout, the
		/// section history and the fiber history are then redrawn for that section.
		/// </summary>
		private void GrapichsUserControlFrameResponse_MouseClickOnPolygon(object sender,
            GraphichsUserControl.MouseClickOnPolygonEventArgs e)
		{
			
            _FrameSectionStatusSelected = (FrameSectionState)e.ObjectSelected;
			IdFrameSectionSelected = e.KeyObjectSelected;
            Refresh_GrapichsUserControlSection();
			ShowFrameSectionResponse(_FrameSectionStatusSelected, IdFrameSectionSelected,
                ToogleButtonSkeletonCurve.IsChecked.Value);

            ShowFiberResponse(_FrameSectionStatusSelected, IdFrameSectionSelected,
                    IdFiberSelected,
                    ToogleButtonSkeletonCurve.IsChecked.Value);


        }

        /// <summary>
        /// Shows the step and both coordinates of the clicked point. The step comes from the
        /// point's tag when one is set, and otherwise from its position in the curve. Only an
        /// untagged point on a clicked graph moves the current step, which then redraws the section
        /// and fiber histories.
        /// </summary>
        private void GrapichsUserControlSectionResponse_MouseClickOnPoint(object sender, GraphichsUserControl.MouseClickOnPointEventArgs e)
        {

            if (e.Tag != System.EventArgs.Empty)
            {

                Vector2 mousePosition = e.MousePosition;
                var dimensionalFigureX = (ResponseTypeEnum)Convert.ToInt32(((ComboBoxItem)ComboBoxParameterX.SelectedItem).Tag);
                int indexY = Convert.ToInt32(((ComboBoxItem)ComboBoxParameterY.SelectedItem).Tag);
                DimensionalFigureEnum dimensional_X;
                string labelDistX = DBModelManager.dbOutputManager.GetLabel(dimensionalFigureX, out dimensional_X);
                DimensionalFigureEnum dimensional_Y;
                string labelDistY = DBModelManager.dbOutputManager.GetLabel((ResponseTypeEnum)indexY, out dimensional_Y);

                int index;
                if (e.Tag != null)
                    index = Convert.ToInt32(e.Tag);
                else
                    index = e.PointIndex;
                GraphUserControlSectionResponse.ToolTipInMouseClick =
                    "{Step=" + index + ", " + labelDistX + " = " + mousePosition.X + ", " + labelDistY + " = " + mousePosition.Y + "}";
                if (GraphUserControlSectionResponse.IsClicked)
                    if (e.Tag == null)
                    {
                        _step = index;
                        DecimalUpDownStep.Value = _step;
                        ShowFrameSectionResponse(_FrameSectionStatusSelected, IdFrameSectionSelected,
                            ToogleButtonSkeletonCurve.IsChecked.Value);

                        ShowFiberResponse(_FrameSectionStatusSelected, IdFrameSectionSelected,
                            IdFiberSelected,
                            ToogleButtonSkeletonCurve.IsChecked.Value);
                    }
            }


        }


        /// <summary>
        /// The tag is the fiber index set in Refresh_GrapichsUserControlSection. That fiber's
        /// stress is converted to the default pressure unit for the tooltip. A click also selects
        /// the fiber, redraws the layout with its star marker and draws the fiber's history.
        /// </summary>
        private void GrapichsUserControlSection_MouseClickOnPoint(object sender, GraphichsUserControl.MouseClickOnPointEventArgs e)
        {
            if (e.Tag != null)
            {
                Vector2 mousePosition = e.MousePosition;

                var fiberCoor = _collections.FrameSections.Get(_FrameSectionStatusSelected.ParentKey) as FiberFrameSection;
                double sigma = fiberCoor.FiberX[(int)e.Tag].GetStress();
                sigma = UnitsManagement.UnitSetDefault.ConvertFromBase(sigma, DimensionalFigureEnum.Pressure);
                string sigmaName = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Pressure);
                GraphUserControlSection.ToolTipInMouseClick =
                    "{Fiber=" + e.Tag + ", Z=" + mousePosition.X.ToString("F") + ", Y=" + mousePosition.Y.ToString("F")+ ", Stress=" + sigma+sigmaName+ "}";
                if (GraphUserControlSection.IsClicked)
                {
                    IdFiberSelected = Convert.ToInt32(e.Tag);
                    Refresh_GrapichsUserControlSection();
                    ShowFiberResponse(_FrameSectionStatusSelected, IdFrameSectionSelected,
                            IdFiberSelected,
                            ToogleButtonSkeletonCurve.IsChecked.Value);
                }
            }

        }

        private void GrapichsUserControlSection_MouseClickOnPolygon(object sender, GraphichsUserControl.MouseClickOnPolygonEventArgs e)
        {

        }

        /// <summary>
        /// Works like the section-response handler but reads the fiber parameter combos, and it
        /// always takes the step from the clicked point's index.
        /// </summary>
        private void GrapichsUserControlFiberResponse_MouseClickOnPoint(object sender, GraphichsUserControl.MouseClickOnPointEventArgs e)
        {
            Vector2 mousePosition = e.MousePosition;
            var dimensionalFigureX = (ResponseTypeEnum)Convert.ToInt32(((ComboBoxItem)ComboBox2ParameterX.SelectedItem).Tag);
            int indexY = Convert.ToInt32(((ComboBoxItem)ComboBox2ParameterY.SelectedItem).Tag);
            DimensionalFigureEnum dimensional_X;
            string labelDistX = DBModelManager.dbOutputManager.GetLabel(dimensionalFigureX, out dimensional_X);
            DimensionalFigureEnum dimensional_Y;
            string labelDistY = DBModelManager.dbOutputManager.GetLabel((ResponseTypeEnum)indexY, out dimensional_Y);

            GraphUserControlFiberResponse.ToolTipInMouseClick =
                "{Step=" + e.PointIndex + ", " + labelDistX + " = " + mousePosition.X + ", " + labelDistY + " = " + mousePosition.Y + "}";
            if (e.Tag != System.EventArgs.Empty)
                if (GraphUserControlFiberResponse.IsClicked)
            {

                _step = e.PointIndex;
                DecimalUpDownStep.Value = _step;
                ShowFrameSectionResponse(_FrameSectionStatusSelected, IdFrameSectionSelected,
                    ToogleButtonSkeletonCurve.IsChecked.Value);

                ShowFiberResponse(_FrameSectionStatusSelected, IdFrameSectionSelected,
                    IdFiberSelected,
                    ToogleButtonSkeletonCurve.IsChecked.Value);


            }
        }




        /// <summary>
        /// Plots the selected fiber's history. Spring states up to _stepMax are fetched, the values
        /// of the two chosen quantities are taken from them, and the curve is drawn with a red
        /// marker at _step. Nothing is drawn without a state, both parameter selections and a fiber
        /// index of 0 or more. Exceptions are caught and discarded, so whatever was already drawn
        /// stays on the graph.
        /// </summary>
        private void ShowFiberResponse(FrameSectionState frameSectionState, 
            int IdFrameSectionSelected, int IdFiberSelected, bool ShowBackboneCurve)
        {
            if (GraphUserControlFiberResponse == null)
                return;

            try
            {
                if (frameSectionState == null || ComboBox2ParameterX.SelectedItem == null ||
                    ComboBox2ParameterY.SelectedItem == null||
                    IdFiberSelected<0)
                    return;

                // The fiber section is looked up from the _FrameSectionStatusSelected field, not
                // from the frameSectionState argument; every caller in this class passes that
                // field.
                var fs = _collections.FrameSections.Get(_FrameSectionStatusSelected.ParentKey) as FiberFrameSection;
                if (fs != null)
                {
                    var fiber = fs.FiberX[IdFiberSelected];

                    // The units in this label are fixed text, not converted.
                    LabelFiber.Content = fiber.Type.ToString() + " - " +
                        "K = " + fiber.GetK(0) + " kN/cm" + " - " +
                         "A = " + fiber.Area + " cm²";

                    double yBar = fs.BaricentricFiber(IdFiberSelected, 0);
                    double zBar = fs.BaricentricFiber(IdFiberSelected, 1);

                    var obst = DBModelManager.dbOutputManager.GetSpringStates(_analysisKey, _combination, _stepMax,
                        fs.Key, fs.TypeElem, fiber.SpringPurpose,  IdFiberSelected);

                    var obstCount = obst.Count;
                    ResponseTypeEnum dof1 = (ResponseTypeEnum)Convert.ToInt32(((ComboBoxItem)ComboBox2ParameterX.SelectedItem).Tag);
                    ResponseTypeEnum dof2 = (ResponseTypeEnum)Convert.ToInt32(((ComboBoxItem)ComboBox2ParameterY.SelectedItem).Tag);
                    var valueX = DBModelManager.dbOutputManager.GetValues(fiber, dof1, obst);
                    var valueY = DBModelManager.dbOutputManager.GetValues(fiber, dof2, obst);

                    DimensionalFigureEnum dimensionalFigureX;
                    DimensionalFigureEnum dimensionalFigureY;
                    var indexX = (ResponseTypeEnum)Convert.ToInt32(((ComboBoxItem)ComboBox2ParameterX.SelectedItem).Tag);
                    var indexY = Convert.ToInt32(((ComboBoxItem)ComboBox2ParameterY.SelectedItem).Tag);
                    string labelX = DBModelManager.dbOutputManager.GetLabel(indexX, out dimensionalFigureX);
                    string labelY = DBModelManager.dbOutputManager.GetLabel((ResponseTypeEnum)indexY, out dimensionalFigureY);

                    string fiberLabel = "Fiber " + IdFiberSelected + " @(y=" + yBar + " cm; z=" + zBar + " cm)";

                    GraphUserControlFiberResponse.Set(fiberLabel, labelX, labelY, fiberLabel,
                         dimensionalFigureX, dimensionalFigureY,
                        false, true, true, true);

                    // Values are indexed by step. With eleven values (steps 0 to 10), a _step of
                    // 12 only logs a message, and the curve is drawn without the marker.
                    if (valueX.Length - 1 >= _step)
                        GraphUserControlFiberResponse.AddPoint(valueX[_step], valueY[_step], ColorSelected, 20f, _step,
                        SymbolType.Circle, false, "Point", 1.0);
                    else
                        Logger.Log("Unable to show response at step=" + _step, DebugLevel.Check);
                    GraphUserControlFiberResponse.AddCurve(valueX, valueY,
                        Color.Black,
                        "", SymbolType.Circle, null, true, 2f, 7f, false, false, 1.0,
                        DashStyle.Solid);
                    GraphUserControlFiberResponse.SetSize(0, 0);
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads the section's states up to _stepMax, builds one table row per state and plots the
        /// X quantity against the Y quantity with a red marker at _step. Whether the graph or the
        /// table is visible follows ToogleButton1. The method returns early when no state or
        /// parameter is selected. A null or empty history leaves the previous plot and table in
        /// place, and exceptions are logged.
        /// </summary>
        private void ShowFrameSectionResponse(FrameSectionState frameSectionState, int id,
            bool ShowBackboneCurve)
        {
            try
            {
                if (frameSectionState == null || ComboBoxParameterX.SelectedItem == null || ComboBoxParameterY.SelectedItem == null)
                    return;


            ShowSpringResponseTable1(frameSectionState, id);
            var obst = 
                    DBModelManager.dbOutputManager.GetFrameSectionStates(_analysisKey, _combination, _stepMax, frameSectionState.ParentKey);

                myItems = new List<FrameSectionResponseGridItem>();

                if (obst != null && obst.Count > 0)
                {
                    for (var i = 0; i < obst.Count; i++)
                    {
                        // Each row's Step is the state's position in the returned list.
                        FrameSectionState fs_element = obst[i];
                        // Displacements, deformations and forces are converted to default units;
                        // the Beta values are shown as stored.
                        var d_Ux = UnitsManagement.UnitSetDefault.ConvertFromBase(fs_element.DisplacementsSx[0], DimensionalFigureEnum.Length);
                        var d_Uy = UnitsManagement.UnitSetDefault.ConvertFromBase(fs_element.DisplacementsSx[1], DimensionalFigureEnum.Length);
                        var d_Uz = UnitsManagement.UnitSetDefault.ConvertFromBase(fs_element.DisplacementsSx[2], DimensionalFigureEnum.Length);

                        var d_BetaX = fs_element.BetaX;
                        var d_BetaY = fs_element.BetaY;
                        var d_BetaZ = fs_element.BetaZ;
                        var d_BetaT = fs_element.BetaT;

                        var d_EpsX = UnitsManagement.UnitSetDefault.ConvertFromBase(fs_element.Deformations[0], DimensionalFigureEnum.Adimensional);
                        var d_ChiY = UnitsManagement.UnitSetDefault.ConvertFromBase(fs_element.Deformations[1], DimensionalFigureEnum.Curvature);
                        var d_ChiZ = UnitsManagement.UnitSetDefault.ConvertFromBase(fs_element.Deformations[2], DimensionalFigureEnum.Curvature);
                        var d_ChiT = UnitsManagement.UnitSetDefault.ConvertFromBase(fs_element.Deformations[3], DimensionalFigureEnum.Adimensional);

                        var d_N = UnitsManagement.UnitSetDefault.ConvertFromBase(fs_element.Forces[0], DimensionalFigureEnum.Force);
                        var d_My = UnitsManagement.UnitSetDefault.ConvertFromBase(fs_element.Forces[1], DimensionalFigureEnum.Moment);
                        var d_Mz = UnitsManagement.UnitSetDefault.ConvertFromBase(fs_element.Forces[2], DimensionalFigureEnum.Moment);
                        var d_Mt = UnitsManagement.UnitSetDefault.ConvertFromBase(fs_element.Forces[3], DimensionalFigureEnum.Moment);

                        myItems.Add(new FrameSectionResponseGridItem
                        {
                            Step = i.ToString(),
                            Ux = d_Ux.ToString(),
                            Uy = d_Uy.ToString(),
                            Uz = d_Uz.ToString(),
                            BetaX = d_BetaX.ToString(),
                            BetaY = d_BetaY.ToString(),
                            BetaZ = d_BetaZ.ToString(),
                            BetaT = d_BetaT.ToString(),
                            EpsX = d_EpsX.ToString(),
                            ChiY = d_ChiY.ToString(),
                            ChiZ = d_ChiZ.ToString(),
                            ChiT = d_ChiT.ToString(),
                            N = d_N.ToString(),
                            My = d_My.ToString(),
                            Mz = d_Mz.ToString(),
                            Mt = d_Mt.ToString(),

                        });
                    }


                    var dof1 = (ResponseTypeEnum)Convert.ToInt32(((ComboBoxItem)ComboBoxParameterX.SelectedItem).Tag);
                    var dof2 = Convert.ToInt32(((ComboBoxItem)ComboBoxParameterY.SelectedItem).Tag);
                    var valueX = DBModelManager.dbOutputManager.GetValues(dof1, obst);
                    var valueY = DBModelManager.dbOutputManager.GetValues((ResponseTypeEnum)dof2, obst);

                    DimensionalFigureEnum dimensionalFigureX;
                    DimensionalFigureEnum dimensionalFigureY;

                    DBModelManager.dbOutputManager.GetLabel(dof1, out dimensionalFigureX);
                    DBModelManager.dbOutputManager.GetLabel((ResponseTypeEnum)dof2, out dimensionalFigureY);

                    // Axis titles come from the text of the combo items; the GetLabel calls above
                    // are used only for their dimensions.
                    string labelX = ((ComboBoxItem)ComboBoxParameterX.SelectedItem).Content.ToString();
                    string labelY = ((ComboBoxItem)ComboBoxParameterY.SelectedItem).Content.ToString();

                    GraphUserControlSectionResponse.Set("Response", labelX, labelY, labelY + " - " + labelX,
                        dimensionalFigureX, dimensionalFigureY,
                        false, true, true, true);

                    if (valueX.Length - 1 >= _step)
                        GraphUserControlSectionResponse.AddPoint(valueX[_step], valueY[_step], ColorSelected, 20f, _step,
                        SymbolType.Circle, false, "Point", 1.0);
                    else
                        Logger.Log("Unable to show response at step=" + _step, DebugLevel.Check);
                    GraphUserControlSectionResponse.AddCurve(valueX, valueY,
                        ColorUnselected,
                        "Curve", SymbolType.Circle, null, true, 2.5f, 7f, false, false, 1.0,
                        DashStyle.Solid);
                    GraphUserControlSectionResponse.SetSize(0, 0);

                    // show the curve or the table
                    if (ToogleButton1.IsChecked.Value) GraphUserControlSectionResponse.Visibility = Visibility.Hidden;
                    else GraphUserControlSectionResponse.Visibility = Visibility.Visible;

                    // Clearing ItemsSource first makes the ListView drop the old rows before it
                    // binds the new list.
                    ListView1.ItemsSource = null;
                    ListView1.ItemsSource = myItems;

                    if (ToogleButton1.IsChecked.Value)
                        ListView1.Visibility = Visibility.Visible;
                    else ListView1.Visibility = Visibility.Hidden;



                }
            }
            catch (Exception e)
            {
                  Logger.Log(e, DebugLevel.Check);
            }
        }

        /// <summary>
        /// Shows the section index and its local abscissa. The label's content becomes the id
        /// followed by the abscissa text.
        /// </summary>
        private void ShowSpringResponseTable1(FrameSectionState spr, int id)
        {
            if (spr == null)
                return;

            LabelSection.Content = id;
            FrameSection ss = _collections.FrameSections.Get(spr.ParentKey);
            LabelSection.Content += ", Local abscissa X = " + ss.Abscissa + " cm";
        }


        /// <summary>
        /// Table mode hides the curve and the skeleton toggle.
        /// </summary>
        private void ToggleButton1_Checked(object sender, RoutedEventArgs e)
        {
            GraphUserControlSectionResponse.Visibility = Visibility.Hidden;
            ToogleButtonSkeletonCurve.Visibility = Visibility.Hidden;

            ListView1.Visibility = Visibility.Visible;
            ToogleButton1.Content = "Show graph";
        }

        /// <summary>
        /// Switches back to graph mode only when a section is selected; otherwise the table stays
        /// visible.
        /// </summary>
        private void ToogleButton1_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_FrameSectionStatusSelected != null)
            {
                GraphUserControlSectionResponse.Visibility = Visibility.Visible;
                GraphUserControlSectionResponse.SetSize(0, 0);

                ToogleButtonSkeletonCurve.Visibility = Visibility.Visible;

                ListView1.Visibility = Visibility.Hidden;
                ToogleButton1.Content = "Show table";
            }
        }



        /// <summary>
        /// Both skeleton toggle handlers only redraw the section history.
        /// </summary>
        private void ToogleButtonSkeletonCurve_Checked(object sender, RoutedEventArgs e)
        {
            ShowFrameSectionResponse(_FrameSectionStatusSelected, IdFrameSectionSelected,
                ToogleButtonSkeletonCurve.IsChecked.Value);
        }
        private void ToogleButtonSkeletonCurve_Unchecked(object sender, RoutedEventArgs e)
        {
            ShowFrameSectionResponse(_FrameSectionStatusSelected, IdFrameSectionSelected,
                ToogleButtonSkeletonCurve.IsChecked.Value);
        }

        /// <summary>
        /// Reads the AnalysisState stored as the item's Tag in init and jumps to that state's step.
        /// The same step also becomes _stepMax and the maximum of the step box.
        /// </summary>
        private void ComboBoxAnalysis_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_suspendEvents) return;

            AnalysisState item = (ComboBoxAnalysis.SelectedItem as ComboBoxItem).Tag as AnalysisState;

            _analysisKey = item.Key;
            _combination = item.Combination;
            _step = item.Step;
            _stepMax = item.Step;
            _SelectedAnalysis = AnalysesExecuted[_analysisKey];

            DecimalUpDownStep.Maximum = item.Step;
            // When the step box already holds that value, setting it again does not reach
            // DecimalUpDownStep_ValueChanged, so the state request is made here instead.
            bool stepUnchanged = DecimalUpDownStep.Value == (Decimal)_step;
            DecimalUpDownStep.Value = _step;
            if (stepUnchanged)
                DBModelManager.dbOutputManager.GetObjectStatusRequest(_analysisKey, _combination, _step, _responseType, true, false);


            Refresh_GrapichsUserControl1();
            ShowFrameSectionResponse(_FrameSectionStatusSelected, IdFrameSectionSelected,
                ToogleButtonSkeletonCurve.IsChecked.Value);

            ShowFiberResponse(_FrameSectionStatusSelected, IdFrameSectionSelected,
                     IdFiberSelected,
                     ToogleButtonSkeletonCurve.IsChecked.Value);


        }

        /// <summary>
        /// Requests the object states for the new step before redrawing the frame diagram and both
        /// histories.
        /// </summary>
        private void DecimalUpDownStep_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            _step = Convert.ToInt32(DecimalUpDownStep.Value);
            DBModelManager.dbOutputManager.GetObjectStatusRequest(_analysisKey, _combination, _step, _responseType, true, false);

            Refresh_GrapichsUserControl1();
            ShowFrameSectionResponse(_FrameSectionStatusSelected, IdFrameSectionSelected,
                ToogleButtonSkeletonCurve.IsChecked.Value);

            ShowFiberResponse(_FrameSectionStatusSelected, IdFrameSectionSelected,
                     IdFiberSelected,
                     ToogleButtonSkeletonCurve.IsChecked.Value);
        }


        /// <summary>
        /// The X parameter affects only the section history.
        /// </summary>
        private void ComboBoxParameterX_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GraphUserControlSectionResponse.Clear();
            ShowFrameSectionResponse(_FrameSectionStatusSelected, IdFrameSectionSelected,
                ToogleButtonSkeletonCurve.IsChecked.Value);

        }

        /// <summary>
        /// The Y parameter also drives the frame diagram, so the diagram is redrawn as well.
        /// </summary>
        private void ComboBoxParameterY_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Refresh_GrapichsUserControl1();
            GraphUserControlSectionResponse.Clear();
            ShowFrameSectionResponse(_FrameSectionStatusSelected, IdFrameSectionSelected,
                ToogleButtonSkeletonCurve.IsChecked.Value);
        }

        /// <summary>
        /// The fiber parameter combos only redraw the fiber history.
        /// </summary>
        private void ComboBox2ParameterX_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ShowFiberResponse(_FrameSectionStatusSelected, IdFrameSectionSelected,
                   IdFiberSelected,
                   ToogleButtonSkeletonCurve.IsChecked.Value);
        }

        private void ComboBox2ParameterY_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ShowFiberResponse(_FrameSectionStatusSelected, IdFrameSectionSelected,
                   IdFiberSelected,
                   ToogleButtonSkeletonCurve.IsChecked.Value);
        }
    }
}
