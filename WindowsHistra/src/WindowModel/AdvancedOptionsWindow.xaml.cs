/*
 * Shows the program's global analysis and meshing settings for editing, and writes them back when
 * OK is pressed. The constructor keeps the model's collections and lock state. Init then copies
 * the current values from the static settings holders (DefaultValues, the mesher classes, Logger,
 * Operations, Software) into the controls, and makes the meshing inputs read-only when the model
 * is locked. Each meshing control's change handler only raises a dirty flag for its family of
 * objects. Update writes the general settings back every time, and for each dirty family pushes
 * the new values into the mesher defaults and into every non-customized object of that family.
 * Cancel closes without calling Update, so nothing is written.
 */
using CommonIDEControls.CustomStandard;
using System;
using System.Windows;
using System.Windows.Controls;
using ModelLibrary;
using Objects;
using EventLoggerAndDebug;
using UtilityLibrary;
using ModelManagement.Mesher;
using UtilityLibrary.Tipi;
using UtilityLibrary.Matematics;

namespace WindowsHistra.WindowModel
{
    /// <summary>
    /// Logica di interazione per AdvancedOptionsWindow.xaml
    /// </summary>
    public partial class AdvancedOptionsWindow : System.Windows.Window
    {
        /// <summary>
        /// Read once in the constructor; only Init uses it, to decide whether the meshing inputs
        /// are read-only.
        /// </summary>
        private bool _modelIsLocked;

        /// <summary>
        /// Dirty flags, one per family; each starts false and is set by that family's ValueChanged
        /// handlers. Update reads them to choose which mesher defaults and object groups to
        /// rewrite. They are not reset afterwards, and the window closes right after Update.
        /// </summary>
        private bool _arcIsModified;
        private bool _geometryPanelIsModified;
        private bool _interfaceIsModified;
        private bool _domeIsModified;
        private bool _drumIsModified;
        private bool _vaultIsModified;
        /// <summary>
        /// Kept so Update can walk the object groups; the model itself is not stored.
        /// </summary>
        private Collections _collections;

        /// <summary>
        /// Collections and IsLocked are read before InitializeComponent, so the lock state is ready
        /// when Init runs. Init must come after InitializeComponent because it uses the named
        /// controls that call creates.
        /// </summary>
        public AdvancedOptionsWindow(ref ModelLibrary.Model model)
        {
            this._collections = model.Collections;
            _modelIsLocked = model.IsLocked;
            InitializeComponent();
            Init();
        }        

