/*
 * A dialog that lists the model's templates whose purpose is PushOver as groups. On accept, it
 * adds the selected groups to the static list ModelDrawer.groupsForDrawingPressureCurves, which
 * lives beyond this window. The grid's source is built once, in the constructor. Accept adds a
 * group only if the list does not already hold it, so confirming the same choice twice leaves one
 * copy. Cancel closes without touching the shared list.
 */
using Google.Apis.Auth.OAuth2;
using Google.Cloud.Translation.V2;
using ModelLibrary;
using ModelManagement;
using Objects;
using Objects.Object;
using Objects.Template;
using ResourcesManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Mail;
using System.Numerics;
using System.Reflection.Emit;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using UtilityLibrary;
using Application = System.Windows.Application;
using DataTable = System.Data.DataTable;
using Label = System.Windows.Controls.Label;
using ListBox = System.Windows.Controls.ListBox;
using Point = System.Windows.Point;
using Tipi = UtilityLibrary.Tipi;

namespace WindowsHistra
{
    /// <summary>
    /// Logica di interazione per WindowSelectGroupsForThustResponseCurve.xaml
    /// </summary>
    public partial class WindowSelectGroupsForThustResponseCurve : Window
    {
        // Private fields
        private Model _model;
        /// <summary>
        /// Filled once from the model and bound to gridEditTemplate.
        /// </summary>
        private List<GroupObjects> _groupList = new List<GroupObjects>();

        // Selection type
        private Tipi.SelectionByEnum _sel;
        
        
        
        
        public WindowSelectGroupsForThustResponseCurve(Model model)
        {
            InitializeComponent();
            Icon = ResourcesManager.ImageHelper.Icon;
            _model = model;
            this.Title = Software.NameHiStrA + "Select group for drawing thrust response curve";

            // The "as" cast yields null rather than throwing for any PushOver template that is not
            // a GroupObjects.
            foreach (var group in _model.Collections.Templates.Where(x => x.Value.PurposeType.Equals(Tipi.PurposeTypeEnum.PushOver)).Select(x => x.Value as GroupObjects))
            {
                _groupList.Add(group);
            }

            RefreshBindingbyGroup();
        }

        private void RefreshBindingbyGroup()
        {
            // Clearing ItemsSource first makes the grid re-read the list. Assigning the same list
            // instance again would not refresh the rows.
            this.gridEditTemplate.ItemsSource = null;
            this.gridEditTemplate.ItemsSource = _groupList;
        }



        private void bt_cancel_Click(object sender, RoutedEventArgs e) => this.Close();
        private void bt_accept_Click(object sender, RoutedEventArgs e)
        {
            // Groups are added only when at least one row is selected and _sel equals Group.
            // Otherwise accept just closes.
            if(gridEditTemplate.SelectedItems.Count != 0 && _sel == Tipi.SelectionByEnum.Group)
            {
                foreach(GroupObjects item in gridEditTemplate.SelectedItems)
                {
                    // Contains relies on GroupObjects equality, so re-selecting a group that is
                    // already listed adds nothing.
                    if (!ModelManagement.ModelDrawer.groupsForDrawingPressureCurves.Contains(item))
                    {
                        ModelManagement.ModelDrawer.groupsForDrawingPressureCurves.Add(item);
                    }
                    
                }
            }
            this.Close();
        }
    }
}
