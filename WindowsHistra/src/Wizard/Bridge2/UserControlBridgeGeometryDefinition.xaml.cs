/*
 * Presents a bridge model as a row of editor tabs, one or more for each entry of the model's
 * wizardBridge DataList, and relays the editors' notifications outward as this control's own
 * events. updateTab is the hub: it clears TabControl1, rebuilds every tab and editor from
 * DataList, restores the previously selected index and revalidates. The add and delete buttons
 * edit DataList directly and then call updateTab, so the tabs are never patched in place. Every
 * editor gets the same _templates list. checkAllTabValidation recolors tab headers and is rerun
 * after selection changes, validation changes and definition edits.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ModelLibrary;
using ModelLibrary.Wizard.Bridge;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using EventLoggerAndDebug;

namespace WindowsHistra.Wizard.Bridge2
{
    using WizardBridgeAbutment = WindowsLorvemex.Wizard.Bridge2.WizardBridgeAbutment;
    /// <summary>
    ///     Interaction logic for UserControlBridgeGeometryDefinition.xaml
    /// </summary>
    public partial class UserControlBridgeGeometryDefinition
    {
        #region Members

        /// <summary>
        /// Running counters for pier and span headers; updateTab resets both to 1 before each
        /// rebuild, so numbering restarts at P1 and S1 every time.
        /// </summary>
        private int _numberOfSpan;
        private int _numberOfPile;

        /// <summary>
        /// Tab index saved by updateTab before the tabs are cleared and reapplied afterwards, so a
        /// rebuild keeps the same tab position selected even if a different editor now sits there.
        /// </summary>
        private int _actualSelectedIndex;

        /// <summary>
        /// Template list received by reference in the constructor and passed on by ref to every
        /// editor that updateTab creates.
        /// </summary>
        private SortedList<int, Objects.Template.TemplateBase> _templates;

        /// <summary>
        /// Latest definition-tab editors; updateTab replaces all three with new instances whenever
        /// a BridgeDefinition entry is met.
        /// </summary>
        WizardBridgeDefinitionTabOne _WizardBridgeDefinitionTabOne;
        WizardBridgeDefinitionTabTwo _WizardBridgeDefinitionTabTwo;
        WizardBridgeDefinitionTabThree _WizardBridgeDefinitionTabThree;
        #endregion

        #region Events

        /// <summary>
        /// Carries the preview mode requested by an UpdatePreviewChanged raise.
        /// </summary>
        public class UpdatePreviewChangedEventArgs : EventArgs
        {
            public updatePreviewEnum NuovoValore;

            public UpdatePreviewChangedEventArgs(updatePreviewEnum val)
            {
                NuovoValore = val;
            }
        }

        public delegate void UpdatePreviewChangedEventHandler(object sender, UpdatePreviewChangedEventArgs e);

        /// <summary>
        /// Raised with nessuno or zoomElementi on tab changes, rigenerareAssiInerziali after a
        /// definition tab edit, and rendereQuote after element editor changes.
        /// </summary>
        public event UpdatePreviewChangedEventHandler UpdatePreviewChanged;

        /// <summary>
        /// Does nothing when no handler is attached; otherwise wraps the mode in new args and calls
        /// the handlers synchronously.
        /// </summary>
        protected virtual void UpdatePreviewChangedEvent(updatePreviewEnum val)
        {
            if (UpdatePreviewChanged != null)
            {
                UpdatePreviewChangedEventArgs e = new UpdatePreviewChangedEventArgs(val);
                UpdatePreviewChanged(this, e);
                e = null;
            }
        }

        public class SelectedTabItemPreviewChangedEventArgs : EventArgs
        {
            public int NuovoValore;

            public SelectedTabItemPreviewChangedEventArgs(int val)
            {
                NuovoValore = val;
            }
        }

        public delegate void SelectedTabItemPreviewChangedEventHandler(object sender, SelectedTabItemPreviewChangedEventArgs e);



        /// <summary>
        /// Raised from TabControl1_SelectionChanged with the newly selected tab index.
        /// </summary>
        public event SelectedTabItemPreviewChangedEventHandler SelectedTabItemPreviewChanged;

        protected virtual void SelectedTabItemPreviewChangedEvent(int val)
        {
            if (SelectedTabItemPreviewChanged != null)
            {
                SelectedTabItemPreviewChangedEventArgs e = new SelectedTabItemPreviewChangedEventArgs(val);
                SelectedTabItemPreviewChanged(this, e);
                e = null;
            }
        }

        public class SelectedSectionPreviewChangedEventArgs : EventArgs
        {
            public int SelectedSection;

            public SelectedSectionPreviewChangedEventArgs(int val)
            {
                SelectedSection = val;
            }
        }

        public delegate void SelectedSectionPreviewChangedEventHandler(object sender, SelectedSectionPreviewChangedEventArgs e);

        /// <summary>
        /// Carries the section index reported by the trunks and elevations editors, raised just
        /// before their rendereQuote preview request.
        /// </summary>
        public event SelectedSectionPreviewChangedEventHandler SelectedSectionPreviewChanged;

        protected virtual void SelectedSectionPreviewChangedEvent(int val)
        {
            if (SelectedSectionPreviewChanged != null)
            {
                SelectedSectionPreviewChangedEventArgs e = new SelectedSectionPreviewChangedEventArgs(val);
                SelectedSectionPreviewChanged(this, e);
                e = null;
            }
        }

        public delegate void SelectedCrossSectionEventHandler(object sender, SelectedCrossSectionEventArgs e);
        /// <summary>
        /// Single outward event fed by all three definition tabs' SelectedElementEvent, so
        /// subscribers need not know which tab reported the selection.
        /// </summary>
        public event SelectedCrossSectionEventHandler SelectedCrossSectionEvent;

        public class SelectedCrossSectionEventArgs : EventArgs
        {
            public int SelectedItem { get; set; }

            public SelectedCrossSectionEventArgs(int s)
            {
                SelectedItem = s;
            }

        }
        private void Raise_SelectedCrossSectionEvent(int s)
        {
            if (SelectedCrossSectionEvent != null)
            {
                SelectedCrossSectionEvent(this, new SelectedCrossSectionEventArgs(s));
            }
        }

        public class UpdateBridgeElementQuotePreviewChangedEventArgs : EventArgs
        {
            public BridgeElementQuote NuovoValore;

            public UpdateBridgeElementQuotePreviewChangedEventArgs(BridgeElementQuote val)
            {
                NuovoValore = val;
            }
        }

        public delegate void UpdateBridgeElementQuotePreviewChangedEventHandler(object sender, UpdateBridgeElementQuotePreviewChangedEventArgs e);

        /// <summary>
        /// Relays quote changes from abutment and pier editors; span quotes use the separate
        /// UpdateSpanQuotePreviewChanged below.
        /// </summary>
        public event UpdateBridgeElementQuotePreviewChangedEventHandler UpdateBridgeElementQuotePreviewChanged;

        protected virtual void UpdateBridgeElementQuotePreviewChangedEvent(BridgeElementQuote val)
        {
            if (UpdateBridgeElementQuotePreviewChanged != null)
            {
                UpdateBridgeElementQuotePreviewChangedEventArgs e = new UpdateBridgeElementQuotePreviewChangedEventArgs(val);
                UpdateBridgeElementQuotePreviewChanged(this, e);
                e = null;
            }
        }

        public class UpdateSpanQuotePreviewChangedEventArgs : EventArgs
        {
            public BridgeSpanQuote NuovoValore;

            public UpdateSpanQuotePreviewChangedEventArgs(BridgeSpanQuote val)
            {
                NuovoValore = val;
            }
        }

        public delegate void UpdateSpanQuotePreviewChangedEventHandler(object sender, UpdateSpanQuotePreviewChangedEventArgs e);

        public event UpdateSpanQuotePreviewChangedEventHandler UpdateSpanQuotePreviewChanged;

        protected virtual void UpdateSpanQuotePreviewChangedEvent(BridgeSpanQuote val)
        {
            if (UpdateSpanQuotePreviewChanged != null)
            {
                UpdateSpanQuotePreviewChangedEventArgs e = new UpdateSpanQuotePreviewChangedEventArgs(val);
                UpdateSpanQuotePreviewChanged(this, e);
                e = null;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// The template list is stored before InitializeComponent and init, because init calls
        /// updateTab, which hands _templates to each new editor.
        /// </summary>
        public UserControlBridgeGeometryDefinition(ref SortedList<int, Objects.Template.TemplateBase> templates, WizardEnum Wizard)
        {
            _templates = templates;
            InitializeComponent();
            init(Wizard);
        }

        #endregion

        #region Methods

        private void init(WizardEnum Wizard)
        {
            // Builds the initial tab set from the current model.
            updateTab(true);
        }

        public void SetActualCrossSectionSelectedIndex(int actualSectionSelectedIndex)
        {
        }

        /// <summary>
        /// Gestisce il cambiamento di stato del visibile nella preview
        /// </summary>
        private void WizTrunks_UpdatePreviewChanged(object sender, WizardBridgeTrunks.UpdatePreviewChangedEventArgs e)
        {
            // The section is announced before the rerender request, so listeners already know the
            // section when they handle rendereQuote.
            SelectedSectionPreviewChangedEvent(e.SelectedSection);
            UpdatePreviewChangedEvent(updatePreviewEnum.rendereQuote);
        }

        private void WizTrunks_ValidationChanged(object sender, WizardBridgeTrunks.ValidationChangedEventArgs e)
        {
            
        }
        private void _WizardBridgeDefinitionTabOne_SelectedCrossSectionElementEvent(object sender, WizardBridgeDefinitionTabOne.SelectedElementEventArgs e)
        {
            Raise_SelectedCrossSectionEvent(e.SelectedItem);
        }

        private void _WizardBridgeDefinitionTabTwo_SelectedCrossSectionElementEvent(object sender, WizardBridgeDefinitionTabTwo.SelectedElementEventArgs e)
        {
            Raise_SelectedCrossSectionEvent(e.SelectedItem);
        }

        private void _WizardBridgeDefinitionTabThree_SelectedCrossSectionElementEvent(object sender, WizardBridgeDefinitionTabThree.SelectedElementEventArgs e)
        {
            Raise_SelectedCrossSectionEvent(e.SelectedItem);
        }

        /// <summary>
        /// message is always left empty; the result and the red/black header colors both come from
        /// checkAllTabValidation.
        /// </summary>
        public bool IsValid(out string message)
        {
            message = ""; ;
            return checkAllTabValidation();
        }

        /* Bottone per l'aggiunta di una campata */
        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            // Limite licenza: numero massimo di campate
            int maxSpans = Ordering.Nb;
            // The cap only applies when the value is between 1 and 3; zero, negatives or 4 and
            // above skip this check. For example, with a value of 2 and two spans already in the
            // model, the message is shown and nothing is added.
            if (maxSpans > 0 && maxSpans < 4 &&
                Model.wizardBridge.getNumOfSpan() >= maxSpans)
            {
                MessageBoxWindow.Show(
                    $"Impossibile aggiungere una campata perche' la licenza e' " +
                    $"limitata a {maxSpans} campate. " +
                    $"Per rimuovere questa limitazione contatta il nostro servizio clienti.",
                    Software.NameHiStrA, MessageBoxButton.OK,
                    MessageBoxImage.Asterisk, MessageBoxResult.OK);
                return;
            }
            // Adding is allowed only from a span tab. Subtracting 2 turns a tab index into a
            // DataList index when the BridgeDefinition is the first DataList entry, because that
            // single entry fills tabs 0 to 2. For example, tab 5 maps to DataList[3].
            if ((TabControl1.SelectedItem as TabItem).Content is WizardBridgeSpan)
            {
                int index = TabControl1.SelectedIndex - 2;
                // The dialog's returnedValue selects the branch: 1 inserts at the selected
                // position, 2 inserts after it, and 0 or any other value changes nothing.
                AddElementBridge dialog = new AddElementBridge(index, true);
                dialog.ShowDialog();
                Span span;
                switch (dialog.returnedValue)
                {
                    case 1:
                        // Each pass inserts a new Pier built from the last pier and a new Span
                        // built from the last span, repeated NumberOfSpan times.
                        for (int i = 0; i < dialog.NumberOfSpan; i++)
                        {
                            Model.wizardBridge.InsertElementBeforeIndex(index, new Pier(Model.wizardBridge.GetLastPile()));
                            span = new Span(Model.wizardBridge.GetLastSpan());
                            // The new span's W is set to the bridge width, overriding whatever
                            // width it started with.
                            span.W = Model.wizardBridge.getWidthBridge();
                            Model.wizardBridge.InsertElementBeforeIndex(index, span);
                        }
                        updateTab();
                        // Adding 2 turns the DataList index back into a tab index, so the tab at
                        // the original selection position is selected after the rebuild.
                        TabControl1.SelectedIndex = index + 2;
                        break;
                    case 2:
                        for (int i = 0; i < dialog.NumberOfSpan; i++)
                        {
                            // Both inserts target the same position after the selected span, the
                            // span first, so each pass leaves a pier followed by a span right after it.
                            span = new Span(Model.wizardBridge.GetLastSpan());
                            span.W = Model.wizardBridge.getWidthBridge();
                            Model.wizardBridge.InsertElementAfterIndex(index, span);
                            Model.wizardBridge.InsertElementAfterIndex(index, new Pier(Model.wizardBridge.GetLastPile()));

                        }
                        // Unlike case 1, no selection is set here; updateTab restores the tab
                        // index that was selected before.
                        updateTab();
                        break;
                    case 0:
                    default:
                        break;
                }
                dialog = null;
            }
            else
            {
                MessageBoxWindow.Show("Per aggiungere una campata e' necessario selezionare la scheda relativa alla campata che la precede", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }
        
        private void ButtonDel_Click(object sender, RoutedEventArgs e)
        {
            // Deleting depends on the selected tab's content: span tabs use the dialog, abutment
            // tabs ask for confirmation, and every other tab only shows a message.
            TabItem item = TabControl1.SelectedItem as TabItem;
            if (item.Content is WizardBridgeSpan)
            {
                // The model must keep at least one span, so deleting from a single-span bridge is
                // refused before the dialog opens.
                if (Model.wizardBridge.getNumOfSpan() == 1)
	            {
                    MessageBoxWindow.Show("E' necessario che esista almeno una campata: impossibile eliminare la campata selezionata.", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
	            }
                // Tabs 0 to 2 are the definition tabs, so only later tabs can be deleted.
                if (TabControl1.SelectedIndex > 2)
                {
                    AddElementBridge dialog = new AddElementBridge(TabControl1.SelectedIndex, false);
                    dialog.ShowDialog();
                    if (dialog.returnedValue > 0)
                    {
                        // Same tab-to-DataList conversion as in ButtonAdd_Click: tab index minus
                        // 2.
                        int index = TabControl1.SelectedIndex - 2;
                        int max;
                        switch (dialog.returnedValue)
                        {
                            case 1:
                                // Case 1 deletes backward, ending at the selected span. max caps
                                // the count at the span/pier pairs that fit before index. The
                                // start moves back two entries for each extra span. For example,
                                // index 6 with NumberOfSpan 2 starts at 4. Each pass removes a
                                // Span at the start and then the Pier that shifts into the same
                                // slot, so on an alternating list the entries at 4 and 5 go first,
                                // then those originally at 6 and 7.
                                max = index / 2;
                                if (dialog.NumberOfSpan > max) dialog.NumberOfSpan = max;
                                index = index - ((dialog.NumberOfSpan * 2) - 2);

                                for (int i = 0; i < dialog.NumberOfSpan; i++)
                                {
                                    if (Model.wizardBridge.DataList[index]  is Span)
                                        Model.wizardBridge.DataList.RemoveAt(index);
                                    if (Model.wizardBridge.DataList[index] is Pier)
                                        Model.wizardBridge.DataList.RemoveAt(index);
                                    // Stops early once only one span remains, even if the
                                    // requested count was larger.
                                    if (Model.wizardBridge.getNumOfSpan() == 1) break;
                                }
                                updateTab(true);
                                break;
                            case 2:
                                // Case 2 deletes forward from the selected span. The cap counts
                                // tabs after it: for example, 10 tabs with index 3 gives (10 - 3 -
                                // 4) / 2 = 1, and one more is subtracted when index is 2.
                                max = (TabControl1.Items.Count - index - 4) / 2;
                                if (index == 2)
                                    max = max - 1;
                                if (dialog.NumberOfSpan > max) dialog.NumberOfSpan = max;
                                for (int i = 0; i < dialog.NumberOfSpan; i++)
                                {
                                    if (Model.wizardBridge.DataList[index] is Span)
                                        Model.wizardBridge.DataList.RemoveAt(index);
                                    // At DataList position 2 the pier after the removed span is
                                    // deleted. Elsewhere it is the pier before it, at index - 1.
                                    // On an alternating list this shift also brings the next span
                                    // to index for the following pass.
                                    if (index == 2)
                                    {
                                        if (Model.wizardBridge.DataList[index] is Pier)
                                            Model.wizardBridge.DataList.RemoveAt(index);
                                    }
                                    else
                                    {
                                        if (Model.wizardBridge.DataList[index - 1] is Pier)
                                            Model.wizardBridge.DataList.RemoveAt(index - 1);  
                                    }
                                    // Same early stop as case 1, so the one-span minimum holds
                                    // whatever count the dialog returns.
                                    if (Model.wizardBridge.getNumOfSpan() == 1) break;
                                }
                                updateTab(true);
                                break;
                            default:
                                break;
                        }
                        
                    }
                }
                else
                {
                    MessageBoxWindow.Show("Unable to delete this element", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
            else if(item.Content is WizardBridgeAbutment)
            {
                // Abutment tabs are deleted only after a Yes answer, by removing the single
                // DataList entry behind the tab and rebuilding.
                if (TabControl1.SelectedIndex > 2)
                {
                    
                    if (MessageBoxWindow.Show("Sei sicuro di voler cancellare questa campata?", Software.NameHiStrA, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                    {
                            int index = TabControl1.SelectedIndex - 2;
                            Model.wizardBridge.DataList.RemoveAt(index);
                            updateTab(true);
                    }
                        
                }
                else
                {
                    MessageBoxWindow.Show("Impossibile cancellare questo elemento", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
            else
            {
                MessageBoxWindow.Show("Per eliminare una campata e' necessario selezionare la relativa scheda", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            
        }  

        /// <summary>
        /// Two passes over the tabs. The first refreshes each editor's max/min parameters, so the
        /// limits match the current model before the second pass validates against them.
        /// </summary>
        public bool checkAllTabValidation()
        {
            foreach (TabItem item in TabControl1.Items)
            {
                if (item != null)
                {
                    
                    WizardBridgeAbutment elA = item.Content as WizardBridgeAbutment;
                    WizardBridgePile elB = item.Content as WizardBridgePile;
                    WizardBridgeSpan elC = item.Content as WizardBridgeSpan;
                    WizardBridgeBackFill elD = item.Content as WizardBridgeBackFill;

                    WizardBridgeDefinitionTabTwo def2 = item.Content as WizardBridgeDefinitionTabTwo;

                    if (elA != null) elA.updateMaxMinParameters();
                    if (elB != null) elB.updateMaxMinParameters();
                    if (elC != null) elC.updateMaxMinParameters();
                    if (def2 != null) def2.updateMaxMinParameters();

                }
            }

            bool result = true;
            int count = 0;

            // The second pass paints each checked tab header black if its editor is valid and red
            // if not. Any red tab makes the result false. Tabs whose content is none of the
            // checked editors keep their previous color.
            foreach (TabItem item in TabControl1.Items)
            {
                if (item != null)
                {
                    WizardBridgeAbutment elA = item.Content as WizardBridgeAbutment;
                    WizardBridgePile elB = item.Content as WizardBridgePile;
                    WizardBridgeSpan elC = item.Content as WizardBridgeSpan;
                    WizardBridgeBackFill elD = item.Content as WizardBridgeBackFill;
                    

                    WizardBridgeDefinitionTabTwo def2 = item.Content as WizardBridgeDefinitionTabTwo;
                    string message;

                    if (elA is WizardBridgeAbutment)
                    {
                        // Counts abutment tabs whether or not they are valid; the count feeds the
                        // final check below.
                        ++count;
                        if (elA.IsValid(out message))
                            item.Foreground = System.Windows.Media.Brushes.Black;
                        else
                        {
                            result = false;
                            item.Foreground = System.Windows.Media.Brushes.Red;
                        }
                    }
                    if (elB is WizardBridgePile)
                    {
                        
                        if (elB.IsValid(out message))
                            item.Foreground = System.Windows.Media.Brushes.Black;
                        else
                        {
                            result = false;
                            item.Foreground = System.Windows.Media.Brushes.Red;
                        }
                    }
                    if (elC is WizardBridgeSpan)
                    {
                        
                        if (elC.IsValid(out message))
                            item.Foreground = System.Windows.Media.Brushes.Black;
                        else
                        {
                            result = false;
                            item.Foreground = System.Windows.Media.Brushes.Red;
                        }
                    }


    
                    
                    if (def2 is WizardBridgeDefinitionTabTwo)
                    {
                        if (def2.IsValid(out message))
                            item.Foreground = System.Windows.Media.Brushes.Black;
                        else
                        {
                            result = false;
                            item.Foreground = System.Windows.Media.Brushes.Red;
                        }
                    }
                }
            }
            // The whole geometry is valid only with exactly two abutment tabs. For example, a
            // model with one abutment returns false even when every tab is black.
            result &= count == 2 ;
            return result;
        }

        /// <summary>
        /// With lockTab false every tab is enabled. With true only the selected tab stays enabled,
        /// so the user cannot switch tabs by clicking.
        /// </summary>
        private void SetTabItem(bool lockTab)
        {
            if (!lockTab)
            {
                foreach (var item in TabControl1.Items)
                {
                    (item as TabItem).IsEnabled = true;
                }
            }
            else
            {
                foreach (TabItem item in TabControl1.Items)
                {
                    if (!item.IsSelected)
                        item.IsEnabled = false;
                    else
                        item.IsEnabled = true;
                }
            }
        }

        private void TabControl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Tag holds the last index handled here. A SelectionChanged that leaves the tab index
            // unchanged stops early, including one bubbled up from a selector nested inside a
            // tab's editor.
            if (TabControl1.Tag != null)
		        if (TabControl1.SelectedIndex == (int)TabControl1.Tag) return;
            // Tabs 0 to 2 (the definition tabs when the definition comes first) request no preview
            // change; later element tabs request zoomElementi.
            if (TabControl1.SelectedIndex < 3)
            {
                UpdatePreviewChangedEvent(updatePreviewEnum.nessuno);
            }
            else
            {
                UpdatePreviewChangedEvent(updatePreviewEnum.zoomElementi); 
            }
            SelectedTabItemPreviewChangedEvent(TabControl1.SelectedIndex);
            // Revalidates on every real tab change, and only then records the new index in Tag.
            checkAllTabValidation();
            TabControl1.Tag = TabControl1.SelectedIndex;
        }

        private void ElementAbutment_ValidationChanged(object sender, WizardBridgeAbutment.ValidationChangedEventArgs e)
        {
            // Any editor's validation change reruns the full check, because the overall result and
            // header colors depend on every tab.
            checkAllTabValidation();
        }

        private void ElementPile_ValidationChanged(object sender, WizardBridgePile.ValidationChangedEventArgs e)
        {
            checkAllTabValidation();
        }

        private void ElementSpan_ValidationChanged(object sender, WizardBridgeSpan.ValidationChangedEventArgs e)
        {
            checkAllTabValidation();
        }

        private void ElementBackFill_ValidationChanged(object sender, WizardBridgeBackFill.ValidationChangedEventArgs e)
        {
            checkAllTabValidation();
        }

        private void Ele_ValidationChanged(object sender, WizardBridgeElevations.ValidationChangedEventArgs e)
        {
            checkAllTabValidation();
        }
      
        private void ElementAbutment_UpdatePreviewChanged(object sender, WizardBridgeAbutment.UpdatePreviewChangedEventArgs e)
        {
            // Element editor edits all map to the same rendereQuote request, whatever changed
            // inside the editor.
            UpdatePreviewChangedEvent(updatePreviewEnum.rendereQuote);
        }

        private void ElementAbutment_UpdateQuotePreviewChanged(object sender, WizardBridgeAbutment.UpdateQuotePreviewChangedEventArgs e)
        {
            // The quote object is forwarded unchanged.
            UpdateBridgeElementQuotePreviewChangedEvent(e.NuovoValore);
        }

        private void ElementPile_UpdateQuotePreviewChanged(object sender, WizardBridgePile.UpdateQuotePreviewChangedEventArgs e)
        {
            UpdateBridgeElementQuotePreviewChangedEvent(e.NuovoValore);
        }

        private void ElementSpan_UpdateQuotePreviewChanged(object sender, WizardBridgeSpan.UpdateQuotePreviewChangedEventArgs e)
        {
            UpdateSpanQuotePreviewChangedEvent(e.NuovoValore);
        }

        private void ElementPile_UpdatePreviewChanged(object sender, WizardBridgePile.UpdatePreviewChangedEventArgs e)
        {
            UpdatePreviewChangedEvent(updatePreviewEnum.rendereQuote);
        }

        private void ElementBackFill_UpdatePreviewChanged(object sender, WizardBridgeBackFill.UpdatePreviewChangedEventArgs e)
        {
            UpdatePreviewChangedEvent(updatePreviewEnum.rendereQuote);
        }

        private void ElementSpan_UpdatePreviewChanged(object sender, WizardBridgeSpan.UpdatePreviewChangedEventArgs e)
        {
            UpdatePreviewChangedEvent(updatePreviewEnum.rendereQuote);
        }

        private void ElementElevations_UpdatePreviewChanged(object sender, WizardBridgeElevations.UpdatePreviewChangedEventArgs e)
        {
            SelectedSectionPreviewChangedEvent(e.SelectedSection);
            UpdatePreviewChangedEvent(updatePreviewEnum.rendereQuote);
        }

        private void def_UpdatePreviewChangedTabOne(object sender, WizardBridgeDefinitionTabOne.UpdatePreviewChangedEventArgs e)
        {
            // The three typed handlers differ only in their event args type; all funnel into
            // def_UpdatePreviewChanged.
            def_UpdatePreviewChanged(sender);
        }

        private void def_UpdatePreviewChangedTabTwo(object sender, WizardBridgeDefinitionTabTwo.UpdatePreviewChangedEventArgs e)
        {
            def_UpdatePreviewChanged(sender);
        }

        private void def_UpdatePreviewChangedTabThree(object sender, WizardBridgeDefinitionTabThree.UpdatePreviewChangedEventArgs e)
        {
            def_UpdatePreviewChanged(sender);
        }

        /// <summary>
        /// Re-initializes definition tabs two and three from the model's current BridgeDefinition
        /// and every abutment, pier and span editor, so they all reflect the changed definition. It
        /// then revalidates and requests rigenerareAssiInerziali. The first definition tab and the
        /// backfill editor are not re-initialized here.
        /// </summary>
        private void def_UpdatePreviewChanged(object sender)
        {
            foreach (TabItem item in TabControl1.Items)
            {
                if (item != null)
                {
                    WizardBridgeAbutment elA = item.Content as WizardBridgeAbutment;
                    WizardBridgePile elB = item.Content as WizardBridgePile;
                    WizardBridgeSpan elC = item.Content as WizardBridgeSpan;

                    WizardBridgeDefinitionTabThree def3 = item.Content as WizardBridgeDefinitionTabThree;
                    
                    WizardBridgeDefinitionTabTwo def2 = item.Content as WizardBridgeDefinitionTabTwo;
                    if (def2 is WizardBridgeDefinitionTabTwo) def2.Init(Model.wizardBridge.GetBridgeDefinition());
                    if (def3 is WizardBridgeDefinitionTabThree) def3.Init(Model.wizardBridge.GetBridgeDefinition());

                    if (elA is WizardBridgeAbutment) elA.Init();
                    if (elB is WizardBridgePile) elB.Init();
                    if (elC is WizardBridgeSpan) elC.Init();

                }
            }
            checkAllTabValidation();
            UpdatePreviewChangedEvent(updatePreviewEnum.rigenerareAssiInerziali);
        }

        /// <summary>
        /// Rebuilds the tabs in DataList order with new editors and subscriptions. A
        /// BridgeDefinition yields three tabs that share the same definition object, while each
        /// abutment, pier, span or backfill entry yields one tab. For example, a list of
        /// definition, abutment, span and abutment gives six tabs.
        /// </summary>
        public void updateTab(bool updatePreview = true)
        {
            _numberOfPile = 1;
            _numberOfSpan = 1;
            _actualSelectedIndex = TabControl1.SelectedIndex;
            // Existing editors are dropped with the cleared tabs; the new editors receive the same
            // model objects.
            TabControl1.Items.Clear();
            foreach (object item in Model.wizardBridge.DataList)
            {
                if (item is BridgeDefinition)
                {
                    TabItem tabItem = new TabItem();
                    tabItem.Header = "Generale";

                    BridgeDefinition def = (BridgeDefinition)item;
                    _WizardBridgeDefinitionTabOne = new WizardBridgeDefinitionTabOne(ref _templates, def, this);
                    _WizardBridgeDefinitionTabOne.SelectedElementEvent += new WizardBridgeDefinitionTabOne.SelectedElementEventHandler(_WizardBridgeDefinitionTabOne_SelectedCrossSectionElementEvent);
                    tabItem.Content = _WizardBridgeDefinitionTabOne;
                    _WizardBridgeDefinitionTabOne.UpdatePreviewChanged += new WizardBridgeDefinitionTabOne.UpdatePreviewChangedEventHandler(def_UpdatePreviewChangedTabOne);
                   
                    TabControl1.Items.Add(tabItem);

                    tabItem = new TabItem();
                    tabItem.Header = "Geometria";

                    _WizardBridgeDefinitionTabTwo = new WizardBridgeDefinitionTabTwo(ref _templates, def, this);
                    _WizardBridgeDefinitionTabTwo.SelectedElementEvent += new WizardBridgeDefinitionTabTwo.SelectedElementEventHandler(_WizardBridgeDefinitionTabTwo_SelectedCrossSectionElementEvent);
                    tabItem.Content = _WizardBridgeDefinitionTabTwo;
                    _WizardBridgeDefinitionTabTwo.UpdatePreviewChanged += new WizardBridgeDefinitionTabTwo.UpdatePreviewChangedEventHandler(def_UpdatePreviewChangedTabTwo);
                  
                    TabControl1.Items.Add(tabItem);

                    tabItem = new TabItem();
                    tabItem.Header = "Carichi mobili";

                    _WizardBridgeDefinitionTabThree = new WizardBridgeDefinitionTabThree(ref _templates, def, this);
                    _WizardBridgeDefinitionTabThree.SelectedElementEvent += new WizardBridgeDefinitionTabThree.SelectedElementEventHandler(_WizardBridgeDefinitionTabThree_SelectedCrossSectionElementEvent);
                    tabItem.Content = _WizardBridgeDefinitionTabThree;
                    _WizardBridgeDefinitionTabThree.UpdatePreviewChanged += new WizardBridgeDefinitionTabThree.UpdatePreviewChangedEventHandler(def_UpdatePreviewChangedTabThree);

                    TabControl1.Items.Add(tabItem);

                }
                else if (item is Abutment)
                {
                    TabItem tabItem = new TabItem();

                    Abutment ele = (Abutment)item;

                    // Only AB1 gets the left-abutment header; any other kind is labelled AB2.
                    if (ele.AbutmentKind == kindOfAbutment.AB1)
                    {
                        tabItem.Header = "Spalla sx:AB1";
                        WizardBridgeAbutment elementAB1 = new WizardBridgeAbutment(ref _templates, ele);
                        elementAB1.ValidationChanged += new WizardBridgeAbutment.ValidationChangedEventHandler(ElementAbutment_ValidationChanged);
                        elementAB1.UpdatePreviewChanged += new WizardBridgeAbutment.UpdatePreviewChangedEventHandler(ElementAbutment_UpdatePreviewChanged);
                        elementAB1.UpdateQuotePreviewChanged += new WizardBridgeAbutment.UpdateQuotePreviewChangedEventHandler(ElementAbutment_UpdateQuotePreviewChanged);
                        tabItem.Content = elementAB1;
                    }
                    else
                    {
                        tabItem.Header = "Spalla dx:AB2";
                        WizardBridgeAbutment elementAB2 = new WizardBridgeAbutment(ref _templates, ele);
                        elementAB2.ValidationChanged += new WizardBridgeAbutment.ValidationChangedEventHandler(ElementAbutment_ValidationChanged);
                        elementAB2.UpdatePreviewChanged += new WizardBridgeAbutment.UpdatePreviewChangedEventHandler(ElementAbutment_UpdatePreviewChanged);
                        elementAB2.UpdateQuotePreviewChanged += new WizardBridgeAbutment.UpdateQuotePreviewChangedEventHandler(ElementAbutment_UpdateQuotePreviewChanged);
                        tabItem.Content = elementAB2;
                    }
                    TabControl1.Items.Add(tabItem);


                    
                }
                else if (item is Pier)
                {
                    TabItem tabItem = new TabItem();
                    // Numbered by order of appearance among piers, so the second pier in DataList
                    // gets "Pier 2:P2" whatever its actual position.
                    tabItem.Header = "Pier " + _numberOfPile + ":" + "P" + _numberOfPile;
                    WizardBridgePile elementPile = new WizardBridgePile(ref _templates,item as Pier);
                    elementPile.ValidationChanged += new WizardBridgePile.ValidationChangedEventHandler(ElementPile_ValidationChanged);
                    elementPile.UpdatePreviewChanged += new WizardBridgePile.UpdatePreviewChangedEventHandler(ElementPile_UpdatePreviewChanged);
                    elementPile.UpdateQuotePreviewChanged += new WizardBridgePile.UpdateQuotePreviewChangedEventHandler(ElementPile_UpdateQuotePreviewChanged);
                    tabItem.Content = elementPile;
                    TabControl1.Items.Add(tabItem);
                    _numberOfPile += 1;
                }

                else if (item is Span)
                {
                    TabItem tabItem = new TabItem();
                    tabItem.Header = "Campata " + _numberOfSpan + ":" + "S" + _numberOfSpan;
                    WizardBridgeSpan elementSpan = new WizardBridgeSpan(ref _templates, item as Span);
                    elementSpan.ValidationChanged += new WizardBridgeSpan.ValidationChangedEventHandler(ElementSpan_ValidationChanged);
                    elementSpan.UpdatePreviewChanged += new WizardBridgeSpan.UpdatePreviewChangedEventHandler(ElementSpan_UpdatePreviewChanged);
                    elementSpan.UpdateQuotePreviewChanged += new WizardBridgeSpan.UpdateQuotePreviewChangedEventHandler(ElementSpan_UpdateQuotePreviewChanged);
                    tabItem.Content = elementSpan;
                    TabControl1.Items.Add(tabItem);
                    _numberOfSpan += 1;
                }

                else if (item is BackFill)
                {
                    TabItem tabItem = new TabItem();
                    tabItem.Header = "Rinfianchi e riempimenti"; 
                    WizardBridgeBackFill elementBackFill = new WizardBridgeBackFill(ref _templates, item as BackFill);
                    elementBackFill.ValidationChanged += new WizardBridgeBackFill.ValidationChangedEventHandler(ElementBackFill_ValidationChanged);
                    elementBackFill.UpdatePreviewChanged += new WizardBridgeBackFill.UpdatePreviewChangedEventHandler(ElementBackFill_UpdatePreviewChanged);
                    tabItem.Content = elementBackFill;
                    TabControl1.Items.Add(tabItem);
                }

                

           }
            // The trunks tab has no DataList entry of its own; it is added last, and only when the
            // definition's Trunks is set.
            if (Model.wizardBridge.GetBridgeDefinition().Trunks != null)
            {
                TabItem tabItem = new TabItem();
                tabItem.Header = "Rettifili e curve";

                WizardBridgeTrunks wizTrunks = new WizardBridgeTrunks();
                wizTrunks.ValidationChanged += new WizardBridgeTrunks.ValidationChangedEventHandler(WizTrunks_ValidationChanged);
                wizTrunks.UpdatePreviewChanged += new WizardBridgeTrunks.UpdatePreviewChangedEventHandler(WizTrunks_UpdatePreviewChanged);
                tabItem.Content = wizTrunks;

                TabControl1.Items.Add(tabItem);
            }

            // Restoring the saved index triggers TabControl1_SelectionChanged whenever it differs
            // from the last index stored in Tag, which raises the preview and tab-selection
            // events.
            TabControl1.SelectedIndex = _actualSelectedIndex;
            checkAllTabValidation();
        }

        /// <summary>
        /// Moves to the next tab and returns false. At the last tab, or when no tab is selected and
        /// none follows, it leaves the selection unchanged and returns true.
        /// </summary>
        internal bool Next()
        {
            bool result = false;
            if (TabControl1.SelectedIndex + 1 < TabControl1.Items.Count)
            {
                TabControl1.SelectedIndex += 1;
            }
            else
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Moves to the previous tab and returns false. At index 0 or -1 it returns true instead.
        /// </summary>
        internal bool Back()
        {
            bool result = false;
            if (TabControl1.SelectedIndex > 0)
            {
                TabControl1.SelectedIndex -= 1;
            }
            else
            {
                result = true;
            }
            return result;
        }
        #endregion
    }
}