        private void Init()
        {
            this.Title = Software.NameHiStrA + " - Advanced Options";
            this.Icon = ResourcesManager.ImageHelper.Icon;
            
            // Tolerances and the geo-link option stay editable even on a locked model, and Update
            // writes them back whether or not they changed.
            unitsControlToleranceNode.Value = DefaultValues.ToleranceNode;
            unitsControlTolerancePlane.Value = DefaultValues.TolerancePlane;
            disableGeoLinksOnLoadingLateralEarthPressure.IsChecked = Model.GetIstance().DisableGeoLinksOnLoadingLateralEarthPressure;    

            // Wall meshing inputs are read from the WallMesher statics; Update later copies them
            // back there and into the geometry panels.
            unitsControlWallA.Value = WallMesher.a;
            unitsControlWallMaxSlope.Value = WallMesher.PendenzaMax;
            unitsControlWallQuadLengthMax.Value = WallMesher.QuadLengthMax;

            // On a locked model the meshing parameters are shown but cannot be edited; every
            // meshing family below follows the same pattern.
            unitsControlWallA.IsReadOnly = _modelIsLocked;
            unitsControlWallMaxSlope.IsReadOnly = _modelIsLocked;
            unitsControlWallQuadLengthMax.IsReadOnly = _modelIsLocked;

            unitsControlArchMaxLen.Value = ModelManagement.ArcoMesher.QuadLengthMax;
            unitsControlArchMin.Value = ModelManagement.ArcoMesher.QuadNumMin;

            unitsControlArchMaxLen.IsReadOnly = _modelIsLocked;
            unitsControlArchMin.IsReadOnly = _modelIsLocked;

            unitsControlVaultMaxLen.Value = VaultMesher.QuadLengthMax;
            unitsControlVaultQuadNumMin1.Value = VaultMesher.QuadNumMin1;
            unitsControlVaultQuadNumMin2.Value = VaultMesher.QuadNumMin2;

            unitsControlVaultMaxLen.IsReadOnly = _modelIsLocked;
            unitsControlVaultQuadNumMin1.IsReadOnly = _modelIsLocked;
            unitsControlVaultQuadNumMin2.IsReadOnly = _modelIsLocked;

            unitsControlDrumMaxLength.Value = DrumMesher.QuadLengthMax;
            unitsControlDrumMinVert.Value = DrumMesher.QuadNumMinVertical;
            unitsControlDrumMinHor.Value = DrumMesher.QuadNumMinHorizontal;

            unitsControlDrumMaxLength.IsReadOnly = _modelIsLocked;
            unitsControlDrumMinVert.IsReadOnly = _modelIsLocked;
            unitsControlDrumMinHor.IsReadOnly = _modelIsLocked;
            
            unitsControlDomeMaxLen.Value = DomeMesher.QuadLengthMax;
            unitsControlDomeMinVert.Value = DomeMesher.QuadNumMinVertical;
            unitsControlDomeMinHor.Value = DomeMesher.QuadNumMinHorizontal;
            
            unitsControlDomeMaxLen.IsReadOnly = _modelIsLocked;
            unitsControlDomeMinVert.IsReadOnly = _modelIsLocked;
            unitsControlDomeMinHor.IsReadOnly = _modelIsLocked;
            
            // InterfaceImax is converted to float for the control; Update assigns the control's
            // value back directly.
            unitsControlInterfaceImax.Value = Convert.ToSingle( DefaultValues.InterfaceImax);
            unitsControlInterfaceNrow.Value = DefaultValues.InterfaceNrow;
            
            unitsControlInterfaceImax.IsReadOnly = _modelIsLocked;
            unitsControlInterfaceNrow.IsReadOnly = _modelIsLocked;

            checkBoxSolverSaveAllSpringStatus.IsChecked = DefaultValues.SaveAllSpringStatus;
            checkBoxWriteLogFile.IsChecked = Logger.WriteLogFile;            
            checkBoxShowGraphError.IsChecked = DefaultValues.ShowGraphError;
            checkBoxShowGraphErrorDof.IsChecked = DefaultValues.ShowGraphErrorDof;

            // Only the two MKL solvers map to list positions 0 and 1. Any other Software.Solver
            // value leaves the selection as InitializeComponent set it. This mapping must stay in
            // step with the switch at the end of Update.
            switch (Software.Solver)
            {   
                case SolverEnum.MKL32:
                    ComboboxSolver.SelectedIndex = 0;
                    break;
                    
                case SolverEnum.MKL64:
                    ComboboxSolver.SelectedIndex = 1;
                    break;
            }

            // When Ordering.S64 is false the user cannot change the solver. Update still reads the
            // index, so Software.Solver is rewritten with the value Init selected.
            if (!Ordering.S64)
            {
                ComboboxSolver.IsEnabled = false;
            }

            checkBoxUseParallelSolver.IsChecked = DefaultValues.SolverParallel;            

            // If MassMatrixType is neither value, no radio button is checked, and Update then
            // stores CONSISTENT through its else branch.
            switch (DefaultValues.MassMatrixType)
            {    
                case MassMatrixTypeEnum.LUMPED:
                    RadioButtonLumpedMassMatrix.IsChecked = true;
                    break;

                case MassMatrixTypeEnum.CONSISTENT :
                    RadioButtonConsistentMassMatrix.IsChecked = true;
                    break;
            }

            unitsControlGravityAcceleration.Value = Operations.g;

            // These five tabs are hidden at the end of Init; controls on them stay part of the
            // window and are still read by Update wherever referenced.
            tabItem1.Visibility = System.Windows.Visibility.Collapsed;
            tabItem2.Visibility = System.Windows.Visibility.Collapsed;
            tabItem3.Visibility = System.Windows.Visibility.Collapsed;
            tabItem4.Visibility = System.Windows.Visibility.Collapsed;
            tabItemArch.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Every meshing ValueChanged handler only sets its family's flag; no value is read until
        /// Update. One edit anywhere in a family writes back all of that family's values together.
        /// </summary>
        private void unitsControlWallA_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            _geometryPanelIsModified = true;
        }

