using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DBModelManager;
using ModelLibrary;
using ModelManagement;
using Objects.Analyses;
using Objects.Loads;
using UtilityLibrary.Tipi;

namespace IDEcontrols.ToolBarControl
{
    /// <summary>
    /// Results panel of the toolbar: the executed analysis, its sub-combination and step to show
    /// (its stored states are loaded before the change is raised), and the scale of the deformed
    /// shape.
    /// </summary>
    public class ResponseControl : UserControl
    {
        public class AnalysisChangedEventArgs : EventArgs
        {
            public int AnalysisKey;
            public int CombinationKey;
            public int Step;
        }
        public class StepChangedEventArgs : EventArgs
        {
            public int Step;
        }
        public delegate void AnalysisChangedEventHandler(object sender, AnalysisChangedEventArgs e);
        public delegate void StepChangedEventHandler(object sender, StepChangedEventArgs e);
        public event AnalysisChangedEventHandler AnalysisChanged;
        public event StepChangedEventHandler StepChangedEvent;
        public event EventHandler ScaleFactorChangedEvent;

        private readonly ComboBox _analyses = new ComboBox { Margin = new Thickness(2), DisplayMemberPath = "Name" };
        private readonly ComboBox _combinations = new ComboBox { Margin = new Thickness(2) };
        private readonly Slider _step = new Slider { Margin = new Thickness(2), IsSnapToTickEnabled = true, TickFrequency = 1 };
        private readonly Label _stepLabel = new Label();
        private readonly Slider _scale = new Slider { Margin = new Thickness(2), Minimum = 0, Maximum = 1000, Value = 1 };
        private Collections _collections;
        /// <summary>
        /// True while code sets selections and values itself. The handlers then skip, so only user
        /// changes load states and raise events.
        /// </summary>
        private bool _filling;

        public ResponseControl()
        {
            StackPanel panel = new StackPanel();
            panel.Children.Add(new Label { Content = "Analysis" });
            panel.Children.Add(_analyses);
            panel.Children.Add(new Label { Content = "Combination" });
            panel.Children.Add(_combinations);
            panel.Children.Add(_stepLabel);
            panel.Children.Add(_step);
            panel.Children.Add(new Label { Content = "Scale factor" });
            panel.Children.Add(_scale);
            Content = panel;

            _analyses.SelectionChanged += (s, e) => { if (!_filling) FillCombinations(); };
            _combinations.SelectionChanged += (s, e) => { if (!_filling) FillSteps(true); };
            _step.ValueChanged += (s, e) =>
            {
                // The label is updated before the guard, so it follows the slider during fills
                // too.
                _stepLabel.Content = "Step " + (int)_step.Value;
                if (_filling) return;
                // The states are loaded before the event, so handlers see the new step.
                Load((int)_step.Value);
                StepChangedEvent?.Invoke(this, new StepChangedEventArgs { Step = (int)_step.Value });
            };
            _scale.ValueChanged += (s, e) =>
            {
                if (_filling) return;
                // ModelDrawer holds one scale, which ResponseControlInSolving writes as well.
                ModelDrawer.ScaleFactorResponse = (float)_scale.Value;
                ScaleFactorChangedEvent?.Invoke(this, EventArgs.Empty);
            };
        }

        /// <summary>Lists the executed analyses of the model and selects the one the view shows last.</summary>
        public void init(ref Collections collections, string pathSessionDir, bool hasResponse, ResponseTypeEnum responseType, userControlModel view)
        {
            _collections = collections;
            _filling = true;
            _analyses.Items.Clear();
            if (hasResponse)
                foreach (Analysis a in collections.GetAnalysesExecuted().Values) _analyses.Items.Add(a);
            // Set while _filling is true, so restoring the stored scale raises no event.
            _scale.Value = ModelDrawer.ScaleFactorResponse;
            // With a null view, or no analysis matching its key, the first analysis is selected.
            Analysis last = _analyses.Items.Cast<Analysis>().FirstOrDefault(a => view != null && a.Key == view.LastResponseAnalysisKey);
            _analyses.SelectedItem = last ?? (_analyses.Items.Count > 0 ? _analyses.Items[0] : null);
            // Cleared before FillCombinations, which sets the flag itself and ends with
            // FillSteps(true). init therefore ends with a load and AnalysisChanged when an
            // executed state exists, or with StepChangedEvent carrying null args when none does.
            _filling = false;
            // The response type is set before FillCombinations, because Load reads
            // ModelDrawer.ResponseType.
            ModelDrawer.SetResponseType(responseType, false);
            FillCombinations();
        }

        public void Dispose()
        {
            _filling = true;
            _analyses.Items.Clear();
            _combinations.Items.Clear();
            // Lowering Maximum to 0 coerces Value to 0. With _filling true, that change loads
            // nothing.
            _step.Maximum = 0;
            _collections = null;
            _filling = false;
        }

        private void FillCombinations()
        {
            _filling = true;
            _combinations.Items.Clear();
            if (_analyses.SelectedItem is Analysis analysis)
                foreach (AnalysisState state in analysis.States.Values.Where(s => s.IsExecuted()))
                    _combinations.Items.Add(new ComboBoxItem { Content = analysis.GetName(_collections.LoadCombinations, state.Combination), Tag = state });
            _combinations.SelectedIndex = _combinations.Items.Count > 0 ? 0 : -1;
            _filling = false;
            FillSteps(true);
        }

