/*
 * Draws the shape functions of one test beam built from the window's inputs, in three graphs:
 * values, first derivative and second derivative along the abscissa.
 * UnitsControlNumSections_ValueChanged generates the sample abscissas and the discontinuity rows
 * from the length and section counts. updateGraph reads those rows back from the two data grids,
 * fills a new Objects.Frame with the chosen beam theory, loads and discontinuities, evaluates each
 * point and adds one curve to each graph. The _suspendEvents flag keeps handlers from drawing
 * until Window_Loaded has loaded the graph controls. Each redraw takes the next color from
 * DefaultValues.Colors.
 */
using Objects;
using Objects.Section;
using ResourcesManager;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using UtilityLibrary;
using UtilityLibrary.Matematics;
using UtilityLibrary.Tipi;
using UtilityLibrary.Units;
using CommonIDEControls.CustomStandard;
using IDEcontrols.CustomStandard;
using Microsoft.Xna.Framework;
using ZedGraph;

namespace WindowsHistra.Response
{
    public partial class WindowShapeFunctionBeam : Window
    {
        /// <summary>
        /// Index of the next color in DefaultValues.Colors; updateGraph wraps it back to 0 when it
        /// reaches the array length, then advances it by one per redraw.
        /// </summary>
        private int idCol;
        private bool _canShow;
        public bool CanShow { get { return _canShow; } set { _canShow = value; } }

        /// <summary>
        /// True from construction until Window_Loaded. While it is set, updateGraph, the
        /// beam-theory handler and Window_SizeChanged return at once, so events raised while the
        /// XAML loads draw nothing.
        /// </summary>
        private bool _suspendEvents;
        private bool _isUserSetted = false;

        public class DataGridObject
        {
            public double Abscissa { get; set; }
            public double Intensity { get; set; }
        }

        private double _Xmin = -1;
        private double _Xmax = 1;
        private double _Ymin = -1;
        private double _Ymax = 1;

