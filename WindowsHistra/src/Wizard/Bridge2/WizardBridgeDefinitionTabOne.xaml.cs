/*
 * Shows and edits the descriptive fields of a BridgeDefinition: LineaName, Chilometrica,
 * SedeTechnica, Rilievo, OperatoreName and DataCalcolo. Init copies the definition into the
 * controls, and each change handler writes its control's value straight back into the definition,
 * skipping the write while none is attached. The constructor also passes definition.Nl to
 * WallMesher as its maximum quad length. A calendar shows only while the date box has focus.
 */
using ModelLibrary.Wizard.Bridge;
using Objects.Template;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace WindowsHistra.Wizard.Bridge2
{
    /// <summary>
    /// Interaction logic for WizardBridgeDefinitionTabOne.xaml
    /// </summary>
    public partial class WizardBridgeDefinitionTabOne : UserControl
    {
        #region Event UpdatePreviewChanged

        public delegate void UpdatePreviewChangedEventHandler(object sender, UpdatePreviewChangedEventArgs e);
        public event UpdatePreviewChangedEventHandler UpdatePreviewChanged;

        public class UpdatePreviewChangedEventArgs : EventArgs
        {
            public Boolean NuovoValore;
            public UpdatePreviewChangedEventArgs(Boolean val)
            {
                NuovoValore = val;
            }
        }

        /// <summary>
        /// Raises UpdatePreviewChanged with the given flag; nothing happens when no handler is
        /// attached.
        /// </summary>
        protected virtual void UpdatePreviewChangedEvent(Boolean val)
        {
            if (UpdatePreviewChanged != null)
            {
                UpdatePreviewChangedEventArgs e = new UpdatePreviewChangedEventArgs(val);
                UpdatePreviewChanged(this, e);
                e = null;
            }
        }
        #endregion Event UpdatePreviewChanged

        #region Event SelectedElementEvent
        public delegate void SelectedElementEventHandler(Object sender, SelectedElementEventArgs e);

        public class SelectedElementEventArgs : EventArgs
        {
            public SelectedElementEventArgs(Int32 s)
            {
                SelectedItem = s;
            }

            public Int32 SelectedItem { get; set; }
        }

        /// <summary>
        /// Raises SelectedElementEvent carrying the index s, only when a handler is attached.
        /// </summary>
        private void Raise_SelectedElementEvent(Int32 s)
        {
            if (SelectedElementEvent != null)
                SelectedElementEvent(this, new SelectedElementEventArgs(s));
        }

        public event SelectedElementEventHandler SelectedElementEvent;
        #endregion Event SelectedElementEvent

        private Int32 dataGridSelectedIndex = -1;
        private Boolean suspendEvents;
        private BridgeDefinition _definition;
        UserControlBridgeGeometryDefinition _myUserControlBridgeGeometryDefinition;
        SortedList<Int32, TemplateBase> _templates;
        TemplateBase _SchemaDefault;

        /// <summary>
        /// templates is kept by reference to the caller's list. QuadLengthMax is set on the
        /// WallMesher type, so the value reaches meshing beyond this control and is replaced each
        /// time a new instance is built.
        /// </summary>
        public WizardBridgeDefinitionTabOne(ref SortedList<Int32, TemplateBase> templates, BridgeDefinition definition, UserControlBridgeGeometryDefinition wb)
        {
            _templates = templates;
            suspendEvents = true;
            InitializeComponent();
            ModelManagement.Mesher.WallMesher.QuadLengthMax = definition.Nl; // richidi da fuori la massima quota di mesh settata dall'utente
            Init(definition);
            _myUserControlBridgeGeometryDefinition = wb;
            suspendEvents = false;
        }

        private void Init(BridgeDefinition definition)
        {
            suspendEvents = true;
            this.MyCalendar.Visibility = Visibility.Collapsed;
            // Assigned before the controls are filled, so each assignment below can fire its
            // change handler, which writes the value just read back into the definition; the
            // handlers check _definition, not suspendEvents.
            this._definition = definition;

            txtLinea.Text = this._definition.LineaName;
            txtChilometrica.Text = this._definition.Chilometrica;
            txtSedeTechnica.Text = this._definition.SedeTechnica;
            // Rilievo is kept as an item index, so its meaning depends on the order of the combo
            // box items.
            ComboRilievo.SelectedIndex = this._definition.Rilievo;
            txtNomeOperatore.Text = this._definition.OperatoreName;
            txtDataCalcolo.Text = this._definition.DataCalcolo;

            suspendEvents = false;
        }

        public void CalenderShowHide()
        {
        }

        /// <summary>
        /// _definition is null until Init assigns it, so change events raised during
        /// InitializeComponent write nothing.
        /// </summary>
        private void TxtLinea_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_definition != null)
                _definition.LineaName = txtLinea.Text;
        }

        private void TxtChilometrica_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_definition != null)
                _definition.Chilometrica = txtChilometrica.Text;
        }
        private void TxtSedeTechnica_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_definition != null)
                _definition.SedeTechnica = txtSedeTechnica.Text;
        }

        private void ComboRilievo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_definition != null)
                _definition.Rilievo = ComboRilievo.SelectedIndex;
        }
        private void TxtNomeOperatore_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_definition != null)
                _definition.OperatoreName = txtNomeOperatore.Text;
        }

        private void TxtDataCalcolo_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalenderShowHide();
            if (_definition != null)
                _definition.DataCalcolo = txtDataCalcolo.Text;
        }

        /// <summary>
        /// The calendar is visible only between focus and lost focus of the date box; Init
        /// collapses it.
        /// </summary>
        private void TxtDataCalcolo_GotFocus(object sender, RoutedEventArgs e)
        {
            CalenderShowHide();
            MyCalendar.Visibility = Visibility.Visible;
        }

        private void TxtDataCalcolo_LostFocus(object sender, RoutedEventArgs e)
        {
            MyCalendar.Visibility = Visibility.Collapsed;
        }
    }
}
