/*
 * Shows a model's load conditions in a list and lets the user edit, add or delete them, then
 * writes the edited set back to the model on accept. Init fills the list and the action combo.
 * Selecting a row copies that condition into the controls, and each control's change handler
 * writes its value back into the selected condition and rebuilds the list. The suspendEvents flag
 * stops those handlers from rebuilding the list or resetting gammas while the code itself is
 * filling controls. Accept compares the edited set with a baseline read at start and returns
 * whether anything differs as DialogResult.
 */
using CommonIDEControls.CustomStandard;
using EventLoggerAndDebug;
using Objects.Loads;
using ResourcesManager;
using SolverRuntime;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using UtilityLibrary;
using static CommonIDEControls.CustomStandard.UnitsControl;
using Tipi = UtilityLibrary.Tipi;

namespace WindowsHistra.Load
{
    /// <summary>
    /// Interaction logic for LoadConditionWindow.xaml
    /// </summary>
    public partial class LoadConditionWindow : Window
    {
        /// <summary>
        /// Backs the LoadConditions property bound to listView1; it holds the same objects as the
        /// values of _loadConditions, since Init and the add button put each condition into both.
        /// </summary>
        private ObservableCollection<LoadCondition> _loadConditionsXML = new ObservableCollection<LoadCondition>();   //proprietà di binding
        // VARIABILI PRIVATE
        private bool _Accepted = false;

        // PROPRIETA'
        public ObservableCollection<LoadCondition> LoadConditions
        {
            get { return _loadConditionsXML; }
            // A new collection is not shown until UpdateListView reassigns ItemsSource.
            set { _loadConditionsXML = value; }
        }
        /// <summary>
        /// Starts as an empty condition so handlers that fire before any row is selected have an
        /// object to write into; UpdateValue shows nothing while its Name is null.
        /// </summary>
        private LoadCondition _loadConditionSelected = new LoadCondition();
        /// <summary>
        /// While true, UpdateListView returns at once and comboBoxAction_SelectionChanged keeps the
        /// condition's own gammas instead of copying them from the action table.
        /// </summary>
        bool suspendEvents = false;
        /// <summary>
        /// Baseline read at start; UpdateModel compares it with _loadConditions, matching entries
        /// by Id.
        /// </summary>
        SortedList<Int32, LoadCondition> _loadConditionsOld;
        /// <summary>
        /// Edited conditions keyed by Id, which becomes the model's collection on accept;
        /// GetLastKey and the recovery in SetLoadConditionSelected search these keys.
        /// </summary>
        SortedList<Int32, LoadCondition> _loadConditions;
        /// <summary>
        /// Action tables keyed by action number; a condition's Action equals its combo position
        /// plus one.
        /// </summary>
        SortedList<Int32, ActionTable> _actionTables;
        /// <summary>
        /// Set by UpdateModel and returned as DialogResult, so the caller learns whether anything
        /// changed.
        /// </summary>
        bool _isLoadConditionModified = false;

        string _pathSessionDir;
        ModelLibrary.Model _model;

