/*
 * Runs a single spring constitutive law under a user-defined load history and plots its response
 * in a maximized WPF window. The combo box sets the spring type _ct and places the matching
 * parameter control in border1. GetSpring reads that control into _spring, and Run passes _spring
 * and the history from LoadHistoryControl1 to SpringOperations.Run, keeping the states in
 * _listOut. ShowSpringResponse turns _listOut into the force-displacement, force-axial and energy
 * graphs and the table rows, and ShowBackBoneCurve overlays the spring's backbone on the graph
 * that fits _ct. The toggle buttons replay _listOut between table and graph views, and
 * _suspendEvents keeps the resize and type-change handlers idle until Window_Loaded has run init.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows;
using IDEcontrols.ConstitutiveLaw;
using IDEcontrols.CustomStandard;
using ModelManagement.ComputationalElementsOperations;
using Objects;
using Objects.ElementStates;
using ResourcesManager;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using Xceed.Wpf.Toolkit;
using UnitsManagement = UtilityLibrary.Units.UnitsManagement;
using ZedGraph;

using System.Windows.Controls;
using System.Windows.Documents;


namespace WindowsHistra.Response
{
    /// <summary>
    /// Interaction logic for WindowConstitutiveLaw.xaml
    /// </summary>
    public partial class WindowConstitutiveLaw : Window
    {
        #region variables

        /// <summary>
        /// Three point pairs for the positive branch, passed to the ReinforcingBarType spring in
        /// GetSpring; the r values are scaled by 1/1000, so r1p = 2.3 / 1000 = 0.0023 and r3p =
        /// 0.25.
        /// </summary>
        private double m1p = 66.8, r1p = 2.3 / 1000, m2p = 100.2, r2p = 117.5 / 1000, m3p = 130.0, r3p = 250.0 / 1000;
        /// <summary>
        /// The negative-branch pairs are the positive ones with the sign flipped, e.g. m1n = -66.8
        /// and r1n = -0.0023.
        /// </summary>
        private double m1n = -66.8, r1n = -2.3 / 1000, m2n = -100.2, r2n = -117.5 / 1000, m3n = -130.0, r3n = -250.0 / 1000;
        /// <summary>
        /// These have no initializer, so they hold 0.0 when GetSpring passes them to the
        /// ReinforcingBarType spring.
        /// </summary>
        private double pinchXp, pinchYp, pinchXn, pinchYn, d1p, d2p, d1n, d2n;
        /// <summary>
        /// bp starts at 1.0, while bn has no initializer and starts at 0.0.
        /// </summary>
        private double bp = 1.0, bn;
        private double _R0, _cR1, _cR2, _a1, _a3;

        private double _Fy = 100, _E0 = 1000, _b = 0.1, _a2 = 1, _a4 = 1;
        private double _Xmin = -1, _Xmax = 1, _Ymin = -1, _Ymax = 1;

        private double sigInit=0.0;
        /// <summary>
        /// Unit symbols are read once, when the window is constructed, from the default unit set;
        /// the column headers, axis titles and tooltips all reuse these strings.
        /// </summary>
        private string unit_len = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.length);
        private string unit_force = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.force);
        private string unit_forcePerLen = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.forcePerLength);
        private string unit_sigma = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.stress);

        /// <summary>
        /// ColorUnselected draws the response curves, the total energy and U/Umax; ColorSelected
        /// draws N/Nmax.
        /// </summary>
        private Color ColorUnselected = Color.Black, ColorSelected = Color.Red;
        /// <summary>
        /// Starts true and is cleared only after init in Window_Loaded; while it is set,
        /// Window_SizeChanged and comboBox1_SelectionChanged return at once, because the graphs and
        /// parameter controls they touch are not set up yet.
        /// </summary>
        private bool _suspendEvents = true;

        #region instance required
        /// <summary>
        /// States returned by the last SpringOperations.Run; null until Run has executed, and the
        /// toggle handlers redraw from it without running the model again.
        /// </summary>
        private List<SpringStateDBclass> _listOut = null;
        /// <summary>
        /// Chosen spring type: init sets ElastoPlasticType and comboBox1_SelectionChanged replaces
        /// it. It selects the control GetSpring reads, the law SpringOperations.Run applies and the
        /// graph ShowBackBoneCurve draws on.
        /// </summary>
        private SpringTypeEnum _ct;

        /// <summary>
        /// One field per parameter control; GetSpring reads only the one for _ct, and init or
        /// comboBox1_SelectionChanged must have created it before GetSpring runs.
        /// </summary>
        private EPlinearControl _EPlinearControl;
        private ArmFriedControl _ArmFriedControl;
        private CoulombControl _CoulombControl;
        private CacovicControl _CacovicControl;
        private CoulombControl02 _CoulombControl02;
        private StokControl _stokControl;
        private HystereticControl _HystereticControl;
        private Concrete01Control _Concrete01Control;
        private Concrete02Control _Concrete02Control;
        /// <summary>
        /// Built by GetSpring from the active control; ShowSpringResponse reads its K for the
        /// elastic energy and ShowBackBoneCurve asks it for the backbone.
        /// </summary>
        private Spring _spring;
        /// <summary>
        /// Rows for ListView1, rebuilt by ShowSpringResponse whenever it receives a non-null list.
        /// </summary>
        private List<SpringResponseGridItem> myItems;
        private bool _isUserSetted;
        #endregion
        #endregion

        public WindowConstitutiveLaw()
        {
            // Events are suspended before InitializeComponent, so handlers fired while the XAML is
            // built do nothing until Window_Loaded has called init.
            _suspendEvents = true;
            InitializeComponent();
            this.Icon = ImageHelper.Icon;
            WindowState = WindowState.Maximized;
        }

        /// <summary>
        /// Puts the window in its default state: the elasto-plastic type with its control in
        /// border1, the pairing GetSpring expects for that type, plus the table headers with unit
        /// symbols and the titles and legends of the four graphs.
        /// </summary>
        private void init()
        {
            _ct = SpringTypeEnum.ElastoPlasticType;
            _EPlinearControl = new EPlinearControl();
            border1.Child = _EPlinearControl;

            GridViewControl.Columns[1].Header = "U [" + unit_len + "]";
            GridViewControl.Columns[2].Header = "F [" + unit_force + "]";
            GridViewControl.Columns[3].Header = "N [" + unit_force + "]";
            GridViewControl.Columns[4].Header = "Ktang [" + unit_forcePerLen + "]";
            GridViewControl.Columns[5].Header = "Phase";
            GridViewControl.Columns[6].Header = "Up0 [" + unit_len + "]";
            GridViewControl.Columns[7].Header = "Up1 [" + unit_len + "]";
            GridViewControl.Columns[8].Header = "Fy0 [" + unit_force + "]";
            GridViewControl.Columns[9].Header = "Fy1 [" + unit_force + "]";

            Title = Software.NameHiStrA + " - Constitutive Law Viewer";

            // The load-history axes are dimensionless because ShowLoadHistory divides each history
            // by its largest absolute value before plotting.
            GrapichsUserControlLoadHistory.Set("Displacements", "Step", "U/Umax - N/Nmax", string.Empty, DimensionalFigureEnum.adimensional, DimensionalFigureEnum.adimensional, false, false, false, false, false);
            GrapichsUserControlLoadHistory.ShowLegend(true);

            GrapichsUserControlEnergy.Set("Spring response", "Step", "E [" + unit_force + " " + unit_len + "]", "", DimensionalFigureEnum.adimensional, DimensionalFigureEnum.energy, false, false, false, false, false);
            GrapichsUserControlEnergy.ShowLegend(true);

            GrapichsUserControlForceDisp.Set("Spring response", "U [" + unit_len + "]", "F [" + unit_force + "]", string.Empty, DimensionalFigureEnum.length, DimensionalFigureEnum.force, false, false, false, false, false);
            GrapichsUserControlForceDisp.ShowLegend(false);

            GrapichsUserControlForceN.Set("Spring response", "N [" + unit_force + "]", "F [" + unit_force + "]", string.Empty, DimensionalFigureEnum.force, DimensionalFigureEnum.force, false, false, false, false, false);
            GrapichsUserControlForceN.ShowLegend(false);
        }

        #region Window Event Handler
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            GrapichsUserControlLoadHistory.UserControl_Loaded(sender, e);
            GrapichsUserControlEnergy.UserControl_Loaded(sender, e);
            GrapichsUserControlForceDisp.UserControl_Loaded(sender, e);
            GrapichsUserControlForceN.UserControl_Loaded(sender, e);
            // init must run before _suspendEvents is cleared, so a resize or combo change cannot
            // reach controls that do not exist yet.
            init();
            _suspendEvents = false;
            SetSize();

            // With events live, the load history control is run and the skeleton toggle is set;
            // setting IsChecked to true raises its Checked handler when the toggle was unchecked,
            // which builds _spring and draws _listOut with the backbone.
            LoadHistoryControl1.Run();
            ToogleButtonSkeletonCurve.IsChecked = true;
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_suspendEvents)
                return;
            SetSize();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GrapichsUserControlLoadHistory.Clear();
            GrapichsUserControlForceDisp.Clear();
        }
        #endregion

        #region Resize

        /// <summary>
        /// Resizes three of the four graphs; the force-axial graph is sized separately in
        /// ShowSpringResponse and ShowBackBoneCurve.
        /// </summary>
        private void SetSize()
        {
            GrapichsUserControlLoadHistory.SetSize();
            GrapichsUserControlForceDisp.SetSize();
            GrapichsUserControlEnergy.SetSize();
        }

        #endregion
        private void LoadHistoryControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
        private void GrapichsUserControlLoadHistory_MouseClickOnPoint(object sender, GraphichsUserControl.MouseClickOnPointEventArgs e)
        {
            // Shows the point index and the clicked ordinate to three decimals; the ordinate is
            // the normalized U/Umax or N/Nmax, so no unit is appended.
            GrapichsUserControlLoadHistory.ToolTipInMouseClick = "{Step=" + e.PointIndex.ToString()
                + ", Value=" + e.MousePosition.Y.ToString("F3") + "}";
        }
        private void GrapichsUserControlForceDisp_MouseClickOnPoint(object sender, GraphichsUserControl.MouseClickOnPointEventArgs e)
        {
            // Applies ConvertFromBase for length and force to the clicked position before
            // formatting; U uses exponential format, e.g. 0.0023 gives 2.300E-003, while F keeps
            // three fixed decimals.
            var pos = e.MousePosition;
            pos.X = UnitsManagement.UnitSetDefault.ConvertFromBase(pos.X, DimensionalFigureEnum.length);
            pos.Y = UnitsManagement.UnitSetDefault.ConvertFromBase(pos.Y, DimensionalFigureEnum.force);
            GrapichsUserControlForceDisp.ToolTipInMouseClick = "{Step=" + e.PointIndex.ToString()
                 + ", U=" + pos.X.ToString("E3") + " " + unit_len
                 + ", F=" + pos.Y.ToString("F3") + " " + unit_force + "}";
        }
        private void GrapichsUserControlForceN_MouseClickOnPoint(object sender, GraphichsUserControl.MouseClickOnPointEventArgs e)
        {
            // Same as the force-displacement tooltip, but both axes are forces, so both
            // coordinates go through the force conversion.
            var pos = e.MousePosition;
            pos.X = UnitsManagement.UnitSetDefault.ConvertFromBase(pos.X, DimensionalFigureEnum.force);
            pos.Y = UnitsManagement.UnitSetDefault.ConvertFromBase(pos.Y, DimensionalFigureEnum.force);
            GrapichsUserControlForceN.ToolTipInMouseClick = "{Step=" + e.PointIndex.ToString()
                 + ", N=" + pos.X.ToString("F3") + " " + unit_force
                 + ", F=" + pos.Y.ToString("F3") + " " + unit_force + "}";

        }
        private void GrapichsUserControlEnergy_MouseClickOnPoint(object sender, GraphichsUserControl.MouseClickOnPointEventArgs e)
        {
            // Prints the raw X and Y of the click with default formatting and no unit conversion.
            GrapichsUserControlEnergy.ToolTipInMouseClick = "{Step = " + e.MousePosition.X.ToString() + "; E = " + e.MousePosition.Y.ToString() + " " + unit_force + " " + unit_len + "}";
        }
        /// <summary>
        /// Raised when the load history table changes; only the normalized history plot is
        /// refreshed and the spring is not rerun.
        /// </summary>
        private void LoadHistoryControl1_UpdateTableEvent(object sender, EventArgs e)
        {
            ShowLoadHistory();
        }

        /// <summary>
        /// Plots the displacement history and, when present, the axial-force history against the
        /// step index, each divided by its largest absolute value so both lie in -1..1; for example
        /// pd = {0, 2, -4} gives mD = 4 and plotted values {0, 0.5, -1}.
        /// </summary>
        private void ShowLoadHistory()
        {
            GrapichsUserControlLoadHistory.Clear();

            double[] pd, nd;
            LoadHistoryControl1.GetLoad(out pd, out nd);
            // At least two displacement points are needed for a curve; with one point or none the
            // graph stays cleared.
            if (pd != null && pd != null && pd.Length > 1)
            {
                double[] it = new double[pd.Length];
                double mD = Math.Max(Math.Abs(pd.Min()), Math.Abs(pd.Max()));
                double mF = 0.0;
                // nd is optional: when it is null only U/Umax is drawn, and when present it is
                // indexed with pd's indices, so it must hold at least as many values as pd.
                if (nd != null)
                    mF = Math.Max(Math.Abs(nd.Min()), Math.Abs(nd.Max()));

                // pd and nd are overwritten in place with the normalized values.
                for (int i = 0; i < pd.Length; i++)
                {
                    it[i] = i;
                    pd[i] /= mD;
                    if (nd != null)
                        nd[i] /= mF;
                }

                GrapichsUserControlLoadHistory.AddCurve(it, pd, ColorUnselected, "U/Umax", SymbolType.None, null, true);

                if (nd != null)
                    GrapichsUserControlLoadHistory.AddCurve(it, nd, ColorSelected, "N/Nmax", SymbolType.None, null, true, 1.5f);

                GrapichsUserControlLoadHistory.SetSize();
            }
        }

        /// <summary>
        /// Turns a list of spring states into table rows and three graphs: force against
        /// displacement, force against axial force N, and total, elastic and plastic energy against
        /// step. Every value is converted from base to display units through a float before use. A
        /// null list skips the rebuild and rebinds the existing myItems; a list with one state or
        /// none gives an empty table and no curves.
        /// </summary>
        private void ShowSpringResponse(List<SpringStateDBclass> list, bool ShowSkeletonCurve)
        {
            GrapichsUserControlForceDisp.Clear();
            GrapichsUserControlForceN.Clear();
            GrapichsUserControlEnergy.Clear();

            #region showgraphs
            // The source is detached first and rebound to the new myItems at the end, so the
            // ListView shows the fresh list.
            ListView1.ItemsSource = null;

            if (list != null)
            {
                #region grid
                myItems = new List<SpringResponseGridItem>();

                if (list != null && list.Count > 1)
                {
                    double[] its = new double[list.Count];
                    double[] dis = new double[list.Count];
                    double[] forceT = new double[list.Count];
                    double[] energy = new double[list.Count];
                    double[] energyel = new double[list.Count];
                    double[] energyisterisi = new double[list.Count];
                    double[] itU = new double[list.Count];

                    float convD, convF, convN, convK, convUp0, convUp1, convFy0, convFy1;
                    // Elastic stiffness of the spring run, in the same units, for the stored energy.
                    double kEl = UnitsManagement.UnitSetDefault.ConvertFromBase(_spring.K > 0 ? _spring.K : 1, DimensionalFigureEnum.forcePerLength);
                    // i numbers the states from 0; it is both the Step shown in the table and the
                    // index into every plotted array.
                    int i = 0;
                    foreach (var s in list)
                    {
                        // Each quantity passes through Convert.ToSingle before conversion, so the
                        // table text and plotted values carry float precision; Up and Fy must hold
                        // at least two entries per state.
                        convD = UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(s.U), DimensionalFigureEnum.length);
                        convF = UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(s.F), DimensionalFigureEnum.force);
                        convN = UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(s.N), DimensionalFigureEnum.force);
                        convK = UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(s.K_tang), DimensionalFigureEnum.forcePerLength);
                        convUp0 = UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(s.Up[0]), DimensionalFigureEnum.length);
                        convUp1 = UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(s.Up[1]), DimensionalFigureEnum.length);
                        convFy0 = UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(s.Fy[0]), DimensionalFigureEnum.force);
                        convFy1 = UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(s.Fy[1]), DimensionalFigureEnum.force);
                        myItems.Add(new SpringResponseGridItem()
                        {
                            Step = i.ToString(),
                            U = convD.ToString(),
                            F = convF.ToString(),
                            Fy0 = convFy0.ToString(),
                            Fy1 = convFy1.ToString(),
                            N = convN.ToString(),
                            Ktang = convK.ToString(),
                            Phase = CustomConverter.GetSpringPhaseEnumToString(s.Phase, ResponseTypeEnum.ElementResponse),
                            Up0 = convUp0.ToString(),
                            Up1 = convUp1.ToString(),
                        });
                        // Each state adds seven plotted values. itU is the step index, dis and
                        // forceT are the converted U and F, the three energies follow from them,
                        // and its is the converted axial force N, the abscissa of the force-axial
                        // graph.
                        itU[i] = Convert.ToDouble(i);
                        dis[i] = Convert.ToDouble(convD);
                        forceT[i] = Convert.ToDouble(convF);
                        // The total energy is the work done, summed by trapezoids from the unloaded
                        // start; the elastic part is the stored F²/2K and the rest is dissipated.
                        double d0 = i > 0 ? dis[i - 1] : 0, f0 = i > 0 ? forceT[i - 1] : 0;
                        // Worked example with kEl = 1000: state 0 at U = 0.01, F = 10 gives energy
                        // 5 × 0.01 = 0.05, elastic 100 / 2000 = 0.05, plastic 0; state 1 at U =
                        // 0.02, F = 15 adds (15 + 10) / 2 × 0.01 = 0.125, so energy is 0.175,
                        // elastic 225 / 2000 = 0.1125 and plastic 0.0625.
                        energy[i] = (i > 0 ? energy[i - 1] : 0) + (forceT[i] + f0) / 2 * (dis[i] - d0);
                        energyel[i] = forceT[i] * forceT[i] / (2 * kEl);
                        energyisterisi[i] = energy[i] - energyel[i];
                        // The post-increment sits on the last use of i in the loop body, because
                        // every line above indexes the current state with i.
                        its[i++] = Convert.ToDouble(convN);
                    }
                    // The response curves use the converted arrays, so their axes are in display
                    // units; ShowBackBoneCurve relies on this when it divides the plotted extremes
                    // by the unit factor.
                    GrapichsUserControlForceDisp.AddCurve(dis, forceT, ColorUnselected, "ResponseCurve", SymbolType.None, null, true, 2.5f);
                    GrapichsUserControlForceDisp.SetSize();

                    GrapichsUserControlForceN.AddCurve(its, forceT, ColorUnselected, "ResponseCurve", SymbolType.None, null, true, 2.5f);
                    GrapichsUserControlForceN.SetSize();

                    GrapichsUserControlEnergy.AddCurve(itU, energy, ColorUnselected, "Total energy", SymbolType.None, null, true);
                    GrapichsUserControlEnergy.AddCurve(itU, energyel, Color.Red, "Elastic energy", SymbolType.None, null, true);
                    GrapichsUserControlEnergy.AddCurve(itU, energyisterisi, Color.Blue, "Plastic energy", SymbolType.None, null, true);
                    GrapichsUserControlEnergy.SetAxisLimits(false, false, 0.0, 0.0, 0.0, 0.0);
                    
                    // When the table toggle is checked, the force-displacement graph is collapsed,
                    // and that also keeps the backbone from being drawn below.
                    if (ToogleButton1.IsChecked.Value)
                        GrapichsUserControlForceDisp.Visibility = System.Windows.Visibility.Collapsed;
                    else
                        GrapichsUserControlForceDisp.Visibility = System.Windows.Visibility.Visible;
                }
                #endregion
            }

            // The backbone is overlaid only while the force-displacement graph is visible, even
            // for the Coulomb types, whose backbone goes on the force-axial graph.
            if (GrapichsUserControlForceDisp.Visibility == System.Windows.Visibility.Visible)
                ShowBackBoneCurve(_spring, ShowSkeletonCurve);

            ListView1.ItemsSource = myItems;
            // Table visibility follows the same toggle: shown in table mode, collapsed in graph
            // mode.
            if (ToogleButton1.IsChecked.Value)
                ListView1.Visibility = System.Windows.Visibility.Visible;
            else
                ListView1.Visibility = System.Windows.Visibility.Collapsed;

            #endregion
        }

        /// <summary>
        /// Draws the spring's backbone over the range of the response already plotted, so it must
        /// run after the response curves are added. The plotted extremes are in display units and
        /// are divided by the factor for one base unit to give base values for BackBoneCurve; e.g.
        /// with a factor of 1000, an extreme of 2 becomes 0.002. The returned points are converted
        /// back and the axes widened around both curves.
        /// </summary>
        private void ShowBackBoneCurve(Spring spr, bool ShowBackboneCurve)
        {
            if (ShowBackboneCurve)
            {
                double Xmin, Xmax, Ymin, Ymax;
                // Coulomb springs are plotted against axial force, so their backbone spans the N
                // range of the force-axial graph; every other type spans the displacement range.
                if (_ct == SpringTypeEnum.CoulumbType || _ct == SpringTypeEnum.CoulumbType02)
                {
                    double[] mu, sig;
                    GrapichsUserControlForceN.ExtremeValues(out Xmin, out Xmax, out Ymin, out Ymax);
                    double forceFactor = UnitsManagement.UnitSetDefault.ConvertFromBase(1f, DimensionalFigureEnum.force);
                    spr.BackBoneCurve(out mu, out sig, Xmin / forceFactor, Xmax / forceFactor);
                    // Each limit moves outward by 10% of its own magnitude, e.g. Xmin = -50 and
                    // Xmax = 20 become -55 and 22.
                    Xmin -= 0.1 * Math.Abs(Xmin);
                    Xmax += 0.1 * Math.Abs(Xmax);
                    Ymin -= 0.1 * Math.Abs(Ymin);
                    Ymax += 0.1 * Math.Abs(Ymax);
                    for (int i = 0; i < mu.Length; i++)
                    {
                        mu[i] = Convert.ToDouble(UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(mu[i]), DimensionalFigureEnum.force));
                        sig[i] = Convert.ToDouble(UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(sig[i]), DimensionalFigureEnum.force));
                    }
                    GrapichsUserControlForceN.AddCurve(mu, sig, Color.Red, "BackBoneCurve", SymbolType.None, null, false, 3f);
                    // After this padding the limits are equal only when both extremes were zero,
                    // and then the graph is sized automatically instead of being given a
                    // zero-width axis.
                    if (Xmin == Xmax)
                    {
                        GrapichsUserControlForceN.SetSize();
                    }
                    else
                        GrapichsUserControlForceN.SetAxisLimits(true, false, Xmin, Xmax, Ymin, Ymax);
                }
                else
                {
                    double[] dis, forceT;
                    GrapichsUserControlForceDisp.ExtremeValues(out Xmin, out Xmax, out Ymin, out Ymax);
                    double lenFactor = UnitsManagement.UnitSetDefault.ConvertFromBase(1f, DimensionalFigureEnum.length);
                    spr.BackBoneCurve(out dis, out forceT, Xmin / lenFactor, Xmax / lenFactor);
                    // A spring that returns no backbone leaves the graph as ShowSpringResponse
                    // drew it.
                    if (dis == null)
                        return;
                    // Scaling by 1.1 widens a range that spans zero, e.g. -2..3 becomes -2.2..3.3.
                    Xmin *= 1.1;
                    Xmax *= 1.1;
                    Ymin *= 1.1;
                    Ymax *= 1.1;
                    for (int i = 0; i < dis.Length; i++)
                    {
                        dis[i] = Convert.ToDouble(UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(dis[i]), DimensionalFigureEnum.length));
                        forceT[i] = Convert.ToDouble(UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(forceT[i]), DimensionalFigureEnum.force));
                    }
                    GrapichsUserControlForceDisp.AddCurve(dis, forceT, Color.Red, "BackBoneCurve", SymbolType.None, null, false, 3f);
                    // Equal limits stay equal after the scaling, so a zero-width range falls back
                    // to automatic sizing.
                    if (Xmin == Xmax)
                    {
                        GrapichsUserControlForceDisp.SetSize();
                    }
                    else
                        GrapichsUserControlForceDisp.SetAxisLimits(true, false, Xmin, Xmax, Ymin, Ymax);
                }
            }
        }

        #region Event Handler

        /// <summary>
        /// Table mode: the graphs and the skeleton toggle are hidden and the table is shown, and
        /// the button text then offers the way back.
        /// </summary>
        private void ToggleButton1_Checked(object sender, RoutedEventArgs e)
        {
            GridGrafici.Visibility = System.Windows.Visibility.Collapsed;
            ToogleButtonSkeletonCurve.Visibility = System.Windows.Visibility.Collapsed;
            ListView1.Visibility = System.Windows.Visibility.Visible;
            ToogleButton1.Content = "Show graph";
        }

        private void ToogleButton1_Unchecked(object sender, RoutedEventArgs e)
        {
            // Leaving table mode changes nothing until a run has produced _listOut.
            if (_listOut != null)
            {
                GridGrafici.Visibility = System.Windows.Visibility.Visible;
                // The force-displacement graph is made visible before redrawing, because
                // ShowSpringResponse draws the backbone only while that graph is visible.
                GrapichsUserControlForceDisp.Visibility = System.Windows.Visibility.Visible;
                ShowSpringResponse(_listOut, ToogleButtonSkeletonCurve.IsChecked.Value);
                GrapichsUserControlLoadHistory.SetSize();
                GrapichsUserControlForceDisp.SetSize();
                GrapichsUserControlEnergy.SetSize();
                ToogleButtonSkeletonCurve.Visibility = System.Windows.Visibility.Visible;
                ListView1.Visibility = System.Windows.Visibility.Collapsed;
                ToogleButton1.Content = "Show table";
            }
        }

        private void ToogleButtonSkeletonCurve_Checked(object sender, RoutedEventArgs e)
        {
            // The spring is rebuilt from the current control values first, so the backbone
            // reflects any edited parameters, while the plotted response still comes from the last
            // run.
            GetSpring();
            ShowSpringResponse(_listOut, ToogleButtonSkeletonCurve.IsChecked.Value);
        }

        private void ToogleButtonSkeletonCurve_Unchecked(object sender, RoutedEventArgs e)
        {
            // No rebuild is needed here, since no backbone is drawn.
            ShowSpringResponse(_listOut, ToogleButtonSkeletonCurve.IsChecked.Value);
        }

        private void LoadHistoryControl1_RunEvent(object sender, EventArgs e)
        {
            // Run is called only from this handler, so the model runs only on the load history
            // control's request.
            Run();
        }

        /// <summary>
        /// Switches the spring type from the selected item's Tag, read as an integer and cast to
        /// SpringTypeEnum. Most cases create a fresh parameter control in border1 and set the
        /// layout: Coulomb types show the force-axial graph and give the force-displacement graph
        /// one row, while the others hide it and let force-displacement span three rows. The
        /// history plot is refreshed, but the spring is not rerun.
        /// </summary>
        private void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_suspendEvents)
                return;
            ComboBoxItem cbi = comboBox1.SelectedItem as ComboBoxItem;
            _EPlinearControl = null;
            _ArmFriedControl = null;
            _CoulombControl = null;
            _CacovicControl = null;
            _HystereticControl = null;

            if (cbi != null)
            {
                _ct = (SpringTypeEnum)Convert.ToInt32(cbi.Tag);

                switch (_ct)
                {
                    // No control is placed and the layout stays as it was; GetSpring has no case
                    // for this type, so _spring keeps its previous value.
                    case SpringTypeEnum.NoSpringSelected:
                        LoadHistoryControl1.initDataGridFromWizard(false);
                        break;

                    // border1 keeps its current control, and GetSpring has no case for
                    // ElasticType, so _spring is not rebuilt for it.
                    case SpringTypeEnum.ElasticType:
                        LoadHistoryControl1.initDataGridFromWizard(false);
                        borderGraphForceN.Visibility = System.Windows.Visibility.Hidden;
                        Grid.SetRowSpan(borderGraphForceDisp, 3);
                        break;

                    case SpringTypeEnum.ElastoPlasticType:
                        _EPlinearControl = new EPlinearControl();
                        border1.Child = _EPlinearControl;
                        LoadHistoryControl1.initDataGridFromWizard(false);
                        Grid.SetRowSpan(borderGraphForceDisp, 3);
                        borderGraphForceN.Visibility = System.Windows.Visibility.Hidden;
                        break;

                    case SpringTypeEnum.CoulumbType:
                    case SpringTypeEnum.CoulumbType02:
                        // Both Coulomb entries map to CoulumbType02, because the control created
                        // here is CoulombControl02, the one GetSpring's Coulomb case reads.
                        _ct = SpringTypeEnum.CoulumbType02;
                        _CoulombControl02 = new CoulombControl02();
                        border1.Child = _CoulombControl02;
                        // This is the only case that passes true to initDataGridFromWizard, and
                        // the only type whose force-axial graph is shown.
                        LoadHistoryControl1.initDataGridFromWizard(true);
                        borderGraphForceN.Visibility = System.Windows.Visibility.Visible;
                        Grid.SetRowSpan(borderGraphForceDisp, 1);
                        break;

                    case SpringTypeEnum.CollapsibileType:
                        _ArmFriedControl = new ArmFriedControl();
                        border1.Child = _ArmFriedControl;
                        LoadHistoryControl1.initDataGridFromWizard(false);
                        borderGraphForceN.Visibility = System.Windows.Visibility.Hidden;
                        Grid.SetRowSpan(borderGraphForceDisp, 3);
                        break;
                    case SpringTypeEnum.HystereticType:
                        _HystereticControl = new HystereticControl();
                        border1.Child = _HystereticControl;
                        LoadHistoryControl1.initDataGridFromWizard(false);
                        Grid.SetRowSpan(borderGraphForceDisp, 3);
                        borderGraphForceN.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case SpringTypeEnum.StokType:
                        _stokControl = new StokControl();
                        border1.Child = _stokControl;
                        LoadHistoryControl1.initDataGridFromWizard(false);
                        Grid.SetRowSpan(borderGraphForceDisp, 3);
                        borderGraphForceN.Visibility = System.Windows.Visibility.Hidden;
                        break;

                    case SpringTypeEnum.Concrete01Type:
                        _ct = SpringTypeEnum.Concrete01Type;
                        _Concrete01Control = new Concrete01Control();
                        border1.Child = _Concrete01Control;
                        LoadHistoryControl1.initDataGridFromWizard(false);
                        Grid.SetRowSpan(borderGraphForceDisp, 3);
                        borderGraphForceN.Visibility = System.Windows.Visibility.Hidden;
                        break;

                    case SpringTypeEnum.Concrete02Type:
                        _ct = SpringTypeEnum.Concrete02Type;
                        _Concrete02Control = new Concrete02Control();
                        border1.Child = _Concrete02Control;
                        LoadHistoryControl1.initDataGridFromWizard(false);
                        Grid.SetRowSpan(borderGraphForceDisp, 3);
                        borderGraphForceN.Visibility = System.Windows.Visibility.Hidden;
                        break;
                }
                // Redraws the normalized load history after initDataGridFromWizard has run for the
                // new type.
                ShowLoadHistory();
            }
        }

        /// <summary>
        /// Builds _spring from the control that matches _ct, reading every parameter at call time.
        /// The control for _ct must already exist, as created by init or
        /// comboBox1_SelectionChanged. Types with no case here, such as ElasticType and
        /// NoSpringSelected, leave _spring unchanged.
        /// </summary>
        private void GetSpring()
        {
            switch (_ct)
            {
                case SpringTypeEnum.ElastoPlasticType:
                    double Kel = _EPlinearControl.K(), Kly = _EPlinearControl.K1(), Kel2 = _EPlinearControl.K2(), Fy = _EPlinearControl.Fyt(),
                        Fyc = _EPlinearControl.Fyc(), Ur0 = _EPlinearControl.Urt(), Ur0c = _EPlinearControl.Urc(), bet = _EPlinearControl.Beta(),
                        alfaUt = _EPlinearControl.AlfaUt(), alfaUc = _EPlinearControl.AlfaUc(), alfaRt = _EPlinearControl.AlfaRt(),
                        alfaRc = _EPlinearControl.AlfaRc();
                    Cyclic_AnyLoad.IstresiType itr = _EPlinearControl.HystereticType();
                    _spring = SpringOperations.GetSpring(_ct, itr, Kel, Kly, Kel2, Fy, Fyc, Ur0, Ur0c, bet, alfaUt, alfaUc, alfaRt, alfaRc);
                    break;

                case SpringTypeEnum.CoulumbType:
                case SpringTypeEnum.CoulumbType02:
                    // KTan0 and K0Multiplier are fixed here rather than read from the control.
                    double K1 = _CoulombControl02.K(), C = _CoulombControl02.C(), TanPhi = _CoulombControl02.TanPhi(), Ur = _CoulombControl02.Ur(),
                        KpTan = _CoulombControl02.Ktan(), KTan0 = -1.0, K0Multiplier = 4;
                    Coulumb_AnyLoad.ParameterToUpdate parAUp = _CoulombControl02.StatusParameterTypeLaw();
                    Coulumb_AnyLoad.IstresiType itrC = _CoulombControl02.HystereticType();
                    _spring = SpringOperations.GetSpring(_ct, K1, C, TanPhi, Ur, KpTan, KTan0, K0Multiplier, parAUp, itrC);
                    break;

                case SpringTypeEnum.CollapsibileType:
                    double Kai = _ArmFriedControl.K(), K1ai = _ArmFriedControl.K1(), Hnlai = _ArmFriedControl.Hnl(), Fyai = _ArmFriedControl.Fy(), Ur0ai = _ArmFriedControl.Urt(), Ur0cai = _ArmFriedControl.Urc();
                    _spring = SpringOperations.GetSpring(_ct, Kai, K1ai, Hnlai, Fyai, Ur0ai, Ur0cai);
                    break;

                case SpringTypeEnum.HystereticType:

                    _spring = SpringOperations.GetSpring(_ct, _HystereticControl.m1p(), _HystereticControl.r1p(), _HystereticControl.m2p(), _HystereticControl.r2p(), _HystereticControl.m3p(), _HystereticControl.r3p(),
                        _HystereticControl.m1n(), _HystereticControl.r1n(), _HystereticControl.m2n(), _HystereticControl.r2n(), _HystereticControl.m3n(), _HystereticControl.r3n(),
                        _HystereticControl.pinchXp(), _HystereticControl.pinchYp(), _HystereticControl.pinchXn(), _HystereticControl.pinchYn(),
                        _HystereticControl.d1p(), _HystereticControl.d2p(), _HystereticControl.d1n(), _HystereticControl.d2n(),
                        _HystereticControl.bp(), _HystereticControl.bn(), _HystereticControl.tensileCurveType(), _HystereticControl.compressiveCurveType());

                    break;

                case SpringTypeEnum.StokType:
                    double K = _stokControl.K(), Fy_sp = _stokControl.Fy(), Fu = _stokControl.Fu(), Ur_sp = _stokControl.Ur(), AlfaU = _stokControl.AlfaU(), AlfaR = _stokControl.AlfaR();
                    _spring = SpringOperations.GetSpring(_ct, K, Fy_sp, Fu, Ur_sp, AlfaU, AlfaR);
                    break;

                case SpringTypeEnum.ReinforcingBarType:
                    // ReinforcingBarType reads this window's own fields instead of a control,
                    // using the initial values declared at the top of the class.
                    _spring = SpringOperations.GetSpring(_ct, m1p, r1p, m2p, r2p, m3p, r3p, m1n, r1n, m2n, r2n, m3n, r3n, pinchXp, pinchYp, pinchXn, pinchYn, d1p, d2p, d1n, d2n, bp, bn);
                    break;

                case SpringTypeEnum.Concrete01Type:
                    double fpc, epsc0, fpcU, epscU;
                    fpc = _Concrete01Control.Fpc();
                    epsc0 = _Concrete01Control.Epsc0();
                    fpcU = _Concrete01Control.FpcU();
                    epscU = _Concrete01Control.EpscU();
                    _spring = SpringOperations.GetSpring(_ct, fpc, epsc0, fpcU, epscU);
                    break;

                case SpringTypeEnum.Concrete02Type:
                    double fpc2 = _Concrete02Control.Fpc(), epsc0_2 = _Concrete02Control.Epsc0(), fpcU2 = _Concrete02Control.FpcU(), epscU_2 = _Concrete02Control.EpscU(), lambda = _Concrete02Control.Lambda(), ft = _Concrete02Control.Ft(), Ets = _Concrete02Control.Ets();
                    _spring = SpringOperations.GetSpring(_ct, fpc2, epsc0_2, fpcU2, epscU_2, lambda, ft, Ets);
                    break;
            }
        }

        /// <summary>
        /// Order matters: the load history is read, GetSpring builds _spring from the current
        /// parameters, and only then can SpringOperations.Run use it. The states are kept in
        /// _listOut for the toggle handlers before the response and history are redrawn.
        /// </summary>
        private void Run()
        {
            double[] pos, neg;
            LoadHistoryControl1.GetLoad(out pos, out neg);
            
            GetSpring();
            _listOut = SpringOperations.Run(_ct, pos, neg, _spring);

            ShowSpringResponse(_listOut, ToogleButtonSkeletonCurve.IsChecked.Value);
            // ShowLoadHistory fetches the history again through GetLoad and normalizes what it
            // receives for the plot.
            ShowLoadHistory();
        }
        #endregion
    }

}
