using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ModelLibrary;
using ModelManagement;
using Objects.Material;
using UtilityLibrary;

namespace WindowsHistra
{
    /// <summary>
    /// The texture image of each material: an image chosen is copied into the Textures folder of
    /// the session and named by the material; the view loads it when it draws the materials'
    /// textures.
    /// </summary>
    public class TexturesEditWindow : Window
    {
        readonly Model _model;
        readonly string _sessionDir;
        readonly ListView _materials = new ListView();

        public TexturesEditWindow(ref Model model, string sessionDir)
        {
            _model = model;
            _sessionDir = sessionDir;
            Title = Software.NameHiStrA + " - Textures";
            Width = 500;
            Height = 400;
            Icon = ResourcesManager.ImageHelper.Icon;
            var view = new GridView();
            view.Columns.Add(new GridViewColumn { Header = "Material", DisplayMemberBinding = new System.Windows.Data.Binding("Name") });
            view.Columns.Add(new GridViewColumn { Header = "Texture", DisplayMemberBinding = new System.Windows.Data.Binding("TextureFileName") });
            _materials.View = view;
            // This list is a snapshot taken when the window opens; materials added later are not
            // listed.
            _materials.ItemsSource = model.Collections.Templates.Values.OfType<MaterialBase>().ToList();
            var choose = new Button { Content = "Choose image...", Margin = new Thickness(3) };
            choose.Click += Choose_Click;
            var clear = new Button { Content = "No texture", Margin = new Thickness(3) };
            clear.Click += Clear_Click;
            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(choose);
            buttons.Children.Add(clear);
            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(_materials);
            Content = panel;
        }

        private void Choose_Click(object sender, RoutedEventArgs e)
        {
            var material = _materials.SelectedItem as MaterialBase;
            if (material == null) return;
            var dialog = new System.Windows.Forms.OpenFileDialog { Filter = "Images (*.png;*.jpg;*.bmp)|*.png;*.jpg;*.bmp" };
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
            string dir = Path.Combine(_sessionDir ?? "", OpenModelOperations.TexturesDir);
            // Creating the folder does nothing when it already exists.
            Directory.CreateDirectory(dir);
            // The name comes from the material key and the source extension, e.g. Material7.png.
            // Choosing a file with another extension leaves the earlier file on disk.
            string name = "Material" + material.Key + Path.GetExtension(dialog.FileName);
            // Overwriting is allowed, so choosing again for the same material replaces that
            // material's file.
            File.Copy(dialog.FileName, Path.Combine(dir, name), true);
            // Only the file name is stored; the view looks for it in the session's Textures
            // folder.
            SetTexture(material, name);
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            var material = _materials.SelectedItem as MaterialBase;
            if (material != null)
                SetTexture(material, "");
        }

        void SetTexture(MaterialBase material, string fileName)
        {
            material.TextureFileName = fileName;
            // Every change marks the model modified, so the change counts as unsaved.
            _model.IsModified = true;
            // Refresh the rows so the Texture column shows the new name.
            _materials.Items.Refresh();
        }
    }
}
