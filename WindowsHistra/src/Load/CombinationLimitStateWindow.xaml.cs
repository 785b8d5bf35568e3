/*
 * Dialog that edits a load combination's name and limit state. The constructor stores the
 * combination before Init runs, because Init reads it. Init fills the combo box with one item per
 * name in the limit state enum, tags each item with the parsed value, and preselects the item that
 * matches the combination. Once the window is loaded, each selection change writes the limit state
 * into the combination straight away. The name is copied back only when OK is pressed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ModelLibrary;
using IDEcontrols.Template.Load;
using EventLoggerAndDebug;
using UtilityLibrary;

namespace WindowsHistra.Load
{
    /// <summary>
    /// Interaction logic for CombinationLimitStateWindow.xaml
    /// </summary>
    public partial class CombinationLimitStateWindow : Window
    {
        private Objects.Loads.LoadCombination loadCombination = null;

        public CombinationLimitStateWindow(Objects.Loads.LoadCombination loadCombination)
        {
            this.Title = "Add a new load combination";
            this.loadCombination = loadCombination;
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            this.Icon = ResourcesManager.ImageHelper.Icon;

            this.textboxName.Text = loadCombination.Name;

            foreach (string sEnum in Enum.GetNames(typeof(UtilityLibrary.Tipi.LimitStateEnum)))
            {
                UtilityLibrary.Tipi.LimitStateEnum limitState = CustomConverter.StringToEnum<UtilityLibrary.Tipi.LimitStateEnum>(sEnum);
                ComboBoxItem item = new ComboBoxItem();
                item.Tag = limitState;
                item.Content = sEnum;;
                this.combobox1.Items.Add(item);
                // The combo opens showing the combination's current limit state. If no enum value
                // matches, nothing is selected.
                if (loadCombination.LimitState == limitState)
                {
                    this.combobox1.SelectedItem = item;
                }
            }
        }


        private void combobox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selections made while Init fills the list happen before the window is loaded, so
            // they are ignored and do not overwrite the combination.
            if (!this.IsLoaded)
                return;

            ComboBoxItem cmbItem = this.combobox1.SelectedItem as ComboBoxItem;
            // The Tag holds the enum value set in Init, so no string parsing is needed here.
            this.loadCombination.LimitState = (UtilityLibrary.Tipi.LimitStateEnum)cmbItem.Tag;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true; ;
            // Cancel skips this line, so the name stays as it was, while a limit state already
            // chosen stays applied.
            this.loadCombination.Name = this.textboxName.Text;
            this.Close();
        }

    }
}
