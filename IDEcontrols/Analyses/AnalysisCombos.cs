using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using UtilityLibrary;
using UtilityLibrary.Tipi;

namespace IDEcontrols
{
    /// <summary>
    /// Initial-analysis combo of the analyses grid: "Zero" (start from the unloaded state) and
    /// every analysis but the selected one. All combos share the list the window hands on through
    /// NotifyUpdateComboEventHandler, until Dispose.
    /// </summary>
    public class ComboAnalisi : UserControl
    {
        public class ComboItem
        {
            public int AnalisysKey { get; set; }
            public string StringaAnalisi { get; set; }
            public override string ToString() { return StringaAnalisi; }
        }
        public class ComboBoxSelectionChangeEventArgs : EventArgs
        {
            public ComboItem NuovoValore;
            public ComboBoxSelectionChangeEventArgs(ComboItem value) { NuovoValore = value; }
        }
        public delegate void ComboBoxSelectionChangeEventHandler(object sender, ComboBoxSelectionChangeEventArgs e);
        public event ComboBoxSelectionChangeEventHandler SelectionChange;

        /// <summary>Key given to "Zero": no analysis has it.</summary>
        public const int ZeroKey = -1;
        /// <summary>
        /// One list shared by every ComboAnalisi; it is replaced whole, never edited. A combo
        /// already shown keeps its items until its next Loaded.
        /// </summary>
        private static List<MainGridAnalysisElementItem> _analyses = new List<MainGridAnalysisElementItem>();
        private static int _keyAnalysis;
        private readonly ComboBox _combo = new ComboBox();
        /// <summary>
        /// True while Fill rebuilds the items, so that clearing them and preselecting the initial
        /// analysis are not reported as a user pick.
        /// </summary>
        private bool _filling;

        public ComboAnalisi()
        {
            Content = _combo;
            // Refilled on each Loaded, so the combo reflects the last notification.
            Loaded += (s, e) => Fill();
            _combo.SelectionChanged += (s, e) =>
            {
                if (!_filling && _combo.SelectedItem is ComboItem item) SelectionChange?.Invoke(this, new ComboBoxSelectionChangeEventArgs(item));
            };
        }

        /// <summary>Takes the window's analyses and selected analysis for the combos shown from now on.</summary>
        public static void NotifyUpdateComboEventHandler(object sender, NotifyUpdateComboAnalysisEventArgs e)
        {
            // A null list becomes empty, so Fill never iterates null and shows only "Zero".
            _analyses = e.Analyses ?? new List<MainGridAnalysisElementItem>();
            _keyAnalysis = e.KeyAnalysis;
        }

        /// <summary>Releases the shared list when the analyses window closes.</summary>
        public static void Dispose()
        {
            _analyses = new List<MainGridAnalysisElementItem>();
            // With the list emptied, a combo loaded afterwards offers only "Zero" and selects it.
            _keyAnalysis = 0;
        }

        private void Fill()
        {
            _filling = true;
            _combo.Items.Clear();
            // "Zero" is always at index 0, which is the fallback selection below.
            _combo.Items.Add(new ComboItem { AnalisysKey = ZeroKey, StringaAnalisi = "Zero" });
            int initial = ZeroKey;
            foreach (MainGridAnalysisElementItem a in _analyses)
            {
                // The selected analysis is left out of the list, because it cannot start from
                // itself; its InitialAnalysisKey decides the preselection. If no analysis has
                // _keyAnalysis, the initial key stays ZeroKey.
                if (a.AnalysisKey == _keyAnalysis) { initial = a.InitialAnalysisKey; continue; }
                _combo.Items.Add(new ComboItem { AnalisysKey = a.AnalysisKey, StringaAnalisi = a.Name });
            }
            // The loop does not stop at a match, so if several items share the key, the last one
            // ends up selected.
            foreach (ComboItem item in _combo.Items)
                if (item.AnalisysKey == initial) _combo.SelectedItem = item;
            // An initial key that matches no listed analysis falls back to "Zero".
            if (_combo.SelectedItem == null) _combo.SelectedIndex = 0;
            _filling = false;
        }
    }

