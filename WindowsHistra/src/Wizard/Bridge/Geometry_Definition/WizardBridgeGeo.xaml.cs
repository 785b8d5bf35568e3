/*
 * Edits one layer's BridgeGeoData. Two comboboxes choose backfill materials from the computational
 * templates, and checkboxes and a numeric field set uniform material, computational element
 * generation and the row index of material. Changes go directly into the BridgeGeoData instance
 * given to the constructor, which getGeoData returns. updateComboboxMaterial rebuilds the
 * comboboxes and reloads every control from that data; suspendEvents stops the combobox handlers
 * from overwriting the material keys during that rebuild.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ModelLibrary.Wizard.Bridge;
using CommonIDEControls.CustomStandard;
using Objects.Template;


namespace WindowsHistra.Wizard.Bridge.Geometry_Definition
{
    /// <summary>
    /// Logica di interazione per WizardBridgeGeo.xaml
    /// </summary>
    public partial class WizardBridgeGeo : UserControl
    {
        //Stuffs
        BridgeGeoData _myBridgeGeoData;
        /// <summary>
        /// Set by updateComboboxMaterial and the constructor; of the handlers, only the two
        /// combobox ones check it.
        /// </summary>
        bool suspendEvents = false;

        //Host or App
        public event UpdateGeoDataChangedEventHandler UpdateGeoDataChanged;
        public class UpdateGeoDataChangedEventArgs : EventArgs { public bool NuovoValore; public UpdateGeoDataChangedEventArgs(bool val) { NuovoValore = val; } }
        public delegate void UpdateGeoDataChangedEventHandler(object sender, UpdateGeoDataChangedEventArgs e);

        //Trigger
        protected virtual void UpdateGeoDataChangedEvent(bool val)
        {
            if (this.UpdateGeoDataChanged != null)
            {
                UpdateGeoDataChangedEventArgs args = new UpdateGeoDataChangedEventArgs(val);
                this.UpdateGeoDataChanged(this, args);
            }
        }

        #region Inizialization

        public WizardBridgeGeo()
        {
            this.InitializeComponent();
        }

        private SortedList<int, TemplateBase> _templates;
        /// <summary>
        /// The templates list is held by reference, so later calls to updateComboboxMaterial list
        /// templates the caller has since added to it.
        /// </summary>
        public WizardBridgeGeo(ref SortedList<int, TemplateBase> templates, BridgeGeoData b)
        {       

            this.InitializeComponent();

            _templates = templates;

            _myBridgeGeoData = b;

            // Nested around the flag that updateComboboxMaterial sets and clears itself; it stays
            // true until the constructor clears it here.
            suspendEvents = true;
            updateComboboxMaterial();
            suspendEvents = false;
        }

        public BridgeGeoData getGeoData()
        {
            return _myBridgeGeoData;
        }

        #endregion

        public void updateComboboxMaterial()
        {
            suspendEvents = true;

            //COMBOBOX MATERIAL 1

            BackfillMaterialCombobox.Items.Clear();


            //setting and loading combobox
            int index = 0;


            // Lists only COMPUTATIONAL templates, in the SortedList's key order. index counts only
            // the listed items, so it matches the combobox position. Example: if the second
            // computational template has the stored MaterialKey, SelectedIndex becomes 1. With no
            // match, nothing is selected.
            foreach (TemplateBase tpl in _templates.Values)
            {

                if (tpl.PurposeType == UtilityLibrary.Tipi.PurposeTypeEnum.COMPUTATIONAL)
                {

                    ComboBoxItem item = new ComboBoxItem();
                    item.Tag = tpl;
                    item.Content = tpl.Name;
                    BackfillMaterialCombobox.Items.Add(item);

                    if (_myBridgeGeoData.MaterialKey == tpl.Key)
                    {
                        BackfillMaterialCombobox.SelectedIndex = index;
                    }

                    index++;
                }

            }

            //COMBOBOX MATERIAL 2

            BackfillMaterial2Combobox.Items.Clear();

            index = 0;

            // Same filter and position matching for the second material, compared against
            // MaterialKey2.
            foreach (TemplateBase tpl in _templates.Values)
            {

                if (tpl.PurposeType == UtilityLibrary.Tipi.PurposeTypeEnum.COMPUTATIONAL)
                {

                    ComboBoxItem item = new ComboBoxItem();
                    item.Tag = tpl;
                    item.Content = tpl.Name;
                    BackfillMaterial2Combobox.Items.Add(item);

                    if (_myBridgeGeoData.MaterialKey2 == tpl.Key)
                    {
                        BackfillMaterial2Combobox.SelectedIndex = index;
                    }

                    index++;
                }

            }




            // The checkbox and row-index handlers do not check suspendEvents, so any of them fired
            // here write the same values back into the data.
            CheckBoxUniformMaterial.IsChecked = _myBridgeGeoData.UniformMaterial;
            CheckBoxGenerateComputationalElements.IsChecked = _myBridgeGeoData.GenerateComputationalElements;
            UnitsControlRowIndexMaterial.Value = _myBridgeGeoData.RowIndexMaterial;
            Events();

            suspendEvents = false;
        }

        //Uniform Material
        private void Checkbox_Checked(object sender, RoutedEventArgs e)
        {

            // Rebuilds both lists and reloads every control from the current data and templates.
            updateComboboxMaterial();

        }

        private void BackfillMaterialCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;
            // Stores the key of the template held in the selected item's Tag.
            TemplateBase template = (BackfillMaterialCombobox.SelectedItem as ComboBoxItem).Tag as TemplateBase;

            _myBridgeGeoData.MaterialKey = template.Key;
        }

        private void BackfillMaterial2Combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;
            TemplateBase template = (BackfillMaterial2Combobox.SelectedItem as ComboBoxItem).Tag as TemplateBase;

            _myBridgeGeoData.MaterialKey2 = template.Key;
        }

        private void CheckBoxGenerateComputationalElements_Checked(object sender, RoutedEventArgs e)
        {
            _myBridgeGeoData.GenerateComputationalElements = CheckBoxGenerateComputationalElements.IsChecked.Value;
        }

        private void CheckBoxUniformMaterial_Checked(object sender, RoutedEventArgs e)
        {

            _myBridgeGeoData.UniformMaterial = CheckBoxUniformMaterial.IsChecked.Value;

            Events();
        }



        /// <summary>
        /// Disables the second-material combobox and the row-index field while UniformMaterial is
        /// true and enables them otherwise; called after loading and on each uniform checkbox
        /// change.
        /// </summary>
        private void Events()
        {

            if (_myBridgeGeoData.UniformMaterial == true)
            {

                BackfillMaterial2Combobox.IsEnabled = false;
                UnitsControlRowIndexMaterial.IsEnabled = false;

            }
            else
            {

                BackfillMaterial2Combobox.IsEnabled = true;
                UnitsControlRowIndexMaterial.IsEnabled = true;

            }


        }

        private void UnitsControlRowIndexMaterial_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            // Stores the field's value converted to an integer.
            _myBridgeGeoData.RowIndexMaterial = Convert.ToInt32(UnitsControlRowIndexMaterial.Value);
        }
    }
}
