/*
 * Dialog that loads a custom spectral response curve from a text file of period and acceleration
 * pairs, plots it, and makes the name, the Tc and Tr values and the loaded points public to the
 * code that opened it. Choosing a file clears the chart, calls Read to refill the sorted Values
 * list, and on success sets ok and calls Draw. The ok flag is shared by the file path, the Cancel
 * button and the Closing handler, and it decides whether closing the window asks for confirmation
 * first.
 */
using EventLoggerAndDebug;

using IDEcontrols.CustomStandard;

using ResourcesManager;

using TeltaZo;

using UtilityLibrary;
using UtilityLibrary.Tipi;

using ZedGraph;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace WindowsHistra
{
    /// <summary>
    /// Interaction logic for AddCustomSpectralResponseWindow.xaml
    /// </summary>
    public partial class AddCustomSpectralResponseWindow : Window
    {
        /// <summary>
        /// Set true in the constructor and cleared only at the end of Window_Loaded, so size
        /// changes raised while the window and its chart are still being built never reach SetSize.
        /// </summary>
        private bool _suspendEvents = false;
        /// <summary>
        /// True only after a file has been read with every row valid; Window_Closing asks for
        /// confirmation whenever it is false, and Cancel forces it false.
        /// </summary>
        public bool ok = false;

        public float Tc { get { return UnitsControlTc.Value; } }
        public float Tr { get { return UnitsControlTr.Value; } }
        public string name { get { return TxtName.Text; } }
        /// <summary>
        /// Keyed by the period T, so points stay in ascending T order and each period can occur
        /// once; Read clears and refills it.
        /// </summary>
        public SortedList<double, double> Values = new SortedList<double, double>();

        public AddCustomSpectralResponseWindow()
        {
            _suspendEvents = true;
            InitializeComponent();
            this.Icon =ImageHelper.Icon;
            TxtName.Text = "Custom Spectral Response";
            // Starting values for the two unit controls; Tc and Tr read the controls live, so they
            // reflect any later edit.
            UnitsControlTc.Value = 4;
            UnitsControlTr.Value = 2475;
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            GraphichsUserControl1.UserControl_Loaded(LegendPos.InsideTopRight, e);
            GraphichsUserControl1.Set("Custom Spectral Response", "T [sec]", "Sa = A/g ", "", DimensionalFigureEnum.Time, DimensionalFigureEnum.None, false, false, false, false, false);

            GraphichsUserControl1.ShowGrid = true;
            this.GraphichsUserControl1.Tag = -1;
            // Events are re-enabled only after the chart has been configured.
            _suspendEvents = false;
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_suspendEvents) return;
            GraphichsUserControl1.SetSize(0, 0);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Leaves ok unchanged, so closing asks for confirmation only if no file was read
            // successfully.
            this.Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Forcing ok false makes Window_Closing ask before discarding, even after a good file
            // was loaded.
            this.ok = false;
            this.Close();
        }

        private void BtnFile_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Filter = "txt file|*.txt";
            dlg.Title = "Select a txt File - data fields are in: (T [sec], A [unitless])";
            dlg.RestoreDirectory = true;
            dlg.ShowDialog();
            // An empty FileName means no file was chosen; the ShowDialog result itself is not
            // checked.
            if (dlg.FileName != "")
            {
                TxtFile.Text = dlg.FileName;
                // Reset before reading so a failed read leaves the dialog in the not-saved state
                // with an empty chart.
                this.ok = false;
                GraphichsUserControl1.Clear();
                if (Read(dlg.FileName, ','))
                {
                    this.ok = true;
                    this.Draw();
                }
                else
                    System.Windows.MessageBox.Show("Error in reading file in " + dlg.FileName, Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void Draw()
        {
            // Nothing is drawn for an empty list, so the chart cleared in BtnFile_Click stays
            // empty.
            if (this.Values.Count > 0)
            {
                // Keys and Values of a SortedList come out in the same ascending-T order, so the
                // two arrays pair up index by index.
                double[] TValues = this.Values.Keys.ToArray();
                double[] AValues = this.Values.Values.ToArray();

                GraphichsUserControl1.Clear();
                GraphichsUserControl1.AddCurve(TValues, AValues, System.Drawing.Color.Red, "", SymbolType.None, null, true, 2, 7, false, false, 1, System.Drawing.Drawing2D.DashStyle.Solid);

            }
        }


        /// <summary>
        /// Returns true only when every line parses; it stops at the first bad line and returns
        /// false, leaving points from earlier lines in Values, and each problem is reported in a
        /// message box.
        /// </summary>
        public bool Read(string filename, char separator = ' ')
        {
            bool res = false;
            if (System.IO.File.Exists(filename))
            {
                try
                {
                    string[] lines = System.IO.File.ReadAllLines(filename);
                    // An empty file only triggers this message; with no lines the loop never runs
                    // and res stays false.
                    if (lines.Length == 0)
                    {
                        System.Windows.MessageBox.Show("File is empty in " + filename, Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                    this.Values.Clear();
                    // The separator argument is replaced here, so each line is split on tab
                    // characters.
                    separator = '\t';
                    int i = 0;
                    foreach (string line in lines)
                    {
                        i++;
                        string[] rows = line.Split(separator);
                        res = false;
                        double T; double A;
                        // A row needs exactly two fields; commas become dots and parsing uses the
                        // invariant culture, so a line "0,5<tab>1,2" gives T = 0.5 and A = 1.2.
                        if (rows.Length == 2 && double.TryParse(rows[0].Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out T)
                            && double.TryParse(rows[1].Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out A))
                        {
                            res = true;
                            // A repeated period keeps its first value and shows a message, but
                            // still counts as a readable row, so reading continues.
                            if (!this.Values.ContainsKey(T))
                            {
                                this.Values.Add(T, A);
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("Unable to add this data " + line.Replace(separator, ' ') + " because exist an other data at the same time: " + T.ToString() + " " + this.Values[T].ToString(), Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            }
                        }
                        // The first unreadable row ends the read with false; rows already added
                        // stay in Values.
                        if (!res)
                        {
                            System.Windows.MessageBox.Show("Unable to read row " + i.ToString() + " in " + filename + ": " + line + "Do you want", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            res = false;
                            return res;
                        }
                    }
                }
                catch (Exception ee)
                {
                    // Errors such as an unreadable file are shown here instead of propagating to
                    // the caller.
                    System.Windows.MessageBox.Show(ee.Message, Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
                System.Windows.MessageBox.Show("File not found in " + filename, Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Exclamation);

            return res;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Answering No, the default button, cancels the close; answering Yes closes with ok
            // still false.
            if (!this.ok && System.Windows.MessageBox.Show("Data will not saved. Are you sure?", Software.NameHiStrA, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.No)
                e.Cancel = true;
        }
    }
}
