/*
 * A WPF dialog that asks how many spans to add or delete, and whether to do it before or after the
 * selected span or from one end. Each button stores a result code in returnedValue and closes the
 * window, so the caller reads returnedValue and NumberOfSpan once the dialog has closed.
 */
using ResourcesManager;
using System;
using System.Windows;

namespace WindowsHistra.Wizard.Bridge
{
    public partial class AddElementBridge : Window
    {
        private int _indexOfInsert;
        public event SelectButtonEventHandler SelectButtonChanged;

        public class SelectButtonEventArgs : EventArgs
        {
            public int NuovoValore;
            public SelectButtonEventArgs(int val)
            {
                NuovoValore = val;
            }
        }
        public delegate void SelectButtonEventHandler(Object sender, SelectButtonEventArgs e);
        /// <summary>
        /// Wraps the value in SelectButtonEventArgs and invokes every attached handler; the null
        /// check skips the call when nobody has subscribed.
        /// </summary>
        protected virtual void SelectButtonChangedEvent(int val)
        {
            if (SelectButtonChanged != null)
            {
                SelectButtonEventArgs myArg = new SelectButtonEventArgs(val);
                SelectButtonChanged(this, myArg);
                myArg = null;
            }
        }

        /// <summary>
        /// Result code: 0 for cancel or an unclicked close, 1 for ButtonBefore and 2 for
        /// ButtonAfter.
        /// </summary>
        public int returnedValue { get; set; }
        /// <summary>
        /// Starts at 1 to match the spinner's initial value, and follows the spinner through
        /// DecimalUpDown_ValueChanged.
        /// </summary>
        public int NumberOfSpan = 1;

        public AddElementBridge()
        {
            InitializeComponent();
            Icon = ImageHelper.Icon;
            _indexOfInsert = 0;
            returnedValue = 0;
        }

        /// <summary>
        /// With no selection only one button stays visible. Delete uses ButtonBefore, giving result
        /// 1, and add uses ButtonAfter, giving result 2, so the caller must read each code by mode.
        /// </summary>
        public AddElementBridge(int index, bool toAdd, bool selected)
        {
            int No_Span = 1;

            InitializeComponent();
            Icon = ImageHelper.Icon;
            _indexOfInsert = index;
            returnedValue = 0;
            DecimalUpDown1.Value = No_Span;

            if (selected)
            {
                if (!toAdd)
                {
                    LabelNumber.Content = "Number of spans to delete";
                    ButtonBefore.Content = "Delete spans before selected one";
                    ButtonAfter.Content = "Delete spans after selected one";
                }
                else
                {
                    LabelNumber.Content = "Number of spans to add";
                    ButtonBefore.Content = "Add spans before selected one";
                    ButtonAfter.Content = "Add spans after selected one";
                }
            }
            else
            {
                if (!toAdd)
                {
                    LabelNumber.Content = "Number of spans to delete";
                    ButtonBefore.Content = "Delete spans from the latest one";
                    ButtonAfter.Visibility = Visibility.Hidden;
                }
                else
                {
                    LabelNumber.Content = "Number of spans to add";
                    ButtonBefore.Visibility = Visibility.Hidden;
                    ButtonAfter.Content = "Add spans after the first one";
                }
            }
        }

        private void ButtonBefore_Click(object sender, RoutedEventArgs e)
        {
            returnedValue = 1;
            Close();
        }

        private void ButtonAfter_Click(object sender, RoutedEventArgs e)
        {
            returnedValue = 2;
            Close();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            returnedValue = 0;
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Shrinks the window to the grid's width and shifts it right by half the difference to
            // keep it centred. For example, Width 400 and grid 300 give a shift of 50.
            Double increaseObserved = (Width - GridMain.ActualWidth) / 2;

            Width = GridMain.ActualWidth;
            Left = Left + increaseObserved;
        }

        private void DecimalUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Convert.ToInt32 rounds a fractional decimal to the nearest integer, with halves
            // going to the even one, and turns a null value into 0.
            NumberOfSpan = Convert.ToInt32(DecimalUpDown1.Value);
        }
    }
}
