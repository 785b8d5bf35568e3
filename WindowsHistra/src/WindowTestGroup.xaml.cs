/*
 * A dialog for testing how two PushOver groups relate. Two grids each list the same groups. When
 * both grids have a selection and the two picks differ,
 * ModelOperations.FindListNodeBetweenTwoGroups returns node ids, which a third grid shows. The
 * second grid's selection handler also deletes from the model every geometry frame whose two end
 * nodes are the same. This happens whenever both grids have a selection, even if they hold the
 * same group. Model changes happen during selection; accept and cancel both only close the window.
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
    /// Logica di interazione per WindowTestGroup.xaml
    /// </summary>
    public partial class WindowTestGroup : Window
    {
        // Private fields
        private Model _model;
        /// <summary>
        /// Two separate lists hold the same groups, so each grid gets its own ItemsSource instance.
        /// </summary>
        private List<GroupObjects> _groupList1 = new List<GroupObjects>();
        private List<GroupObjects> _groupList2 = new List<GroupObjects>();
        /// <summary>
        /// Replaced by a new list on each successful lookup, then rebound through
        /// RefreshBindingNode.
        /// </summary>
        private List<int> _nodeList = new List<int>();

        /// <summary>
        /// The Model reference is stored in _model, and every later operation works on that stored
        /// object.
        /// </summary>
        public WindowTestGroup(ref Model model)
        {
            InitializeComponent();
            _model = model;
            Init();
        }

        #region InitForm
        private void Init()
        {
            Title = Software.NameHiStrA + "Test groups";
            Icon = ImageHelper.Icon;



            // This is a lazy LINQ query, so each of the two loops below re-enumerates it against
            // the templates. The "as" cast yields null for any PushOver template that is not a
            // GroupObjects.
            var groups = _model.Collections.Templates.Where(x => x.Value.PurposeType.Equals(Tipi.PurposeTypeEnum.PushOver)).Select(x => x.Value);

            foreach (var group in groups)
            {
                _groupList1.Add(group as GroupObjects);
            }
            foreach (var group in groups)
            {
                _groupList2.Add(group as GroupObjects);
            }
            RefreshBindingbyGroup1();
            RefreshBindingbyGroup2();
            
        }
        #endregion
        /// <summary>
        /// Setting ItemsSource to null before reassigning forces the grid to reload rows. The same
        /// applies to the two refresh methods below.
        /// </summary>
        private void RefreshBindingbyGroup1()
        {
            gridEditTemplate1.ItemsSource = null;
            gridEditTemplate1.ItemsSource = _groupList1;
        }
        private void RefreshBindingbyGroup2()
        {
            gridEditTemplate2.ItemsSource = null;
            gridEditTemplate2.ItemsSource = _groupList2;
        }

        private void RefreshBindingNode()
        {
            gridEditTemplateNode.ItemsSource = null;
            gridEditTemplateNode.ItemsSource = _nodeList;
        }

        private void bt_cancel_Click(object sender, RoutedEventArgs e) => this.Close();
        private void bt_accept_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// A lookup runs only when both grids have a selection and gp1 != gp2. Picking the same
        /// group in both leaves the previous node list on screen.
        /// </summary>
        private void gridEditTemplate1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.gridEditTemplate1.SelectedItem != null && this.gridEditTemplate2.SelectedItem != null)
            {
                GroupObjects gp1 = this.gridEditTemplate1.SelectedItem as GroupObjects;
                GroupObjects gp2 = this.gridEditTemplate2.SelectedItem as GroupObjects;
                if (gp1 != gp2)
                {
                    // Collections is passed by ref, so the called method can act on the model's
                    // own collection field.
                    _nodeList = ModelManagement.ModelOperations.FindListNodeBetweenTwoGroups(ref _model.Collections, gp1, gp2);
                    RefreshBindingNode();
                }
            }
        }

        /// <summary>
        /// It repeats the lookup done in the first grid's handler, then goes on to delete frames,
        /// which that handler never does.
        /// </summary>
        private void gridEditTemplate2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.gridEditTemplate1.SelectedItem != null && this.gridEditTemplate2.SelectedItem != null)
            {
                GroupObjects gp1 = this.gridEditTemplate1.SelectedItem as GroupObjects;
                GroupObjects gp2 = this.gridEditTemplate2.SelectedItem as GroupObjects;
                if (gp1 != gp2)
                {
                    _nodeList = ModelManagement.ModelOperations.FindListNodeBetweenTwoGroups(ref _model.Collections, gp1, gp2);
                    RefreshBindingNode();
                }

                // The loop walks backwards so deleting an entry never shifts an element it has yet
                // to visit. For example, with Count 5, deleting at i=3 leaves indices 0 to 2 where
                // they were for the next steps.
                for (int i = _model.Collections.GeometryFrames.Count - 1; i >= 0; i--)
                {
                    GeometryFrame gm = _model.Collections.GeometryFrames.Collection.ElementAt(i).Value.GetAs<GeometryFrame>();
                    // A frame whose Node1 equals Node2 starts and ends at the same node and has
                    // zero length, and it is deleted.
                    if (gm.Node1 == gm.Node2)
                    {
                        ModelManagement.GeometryElementsOperations.GeometryFrameOperations.Delete(_model.Collections, gm);
                    }
                }
                    
            }
        }
    }
}