    /// <summary>
    /// Analysis type combo of the analyses grid: the types the window shows tabs for and the
    /// solver runs.
    /// </summary>
    public class ComboTypeAnalisys : UserControl
    {
        public class ComboItem
        {
            public TypeAnalysisEnum TypeAnalysis { get; set; }
            public override string ToString() { return TypeAnalysis.ToString(); }
        }
        public class ComboBoxSelectionChangeEventArgs : EventArgs
        {
            public ComboItem NuovoValore;
            public ComboBoxSelectionChangeEventArgs(ComboItem value) { NuovoValore = value; }
        }
        public delegate void ComboBoxSelectionChangeEventHandler(object sender, ComboBoxSelectionChangeEventArgs e);
        public event ComboBoxSelectionChangeEventHandler ComboAnalisiSelectionChange;

        private readonly ComboBox _combo = new ComboBox();

        public ComboTypeAnalisys()
        {
            // A fixed list in this order. Nothing is preselected, and the items never change, so
            // no fill guard is needed.
            foreach (TypeAnalysisEnum t in new[] { TypeAnalysisEnum.NonLinearStatic, TypeAnalysisEnum.CombinationOf, TypeAnalysisEnum.Modal, TypeAnalysisEnum.Transient, TypeAnalysisEnum.Seismic })
                _combo.Items.Add(new ComboItem { TypeAnalysis = t });
            Content = _combo;
            _combo.SelectionChanged += (s, e) =>
            {
                // There is no guard here, so a selection set in code is reported as well.
                if (_combo.SelectedItem is ComboItem item) ComboAnalisiSelectionChange?.Invoke(this, new ComboBoxSelectionChangeEventArgs(item));
            };
        }
    }

    /// <summary>
    /// Load distribution combo of the analyses grid. ComboDistributionInit lets the window add the
    /// distributions that fit the row to Distributions before the list is shown.
    /// </summary>
    public class ComboDistribution : UserControl
    {
        public class ComboItem
        {
            public int Id { get; set; }
            public string StringaDistribuzione { get; set; }
            public override string ToString() { return StringaDistribuzione; }
        }
        public class ComboBoxSelectionChangeEventArgs : EventArgs
        {
            public ComboItem NuovoValore;
            public ComboBoxSelectionChangeEventArgs(ComboItem value) { NuovoValore = value; }
        }
        public delegate void ComboBoxSelectionChangeEventHandler(object sender, ComboBoxSelectionChangeEventArgs e);
        public event ComboBoxSelectionChangeEventHandler SelectionChange;
        public event EventHandler ComboDistributionInit;

        public readonly ObservableCollection<TypeOfLoadDistribution> Distributions = new ObservableCollection<TypeOfLoadDistribution>();
        private readonly ComboBox _combo = new ComboBox();

        public ComboDistribution()
        {
            Content = _combo;
            Loaded += (s, e) =>
            {
                // Cleared before the event, so ComboDistributionInit handlers append to an empty
                // collection. They must add synchronously, because the items are built right
                // after.
                Distributions.Clear();
                ComboDistributionInit?.Invoke(this, EventArgs.Empty);
                // Clearing drops any earlier pick, and no selection is restored; the null
                // selection this causes raises no SelectionChange.
                _combo.Items.Clear();
                foreach (TypeOfLoadDistribution d in Distributions)
                    _combo.Items.Add(new ComboItem { Id = (int)d, StringaDistribuzione = CustomConverter.GetTypeLoadDistribution(d) });
            };
            _combo.SelectionChanged += (s, e) =>
            {
                if (_combo.SelectedItem is ComboItem item) SelectionChange?.Invoke(this, new ComboBoxSelectionChangeEventArgs(item));
            };
        }
    }
}
