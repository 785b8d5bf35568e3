/*
 * Menu handlers for the main window's Edit, Analysis and Response commands, each acting on the XNA
 * control stored in _XNAcontrols.XNAcontrols under _ActiveWindowKey. Edit commands and the
 * response maps do nothing while _suspendEvents is set or when no control is stored under that
 * key. RunAll gets the model ready: it may unlock and save it, then locks it, sets _suspendEvents
 * and opens a solver window whose progress events come back through WindowSolver_IsRunning.
 * Response items go through DrawResponseMap2, which needs a locked model, or DrawResponseMap,
 * which also checks whether stress and strain results were saved. The _analysisIsRunning flag is
 * shared by both paths and lets maps be chosen during a solve.
 */
#region using

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ModelLibrary;
using UtilityLibrary;
using WindowsHistra;
using Microsoft.Xna.Framework.Input;
using EventLoggerAndDebug;
using Tipi = UtilityLibrary.Tipi;


#endregion

namespace WindowsHistra
{
    /// <summary>
    /// MainWindows that contains gui elements such as ribbon and the background of the CoreGame application
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Events Handler

        #region Edit
        /// <summary>
        /// Stretches the active view: calls Stretching on the active control, then SetCurrentLevel
        /// so the control updates for the change. If events are suspended or no control matches
        /// _ActiveWindowKey it returns with no message.
        /// </summary>
        private void Stretch()
        {
            if (_suspendEvents) return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].Stretching();
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].SetCurrentLevel();
            }
        }

        /// <summary>
        /// Menu entry for Stretch; all checks are done inside Stretch.
        /// </summary>
        private void StretchSubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Stretch();
        }

        /// <summary>
        /// Menu entry for Copy; all checks are done inside Copy.
        /// </summary>
        private void CopySubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Copy();
        }

        /// <summary>
        /// Same pattern as Stretch: Copying on the active control, then SetCurrentLevel. Nothing
        /// happens, and no message is shown, while _suspendEvents is set or when the key is
        /// missing.
        /// </summary>
        private void Copy()
        {
            if (_suspendEvents) return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].Copying();
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].SetCurrentLevel();
            }
        }
        #endregion
        #region Analysis

        /// <summary>
        /// Clears the static DefaultValues.SolverDebug before RunAll. The flag stays set after the
        /// call, so this handler and RunAllDebugSolver_Click must each set it explicitly.
        /// </summary>
        private void RunAllSubItem_Click(object sender, RoutedEventArgs e)
        {
            DefaultValues.SolverDebug = false;
            RunAll();
        }
        
        /// <summary>
        /// Same as RunAllSubItem_Click but turns on solver debugging. Because the flag is global,
        /// it stays on until a normal Run All clears it.
        /// </summary>
        private void RunAllDebugSolver_Click(object sender, RoutedEventArgs e)
        {
            DefaultValues.SolverDebug = true;
            RunAll();
        }


        /// <summary>
        /// Starts the analyses for the active model. Order: demo check, migration of older models
        /// (unlock, reset restraints, save), the PrepareSolverWindowOpen gate, saving of unsaved
        /// edits, locking, then opening the solver window. A failure or refusal at any step returns
        /// before the model is locked or _suspendEvents is set.
        /// </summary>
        private void RunAll()
        {
            if (_suspendEvents) return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey)) 
            {
                // In the demo edition the command only shows a message and returns, before any
                // change is made to the model.
                if (Ordering.Version == Tipi.VersionCodeEnum.Demo)
                {
                    MessageBoxWindow.Show("Demo version limitations: command not enabled.", Software.NameHiStrA + " - Demo", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
                // This branch runs when Software.CompareVersion returns true for the fixed
                // threshold and the model's stored version string. It unlocks the model, resets
                // geometry restraints and saves, even if the user did nothing else.
                if (Software.CompareVersion("2021.1.30", model.version)) // Nodal Forces & Stresses
                {
                    // Defaults to true, so an unlocked model goes on without a prompt; only a
                    // locked model asks the user to confirm the unlock.
                    var response = true;
                    if (model.IsLocked)
                        response = MessageBoxWindow.Show("Your model was created by an old version of Histra. It's necessary to unlock this model before to run the analyses. Do you want to proceede?", Software.NameHiStrA, MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes;

                    // If the user declines, the method returns before UnlockModel,
                    // ResetGeometryRestraints and Save, so the model is left as it was.
                    if (!response) return;
                    // Collections is passed by ref, so UnlockModel may replace the collection
                    // object itself, not only change its contents.
                    ModelManagement.ModelOperations.UnlockModel(ref model.Collections);

                    // Restraints are reset after the unlock and before Save, so the saved file
                    // holds the reset state.
                    ModelManagement.ModelOperations.ResetGeometryRestraints();
                    Save();
                }

                
                // Only continues when PrepareSolverWindowOpen returns true; otherwise nothing more
                // happens and no message is shown here. It gets the collections by ref along with
                // the session folder, the results database and the lock flag.
                if (ModelManagement.ModelOperations.PrepareSolverWindowOpen(ref model.Collections, model.PathSessionDir, model.DBresults, model.IsLocked))
                {

                    // silent starts as true, so a locked model or an unmodified one skips saving.
                    // Only an unlocked, modified model is saved, and SaveNow's result decides
                    // whether the run goes on.
                    var silent = true;
                    if (!model.IsLocked && model.IsModified)
                        silent = SaveNow();
                        

                    // A false result from SaveNow stops the run with a warning; the model is not
                    // locked and events stay enabled.
                    if (!silent)
                    {
                        MessageBoxWindow.Show("Unable to run analyses because you have to save this model!", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }


                    // VERY IMPORTANT
                    _suspendEvents = true;
                    // _suspendEvents is set just above and is not cleared in this file. From here
                    // on, Stretch, Copy, RunAll, the thrust-curve items and DrawResponseMap2
                    // return at once. SetLockModel then swaps the lock icon and the response
                    // toolbar.
                    SetLockModel();


                    // The solver gets the active control's model by ref, not the window's model
                    // field, plus the DefaultValues.RunConsole flag and a fixed false.
                    var analysis = new WindowsHistra.WindowAnalyses.WindowSolver(ref _XNAcontrols.XNAcontrols[_ActiveWindowKey].model, DefaultValues.RunConsole, false);
                    // AnalysisIsRunning is forwarded to WindowSolver_IsRunning, which draws
                    // displacements while the solve runs; Closed goes to the active control's own
                    // WindowSolver_Closed handler.
                    analysis.AnalysisIsRunning += new WindowsHistra.WindowAnalyses.WindowSolver.AnalysisIsRunEventHandler(WindowSolver_IsRunning);
                    analysis.Closed += new EventHandler(_XNAcontrols.XNAcontrols[_ActiveWindowKey].WindowSolver_Closed);

                    // Show Window Solver Analysis
                    Show(analysis);
                }
            }
        }

        /// <summary>
        /// Handles progress events from the solver window. The first call sets _analysisIsRunning,
        /// switches the active view to WhiteBlack colouring and clears StopRendering so frames are
        /// drawn. Each call, the first one included, then redraws the displacements of the running
        /// analysis.
        /// </summary>
        private void WindowSolver_IsRunning(string AnalysisName)
        {
            // This guard keeps the colour and rendering setup to a single pass. _analysisIsRunning
            // is not reset in this file, so later events only redraw.
            if (!_analysisIsRunning)
            {
                _analysisIsRunning = true;
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].ColorAs(Tipi.ViewColorElementEnum.WhiteBlack, true);
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].StopRendering = false;


            }
            
            _XNAcontrols.XNAcontrols[_ActiveWindowKey].DrawResponseDisplacementsInAnalysisRunning();
        }

        /// <summary>
        /// Shows the locked state in the UI. The Lock_Unlock path gets the "botton_Lock" geometry
        /// from the third merged resource dictionary, so the order of the merged dictionaries must
        /// keep that entry at index 2. The response toolbar is then disposed and rebuilt in its
        /// solving form.
        /// </summary>
        private void SetLockModel()
        {
            Lock_Unlock.Data = (Geometry)this.Resources.MergedDictionaries[2]["botton_Lock"];

            ToolBarControl.DisposeResponse();
            ToolBarControl.ShowResponseInSolving();
           
        }
        
        #endregion
        #region Response

        /// <summary>
        /// Opens the colour-map editor as a modal dialog. There are no guards, so it works with no
        /// model and during a solve.
        /// </summary>
        private void EditColorMapSubItem_Click(object sender, RoutedEventArgs e)
        {
            var window = new WindowsHistra.Response.WindowColorMapEditing();
            ShowDialog(window);
        }

        /// <summary>
        /// Toggles the global ColorMapResolution flag. The header is set from the new value: true
        /// shows the low-resolution label, false the high-resolution label. UpdatingColorMap(true,
        /// true) then redraws the maps with the new setting.
        /// </summary>
        private void ColorMapResolutionSubItem_Click(object sender, RoutedEventArgs e)
        {
            DefaultValues.ColorMapResolution = !DefaultValues.ColorMapResolution;

            if (DefaultValues.ColorMapResolution)
                ColorMapResolutionSubItem.Header = "Low resolution color maps";
            else
                ColorMapResolutionSubItem.Header = "High resolution color maps";

            UpdatingColorMap(true, true);
        }


        /// <summary>
        /// Frame shear in Y. Like every DrawResponseMap2 item, it is stored as the current response
        /// if a solve is running and drawn only when the active model is locked.
        /// </summary>
        private void FrameVyRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameVY, Tipi.ViewColorElementEnum.FrameResponseVy);
        }

        private void FrameVzRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameVZ, Tipi.ViewColorElementEnum.FrameResponseVz);
        }

        /// <summary>
        /// Shear design values along Y, drawn through DrawResponseMap2 with the matching colour
        /// element.
        /// </summary>
        private void FrameVyRdRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameVRdY, Tipi.ViewColorElementEnum.FrameResponseRdVy);
        }

        private void FrameVzRdRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameVRdZ, Tipi.ViewColorElementEnum.FrameResponseRdVz);
        }

        /// <summary>
        /// Ratio variants of the shear design values. Each response type must be paired with its
        /// own ViewColorElement value, or the map is coloured with the wrong legend.
        /// </summary>
        private void FrameVyRdRatioRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameVRdRatioY, Tipi.ViewColorElementEnum.FrameResponseRdRatioVy);
        }

        private void FrameVzRdRatioRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameVRdRatioZ, Tipi.ViewColorElementEnum.FrameResponseRdRatioVz);
        }


        /// <summary>
        /// Shows thrust curves only on a locked model, that is after an analysis. A dialog built on
        /// the window's model field picks the groups. The curves are turned on after the dialog
        /// closes, whatever the dialog returned.
        /// </summary>
        private void QuadPressureCurveShowSubItem_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents) return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsLocked)
                {
                    var window = new WindowSelectGroupsForThustResponseCurve(model);
                    window.ShowDialog();

                    ModelManagement.ModelDrawer.ShowThrustCurves(true);

                }
                else
                    NotAnalysisExecutedMessage();
            }
            else
                NotModelMessage();
        }

        /// <summary>
        /// Hides thrust curves. It uses the same suspend, key and lock checks as the show command,
        /// so nothing is hidden on an unlocked model; the user gets the no-analysis message
        /// instead.
        /// </summary>
        private void QuadPressureCurveHideSubItem_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents) return;

            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsLocked)
                {
                    ModelManagement.ModelDrawer.ShowThrustCurves(false);
                }
                else
                    NotAnalysisExecutedMessage();
            }
            else
                NotModelMessage();
        }

        /// <summary>
        /// Chord rotation handlers (total, Y, Z and their ratios) all go through DrawResponseMap2
        /// and skip the stored-results check done in DrawResponseMap.
        /// </summary>
        private void FrameChordRotationRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameChordRotation, Tipi.ViewColorElementEnum.FrameResponseChordRot);
        }

        private void FrameChordRotationYRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameChordRotationY, Tipi.ViewColorElementEnum.FrameResponseChordRotY);
        }

        private void FrameChordRotationZRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameChordRotationZ, Tipi.ViewColorElementEnum.FrameResponseChordRotZ);
        }

        private void FrameChordRotationRatioRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameChordRotationRatio, Tipi.ViewColorElementEnum.FrameResponseChordRotRatio);
        }

        private void FrameChordRotationYRatioRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameChordRotationYRatio, Tipi.ViewColorElementEnum.FrameResponseChordRotYRatio);
        }

        private void FrameChordRotationZRatioRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameChordRotationZRatio, Tipi.ViewColorElementEnum.FrameResponseChordRotZRatio);
        }

        /// <summary>
        /// Curvature handlers; FrameCurva, FrameCurvaY and FrameCurvaZ appear in DrawResponseMap's
        /// switch, but this path does not use that switch.
        /// </summary>
        private void FrameCurvRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameCurva, Tipi.ViewColorElementEnum.FrameResponseCurv);
        }

        private void FrameCurvYRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameCurvaY, Tipi.ViewColorElementEnum.FrameResponseCurvY);
        }

        private void FrameCurvZRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameCurvaZ, Tipi.ViewColorElementEnum.FrameResponseCurvZ);
        }

        private void FrameEpsilXRespSubItem_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Internal force and moment maps (N, Mz, My, Mt, M) use the lighter DrawResponseMap2 path.
        /// </summary>
        private void FrameNRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameN, Tipi.ViewColorElementEnum.FrameResponseN);
        }

        private void FrameMzRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameMz, Tipi.ViewColorElementEnum.FrameResponseMz);
        }

        private void FrameMyRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameMy, Tipi.ViewColorElementEnum.FrameResponseMy);
        }

        private void FrameMtRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameMt, Tipi.ViewColorElementEnum.FrameResponseMt);
        }

        private void FrameCurvTRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameCurvaT, Tipi.ViewColorElementEnum.FrameResponseCurvT);
        }

        private void FrameMRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameM, Tipi.ViewColorElementEnum.FrameResponseM);
        }

        /// <summary>
        /// Beta response maps for the X, Y, Z and T components, each with its own colour element.
        /// </summary>
        private void FrameBetaxRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameBetaX, Tipi.ViewColorElementEnum.FrameResponseBetaX);
        }

        private void FrameBetayRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameBetaY, Tipi.ViewColorElementEnum.FrameResponseBetaY);
        }

        private void FrameBetazRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameBetaZ, Tipi.ViewColorElementEnum.FrameResponseBetaZ);
        }

        private void FrameBetatRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.FrameBetaT, Tipi.ViewColorElementEnum.FrameResponseBetaT);
        }

        /// <summary>
        /// Unlike the other response items there is no _suspendEvents guard, so it also runs during
        /// a solve.
        /// </summary>
        private void NodeUpdateRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            // Recomputes node forces on the active model, with no check that results are present;
            // when no window matches the active key the no-model message is shown instead.
            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
                _XNAcontrols.XNAcontrols[_ActiveWindowKey].model.Collections.ComputeForcesOnNodeBeamColumn();
            else
                NotModelMessage();
        }

        /// <summary>
        /// Node stress items: the resistance ratio, the compressive and tensile components in X and
        /// Y, and their ratios, all through DrawResponseMap2.
        /// </summary>
        private void NodeSigmaNcRdRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.NRdRatio, Tipi.ViewColorElementEnum.NResponseRdRatio);
        }

        private void NodeSigmaNcXRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.SigmaNcX, Tipi.ViewColorElementEnum.SigmaNcXResponse);
        }

        private void NodeSigmaNcYRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.SigmaNcY, Tipi.ViewColorElementEnum.SigmaNcYResponse);
        }

        private void NodeSigmaNtRdRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.SigmaNtRdRatio, Tipi.ViewColorElementEnum.SigmaNtResponseRdRatio);
        }

        private void NodeSigmaNtXRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.SigmaNtX, Tipi.ViewColorElementEnum.SigmaNtXResponse);
        }

        private void NodeSigmaNtYRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.SigmaNtY, Tipi.ViewColorElementEnum.SigmaNtYResponse);
        }

        private void NodeSigmaNcX_RatioRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.SigmaNcXRatio, Tipi.ViewColorElementEnum.SigmaNcXResponseRatio);
        }

        private void NodeSigmaNcY_RatioRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.SigmaNcYRatio, Tipi.ViewColorElementEnum.SigmaNcYResponseRatio);
        }

        private void NodeSigmaNtX_RatioRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.SigmaNtXRatio, Tipi.ViewColorElementEnum.SigmaNtXResponseRatio);
        }

        private void NodeSigmaNtY_RatioRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap2(Tipi.ResponseTypeEnum.SigmaNtYRatio, Tipi.ViewColorElementEnum.SigmaNtYResponseRatio);
        }

        /// <summary>
        /// Quad plastic strain maps use DrawResponseMap with init set to true. The view becomes
        /// extruded and thrust curves are hidden before the lock and results checks run.
        /// </summary>
        private void MapQuadStrainPlasticRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(Tipi.ResponseTypeEnum.MapQuadStrainPlastic, Tipi.ViewColorElementEnum.QuadShellStrainPlasticResponse, init: true);
        }

        private void MapQuadRatioStrainPlasticRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(Tipi.ResponseTypeEnum.MapQuadRatioStrainPlastic, Tipi.ViewColorElementEnum.QuadShellRatioStrainPlasticResponse, init: true);
        }


        /// <summary>
        /// Main tensile and compressive stress maps. Like the other DrawResponseMap items, they are
        /// refused with a message when stress results were not saved for the shown step.
        /// </summary>
        private void MainTensileStressRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(Tipi.ResponseTypeEnum.SigmaMainTensileStress, Tipi.ViewColorElementEnum.SigmaMainTensileResponse, init: true);
        }

        private void MainCompressiveStressRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(Tipi.ResponseTypeEnum.SigmaMainCompressionStress, Tipi.ViewColorElementEnum.SigmaMainCompressionResponse, init: true);
        }

        /// <summary>
        /// Global stress components (X, Y, Z, XY, XZ, YZ) and the von Mises map share this handler
        /// pattern.
        /// </summary>
        private void GlobalStressDirXRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(Tipi.ResponseTypeEnum.SigmaGlobalX, Tipi.ViewColorElementEnum.SigmaGlobalResponseX, init: true);
        }

        private void GlobalStressDirYRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(Tipi.ResponseTypeEnum.SigmaGlobalY, Tipi.ViewColorElementEnum.SigmaGlobalResponseY, init: true);
        }

        private void GlobalStressDirZRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(Tipi.ResponseTypeEnum.SigmaGlobalZ, Tipi.ViewColorElementEnum.SigmaGlobalResponseZ, init: true);
        }

        private void VonMisesStressSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(Tipi.ResponseTypeEnum.VonMisesStress, Tipi.ViewColorElementEnum.VonMisesStressResponse, init: true);
        }

        private void GlobalStressDirXYRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(Tipi.ResponseTypeEnum.SigmaGlobalXY, Tipi.ViewColorElementEnum.SigmaGlobalResponseXY, init: true);
        }

        private void GlobalStressDirXZRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(Tipi.ResponseTypeEnum.SigmaGlobalXZ, Tipi.ViewColorElementEnum.SigmaGlobalResponseXZ, init: true);
        }

        private void GlobalStressDirYZRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(Tipi.ResponseTypeEnum.SigmaGlobalYZ, Tipi.ViewColorElementEnum.SigmaGlobalResponseYZ, init: true);
        }

        /// <summary>
        /// Local stress maps along the element's local Y and X directions.
        /// </summary>
        private void LocalStressDirYRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(Tipi.ResponseTypeEnum.SigmaLocalY, Tipi.ViewColorElementEnum.SigmaLocalResponseY, init: true);
        }

        private void LocalStressDirXRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(Tipi.ResponseTypeEnum.SigmaLocalX, Tipi.ViewColorElementEnum.SigmaLocalResponseX, init: true);
        }


        /// <summary>
        /// Draws a map that may need saved stress or strain results. When init is true, the
        /// extruded view is set and thrust curves hidden first, so the view changes even if drawing
        /// is then refused. It checks the window's model field for the lock; DrawResponseMap2
        /// checks the active control's model. It does not test _suspendEvents.
        /// </summary>
        void DrawResponseMap(Tipi.ResponseTypeEnum ResponseType, Tipi.ViewColorElementEnum ViewColorElement, bool init = true)
        {
            if (init)
            {
                ModelManagement.ModelDrawer.SetViewExtruded(Extruded: true);
                ModelManagement.ModelDrawer.ShowThrustCurves(false);
            }


            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (model.IsLocked)
                {
                    // Stays true for any response type the switch does not list, so those types
                    // are always drawn once the model is locked.
                    var saveAllSpringStatus_is_Checked = true;

                    // The long case group ties drawing to the DefaultValues.SaveAllSpringStatus
                    // setting. For example, SigmaGlobalX with that setting off leaves the flag
                    // false, and the step check below decides.
                    switch (ResponseType)
                    {
                        case Tipi.ResponseTypeEnum.FrameVY:
                        case Tipi.ResponseTypeEnum.FrameCurvaY:
                        case Tipi.ResponseTypeEnum.FrameCurvaZ:
                        case Tipi.ResponseTypeEnum.FrameCurva:
                        case Tipi.ResponseTypeEnum.FrameCurvaT:
                        case Tipi.ResponseTypeEnum.FrameN:
                        case Tipi.ResponseTypeEnum.FrameM:
                        case Tipi.ResponseTypeEnum.FrameVZ:
                        case Tipi.ResponseTypeEnum.FrameMt:
                        case Tipi.ResponseTypeEnum.FrameMy:
                        case Tipi.ResponseTypeEnum.FrameMz:
                        case Tipi.ResponseTypeEnum.FrameVRd:
                        case Tipi.ResponseTypeEnum.FrameVRdZ:
                        case Tipi.ResponseTypeEnum.FrameVRdY:
                        case Tipi.ResponseTypeEnum.FrameNRd:
                        case Tipi.ResponseTypeEnum.FrameMyRd:
                        case Tipi.ResponseTypeEnum.FrameMzRd:
                        case Tipi.ResponseTypeEnum.FrameMRd:
                        case Tipi.ResponseTypeEnum.FrameMtRd:
                        case Tipi.ResponseTypeEnum.FrameBetaRd:
                        case Tipi.ResponseTypeEnum.FrameBetaTRd:
                        case Tipi.ResponseTypeEnum.FrameVRdRatio:
                        case Tipi.ResponseTypeEnum.FrameVRdRatioY:
                        case Tipi.ResponseTypeEnum.FrameVRdRatioZ:
                        case Tipi.ResponseTypeEnum.FrameNRdRatio:
                        case Tipi.ResponseTypeEnum.FrameMyRdRatio:
                        case Tipi.ResponseTypeEnum.FrameMzRdRatio:
                        case Tipi.ResponseTypeEnum.FrameMRdRatio:
                        case Tipi.ResponseTypeEnum.FrameMtRdRatio:
                        case Tipi.ResponseTypeEnum.FrameBetaRdRatio:
                        case Tipi.ResponseTypeEnum.FrameBetaTRdRatio:
                        case Tipi.ResponseTypeEnum.FrameVX:
                        case Tipi.ResponseTypeEnum.FrameBetaX:
                        case Tipi.ResponseTypeEnum.FrameBetaY:
                        case Tipi.ResponseTypeEnum.FrameBetaZ:
                        case Tipi.ResponseTypeEnum.FrameBetaT:
                        case Tipi.ResponseTypeEnum.FrameChordRotation:
                        case Tipi.ResponseTypeEnum.FrameChordRotationY:
                        case Tipi.ResponseTypeEnum.FrameChordRotationZ:
                        case Tipi.ResponseTypeEnum.FrameChordRotationRatio:
                        case Tipi.ResponseTypeEnum.FrameChordRotationYRatio:
                        case Tipi.ResponseTypeEnum.FrameChordRotationZRatio:
                        case Tipi.ResponseTypeEnum.N:
                        case Tipi.ResponseTypeEnum.Mz:
                        case Tipi.ResponseTypeEnum.My:
                        case Tipi.ResponseTypeEnum.Mt:
                        case Tipi.ResponseTypeEnum.T:
                        case Tipi.ResponseTypeEnum.Gtheta:
                        case Tipi.ResponseTypeEnum.GtTheta:
                        case Tipi.ResponseTypeEnum.ShearForceY:
                        case Tipi.ResponseTypeEnum.ShearForceZ:
                        case Tipi.ResponseTypeEnum.NRdRatio:
                        case Tipi.ResponseTypeEnum.NRdRatioY:
                        case Tipi.ResponseTypeEnum.NRdRatioZ:
                        case Tipi.ResponseTypeEnum.NtRdRatio:
                        case Tipi.ResponseTypeEnum.NtRdRatioY:
                        case Tipi.ResponseTypeEnum.NtRdRatioZ:
                        case Tipi.ResponseTypeEnum.ResponseFlagNcXRatio:
                        case Tipi.ResponseTypeEnum.ResponseFlagNcYRatio:
                        case Tipi.ResponseTypeEnum.ResponseFlagNtXRatio:
                        case Tipi.ResponseTypeEnum.ResponseFlagNtYRatio:
                        case Tipi.ResponseTypeEnum.SigmaNcX:
                        case Tipi.ResponseTypeEnum.SigmaNcXRatio:
                        case Tipi.ResponseTypeEnum.SigmaNcY:
                        case Tipi.ResponseTypeEnum.SigmaNcY_trace:
                        case Tipi.ResponseTypeEnum.SigmaNcYRatio:
                        case Tipi.ResponseTypeEnum.SigmaNtX:
                        case Tipi.ResponseTypeEnum.SigmaNtXRatio:
                        case Tipi.ResponseTypeEnum.SigmaNtY:
                        case Tipi.ResponseTypeEnum.SigmaNtYRatio:
                        case Tipi.ResponseTypeEnum.SigmaNcRdRatio:
                        case Tipi.ResponseTypeEnum.SigmaNcRdXRatio:
                        case Tipi.ResponseTypeEnum.SigmaNcRdYRatio:
                        case Tipi.ResponseTypeEnum.SigmaNtRdRatio:
                        case Tipi.ResponseTypeEnum.SigmaNtRdXRatio:
                        case Tipi.ResponseTypeEnum.SigmaNtRdYRatio:
                        case Tipi.ResponseTypeEnum.SigmaGlobalX:
                        case Tipi.ResponseTypeEnum.SigmaGlobalY:
                        case Tipi.ResponseTypeEnum.SigmaGlobalZ:
                        case Tipi.ResponseTypeEnum.SigmaGlobalXY:
                        case Tipi.ResponseTypeEnum.SigmaGlobalXZ:
                        case Tipi.ResponseTypeEnum.SigmaGlobalYZ:
                        case Tipi.ResponseTypeEnum.SigmaMainTensileStress:
                        case Tipi.ResponseTypeEnum.SigmaMainCompressionStress:
                        case Tipi.ResponseTypeEnum.SigmaLocalX:
                        case Tipi.ResponseTypeEnum.SigmaLocalY:
                        case Tipi.ResponseTypeEnum.MapLocalStrainDirX:
                        case Tipi.ResponseTypeEnum.MapLocalStrainDirY:
                        case Tipi.ResponseTypeEnum.MapLocalPlasticStrainDirX:
                        case Tipi.ResponseTypeEnum.MapLocalPlasticStrainDirY:
                        case Tipi.ResponseTypeEnum.MapLocalRatioPlasticStrainDirY:
                        case Tipi.ResponseTypeEnum.MapLocalRatioPlasticStrainDirX:
                        case Tipi.ResponseTypeEnum.MapQuadRatioStrainPlastic:
                        case Tipi.ResponseTypeEnum.MapQuadStrainPlastic:
                            saveAllSpringStatus_is_Checked = DefaultValues.SaveAllSpringStatus;
                            break;


                        // These six types fall through with no change, the same result as an
                        // unlisted type: the flag stays true.
                        case Tipi.ResponseTypeEnum.ClusterDamageIndex:
                        case Tipi.ResponseTypeEnum.ClusterDamageIndexShear:
                        case Tipi.ResponseTypeEnum.EventOccurrencesFailure:
                        case Tipi.ResponseTypeEnum.EventOccurrencesLifeSafety:
                        case Tipi.ResponseTypeEnum.EventOccurrencesImmediateOccupancy:
                        case Tipi.ResponseTypeEnum.EventOccurrencesCollapsePrevention:
                            break;
                    }


                    // Draws if a solve is running, if the flag is set, or if the selected
                    // analysis's state for the control's LastResponseCombinationKey has a Step
                    // equal to LastResponseStep. Example: the state's Step is 10; with
                    // LastResponseStep 10 the map is drawn, with 9 the message below is shown.
                    // When GetSelectedAnalysis returns null, only the first two tests can pass.
                    if (_analysisIsRunning || saveAllSpringStatus_is_Checked || ((GetSelectedAnalysis() != null) &&
                               (GetSelectedAnalysis().States[_XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseCombinationKey].Step == _XNAcontrols.XNAcontrols[_ActiveWindowKey].LastResponseStep)))
                    {
                        // The toolbar is switched to this response type before the control draws
                        // the map.
                        UpdateResponseToolBarControl(ResponseType);
                        _XNAcontrols.XNAcontrols[_ActiveWindowKey].DrawResponseMap(ResponseType, ViewColorElement);

                    }
                    else
                    {
                        MessageBoxWindow.Show("Unable to show it because are not available local stress/strain results for the executed analysis. In order to show it please unlock the model and check 'Save all links status' in Model > Advanced Options > Solver.", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
                else
                    NotAnalysisExecutedMessage();
                
            }
            else
                NotModelMessage();
        }

        /// <summary>
        /// Lighter map path with no check on saved results. During a solve the choice is first
        /// stored in ModelDrawer.ResponseType, which happens before the _suspendEvents check
        /// because RunAll sets that flag. Moving the assignment below the return would drop choices
        /// made while the solver window is open. When not suspended, it needs a locked
        /// active-control model.
        /// </summary>
        void DrawResponseMap2(Tipi.ResponseTypeEnum r, Tipi.ViewColorElementEnum v)
        {

            if (_analysisIsRunning)
                ModelManagement.ModelDrawer.ResponseType = r;
            
            if (_suspendEvents) return;


            if (_XNAcontrols.XNAcontrols.ContainsKey(_ActiveWindowKey))
            {
                if (_XNAcontrols.XNAcontrols[_ActiveWindowKey].model.IsLocked)
                {
                    UpdateResponseToolBarControl(r);
                    _XNAcontrols.XNAcontrols[_ActiveWindowKey].DrawResponseMap(r, v);

                }
                else
                    NotAnalysisExecutedMessage();
            }
            else
                NotModelMessage();
        }

        /// <summary>
        /// Local ratio plastic strain maps in Y and X go through DrawResponseMap with init, so they
        /// need the lock and the saved results check.
        /// </summary>
        private void MapLocalRatioPlasticStrainDirYRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(Tipi.ResponseTypeEnum.MapLocalRatioPlasticStrainDirY, Tipi.ViewColorElementEnum.SigmaLocalRatioPlasticStrainResponseY, init: true);
        }

        private void MapLocalRatioPlasticStrainDirXRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(Tipi.ResponseTypeEnum.MapLocalRatioPlasticStrainDirX, Tipi.ViewColorElementEnum.SigmaLocalRatioPlasticStrainResponseX, init: true);
        }

        /// <summary>
        /// Local plastic strain maps in X and Y, handled the same way as the ratio maps above.
        /// </summary>
        private void MapLocalPlasticStrainDirXRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(Tipi.ResponseTypeEnum.MapLocalPlasticStrainDirX, Tipi.ViewColorElementEnum.SigmaLocalPlasticStrainResponseX, init: true);
        }

        private void MapLocalPlasticStrainDirYRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(Tipi.ResponseTypeEnum.MapLocalPlasticStrainDirY, Tipi.ViewColorElementEnum.SigmaLocalPlasticStrainResponseY, init: true);
        }

        /// <summary>
        /// Local strain maps in X and Y. These are the last DrawResponseMap items, and all of them
        /// pass init: true explicitly, which is also the default.
        /// </summary>
        private void MapLocalStrainDirXRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(Tipi.ResponseTypeEnum.MapLocalStrainDirX, Tipi.ViewColorElementEnum.SigmaLocalStrainResponseX, init: true);
        }

        private void MapLocalStrainDirYRespSubItem_Click(object sender, RoutedEventArgs e)
        {
            DrawResponseMap(Tipi.ResponseTypeEnum.MapLocalStrainDirY, Tipi.ViewColorElementEnum.SigmaLocalStrainResponseY, init: true);
        }

        #endregion


        #endregion

    }
}
