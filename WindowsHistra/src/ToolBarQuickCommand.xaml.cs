/*
 * A WPF user control that turns left-button clicks on toolbar images into one shared event that
 * carries a quick-command value: Undo, Redo, NewModel, Open, Save or SaveAs. Every handler follows
 * the same path: it checks for subscribers, builds a fresh args object, stores its command and
 * raises the event with the control as sender. The control performs none of the commands itself.
 * The subscriber reads the value and acts on it.
 */
using IDEcontrols;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UtilityLibrary;
using Tipi = UtilityLibrary.Tipi;

namespace WindowsHistra
{
    /// <summary>
    /// Interaction logic for ToolBarQuickCommand.xaml
    /// </summary>
    public partial class ToolBarQuickCommand : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Payload of the shared event: it holds only the chosen command, and the handlers set it
        /// after construction.
        /// </summary>
        public class AttachedToolBarQuickCommandEventArgs : EventArgs
        {
            public Tipi.QuickCommandEnum ComandoVeloce { get;  set; }
            public AttachedToolBarQuickCommandEventArgs()
            {
            }
        }

        /// <summary>
        /// Subscribers get the control as sender and switch on ComandoVeloce to decide what to run.
        /// </summary>
        public delegate void AttachedToolBarQuickCommand(object sender, AttachedToolBarQuickCommandEventArgs e);
        public event AttachedToolBarQuickCommand AttachedToolBarQuickCommandEvent;

        public ToolBarQuickCommand()
        {
            InitializeComponent();
        }


        /// <summary>
        /// If no one has subscribed, the null check skips the click silently. Invoking a null
        /// delegate would throw NullReferenceException.
        /// </summary>
        private void imageUndo_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.AttachedToolBarQuickCommandEvent != null)
            {
                AttachedToolBarQuickCommandEventArgs args = new AttachedToolBarQuickCommandEventArgs();
                args.ComandoVeloce = Tipi.QuickCommandEnum.Undo;
                AttachedToolBarQuickCommandEvent(this, args);
            }
        }

        /// <summary>
        /// Same pattern as the undo handler, but it reports Redo.
        /// </summary>
        private void ImageRedo_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.AttachedToolBarQuickCommandEvent != null)
            {
                AttachedToolBarQuickCommandEventArgs args = new AttachedToolBarQuickCommandEventArgs();
                args.ComandoVeloce = Tipi.QuickCommandEnum.Redo;
                AttachedToolBarQuickCommandEvent(this, args);
            }
        }

        /// <summary>
        /// Same pattern, reporting NewModel. Its signature takes MouseButtonEventArgs, so it is
        /// wired to a mouse-down event and not to a button Click.
        /// </summary>
        private void NewModel_Click(object sender, MouseButtonEventArgs e)
        {
            if (this.AttachedToolBarQuickCommandEvent != null)
            {
                AttachedToolBarQuickCommandEventArgs args = new AttachedToolBarQuickCommandEventArgs();
                args.ComandoVeloce = Tipi.QuickCommandEnum.NewModel;
                AttachedToolBarQuickCommandEvent(this, args);
            }
        }


        /// <summary>
        /// Same pattern, reporting Open.
        /// </summary>
        private void OpeneModel_Click(object sender, MouseButtonEventArgs e)
        {
            if (this.AttachedToolBarQuickCommandEvent != null)
            {
                AttachedToolBarQuickCommandEventArgs args = new AttachedToolBarQuickCommandEventArgs();
                args.ComandoVeloce = Tipi.QuickCommandEnum.Open;
                AttachedToolBarQuickCommandEvent(this, args);
            }
        }

        /// <summary>
        /// Same pattern, reporting Save.
        /// </summary>
        private void SaveModel_Click(object sender, MouseButtonEventArgs e)
        {
            if (this.AttachedToolBarQuickCommandEvent != null)
            {
                AttachedToolBarQuickCommandEventArgs args = new AttachedToolBarQuickCommandEventArgs();
                args.ComandoVeloce = Tipi.QuickCommandEnum.Save;
                AttachedToolBarQuickCommandEvent(this, args);
            }
        }
        /// <summary>
        /// Same pattern, reporting SaveAs.
        /// </summary>
        private void SaveAsModel_Click(object sender, MouseButtonEventArgs e)
        {
            if (this.AttachedToolBarQuickCommandEvent != null)
            {
                AttachedToolBarQuickCommandEventArgs args = new AttachedToolBarQuickCommandEventArgs();
                args.ComandoVeloce = Tipi.QuickCommandEnum.SaveAs;
                AttachedToolBarQuickCommandEvent(this, args);
            }
        }
    }

}
