/*
 * Shows a dialog that exports the shared model collections to a DXF file, with a chosen quad type
 * and a drawing unit. The export button asks for a target file and deletes any file already there.
 * It then subscribes this window to the progress and ending events on DxfIO and starts
 * DxfIO.SaveDxf. Progress values are rounded to steps of ten before the progress bar is updated on
 * the UI thread. The ending event unsubscribes both handlers and closes the window.
 */
using CommonIDEControls.CustomStandard;
using EventLoggerAndDebug;
using ModelLibrary;
using ModelManagement;
using ResourcesManager;
using System;
using System.Windows;
using System.Windows.Controls;
using UtilityLibrary;

namespace WindowsHistra.IO
{
    /// <summary>
    /// Interaction logic for DxfExportWindow.xaml
    /// </summary>
    public partial class DxfExportWindow : Window
    {
        /// <summary>
        /// Folder given to the save dialog; after a successful dialog it holds the chosen file's
        /// full name instead.
        /// </summary>
        private String _path = "";
        private Collections _collections;
        /// <summary>
        /// Last value handled by UpdateUI; the starting -1 means the first real progress value is
        /// always drawn.
        /// </summary>
        private Double oldValue = -1;
        public DxfExportWindow(ref Collections collections,string _userPath)
        {
            this._collections = collections;
            // Falls back to the user's Personal folder when the given path is not an existing
            // directory.
            if (System.IO.Directory.Exists(_userPath))
            {
                this._path = _userPath;
            }
            else
            {
                this._path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            }
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            this.Title = Software.NameHiStrA + " - DXF export";
            this.Icon = ResourcesManager.ImageHelper.Icon;
            // Drawing unit 1 m: the model's coordinates are written as they are.
            this.UnitsControlDimension.Value = 1;
            // Enum.GetValues lists members ordered by underlying value, and the export casts the
            // selected position back to the enum.
            this.ComboBoxQuadType.ItemsSource = Enum.GetValues(typeof(UtilityLibrary.Tipi.SaveQuadDxfEnum));
            this.ComboBoxQuadType.SelectedIndex = 1;           
        }

        private void ButtonExport_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog saveFile1 = new System.Windows.Forms.SaveFileDialog();
            saveFile1.InitialDirectory = this._path;
            saveFile1.Filter = "DXF Autocad 2000 (*.dxf)|*.dxf|DXF Autocad 2004 (*.dxf)|*.dxf|DXF Autocad 2007 (*.dxf)|*.dxf|DXF Autocad 2010 (*.dxf)|*.dxf";
            saveFile1.FilterIndex = 5;
            saveFile1.RestoreDirectory = true;
            if (saveFile1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this._path = saveFile1.FileName;                
                // Stays true when no file exists or the delete succeeded; the export only starts
                // while it is true.
                Boolean deleteFile = true;
                if (System.IO.File.Exists(_path))
                {
                    try
                    {

                        Logger.Log("Delete file in DxfExportWindow>ButtonExport_Click: " + _path, DebugLevel.WARNING);
                        System.IO.File.Delete(_path);
                    }
                    catch (Exception)
                    {
                        MessageBoxWindow.Show("Unable to delete file in " + _path + " because is used by an other process.", Software.NameHiStrA, MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk, MessageBoxResult.OK, 0, 0);
                        deleteFile = false;
                    }
                }
                if (deleteFile)
                {
                    // Handlers are attached before SaveDxf so that early progress and ending
                    // events reach this window.
                    DxfIO.ProgressAnalysisEvent += new DxfIO.ProgressAnalysisEventHandler(SaveDxfFile_ProgressAnalysisEvent);
                    DxfIO.EndingEvent += new DxfIO.EndingEventHandler(SaveDxfFile_EndingEvent);
                    DxfIO.SaveDxf(this._collections, this._path, new object[] { (UtilityLibrary.Tipi.SaveQuadDxfEnum)this.ComboBoxQuadType.SelectedIndex, UnitsControlDimension.Value, saveFile1.FilterIndex+4 });
                }                
            }
        }

        private void SaveDxfFile_EndingEvent()
        {
            // A new delegate over the same target and method compares equal, so it removes the
            // handler added at export.
            DxfIO.ProgressAnalysisEvent -= new DxfIO.ProgressAnalysisEventHandler(SaveDxfFile_ProgressAnalysisEvent);
            DxfIO.EndingEvent -= new DxfIO.EndingEventHandler(SaveDxfFile_EndingEvent);
            // Invoke runs the close synchronously on the window's UI thread, since the event may
            // come from another thread.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                   delegate ()
                   {
                       this.Close();
                   }));
        }

        delegate void ProgressAnalysisDelegate(double val);
        private void SaveDxfFile_ProgressAnalysisEvent(double val)
        {            
            try
            {
                // BeginInvoke queues the update without waiting, and any exception from queuing is
                // ignored.
                this.Dispatcher.BeginInvoke(new ProgressAnalysisDelegate(UpdateUI), new object[] { val });
            }
            catch (Exception)
            {
            }
        }

        private void UpdateUI(double Value)
        {
            // -1 switches the bar to indeterminate, and storing it in oldValue makes the next real
            // value always redraw.
            if (Value == -1)
            {
                this.progressBar1.IsIndeterminate = true;
                this.progressBar1.UpdateLayout();
            }
            else
            {
                this.progressBar1.IsIndeterminate = false;
                // Rounds to the nearest ten, for example 47 becomes 4.7, then 5, then 50;
                // Math.Round rounds halves to even, so 45 gives 40.
                Value = Value / 10;
                Value = Math.Round(Value, 0);
                Value = Value * 10;
                if (Value != oldValue)
                {
                    this.progressBar1.Value = Value;
                    this.progressBar1.UpdateLayout();
                }
            }
            oldValue = Value;
        }

        private void UnitsControlDimension_UnitSetChanged(object sender, UnitsControl.UnitSetChangedEventArgs e)
        {

        }
    }
}
