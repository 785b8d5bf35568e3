using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ModelLibrary;
using Objects;
using UtilityLibrary;

namespace IDEcontrols.Template
{
    /// <summary>
    /// The interactions between the elements of the model in use: each interface, the two
    /// elements it joins and the resultant forces of its springs (normal, sliding in and out of
    /// plane) in the current state.
    /// </summary>
    public class InteractionsUserControl : Window
    {
        public InteractionsUserControl()
        {
            Title = Software.NameHiStrA + " - Interactions";
            Width = 700;
            Height = 450;
            Collections c = Model.GetIstance().Collections;
            var grid = new DataGrid { IsReadOnly = true, AutoGenerateColumns = true };
            grid.ItemsSource = c.Interfaces.Collection.Values.Select(i => new
            {
                Interface = i.Key,
                Element1 = i.ParentTypeElement1 + " " + i.ParentElementKey1,
                Element2 = i.ParentTypeElement2 + " " + i.ParentElementKey2,
                N = i.GetTrasv().Sum(s => s.F),
                V = i.GetSlid().Sum(s => s.F),
                VOutOfPlane = i.GetSlidOutPlan().Sum(s => s.F)
            }).ToList();
            Content = grid;
        }
    }
}
