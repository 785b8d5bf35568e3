/*
 * Dialog that asks how many spans to add or remove and whether to do it on the left or the right.
 * The constructor picks the add or delete wording, the number control keeps NumberOfSpan in step
 * with its value, and each button stores a code in returnedValue before closing. A caller
 * therefore reads returnedValue and NumberOfSpan after the window has closed.
 */
using System;
using System.Windows;

namespace WindowsHistra.Wizard.Bridge2
{
    public partial class AddElementBridge : Window
    {
        public AddElementBridge()
        {
            InitializeComponent();
            this.Icon = ResourcesManager.ImageHelper.Icon;
            _indexOfInsert = 0;
            returnedValue = 0;
        }

        /// <summary>
        /// index is kept in _indexOfInsert. Passing toAdd as false switches the title and label to
        /// the delete wording, while the side buttons read the same in both modes.
        /// </summary>
        public AddElementBridge(int index, bool toAdd = true)
        {
            int span = 1;
            InitializeComponent();
            this.Icon = ResourcesManager.ImageHelper.Icon;
            _indexOfInsert = index;
            returnedValue = 0;
            // Starts the count at one span, matching the NumberOfSpan default.
            DecimalUpDown1.Value = span;

            if (!toAdd)
            {
                this.Title = "Elimina le campate";
                LabelNumber.Content = "Numero di campate da eliminare";
                ButtonBefore.Content = "A sinistra";
                ButtonAfter.Content = "A destra";
            }
            else
            {
                this.Title = "Aggiungi le campate";
                LabelNumber.Content = "Numero di campate da aggiungere";
                ButtonBefore.Content = "A sinistra";
                ButtonAfter.Content = "A destra";
            }
            this.cancelButton.Content = "Annulla";
        }

        private int _indexOfInsert;

        #region EVENTI PER LA SELEZIONE
        public delegate void SelectButtonEventHandler(object sender, SelectButtonEventArgs e);

        public event SelectButtonEventHandler SelectButtonChanged;

        /// <summary>
        /// Builds the event arguments only when at least one handler is attached, passing val on as
        /// NuovoValore.
        /// </summary>
        protected virtual void SelectButtonChangedEvent(int val)
        {
            if (SelectButtonChanged != null)
            {
                SelectButtonEventArgs e1 = new SelectButtonEventArgs(val);
                SelectButtonChanged(this, e1);
                e1 = null;
            }
        }

        public class SelectButtonEventArgs : EventArgs
        {
            public int NuovoValore;

            public SelectButtonEventArgs(int val)
            {
                NuovoValore = val;
            }
        }
        #endregion

        #region PROPRIETA'
        /// <summary>
        /// 0 means cancelled or closed without a choice, 1 means left and 2 means right.
        /// </summary>
        public int returnedValue { get; set; }

        public int NumberOfSpan = 1;
        #endregion

        #region EVENTI
        private void ButtonBefore_Click(object sender, RoutedEventArgs e)
        {
            returnedValue = 1;
            this.Close();
        }

        private void ButtonAfter_Click(object sender, RoutedEventArgs e)
        {
            returnedValue = 2;
            this.Close();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            returnedValue = 0;
            this.Close();
        }
        #endregion

        /// <summary>
        /// Shrinks the window to the grid's rendered width and moves Left by half the removed
        /// width, so it stays centred. For example, Width 400 and a grid of 300 give Width 300 and
        /// Left moved 50 to the right.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            double width = (this.Width - GridMain.ActualWidth) / 2;
            this.Width = GridMain.ActualWidth;
            this.Left += width;
        }

        private void DecimalUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A fractional value is rounded to the nearest integer with halves going to even (2.5
            // gives 2), and a null value gives 0.
            NumberOfSpan = Convert.ToInt32(DecimalUpDown1.Value);
        }
    }
}
