/*
 * Menu handlers on the main window that open result views, reports, tools and help for the model
 * shown in the active 3D control. Every handler that touches the model first looks up
 * `_ActiveWindowKey` in `_XNAcontrols.XNAcontrols`. Result handlers then require the model to be
 * locked, which they treat as proof that an analysis has run. Most detail handlers also need
 * `GetSelectedAnalysis` to return a non-modal analysis, then build a result window from the active
 * control's last response analysis, combination and step and show it only when `CanShow` is true.
 * The static `ModelDrawer` settings and the `_suspendEvents` flag are shared by all handlers.
 */
using IDEcontrols;
using ModelLibrary;
using ModelManagement;
using ModelManagement.ComputationalElementsOperations;
using ResourcesManager;
using Objects;
using Objects.Analyses;
using Objects.Loads;
using Objects.Object;
using SeismicVulnerabiltyLibrary;
using BelleLio;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using WindowsHistra.Reports;
using WindowsHistra.Response;
using WindowsHistra.WindowHelp;

namespace WindowsHistra
{
    public partial class MainWindow
    {
        #region Response events

        /// <summary>
        /// Draws the plain XY undeformed view, then clears the drawer's response type and the
        /// toolbar response panel so that a later redraw doesn't bring the old response back.
        /// </summary>
        void UndeformedOnlySubItem_Click(object sender, RoutedEventArgs e)
        {

            DrawUndeformed(ViewTypeEnum.XY);
            // These two lines run even when no model window is open, because `DrawUndeformed` only
            // shows a message in that case and returns normally.
            ModelDrawer.ResponseType = ResponseTypeEnum.Nothing;
            this.ToolBarControl.DisposeResponse();
        }