        // COSTRUTTORE
        public LoadConditionWindow(ModelLibrary.Model model,string PathSessionDir)
        {
            _model = model;
            _pathSessionDir = PathSessionDir;
            // Must run before Init, which fills the controls this call creates.
            InitializeComponent();
            Init();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Asks only when the model is unlocked and the window was not closed through Accept;
            // the default answer No keeps the window open.
            if (!_model.IsLocked && !_Accepted && MessageBoxWindow.Show("Do you want to close this window? All changes will be ignored.", Software.NameHiStrA, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.No)
            {
                e.Cancel = true;
            }
        }

        // METODI PRIVATI

        private void Init()
        {
            Title = Software.NameHiStrA+" - Load conditions";
            Icon = ImageHelper.Icon;

            // GetLoadConditions is called twice: the first result is kept as the baseline, and the
            // second is the one edited.
            _loadConditionsOld = _model.Collections.GetLoadConditions();
            _loadConditions = _model.Collections.GetLoadConditions();
            _actionTables = _model.Collections.ActionTables;

            // Follows SortedList key order, so list rows appear in ascending Id order.
            foreach (LoadCondition item in _loadConditions.Values)
            {
                LoadConditions.Add(item);
            }

            // Runs before suspendEvents is raised so that it selects row 0 and makes it the
            // selected condition; with no conditions, nothing is selected.
            UpdateListView(0);
            // Filling the combo and showing the first condition raise SelectionChanged, which writes
            // Action into the currently selected condition; suspendEvents stops the handler from also
            // overwriting its gammas and from rebuilding the list.
            suspendEvents = true;
            //Combo Box azioni
            foreach (ActionTable at in _actionTables.Values)
            {
                // Added in key order so item position p maps to action p + 1, the mapping
                // UpdateValue and comboBoxAction_SelectionChanged rely on.
                comboBoxAction.Items.Add(at.Name);
            }
            //aggiornamento view
            UpdateValue();
            suspendEvents = false;

        }

        /// <summary>
        /// Passing -1 keeps the current row. For example, editing the name on row 2 reads index 2,
        /// rebinds, and selects row 2 again.
        /// </summary>
        private void UpdateListView(int SelectedIndex = -1)
        {
            if (suspendEvents)
                return;

            if (SelectedIndex == -1)
                SelectedIndex = listView1.SelectedIndex;

            // Clearing and reassigning ItemsSource regenerates the rows so edited names show; the
            // rebind drops the selection, which is why the index was read before.
            listView1.ItemsSource = null;
            listView1.ItemsSource = LoadConditions;

            if (SelectedIndex >= 0 && SelectedIndex<LoadConditions.Count)
            {
                listView1.SelectedIndex = SelectedIndex;
                // Setting SelectedIndex also raises listView1_SelectionChanged, which reloads the
                // controls for this row.
                _loadConditionSelected = (LoadCondition)listView1.SelectedItem;
            }
        }

        /// <summary>
        /// Copies every field of the selected condition into its control and enables the editors
        /// only while the model is unlocked. Each assignment can raise that control's change
        /// handler.
        /// </summary>
        private void UpdateValue()
        {
            //Impostiamo il testo dell'edit box con i valori della finestra selezionata

            if (_loadConditionSelected.Name != null)
            {

                textBoxName.Text = _loadConditionSelected.Name;
                textBoxDescription.Text = _loadConditionSelected.Description;

                checkBoxIsMainLoad.IsChecked = _loadConditionSelected.isMainLoad;
                checkBoxIsFavourable.IsChecked = _loadConditionSelected.isFavourable;
                checkBoxIsUnfavorable.IsChecked = _loadConditionSelected.isUnFavourable;

                // Action 1 selects combo item 0. This raises comboBoxAction_SelectionChanged
                // unless the index is already the same.
                comboBoxAction.SelectedIndex = _loadConditionSelected.Action-1;

                numberInputControlGammaFavEqu.Value = (float)_loadConditionSelected.GammaFavEQU;
                numberInputControlGammaUnfavEqu.Value = (float)_loadConditionSelected.GammaUnfavEQU;

                numberInputControlGammaFavStr.Value = (float)_loadConditionSelected.GammaFavSTR;
                numberInputControlGammaUnfavStr.Value = (float)_loadConditionSelected.GammaUnfavSTR;

                numberInputControlGammaFavGeo.Value = (float)_loadConditionSelected.GammaFavGEO;
                numberInputControlGammaUnfavGeo.Value = (float)_loadConditionSelected.GammaUnfavGEO;

                numberInputControlMassDirX.Value = (float)_loadConditionSelected.MassInDirX;
                numberInputControlMassDirY.Value = (float)_loadConditionSelected.MassInDirY;
                numberInputControlMassDirZ.Value = (float)_loadConditionSelected.MassInDirZ;

                // All editors and both add and delete buttons follow the model's lock state.
                textBoxName.IsEnabled = !_model.IsLocked;
                textBoxDescription.IsEnabled = !_model.IsLocked;

                checkBoxIsMainLoad.IsEnabled = !_model.IsLocked;
                checkBoxIsFavourable.IsEnabled = !_model.IsLocked;
                checkBoxIsUnfavorable.IsEnabled = !_model.IsLocked;

                comboBoxAction.IsEnabled = !_model.IsLocked;

                numberInputControlGammaFavEqu.IsEnabled = !_model.IsLocked;
                numberInputControlGammaUnfavEqu.IsEnabled = !_model.IsLocked;

                numberInputControlGammaFavStr.IsEnabled = !_model.IsLocked;
                numberInputControlGammaUnfavStr.IsEnabled = !_model.IsLocked;

                numberInputControlGammaFavGeo.IsEnabled = !_model.IsLocked;
                numberInputControlGammaUnfavGeo.IsEnabled = !_model.IsLocked;

                numberInputControlMassDirX.IsEnabled = !_model.IsLocked;
                numberInputControlMassDirY.IsEnabled = !_model.IsLocked;
                numberInputControlMassDirZ.IsEnabled = !_model.IsLocked;

                buttonEliminaCondizione.IsEnabled= !_model.IsLocked;
                buttonAggiungiCondizione.IsEnabled = !_model.IsLocked;

            }

        }

        /// <summary>
        /// Index -1 occurs while UpdateListView rebinds the list and is ignored. Events are
        /// suspended so filling the controls does not rebuild the list or reset gammas from the
        /// action table.
        /// </summary>
        private void listView1_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            //quando clicco su un elemento della lista
            if (listView1.SelectedIndex == -1)
                return;
            // The field handlers still run and write the shown values back into the condition;
            // only the list refresh and the gamma copy are held off.
            suspendEvents = true;
            SetLoadConditionSelected(listView1.SelectedIndex);
            UpdateValue();
            suspendEvents = false;
        }

