/*
 * Groups the event argument types and grid row types used by the analyses definition window. The
 * argument classes carry either an edited cell's controls, its grid keys and coefficient text, or
 * a keyed list of load combinations, while the row classes hold one displayed grid row each.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using IDEcontrols;
using Objects.Loads;
using UtilityLibrary.Tipi;

namespace WindowsHistra.WindowAnalyses
{
    /// <summary>
    /// Logica di interazione per WindowAnalysesDefinition.xaml
    /// </summary>
    public partial class WindowAnalysesDefinition : Window
    {
        #region Event Section


        /// <summary>
        /// Holds both a first-grid key and a second-grid key next to the displayed TextBlock and
        /// the editing TextBox, and passes the coefficient as text rather than a number.
        /// </summary>
        public class TextBoxInsideGridEventArgs : EventArgs
        {
            public TypeDataEnum TypeData { get; set; }
            public TextBlock TextBlock { get; set; }
            public TextBox TextBoxEdit { get; set; }
            public int KeyElemInSecondGrid { get; set; }
            public int KeyElemInFirstGrid { get; set; }
            public string ValoreCoeff { get; set; }
        }




        public class NotifyComboLoadCombinationsEventArgs : EventArgs
        {
            /// <summary>
            /// SortedList keeps the combinations ordered by their integer key.
            /// </summary>
            public SortedList<int, LoadCombination> LoadCombinationColl { get; set; }

        }





        #endregion EventSection

        #region Grid Items

        /// <summary>
        /// All three columns are strings, so the coefficient is kept both as a stored value and as
        /// a separate display text.
        /// </summary>
        public class GridLoadsAppliedElementItem
        {
            public string CondizioneCarico { get; set; }
            public string ValoreCoefficiente { get; set; }
            public string CoefficienteDaVisualizzare { get; set; }
        }
        #endregion Grid Items
    }

    public class GridLoadFunctionElementItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when at least one handler is subscribed.
        /// </summary>
        void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }

        }

        public int key { get; set; }
        public double PseudoTime { get; set; }
        public double Multiplier { get; set; }
    }


    /// <summary>
    /// Unlike the other row types here, Active is a bool and Displacement a double, so these
    /// columns hold typed values rather than preformatted text.
    /// </summary>
    public class GridModelPointElementItem
    {
        public bool Active { get; set; }
        public int Id { get; set; }
        public string Node { get; set; }
        public string Element { get; set; }
        public string Position { get; set; }
        public string Description { get; set; }
        public double Displacement { get; set; }
    }
}
