/*
 * Menu and window event handlers for the main window: the language items switch the language and
 * reapply it to the window and toolbar, other items read or write the XML document, show a
 * character count or a translation, open a dialog, draw a response map, or compute the eigenvalues
 * of a fixed symmetric matrix.
 */
using IDEcontrols.Template;
using System.Windows;
using System.Windows.Controls;
using WindowsHistra.Language;
using Matrix = Microsoft.Xna.Framework.Matrix;

namespace WindowsHistra {
    public partial class MainWindow : Window {
        #region Xaml Callbacks

        private void WriteXMLSubItem_Click(object sender, RoutedEventArgs e) {
            XMLdocManager xMLdocManager1 = new XMLdocManager();
            xMLdocManager1.WriteXMLdoc();
        }

        private void EnglishLangSubItem_Click(object sender, RoutedEventArgs e) {
            LanguageManager.Language.SetLanguage("en");
            // Reapplies the newly selected language to the window and its toolbar, then reads the
            // XML document again.
            InitDictionary();
        }

        private void ItalianLangSubItem_Click(object sender, RoutedEventArgs e) {
            LanguageManager.Language.SetLanguage("it");
            InitDictionary();
        }

        private void ReadXMLSubItem_Click(object sender, RoutedEventArgs e) {
            int nChars = LanguageManager.Language.ReadAllChars();
            // The message is a localized text followed directly by the character count.
            EventLoggerAndDebug.MessageBoxWindow.Show(LanguageManager.Language.GetMsg(@"WindowsHistra$MainWindow", @"Msg0089", @"Text", @"Messages") + nChars.ToString(), "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information, System.Windows.MessageBoxResult.OK, 0d, 0d);
        }

        private void TranslationSubItem_Click(object sender, RoutedEventArgs e) {
            Translator tr = new Translator();
            MessageBox.Show(tr.Translate("Hello", "it", "en"));
        }

        private void InitDictionary() {
            // The window's Name is set to its class name before InitWindow receives the window.
            this.Name = this.GetType().Name;
            LanguageManager.Language.InitWindow(this);
            // The toolbar is skipped when it is null.
            if (this.ToolBarControl != null) LanguageManager.Language.InitWindow(this.ToolBarControl);

            XMLdocManager doc = new XMLdocManager();
            doc.ReadXMLdoc();
        }

        private void TensioniPrincipali_Click(object sender, RoutedEventArgs e) {
            Matrix m = new Matrix();
            // The matrix starts all zeros; diagonal values and off-diagonal terms are set, then
            // mirrored below so the upper 3x3 block is symmetric.
            m.M11 = -0.040f; m.M22 = -0.040f; m.M33 = -0.064f;
            m.M12 = 0f; m.M13 = 0.020f;   m.M23 = 0.020f;
            m.M21 = m.M12; m.M31 = m.M13; m.M32 = m.M23;
            // Setting M44 to 1 makes the fourth row and column that of an identity matrix.
            m.M44 = 1;

            float[] vEig;
            UtilityLibrary.Matematics.Operations.GetEigenvalues(m, out vEig);

        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // While dontRun is true, any visibility change minimizes the window; otherwise it
            // restores Normal.
            this.WindowState = dontRun ? System.Windows.WindowState.Minimized : System.Windows.WindowState.Normal;
        }

        private void InteractionSubMenuItem_Click(object sender, RoutedEventArgs e) {
            InteractionsUserControl window = new InteractionsUserControl();
            window.ShowDialog();

        }

        private void QuadDiagonalSigmaRespSubItem_Click(object sender, RoutedEventArgs e) {
            DrawResponseMap(UtilityLibrary.Tipi.ResponseTypeEnum.QuadDiagonalCombination, UtilityLibrary.Tipi.ViewColorElementEnum.Sigma, true);
        }

        #endregion
    }
}