        private void FillSteps(bool raise)
        {
            if (!(_analyses.SelectedItem is Analysis analysis) || !(_combinations.SelectedItem is ComboBoxItem item) || !(item.Tag is AnalysisState state))
            {
                // Raised with null args when there is no analysis or combination to show, so
                // handlers must accept e == null.
                if (raise) StepChangedEvent?.Invoke(this, null);
                return;
            }
            _filling = true;
            _step.Minimum = 0;
            // Maximum is set before Value, because Slider coerces Value into its current range.
            // The slider then spans 0..state.Step and starts at the last step, for example 0..20
            // at 20.
            _step.Maximum = state.Step;
            _step.Value = state.Step;
            // Set explicitly because ValueChanged does not fire when the value is unchanged.
            _stepLabel.Content = "Step " + state.Step;
            _filling = false;
            if (!raise) return;
            Load(state.Step);
            AnalysisChanged?.Invoke(this, new AnalysisChangedEventArgs { AnalysisKey = analysis.Key, CombinationKey = state.Combination, Step = state.Step });
        }

        /// <summary>Loads the stored states of step of the chosen analysis and combination into the model.</summary>
        private void Load(int step)
        {
            if (_analyses.SelectedItem is Analysis analysis && _combinations.SelectedItem is ComboBoxItem item && item.Tag is AnalysisState state)
                dbOutputManager.GetObjectStatusRequest(analysis.Key, state.Combination, step, ModelDrawer.ResponseType, true, false);
        }
    }

    /// <summary>Panel shown while the solver runs: draw the deformed shape, and its scale.</summary>
    public class ResponseControlInSolving : UserControl
    {
        public event EventHandler RedrawEvent;

        private readonly CheckBox _draw = new CheckBox { Content = "Draw deformed shape", Margin = new Thickness(2) };
        private readonly Slider _scale = new Slider { Margin = new Thickness(2), Minimum = 0, Maximum = 1000, Value = 1 };
        private bool _filling;

        public ResponseControlInSolving()
        {
            StackPanel panel = new StackPanel();
            panel.Children.Add(_draw);
            panel.Children.Add(new Label { Content = "Scale factor" });
            panel.Children.Add(_scale);
            Content = panel;
            // Click fires only on user clicks, not when init sets IsChecked, so no _filling guard
            // is needed here.
            _draw.Click += (s, e) => { ModelDrawer.DrawActive = _draw.IsChecked == true; Raise(); };
            _scale.ValueChanged += (s, e) => { if (!_filling) { ModelDrawer.ScaleFactorResponse = (float)_scale.Value; Raise(); } };
        }

        public void init()
        {
            _filling = true;
            _draw.IsChecked = ModelDrawer.DrawActive;
            _scale.Value = ModelDrawer.ScaleFactorResponse;
            _filling = false;
            IsEnabled = true;
        }

        public void Dispose()
        {
            IsEnabled = false;
        }

        private void Raise()
        {
            RedrawEvent?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>Loads panel of the toolbar: the load condition drawn (first entry: none) and the scale of the load arrows.</summary>
    public class LoadControl : UserControl
    {
        public event EventHandler ValueChanged;

        private readonly ComboBox _conditions = new ComboBox { Margin = new Thickness(2) };
        private readonly Slider _scale = new Slider { Margin = new Thickness(2), Minimum = 0, Maximum = 100, Value = 1 };
        private bool _filling;

        public LoadControl()
        {
            StackPanel panel = new StackPanel();
            panel.Children.Add(new Label { Content = "Load condition" });
            panel.Children.Add(_conditions);
            panel.Children.Add(new Label { Content = "Scale factor" });
            panel.Children.Add(_scale);
            Content = panel;
            _conditions.SelectionChanged += (s, e) =>
            {
                if (_filling) return;
                // The "(none)" entry has no Tag, so choosing it sets key -1.
                ModelDrawer.LoadConditionKey = _conditions.SelectedItem is ComboBoxItem item && item.Tag is LoadCondition lc ? lc.Id : -1;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            };
            _scale.ValueChanged += (s, e) =>
            {
                if (_filling) return;
                ModelDrawer.ScaleFactorLoad = (float)_scale.Value;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        public void init(ref Collections collections, string pathSessionDir)
        {
            _filling = true;
            _conditions.Items.Clear();
            _conditions.Items.Add(new ComboBoxItem { Content = "(none)" });
            foreach (LoadCondition lc in collections.LoadConditions.Values) _conditions.Items.Add(new ComboBoxItem { Content = lc.Name, Tag = lc });
            _scale.Value = ModelDrawer.ScaleFactorLoad;
            _filling = false;
            // Called after _filling is cleared. Clear left nothing selected, so selecting index 0
            // fires the handler, which sets key -1 and raises ValueChanged.
            SetLoadCondition(0);
        }

        /// <summary>Shows the load condition at index (0: none).</summary>
        public void SetLoadCondition(int index)
        {
            // Out-of-range indices are ignored and the current selection is kept.
            if (index >= 0 && index < _conditions.Items.Count) _conditions.SelectedIndex = index;
        }
    }
}
