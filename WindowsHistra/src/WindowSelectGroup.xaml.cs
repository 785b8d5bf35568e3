/*
 * Shows the model's templates of one kind (groups, materials or loads) in a grid and, on accept,
 * selects in the model the objects tied to each chosen row. The constructor stores the model and
 * mode, then runs exactly one Init method, which fills that mode's list and binds it to the grid.
 * The interface options stay visible only in material mode. Accept reads the grid's selected rows,
 * calls the matching ModelSelector method for each, and closes the window; Cancel closes without
 * selecting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using UtilityLibrary;
using ModelLibrary;
using ModelManagement;
using Objects.Object;
using Objects.Material;
using Objects;
using UtilityLibrary.Tipi;
using Objects.Template;
using Objects.Loads;

namespace WindowsHistra
{
    public partial class WindowSelectGroup : Window
    {
        #region fields
        Model _model = null;
        List<GroupObjects> _groupList = new List<GroupObjects>();
        List<MaterialBase> _MaterialList = new List<MaterialBase>();
        List<LoadTemplate> _loadList = new List<LoadTemplate>();
        /// <summary>
        /// Fixed at construction; decides which list is bound and which branch of the accept
        /// handler runs.
        /// </summary>
        SelectionByEnum _sel;
        #endregion


        #region constructor
        public WindowSelectGroup(ref ModelLibrary.Model model, SelectionByEnum sel)
        {
            InitializeComponent();
            this.Icon = ResourcesManager.ImageHelper.Icon;
            _model = model;
            _sel = sel;
            switch (sel)
            {
                case SelectionByEnum.Group:
                    InitByGroup();
                    break;
                case SelectionByEnum.Material:
                    InitByMaterial();
                    break;
                case SelectionByEnum.Loads:
                    InitByLoads();
                    break;
                // Any other mode leaves the grid unbound, so accept finds nothing to act on.
                default:
                    break;
            }
        }
        #endregion

        private void InitByGroup()
        {
            this.Title = Software.NameHiStrA + "Select by group";
            // Interface checkboxes only affect material selection, so they are hidden here.
            BorderInterfaces.Visibility = Visibility.Collapsed;
            // Keeps only templates whose purpose type is Group, taking the dictionary values.
            foreach (TemplateBase i in _model.Collections.Templates.Where(x => x.Value.PurposeType.Equals(PurposeTypeEnum.Group)).Select(x => x.Value).ToList())
            {
                _groupList.Add(i as GroupObjects);
            }
            RefreshBindingbyGroup();
        }
        private void InitByMaterial()
        {
            this.Title = Software.NameHiStrA + "Select by Material";
            // Gathers templates for every purpose type that PurposeTypeManager groups under
            // Material, one type at a time.
            foreach (var p in PurposeTypeManager.GetPurposeTypeGroup(PurposeTypeEnum.Material, true))
            {
                foreach (TemplateBase i in _model.Collections.Templates.Where(x => x.Value.PurposeType.Equals(p)).Select(x => x.Value).ToList())
                {
                    _MaterialList.Add(i as MaterialBase);
                }
            }
            RefreshBindingbyMaterial();
        }
        private void InitByLoads()
        {
            this.Title = Software.NameHiStrA + "Select by Load";
            BorderInterfaces.Visibility = Visibility.Collapsed;
            // Same gathering as for materials, over the purpose types grouped under Load.
            foreach (var p in PurposeTypeManager.GetPurposeTypeGroup(PurposeTypeEnum.Load, true))
            {
                foreach (TemplateBase i in _model.Collections.Templates.Where(x => x.Value.PurposeType.Equals(p)).Select(x => x.Value).ToList())
                {
                    _loadList.Add(i as LoadTemplate);
                }
            }
            RefreshBindingbyLoad();
        }
        private void RefreshBindingbyGroup()
        {
            // Clearing the source first makes the grid rebind even when the same list instance is
            // assigned again.
            gridEditTemplate.ItemsSource = null;
            gridEditTemplate.ItemsSource = _groupList;
        }
        private void RefreshBindingbyMaterial()
        {
            gridEditTemplate.ItemsSource = null;
            gridEditTemplate.ItemsSource = _MaterialList;
        }
        private void RefreshBindingbyLoad()
        {
            gridEditTemplate.ItemsSource = null;
            gridEditTemplate.ItemsSource = _loadList;
        }

        private void bt_cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void bt_accept_Click(object sender, RoutedEventArgs e)
        {
            // Each branch needs both a non-empty selection and its own mode, so at most one runs;
            // with no rows selected the window just closes.
            if (gridEditTemplate.SelectedItems.Count != 0 && _sel.Equals(SelectionByEnum.Group))
            {

                foreach (GroupObjects g in gridEditTemplate.SelectedItems)
                {
                    ModelSelector.SelectObjectsByGroup(_model, g);
                }
            }
            if (gridEditTemplate.SelectedItems.Count != 0 && _sel.Equals(SelectionByEnum.Material))
            {
                // Keys of all chosen materials are collected so interfaces can be selected across
                // them in one call after the loop.
                List<int> materialKeys = new List<int>();
                foreach (MaterialBase g in gridEditTemplate.SelectedItems)
                {
                    materialKeys.Add(g.GetKey());
                    ModelSelector.SelectObjectsByMaterial(_model.Collections, g.GetKey());
                }
                // Interfaces are selected only when either box is ticked; the Both box's state is
                // the flag passed, so false here means only One was ticked.
                if (CheckBoxInterfaceBoth.IsChecked == true || CheckBoxInterfaceOne.IsChecked == true)
                {
                    ModelSelector.SelectInterfaces(_model.Collections, materialKeys, (bool)CheckBoxInterfaceBoth.IsChecked);
                }
                
            }
            if (gridEditTemplate.SelectedItems.Count != 0 && _sel.Equals(SelectionByEnum.Loads))
            {
                foreach (LoadTemplate g in gridEditTemplate.SelectedItems)
                {
                    // Loads are matched by the template's Key property rather than GetKey().
                    ModelSelector.SelectObjectsByLoads(_model.Collections, g.Key);
                }
            }
            this.Close();
        }

        private void CheckBoxInterfaceBoth_Click(object sender, RoutedEventArgs e)
        {
        }

        private void CheckBoxInterfaceOne_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
