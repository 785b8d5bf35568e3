using System.Windows;
using System.Windows.Controls;
using CommonObjectManagement;
using EventLoggerAndDebug;
using ModelLibrary;
using ModelManagement.ComputationalElementsOperations;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using WindowsHistra.Load;
using WindowsHistra.WindowAnalyses;
using WindowsHistra.WindowDebug;
using WindowsHistra.WindowModel;

namespace WindowsHistra
{
    /// <summary>
    /// The members of MainWindow that no piece holds: the model of the active view, the draw
    /// commands of the menus and toolbar, and the definition windows of loads and analyses.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The model of the active view; null while no model is open.
        /// </summary>
        private Model model
        {
            get { return _XNAcontrols != null && _XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey) ? _XNAcontrols.XNAcontrols[_ActiveWindowKey].model : null; }
        }

        private string PathSessionDir
        {
            get { return model.PathSessionDir; }
        }

        /// <summary>
        /// Puts the active view in a drawing mode: the next points picked in the view define the
        /// element.
        /// </summary>
        private void SetModeOfUse(ModeOfUseEnum modeOfUse)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (model.IsLocked)
                {
                    UnlockModel(true);
                    if (model.IsLocked) return;
                }
                _userControl.ModeOfUse = modeOfUse;
                UpdateElementSelected(modeOfUse);
                UpdateStatusBar(modeOfUse, ModelManagement.ModelDrawer.ResponseType);
            }
            else
                NotModelMessage();
        }

        private void ModeOfUseSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SetModeOfUse((ModeOfUseEnum)((FrameworkElement)sender).Tag);
        }

        /// <summary>
        /// Opens the detail window of the response type in the item's Tag for the selected
        /// element, as a double click on the view does for the response shown.
        /// </summary>
        private void ResponseDetailedSubItem_Click(object sender, RoutedEventArgs e)
        {
            _ControlXNA_ResponseEvent(sender, (ResponseTypeEnum)((FrameworkElement)sender).Tag);
        }

        /// <summary>
        /// Opens the editor of the templates of the purpose in the item's Tag (springs, load
        /// templates), those the property panel gives to the selected elements.
        /// </summary>
        private void DefineTemplatesSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            DefineTemplates((PurposeTypeEnum)((FrameworkElement)sender).Tag);
        }

        private void DrawGeometryPanelBy2Point()
        {
            SetModeOfUse(ModeOfUseEnum.DRAW_GEOMETRY_BY_TWO_POINTS);
        }

        private void DrawGeometryFrameBy1Point()
        {
            SetModeOfUse(ModeOfUseEnum.DRAW_GEOMETRY_1_POINT);
        }

        private void DrawGeometryFrameBy2Points()
        {
            SetModeOfUse(ModeOfUseEnum.DRAW_GEOMETRY_BY_TWO_POINTS2);
        }

        private void DrawLineRestraintBy2Points()
        {
            SetModeOfUse(ModeOfUseEnum.DRAW_TO_LINE_RESTRAINT);
        }

        private void DrawOpeningBy2Point()
        {
            SetModeOfUse(ModeOfUseEnum.DRAW_OPENING_SURFACE_BY_3_POINT);
        }

        private void DrawBarrelVaultBy4PointSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SetModeOfUse(ModeOfUseEnum.DRAW_SURFACE_BARREL_VAULT_BY_3_POINT);
        }

        private void ArchBy2PointsSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SetModeOfUse(ModeOfUseEnum.DRAW_ARCH);
        }

        private void DrawTrussSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SetModeOfUse(ModeOfUseEnum.DRAW_TRUSS);
        }

        private void DrawFiberByBrushSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SetModeOfUse(ModeOfUseEnum.DRAW_FIBER_BY_BRUSH);
        }

        private void DefineLoadConditions()
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (ShowDialog(new LoadConditionWindow(model, PathSessionDir)) == true)
                {
                    model.IsModified = true;
                    LoadTemplateManager.UpdateLoadCombinations(model.Collections);
                    UpdateLoadToolBarControl();
                }
            }
            else
                NotModelMessage();
        }

        private void DefineLoadCombinations()
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (ShowDialog(new LoadCombinationWindow(model, PathSessionDir)) == true)
                {
                    model.IsModified = true;
                    UpdateLoadToolBarControl();
                }
            }
            else
                NotModelMessage();
        }

        private void DefineAnalysis()
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (ShowDialog(new WindowAnalysesDefinition(model.Collections, PathSessionDir, model.IsLocked)) == true)
                    model.IsModified = true;
            }
            else
                NotModelMessage();
        }

        private void DefineLoadConditionsSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            DefineLoadConditions();
        }

        private void DefineLoadCombinationsSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            DefineLoadCombinations();
        }

        private void DefineAnalysisSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            DefineAnalysis();
        }

        private void SchemaSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            DefineTemplates(PurposeTypeEnum.Schema);
        }

        private void SchemaCombinationAssignmentSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (ShowDialog(new SchemaCombinationWindow(model)) == true)
                {
                    model.IsModified = true;
                    LoadTemplateManager.UpdateLoadCombinations(model.Collections);
                }
            }
            else
                NotModelMessage();
        }

        private void DefineBridge2SubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (ShowDialog(new WindowBridge2GeometryDefinition(model)) == true && !model.IsLocked)
                {
                    model.IsModified = true;
                    _UpdateComputationalModelEvent();
                    UpdateLoadToolBarControl();
                }
            }
            else
                NotModelMessage();
        }

        private void DebugInitWindowSubItem_Click(object sender, RoutedEventArgs e)
        {
            ShowDialog(new DebugInitWindow());
        }

        private void FiberFrameSectionSubItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
                ShowDialog(new WindowFiberFrameSection(model.Collections));
            else
                NotModelMessage();
        }

        /// <summary>
        /// Brings the model points of every analysis up to date with the model, as the analyses
        /// window does, before reports read them.
        /// </summary>
        private void GenerateModelPoints()
        {
            foreach (var analysis in model.Collections.Analyses.Values)
            {
                ModelPointOperations.UpdateAnalysis(model.Collections, analysis);
                ModelPointOperations.UpdateMasterPointAnalysis(model.Collections, analysis);
            }
        }

        /// <summary>
        /// The report window asks for the pictures of the model: the active view is drawn again so
        /// that it shows the current state when captured.
        /// </summary>
        private void CaptureFigures()
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].Redraw();
        }
    }
}