        /// <summary>
        /// Unit symbols are read once, when the window is created, from the default unit set; the
        /// length symbol goes into the axis titles.
        /// </summary>
        private string unit_len = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Lenght);
        private string unit_force = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Force);
        private string unit_forcePerLen = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.ForcePerLenght);

        public WindowShapeFunctionBeam()
        {
            Title = Software.NameHiStrA + " - Shape functions diagram";
            // Set before InitializeComponent because initial selections applied while the XAML
            // builds controls can raise SelectionChanged before the graph controls are ready.
            _suspendEvents = true;
            InitializeComponent();
        }

        public void init()
        {
            // Regenerates both grids and draws. The handler reads neither sender nor event args,
            // so null is passed.
            UnitsControlNumSections_ValueChanged(this, null);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            GrapichsUserControl1.UserControl_Loaded(sender, e);
            GrapichsUserControl2.UserControl_Loaded(sender, e);
            GrapichsUserControl3.UserControl_Loaded(sender, e);
            Icon = ImageHelper.Icon;
            // Events are re-enabled only after the three graph controls have run their load step,
            // and init follows so the first drawing happens with them ready.
            _suspendEvents = false;
            init();
            SetSize();
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_suspendEvents) { return; }
            SetSize();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GrapichsUserControl1.Clear();
        }

        /// <summary>
        /// Only the first graph is resized here; updateGraph resizes all three after adding their
        /// curves.
        /// </summary>
        private void SetSize()
        {
            GrapichsUserControl1.SetSize(0, 0);
        }

        private void GrapichsUserControl1_MouseClickOnPoint(object sender, GraphichsUserControl.MouseClickOnPointEventArgs e)
        {
            GrapichsUserControl1.ToolTipInMouseClick = "{Id=" + e.PointIndex + "; X=" + e.MousePosition.X + "; Y=" + e.MousePosition.Y + "}";
        }

        private void GrapichsUserControl2_MouseClickOnPoint(object sender, GraphichsUserControl.MouseClickOnPointEventArgs e)
        {
            // The second and third graphs show Y in exponential format, while the first uses the
            // default format.
            GrapichsUserControl2.ToolTipInMouseClick = "{Id=" + e.PointIndex + "; X=" + e.MousePosition.X + "; Y=" + e.MousePosition.Y.ToString("E") + "}";
        }

        private void GrapichsUserControl3_MouseClickOnPoint(object sender, GraphichsUserControl.MouseClickOnPointEventArgs e)
        {
            GrapichsUserControl3.ToolTipInMouseClick = "{Id=" + e.PointIndex + "; X=" + e.MousePosition.X + "; Y=" + e.MousePosition.Y.ToString("E") + "}";
        }

        private void GrapichsUserControl1_MouseClickOnPolygon(object sender, GraphichsUserControl.MouseClickOnPolygonEventArgs e)
        {

        }

        #region Events
        private void comboBoxBeamTheory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_suspendEvents)
            {
                return;
            }

            ComboBoxItem cb = comboBoxBeamTheory.SelectedItem as ComboBoxItem;

            if (cb == null) { return; }

            // The item Tag holds the TypeBeamEnum value as an integer. Bernoulli hides the
            // discontinuity grid and Timoshenko shows it; the other two theories keep whatever
            // visibility the grid already has.
            TypeBeamEnum tb = (TypeBeamEnum)Convert.ToInt32(cb.Tag);
            switch (tb)
            {
                case TypeBeamEnum.Bernoulli:
                    dataGridDiscontinuity.Visibility = Visibility.Collapsed;
                    break;
                case TypeBeamEnum.Timoshenko:
                    dataGridDiscontinuity.Visibility = Visibility.Visible;
                    break;
                case TypeBeamEnum.EulerBernoulli:
                    break;
                case TypeBeamEnum.FE_GDM:
                    break;
            }

            updateGraph();
        }

        private void updateGraph()
        {
            if (_suspendEvents) { return; }
            ComboBoxItem cb = comboBoxBeamTheory.SelectedItem as ComboBoxItem;
            if (cb == null) { return; }

            TypeBeamEnum beamTheory = (TypeBeamEnum)Convert.ToInt32(cb.Tag);
            // A fresh frame is built on every redraw, so no state carries over between drawings.
            // NSections starts as the full item count of the abscissa grid, and the same end loads
            // are applied in both y and z.
            Objects.Frame frame = new Objects.Frame();
            frame.BeamTheory = beamTheory;
            frame.NSections = dataGridAbscissa.Items.Count;
            frame.L = UnitsControlL.Value;
            frame.Qy1 = UnitsControlLoad1.Value;
            frame.Qz1 = UnitsControlLoad1.Value;
            frame.Qy2 = UnitsControlLoad2.Value;
            frame.Qz2 = UnitsControlLoad2.Value;

            switch (beamTheory)
            {
                case TypeBeamEnum.Bernoulli:
                    break;
                case TypeBeamEnum.Timoshenko:
                case TypeBeamEnum.EulerBernoulli:
                case TypeBeamEnum.FE_GDM:
                    // discontinuity
                    int nSectDisc = dataGridDiscontinuity.Items.Count > 0 ? dataGridDiscontinuity.Items.Count - 1 : 0;

                    // For these two theories the section count follows the discontinuity count
                    // instead of the abscissa grid.
                    if (beamTheory == TypeBeamEnum.EulerBernoulli ||
                        beamTheory == TypeBeamEnum.FE_GDM)
                        frame.NSections = nSectDisc;

                    frame.Xi_beta = new double[nSectDisc];
                    frame.TbetaY = new double[nSectDisc];
                    frame.TbetaZ = new double[nSectDisc];
                    frame.TbetaX = new double[nSectDisc];
                    frame.TbetaT = new double[nSectDisc];

                    for (int i = 0; i < nSectDisc; i++)
                    {
                        frame.Xi_beta[i] = ((DataGridObject)dataGridDiscontinuity.Items[i]).Abscissa / frame.L;
                        frame.TbetaY[i] = ((DataGridObject)dataGridDiscontinuity.Items[i]).Intensity;
                        frame.TbetaZ[i] = ((DataGridObject)dataGridDiscontinuity.Items[i]).Intensity;
                        frame.TbetaX[i] = ((DataGridObject)dataGridDiscontinuity.Items[i]).Intensity;
                        frame.TbetaT[i] = ((DataGridObject)dataGridDiscontinuity.Items[i]).Intensity;
                    }

                    // Called only after Xi_beta and all four Tbeta arrays have been filled.
                    frame.UpdateBetaStar();
                    break;
            }

            int Mode = Convert.ToInt32(((ComboBoxItem)comboBoxMode.SelectedItem).Tag);
            int i1 = 0;
            int i2 = 0;

            // Mode selects which component index is read. Below 4, N uses index 1 and rotation and
            // B use index 2; 4 to 7 swap these; 8 and 9 use 0 for both; a Mode above 11 leaves
            // both at 0. Modes 10 and 11 are evaluated through the direct Compute calls below.
            if (Mode < 4)
            {
                i1 = 1;
                i2 = 2;
            }
            else if (Mode < 8)
            {
                i1 = 2;
                i2 = 1;
            }
            else if (Mode < 10)
            {
                i1 = 0;
                i2 = 0;
            }
            else if (Mode == 10)
            {
                i1 = 1;
                i2 = 2;
            }
            else if (Mode == 11)
            {
                i1 = 2;
                i2 = 1;
            }

            // Npt is one fewer than the abscissa grid's Items.Count, so the final item is not
            // evaluated; an empty grid gives empty arrays.
            int Npt = dataGridAbscissa.Items.Count > 0 ? dataGridAbscissa.Items.Count - 1 : 0;
            double[] X_pt = new double[Npt];
            double[] N_pt = new double[Npt];

            double[] Nr_pt = new double[Npt];
            double[] B_pt = new double[Npt];

            for (int i = 0; i < Npt; i++)
            {
                ElasticFrameSection sect = new ElasticFrameSection();
                sect.Abscissa = ((DataGridObject)dataGridAbscissa.Items[i]).Abscissa;
                // Abscissas are stored in base units and converted for the axis. The value passes
                // through float, so single precision limits the plotted X.
                X_pt[i] = Convert.ToDouble(UnitsManagement.ConvertFromBase((float)sect.Abscissa, DimensionalFigureEnum.Lenght));

                if (Mode == 10)
                {
                    // Mode 10 pairs displacement index 1 with rotation and B index 2, at a unit
                    // factor of 1.0; Mode 11 reverses the pairing.
                    N_pt[i] = frame.ComputeNq(1, sect, 1.0);
                    Nr_pt[i] = frame.ComputeNq_rot(2, sect, 1.0);
                    B_pt[i] = frame.ComputeBq(2, sect, 1.0);
                }
                else if (Mode == 11)
                {
                    N_pt[i] = frame.ComputeNq(2, sect, 1.0);
                    Nr_pt[i] = frame.ComputeNq_rot(1, sect, 1.0);
                    B_pt[i] = frame.ComputeBq(1, sect, 1.0);
                }
                else
                {
                    // ComputeShapeFunctions must fill sect before the Read calls, which take the
                    // component index and use Mode as the column.
                    frame.ComputeShapeFunctions(sect);
                    N_pt[i] = sect.ReadN(i1, Mode);
                    Nr_pt[i] = sect.ReadNrot(i2, Mode);
                    B_pt[i] = sect.ReadB(i2, Mode);
                }
            }

            // The wrap happens before indexing: with five colors, the sixth redraw reads index 0
            // and leaves idCol at 1.
            if (DefaultValues.Colors.Length == idCol) { idCol = 0; }
            System.Drawing.Color colore = DefaultValues.Colors[idCol++];

            // The graph title and legend label both combine the texts of the beam theory item and
            // the mode item.
            string eserc = cb.Content.ToString() + " " + ((ComboBoxItem)comboBoxMode.SelectedItem).Content.ToString();
            GrapichsUserControl1.Set(eserc, "Abscissa " + unit_len, "Displacements", "", DimensionalFigureEnum.Lenght, DimensionalFigureEnum.None, false, true, true, true);
            GrapichsUserControl1.ShowLegend(true);

            GrapichsUserControl2.Set("derivate of " + eserc, "Abscissa " + unit_len, "Rotations", "", DimensionalFigureEnum.Lenght, DimensionalFigureEnum.None, false, true, true, true);
            GrapichsUserControl2.ShowLegend(true);

            GrapichsUserControl3.Set("Second derivate of " + eserc, "Abscissa " + unit_len, "Curvatures/Deformations", "", DimensionalFigureEnum.Lenght, DimensionalFigureEnum.None, false, true, true, true);
            GrapichsUserControl3.ShowLegend(true);

            // Curves are drawn without point symbols, and each graph is resized after its curve is
            // added.
            SymbolType simbol = SymbolType.None;
            GrapichsUserControl1.AddCurve(X_pt, N_pt, colore, eserc, simbol);
            GrapichsUserControl1.SetSize(0, 0);

            GrapichsUserControl2.AddCurve(X_pt, Nr_pt, colore, eserc, simbol);
            GrapichsUserControl2.SetSize(0, 0);

            GrapichsUserControl3.AddCurve(X_pt, B_pt, colore, eserc, simbol);
            GrapichsUserControl3.SetSize(0, 0);
        }

        private void comboBoxMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Mode changes only redraw; the grids are kept as they are.
            updateGraph();
        }
        private void comboBoxDerivate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            updateGraph();
        }
        private void comboBoxCoordinate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            updateGraph();
        }

        private void UnitsControlNumSections_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            // Both counts are truncated to int.
            int cont = (int)UnitsControlNumSections.Value;

            int contDiscontinuity = (int)UnitsControlNumSectionsDiscontinuity.Value;

            List<DataGridObject> list1 = new List<DataGridObject>();
            List<DataGridObject> list2 = new List<DataGridObject>();
            double x = 0;
            // Abscissas run from 0 to L in cont equal steps, giving cont+1 points; L of 3 with 3
            // sections gives 0, 1, 2, 3. They are summed step by step, so rounding error can build
            // up. With cont of 0 the step is infinite and only 0 is added.
            double inc = UnitsControlL.Value / cont;
            for (int i = 0; i <= cont; i++)
            {
                DataGridObject point = new DataGridObject();
                point.Abscissa = x;
                x += inc;
                list1.Add(point);
            }

            // The integration method comes from the combo's SelectedIndex cast to TypeBeamEnum,
            // not from the Tag used elsewhere, so it depends on the item order matching the enum
            // values.
            var ti = Objects.Frame.GetIntegrationMethod((TypeBeamEnum)comboBoxBeamTheory.SelectedIndex);
            for (int i = 0; i < contDiscontinuity; i++)
            {
                DataGridObject point = new DataGridObject();
                point.Abscissa = Operations.GetAbscissaDiscontinuity(ti, i, contDiscontinuity, (double)UnitsControlL.Value);
                // Intensities start at 0, so edited intensities are replaced whenever the grids
                // are regenerated.
                point.Intensity = 0;
                list2.Add(point);
            }

            // Each grid's ItemsSource is set to null before the new list is assigned.
            dataGridAbscissa.ItemsSource = null;
            dataGridAbscissa.ItemsSource = list1;

            dataGridDiscontinuity.ItemsSource = null;
            dataGridDiscontinuity.ItemsSource = list2;

            // updateGraph returns at once while events are suspended, so this call draws nothing
            // before Window_Loaded.
            updateGraph();
        }

        private void dataGridDiscontinuity_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
        }

        private void dataGridAbscissa_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
        }

        private void dataGridDiscontinuity_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
        }

        private void ButtonRedraw_Click(object sender, RoutedEventArgs e)
        {
            updateGraph();
        }

        private void UnitsControlLoad1_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            // Changing either end load only redraws; the grid rows are kept.
            updateGraph();
        }

        private void UnitsControlLoad2_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            updateGraph();
        }

        private void UnitsControlL_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            // Abscissas depend on L, so a change of length regenerates both grids, and that also
            // redraws.
            UnitsControlNumSections_ValueChanged(sender, e);
        }

        #endregion

    }
}
