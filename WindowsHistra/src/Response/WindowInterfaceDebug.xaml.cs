/*
 * A WPF debug window that lists, one row per spring, the stiffness, area and hysteretic parameters
 * of the first element in the current direct selection. The constructor picks that element from
 * ModelSelector.CollectionsDirectSelected according to the response type, keeps a clone in _el and
 * sets CanShow to say whether there is anything to show. When the window loads, init writes
 * unit-labelled column headers and the title, then ShowSpringResponse reads the matching spring
 * list from the clone, converts each value to display units and binds the rows to ListView1. The
 * constructor must therefore run with a selection in place before Loaded fires, because init and
 * ShowSpringResponse read _el.
 */
using EventLoggerAndDebug;
using ModelLibrary;
using ModelManagement;
using Objects;
using Objects.Section;
using ResourcesManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Objects.Material;
using System.Collections.ObjectModel;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using UtilityLibrary.Units;
using static UtilityLibrary.Units.UnitsManagement;

namespace WindowsHistra.Response
{
    /// <summary>
    /// Logica di interazione per WindowInterfaceDebug.xaml
    /// </summary>
    public partial class WindowInterfaceDebug : Window
    {
        /// <summary>
        /// True when the constructor found an element whose response data for the requested type is
        /// present. For an Interface this means a non-empty spring list; for a Truss or Quad it is
        /// always true; for a Frame it depends on its section.
        /// </summary>
        public bool CanShow { get => _canShow; set => _canShow = value; }

        private bool _canShow;
        /// <summary>
        /// Set while the window is being built and cleared by Window_Loaded only after init has
        /// finished.
        /// </summary>
        bool _suspendEvents;
        string _pathSessionDir;
        /// <summary>
        /// Unit symbols are read once, when the window is created, and used only for the column
        /// headers. The grid values are converted with UnitSetDefault.ConvertFromBase for the same
        /// dimensions, so each header matches its numbers.
        /// </summary>
        private string unit_len = UnitSetDefault.GetSymbol(DimensionalFigureEnum.l);
        private string unit_len2 = UnitSetDefault.GetSymbol(DimensionalFigureEnum.L);
        private string unit_force = UnitSetDefault.GetSymbol(DimensionalFigureEnum.F);
        private string unit_forcePerLen = UnitSetDefault.GetSymbol(DimensionalFigureEnum.F_specific);
        private string unit_sigma = UnitSetDefault.GetSymbol(DimensionalFigureEnum.Rf);

        Collections _collections;
        ResponseTypeEnum _responseType;
        System.Drawing.Color ColorUnselected = System.Drawing.Color.Black;
        System.Drawing.Color ColorSelected = System.Drawing.Color.Red;
        /// <summary>
        /// Clone of the selected element that init and ShowSpringResponse work on, so their calls
        /// act on the copy rather than on the selection.
        /// </summary>
        ComputationalElement _el;
        /// <summary>
        /// Rows rebuilt by each ShowSpringResponse call and used as the ListView source.
        /// </summary>
        List <SpringDebugGridItem> myItems;