        private void unitsControlWallMaxSlope_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            _geometryPanelIsModified = true;
        }

        private void unitsControlWallQuadLengthMax_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            _geometryPanelIsModified = true;
        }

        /// <summary>
        /// One flag covers the vault length and both minimum counts, and in Update it drives all
        /// five vault collections.
        /// </summary>
        private void unitsControlVaultMaxLen_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            _vaultIsModified = true;
        }

        private void unitsControlVaultMinVert_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            _vaultIsModified = true;
        }

        private void unitsControlVaultMinHor_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            _vaultIsModified = true;
        }

        private void unitsControlDrumMaxLength_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            _drumIsModified = true;
        }

        private void unitsControlDrumMinVert_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            _drumIsModified = true;
        }

        private void unitsControlDrumMinHor_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            _drumIsModified = true;
        }

        private void unitsControlDomeMaxLen_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            _domeIsModified = true;
        }

        private void unitsControlDomeMinVert_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            _domeIsModified = true;
        }

        private void unitsControlDomeMinHor_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            _domeIsModified = true;
        }

        /// <summary>
        /// Arch edits mark only arches for regeneration, plus the restraints handled at the end of
        /// Update.
        /// </summary>
        private void unitsControlArchMaxLen_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            _arcIsModified = true;
        }

        private void unitsControlArchMin_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            _arcIsModified = true;
        }

        /// <summary>
        /// Interface edits change only DefaultValues; Update touches no existing object for them
        /// and does not re-flag restraints.
        /// </summary>
        private void unitsControlInterfaceImax_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            _interfaceIsModified = true;
        }

        private void unitsControlInterfaceNrow_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            _interfaceIsModified = true;
        }

        /// <summary>
        /// Settings are applied before the window closes; a failure in Update prevents the Close
        /// call.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            Update();
            this.Close();
        }

        /// <summary>
        /// Update is skipped, so every static setting and every object keeps its current value.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Element.SuspendEvents is set for the whole write-back and cleared at the end, so the
        /// object property changes below happen with it set. Any new object updates belong between
        /// those two assignments.
        /// </summary>
        private void Update()
        {

            Element.SuspendEvents = true;

            // Written back every time, edited or not. IsChecked is bool?, and .Value needs a
            // non-null state, which a two-state checkbox provides.
            DefaultValues.ToleranceNode = unitsControlToleranceNode.Value;
            DefaultValues.TolerancePlane = unitsControlTolerancePlane.Value;
            Model.GetIstance().DisableGeoLinksOnLoadingLateralEarthPressure = disableGeoLinksOnLoadingLateralEarthPressure.IsChecked.Value;            
            
            // The mesher statics are updated first and then copied into each panel whose
            // IsGeometryCustomized is false; customized panels keep their own parameters and are
            // not marked. Example: with three panels, one of them customized, the other two get
            // the new QuadLengthMax and IsGeometryModified = true.
            if (_geometryPanelIsModified)
            {
                WallMesher.a = unitsControlWallA.Value;
                WallMesher.PendenzaMax = unitsControlWallMaxSlope.Value;
                WallMesher.QuadLengthMax = unitsControlWallQuadLengthMax.Value;

                foreach (Objects.GeometryPanel geometryPanel in _collections.GeometryPanels.Collection.Values)
                {
                    if (!geometryPanel.IsGeometryCustomized)
                    {
                        geometryPanel.QuadLengthMax = WallMesher.QuadLengthMax;
                        geometryPanel.IsGeometryModified = true;
                    }
                }

                // Non-customized bridges receive no parameter here, only the regeneration mark.
                foreach (Objects.Bridge bridge in _collections.Bridges.Collection.Values)
                {
                    if (!bridge.IsGeometryCustomized)
                    {
                        bridge.IsGeometryModified = true;
                    }
                }
            }

            if (_arcIsModified)
            {
                ModelManagement.ArcoMesher.QuadLengthMax = unitsControlArchMaxLen.Value;
                // The cast truncates toward zero, so an entry of 4.9 is stored as a minimum of 4
                // quads.
                ModelManagement.ArcoMesher.QuadNumMin = (int)unitsControlArchMin.Value;

                foreach (Objects.Arch arch in _collections.Archs.Collection.Values)
                {
                    if (!arch.IsGeometryCustomized)
                    {
                        arch.QuadLengthMax = ModelManagement.ArcoMesher.QuadLengthMax;
                        arch.QuadNumMin = ModelManagement.ArcoMesher.QuadNumMin;
                        arch.IsGeometryModified = true;
                    }
                }
            }

            if (_vaultIsModified)
            {
                VaultMesher.QuadLengthMax = unitsControlVaultMaxLen.Value;
                // Both minimum counts are truncated to int the same way, for example 3.7 becomes
                // 3.
                VaultMesher.QuadNumMin1 = (int)unitsControlVaultQuadNumMin1.Value;
                VaultMesher.QuadNumMin2 = (int)unitsControlVaultQuadNumMin2.Value;

                // The same three values go into each vault collection in turn, skipping customized
                // vaults; each vault kind has its own loop.
                foreach (BarrelVault barrelVault in _collections.BarrelVaults.Collection.Values)
                {
                    if (!barrelVault.IsGeometryCustomized)
                    {
                        barrelVault.QuadLengthMax = VaultMesher.QuadLengthMax;
                        barrelVault.QuadNumMin2 = VaultMesher.QuadNumMin2;
                        barrelVault.QuadNumMin1 = VaultMesher.QuadNumMin1;
                        barrelVault.IsGeometryModified = true;
                    }
                }

                foreach (CrossVault crossVault in _collections.CrossVaults.Collection.Values)
                {
                    if (!crossVault.IsGeometryCustomized)
                    {
                        crossVault.QuadLengthMax = VaultMesher.QuadLengthMax;
                        crossVault.QuadNumMin2 = VaultMesher.QuadNumMin2;
                        crossVault.QuadNumMin1 = VaultMesher.QuadNumMin1;
                        crossVault.IsGeometryModified = true;
                    }
                }

                foreach (CloisterVault cloisterVault in _collections.CloisterVaults.Collection.Values)
                {
                    if (!cloisterVault.IsGeometryCustomized)
                    {
                        cloisterVault.QuadLengthMax = VaultMesher.QuadLengthMax;
                        cloisterVault.QuadNumMin2 = VaultMesher.QuadNumMin2;
                        cloisterVault.QuadNumMin1 = VaultMesher.QuadNumMin1;
                        cloisterVault.IsGeometryModified = true;
                    }
                }

                foreach (DomicalVault domicalVault in _collections.DomicalVaults.Collection.Values)
                {
                    if (!domicalVault.IsGeometryCustomized)
                    {
                        domicalVault.QuadLengthMax = VaultMesher.QuadLengthMax;
                        domicalVault.QuadNumMin2 = VaultMesher.QuadNumMin2;
                        domicalVault.QuadNumMin1 = VaultMesher.QuadNumMin1;
                        domicalVault.IsGeometryModified = true;
                    }
                }

                foreach (SpecchioVault specchioVault in _collections.SpecchioVaults.Collection.Values)
                {
                    if (!specchioVault.IsGeometryCustomized)
                    {
                        specchioVault.QuadLengthMax = VaultMesher.QuadLengthMax;
                        specchioVault.QuadNumMin2 = VaultMesher.QuadNumMin2;
                        specchioVault.QuadNumMin1 = VaultMesher.QuadNumMin1;
                        specchioVault.IsGeometryModified = true;
                    }
                }                
            }

            if (_drumIsModified)
            {
                // All three drum values pass through an int cast before they are stored, so an
                // entry of 1.5 is stored as 1.
                DrumMesher.QuadLengthMax = (int)unitsControlDrumMaxLength.Value;
                DrumMesher.QuadNumMinVertical = (int)unitsControlDrumMinVert.Value;
                DrumMesher.QuadNumMinHorizontal = (int)unitsControlDrumMinHor.Value;

                foreach (Drum drum in _collections.Drums.Collection.Values)
                {
                    if (!drum.IsGeometryCustomized)
                    {
                        drum.QuadLengthMax = DrumMesher.QuadLengthMax;
                        drum.QuadNumMinVertical = DrumMesher.QuadNumMinVertical;
                        drum.QuadNumMinHorizontal = DrumMesher.QuadNumMinHorizontal;
                        drum.IsGeometryModified = true;
                    }
                }
            }

            if (_domeIsModified)
            {
                // Dome values are cast to int exactly as the drum values are.
                DomeMesher.QuadLengthMax = (int)unitsControlDomeMaxLen.Value;
                DomeMesher.QuadNumMinVertical = (int)unitsControlDomeMinVert.Value;
                DomeMesher.QuadNumMinHorizontal = (int)unitsControlDomeMinHor.Value;

                foreach (Dome dome in _collections.Domes.Collection.Values)
                {
                    if (!dome.IsGeometryCustomized)
                    {
                        dome.QuadLengthMax = DomeMesher.QuadLengthMax;
                        dome.QuadNumMinVertical = DomeMesher.QuadNumMinVertical;
                        dome.QuadNumMinHorizontal = DomeMesher.QuadNumMinHorizontal;
                        dome.IsGeometryModified = true;
                    }
                }
            }

            if (_interfaceIsModified)
            {
                // InterfaceNrow is truncated to int; Imax is stored as entered.
                DefaultValues.InterfaceImax = unitsControlInterfaceImax.Value;
                DefaultValues.InterfaceNrow = (int)unitsControlInterfaceNrow.Value;
            }


            // A change in any geometry family, though not an interface-only change, marks every
            // non-customized line and surface restraint for regeneration.
            if (_geometryPanelIsModified || _arcIsModified || _drumIsModified || _domeIsModified || _vaultIsModified)
            {
                foreach (Objects.GeometryLineRestraint geometryLineRestraint in _collections.GeometryLineRestraints.Collection.Values)
                {
                    if (!geometryLineRestraint.IsGeometryCustomized)
                    {
                        geometryLineRestraint.IsGeometryModified = true;
                    }

                }

                foreach (Objects.SurfaceRestraint surfaceRestraint in _collections.SurfaceRestraints.Collection.Values)
                {
                    if (!surfaceRestraint.IsGeometryCustomized)
                    {
                        surfaceRestraint.IsGeometryModified = true;
                    }

                }
            }


            // These options are stored on every OK, even when unchanged, and unlike the meshing
            // inputs they are not gated by the lock.
            Logger.WriteLogFile = checkBoxWriteLogFile.IsChecked.Value;
            DefaultValues.SaveAllSpringStatus = checkBoxSolverSaveAllSpringStatus.IsChecked.Value;
            DefaultValues.ShowGraphError = checkBoxShowGraphError.IsChecked.Value;
            DefaultValues.ShowGraphErrorDof = checkBoxShowGraphErrorDof.IsChecked.Value;
            DefaultValues.SolverParallel = checkBoxUseParallelSolver.IsChecked.Value;

            // LUMPED only when its button is checked; any other state, including neither button
            // checked, stores CONSISTENT.
            if (RadioButtonLumpedMassMatrix.IsChecked.Value)
            {
                DefaultValues.MassMatrixType = MassMatrixTypeEnum.LUMPED;
            }
            else
            {
                DefaultValues.MassMatrixType = MassMatrixTypeEnum.CONSISTENT;
            }
            

            // Gravity acceleration is written straight back to Operations.g without a dirty check.
            Operations.g = unitsControlGravityAcceleration.Value;

            // Index 0 and 1 map back to MKL32 and MKL64; any other index, such as no selection,
            // leaves Software.Solver unchanged.
            switch (ComboboxSolver.SelectedIndex)
            {
                case 0:
                    Software.Solver = SolverEnum.MKL32;
                    break;
                case 1:
                    Software.Solver = SolverEnum.MKL64;
                    break;
            }

            // Cleared only after every static and every object has been written.
            Element.SuspendEvents = false;
        }
    }
}
