using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects.Analyses;
using Objects.Loads;
using UtilityLibrary.Tipi;

namespace IDEcontrols
{
    /// <summary>Base of the analyses-grid combos: a list of items filled when shown, reporting the one picked.</summary>
    public abstract class GridComboBase<TItem> : UserControl where TItem : class
    {
        private readonly ComboBox _combo = new ComboBox();
        /// <summary>
        /// True while the items are rebuilt. Clearing them resets the selection, and that must not
        /// reach Selected.
        /// </summary>
        private bool _filling;

        protected GridComboBase()
        {
            Content = _combo;
            // Refilled on every Loaded, so the items follow the model at that moment and an
            // earlier pick is lost.
            Loaded += (s, e) =>
            {
                _filling = true;
                _combo.Items.Clear();
                // Items() is an iterator: its body runs here, once per load.
                foreach (TItem item in Items()) _combo.Items.Add(item);
                _filling = false;
            };
            _combo.SelectionChanged += (s, e) =>
            {
                // A null selection (after Clear) or an item of another type is ignored.
                if (!_filling && _combo.SelectedItem is TItem item) Selected(item);
            };
        }

        /// <summary>
        /// Null when there is no model instance or it has no collections; subclasses then yield no
        /// items.
        /// </summary>
        protected static Collections ModelCollections
        {
            get
            {
                Model model = Model.GetIstance();
                return model == null ? null : model.Collections;
            }
        }

        /// <summary>
        /// Called on each Loaded; it may yield nothing.
        /// </summary>
        protected abstract IEnumerable<TItem> Items();

        protected abstract void Selected(TItem item);
    }

    /// <summary>Load direction of an analysis: ±X, ±Y, ±Z.</summary>
    public class ComboDirezione : GridComboBase<ComboDirezione.ComboItem>
    {
        public class ComboItem
        {
            public string StringDirection { get; set; }
            public Vector3 Direction { get; set; }
            public override string ToString() { return StringDirection; }
        }
        public class ComboBoxSelectionChangeEventArgs : EventArgs
        {
            public ComboItem NuovoValore;
            public ComboBoxSelectionChangeEventArgs(ComboItem value) { NuovoValore = value; }
        }
        public delegate void ComboBoxSelectionChangeEventHandler(object sender, ComboBoxSelectionChangeEventArgs e);
        public event ComboBoxSelectionChangeEventHandler SelectionChange;

        protected override IEnumerable<ComboItem> Items()
        {
            // Six unit vectors in a fixed order; the text is what the combo shows.
            yield return new ComboItem { StringDirection = "+X", Direction = Vector3.UnitX };
            yield return new ComboItem { StringDirection = "-X", Direction = -Vector3.UnitX };
            yield return new ComboItem { StringDirection = "+Y", Direction = Vector3.UnitY };
            yield return new ComboItem { StringDirection = "-Y", Direction = -Vector3.UnitY };
            yield return new ComboItem { StringDirection = "+Z", Direction = Vector3.UnitZ };
            yield return new ComboItem { StringDirection = "-Z", Direction = -Vector3.UnitZ };
        }

        protected override void Selected(ComboItem item)
        {
            SelectionChange?.Invoke(this, new ComboBoxSelectionChangeEventArgs(item));
        }

        /// <summary>
        /// The direction of the analysis as text: the signed axis ("+X", "-Z") when it lies on one
        /// axis, else the axes it has components on ("XY", "XYZ").
        /// </summary>
        public static string GetDirectionString(Analysis analysis)
        {
            double[] d = { analysis.DirX, analysis.DirY, analysis.DirZ };
            string[] axes = { "X", "Y", "Z" };
            string text = "";
            int count = 0, last = 0;
            for (int i = 0; i < 3; i++)
                if (Math.Abs(d[i]) > 1e-9) { text += axes[i]; count++; last = i; }
            // A sign is added only when exactly one axis remains.
            if (count == 1) return (d[last] > 0 ? "+" : "-") + text;
            return text;
        }
    }

    /// <summary>Load combination of an analysis, from the current model.</summary>
    public class ComboLoadCombinations : GridComboBase<ComboLoadCombinations.ComboItem>
    {
        public class ComboItem
        {
            public int ChiaveLoadComb { get; set; }
            public string StringaLC { get; set; }
            public LimitStateEnum LimitState { get; set; }
            public override string ToString() { return StringaLC; }
        }
        public class ComboBoxSelectionChangeEventArgs : EventArgs
        {
            public ComboItem NuovoValore;
            public ComboBoxSelectionChangeEventArgs(ComboItem value) { NuovoValore = value; }
        }
        public delegate void ComboBoxSelectionChangeEventHandler(object sender, ComboBoxSelectionChangeEventArgs e);
        public event ComboBoxSelectionChangeEventHandler SelectionChange;