        /// <summary>
        /// Only the first element of the matching selected collection is used. If nothing matches,
        /// el stays null, none of the type checks below succeed, and the "no element is selected"
        /// warning is shown.
        /// </summary>
        public WindowInterfaceDebug(Collections collections, string PathSessionDir, ResponseTypeEnum ResponseType)
        {
            // Stays true until Window_Loaded has run init.
            _suspendEvents = true;
            this._collections = collections;
            this._pathSessionDir = PathSessionDir;
            this._responseType = ResponseType;
            object el = null;
            // Response types not listed here, such as FS_ types other than those shown, leave el
            // null.
            switch (ResponseType)
            {
                case ResponseTypeEnum.FS_Slope:
                case ResponseTypeEnum.FS_Uplift:
                case ResponseTypeEnum.FS_Wedge:
                    {
                        el = ModelSelector.CollectionsDirectSelected.Frames.Collection.FirstOrDefault().Value;
                    }
                    break;
                case ResponseTypeEnum.PosDisplacement:
                case ResponseTypeEnum.StrainEnergy:
                    {
                        el = ModelSelector.CollectionsDirectSelected.Quads.Collection.FirstOrDefault().Value;
                    }
                    break;
                case ResponseTypeEnum.Force_Trasv_1:
                case ResponseTypeEnum.Force_Trasv_2:
                case ResponseTypeEnum.Force_SlidOutPlan:
                case ResponseTypeEnum.Force_Slid:
                case ResponseTypeEnum.Strength_Force_Trasv_1:
                case ResponseTypeEnum.Strength_Force_Trasv_2:
                case ResponseTypeEnum.Strength_Force_Slid:
                case ResponseTypeEnum.Strength_Force_SlidOutPlan:
                case ResponseTypeEnum.Displ_Trasv_1:
                case ResponseTypeEnum.Displ_Trasv_2:
                case ResponseTypeEnum.Displ_Slid:
                case ResponseTypeEnum.Displ_SlidOutPlan:
                    {
                        // Interface responses look at ordinary interfaces first and fall back to
                        // InterfaceMF only when the first lookup gives no element.
                        el = ModelSelector.CollectionsDirectSelected.Interfaces.Collection.FirstOrDefault().Value;
                        if (el == null)
                        {
                            el = ModelSelector.CollectionsDirectSelected.InterfacesMF.Collection.FirstOrDefault().Value;
                        }
                    }
                    break;
                case ResponseTypeEnum.Ductility_N_structure:
                case ResponseTypeEnum.Ductility_NS_structure:
                case ResponseTypeEnum.Ductility_N:
                case ResponseTypeEnum.Ductility_NS:
                    {
                        el = ModelSelector.CollectionsDirectSelected.Truss.Collection.FirstOrDefault().Value;
                    }
                    break;
            }
            // Interface and InterfaceMF start with CanShow false and turn it on only when the
            // spring list for the response type is non-null and holds at least one spring.
            if (el is Interface)
            {
                CanShow = false;
                Interface int1 = el as Interface;
                _el = int1.Clone<ComputationalElement>();
                switch (_responseType)
                {
                    case ResponseTypeEnum.Force_Trasv_1:
                    case ResponseTypeEnum.Strength_Force_Trasv_1:
                        {
                            if (int1.Trasv_1 != null)
                            {
                                if (int1.Trasv_1.Count > 0)
                                {
                                    this.CanShow = true;
                                }
                            }
                        }
                        break;
                    case ResponseTypeEnum.Force_Trasv_2:
                    case ResponseTypeEnum.Strength_Force_Trasv_2:
                        {
                            if (int1.Trasv_2 != null)
                            {
                                if (int1.Trasv_2.Count > 0)
                                {
                                    this.CanShow = true;
                                }
                            }
                        }
                        break;
                    case ResponseTypeEnum.Force_Slid:
                    case ResponseTypeEnum.Strength_Force_Slid:
                        {
                            if (int1.Slid != null)
                            {
                                if (int1.Slid.Count > 0)
                                {
                                    this.CanShow = true;
                                }
                            }
                        }
                        break;
                    case ResponseTypeEnum.Force_SlidOutPlan:
                    case ResponseTypeEnum.Strength_Force_SlidOutPlan:
                        {
                            if (int1.SlidOutPlan != null)
                            {
                                if (int1.SlidOutPlan.Count > 0)
                                {
                                    this.CanShow = true;
                                }
                            }
                        }
                        break;
                    // An unsupported type leaves CanShow false, so the "no response is available"
                    // warning below is shown as well, giving two messages.
                    default:
                        {
                            MessageBoxWindow.Show("Unable to show response because responseType " + _responseType.ToString() + " is not available", UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
                        }
                        break;
                }

                if (!CanShow)
                {
                    MessageBoxWindow.Show("Unable to show response because no response is available.", UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
                }
            }
            else if (el is InterfaceMF)
            {
                CanShow = false;
                InterfaceMF int1 = el as InterfaceMF;
                _el = int1.Clone<InterfaceMF>();
                switch (_responseType)
                {
                    case ResponseTypeEnum.Force_Trasv_1:
                        {
                            if (int1.Trasv != null)
                            {
                                if (int1.Trasv.Count > 0)
                                {
                                    this.CanShow = true;
                                }
                            }
                        }
                        break;
                    case ResponseTypeEnum.Force_Slid:
                        {
                            if (int1.Slid != null)
                            {
                                if (int1.Slid.Count > 0)
                                {
                                    this.CanShow = true;
                                }
                            }
                        }
                        break;
                    case ResponseTypeEnum.Force_SlidOutPlan:
                        {
                            if (int1.SlidOutPlan != null)
                            {
                                if (int1.SlidOutPlan.Count > 0)
                                {
                                    this.CanShow = true;
                                }
                            }
                        }
                        break;
                    default:
                        {
                            MessageBoxWindow.Show("Unable to show response because responseType " + _responseType.ToString() + " is not available", UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
                        }
                        break;
                }

                if (!CanShow)
                {
                    MessageBoxWindow.Show("Unable to show response because no response is available.", UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
                }
            }
            else
            {
                // A Truss and a Quad are always shown, whatever response type picked them.
                if (el is Truss)
                {
                    Truss truss = el as Truss;
                    _el = truss.Clone<Truss>();
                    CanShow = true;
                }
                else if (el is Frame)
                {
                    Frame fr = el as Frame;
                    _el = fr.Clone<Frame>();
                    Objects.Section.FrameSection sec;
                    // Only the first section key of the frame is checked. The frame is shown only
                    // when that section is a PlasticFrameSection; otherwise CanShow keeps its
                    // false default with no message.
                    sec = _collections.FrameSections.Get(fr.SectionKeys.First());
                    if (sec is PlasticFrameSection)
                    {
                        this.CanShow = true;
                    }
                }
                else if (el is Quad)
                {
                    CanShow = true;
                    Quad qua = el as Quad;
                    _el = qua.Clone<Quad>();
                }
                else
                {
                    MessageBoxWindow.Show("Unable to show response because no element is selected.", UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
                }
            }
            // InitializeComponent runs after the selection logic even when CanShow is false, so
            // the window object is always fully built.
            this.InitializeComponent();
            this.Icon = ResourcesManager.ImageHelper.Icon;
        }

        /// <summary>
        /// Called from Window_Loaded. The switch sets the title and calls the interface getter for
        /// the response direction before the grid is filled. Any type not listed, such as
        /// PosDisplacement, the Trasv_2 and Displ_ types, or the FS_ types, hits the default
        /// branch, which warns, closes the window and returns before ShowSpringResponse runs.
        /// </summary>
        private void init()
        {
            // Headers carry the unit symbols captured in the fields; for example, with force in kN
            // and length in m the stiffness column would read "K [kN/m]" if that is the F_specific
            // symbol.
            ColumnK.Header = "K [" + unit_forcePerLen + "]";
            ColumnArea.Header = "A [" + unit_len2 + "]";
            ColumnFo.Header = "Fo [" + unit_force + "]";
            ColumnUr0.Header = "Ur0 [" + unit_len + "]";
            ColumnUr1.Header = "Ur1 [" + unit_len + "]";
            ColumnFy0.Header = "Fy0 [" + unit_force + "]";
            ColumnFy1.Header = "Fy1 [" + unit_force + "]";


            switch (_responseType)
            {
                case ResponseTypeEnum.StrainEnergy:
                    {
                        Title = "Quad " + _el.Key.ToString();
                    }
                    break;
                case ResponseTypeEnum.Ductility_N_structure:
                case ResponseTypeEnum.Ductility_NS_structure:
                case ResponseTypeEnum.Ductility_N:
                case ResponseTypeEnum.Ductility_NS:
                    {
                        Title = "Truss " + _el.Key.ToString();
                    }
                    break;
                case ResponseTypeEnum.Force_Trasv_1:
                case ResponseTypeEnum.Strength_Force_Trasv_1:
                    {
                        Title = "Interface " + _el.Key.ToString() + " - Transv";
                        // The Get call is made on _el, the clone, before ShowSpringResponse reads
                        // the spring lists from it.
                        _el.GetTrasv();
                    }
                    break;
                case ResponseTypeEnum.Force_Slid:
                case ResponseTypeEnum.Strength_Force_Slid:
                    {
                        _el.GetSlid();
                        Title = "Interface " + _el.Key.ToString() + " - Slid";
                    }
                    break;
                case ResponseTypeEnum.Force_SlidOutPlan:
                case ResponseTypeEnum.Strength_Force_SlidOutPlan:
                    {
                        _el.GetSlidOutPlan();
                        Title = "Interface " + _el.Key.ToString() + " - SlidOutOfPlan";
                    }
                    break;
                default:
                    {
                        MessageBoxWindow.Show("Unable to show response because responseType " + _responseType.ToString() + " is not available", UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
                        // Closing here and returning prevents ShowSpringResponse from running on
                        // an unsupported type.
                        this.Close();
                        return;
                    }
            }

            ShowSpringResponse();
            // The window is made visible only after the grid has been filled.
            this.Visibility = Visibility.Visible;
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Code per l'evento Loaded
            init();
            // Events are re-enabled only after init, so changes made while building the grid
            // happen with _suspendEvents still true.
            _suspendEvents = false;
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        /// <summary>
        /// Picks the spring list for _responseType from the clone in _el, builds one
        /// SpringDebugGridItem per spring and binds them to ListView1. If no case matches or _el is
        /// not of the expected type, l_springs stays null; the Count access then throws, and the
        /// catch block logs the exception without binding new rows.
        /// </summary>
        private void ShowSpringResponse()
        {
            try
            {
                List<Spring> l_springs = null;
                bool thereisres = false;
                switch (_responseType)
                {
                    // Strength on the first transverse direction also looks for a Restraint
                    // parent. The first parent is tried before the second. If that restraint's
                    // material key is in Templates, its Ko, Ka and Kp are computed and thereisres
                    // reveals the Fo column.
                    case ResponseTypeEnum.Strength_Force_Trasv_1:
                        {
                            if (_el is Interface)
                            {
                                Interface int1 = (_el as Interface).GetAs<Interface>();
                                l_springs = int1.Trasv_1;
                                Restraint res = null;
                                if (int1.ParentTypeElement1 == (ElementTypeEnum.Restraint))
                                {
                                    res = _collections.Restraints.Get(int1.ParentElementKey1).GetAs<Restraint>();
                                }
                                else if (int1.ParentTypeElement2 == (ElementTypeEnum.Restraint))
                                {
                                    res = _collections.Restraints.Get(int1.ParentElementKey2).GetAs<Restraint>();
                                }
                                if (res != null)
                                {
                                    if (_collections.Templates.ContainsKey(res.MaterialKey))
                                    {
                                        GeotecnicalMaterial mat = _collections.Templates[res.MaterialKey] as GeotecnicalMaterial;
                                        mat.GetKo();
                                        mat.GetKa();
                                        mat.GetKp();
                                        thereisres = true;
                                    }
                                }
                            }


                        }
                        break;
                    case ResponseTypeEnum.Force_Trasv_1:
                        {
                            if (_el is Interface)
                            {
                                l_springs = (_el as Interface).GetAs<Interface>().Trasv_1;
                            }
                        }
                        break;
                    case ResponseTypeEnum.Force_Trasv_2:
                    case ResponseTypeEnum.Strength_Force_Trasv_2:
                        {
                            if (_el is Interface)
                            {
                                l_springs = (_el as Interface).GetAs<Interface>().Trasv_2;
                            }
                        }
                        break;
                    case ResponseTypeEnum.Force_Slid:
                    case ResponseTypeEnum.Strength_Force_Slid:
                        {
                            if (_el is Interface)
                            {
                                l_springs = (_el as Interface).GetAs<Interface>().Slid;
                            }
                        }
                        break;
                    case ResponseTypeEnum.Force_SlidOutPlan:
                    case ResponseTypeEnum.Strength_Force_SlidOutPlan:
                        {
                            if (_el is Interface)
                            {
                                l_springs = (_el as Interface).GetAs<Interface>().SlidOutPlan;
                            }
                        }
                        break;
                    case ResponseTypeEnum.Ductility_N:
                    case ResponseTypeEnum.Ductility_NS:
                    case ResponseTypeEnum.Ductility_N_structure:
                    case ResponseTypeEnum.Ductility_NS_structure:
                        {
                            if (_el is Truss)
                            {
                                Truss trs = (_el as Truss).GetAs<Truss>();
                                // A truss or quad has a single spring, wrapped in a one-item list
                                // so the same loop handles it.
                                l_springs = new List<Spring>() { trs.Spring };
                            }
                        }
                        break;
                    case ResponseTypeEnum.PosDisplacement:
                    case ResponseTypeEnum.StrainEnergy:
                        {
                            if (_el is Quad)
                            {
                                Quad trs = (_el as Quad).GetAs<Quad>();
                                l_springs = new List<Spring>() { trs.Spring };
                            }
                        }
                        break;
                }

                // Width 0 hides the Fo column. It is widened to 80 only in the
                // Strength_Force_Trasv_1 case with a restraint material, the only place thereisres
                // becomes true.
                ColumnFo.Width = 0;
                if (thereisres)
                {
                    ColumnFo.Width = 80;
                }

                // These values are declared outside the loop and are reset for each spring, so a
                // spring that is not a SpringHysteretic shows zero for Fo, Fy and Ur.
                float k = 0;
                float ur0 =  0;
                float ur1 =  0;
                float fy0 =  0;
                float fy1 =  0;
                float Fo = 0;
                float area =  0;
                myItems = new List<SpringDebugGridItem>();
                for (int i = 0; i < l_springs.Count; i++)
                {
                    Spring sp = l_springs[i];
                    // Each spring starts at zero, so a plain Spring leaves Fo, Fy and Ur at zero
                    // while K and A are still filled.
                    ur0 = ur1 = fy0 = fy1 = Fo = 0;
                    {
                        // Values are stored in base units and converted to the default display set
                        // per dimension. K uses force per length, area uses L, F0 and Fy use
                        // force, and Ur uses length l.
                        k = UnitSetDefault.ConvertFromBase(System.Convert.ToSingle(sp.K), DimensionalFigureEnum.F_specific);
                        area = UnitSetDefault.ConvertFromBase(System.Convert.ToSingle(sp.Area), DimensionalFigureEnum.L);
                        // Only hysteretic springs carry F0 and the Fy and Ur pairs. Indices 0 and
                        // 1 are read, so both arrays need at least two entries.
                        if (sp is SpringHysteretic istance)
                        {
                            Fo = UnitSetDefault.ConvertFromBase(System.Convert.ToSingle(istance.F0), DimensionalFigureEnum.F);
                            fy0 = UnitSetDefault.ConvertFromBase(System.Convert.ToSingle(istance.Fy[0]), DimensionalFigureEnum.F);
                            fy1 = UnitSetDefault.ConvertFromBase(System.Convert.ToSingle(istance.Fy[1]), DimensionalFigureEnum.F);
                            ur0 = UnitSetDefault.ConvertFromBase(System.Convert.ToSingle(istance.Ur[0]), DimensionalFigureEnum.l);
                            ur1 = UnitSetDefault.ConvertFromBase(System.Convert.ToSingle(istance.Ur[1]), DimensionalFigureEnum.l);
                        }
                        
                    }
                    // Id is the position of the spring in its list (0, 1, 2 …), not a model key.
                    // All values are turned into text with float.ToString in the current culture.
                    SpringDebugGridItem item = new SpringDebugGridItem()
                    {
                        Id = i.ToString(),
                        Type = sp.Type.ToString(),
                        A = area.ToString(),
                        K = k.ToString(),
                        Fo = Fo.ToString(),
                        Fy0 = fy0.ToString(),
                        Fy1 = fy1.ToString(),
                        Ur0 = ur0.ToString(),
                        Ur1 = ur1.ToString()
                    };
                    myItems.Add(item);
                }

                // Clearing ItemsSource first drops the previous binding before the new rows are
                // attached.
                ListView1.ItemsSource = null;
                ListView1.ItemsSource = myItems;
            }
            catch (Exception ex)
            {
                // Any failure while building the rows, including a null spring list, is logged at
                // Error level and the window stays open.
                Logger.Log(ex, DebugLevel.Error);
            }
        }


    }
}
namespace WindowsHistra.Response
{
    /// <summary>
    /// Row model for the spring grid. Each property holds already formatted text for one column, so
    /// display units and number format are fixed when ShowSpringResponse builds the row.
    /// </summary>
    public class SpringDebugGridItem
    {
        /// <summary>
        /// Position of the spring in the element's list, as text.
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// Spring type name, taken from sp.Type.
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// Stiffness converted to display force-per-length units.
        /// </summary>
        public string K { get; set; }
        /// <summary>
        /// First entry of the hysteretic Ur array in display length units, or zero for a plain
        /// Spring.
        /// </summary>
        public string Ur0 { get; set; }
        public string Ur1 { get; set; }
        /// <summary>
        /// First entry of the hysteretic Fy array in display force units, or zero for a plain
        /// Spring.
        /// </summary>
        public string Fy0 { get; set; }
        public string Fy1 { get; set; }
        /// <summary>
        /// Spring area in display area units.
        /// </summary>
        public string A { get; set; }
        /// <summary>
        /// Hysteretic F0 in display force units; its column is visible only when ShowSpringResponse
        /// widens it.
        /// </summary>
        public string Fo { get; set; }

    }
}