        /// <summary>
        /// Thrust curves are hidden before the key check, so they disappear even when no model is
        /// open. With a control present, the toolbar is switched to "no response" before drawing,
        /// and the current level and group are applied afterwards. `ViewColorElement` defaults to
        /// `Nothing`; the report handler below passes `Combination`.
        /// </summary>
        private void DrawUndeformed(ViewTypeEnum ViewType, ViewColorElementEnum ViewColorElement = ViewColorElementEnum.Nothing)
        {
            ModelDrawer.ShowThrustCurves(false);
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                UpdateResponseToolBarControl(ResponseTypeEnum.Nothing);
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].DrawUndeformed(ViewType, ViewColorElement);
                this.SetCurrentLevelAndGroup();
            }
            else
            {
                this.NotModelMessage();
            }
        }

        void DisplacementsRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            this.DrawResponseDisplacements();
        }

        /// <summary>
        /// Draws the displacement response of the active control. A model that isn't locked gets
        /// the "no analysis executed" message instead. The toolbar is updated to `Displacements`
        /// before the control draws, so both show the same response type.
        /// </summary>
        private void DrawResponseDisplacements()
        {
            ModelDrawer.ShowThrustCurves(false);
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsLocked)
                {
                    UpdateResponseToolBarControl(ResponseTypeEnum.Displacements);
                    _XNAcontrols.XNAcontrols[_ActiveWindowKey].DrawResponseDisplacements();
                }
                else
                {
                    NotAnalysisExecutedMessage();
                }
            }
            else
            {
                this.NotModelMessage();
            }
        }


        // ------------
        // map event
        // ------------

        void MapDisplacementsRespAbsoluteSubItem_Click(object sender, RoutedEventArgs e)
        {
            // Each map handler passes a matching response type and colour type to
            // `DrawResponseMap`. The third argument is true for the displacement, quad phase and
            // truss maps below.
            DrawResponseMap(ResponseTypeEnum.DisplacementsAbsolute, ViewColorElementEnum.DisplacementsAbsolute, true);
        }


        void MapDisplacementsRespXSubItem_Click(object sender, RoutedEventArgs e)
        {

            DrawResponseMap(ResponseTypeEnum.DisplacementsX, ViewColorElementEnum.DisplacementsX, true);
        }

        void MapDisplacementsRespYSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(ResponseTypeEnum.DisplacementsY, ViewColorElementEnum.DisplacementsY, true);
        }

        void MapDisplacementsRespZSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(ResponseTypeEnum.DisplacementsZ, ViewColorElementEnum.DisplacementsZ, true);
        }

        void QuadDiagonalPhaseRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            // The quad diagonal map pairs the `DiagonalQuadPhase` response with the generic
            // `Phase` colour type rather than a colour type of its own.
            DrawResponseMap(ResponseTypeEnum.DiagonalQuadPhase, ViewColorElementEnum.Phase, true);
        }
        void TrussStressRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(ResponseTypeEnum.TrussStress, ViewColorElementEnum.TrussStress, true);
        }
        void TrussStrainRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(ResponseTypeEnum.TrussStrain, ViewColorElementEnum.TrussStrain, true);
        }
        void TrussForceRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(ResponseTypeEnum.TrussForce, ViewColorElementEnum.TrussForce, true);
        }
        void TrussDisplRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(ResponseTypeEnum.TrussDisplacement, ViewColorElementEnum.TrussDisplacement, true);
        }
        /// <summary>
        /// Draws no map. It opens the interface detail window with `TrussForce`, so it passes the
        /// same guards as the other detail handlers: suspended events, open model, locked model and
        /// a non-modal analysis.
        /// </summary>
        void TrussSpringRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            InterfaceRespDetailedSubItem_Click(ResponseTypeEnum.TrussForce);
        }

        void InterfaceTransversal1StressRatioRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            // The interface maps, from this handler to the sliding out-of-plane phase handler, all
            // pass false as the third argument to `DrawResponseMap`.
            DrawResponseMap(ResponseTypeEnum.VerificationTransversal1, ViewColorElementEnum.VerificationTransversal1, false);
        }
        void InterfaceTransversal1RespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(ResponseTypeEnum.Transversal1, ViewColorElementEnum.Transversal1, false);
        }
        void InterfaceTransversal2RespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(ResponseTypeEnum.Transversal2, ViewColorElementEnum.Transversal2, false);
        }
        void InterfaceSlidRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(ResponseTypeEnum.Sliding, ViewColorElementEnum.Sliding, false);
        }
        void InterfaceSlidOutOfPlaneRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(ResponseTypeEnum.SlidingOutOfPlane, ViewColorElementEnum.SlidingOutOfPlane, false);
        }
        void InterfaceTransversal1PhaseRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(ResponseTypeEnum.Transversal1Phase, ViewColorElementEnum.Transversal1Phase, false);
        }
        void InterfaceTransversal2PhaseRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(ResponseTypeEnum.Transversal2Phase, ViewColorElementEnum.Transversal2Phase, false);
        }
        void InterfaceSlidPhaseRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(ResponseTypeEnum.SlidingPhase, ViewColorElementEnum.SlidingPhase, false);
        }
        void InterfaceSlidOutOfPlanePhaseRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(ResponseTypeEnum.SlidingOutOfPlanePhase, ViewColorElementEnum.SlidingOutOfPlanePhase, false);
        }

        // -------------
        // detailed event
        // -------------


        void QuadDiagonalRespDetailedSubItem_Click(object sender, RoutedEventArgs e)
        {
            // Opens the interface detail window for `DiagonalQuadPhase` through the shared guard
            // chain in `InterfaceRespDetailedSubItem_Click`.
            InterfaceRespDetailedSubItem_Click(ResponseTypeEnum.DiagonalQuadPhase);
        }

        /// <summary>
        /// Opens the tensor window for the first selected element. Unlike the other detail
        /// handlers, it doesn't call `GetSelectedAnalysis`, so a modal analysis isn't rejected
        /// here. The window receives the active control's collections, session directory, last
        /// response keys and step, and the control itself.
        /// </summary>
        void TensorRespDetailedSubItem_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsLocked)
                {
                    // `sender` must be a `MenuItem`, or the cast throws. `Convert.ToInt32` returns
                    // 0 for a null `Tag` and throws for a `Tag` that can't be converted, so every
                    // menu item wired here carries an integer-like tag.
                    var tag = Convert.ToInt32(((MenuItem)sender).Tag);
                    var resp = new WindowTensorResponse(_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections, _XNAcontrols.XNAcontrols[_ActiveWindowKey].SessionDirPathAbsolute, 
                        _XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseAnalysisKey,
                        _XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseCombinationKey,
                        _XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseStep,
                        _XNAcontrols.XNAcontrols[_ActiveWindowKey], ModelSelector.FirstElementSelected(), tag);
                    // The window is built even when it has nothing to show, and only a true
                    // `CanShow` puts it on screen.
                    if (resp.CanShow)
                    {
                        Show(resp);
                    }
                }
                else
                {
                    this.NotAnalysisExecutedMessage();
                }

            }
            else
            {
                this.NotModelMessage();
            }
        }

        /// <summary>
        /// Picks the analysis the detail windows check against. First choice is the analysis stored
        /// under the active control's `LastResponseAnalysisKey`, looked up in this window's `model`
        /// field rather than in the control's model. If that key is missing, the first entry of the
        /// executed nonlinear analyses is used. For example, with no matching key and two nonlinear
        /// analyses executed, the first one in enumeration order is returned. Null means neither
        /// source had anything.
        /// </summary>
        Analysis GetSelectedAnalysis()
        {

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey) && model.Collections.Analyses.ContainsKey(_XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseAnalysisKey))
            {
                return model.Collections.Analyses[_XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseAnalysisKey];
            }
            // `GetNonLinearAnalysesExecuted` is called again on the next line, so the check and
            // the `First()` each build their own result.
            if (model.Collections.GetNonLinearAnalysesExecuted().Count > 0)
            {
                return model.Collections.GetNonLinearAnalysesExecuted().First().Value;
            }
            return null;
        }

        /// <summary>
        /// Opens the thrust curve window for the group of the first selected element. It uses the
        /// same guards as the interface detail handler: suspended events return silently, then it
        /// checks for a model, a locked model and a non-modal analysis. With no element selected it
        /// returns without any message.
        /// </summary>
        void ThrustRespDetailedSubItem_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsLocked)
                {
                    var selectedAnalysis = this.GetSelectedAnalysis();
                    if (selectedAnalysis != null && selectedAnalysis.AnalysisTypeEnum != TypeAnalysisEnum.MODAL)
                    {
                        // Reads the first selected element and its KeyGroupObjects directly;
                        // nothing is shown when no element is selected.
                        var element = ModelSelector.FirstElementSelected();
                        if (element == null)
                            return;
                        // Group keys are set on the active control's collections before
                        // `element.KeyGroupObjects` is used for the template lookup and passed to
                        // the window.
                        GroupObjectOperations.SetGroupKeys(_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections);
                        if (model.Collections.Templates.ContainsKey(element.KeyGroupObjects))
                        {
                            // The selection is widened to every object of the element's group. The
                            // template under that key must be a `GroupObjects`, or the explicit
                            // cast throws.
                            ModelSelector.SelectObjectsByGroup(model, (GroupObjects)model.Collections.Templates[element.KeyGroupObjects]);
                        }
                        // The curve window reads collections and stored results from this window's
                        // `model` field, combined with the active control's last analysis key,
                        // combination key and step, the group key and the element type.
                        var resp = new WindowThrustCurve(model.Collections, model.DBresults, _XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseAnalysisKey, _XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseCombinationKey, _XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseStep, element.KeyGroupObjects, element.TypeElem);
                        if (resp.CanShow)
                        {
                            Show(resp);
                        }
                    }
                    else
                    {
                        ModalAnalysisSelectedMessage();
                    }
                }
                else
                {
                    this.NotAnalysisExecutedMessage();
                }

            }
            else
            {
                this.NotModelMessage();
            }
        }


        void InterfaceTransversal1RespDetailedSubItem_Click(object sender, RoutedEventArgs e)
        {
            // These four interface detail handlers pass the current `ModelDrawer.ResponseType`,
            // not a fixed type. Each of them opens the interface window for whichever response
            // type is set at click time, whichever of the four items was clicked.
            InterfaceRespDetailedSubItem_Click(ModelDrawer.ResponseType);

        }

        void InterfaceTransversal2RespDetailedSubItem_Click(object sender, RoutedEventArgs e)
        {
            InterfaceRespDetailedSubItem_Click(ModelDrawer.ResponseType);


        }

        void InterfaceSlidRespDetailedSubItem_Click(object sender, RoutedEventArgs e)
        {
            InterfaceRespDetailedSubItem_Click(ModelDrawer.ResponseType);

        }




        void InterfaceSlidOutPlanRespDetailedSubItem_Click(object sender, RoutedEventArgs e)
        {

            InterfaceRespDetailedSubItem_Click(ModelDrawer.ResponseType);

        }

        /// <summary>
        /// Shared guard chain for interface detail windows. It returns silently while events are
        /// suspended, shows the "no model" message when the active key has no control, and shows
        /// the "no analysis executed" message when the control's model isn't locked. It shows the
        /// modal-analysis message when `GetSelectedAnalysis` returns null or a modal analysis. Only
        /// then is the window built from this window's model data, the control's last response keys
        /// and step, and `r`.
        /// </summary>
        private void InterfaceRespDetailedSubItem_Click(ResponseTypeEnum r)
        {
            if (_suspendEvents)
                return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsLocked)
                {
                    var selectedAnalysis = this.GetSelectedAnalysis();
                    // A null analysis takes the same branch as a modal one, so with no executed
                    // analysis found the user sees the modal-analysis message.
                    if (selectedAnalysis != null && selectedAnalysis.AnalysisTypeEnum != TypeAnalysisEnum.MODAL)
                    {
                        var resp = new WindowInterfaceResponse(model.Collections, model.DBresults, _XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseAnalysisKey, _XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseCombinationKey, _XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseStep, r);
                        if (resp.CanShow)
                        {
                            Show(resp);
                        }
                    }
                    else
                    {
                        ModalAnalysisSelectedMessage();
                    }
                }
                else
                {
                    this.NotAnalysisExecutedMessage();
                }

            }
            else
            {
                this.NotModelMessage();
            }
        }

        /// <summary>
        /// Same guards as the interface detail handler. The debug window, however, gets the active
        /// control's collections and session directory with `r`, and no stored results or last
        /// response keys.
        /// </summary>
        private void InterfaceDebugDetailedSubItem_Click(ResponseTypeEnum r)
        {
            if (_suspendEvents)
                return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsLocked)
                {
                    var selectedAnalysis = this.GetSelectedAnalysis();
                    if (selectedAnalysis != null && selectedAnalysis.AnalysisTypeEnum != TypeAnalysisEnum.MODAL)
                    {
                        var resp = new WindowInterfaceDebug(_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections, _XNAcontrols.XNAcontrols[_ActiveWindowKey].SessionDirPathAbsolute, r);

                        if (resp.CanShow)
                        {
                            Show(resp);
                        }
                    }
                    else
                    {
                        ModalAnalysisSelectedMessage();
                    }
                }
                else
                {
                    this.NotAnalysisExecutedMessage();
                }

            }
            else
            {
                this.NotModelMessage();
            }
        }

        /// <summary>
        /// The second parameter is a response type rather than event args, so callers choose which
        /// frame response to show. The guards match the interface detail handler, and the window
        /// gets the same model data and last response keys.
        /// </summary>
        void FrameSpringRespSubItem_Click(object sender, ResponseTypeEnum e)
        {
            if (_suspendEvents)
                return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsLocked)
                {
                    var selectedAnalysis = this.GetSelectedAnalysis();
                    if (selectedAnalysis != null && selectedAnalysis.AnalysisTypeEnum != TypeAnalysisEnum.MODAL)
                    {
                        var resp = new WindowFrameResponse(model.Collections, model.DBresults, _XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseAnalysisKey, _XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseCombinationKey, _XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseStep, e);
                        if (resp.CanShow)
                        {
                            Show(resp);
                        }
                    }
                    else
                    {
                        ModalAnalysisSelectedMessage();
                    }
                }
                else
                {
                    this.NotAnalysisExecutedMessage();
                }

            }
            else
            {
                this.NotModelMessage();
            }
        }

        /// <summary>
        /// Shows the push-over curve for the last response analysis only; no combination key or
        /// step is passed. Guards match the other detail handlers.
        /// </summary>
        void PushOverCurveSubItem_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsLocked)
                {
                    var selectedAnalysis = this.GetSelectedAnalysis();
                    if (selectedAnalysis != null && selectedAnalysis.AnalysisTypeEnum != TypeAnalysisEnum.MODAL)
                    {
                        var resp = new WindowPushOverCurve(model.Collections, model.DBresults, _XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseAnalysisKey, PushOverCurveType.PushOver);
                        if (resp.CanShow)
                        {
                            Show(resp);
                        }
                    }
                    else
                    {
                        ModalAnalysisSelectedMessage();
                    }
                }
                else
                {
                    this.NotAnalysisExecutedMessage();
                }

            }
            else
            {
                this.NotModelMessage();
            }
        }



        /// <summary>
        /// Identical to the push-over handler above except that the curve type is
        /// `PushOverForceNormalized`.
        /// </summary>
        void PushOverCurveCbUSubItem_Click(object sender, RoutedEventArgs e)
        {

            if (_suspendEvents)
                return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsLocked)
                {
                    var selectedAnalysis = this.GetSelectedAnalysis();
                    if (selectedAnalysis != null && selectedAnalysis.AnalysisTypeEnum != TypeAnalysisEnum.MODAL)
                    {
                        var resp = new WindowPushOverCurve(model.Collections, model.DBresults, _XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseAnalysisKey, PushOverCurveType.PushOverForceNormalized);
                        if (resp.CanShow)
                        {
                            Show(resp);
                        }
                    }
                    else
                    {
                        ModalAnalysisSelectedMessage();
                    }
                }
                else
                {
                    this.NotAnalysisExecutedMessage();
                }

            }
            else
            {
                this.NotModelMessage();
            }
        }
        /// <summary>
        /// Same guard chain. The response curve window gets the collections, stored results and
        /// last response analysis key, with no combination or step.
        /// </summary>
        void ResponseCurveCbUSubItem_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsLocked)
                {
                    var selectedAnalysis = this.GetSelectedAnalysis();
                    if (selectedAnalysis != null && selectedAnalysis.AnalysisTypeEnum != TypeAnalysisEnum.MODAL)
                    {

                        var resp = new WindowResponseCurve(model.Collections, model.DBresults, _XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseAnalysisKey);
                        if (resp.CanShow)
                        {
                            Show(resp);
                        }
                    }
                    else
                    {
                        ModalAnalysisSelectedMessage();
                    }
                }
                else
                {
                    this.NotAnalysisExecutedMessage();
                }
            }
            else
            {
                this.NotModelMessage();
            }
        }

        /// <summary>
        /// Checks only for an open model and a locked model. There is no `GetSelectedAnalysis`
        /// call, so the window can open while a modal analysis is the last response.
        /// </summary>
        void ResponseLineeInfluenzeSubItem_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsLocked)
                {
                    var resp = new WindowLineeInfluenza(model.Collections, model.DBresults, _XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseAnalysisKey);
                    if (resp.CanShow)
                    {
                        Show(resp);
                    }
                }
                else
                {
                    this.NotAnalysisExecutedMessage();
                }

            }
            else
            {
                this.NotModelMessage();
            }
        }

        /// <summary>
        /// Doesn't check `_suspendEvents`, and does nothing at all when no model window is open. An
        /// unlocked model and a model with no executed nonlinear static analysis give the same
        /// message. Otherwise the vulnerability window opens as a dialog on this window's model.
        /// </summary>
        void VulnerabilitySubItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (!model.IsLocked)
                {
                    EventLoggerAndDebug.MessageBoxWindow.Show("No analyses executed. Please run analyses.");
                    return;
                }
                if (model.Collections.GetNonLinearStaticAnalysesExecuted().Count == 0)
                {
                    EventLoggerAndDebug.MessageBoxWindow.Show("No analyses executed. Please run analyses.");
                    return;
                }
                SeismicVulnerabilityWindow seismicVulnerabilityWindow = new SeismicVulnerabilityWindow(model);
                ShowDialog(seismicVulnerabilityWindow);
            }
        }


        /// <summary>
        /// Runs four checks in order, each ending with its own message: the model is locked, at
        /// least one modal analysis has executed, at least one executed analysis isn't force
        /// controlled and has "COLLAPSE" in its name, and the first such analysis has at least two
        /// executed states. For example, one collapse analysis with a single executed state stops
        /// at the last check. The window is then shown without a `CanShow` check.
        /// </summary>
        void VelocityCheckSubItem_Click(object sender, RoutedEventArgs e)
        {
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (!model.IsLocked)
                {
                    EventLoggerAndDebug.MessageBoxWindow.Show("No modal analyses executed. Please run a modal analysis.");
                    return;
                }
                if (model.Collections.GetModalAnalysesExecuted().Count == 0)
                {
                    EventLoggerAndDebug.MessageBoxWindow.Show("No modal analyses executed. Please run a modal analysis.");
                    return;
                }

                // The `Contains` match is case-sensitive. The query is lazy, so `Count()` and
                // `ToList()` each run the filter again over the executed analyses.
                var analysesExecuted = model.Collections.GetAnalysesExecuted().Values.Where(x => x.ForceControl == false && x.Name.Contains("COLLAPSE"));
                if (analysesExecuted.Count() == 0)
                {
                    EventLoggerAndDebug.MessageBoxWindow.Show("No Collapse analyses executed. Please run at least 2 Collapse analyses.");
                    return;
                }
                // Only the first matching analysis is checked for executed states; any further
                // matches don't affect the result.
                var firstEx = analysesExecuted.ToList()[0];
                if (firstEx.GetNumExecuteStates() < 2)
                {
                    EventLoggerAndDebug.MessageBoxWindow.Show("Not enough Collapse analyses executed. Please run at least 2 Collapse analyses.");
                    return;
                }
                var resp = new WindowCheckVelocizzazione(model.Collections, model.DBresults, _XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseAnalysisKey);
                Show(resp);
            }
        }


        #endregion

        #region Reports events

        /// <summary>
        /// Opens the report window as a dialog with this window's session directory, user file path
        /// and model. The model doesn't need to be locked.
        /// </summary>
        void WordWindowSubItem_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                ReportLibrary.ReportWindow wordWindow = new ReportLibrary.ReportWindow(model.PathSessionDir, model.UserFilePath, model);
                ShowDialog(wordWindow);
            }
        }

        /// <summary>
        /// Model points are generated before the window opens. The window gets the active control's
        /// paths and model. After the dialog closes, the toolbar and the control are redrawn from
        /// the response type held in `ModelDrawer`.
        /// </summary>
        void ExcelWindowSubItem_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                this.GenerateModelPoints();
                ExcelWindow wordWindow = new ExcelWindow(_XNAcontrols.XNAcontrols[_ActiveWindowKey].SessionDirPathAbsolute, _XNAcontrols.XNAcontrols[_ActiveWindowKey].UserFilePath, _XNAcontrols.XNAcontrols[_ActiveWindowKey].model);
                ShowDialog(wordWindow);
                UpdateResponseToolBarControl(ModelDrawer.ResponseType);
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].Redraw();
            }
        }

        /// <summary>
        /// Prepares a neutral view before the report form opens. It generates model points, draws
        /// the undeformed view in combination colours, clears the response and sets the load
        /// condition view to 0. It also collapses the response and load expanders.
        /// </summary>
        void NewReportWindowSubItem_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                this.GenerateModelPoints();

                DrawUndeformed(ModelDrawer.ViewType, ViewColorElementEnum.Combination);
                ModelDrawer.ResponseType = ResponseTypeEnum.Nothing;
                this.ToolBarControl.ExpanderResponse.IsExpanded = false;

                this.ToolBarControl.SetLoadConditionView(0);
                this.ToolBarControl.ExpanderLoadView.IsExpanded = false;

                var fr = new ReportLibrary2.frmTab2(this.model, _ControlXNA, doGetIcon(), this.ToolBarControl.ResponseControl);
                fr.ShowInTaskbar = false;
                // `ShowDialog` blocks, so the view reset below runs only after the report form
                // closes.
                fr.ShowDialog();
                // After the form closes, the view is reset: both scale factors are zeroed and the
                // response type is cleared. The camera returns to XY centred on the model, and the
                // level is set and auto-zoomed for XY. The combination legend is shown again.
                this.DrawUndeformed(ModelDrawer.ViewType, ViewColorElementEnum.Combination);
                // The model centre is computed after the dialog, so it reflects the model as the
                // report form left it.
                var centerModelVector = this.model.GetCenterModel();
                ModelDrawer.ScaleFactorResponse = 0;
                ModelDrawer.ScaleFactorLoad = 0;
                ModelDrawer.ResponseType = ResponseTypeEnum.Nothing;

                ModelDrawer.Camera.SetView(ViewDirectionEnum.XY, centerModelVector);
                ModelGridOperations.SetCurrentLevel(ViewDirectionEnum.XY);
                _ControlXNA.AutoZoom(ViewDirectionEnum.XY);
                this.ToolBarControl.ExpanderResponse.IsExpanded = false;
                this.ToolBarControl.ShowLegend(model.Collections, ViewColorElementEnum.Combination);
            }
        }

        #endregion

        #region Tools events

        private void Textures_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {

                // The model is passed by `ref`, so an assignment to that parameter inside the
                // texture window's constructor replaces the active control's own `model` field.
                TexturesEditWindow w = new TexturesEditWindow(ref _XNAcontrols.XNAcontrols[_ActiveWindowKey].model, _XNAcontrols.XNAcontrols[_ActiveWindowKey].SessionDirPathAbsolute);
                ShowDialog(w);
            }
        }
        #endregion

        #region Help events


        void UnlockModelSubItem_Click(object sender, RoutedEventArgs e)
        {
            this.UnlockModel(true);
        }

        void SoundSubItem_Click(object sender, RoutedEventArgs e)
        {
            // `IsChecked` is a nullable bool; the cast expects the item to be either checked or
            // unchecked, and a null value would throw. The setting is static, so it applies to the
            // whole application.
            UtilityLibrary.DefaultValues.Sound = (bool)SoundSubItem.IsChecked;
        }

        void UpdateSubItem_Click(object sender, RoutedEventArgs e)
        {
            this.StartUpdate(false);

        }
        void UserManualSubItem_Click(object sender, RoutedEventArgs e)
        {
            HelpOnLine h = new HelpOnLine();
            h.LoadUserManualHistraBridge();
        }

        void UserManualHistraBridgeSubItem_Click(object sender, RoutedEventArgs e)
        {
            // Creates a new `HelpOnLine` instance on each click and opens the manual from it.
            HelpOnLine h = new HelpOnLine();
            h.LoadUserManualHistraBridge();
        }

        void TheoryManualSubItem_Click(object sender, RoutedEventArgs e)
        {
            // The theory manual window is shown without blocking this window.
            Show(new WindowHelp.WindowHelp(HelpContentEnum.theoryManual));
        }

        void infoLicenseSubItem_Click(object sender, RoutedEventArgs e)
        {
            // `_isLicensed()` is evaluated at click time, while the other values come from fields
            // of this window, which is also passed to the info dialog.
            WindowInfo win = new WindowInfo(this._userName, this._updateAllow, this._leaseDate, this._idUser, _isLicensed(), this._updateAllowed, this);
            ShowDialog(win);

        }

        void WebSiteSubItem_Click(object sender, RoutedEventArgs e)
        {
            HelpOnLine h = new HelpOnLine();
            h.LoadWebSite();
        }


        /// <summary>
        /// Rebuilds frame segments for every geometry frame and flags every geometry slab as
        /// modified. Element events are suspended while this runs. It then updates the
        /// computational model, reads the partitioned dat file for the active control's model and
        /// file path, and saves. It indexes `XNAcontrols` directly, with no `ContainsKey` check
        /// first.
        /// </summary>
        void RecoverFileDat_Click(object sender, RoutedEventArgs e)
        {
            Objects.Element.SuspendEvents = true;
            foreach (var item in _XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections.GeometryFrames.Collection.Values)
            {
                ModelManagement.GeometryElementsOperations.GeometryFrameOperations.SetFrameSegments(_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections, item);
            }

            foreach (var item in _XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections.GeometrySlabs.Collection.Values)
            {
                item.IsGeometryModified = true;
            }
            // `SuspendEvents` is a static flag on `Element`, so it is reset before the model
            // update; left true, it would keep element events off everywhere.
            Objects.Element.SuspendEvents = false;

            _UpdateComputationalModelEvent();


            var m = _XNAcontrols.XNAcontrols[_ActiveWindowKey].model;
            var sessionPath = _XNAcontrols.XNAcontrols[_ActiveWindowKey].UserFilePathAndName;
            // Passed unchanged to `ReadFileDatPartition` as its frame limit.
            var maxFrames = 31;
            (new AdapticIO.Helper()).ReadFileDatPartition(m, sessionPath, maxFrames);

            Save();
        }

        /// <summary>
        /// Flags a geometry slab as modified when its slab key list is null or empty, or when any
        /// listed key is missing from the slab collection. For example, keys {3, 7} with only slab
        /// 3 present get flagged on reaching 7. The loop then breaks, since one missing key is
        /// enough. The computational model is updated once, after events are turned back on.
        /// </summary>
        void CheckGeometrySlab_Click(object sender, RoutedEventArgs e)
        {
            var collections = _XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections;

            Objects.Element.SuspendEvents = true;
            foreach (var item in collections.GeometrySlabs.Collection.Values)
            {
                if (item.SlabKeys != null && item.SlabKeys.Count > 0)
                {
                    foreach (var slabKey in item.SlabKeys)
                    {
                        if (!collections.Slabs.Collection.ContainsKey(slabKey))
                        {
                            item.IsGeometryModified = true;
                            break;
                        }
                    }
                }
                else
                {
                    item.IsGeometryModified = true;
                }
            }
            // Reset before the update for the same reason as in the dat recovery handler: the flag
            // is static and shared by all elements.
            Objects.Element.SuspendEvents = false;

            _UpdateComputationalModelEvent();
        }


        private void CreateVideo()
        {


        }

        #endregion


    }
}
