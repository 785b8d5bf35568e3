/*
 * Edits a bridge's elevation rows (X, H1, H2, H3) in a data grid and hosts three layer tabs, each
 * a WizardBridgeGeo bound to one layer of the same elevations descriptor. Edits write straight
 * into the descriptor, and most handlers then call UpdatePreviewChangedEvent, which raises
 * ValidationChanged and then UpdatePreviewChanged with the grid's selected index. An X edit only
 * sets a flag; when the cell edit ends, a deferred dispatcher callback commits the row, re-sorts
 * the list by X and raises the preview again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EventLoggerAndDebug;
using ModelLibrary;
using Objects.Template;

namespace WindowsHistra.Wizard.Bridge2
{
	public partial class WizardBridgeElevations : System.Windows.Controls.UserControl
	{
		//Descrittore
		private ModelLibrary.Wizard.Bridge.Elevations _myElevations;
		
		//Gestione eventi
		private bool suspendEvents;

		//Evento di cambio stato della validazione wizard
		public delegate void ValidationChangedEventHandler(object sender, ValidationChangedEventArgs e);
		public event ValidationChangedEventHandler ValidationChanged;
		public class ValidationChangedEventArgs : System.EventArgs
		{
			public bool NuovoValore;
			public ValidationChangedEventArgs(bool val)
			{
				NuovoValore = val;
			}
		}
		protected virtual void ValidationChangedEvent(bool val)
		{
			if (ValidationChanged != null)
			{
				ValidationChangedEventArgs e = new ValidationChangedEventArgs(val);
				ValidationChanged(this, e);
				e = null;
			}
		}

		//Evento di aggiornamento del preview
		public delegate void UpdatePreviewChangedEventHandler(object sender, UpdatePreviewChangedEventArgs e);
		public event UpdatePreviewChangedEventHandler UpdatePreviewChanged;
		public class UpdatePreviewChangedEventArgs : System.EventArgs
		{
			public int SelectedSection;
			public UpdatePreviewChangedEventArgs(int val)
			{
				SelectedSection = val;
			}
		}
		/// <summary>
		/// Validation is raised first with the same flag, and the preview argument is the grid's
		/// SelectedIndex, which is -1 when no row is selected.
		/// </summary>
		protected virtual void UpdatePreviewChangedEvent(bool val)
		{
			//Prima valida
			ValidationChangedEvent(val);

			//Poi invoca
			if (UpdatePreviewChanged != null)
			{
				UpdatePreviewChangedEventArgs e = new UpdatePreviewChangedEventArgs(dataGrid.SelectedIndex);
				UpdatePreviewChanged(this, e);
				e = null;
			}
		}

		public WizardBridgeElevations()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Events are suspended before InitializeComponent, so value-changed handlers fired while
		/// the controls load and bind return early instead of writing to a half-built descriptor.
		/// </summary>
		public WizardBridgeElevations(ref SortedList<int, TemplateBase> templates, ModelLibrary.Wizard.Bridge.Elevations ele)
		{
			suspendEvents = true;
			InitializeComponent();
			
			//Sostituisco il nuovo descrittore
			_myElevations = ele;

			TabLayer1.Content = new WizardBridgeGeo(ref templates, _myElevations.Layer1);
			TabLayer2.Content = new WizardBridgeGeo(ref templates, _myElevations.Layer2);
			TabLayer3.Content = new WizardBridgeGeo(ref templates, _myElevations.Layer3);
			checkboxStratigrafia.IsChecked = _myElevations.IsStratigraphyVariable;
			// The shared wizard model is loaded with the stored stratigraphy flag before the first
			// binding, so the grid opens in line with the checkbox.
			ModelLibrary.Model.wizardBridge.loadElevationsDataParameter(_myElevations.IsStratigraphyVariable);
			RefreshBinding();
			suspendEvents = false;
		}
		
		private void RefreshBinding()
		{
			// Builds a new list sorted by X and stores it back in the descriptor; for example,
			// rows with X 10, 0, 5 become 0, 5, 10, so grid indices follow ascending X.
			_myElevations.elevations = _myElevations.elevations.OrderBy(x => x.X).ToList();
			// The plain list raises no change notifications, so clearing ItemsSource first makes
			// the grid rebuild every row from the newly sorted list.
			dataGrid.ItemsSource = null;
			dataGrid.ItemsSource = _myElevations.elevations;
		}

		private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			UpdatePreviewChangedEvent(true);
		}
		
		private void DeleteElementToDataGrid()
		{
			// -1 means nothing is selected; in that case the list is left unchanged and no refresh
			// happens.
			if (dataGrid.SelectedIndex != -1)
			{
				foreach (ModelLibrary.Wizard.Bridge.Elevation item in dataGrid.SelectedItems)
				{
					_myElevations.elevations.Remove(item);
				}
				RefreshBinding();
			}
		}
		private void AddElementToDataGrid()
		{
			try
			{
				// The new row is built from the bridge length; if that throws, the error is logged
				// and no row is added, but callers still refresh and raise the preview.
				_myElevations.elevations.Add(new ModelLibrary.Wizard.Bridge.Elevation(Model.wizardBridge.getLenghtBridge()));
			}
			catch (Exception ex)
			{
				Logger.Log(ex, DebugLevel.Level2);
			}
		}
		/// <summary>
		/// Prefers the row bound to the editing control's DataContext; only when that is not an
		/// Elevation does it fall back to the selected index, which is valid because the grid shows
		/// the list in its own order.
		/// </summary>
		private ModelLibrary.Wizard.Bridge.Elevation EditedElevation(CommonIDEControls.CustomStandard.UnitsControl uc)
		{
			ModelLibrary.Wizard.Bridge.Elevation edited = uc.DataContext as ModelLibrary.Wizard.Bridge.Elevation;
			return edited ?? _myElevations.elevations.ElementAt(dataGrid.SelectedIndex);
		}
		private void InsertElementToDataGrid(int index)
		{
		}

		private void ButtonDelete_Click(object sender, RoutedEventArgs e)
		{
			DeleteElementToDataGrid();
			RefreshBinding();
			UpdatePreviewChangedEvent(true);
		}
		private void ButtonAdd_Click(object sender, RoutedEventArgs e)
		{
			AddElementToDataGrid();
			RefreshBinding();
			UpdatePreviewChangedEvent(true);
		}

		/// <summary>
		/// Column and row of the cell being edited, captured when the edit begins.
		/// </summary>
		private int colindex = 0;
		private int rowindex = 0;
		/// <summary>
		/// Set by X_ValueChanged and cleared in dataGrid_CellEditEnding, so only X edits trigger
		/// the re-sort.
		/// </summary>
		private bool xChanged = false;

		private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
		{
			//Salva le posizioni di riga e colonna in cui si trova la cella in edit
			colindex = e.Column.DisplayIndex;
			rowindex = dataGrid.ItemContainerGenerator.IndexFromContainer(e.Row);
		}
		private void dataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
		{
			if (xChanged)
			{
				xChanged = false;
				// Background priority defers the commit and re-sort until the edit-ending event
				// has finished, so ItemsSource is not replaced while the grid is still processing
				// the edit.
				Dispatcher.BeginInvoke(new Action(() => { dataGrid.CommitEdit(DataGridEditingUnit.Row, true); RefreshBinding(); UpdatePreviewChangedEvent(true); }), System.Windows.Threading.DispatcherPriority.Background);
			}
		}

		private void X_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
		{
			// Ignores the change raised while the constructor is still loading.
			if (suspendEvents == true) return;
			// With no selected row the value is not stored, but the preview is still raised.
			if (dataGrid.SelectedIndex != -1)
			{
				CommonIDEControls.CustomStandard.UnitsControl myUnits = (sender as CommonIDEControls.CustomStandard.UnitsControl);
				EditedElevation(myUnits).X = myUnits.Value;
				// Changing X can move this row, so the list is re-sorted once the cell edit ends;
				// H1 to H3 edits leave the order alone and skip the refresh.
				xChanged = true;
			}
			UpdatePreviewChangedEvent(true);
		}
		private void H1_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
		{
			if (suspendEvents == true) return;
			if (dataGrid.SelectedIndex != -1)
			{
				CommonIDEControls.CustomStandard.UnitsControl myUnits = (sender as CommonIDEControls.CustomStandard.UnitsControl);
				EditedElevation(myUnits).H1 = myUnits.Value;
			}
			UpdatePreviewChangedEvent(true);
		}
		private void H2_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
		{
			if (suspendEvents == true) return;
			if (dataGrid.SelectedIndex != -1)
			{
				CommonIDEControls.CustomStandard.UnitsControl myUnits = (sender as CommonIDEControls.CustomStandard.UnitsControl);
				EditedElevation(myUnits).H2 = myUnits.Value;
			}
			UpdatePreviewChangedEvent(true);
		}
		private void H3_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
		{
			if (suspendEvents == true) return;
			if (dataGrid.SelectedIndex != -1)
			{
				CommonIDEControls.CustomStandard.UnitsControl myUnits = (sender as CommonIDEControls.CustomStandard.UnitsControl);
				EditedElevation(myUnits).H3 = myUnits.Value;
			}
			UpdatePreviewChangedEvent(true);
		}

		private void checkboxStratigrafia_Checked(object sender, RoutedEventArgs e)
		{
			//Variazione dello stato
			CheckBox cb = sender as CheckBox;
			// Stores the new flag, reloads the wizard parameters with it, then rebinds and raises
			// the preview so grid and preview reflect the new mode.
			_myElevations.IsStratigraphyVariable = cb.IsChecked.Value;
			ModelLibrary.Model.wizardBridge.loadElevationsDataParameter(_myElevations.IsStratigraphyVariable); 
			RefreshBinding();  
			UpdatePreviewChangedEvent(true);
		}

		private void ButtonUp_Click(object sender, RoutedEventArgs e)
		{
			// Height.Value is compared as a number: from 1 star the rows split 0.7 and 0.3; from
			// any other value, such as 0.7, the top row collapses to 0 and the bottom row takes 1.
			if (mainGrid2.RowDefinitions[0].Height.Value == 1)
			{
				this.mainGrid2.RowDefinitions[0].Height = new GridLength(0.7, GridUnitType.Star);
				this.mainGrid2.RowDefinitions[2].Height = new GridLength(0.3, GridUnitType.Star);
			}
			else
			{
				this.mainGrid2.RowDefinitions[0].Height = new GridLength(0, GridUnitType.Star);
				this.mainGrid2.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);
			}
		}
		private void ButtonDown_Click(object sender, RoutedEventArgs e)
		{
			// Mirror of ButtonUp_Click: from 1 star the rows return to 0.3 and 0.7; otherwise the
			// bottom row collapses to 0 and the top row takes 1.
			if (mainGrid2.RowDefinitions[2].Height.Value == 1)
			{
				this.mainGrid2.RowDefinitions[2].Height = new GridLength(0.3, GridUnitType.Star);
				this.mainGrid2.RowDefinitions[0].Height = new GridLength(0.7, GridUnitType.Star);
			}
			else
			{
				this.mainGrid2.RowDefinitions[2].Height = new GridLength(0, GridUnitType.Star);
				this.mainGrid2.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
			}
		}

		private void dataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			// Clearing the selection means the value-changed handlers stop writing to a row, and
			// if a row was selected, SelectionChanged raises the preview with index -1.
			dataGrid.SelectedIndex = -1;
		}
	}
}
