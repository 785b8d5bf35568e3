/*
 * Dialog that hosts a schema user control. The control edits the Schema templates of a model in
 * place, and the window restores them unless the user accepts. Init clones every Schema in the
 * template list into _schemasOld before handing the list to the control, so the snapshot reflects
 * the state before any edit. OK sets _Accepted, so Window_Closing neither asks for confirmation
 * nor restores. On any other close, the window asks for confirmation when the model is unlocked;
 * if the close goes ahead, it writes each cloned schema back under its own key.
 */
using System.Collections.Generic;
using System.Linq;
using ModelLibrary;
using System.ComponentModel;
using IDEcontrols.Template.Load;
using System.Windows;
using EventLoggerAndDebug;
using UtilityLibrary;
using Objects.Template;
using Objects.Loads;
using ModelManagement;

namespace WindowsHistra.Load
{
    /// <summary>
    /// Interaction logic for SchemaCombinationWindow.xaml
    /// </summary>
    public partial class SchemaCombinationWindow : Window
    {
        private Model _model = null;
        private bool _Accepted = false;
        private List<Schema> _schemasOld;

        public SchemaCombinationWindow(Model model)
        {
            _model = model;
            InitializeComponent();
            Init(model.Collections.Templates);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A locked model closes without the question, but the snapshot is still restored
            // below. The default answer is No, which cancels the close and keeps the edits open.
            if (!_model.IsLocked && !_Accepted)
            {
                if (MessageBoxWindow.Show("Do you want to close this window? All changes will be ignored.", Software.NameHiStrA, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.No)
                    e.Cancel = true;
            }
            // Closed without OK: the schemas as they were when the window opened go back in place.
            if (!_Accepted && !e.Cancel)
                foreach (Schema s in _schemasOld) _model.Collections.Templates[s.Key] = s;
        }

        /// <summary>
        /// Inizializzazione della finestra
        /// </summary>
        public void Init(System.Collections.Generic.SortedList<int, Objects.Template.TemplateBase> templates)
        {
            this.Title = Software.NameHiStrA + " - Load combinations";
            this.Icon = ResourcesManager.ImageHelper.Icon;
            // Only items of type Schema are cloned; other templates in the list are not
            // snapshotted and so are never restored.
            _schemasOld = templates.Values.OfType<Schema>().Select(s => ObjectCopier.Clone(s)).ToList();

            schemaUserControl.Init(ref templates);
        }

        private void buttonAnnulla_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void buttonAccetta_Click(object sender, RoutedEventArgs e)
        {
            // The flag must be set before Close, because Close raises Window_Closing, which reads
            // it.
            _Accepted = true;
            this.DialogResult = true;
            this.Close();
        }
    }
}
