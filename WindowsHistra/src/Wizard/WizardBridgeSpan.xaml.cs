/*
 * A WPF control for editing one bridge span: its length, width, rise, thicknesses, S1/S2, side
 * angles, thickness law, the circular arch option and three concrete materials chosen from a
 * shared template list. Init copies the span into the controls, then recomputes the input limits
 * from the wizard model and fills the material lists. Edits go straight back into the same span
 * object, limits are recomputed and UpdatePreviewChanged is raised. Focus changes raise
 * UpdateQuotePreviewChanged with the dimension involved, and validation changes raise
 * ValidationChanged. The suspendEvents flag keeps the change handlers from writing back while the
 * code itself sets control values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using UtilityLibrary.Tipi;
using CommonIDEControls.CustomStandard;
using UtilityLibrary.Matematics;
using ModelLibrary;
using ModelLibrary.Wizard.Bridge;
using Objects.Template;
using UtilityLibrary.Units;
using Span = ModelLibrary.Wizard.Bridge.Span;

namespace WindowsHistra.Wizard
{
    /// <summary>
    /// Interaction logic for WizardBridgeSpan.xaml
    /// </summary>
    public partial class WizardBridgeSpan : UserControl
    {
        /// <summary>
        /// While true, all change handlers except the focus handler return at once. Code that sets
        /// control values itself raises it around those writes so that the writes do not re-enter
        /// the handlers.
        /// </summary>
        private bool suspendEvents;
        /// <summary>
        /// The span being edited, as given to Init; every handler writes into this same object, so
        /// the caller sees edits without any copy-back.
        /// </summary>
        private Span _mySpan;
        /// <summary>
        /// Material templates keyed by int; only those whose PurposeType is Concrete are offered in
        /// the comboboxes.
        /// </summary>
        private SortedList<int, TemplateBase> _templates;
        /// <summary>
        /// Receives the message text from the IsValid call made by the validation handler.
        /// </summary>
        private string err;

        #region Events

        /// <summary>
        /// Refills the three material comboboxes from the Concrete templates, in key order because
        /// a SortedList enumerates its values by key. The counter only advances for added items, so
        /// it equals the item's position. For example, with keys 1 Concrete, 2 Steel and 3 Concrete
        /// and MaterialKey 3, index 1 is selected. If no key matches, nothing is selected after the
        /// Clear. Needs _templates and _mySpan to be set.
        /// </summary>
        public void updateComboboxMaterial()
        {
            suspendEvents = true;
            int MaterialComboboxSelectedIndex = 0;
            MaterialCombobox.Items.Clear();

            PulvinoMaterialCombobox.Items.Clear();

            MaterialReinforcementCombobox.Items.Clear();

            foreach (TemplateBase M in _templates.Values)
            {
                if (M.PurposeType == PurposeTypeEnum.Concrete)
                {
                    var Prova = new ComboBoxItem();
                    Prova.Tag = M;
                    Prova.Content = M.Name;
                    MaterialCombobox.Items.Add(Prova);
                    if (_mySpan.MaterialKey == M.Key)
                    {
                        MaterialCombobox.SelectedIndex = MaterialComboboxSelectedIndex;
                    }
                    MaterialComboboxSelectedIndex++;
                }
            }

            // The counter restarts so that it matches positions in the pulvino list.
            MaterialComboboxSelectedIndex = 0;

            foreach (TemplateBase M in _templates.Values)
            {
                if (M.PurposeType == PurposeTypeEnum.Concrete)
                {
                    var Prova = new ComboBoxItem();
                    Prova.Tag = M;
                    Prova.Content = M.Name;
                    PulvinoMaterialCombobox.Items.Add(Prova);
                    if (_mySpan.MaterialPulvinoKey == M.Key)
                    {
                        PulvinoMaterialCombobox.SelectedIndex = MaterialComboboxSelectedIndex;
                    }
                    MaterialComboboxSelectedIndex++;
                }
            }

            MaterialComboboxSelectedIndex = 0;

            foreach (TemplateBase M in _templates.Values)
            {
                if (M.PurposeType == PurposeTypeEnum.Concrete)
                {
                    var Prova = new ComboBoxItem();
                    Prova.Tag = M;
                    Prova.Content = M.Name;
                    MaterialReinforcementCombobox.Items.Add(Prova);
                    if (_mySpan.MaterialReinforcementKey == M.Key)
                    {
                        MaterialReinforcementCombobox.SelectedIndex = MaterialComboboxSelectedIndex;
                    }
                    MaterialComboboxSelectedIndex++;
                }
            }
            suspendEvents = false;
        }

        /// <summary>
        /// Copies every unit control back into the span, whichever control raised the event, so the
        /// span always mirrors the whole form.
        /// </summary>
        private void unitsControl_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents) return;

            _mySpan.L = unitsControlLSpan.Value;
            _mySpan.W = unitsControlWSpan.Value;
            _mySpan.f = unitsControlf.Value;
            _mySpan.Tt = unitsControlTt.Value;
            _mySpan.Tb = unitsControlTb.Value;
            // Under the prismatic law (tag "0") the Tt control is hidden, so the top thickness is
            // forced equal to the bottom one.
            if ((ComboBoxLawThickness.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag.ToString() == "0")
                _mySpan.Tt = _mySpan.Tb;
            _mySpan.S1 = unitsControlS1.Value;
            _mySpan.S2 = unitsControlS2.Value;
            _mySpan.Asx = unitsControlAsx.Value;
            // Adx is read from the Asx control, keeping the two angles equal as Init and
            // SetArcoCircolare also do.
            _mySpan.Adx = unitsControlAsx.Value;
            _mySpan.Treinf = unitsControlThicknessReinforcement.Value;
            // W is written back to its control with events suspended, so this handler is not
            // entered again.
            suspendEvents = true;
            unitsControlWSpan.Value = _mySpan.W;

            suspendEvents = false;
            // The limits depend on the values just stored, so they are recomputed before the
            // preview is asked to redraw.
            updateMaxMinParameters();
            UpdatePreviewChangedEvent(true);
        }

        /// <summary>
        /// Recomputes the limits, then reports the combined validity of all checked controls;
        /// IsValid also fills the message box.
        /// </summary>
        private void unitsControl_ValidationChanged(object sender, UnitsControl.ValidationChangedEventArgs e)
        {
            if (suspendEvents) return;
            updateMaxMinParameters();
            ValidationChangedEvent(IsValid(out err));
        }

        /// <summary>
        /// Tag "0" selects the prismatic law and hides the Tt input; tag "1" selects the linear law
        /// and shows it.
        /// </summary>
        private void ComboBoxLawThickness_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;

            ComboBoxItem a = ComboBoxLawThickness.SelectedItem as ComboBoxItem;
            if (a.Tag.ToString() == "0")
            {
                _mySpan.LawS = ThicknessLawEnum.Prismatic;
                labelTb.Visibility = Visibility.Visible;
                labelTb.Content = "Thickness Tt = Tb =";
                labelTt.Visibility = Visibility.Collapsed;
                unitsControlTt.Visibility = Visibility.Collapsed;
            }
            else if (a.Tag.ToString() == "1")
            {
                _mySpan.LawS = ThicknessLawEnum.Linear;
                labelTb.Visibility = Visibility.Visible;
                labelTb.Content = "Bottom thickness, Tb =";
                labelTt.Visibility = Visibility.Visible;
                unitsControlTt.Visibility = Visibility.Visible;
                suspendEvents = true;
                // Tt is reloaded from the span under suspension, because the hidden control may no
                // longer show the stored top thickness.
                unitsControlTt.Value = _mySpan.Tt;
                suspendEvents = false;
            }
        }

        #endregion

        public event ValidationChangedEventHandler ValidationChanged;
        public delegate void ValidationChangedEventHandler(object sender, ValidationChangedEventArgs e);
        /// <summary>
        /// Carries the validity result in NuovoValore.
        /// </summary>
        public class ValidationChangedEventArgs : EventArgs
        {
            public bool NuovoValore;
            public ValidationChangedEventArgs(bool val)
            {
                this.NuovoValore = val;
            }
        }
        /// <summary>
        /// Raised only when there are subscribers.
        /// </summary>
        protected virtual void ValidationChangedEvent(bool val)
        {
            if (ValidationChanged != null)
            {
                ValidationChangedEventArgs e = new ValidationChangedEventArgs(val);
                ValidationChanged(this, e);
                e = null;
            }
        }
        /// <summary>
        /// Raised with true after each value edit so that the span preview can be redrawn.
        /// </summary>
        public event UpdatePreviewChangedEventHandler UpdatePreviewChanged;
        public delegate void UpdatePreviewChangedEventHandler(object sender, UpdatePreviewChangedEventArgs e);
        public class UpdatePreviewChangedEventArgs : EventArgs
        {
            public bool NuovoValore;
            public UpdatePreviewChangedEventArgs(bool val)
            {
                this.NuovoValore = val;
            }
        }
        protected virtual void UpdatePreviewChangedEvent(bool val)
        {
            if (UpdatePreviewChanged != null)
            {
                UpdatePreviewChangedEventArgs e = new UpdatePreviewChangedEventArgs(val);
                UpdatePreviewChanged(this, e);
                e = null;
            }
        }

        /// <summary>
        /// Carries the BridgeSpanQuote for the input that took focus, so the preview can mark that
        /// dimension.
        /// </summary>
        public event UpdateQuotePreviewChangedEventHandler UpdateQuotePreviewChanged;
        public delegate void UpdateQuotePreviewChangedEventHandler(object sender, UpdateQuotePreviewChangedEventArgs e);
        public class UpdateQuotePreviewChangedEventArgs : EventArgs
        {
            public BridgeSpanQuote NuovoValore;
            public UpdateQuotePreviewChangedEventArgs(BridgeSpanQuote val)
            {
                this.NuovoValore = val;
            }
        }
        protected virtual void UpdateQuotePreviewChangedEvent(BridgeSpanQuote val)
        {
            if (UpdateQuotePreviewChanged != null)
            {
                UpdateQuotePreviewChangedEventArgs e = new UpdateQuotePreviewChangedEventArgs(val);
                UpdateQuotePreviewChanged(this, e);
                e = null;
            }
        }

        /// <summary>
        /// Builds only the visual tree; no span or template list is loaded.
        /// </summary>
        public WizardBridgeSpan()
        {
            suspendEvents = true;
            InitializeComponent();
            suspendEvents = false;
        }

        /// <summary>
        /// Templates is stored as a reference to the caller's list. The span is loaded with
        /// handlers suspended so that the initial control writes do not go back into it.
        /// </summary>
        public WizardBridgeSpan(ref SortedList<int, TemplateBase> Templates, Span a)
        {
            _templates = Templates;
            suspendEvents = true;
            InitializeComponent();
            Init(a);
            suspendEvents = false;
        }

        /// <summary>
        /// Reloads the controls from the span already held, for example after the model has
        /// changed.
        /// </summary>
        internal void Init()
        {
            Init(_mySpan);
        }

        internal void Init(Span a)
        {
            _mySpan = a;
            unitsControlLSpan.Value = a.L;
            unitsControlWSpan.Value = a.W;
            unitsControlf.Value = a.f;
            // Index 0 of the arch combobox means circular and index 1 means not circular, matching
            // the tags read by SetArcoCircolare.
            ComboBoxArcoCircolare.SelectedIndex = a.circolare == true ? 0 : 1;
            unitsControlThicknessReinforcement.Value = a.Treinf;
            switch (a.LawS)
            {
                case ThicknessLawEnum.Prismatic:
                    ComboBoxLawThickness.SelectedIndex = 0;
                    labelTb.Visibility = Visibility.Visible;
                    labelTb.Content = "Thickness Tt = Tb =";
                    labelTt.Visibility = Visibility.Collapsed;
                    unitsControlTt.Visibility = Visibility.Collapsed;
                    break;
                case ThicknessLawEnum.Linear:
                    ComboBoxLawThickness.SelectedIndex = 1;
                    labelTb.Visibility = Visibility.Visible;
                    labelTb.Content = "Bottom thickness, Tb =";
                    labelTt.Visibility = Visibility.Visible;
                    unitsControlTt.Visibility = Visibility.Visible;
                    break;
            }
            // Tt is set even when hidden, so switching to the linear law shows the stored value.
            unitsControlTt.Value = a.Tt;
            unitsControlTb.Value = a.Tb;
            unitsControlAsx.Value = a.Asx;
            // The Adx control shows the Asx value, in line with the two angles being kept equal.
            unitsControlAdx.Value = a.Asx;
            unitsControlS1.Value = a.S1;
            unitsControlS2.Value = a.S2;
            // Limits are set before the material lists, and both need _mySpan already assigned
            // above.
            updateMaxMinParameters();
            updateComboboxMaterial();
        }

        /// <summary>
        /// Because &amp;= on bool does not short-circuit, every listed control is checked even
        /// after one fails, and each can add to message. W and the reinforcement thickness are not
        /// checked here. The message box is cleared, then shows the message only when something is
        /// invalid.
        /// </summary>
        internal bool IsValid(out string message)
        {
            bool IsValid = true;
            message = "";

            IsValid &= unitsControlLSpan.GetIsValid("L", ref message);
            IsValid &= unitsControlf.GetIsValid("f", ref message);
            IsValid &= unitsControlTt.GetIsValid("Tt", ref message);
            IsValid &= unitsControlTb.GetIsValid("Tb", ref message);
            IsValid &= unitsControlAsx.GetIsValid("Asx", ref message);
            IsValid &= unitsControlAdx.GetIsValid("Adx", ref message);
            IsValid &= unitsControlS1.GetIsValid("s1", ref message);
            IsValid &= unitsControlS2.GetIsValid("s2", ref message);

            richTextBox1.Text = "";
            if (!IsValid)
            {
                richTextBox1.Text = message;
            }

            return IsValid;
        }

        /// <summary>
        /// Maps the name of the focused control to the dimension for the preview; names not listed,
        /// such as W or Adx, raise nothing.
        /// </summary>
        private void unitsControlSpan_GotFocusChanged(object sender, UnitsControl.GotFocusChangedEventArgs e)
        {
            switch (e.NuovoValore)
            {
                case "unitsControlLSpan":
                    UpdateQuotePreviewChangedEvent(BridgeSpanQuote.L);
                    break;
                case "unitsControlf":
                    UpdateQuotePreviewChangedEvent(BridgeSpanQuote.f);
                    break;
                case "unitsControlTb":
                    UpdateQuotePreviewChangedEvent(BridgeSpanQuote.Tb);
                    break;
                case "unitsControlTt":
                    UpdateQuotePreviewChangedEvent(BridgeSpanQuote.Tt);
                    break;
                case "unitsControlAsx":
                    UpdateQuotePreviewChangedEvent(BridgeSpanQuote.Asx);
                    break;
                case "unitsControlS1":
                    UpdateQuotePreviewChangedEvent(BridgeSpanQuote.s1);
                    break;
                case "unitsControlS2":
                    UpdateQuotePreviewChangedEvent(BridgeSpanQuote.s2);
                    break;
                case "unitsControlThicknessReinforcement":
                    UpdateQuotePreviewChangedEvent(BridgeSpanQuote.treinf);
                    break;
            }

        }

        /// <summary>
        /// Sets the min and max bounds and tooltips of the inputs from the wizard model, using this
        /// span's index i there.
        /// </summary>
        public void updateMaxMinParameters()
        {
            suspendEvents = true;
            int i = Model.wizardBridge.getIndexOfElement(_mySpan);

            UnitSet UnitsId = null;
            float a = 0;

            // Geometria
            Elevations Ele = Model.wizardBridge.GetBridgeElevations();
            // Uses i - 1 to read the abscissa, so i is expected to be at least 1.
            float xa = Model.wizardBridge.getAbscissaElevationSections()[i - 1];
            // The rise bound is the elevation at xa minus the top thickness, or minus Tt from 0 if
            // there are no elevations; for example, Z 10 and Tt 1.5 give a maximum f of 8.5.
            unitsControlf.MaxValue = (Ele != null ? Ele.GetZ(xa, 3) : 0) - _mySpan.Tt;
            unitsControlf.ToolTip = "0<f<" + unitsControlf.MaxValue;


            a = Model.wizardBridge.minParameterSpanL(i);
            unitsControlLSpan.MinValue = a;
            UnitsId = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlLSpan.UnitSetCurrent);
            unitsControlLSpan.ToolTip = Model.wizardBridge.LMessage(i) + "L>" + UnitsId.ConvertFromBase((float)a, DimensionalFigureEnum.MassLinearConcentrated);


            a = Model.wizardBridge.maxParameterSpanTb(i);
            unitsControlTb.MaxValue = a;
            unitsControlTb.MinValue = 0;
            UnitsId = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlTb.UnitSetCurrent);
            unitsControlTb.ToolTip = Model.wizardBridge.TbMessage(i) + "0<Tb<" + UnitsId.ConvertFromBase((float)a, DimensionalFigureEnum.MassLinearConcentrated);

            // Tt gets the same upper bound as Tb, as its tooltip states.
            unitsControlTt.MaxValue = a;
            unitsControlTt.MinValue = 0;
            UnitsId = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlTt.UnitSetCurrent);
            unitsControlTt.ToolTip = "0<Tt<=Tb -->0<Tt<" + UnitsId.ConvertFromBase((float)a, DimensionalFigureEnum.MassLinearConcentrated);
            // Recomputes the angle bounds, which depend on L, S1, S2 and f.
            SetArcoCircolare(_mySpan.circolare == true ? 0 : 1);

            // The flag is cleared here, so the S1 and S2 bound changes below run without
            // suspension.
            suspendEvents = false;

            // Sforzi
            a = Model.wizardBridge.maxParameterSpanS1(i);
            unitsControlS1.MaxValue = a;
            unitsControlS1.MinValue = 0;
            // The tooltip conversion reuses the unit set taken from the Tt control.
            unitsControlS1.ToolTip = Model.wizardBridge.S1Message(i) + "0<s1<" + UnitsId.ConvertFromBase((float)a, DimensionalFigureEnum.MassLinearConcentrated);

            a = Model.wizardBridge.maxParameterSpanS2(i);
            unitsControlS2.MaxValue = a;
            unitsControlS2.MinValue = 0;
            unitsControlS2.ToolTip = Model.wizardBridge.S2Message(i) + "0<s2<" + UnitsId.ConvertFromBase((float)a, DimensionalFigureEnum.MassLinearConcentrated);
        }


        /// <summary>
        /// Stores the key of the template attached to the chosen item in its Tag.
        /// </summary>
        private void MaterialReinforcementCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }

            var Prova = (MaterialReinforcementCombobox.SelectedItem as ComboBoxItem).Tag as TemplateBase;
            _mySpan.MaterialReinforcementKey = Prova.Key;
        }

        private void MaterialCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }

            var Prova = (MaterialCombobox.SelectedItem as ComboBoxItem).Tag as TemplateBase;
            _mySpan.MaterialKey = Prova.Key;
        }

        private void PulvinoMaterialCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }

            // A null check is needed because clearing the items can leave the list with no
            // selection.
            var ComboBoxItem = PulvinoMaterialCombobox.SelectedItem as ComboBoxItem;
            if (ComboBoxItem != null)
            {
                var Prova = ComboBoxItem.Tag as TemplateBase;
                _mySpan.MaterialPulvinoKey = Prova.Key;
            }
        }

        /// <summary>
        /// Tag 0 means circular and tag 1 means not circular; afterwards the preview is asked to
        /// mark the Asx angle.
        /// </summary>
        private void ComboBoxArcoCircolare_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;
            ComboBoxItem a = ComboBoxArcoCircolare.SelectedItem as ComboBoxItem;
            SetArcoCircolare(Convert.ToInt32(a.Tag));
            UpdateQuotePreviewChangedEvent(BridgeSpanQuote.Asx);
        }

        /// <summary>
        /// Treats Lsp = L + S1 + S2 as the chord and f as the rise of a circular arc. R = (f² +
        /// Lsp²/4) / (2f) is the arc radius. For example, Lsp 20 and f 5 give R = (25 + 100) / 10 =
        /// 12.5, and (R - f) / R = 0.6. The angle bound for both controls is Asind of that ratio
        /// plus 1, and never below 0.
        /// </summary>
        private void SetArcoCircolare(int tag)
        {            
            
            float Lsp= _mySpan.L+ _mySpan.S1+_mySpan.S2;
            float R = ((_mySpan.f * _mySpan.f) + (0.25f * (Lsp * Lsp))) / (2 * _mySpan.f);
            unitsControlAdx.MaxValue = unitsControlAsx.MaxValue = Math.Max(0, 1f + Operations.Asind(((R - _mySpan.f) / R)));
            // For a circular arch the angle is computed from the geometry and the Asx control is
            // locked. For a non-circular arch Adx follows the Asx value and Asx stays editable.
            // Any other tag only updates the bounds.
            if (tag == 0)
            {
                _mySpan.circolare = true;
                _mySpan.Adx = _mySpan.Asx = Math.Max(0, Operations.Asind(((R - _mySpan.f) / R)));
                unitsControlAsx.Value = _mySpan.Asx;
                unitsControlAsx.IsReadOnly = true;
            }
            else if (tag == 1)
            {
                _mySpan.circolare = false;
                _mySpan.Adx = _mySpan.Asx;
                unitsControlAsx.IsReadOnly = false;
            }
            unitsControlAsx.MinValue = 0;
            unitsControlAdx.MinValue = 0;
            UnitSet UnitsId = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlAsx.UnitSetCurrent);
            // The tooltips convert the bounds with the Angle figure into the unit set each control
            // is using.
            unitsControlAsx.ToolTip = "0<Angle<" + UnitsId.ConvertFromBase(unitsControlAsx.MaxValue, DimensionalFigureEnum.Angle);
            UnitsId = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlAdx.UnitSetCurrent);
            unitsControlAdx.ToolTip = "0<Angle<" + UnitsId.ConvertFromBase(unitsControlAdx.MaxValue, DimensionalFigureEnum.Angle);
        }
    }
}
