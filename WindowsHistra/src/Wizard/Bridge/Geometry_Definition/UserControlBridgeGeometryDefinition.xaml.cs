/*
 * Shows the bridge model as a row of tabs, one per entry in Model.wizardBridge.DataList, and
 * relays the editors' events to the host as its own events. updateTab clears and rebuilds every
 * tab from the list. It creates a fresh editor for each General, abutment, pier, span and backfill
 * entry, adds a Trunks tab at the end when trunks exist, and subscribes to each editor's events.
 * The Add and Delete buttons insert or remove pier and span entries in DataList, then call
 * updateTab, so tab positions follow list positions. checkAllTabValidation refreshes the limits,
 * colours each tab header red or black, and requires exactly two abutments.
 * _WizardBridgeDefinition is assigned only inside updateTab, so Init and
 * SetActualCrossSectionSelectedIndex work only after a rebuild that met a BridgeDefinition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml.Serialization;
using UtilityLibrary;
using Objects;
using EventLoggerAndDebug;
using ModelLibrary;
using Objects.Template;
using UtilityLibrary.Tipi;
using ModelLibrary.Wizard.Bridge;
using static WindowsHistra.Wizard.Bridge.WizardBridgeDefinition;
using static WindowsHistra.Wizard.Bridge.Geometry_Definition.WizardBridgeElevations;
using static WindowsHistra.Wizard.WizardBridgeAbutment;
using static WindowsHistra.Wizard.WizardBridgePile;
using static WindowsHistra.Wizard.WizardBridgeSpan;

namespace WindowsHistra.Wizard.Bridge.Geometry_Definition
{
    public partial class UserControlBridgeGeometryDefinition : UserControl
    {
        /// <summary>
        /// Header counters for piers and spans. updateTab resets both to 1 and adds one per pier or
        /// span it meets, so the numbers follow DataList order.
        /// </summary>
        private int _numberOfSpan;
        private int _numberOfPile;
        /// <summary>
        /// Holds the selected tab index across the Items.Clear in updateTab, so the rebuilt tabs
        /// reopen at the same position.
        /// </summary>
        private int _actualSelectedIndex;
        /// <summary>
        /// Shared template list. updateTab passes it by ref to every child editor it creates.
        /// </summary>
        private SortedList<int, TemplateBase> _templates;
        /// <summary>
        /// Editor of the General tab. It is replaced on each rebuild and stays null if DataList
        /// holds no BridgeDefinition.
        /// </summary>
        private WizardBridgeDefinition _WizardBridgeDefinition;

        #region Evento che notifica il cambiamento del selectedCrossSection

        /// <summary>
        /// Carries the index reported by the General editor's SelectedElementEvent.
        /// </summary>
        public class SelectedCrossSectionEventArgs : EventArgs
        {
            public SelectedCrossSectionEventArgs(int s)
            {
                SelectedItem = s;
            }

            public int SelectedItem { get; set; }
        }

        public delegate void SelectedCrossSectionEventHandler(object sender, SelectedCrossSectionEventArgs e);

        public event SelectedCrossSectionEventHandler SelectedCrossSectionEvent;

        /// <summary>
        /// Raises only when a handler is attached. It is reached through
        /// _WizardBridgeDefinition_SelectedCrossSectionElementEvent.
        /// </summary>
        private void Raise_SelectedCrossSectionEvent(int s)
        {
            if (SelectedCrossSectionEvent != null)
            {
                SelectedCrossSectionEvent(this, new SelectedCrossSectionEventArgs(s));
            }
        }

        #endregion

        #region UpdatePreviewChanged

        /// <summary>
        /// Carries the kind of preview refresh: NONE or POINT on tab changes, ALL after edits in an
        /// element tab, UPDATE after a change to the general definition.
        /// </summary>
        public class UpdatePreviewChangedEventArgs : EventArgs
        {
            public UpdatePreviewChangedEventArgs(updatePreviewEnum val)
            {
                NuovoValore = val;
            }

            public updatePreviewEnum NuovoValore;
        }

        public delegate void UpdatePreviewChangedEventHandler(object sender, UpdatePreviewChangedEventArgs e);

        public event UpdatePreviewChangedEventHandler UpdatePreviewChanged;

        /// <summary>
        /// Raises only when someone subscribes. Every preview request in this control goes through
        /// here.
        /// </summary>
        protected virtual void UpdatePreviewChangedEvent(UtilityLibrary.Tipi.updatePreviewEnum val)
        {
            if (UpdatePreviewChanged != null)
            {
                UpdatePreviewChangedEventArgs e = new UpdatePreviewChangedEventArgs(val);
                UpdatePreviewChanged(this, e);
                e = null;
            }
        }

        #endregion

        #region SelectedTabItemPreviewChanged

        /// <summary>
        /// Carries the index of the tab the user has just switched to.
        /// </summary>
        public class SelectedTabItemPreviewChangedEventArgs : EventArgs
        {
            public SelectedTabItemPreviewChangedEventArgs(int val)
            {
                NuovoValore = val;
            }

            public int NuovoValore;
        }

        public delegate void SelectedTabItemPreviewChangedEventHandler(object sender, SelectedTabItemPreviewChangedEventArgs e);

        public event SelectedTabItemPreviewChangedEventHandler SelectedTabItemPreviewChanged;

        /// <summary>
        /// Called from TabControl1_SelectionChanged only, after the duplicate-index check there.
        /// </summary>
        protected virtual void SelectedTabItemPreviewChangedEvent(int val)
        {
            if (SelectedTabItemPreviewChanged != null)
            {
                SelectedTabItemPreviewChangedEventArgs e = new SelectedTabItemPreviewChangedEventArgs(val);
                SelectedTabItemPreviewChanged(this, e);
                e = null;
            }
        }

        #endregion

        #region SelectedSectionPreviewChanged

        /// <summary>
        /// Carries a section index forwarded from the backfill and trunks editors.
        /// </summary>
        public class SelectedSectionPreviewChangedEventArgs : EventArgs
        {
            public SelectedSectionPreviewChangedEventArgs(int val)
            {
                SelectedSection = val;
            }

            public int SelectedSection;
        }

        public delegate void SelectedSectionPreviewChangedEventHandler(object sender, SelectedSectionPreviewChangedEventArgs e);

        public event SelectedSectionPreviewChangedEventHandler SelectedSectionPreviewChanged;

        /// <summary>
        /// Always raised before the matching ALL preview request, so listeners know the section
        /// before they redraw.
        /// </summary>
        protected virtual void SelectedSectionPreviewChangedEvent(int val)
        {
            if (SelectedSectionPreviewChanged != null)
            {
                SelectedSectionPreviewChangedEventArgs e = new SelectedSectionPreviewChangedEventArgs(val);
                SelectedSectionPreviewChanged(this, e);
                e = null;
            }
        }

        #endregion

        #region UpdateBridgeElementQuotePreviewChanged

        /// <summary>
        /// Carries the quote data reported by abutment and pier editors.
        /// </summary>
        public class UpdateBridgeElementQuotePreviewChangedEventArgs : EventArgs
        {
            public UpdateBridgeElementQuotePreviewChangedEventArgs(BridgeElementQuote val)
            {
                NuovoValore = val;
            }

            public BridgeElementQuote NuovoValore;
        }

        public delegate void UpdateBridgeElementQuotePreviewChangedEventHandler(object sender, UpdateBridgeElementQuotePreviewChangedEventArgs e);

        public event UpdateBridgeElementQuotePreviewChangedEventHandler UpdateBridgeElementQuotePreviewChanged;

        /// <summary>
        /// Shared by the abutment and pier quote handlers. Spans use the separate span quote event.
        /// </summary>
        protected virtual void UpdateBridgeElementQuotePreviewChangedEvent(BridgeElementQuote val)
        {
            if (UpdateBridgeElementQuotePreviewChanged != null)
            {
                UpdateBridgeElementQuotePreviewChangedEventArgs e = new UpdateBridgeElementQuotePreviewChangedEventArgs(val);
                UpdateBridgeElementQuotePreviewChanged(this, e);
                e = null;
            }


        }

        #endregion

        #region UpdateSpanQuotePreviewChanged

        /// <summary>
        /// Carries the span quote data reported by span editors.
        /// </summary>
        public class UpdateSpanQuotePreviewChangedEventArgs : EventArgs
        {
            public UpdateSpanQuotePreviewChangedEventArgs(BridgeSpanQuote val)
            {
                NuovoValore = val;
            }

            public BridgeSpanQuote NuovoValore;
        }

        public delegate void UpdateSpanQuotePreviewChangedEventHandler(object sender, UpdateSpanQuotePreviewChangedEventArgs e);

        public event UpdateSpanQuotePreviewChangedEventHandler UpdateSpanQuotePreviewChanged;

        /// <summary>
        /// Raised only from ElementSpan_UpdateQuotePreviewChanged.
        /// </summary>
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

        #region Classe

        /// <summary>
        /// Stores templates before InitializeComponent. The init call that follows builds the tabs
        /// and needs TabControl1, which exists only after InitializeComponent.
        /// </summary>
        public UserControlBridgeGeometryDefinition(ref SortedList<int, TemplateBase> templates, WizardEnum Wizard)
        {
            _templates = templates;

            InitializeComponent();

            init(Wizard);
        }

        private void init(WizardEnum Wizard)
        {
            updateTab(true);
        }

        /// <summary>
        /// Forwards to the General editor. It works only after updateTab has created that editor.
        /// </summary>
        internal void Init()
        {
            _WizardBridgeDefinition.InitComboBoxVehicleLoad();
        }

        /// <summary>
        /// Passes the index straight to the General editor. The same ordering rule as Init applies.
        /// </summary>
        public void SetActualCrossSectionSelectedIndex(int actualSectionSelectedIndex)
        {
            _WizardBridgeDefinition.SetActualCrossSectionSelectedIndex(actualSectionSelectedIndex);
        }

        /// <summary>
        /// Rebuilds every tab from scratch. Old editors leave with the cleared items, and new ones
        /// are created and subscribed. Tab order matches DataList order, so tab index i is list
        /// index i as long as every list entry produced a tab.
        /// </summary>
        public void updateTab(bool updatePreview = true)
        {
            _numberOfPile = 1;
            _numberOfSpan = 1;
            // Read before the Clear below, because clearing the items drops the selection.
            _actualSelectedIndex = TabControl1.SelectedIndex;
            TabControl1.Items.Clear();

            foreach (object obj in Model.wizardBridge.DataList)
            {
                if (obj is BridgeDefinition)
                {
                    TabItem tab = new TabItem();
                    tab.Header = "General";
                    BridgeDefinition def = (BridgeDefinition)obj;
                    // A new General editor replaces the field on every rebuild. Its
                    // SelectedElementEvent and UpdatePreviewChanged are wired to this control.
                    _WizardBridgeDefinition = new WizardBridgeDefinition(ref _templates, def, this);
                    _WizardBridgeDefinition.SelectedElementEvent += _WizardBridgeDefinition_SelectedCrossSectionElementEvent;
                    tab.Content = _WizardBridgeDefinition;
                    _WizardBridgeDefinition.UpdatePreviewChanged += def_UpdatePreviewChanged;
                    TabControl1.Items.Add(tab);
                }
                else if (obj is ModelLibrary.Wizard.Bridge.Abutment)
                {
                    TabItem tab = new TabItem();
                    ModelLibrary.Wizard.Bridge.Abutment aut = (ModelLibrary.Wizard.Bridge.Abutment)obj;
                    // The AbutmentIn kind gets the AB1 header. Any other kind gets AB2. Both
                    // branches subscribe the same three handlers.
                    if (aut.AbutmentKind == kindOfAbutment.AbutmentIn)
                    {
                        tab.Header = "Left abutment:AB1";
                        WizardBridgeAbutment abut = new WizardBridgeAbutment(ref _templates, aut);
                        abut.ValidationChanged += ElementAbutment_ValidationChanged;
                        abut.UpdatePreviewChanged += ElementAbutment_UpdatePreviewChanged;
                        abut.UpdateQuotePreviewChanged += ElementAbutment_UpdateQuotePreviewChanged;
                        tab.Content = abut;
                    }
                    else
                    {
                        tab.Header = "Right abutment:AB2";
                        WizardBridgeAbutment abut = new WizardBridgeAbutment(ref _templates, aut);
                        abut.ValidationChanged += ElementAbutment_ValidationChanged;
                        abut.UpdatePreviewChanged += ElementAbutment_UpdatePreviewChanged;
                        abut.UpdateQuotePreviewChanged += ElementAbutment_UpdateQuotePreviewChanged;
                        tab.Content = abut;
                    }

                    TabControl1.Items.Add(tab);
                }
                else if (obj is ModelLibrary.Wizard.Bridge.Pier)
                {
                    TabItem tab = new TabItem();
                    // For example, the first pier met is "Pier 1:P1" and the second is "Pier
                    // 2:P2". The counter rises only after the header is built.
                    tab.Header = "Pier " + _numberOfPile.ToString() + ":P" + _numberOfPile.ToString();
                    WizardBridgePile pil = new WizardBridgePile(ref _templates, obj as ModelLibrary.Wizard.Bridge.Pier);
                    pil.ValidationChanged += ElementPile_ValidationChanged;
                    pil.UpdatePreviewChanged += ElementPile_UpdatePreviewChanged;
                    pil.UpdateQuotePreviewChanged += ElementPile_UpdateQuotePreviewChanged;
                    tab.Content = pil;
                    TabControl1.Items.Add(tab);
                    _numberOfPile += 1;
                }
                else if (obj is ModelLibrary.Wizard.Bridge.Span)
                {
                    TabItem tab = new TabItem();
                    // Same numbering as piers. The first span is "Span 1:S1".
                    tab.Header = "Span " + _numberOfSpan.ToString() + ":S" + _numberOfSpan.ToString();
                    WizardBridgeSpan spa = new WizardBridgeSpan(ref _templates, obj as ModelLibrary.Wizard.Bridge.Span);
                    spa.ValidationChanged += ElementSpan_ValidationChanged;
                    spa.UpdatePreviewChanged += ElementSpan_UpdatePreviewChanged;
                    spa.UpdateQuotePreviewChanged += ElementSpan_UpdateQuotePreviewChanged;
                    tab.Content = spa;
                    TabControl1.Items.Add(tab);
                    _numberOfSpan += 1;
                }
                else if (obj is ModelLibrary.Wizard.Bridge.Elevations)
                {
                    TabItem tab = new TabItem();
                    tab.Header = "Backfill";
                    // The backfill editor has no quote event. Its preview handler also forwards
                    // the section index.
                    WizardBridgeElevations ele = new WizardBridgeElevations(ref _templates, obj as ModelLibrary.Wizard.Bridge.Elevations);
                    ele.ValidationChanged += Ele_ValidationChanged;
                    ele.UpdatePreviewChanged += ElementElevations_UpdatePreviewChanged;
                    tab.Content = ele;
                    TabControl1.Items.Add(tab);
                }
            }

            // Decided by GetBridgeDefinition rather than by a DataList entry. The Trunks tab
            // always comes after every list tab, so it never shifts list-to-tab positions.
            if (Model.wizardBridge.GetBridgeDefinition().Trunks != null)
            {
                TabItem tab = new TabItem();
                tab.Header = "Trunks";
                WizardBridgeTrunks trunks = new WizardBridgeTrunks();
                trunks.ValidationChanged += WizTrunks_ValidationChanged;
                trunks.UpdatePreviewChanged += WizTrunks_UpdatePreviewChanged;
                tab.Content = trunks;
                TabControl1.Items.Add(tab);
            }

            // Reapplies the index saved before the Clear.
            TabControl1.SelectedIndex = _actualSelectedIndex;

            // Colours the freshly created tab headers.
            checkAllTabValidation();
        }

        /// <summary>
        /// Forwards the section index first, then asks for a full preview refresh.
        /// </summary>
        private void WizTrunks_UpdatePreviewChanged(object sender, WizardBridgeTrunks.UpdatePreviewChangedEventArgs e)
        {
            SelectedSectionPreviewChangedEvent(e.SelectedSection);
            UpdatePreviewChangedEvent(updatePreviewEnum.ALL);
        }

        private void WizTrunks_ValidationChanged(object sender, WizardBridgeTrunks.ValidationChangedEventArgs e)
        {

        }

        void _WizardBridgeDefinition_SelectedCrossSectionElementEvent(object sender, WizardBridgeDefinition.SelectedElementEventArgs e)
        {
            Raise_SelectedCrossSectionEvent(e.SelectedItem);
        }

        /// <summary>
        /// message is always returned empty. Validity comes from checkAllTabValidation, which also
        /// recolours the tabs as a side effect.
        /// </summary>
        public bool IsValid(out string message)
        {
            message = "";
            return checkAllTabValidation();
        }

        #endregion

        #region Events and delegates

        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            // The span cap applies only when UtilityLibrary.Ordering.Nb is 1 to 3. Any other value
            // skips the check. Example: Nb = 2 with 2 spans already present shows the message and
            // adds nothing.
            int maxSpan = UtilityLibrary.Ordering.Nb;
            if (maxSpan > 0 && maxSpan < 4)
            {
                if (Model.wizardBridge.getNumOfSpan() >= maxSpan)
                {
                    MessageBoxWindow.Show("Unable to add additional span because your license is limited to " + maxSpan.ToString() + "-span. To remove this limitation contact our customer service.", UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
            }

            bool spanSheet = false;
            int selectedTabItem = 0;
            // With a span tab selected, its tab index is the insertion point. Otherwise index 2 is
            // used.
            if ((TabControl1.SelectedItem as TabItem).Content is WizardBridgeSpan)
            {
                spanSheet = true;
                selectedTabItem = TabControl1.SelectedIndex;
            }
            else
            {
                selectedTabItem = 2;
            }
            // False only when a span tab sits at index 0, because the non-span branch always sets
            // 2.
            if (selectedTabItem > 0)
            {
                // The dialog's returnedValue picks the branch: 1 inserts before the index, 2
                // inserts after it, 0 does nothing.
                AddElementBridge add = new AddElementBridge(selectedTabItem, true, spanSheet);
                add.ShowDialog();
                int selected = add.returnedValue;
                switch (selected)
                {
                    case 1:
                        // Each pass inserts a pier and then a span before the same index. The span
                        // therefore ends up ahead of the pier, and the pair ends up ahead of the
                        // selected element.
                        for (int i = 0; i < add.NumberOfSpan; i++)
                        {
                            Model.wizardBridge.InsertElementBeforeIndex(selectedTabItem, new ModelLibrary.Wizard.Bridge.Pier(Model.wizardBridge.GetLastPile()));
                            ModelLibrary.Wizard.Bridge.Span span = new ModelLibrary.Wizard.Bridge.Span(Model.wizardBridge.GetLastSpan());
                            // A new span takes the bridge width from the model, not the width of
                            // the span it was copied from.
                            span.W = Model.wizardBridge.getWidthBridge();
                            Model.wizardBridge.InsertElementBeforeIndex(selectedTabItem, span);
                        }
                        updateTab(true);
                        // With one span added, the selected span has moved two places, so
                        // selectedTabItem + 2 points back at it. For example, a span selected at
                        // tab 4 reopens at tab 6.
                        TabControl1.SelectedIndex = selectedTabItem + 2;
                        break;
                    case 2:
                        // Inserting after the index keeps the selected tab where it is, so there
                        // is no reselect step here. The span goes in first, so the pier lands
                        // between it and the selected span.
                        for (int i = 0; i < add.NumberOfSpan; i++)
                        {
                            ModelLibrary.Wizard.Bridge.Span span = new ModelLibrary.Wizard.Bridge.Span(Model.wizardBridge.GetLastSpan());
                            span.W = Model.wizardBridge.getWidthBridge();
                            Model.wizardBridge.InsertElementAfterIndex(selectedTabItem, span);
                            Model.wizardBridge.InsertElementAfterIndex(selectedTabItem, new ModelLibrary.Wizard.Bridge.Pier(Model.wizardBridge.GetLastPile()));
                        }
                        updateTab(true);
                        break;
                    case 0:
                        break;
                }
                add = null;
            }
            else
            {
                MessageBoxWindow.Show("You have to select a span sheet", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        private void ButtonDel_Click(object sender, RoutedEventArgs e)
        {
            // If the selected tab is not a span, the loop keeps overwriting selectedTabItem, so it
            // ends on the last span tab. Example: span tabs at 2, 4 and 6 give 6.
            TabItem item = TabControl1.SelectedItem as TabItem;
            int selectedTabItem = 0;
            bool spanSheet = false;
            if (item.Content is WizardBridgeSpan)
            {
                spanSheet = true;
                selectedTabItem = TabControl1.SelectedIndex;
            }
            else
            {
                int tab = 0;
                foreach (TabItem t in TabControl1.Items)
                {
                    if (t.Content is WizardBridgeSpan)
                    { selectedTabItem = tab; }
                    tab++;
                }
            }


            // An index of 2 or less is refused with the message that at least one span must
            // remain.
            if (selectedTabItem > 2)
            {
                AddElementBridge del = new AddElementBridge(selectedTabItem, false, spanSheet);
                del.ShowDialog();
                int selected = del.returnedValue;
                if (selected > 0)
                {
                    switch (selected)
                    {
                        case 1:
                            // Counts the spans that can be removed before the index, and clamps
                            // the requested number to it. Example: index 6 gives (6 - 2) / 2 = 2.
                            int NPrevious = (selectedTabItem - 2) / 2;
                            if (del.NumberOfSpan > NPrevious)
                            {
                                del.NumberOfSpan = NPrevious;
                            }
                            // Moves the start so that N passes of "remove at i, then at i-1" clear
                            // a block of 2N entries ending at the original index. Example: index 6
                            // with N = 2 starts at 4 and removes the old entries 3 to 6. With N =
                            // 1 it removes 6 and 5.
                            selectedTabItem = selectedTabItem - (2 * del.NumberOfSpan - 2);
                            for (int i = 0; i < del.NumberOfSpan; i++)
                            {
                                Model.wizardBridge.DataList.RemoveAt(selectedTabItem);
                                Model.wizardBridge.DataList.RemoveAt(selectedTabItem - 1);
                            }
                            updateTab(true);
                            break;
                        case 2:
                            // Counts tabs after the index, and Items.Count includes the Trunks tab
                            // when it exists. Example: 10 tabs with index 4 gives (10 - 4 - 2) / 2
                            // = 2.
                            int NNext = (TabControl1.Items.Count - selectedTabItem - 2) / 2;
                            if (del.NumberOfSpan > NNext)
                            {
                                del.NumberOfSpan = NNext;
                            }
                            // The start stays at the index, so later entries slide into the
                            // removed slots. Example: index 4 with N = 2 removes the old entries 3
                            // to 6.
                            for (int i = 0; i < del.NumberOfSpan; i++)
                            {
                                Model.wizardBridge.DataList.RemoveAt(selectedTabItem);
                                Model.wizardBridge.DataList.RemoveAt(selectedTabItem - 1);
                            }
                            updateTab(true);
                            break;
                    }
                }
            }
            else
            {
                MessageBoxWindow.Show("Unable to delete this element: it's required 1 span element at least", UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Runs in two passes. Every abutment and span refreshes its limits first, so each IsValid
        /// call in the second pass sees updated limits. Backfill and Trunks tabs are neither
        /// validated nor recoloured.
        /// </summary>
        public bool checkAllTabValidation()
        {
            foreach (TabItem cont in TabControl1.Items)
            {
                if (cont != null)
                {
                    WizardBridgeAbutment abut = cont.Content as WizardBridgeAbutment;
                    WizardBridgeSpan span = cont.Content as WizardBridgeSpan;
                    if (abut != null)
                    {
                        abut.updateMaxMinParameters();
                    }
                    if (span != null)
                    {
                        span.updateMaxMinParameters();
                    }
                }
            }

            bool valid = true;
            // Counts abutment tabs for the check after the loop.
            int a = 0;
            foreach (TabItem cont in TabControl1.Items)
            {
                if (cont != null)
                {
                    WizardBridgeAbutment abut = cont.Content as WizardBridgeAbutment;
                    WizardBridgePile pile = cont.Content as WizardBridgePile;
                    WizardBridgeSpan span = cont.Content as WizardBridgeSpan;
                    WizardBridgeDefinition def = cont.Content as WizardBridgeDefinition;
                    if (abut != null)
                    {
                        a++;
                        string msg;
                        if (abut.IsValid(out msg))
                        {
                            cont.Foreground = Brushes.Black;
                        }
                        else
                        {
                            valid = false;
                            cont.Foreground = Brushes.Red;
                        }
                    }
                    if (pile != null)
                    {
                        string msg;
                        if (pile.IsValid(out msg))
                        {
                            cont.Foreground = Brushes.Black;
                        }
                        else
                        {
                            valid = false;
                            cont.Foreground = Brushes.Red;
                        }
                    }
                    if (span != null)
                    {
                        string msg;
                        if (span.IsValid(out msg))
                        {
                            cont.Foreground = Brushes.Black;
                        }
                        else
                        {
                            valid = false;
                            cont.Foreground = Brushes.Red;
                        }
                    }
                    if (def != null)
                    {
                        string msg;
                        if (def.IsValid(out msg))
                        {
                            cont.Foreground = Brushes.Black;
                        }
                        else
                        {
                            valid = false;
                            cont.Foreground = Brushes.Red;
                        }
                    }
                }
            }
            // Any count other than two abutments fails validation, even when every tab is valid.
            valid &= a == 2;
            return valid;
        }

        /// <summary>
        /// With lockTab true, only the selected tab stays enabled. With false, all tabs are enabled
        /// again.
        /// </summary>
        private void SetTabItem(bool lockTab)
        {
            if (!lockTab)
            {
                foreach (TabItem cont in TabControl1.Items)
                {
                    cont.IsEnabled = true;
                }
            }
            else
            {
                foreach (TabItem cont in TabControl1.Items)
                {
                    if (!cont.IsSelected)
                    {
                        cont.IsEnabled = false;
                    }
                    else
                    {
                        cont.IsEnabled = true;
                    }
                }
            }
        }

        private void TabControl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Tag holds the last index handled here. An event that arrives with an unchanged index
            // is ignored, including one bubbling up from a selector inside a tab.
            if (TabControl1.Tag != null)
            {
                if (TabControl1.SelectedIndex == (int)TabControl1.Tag)
                {
                    return;
                }
            }

            // The General tab at index 0 asks for NONE. Any other tab asks for POINT.
            if (TabControl1.SelectedIndex == 0)
            {
                UpdatePreviewChangedEvent(updatePreviewEnum.NONE);
            }
            else
            {
                UpdatePreviewChangedEvent(updatePreviewEnum.POINT);
            }

            SelectedTabItemPreviewChangedEvent(TabControl1.SelectedIndex);

            // Revalidates on every real tab switch, then records the index in Tag for the next
            // comparison.
            checkAllTabValidation();
            TabControl1.Tag = TabControl1.SelectedIndex;
        }

        /// <summary>
        /// Any child validation change reruns the full check, because the abutment count and the
        /// tab colours depend on all tabs together.
        /// </summary>
        private void ElementAbutment_ValidationChanged(object sender, WizardBridgeAbutment.ValidationChangedEventArgs e)
        {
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
        private void Ele_ValidationChanged(object sender, WizardBridgeElevations.ValidationChangedEventArgs e)
        {
            checkAllTabValidation();
        }

        /// <summary>
        /// Abutment, pier, span and backfill edits all ask for a full preview refresh.
        /// </summary>
        private void ElementAbutment_UpdatePreviewChanged(object sender, WizardBridgeAbutment.UpdatePreviewChangedEventArgs e)
        {
            UpdatePreviewChangedEvent(updatePreviewEnum.ALL);
        }
        /// <summary>
        /// Abutment and pier quotes share one outgoing event.
        /// </summary>
        private void ElementAbutment_UpdateQuotePreviewChanged(object sender, WizardBridgeAbutment.UpdateQuotePreviewChangedEventArgs e)
        {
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
            UpdatePreviewChangedEvent(updatePreviewEnum.ALL);
        }
        private void ElementSpan_UpdatePreviewChanged(object sender, WizardBridgeSpan.UpdatePreviewChangedEventArgs e)
        {
            UpdatePreviewChangedEvent(updatePreviewEnum.ALL);
        }
        private void ElementElevations_UpdatePreviewChanged(object sender, WizardBridgeElevations.UpdatePreviewChangedEventArgs e)
        {
            SelectedSectionPreviewChangedEvent(e.SelectedSection);
            UpdatePreviewChangedEvent(updatePreviewEnum.ALL);
        }
        /// <summary>
        /// Reinitialises every abutment, pier and span editor before revalidating, so the check
        /// uses the reinitialised values. It then asks for an UPDATE preview.
        /// </summary>
        private void def_UpdatePreviewChanged(object sender, WizardBridgeDefinition.UpdatePreviewChangedEventArgs e)
        {
            foreach (TabItem tab in TabControl1.Items)
            {
                if (tab != null)
                {
                    WizardBridgeAbutment abut = tab.Content as WizardBridgeAbutment;
                    WizardBridgePile pil = tab.Content as WizardBridgePile;
                    WizardBridgeSpan span = tab.Content as WizardBridgeSpan;
                    if (abut != null)
                    {
                        abut.Init();
                    }
                    if (pil != null)
                    {
                        pil.Init();
                    }
                    if (span != null)
                    {
                        span.Init();
                    }
                }
            }
            checkAllTabValidation();
            UpdatePreviewChangedEvent(updatePreviewEnum.UPDATE);
        }

        /// <summary>
        /// Moves one tab forward and returns false. Returns true, without moving, only when the
        /// last tab is already selected.
        /// </summary>
        internal bool Next()
        {
            bool ok = false;
            if (TabControl1.SelectedIndex + 1 < TabControl1.Items.Count)
            {
                TabControl1.SelectedIndex += 1;
            }
            else
            {
                ok = true;
            }
            return ok;
        }

        /// <summary>
        /// Moves one tab back and returns false. Returns true, without moving, only when the first
        /// tab is already selected.
        /// </summary>
        internal bool Back()
        {
            bool ok = false;
            if (TabControl1.SelectedIndex > 0)
            {
                TabControl1.SelectedIndex -= 1;
            }
            else
            {
                ok = true;
            }
            return ok;
        }
        #endregion

    }
}
