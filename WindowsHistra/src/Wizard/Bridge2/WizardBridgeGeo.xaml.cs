using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Objects.Template;
using Tipi = UtilityLibrary.Tipi;

namespace WindowsHistra.Wizard.Bridge2
{
	public partial class WizardBridgeGeo : System.Windows.Controls.UserControl
	{
		//Descrittore
		private ModelLibrary.Wizard.Bridge.BridgeGeoData _myBridgeGeoData;

		//Gestione eventi
		private bool suspendEvents;

		//Evento di aggiornamento dei dati di geometria
		public delegate void UpdateGeoDataChangedEventHandler(object sender, UpdateGeoDataChangedEventArgs e);
		public event UpdateGeoDataChangedEventHandler UpdateGeoDataChanged;
		public class UpdateGeoDataChangedEventArgs : System.EventArgs
		{
			public bool NuovoValore;
			public UpdateGeoDataChangedEventArgs(bool val)
			{
				NuovoValore = val;
			}
		}
		protected virtual void UpdateGeoDataChangedEvent(bool val)
		{
			if (UpdateGeoDataChanged != null)
			{
				UpdateGeoDataChangedEventArgs e = new UpdateGeoDataChangedEventArgs(val);
				UpdateGeoDataChanged(this, e);
				e = null;
			}
		}

		public WizardBridgeGeo()
		{
			InitializeComponent();
		}
		public WizardBridgeGeo(ref SortedList<int, Objects.Template.TemplateBase> templates,ModelLibrary.Wizard.Bridge.BridgeGeoData b)
		{
			InitializeComponent();
			// The reference is kept, so the material lists reflect the shared template collection
			// each time they are rebuilt.
			_templates = templates;

			_myBridgeGeoData = b; 

			//Questa variabile mi serve per attivare la gestione manuale degli eventi ed evitare che siano innescati gli eventi durante le fasi di settaggio iniziali
			suspendEvents = true;
			updateComboboxMaterial();
			suspendEvents = false;
		}
		public ModelLibrary.Wizard.Bridge.BridgeGeoData getGeoData()
		{
			return _myBridgeGeoData;
		}

		//Metodo per aggiornare tutti i dati di geometria
		public void updateComboboxMaterial()
		{
			//Questa variabile mi serve per attivare la gestione manuale degli eventi ed evitare che siano innescati gli eventi durante le fasi di settaggio iniziali
			suspendEvents = true;

			// Both comboboxes are cleared, so each refresh rebuilds their soil items.
			BackfillMaterialCombobox.Items.Clear();
			BackfillMaterial2Combobox.Items.Clear();
			// index counts only Soil templates, so it matches the position in the combobox, not in
			// _templates.
			int index = 0;
			foreach (TemplateBase item in _templates.Values)
			{
				if (item.PurposeType == Tipi.PurposeTypeEnum.Soil)
				{
					ComboBoxItem cbi = new ComboBoxItem();
					cbi.Tag = item;
					cbi.Content = item.Name;
					BackfillMaterialCombobox.Items.Add(cbi);
					// If no soil template has MaterialKey, no item is selected and MaterialKey
					// stays as it was.
					if (_myBridgeGeoData.MaterialKey == item.Key) BackfillMaterialCombobox.SelectedIndex = index;
					index++;
				}

			}
			index = 0;
			foreach (TemplateBase item in _templates.Values)
			{
				if (item.PurposeType == Tipi.PurposeTypeEnum.Soil)
				{
					ComboBoxItem cbi = new ComboBoxItem();
					cbi.Tag = item;
					cbi.Content = item.Name;
					BackfillMaterial2Combobox.Items.Add(cbi);
					if (_myBridgeGeoData.MaterialKey2 == item.Key) BackfillMaterial2Combobox.SelectedIndex = index;
					index++;
				}

			}

			// Setting these controls raises their change handlers, which write the same values
			// back into _myBridgeGeoData.
			CheckBoxUniformMaterial.IsChecked = _myBridgeGeoData.UniformMaterial;
			CheckBoxGenerateComputationalElements.IsChecked = _myBridgeGeoData.GenerateComputationalElements;
			UnitsControlRowIndexMaterial.Value = _myBridgeGeoData.RowIndexMaterial;

			// Runs after UniformMaterial is loaded, so the enabled state of the second material
			// and row index follows the stored value.
			Events();
			
			//Riabilito la gestione manuale degli eventi
			suspendEvents = false;
		}

		private void Checkbox_Checked(object sender, RoutedEventArgs e)
		{
			updateComboboxMaterial();
		}
		private void BackfillMaterialCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// SelectedItem is null when Items.Clear empties the list, which happens while events are suspended.
			if (suspendEvents) return;
			Objects.Template.TemplateBase matt = ((sender as ComboBox).SelectedItem as ComboBoxItem).Tag as Objects.Template.TemplateBase;
			_myBridgeGeoData.MaterialKey = matt.Key;
		}
		private void BackfillMaterial2Combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (suspendEvents) return;
			Objects.Template.TemplateBase matt = ((sender as ComboBox).SelectedItem as ComboBoxItem).Tag as Objects.Template.TemplateBase;
			_myBridgeGeoData.MaterialKey2 = matt.Key;
		}

		private SortedList<int, Objects.Template.TemplateBase> _templates;

		private void CheckBoxGenerateComputationalElements_Checked(object sender, RoutedEventArgs e)
		{
			_myBridgeGeoData.GenerateComputationalElements = (bool)CheckBoxGenerateComputationalElements.IsChecked;
		}

		private void CheckBoxUniformMaterial_Checked(object sender, RoutedEventArgs e)
		{
			_myBridgeGeoData.UniformMaterial = (bool)CheckBoxUniformMaterial.IsChecked;
			// With uniform material the second material and row index are disabled but keep their
			// stored values.
			Events();
		}
		private void Events()
		{
			if (_myBridgeGeoData.UniformMaterial)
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

		private void UnitsControlRowIndexMaterial_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
		{
			// Convert.ToInt32 rounds to the nearest integer, with halves going to even: 2.5 gives
			// 2, 3.5 gives 4.
			_myBridgeGeoData.RowIndexMaterial = Convert.ToInt32(UnitsControlRowIndexMaterial.Value);
		}
	}
}