        protected override IEnumerable<ComboItem> Items()
        {
            if (ModelCollections == null) yield break;
            // Items follow the enumeration order of the dictionary's values. LimitState is copied
            // so handlers need no lookup.
            foreach (LoadCombination lc in ModelCollections.LoadCombinations.Values)
                yield return new ComboItem { ChiaveLoadComb = lc.Key, StringaLC = lc.Name, LimitState = lc.LimitState };
        }

        protected override void Selected(ComboItem item)
        {
            SelectionChange?.Invoke(this, new ComboBoxSelectionChangeEventArgs(item));
        }
    }

    /// <summary>Load condition of a dynamic load, from the current model.</summary>
    public class ComboDynamicLoadConditions : GridComboBase<ComboDynamicLoadConditions.ComboItem>
    {
        public class ComboItem
        {
            public int IdLoadCond { get; set; }
            public string LoadStringa { get; set; }
            public override string ToString() { return LoadStringa; }
        }
        public class LoadComboBoxSelectionChangeEventArgs : EventArgs
        {
            public ComboItem NewValue;
            public LoadComboBoxSelectionChangeEventArgs(ComboItem value) { NewValue = value; }
        }
        public delegate void LoadComboBoxSelectionChangeEventHandler(object sender, LoadComboBoxSelectionChangeEventArgs e);
        public event LoadComboBoxSelectionChangeEventHandler SelectionChanged;

        protected override IEnumerable<ComboItem> Items()
        {
            if (ModelCollections == null) yield break;
            foreach (LoadCondition lc in ModelCollections.LoadConditions.Values)
                yield return new ComboItem { IdLoadCond = lc.Id, LoadStringa = lc.Name };
        }

        protected override void Selected(ComboItem item)
        {
            SelectionChanged?.Invoke(this, new LoadComboBoxSelectionChangeEventArgs(item));
        }
    }

    /// <summary>Time function of a dynamic load, from the current model.</summary>
    public class ComboLoadFunction : GridComboBase<ComboLoadFunction.ComboItem>
    {
        public class ComboItem
        {
            public int Id { get; set; }
            public string LoadStringa { get; set; }
            public override string ToString() { return LoadStringa; }
        }
        public class LoadComboBoxSelectionChangeEventArgs : EventArgs
        {
            public ComboItem NewValue;
            public LoadComboBoxSelectionChangeEventArgs(ComboItem value) { NewValue = value; }
        }
        public delegate void LoadComboBoxSelectionChangeEventHandler(object sender, LoadComboBoxSelectionChangeEventArgs e);
        public event LoadComboBoxSelectionChangeEventHandler SelectionChanged;

        protected override IEnumerable<ComboItem> Items()
        {
            if (ModelCollections == null) yield break;
            foreach (LoadFunction f in ModelCollections.LoadFunctions.Values)
                yield return new ComboItem { Id = f.key, LoadStringa = f.Name };
        }

        protected override void Selected(ComboItem item)
        {
            SelectionChanged?.Invoke(this, new LoadComboBoxSelectionChangeEventArgs(item));
        }
    }
}

namespace IDEcontrols
{
    /// <summary>Load path (time function of the current model) a phase follows.</summary>
    public class ComboAdapticPath : GridComboBase<ComboAdapticPath.ComboItem>
    {
        public class ComboItem
        {
            public int Path { get; set; }
            public string Content { get; set; }
            public override string ToString() { return Content; }
        }
        public class ComboBoxSelectionChangeEventArgs : EventArgs
        {
            public ComboItem NewValue;
            public ComboBoxSelectionChangeEventArgs(ComboItem value) { NewValue = value; }
        }
        public delegate void ComboBoxSelectionChangeEventHandler(object sender, ComboBoxSelectionChangeEventArgs e);
        public event ComboBoxSelectionChangeEventHandler ComboSelectionChange;

        protected override IEnumerable<ComboItem> Items()
        {
            if (ModelCollections == null) yield break;
            foreach (LoadFunction f in ModelCollections.LoadFunctions.Values)
                yield return new ComboItem { Path = f.key, Content = f.Name };
        }

        protected override void Selected(ComboItem item)
        {
            ComboSelectionChange?.Invoke(this, new ComboBoxSelectionChangeEventArgs(item));
        }
    }
}