        /// <summary>
        /// Each field handler from here on writes its control's value into the selected condition
        /// and refreshes the list, keeping the current row.
        /// </summary>
        private void textBoxName_TextChanged(object sender, TextChangedEventArgs e)
        {
            _loadConditionSelected.Name = textBoxName.Text;
            UpdateListView();
        }

        private void textBoxDescription_TextChanged(object sender, TextChangedEventArgs e)
        {
            _loadConditionSelected.Description = textBoxDescription.Text;
            UpdateListView();
        }

        private void numberInputControlGammaFavStr_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            _loadConditionSelected.GammaFavSTR = numberInputControlGammaFavStr.Value;
            UpdateListView();
        }

        private void numberInputControlGammaUnfavStr_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            _loadConditionSelected.GammaUnfavSTR = numberInputControlGammaUnfavStr.Value;
            UpdateListView();
        }

        private void numberInputControlGammaFavGeo_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            _loadConditionSelected.GammaFavGEO = numberInputControlGammaFavGeo.Value;
            UpdateListView();
        }

        private void numberInputControlGammaUnfavGeo_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            _loadConditionSelected.GammaUnfavGEO = numberInputControlGammaUnfavGeo.Value;
            UpdateListView();
        }

        private void numberInputControlGammaUnfavEqu_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            _loadConditionSelected.GammaUnfavEQU = numberInputControlGammaUnfavEqu.Value;
            UpdateListView();
        }

        private void numberInputControlGammaFavEqu_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            _loadConditionSelected.GammaFavEQU = numberInputControlGammaFavEqu.Value;
            UpdateListView();
        }

        private void numberInputControlMassDirX_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            _loadConditionSelected.MassInDirX = numberInputControlMassDirX.Value;
            UpdateListView();
        }

        private void numberInputControlMassDirY_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            _loadConditionSelected.MassInDirY = numberInputControlMassDirY.Value;
            UpdateListView();
        }

        private void numberInputControlMassDirZ_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            _loadConditionSelected.MassInDirZ = numberInputControlMassDirZ.Value;
            UpdateListView();
        }

        //LOAD CONDITION - FLAGS
        private void checkBoxIsMainLoad_Checked(object sender, RoutedEventArgs e)
        {
            // Checked and Unchecked share one method that copies the box's state; unlike the field
            // handlers, the check-box handlers do not refresh the list.
            checkBoxIsMainLoad_checking();
        }

        private void checkBoxIsMainLoad_Unchecked(object sender, RoutedEventArgs e)
        {
            checkBoxIsMainLoad_checking();
        }

        void checkBoxIsMainLoad_checking()
        {
            _loadConditionSelected.isMainLoad = (bool)checkBoxIsMainLoad.IsChecked;
        }

        private void checkBoxIsFavourable_Unchecked(object sender, RoutedEventArgs e)
        {
            checkBoxIsFavourable_Checking();
        }

        private void checkBoxIsFavourable_Checked(object sender, RoutedEventArgs e)
        {
            checkBoxIsFavourable_Checking();
        }

        void checkBoxIsFavourable_Checking()
        {
            _loadConditionSelected.isFavourable = (bool)checkBoxIsFavourable.IsChecked;
        }

        private void checkBoxIsUnfavorable_Checked(object sender, RoutedEventArgs e)
        {
            checkBoxIsUnfavorable_Checking();
        }

        private void checkBoxIsUnfavorable_Unchecked(object sender, RoutedEventArgs e)
        {
            checkBoxIsUnfavorable_Checking();
        }

        void checkBoxIsUnfavorable_Checking()
        {
            _loadConditionSelected.isUnFavourable = (bool)checkBoxIsUnfavorable.IsChecked;
        }

        private void comboBoxAction_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Maps combo position to action number, e.g. position 2 gives Action 3; with nothing
            // selected this gives 0.
            _loadConditionSelected.Action = comboBoxAction.SelectedIndex + 1;
            // The six partial gammas are replaced from the chosen action table only when the user
            // changes the combo; during programmatic filling the condition's own gammas are kept.
            if (!suspendEvents && _actionTables.ContainsKey(_loadConditionSelected.Action))
            {
                //aggiorniamo i parziali
                int action = _loadConditionSelected.Action;
                _loadConditionSelected.GammaFavEQU = _actionTables[action].GammaFavEQU;
                _loadConditionSelected.GammaUnfavEQU = _actionTables[action].GammaUnfavEQU;

                _loadConditionSelected.GammaFavGEO = _actionTables[action].GammaFavGEO;
                _loadConditionSelected.GammaUnfavGEO = _actionTables[action].GammaUnfavGEO;

                _loadConditionSelected.GammaFavSTR = _actionTables[action].GammaFavSTR;
                _loadConditionSelected.GammaUnfavSTR = _actionTables[action].GammaUnfavSTR;
            }
            UpdateListView();
            // Shows the copied gammas. Setting the combo to its current index again raises no
            // further SelectionChanged.
            UpdateValue();
            // Runs last so the main-load box state follows the action just chosen.
            SetReadOnly();
        }
        /// <summary>
        /// Enables the main-load check box unless the action table's ShortName contains "G"; an
        /// action with no table also leaves it enabled.
        /// </summary>
        private void SetReadOnly()
        {
            bool flag;
            if (_model.Collections.ActionTables.ContainsKey(_loadConditionSelected.Action))
            {
                if (!_model.Collections.ActionTables[_loadConditionSelected.Action].ShortName.Contains("G"))
                    flag = true;
                else
                    flag = false;
            }
            else
                flag = true;

            checkBoxIsMainLoad.IsEnabled = flag;
        }

        //Seleziono il codice del loadCondition selezionato nella Window in modo univoco

        void SetLoadConditionSelected(int key=-1)
        {

            // -1 means no row was given, and the current selection is kept.
            if (key == -1)
                return;
            if (listView1.SelectedItem != null)
            {
                // Normal path: the selected row object is the condition itself, shared with
                // _loadConditions.
                _loadConditionSelected = (LoadCondition)listView1.SelectedItem;
            }
            else
            {
                // Fallback when an index was given but SelectedItem is null. It treats
                // SelectedIndex + 1 as the Id; for example, index 4 gives key 5. The loop stops
                // when that key is found or exceeds the largest key.
                bool recoveryFlag = true;

                //inizio recovery
                while (recoveryFlag)
                {

                    //We do not found the item selected, this should not happen...
                    // So, let's Recovery.
                    Logger.Log("Tentativo di recupero dell'item selezionato dall'utente mal gestito (key=" + key.ToString() + ") in LoadConditionWindow>SetLoadConditionSelected", DebugLevel.Warning);

                    //Let's assume that the user clicked on the next item.
                    key = listView1.SelectedIndex + 1;

                    //Is the item Exist?
                    if (_loadConditions.ContainsKey(key))
                    {
                        _loadConditionSelected = _loadConditions[key];
                        recoveryFlag = false;
                    }
                    else
                    {
                        Logger.Log("Errore nel recupero dell'item selezionato dall'utente (key=" + key.ToString() + ") in LoadConditionWindow>SetLoadConditionSelected", DebugLevel.Error);
                    }

                    if (key > GetLastKey()) //mi dice se la chiave che sto ricercando supera il range di chiavi nella lista
                        recoveryFlag = false;   //esiste un qualcosa di null quindi esco dal while

                }

                //fine recovery
            }
        }
        int GetLastKey()
        {
            // Largest Id in use. Enumerable.Max throws InvalidOperationException when there are no
            // conditions.
            return _loadConditions.Keys.Max();
        }

        // Retrieve all data from the view and store it in the model
        void UpdateModel()
        {

            //Verify if something is changed
            _isLoadConditionModified = false;

            // Different counts mean a condition was added or deleted, so the entries need not be
            // compared.
            if (_loadConditions.Count != _loadConditionsOld.Count)
            {
                _isLoadConditionModified = true;
            }
            else
            {
                // With equal counts, each condition is compared with the baseline entry of the
                // same Id. A missing Id means a delete plus an add, and the loop stops at the
                // first difference.
                foreach (LoadCondition loadCondition in _loadConditions.Values)
                {
                    LoadCondition loadConditionOld = null;
                    if (_loadConditionsOld.TryGetValue(loadCondition.Id, out loadConditionOld))
                    {
                        _isLoadConditionModified = loadCondition.AreNotEquals(loadConditionOld);
                    }
                    else
                    {
                        _isLoadConditionModified = true;
                    }

                    if (_isLoadConditionModified)
                        break;
                }
            }

            // The model receives the edited collection whether or not anything changed.
            _model.Collections.LoadConditions = _loadConditions;
        }

        // Event handler

        private void buttonAnnulla_Click(object sender, RoutedEventArgs e)
        {
            // Closing here goes through Window_Closing, which may ask for confirmation.
            Close();
        }

        void buttonAccetta_Click(object sender, RoutedEventArgs e)
        {
            // With the model locked, nothing is written and _isLoadConditionModified stays false,
            // so DialogResult is false.
            if (!_model.IsLocked)
            {
                UpdateModel();
            }
            // Set before DialogResult and Close so that Window_Closing, raised when the window
            // closes, does not ask for confirmation.
            _Accepted = true;
            this.DialogResult = _isLoadConditionModified;
            Close();
        }

        void buttonAggiungiCondizione_Click(object sender, RoutedEventArgs e)
        {

            // VERIFICO CHE il nome di default non esista già
            string newName = "User1";
            // Each pass scans all conditions and increments the number on every match, repeating
            // until a pass finds none. For example, with rows User2 then User1, pass one ends at
            // User2, pass two ends at User3, and pass three confirms User3.
            int i = 1;
            bool CheckFlag = true;
            bool NameExist = false;
            while (CheckFlag)
            {

                foreach (LoadCondition w in LoadConditions)
                {
                    if (w.Name.Equals(newName))
                    {
                        i++;
                        //creo il nuovo nome con una numerazione
                        newName = "User" + i.ToString();
                        NameExist = true;
                    }
                }

                if (!NameExist)
                    CheckFlag = false;
                NameExist = false;
            }

            LoadCondition newLoadCondition = new LoadCondition();


            // One above the largest Id; for example, Ids 1, 2 and 5 give 6. A deleted Id is reused
            // only when it was the largest.
            newLoadCondition.Id = GetLastKey() + 1;
            newLoadCondition.Name = newName;
            newLoadCondition.Description = newName;

            // The defaults come from action table key 3, which the combo shows as its third item.
            int actionIndex = 3;
            newLoadCondition.Action = actionIndex;
            newLoadCondition.GammaFavEQU = _actionTables[actionIndex].GammaFavEQU;
            newLoadCondition.GammaUnfavEQU = _actionTables[actionIndex].GammaUnfavEQU;

            newLoadCondition.GammaFavGEO = _actionTables[actionIndex].GammaFavGEO;
            newLoadCondition.GammaUnfavGEO = _actionTables[actionIndex].GammaUnfavGEO;

            newLoadCondition.GammaFavSTR = _actionTables[actionIndex].GammaFavSTR;
            newLoadCondition.GammaUnfavSTR = _actionTables[actionIndex].GammaUnfavSTR;

            newLoadCondition.isMainLoad = true;
            newLoadCondition.isFavourable = false;
            newLoadCondition.isUnFavourable = true;

            newLoadCondition.MassInDirX = 1;
            newLoadCondition.MassInDirY = 1;
            newLoadCondition.MassInDirZ = 1;


            // The same object goes into both collections, so edits made through the list reach
            // _loadConditions.
            _loadConditions.Add(newLoadCondition.Id, newLoadCondition);
            LoadConditions.Add(newLoadCondition);

            // Selects the new last row, which makes it the selected condition, and then shows its
            // values.
            UpdateListView(LoadConditions.Count - 1);
            UpdateValue();


        }
        // Remove the selected item
        void buttonEliminaCondizione_Click(object sender, RoutedEventArgs e)
        {
            // Finds every item of load templates in the load-template purpose group that refers to
            // the selected condition's Id. The query is deferred and runs again for Count and for
            // the message loop.
            var itemList = _model.Collections.Templates.Values
                .Where(x => Tipi.PurposeTypeManager.SamePurposeTypeGroup(x.PurposeType, UtilityLibrary.Tipi.PurposeTypeEnum.LoadTamplate))
                .Select(x => x as Objects.Loads.LoadTemplate)
                .SelectMany(x => x.LoadtemplateItemList.Values.Select(it => new { x, it }))
                .Where(it => it.it.IdLoadCondition == _loadConditionSelected.Id).Select(a => a.it);


            // The condition with Id 1 is never deleted, as the message explains.
            if (_loadConditionSelected.Id == 1)
            {
                MessageBoxWindow.Show("Unable to delete the load condition selected (" + _loadConditionSelected.Name +") because it is used to compute the self-weight of computational elements", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                return;
            }


            if (itemList.Count() == 0)
            {
                //rimuovo lo dalla lista
                _loadConditions.Remove(_loadConditionSelected.Id);
                // Removed from both collections; UpdateListView(0) then selects the first row,
                // which becomes the selected condition.
                LoadConditions.Remove(_loadConditionSelected);
                UpdateListView(0);
            }
            else
            {
                // Adds one line per referencing item, so a template holding two such items is
                // listed twice.
                string message = "Unable to delete the load condition selected (" + _loadConditionSelected.Name + ") because it is already used in: " + Environment.NewLine + Environment.NewLine;
                foreach (var n in itemList)
                {
                    // Each template item points back to its template by IdLoadTemplate, the key
                    // into Templates.
                    var template = _model.Collections.Templates[n.IdLoadTemplate];
                    message += " - " + template.Name + Environment.NewLine;
                }
                MessageBoxWindow.Show(message, Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
            }
        }



    }

}
