using System.Windows;

namespace WindowsHistra.WindowAnalyses
{
    /// <summary>
    /// Window per la definizione delle analisi 
    /// </summary>
    public partial class WindowAnalysesDefinition : Window, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    ((WindowsHistra.WindowAnalyses.WindowAnalysesDefinition)(target)).Loaded += new System.Windows.RoutedEventHandler(this.Window_Loaded);
                    ((WindowsHistra.WindowAnalyses.WindowAnalysesDefinition)(target)).Closing += new System.ComponentModel.CancelEventHandler(this.Window_Closing);
                    ((WindowsHistra.WindowAnalyses.WindowAnalysesDefinition)(target)).SizeChanged += new System.Windows.SizeChangedEventHandler(this.Window_SizeChanged);
                    ((WindowsHistra.WindowAnalyses.WindowAnalysesDefinition)(target)).KeyDown += new System.Windows.Input.KeyEventHandler(this.Window_KeyDown);
                    break;
                case 10:
                    this.RowDetail = ((System.Windows.Controls.RowDefinition)(target));
                    break;
                case 11:
                    this.DataGridMain = ((System.Windows.Controls.DataGrid)(target));
                    this.DataGridMain.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.DataGrid_SelectionChanged);
                    this.DataGridMain.BeginningEdit += new System.EventHandler<System.Windows.Controls.DataGridBeginningEditEventArgs>(this.DataGrid_BeginningEdit);
                    this.DataGridMain.CellEditEnding += new System.EventHandler<System.Windows.Controls.DataGridCellEditEndingEventArgs>(this.DataGrid_CellEditEnding);
                    this.DataGridMain.PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.DataGrid_PreviewMouseWheel);
                    break;
                case 12:
                    this.LabelSelectedAnalysis = ((System.Windows.Controls.Label)(target));
                    break;
                case 13:
                    this.TabControlProperty = ((System.Windows.Controls.TabControl)(target));
                    
                    this.TabControlProperty.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.TabControlProperty_SelectionChanged);
                    
                    break;
                case 14:
                    this.TabItemControlParametersStaticAnalysis = ((System.Windows.Controls.TabItem)(target));
                    break;
                case 15:
                    this.LabelTypeLoadDistribution = ((System.Windows.Controls.Label)(target));
                    break;
                case 16:
                    this.ComboBoxTypeLoadDistribution = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.ComboBoxTypeLoadDistribution.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboBoxTypeLoadDistribution_SelectionChanged);
                    
                    break;
                case 17:
                    this.RadioButtonForceControl = ((System.Windows.Controls.RadioButton)(target));
                    
                    this.RadioButtonForceControl.Checked += new System.Windows.RoutedEventHandler(this.RadioButtonForceControl_Checked);
                    
                    break;
                case 18:
                    this.UnitsControlLoadRatio = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlLoadRatio.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlLoadRatio_ValueChanged);
                    
                    break;
                case 19:
                    this.RadioButtonDisplControl = ((System.Windows.Controls.RadioButton)(target));
                    
                    this.RadioButtonDisplControl.Checked += new System.Windows.RoutedEventHandler(this.radioButtonDisplControl_Checked);
                    
                    break;
                case 20:
                    this.UnitsControlTargetDisplacement = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlTargetDisplacement.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlTargetDisplacement_ValueChanged);
                    
                    break;
                case 21:
                    this.CheckBoxRestartIfNotCompleted = ((System.Windows.Controls.CheckBox)(target));
                    
                    this.CheckBoxRestartIfNotCompleted.Checked += new System.Windows.RoutedEventHandler(this.CheckBoxRestartIfNotCompleted_Checked);
                    
                    this.CheckBoxRestartIfNotCompleted.Unchecked += new System.Windows.RoutedEventHandler(this.CheckBoxRestartIfNotCompleted_Checked);
                    
                    break;
                case 22:
                    this.CheckBoxLoadReductionRatioToStop = ((System.Windows.Controls.CheckBox)(target));
                    
                    this.CheckBoxLoadReductionRatioToStop.Checked += new System.Windows.RoutedEventHandler(this.CheckBoxLoadReductionRatioToStop_Checked);
                    
                    this.CheckBoxLoadReductionRatioToStop.Unchecked += new System.Windows.RoutedEventHandler(this.CheckBoxLoadReductionRatioToStop_Checked);
                    
                    break;
                case 23:
                    this.UnitsControlLoadReductionRatioToStopValue = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlLoadReductionRatioToStopValue.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlLoadReductionRatioToStopValue_ValueChanged);
                    
                    break;
                case 24:
                    this.LabelStepSave = ((System.Windows.Controls.Label)(target));
                    break;
                case 25:
                    this.UnitsControlStepSave = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlStepSave.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlStepSave_ValueChanged);
                    
                    break;
                case 26:
                    this.MasterPoint = ((System.Windows.Controls.Label)(target));
                    break;
                case 27:
                    this.cmBox_MasterPoint = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.cmBox_MasterPoint.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmBox_MasterPoint_SelectionChanged);
                    
                    this.cmBox_MasterPoint.DropDownOpened += new System.EventHandler(this.cmBox_MasterPoint_DropDownOpened);
                    
                    break;
                case 28:
                    this.Direction = ((System.Windows.Controls.Label)(target));
                    break;
                case 29:
                    this.RadioButtonDirectionSimple = ((System.Windows.Controls.RadioButton)(target));
                    
                    this.RadioButtonDirectionSimple.Checked += new System.Windows.RoutedEventHandler(this.RadioButtonDirectionSimple_Checked);
                    
                    break;
                case 30:
                    this.RadioButtonDirectionCart = ((System.Windows.Controls.RadioButton)(target));
                    
                    this.RadioButtonDirectionCart.Checked += new System.Windows.RoutedEventHandler(this.RadioButtonDirectionCart_Checked);
                    
                    break;
                case 31:
                    this.RadioButtonDirectionPolar = ((System.Windows.Controls.RadioButton)(target));
                    
                    this.RadioButtonDirectionPolar.Checked += new System.Windows.RoutedEventHandler(this.RadioButtonDirectionPolar_Checked);
                    
                    break;
                case 32:
                    this.isSeismicCheckBox = ((System.Windows.Controls.CheckBox)(target));
                    
                    this.isSeismicCheckBox.Checked += new System.Windows.RoutedEventHandler(this.isSeismicCheckBox_Checked);
                    
                    this.isSeismicCheckBox.Unchecked += new System.Windows.RoutedEventHandler(this.isSeismicCheckBox_Checked);
                    
                    break;
                case 33:
                    this.ComboBoxDirectionSimple = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.ComboBoxDirectionSimple.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboBoxDirectionSimple_SelectionChanged);
                    
                    this.ComboBoxDirectionSimple.DropDownOpened += new System.EventHandler(this.ComboBoxDirectionSimple_DropDownOpened);
                    
                    break;
                case 34:
                    this.UnitsControlCartX = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlCartX.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlCartX_ValueChanged);
                    
                    break;
                case 35:
                    this.UnitsControlCartY = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlCartY.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlCartY_ValueChanged);
                    
                    break;
                case 36:
                    this.UnitsControlCartZ = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlCartZ.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlCartZ_ValueChanged);
                    
                    break;
                case 37:
                    this.UnitsControlCartAzimut = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlCartAzimut.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlCartAzimut_ValueChanged);
                    
                    break;
                case 38:
                    this.UnitsControlCartZenit = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlCartZenit.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlCartZenit_ValueChanged);
                    
                    break;
                case 39:
                    this.TabItemControlParametersModalAnalysis = ((System.Windows.Controls.TabItem)(target));
                    break;
                case 40:
                    this.GridControlParametersModalAnalysis = ((System.Windows.Controls.Grid)(target));
                    break;
                case 41:
                    this.LabelNumberOfEigenModes = ((System.Windows.Controls.Label)(target));
                    break;
                case 42:
                    this.UnitsControlNumberOfEigenModes = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlNumberOfEigenModes.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlNumberOfEigenModes_ValueChanged);
                    
                    break;
                case 43:
                    this.LabelMaxNumberOfIterationsModal = ((System.Windows.Controls.Label)(target));
                    break;
                case 44:
                    this.UnitsControlMaxNumberOfIterationsModal = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlMaxNumberOfIterationsModal.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlMaxNumberOfIterations_ValueChanged);
                    
                    break;
                case 45:
                    this.ComboBoxMassSource = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.ComboBoxMassSource.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboBoxMassSource_SelectionChanged);
                    
                    break;
                case 46:
                    this.ComboBoxModalProcedure = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.ComboBoxModalProcedure.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboBoxModalProcedure_SelectionChanged);
                    
                    break;
                case 47:
                    this.LabelConvergenceToleranceModal = ((System.Windows.Controls.Label)(target));
                    break;
                case 48:
                    this.UnitsControlConvergenceToleranceModal = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlConvergenceToleranceModal.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlConvergenceToleranceModal_ValueChanged);
                    
                    break;
                case 49:
                    this.LabelConvergenceResidualVectorToleranceModal = ((System.Windows.Controls.Label)(target));
                    break;
                case 50:
                    this.UnitsControlConvergenceResidualVectorToleranceModal = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlConvergenceResidualVectorToleranceModal.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlConvergenceResidualVectorToleranceModal_ValueChanged);
                    
                    break;
                case 51:
                    this.TabItemControlParametersDynamicAnalysis = ((System.Windows.Controls.TabItem)(target));
                    break;
                case 52:
                    this.GridControlParametersDynamicAnalysis = ((System.Windows.Controls.Grid)(target));
                    break;
                case 53:
                    this.comboBoxNumericalProcedure = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.comboBoxNumericalProcedure.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.comboBoxNumericalProcedure_SelectionChanged);
                    
                    break;
                case 54:
                    this.cmBox_MasterPoint_NLDA = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.cmBox_MasterPoint_NLDA.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmBox_MasterPoint_NLDA_SelectionChanged);
                    
                    this.cmBox_MasterPoint_NLDA.DropDownOpened += new System.EventHandler(this.cmBox_MasterPoint_DropDownOpened);
                    
                    break;
                case 55:
                    this.UnitsControlDynamicAlfa = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlDynamicAlfa.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlDynamicAlfa_ValueChanged);
                    
                    break;
                case 56:
                    this.UnitsControlDynamicGamma = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlDynamicGamma.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlDynamicGamma_ValueChanged);
                    
                    break;
                case 57:
                    this.UnitsControlDynamicBeta = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlDynamicBeta.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlDynamicBeta_ValueChanged);
                    
                    break;
                case 58:
                    this.UnitsControlDynamicTheta = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlDynamicTheta.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlDynamicTheta_ValueChanged);
                    
                    break;
                case 59:
                    this.UnitsControlAnaysisStepSize = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlAnaysisStepSize.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlAnaysisStepSize_ValueChanged);
                    
                    break;
                case 60:
                    this.ComboBoxMassSourceDynamic = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.ComboBoxMassSourceDynamic.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboBoxMassSource_SelectionChanged);
                    
                    break;
                case 61:
                    this.UnitsControlStepSave2 = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlStepSave2.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlStepSave_ValueChanged);
                    
                    break;
                case 62:
                    this.ComboBoxDirectionDynamicSimple = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.ComboBoxDirectionDynamicSimple.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboBoxDirectionSimple_SelectionChanged);
                    
                    this.ComboBoxDirectionDynamicSimple.DropDownOpened += new System.EventHandler(this.ComboBoxDirectionSimple_DropDownOpened);
                    
                    break;
                case 63:
                    this.TabItemAdapticControlParametersDynamicAnalysis = ((System.Windows.Controls.TabItem)(target));
                    break;
                case 64:
                    this.GridControlAdapticParametersDynamicAnalysis = ((System.Windows.Controls.Grid)(target));
                    break;
                case 65:
                    this.comboBoxAdapticIntegrationScheme = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.comboBoxAdapticIntegrationScheme.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.comboBoxAdapticIntegrationScheme_SelectionChanged);
                    
                    break;
                case 66:
                    this.UnitsControlAdapticMassDampingParameter = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlAdapticMassDampingParameter.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlAdapticMassDampingParameter_ValueChanged);
                    
                    break;
                case 67:
                    this.UnitsControlAdapticStiffnessDampingParameter = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlAdapticStiffnessDampingParameter.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlAdapticStiffnessDampingParameter_ValueChanged);
                    
                    break;
                case 68:
                    this.cmBoxAdapticMasterPoint = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.cmBoxAdapticMasterPoint.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmBoxAdapticMasterPoint_SelectionChanged);
                    
                    this.cmBoxAdapticMasterPoint.DropDownOpened += new System.EventHandler(this.cmBox_MasterPoint_DropDownOpened);
                    
                    break;
                case 69:
                    this.UnitsControlAdapticDynamicAlfa = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlAdapticDynamicAlfa.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlAdapticDynamicAlfa_ValueChanged);
                    
                    break;
                case 70:
                    this.UnitsControlAdapticDynamicGamma = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlAdapticDynamicGamma.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlAdapticDynamicGamma_ValueChanged);
                    
                    break;
                case 71:
                    this.UnitsControlAdapticDynamicBeta = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlAdapticDynamicBeta.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlAdapticDynamicBeta_ValueChanged);
                    
                    break;
                case 72:
                    this.TabItemAdapticControlDynamicLoads = ((System.Windows.Controls.TabItem)(target));
                    break;
                case 73:
                    this.GridControlDynamicLoads = ((System.Windows.Controls.Grid)(target));
                    break;
                case 74:
                    this.ButtonAddDynamicLoad = ((System.Windows.Controls.Button)(target));
                    
                    this.ButtonAddDynamicLoad.Click += new System.Windows.RoutedEventHandler(this.ButtonAddDynamicLoad_Click);
                    
                    break;
                case 75:
                    this.ButtonDeleteDynamicLoad = ((System.Windows.Controls.Button)(target));
                    
                    this.ButtonDeleteDynamicLoad.Click += new System.Windows.RoutedEventHandler(this.ButtonDeleteDynamicLoad_Click);
                    
                    break;
                case 76:
                    this.SetInitialAccelerationsCheck = ((System.Windows.Controls.CheckBox)(target));
                    
                    this.SetInitialAccelerationsCheck.Click += new System.Windows.RoutedEventHandler(this.SetInitialAccelerationsCheck_Click);
                    
                    break;
                case 77:
                    this.DataGridDynamicLoads = ((System.Windows.Controls.DataGrid)(target));
                    
                    this.DataGridDynamicLoads.BeginningEdit += new System.EventHandler<System.Windows.Controls.DataGridBeginningEditEventArgs>(this.DataGridDynamicLoads_BeginningEdit);
                    
                    this.DataGridDynamicLoads.CellEditEnding += new System.EventHandler<System.Windows.Controls.DataGridCellEditEndingEventArgs>(this.DataGridDynamicLoads_CellEditEnding);
                    
                    this.DataGridDynamicLoads.PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.DataGrid_PreviewMouseWheel);
                    
                    break;
                case 81:
                    this.ScaleFactorColumn = ((System.Windows.Controls.DataGridTemplateColumn)(target));
                    break;
                case 82:
                    this.TabItemStageDefinitions = ((System.Windows.Controls.TabItem)(target));
                    break;
                case 83:
                    this.GridControlStage = ((System.Windows.Controls.Grid)(target));
                    break;
                case 84:
                    this.ButtonAddStage = ((System.Windows.Controls.Button)(target));
                    
                    this.ButtonAddStage.Click += new System.Windows.RoutedEventHandler(this.ButtonAddStageDefinition_Click);
                    
                    break;
                case 85:
                    this.ButtonDeleteStage = ((System.Windows.Controls.Button)(target));
                    
                    this.ButtonDeleteStage.Click += new System.Windows.RoutedEventHandler(this.ButtonDeleteStageDefinition_Click);
                    
                    break;
                case 86:
                    this.DataGridStageDefinitions = ((System.Windows.Controls.DataGrid)(target));
                    
                    this.DataGridStageDefinitions.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.DataGridStageDefinitions_SelectionChanged);
                    
                    break;
                case 93:
                    this.StageTimeColumn = ((System.Windows.Controls.DataGridTemplateColumn)(target));
                    break;
                case 94:
                    this.StageTypeObjectColumn = ((System.Windows.Controls.DataGridTemplateColumn)(target));
                    break;
                case 95:
                    this.TabItemControlDamping = ((System.Windows.Controls.TabItem)(target));
                    break;
                case 96:
                    this.CkeckBoxDampingClassic = ((System.Windows.Controls.CheckBox)(target));
                    
                    this.CkeckBoxDampingClassic.Click += new System.Windows.RoutedEventHandler(this.CkeckBoxDampingClassic_Click);
                    
                    break;
                case 97:
                    this.ComboBoxDampingCriterion = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.ComboBoxDampingCriterion.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboBoxDampingCriterion_SelectionChanged);
                    
                    break;
                case 98:
                    this.UnitsControlDampingRatio1 = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlDampingRatio1.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlDampingRatio1_ValueChanged);
                    
                    break;
                case 99:
                    this.RadioButtonDampingModes = ((System.Windows.Controls.RadioButton)(target));
                    
                    this.RadioButtonDampingModes.Checked += new System.Windows.RoutedEventHandler(this.RadioButtonDampingModes_Checked);
                    
                    break;
                case 100:
                    this.ComboBoxDampingMode1 = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.ComboBoxDampingMode1.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboBoxDampingMode1_SelectionChanged);
                    
                    break;
                case 101:
                    this.ComboBoxDampingMode2 = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.ComboBoxDampingMode2.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboBoxDampingMode2_SelectionChanged);
                    
                    break;
                case 102:
                    this.ComboBoxDampingModalAnalysis = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.ComboBoxDampingModalAnalysis.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboBoxDampingModalAnalysis_SelectionChanged);
                    
                    break;
                case 103:
                    this.RadioButtonDampingFrequencies = ((System.Windows.Controls.RadioButton)(target));
                    
                    this.RadioButtonDampingFrequencies.Checked += new System.Windows.RoutedEventHandler(this.RadioButtonDampingFrequencies_Checked);
                    
                    break;
                case 104:
                    this.UnitsControlDampingRatio2 = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlDampingRatio2.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlDampingRatio2_ValueChanged);
                    
                    break;
                case 105:
                    this.UnitsControlFirstMode = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlFirstMode.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlFrequency1_ValueChanged);
                    
                    break;
                case 106:
                    this.UnitsControlSecondMode = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlSecondMode.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlFrequency2_ValueChanged);
                    
                    break;
                case 107:
                    this.dampingNonClassicRectangle = ((System.Windows.Shapes.Rectangle)(target));
                    break;
                case 108:
                    this.dampingNonClassicLbl = ((System.Windows.Controls.Label)(target));
                    break;
                case 109:
                    this.CkeckBoxDampingNonClassic = ((System.Windows.Controls.CheckBox)(target));
                    
                    this.CkeckBoxDampingNonClassic.Click += new System.Windows.RoutedEventHandler(this.CkeckBoxDampingNonClassic_Click);
                    
                    break;
                case 110:
                    this.TabItemAdapticPhases = ((System.Windows.Controls.TabItem)(target));
                    break;
                case 111:
                    this.GridControlAdapticPhases = ((System.Windows.Controls.Grid)(target));
                    break;
                case 112:
                    this.ButtonAddPhase = ((System.Windows.Controls.Button)(target));
                    
                    this.ButtonAddPhase.Click += new System.Windows.RoutedEventHandler(this.ButtonAddPhase_Click);
                    
                    break;
                case 113:
                    this.ButtonDeletePhase = ((System.Windows.Controls.Button)(target));
                    
                    this.ButtonDeletePhase.Click += new System.Windows.RoutedEventHandler(this.ButtonDeletePhase_Click);
                    
                    break;
                case 114:
                    this.DataGridAdapticPhases = ((System.Windows.Controls.DataGrid)(target));
                    
                    this.DataGridAdapticPhases.BeginningEdit += new System.EventHandler<System.Windows.Controls.DataGridBeginningEditEventArgs>(this.DataGridAdapticPhases_BeginningEdit);

                    this.DataGridAdapticPhases.PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.DataGrid_PreviewMouseWheel);

                    break;
                case 121:
                    this.IncrementTemplateColumn = ((System.Windows.Controls.DataGridTemplateColumn)(target));
                    break;
                case 122:
                    this.StepsTemplateColumn = ((System.Windows.Controls.DataGridTemplateColumn)(target));
                    break;
                case 123:
                    this.TabItemAdapticIterativeStrategy = ((System.Windows.Controls.TabItem)(target));
                    break;
                case 124:
                    this.UnitsControlMaxNumberOfIterationsAdaptic = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlMaxNumberOfIterationsAdaptic.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlMaxNumberOfIterationsAdaptic_ValueChanged);
                    
                    break;
                case 125:
                    this.UnitsControlInitialReformationsAdaptic = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlInitialReformationsAdaptic.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlInitialReformations_ValueChanged);
                    
                    break;
                case 126:
                    this.UnitsControlStepReductionAdaptic = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlStepReductionAdaptic.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlStepReductionAdaptic_ValueChanged);
                    
                    break;
                case 127:
                    this.UnitsControlDivergenceIterationAdaptic = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlDivergenceIterationAdaptic.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlDivergenceIterationAdaptic_ValueChanged);
                    
                    break;
                case 128:
                    this.pDeltaDynLbl = ((System.Windows.Controls.Label)(target));
                    break;
                case 129:
                    this.comboBoxPdeltaEffectDynamic = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.comboBoxPdeltaEffectDynamic.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.comboBoxPdeltaEffect_SelectionChanged);
                    
                    break;
                case 130:
                    this.UnitsControlTotalRelaxLevelAdaptic = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlTotalRelaxLevelAdaptic.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlTotalRelaxLevelAdaptic_ValueChanged);
                    
                    break;
                case 131:
                    this.UnitsControlMaximumConvergenceAdaptic = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlMaximumConvergenceAdaptic.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlMaximumConvergenceAdaptic_ValueChanged);
                    
                    break;
                case 132:
                    this.UnitsControlArcFlowIterationsAdaptic = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlArcFlowIterationsAdaptic.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlArcFlowIterationsAdaptic_ValueChanged);
                    
                    break;
                case 133:
                    this.UnitsControlScaledIterationsAdaptic = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlScaledIterationsAdaptic.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlScaledIterationsAdaptic_ValueChanged);
                    
                    break;
                case 134:
                    this.TabItemIterativeStrategyHistra = ((System.Windows.Controls.TabItem)(target));
                    break;
                case 135:
                    this.UnitsControlMaxNumberOfIterations = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlMaxNumberOfIterations.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlMaxNumberOfIterations_ValueChanged);
                    
                    break;
                case 136:
                    this.labelIntegrationMethod = ((System.Windows.Controls.Label)(target));
                    break;
                case 137:
                    this.comboBoxIntegrationMethod = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.comboBoxIntegrationMethod.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.comboBoxIntegrationMethod_SelectionChanged_1);
                    
                    break;
                case 138:
                    this.labelStrategyMethod = ((System.Windows.Controls.Label)(target));
                    break;
                case 139:
                    this.comboBoxNumericalMethod = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.comboBoxNumericalMethod.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.comboBoxIterativeMethod_SelectionChanged);
                    
                    break;
                case 140:
                    this.checkBoxInitialStiffness = ((System.Windows.Controls.CheckBox)(target));
                    
                    this.checkBoxInitialStiffness.Checked += new System.Windows.RoutedEventHandler(this.checkBoxInitialStiffness_Checked);
                    
                    this.checkBoxInitialStiffness.Unchecked += new System.Windows.RoutedEventHandler(this.checkBoxInitialStiffness_Checked);
                    
                    break;
                case 141:
                    this.unitsControlTangentStiffnessRatio = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.unitsControlTangentStiffnessRatio.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.unitsControlSecantStiffnessRatio_ValueChanged);
                    
                    break;
                case 142:
                    this.label9 = ((System.Windows.Controls.Label)(target));
                    break;
                case 143:
                    this.GroupBoxLineSearchParameters = ((System.Windows.Controls.GroupBox)(target));
                    break;
                case 144:
                    this.LabelLineSearchTol = ((System.Windows.Controls.Label)(target));
                    break;
                case 145:
                    this.LabelLineSearchIterations = ((System.Windows.Controls.Label)(target));
                    break;
                case 146:
                    this.LabelLineSearchMaxEta = ((System.Windows.Controls.Label)(target));
                    break;
                case 147:
                    this.LabelLineSearchMinEta = ((System.Windows.Controls.Label)(target));
                    break;
                case 148:
                    this.unitsControlLineSearchTol = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.unitsControlLineSearchTol.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.unitsControlLineSearchTol_ValueChanged);
                    
                    break;
                case 149:
                    this.unitsControlLineSearchMaxIterations = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.unitsControlLineSearchMaxIterations.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.unitsControlLineSearchMaxIterations_ValueChanged);
                    
                    break;
                case 150:
                    this.unitsControlLineSearchMaxEta = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.unitsControlLineSearchMaxEta.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.unitsControlLineSearchMaxEta_ValueChanged);
                    
                    break;
                case 151:
                    this.unitsControlLineSearchMinEta = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.unitsControlLineSearchMinEta.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.unitsControlLineSearchMinEta_ValueChanged);
                    
                    break;
                case 152:
                    this.CheckBoxLineSearch = ((System.Windows.Controls.CheckBox)(target));
                    
                    this.CheckBoxLineSearch.Checked += new System.Windows.RoutedEventHandler(this.CheckBoxLineSearch_Checked);
                    
                    this.CheckBoxLineSearch.Unchecked += new System.Windows.RoutedEventHandler(this.CheckBoxLineSearch_Checked);
                    
                    break;
                case 153:
                    this.comboBoxLineSearch = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.comboBoxLineSearch.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.comboBoxIterativeMethod_SelectionChanged);
                    
                    break;
                case 154:
                    this.GridLoadControl = ((System.Windows.Controls.GroupBox)(target));
                    break;
                case 155:
                    this.CheckBoxAutomaticLoadStep = ((System.Windows.Controls.CheckBox)(target));
                    
                    this.CheckBoxAutomaticLoadStep.Checked += new System.Windows.RoutedEventHandler(this.CheckBoxAutomaticLoadStep_Checked);
                    
                    this.CheckBoxAutomaticLoadStep.Unchecked += new System.Windows.RoutedEventHandler(this.CheckBoxAutomaticLoadStep_Checked);
                    
                    break;
                case 156:
                    this.unitsControlMaxNumberALS = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.unitsControlMaxNumberALS.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.unitsControlMaxNumberALS_ValueChanged);
                    
                    break;
                case 157:
                    this.unitsControlLoadFactorALS = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.unitsControlLoadFactorALS.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.unitsControlLoadFactorALS_ValueChanged);
                    
                    break;
                case 158:
                    this.GridArcLength = ((System.Windows.Controls.GroupBox)(target));
                    break;
                case 159:
                    this.ComboBoxArcLengthProcedure = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.ComboBoxArcLengthProcedure.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboBoxArcLengthProcedure_SelectionChanged);
                    
                    break;
                case 160:
                    this.label1 = ((System.Windows.Controls.Label)(target));
                    break;
                case 161:
                    this.unitsControlInitialArcRay = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.unitsControlInitialArcRay.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.unitsControlInitialArcRay_ValueChanged);
                    
                    break;
                case 162:
                    this.checkBoxMaxArcLength = ((System.Windows.Controls.CheckBox)(target));
                    
                    this.checkBoxMaxArcLength.Checked += new System.Windows.RoutedEventHandler(this.checkBoxMaxArcLength_Checked);
                    
                    this.checkBoxMaxArcLength.Unchecked += new System.Windows.RoutedEventHandler(this.checkBoxMaxArcLength_Checked);
                    
                    break;
                case 163:
                    this.unitsControlArcLengthMaxRay = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.unitsControlArcLengthMaxRay.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.unitsControlArcLengthMaxRay_ValueChanged);
                    
                    break;
                case 164:
                    this.radioButtonAdaptArcRay = ((System.Windows.Controls.CheckBox)(target));
                    
                    this.radioButtonAdaptArcRay.Checked += new System.Windows.RoutedEventHandler(this.radioButtonAdaptArcRay_Checked);
                    
                    this.radioButtonAdaptArcRay.Unchecked += new System.Windows.RoutedEventHandler(this.radioButtonAdaptArcRay_Checked);
                    
                    break;
                case 165:
                    this.unitsControlNumberIterationsDesiredArc = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.unitsControlNumberIterationsDesiredArc.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.unitsControlNumberIterationsDesiredArc_ValueChanged);
                    
                    break;
                case 166:
                    this.label3 = ((System.Windows.Controls.Label)(target));
                    break;
                case 167:
                    this.pDeltaGroup = ((System.Windows.Controls.GroupBox)(target));
                    break;
                case 168:
                    this.comboBoxPdeltaEffect = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.comboBoxPdeltaEffect.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.comboBoxPdeltaEffect_SelectionChanged);
                    
                    break;
                case 169:
                    this.TabItemAdapticConvergenceCriteria = ((System.Windows.Controls.TabItem)(target));
                    break;
                case 170:
                    this.UnitsControlToleranceAdaptic = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlToleranceAdaptic.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlToleranceAdaptic_ValueChanged);
                    
                    break;
                case 171:
                    this.RadioButtonForceCriteriaAdaptic = ((System.Windows.Controls.RadioButton)(target));
                    
                    this.RadioButtonForceCriteriaAdaptic.Checked += new System.Windows.RoutedEventHandler(this.RadioButtonForceCriteriaAdaptic_Checked);
                    
                    break;
                case 172:
                    this.UnitsControlForceAdaptic = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlForceAdaptic.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlForceAdaptic_ValueChanged);
                    
                    break;
                case 173:
                    this.LabelConvergenceMomentAdaptic = ((System.Windows.Controls.Label)(target));
                    break;
                case 174:
                    this.UnitsControlMomentAdaptic = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlMomentAdaptic.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlMomentAdaptic_ValueChanged);
                    
                    break;
                case 175:
                    this.RadioButtonDisplacementCriteriaAdaptic = ((System.Windows.Controls.RadioButton)(target));
                    
                    this.RadioButtonDisplacementCriteriaAdaptic.Checked += new System.Windows.RoutedEventHandler(this.RadioButtonDisplacementCriteriaAdaptic_Checked);
                    
                    break;
                case 176:
                    this.UnitsControlDisplacementAdaptic = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlDisplacementAdaptic.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlDisplacementAdaptic_ValueChanged);
                    
                    break;
                case 177:
                    this.LabelConvergenceRotationAdaptic = ((System.Windows.Controls.Label)(target));
                    break;
                case 178:
                    this.UnitsControlRotationAdaptic = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlRotationAdaptic.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlRotationAdaptic_ValueChanged);
                    
                    break;
                case 179:
                    this.RadioButtonEnergyCriteriaAdaptic = ((System.Windows.Controls.RadioButton)(target));
                    
                    this.RadioButtonEnergyCriteriaAdaptic.Checked += new System.Windows.RoutedEventHandler(this.RadioButtonEnergyCriteriaAdaptic_Checked);
                    
                    break;
                case 180:
                    this.UnitsControlWorkReferenceAdaptic = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlWorkReferenceAdaptic.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlDisplacementAdaptic_ValueChanged);
                    
                    break;
                case 181:
                    this.LabelMaximumDisplacements = ((System.Windows.Controls.Label)(target));
                    break;
                case 182:
                    this.UnitsControlMaximumDisplacement = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlMaximumDisplacement.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlMaximumDisplacement_ValueChanged);
                    
                    break;
                case 183:
                    this.LabelMaximumToleranceAdaptic = ((System.Windows.Controls.Label)(target));
                    break;
                case 184:
                    this.UnitsControlMaximumToleranceAdaptic = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlMaximumToleranceAdaptic.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlRotationAdaptic_ValueChanged);
                    
                    break;
                case 185:
                    this.UnitsControlSDBTolerance = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlSDBTolerance.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlSDBTolerance_ValueChanged);
                    
                    break;
                case 186:
                    this.UnitsControlSDBMaxIterations = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlSDBMaxIterations.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlSDBMaxIterations_ValueChanged);
                    
                    break;
                case 187:
                    this.BorderSDBconvegenceCriteria = ((System.Windows.Controls.Border)(target));
                    break;
                case 188:
                    this.TabItemAdapticEquilibriumStage = ((System.Windows.Controls.TabItem)(target));
                    break;
                case 189:
                    this.GridEquilibriumStage = ((System.Windows.Controls.Grid)(target));
                    break;
                case 190:
                    this.ButtonAddEquilibriumStage = ((System.Windows.Controls.Button)(target));
                    
                    this.ButtonAddEquilibriumStage.Click += new System.Windows.RoutedEventHandler(this.ButtonAddEquilibriumStage_Click);
                    
                    break;
                case 191:
                    this.ButtonDeleteEquilibriumStage = ((System.Windows.Controls.Button)(target));
                    
                    this.ButtonDeleteEquilibriumStage.Click += new System.Windows.RoutedEventHandler(this.ButtonDeleteEquilibriumStage_Click);
                    
                    break;
                case 192:
                    this.DataGridEquilibriumStage = ((System.Windows.Controls.DataGrid)(target));
                    
                    this.DataGridEquilibriumStage.BeginningEdit += new System.EventHandler<System.Windows.Controls.DataGridBeginningEditEventArgs>(this.DataGridEquilibriumStage_BeginningEdit);

                    this.DataGridEquilibriumStage.CellEditEnding += new System.EventHandler<System.Windows.Controls.DataGridCellEditEndingEventArgs>(this.DataGridEquilibriumStage_CellEditEnding);

                    this.DataGridEquilibriumStage.PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.DataGrid_PreviewMouseWheel);
                    
                    break;
                case 195:
                    this.EndOfEquilibriumStageColumn = ((System.Windows.Controls.DataGridTemplateColumn)(target));
                    break;
                case 196:
                    this.TabItemModelPoints = ((System.Windows.Controls.TabItem)(target));
                    break;
                case 197:
                    this.DataGrid_ModelPoints = ((System.Windows.Controls.DataGrid)(target));
                    
                    this.DataGrid_ModelPoints.BeginningEdit += new System.EventHandler<System.Windows.Controls.DataGridBeginningEditEventArgs>(this.DataGrid_ModelPoints_BeginningEdit);

                    this.DataGrid_ModelPoints.CellEditEnding += new System.EventHandler<System.Windows.Controls.DataGridCellEditEndingEventArgs>(this.DataGrid_ModelPoints_CellEditEnding);

                    this.DataGrid_ModelPoints.PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.DataGrid_PreviewMouseWheel);
                    
                    break;
                case 199:
                    this.ModelPointsDisplacementColumn = ((System.Windows.Controls.DataGridTextColumn)(target));
                    break;
                case 200:
                    this.TabItemLoadsApplied = ((System.Windows.Controls.TabItem)(target));
                    break;
                case 201:
                    this.Tx_SceltaComb = ((System.Windows.Controls.TextBlock)(target));
                    break;
                case 202:
                    this.ComboBoxSubLoadCombination = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.ComboBoxSubLoadCombination.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboBoxSubLoadCombination_SelectionChanged);
                    
                    this.ComboBoxSubLoadCombination.DropDownOpened += new System.EventHandler(this.ComboBoxSubLoadCombination_DropDownOpened);
                    
                    break;
                case 203:
                    this.DataGrid_comb = ((System.Windows.Controls.DataGrid)(target));
                    
                    this.DataGrid_comb.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.DataGrid_comb_SelectionChanged);
                    
                    this.DataGrid_comb.BeginningEdit += new System.EventHandler<System.Windows.Controls.DataGridBeginningEditEventArgs>(this.DataGrid_comb_BeginningEdit);
                    
                    this.DataGrid_comb.CellEditEnding += new System.EventHandler<System.Windows.Controls.DataGridCellEditEndingEventArgs>(this.DataGrid_comb_CellEditEnding);
                    
                    this.DataGrid_comb.CurrentCellChanged += new System.EventHandler<System.EventArgs>(this.DataGrid_comb_CurrentCellChanged);
                    
                    this.DataGrid_comb.PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.DataGrid_PreviewMouseWheel);

                    break;
                case 204:
                    this.TabItemPushModal = ((System.Windows.Controls.TabItem)(target));
                    break;
                case 205:
                    this.LabelModalAnalysis = ((System.Windows.Controls.Label)(target));
                    break;
                case 206:
                    this.ComboBoxModalAnalysis = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.ComboBoxModalAnalysis.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboBoxModalAnalysis_SelectionChanged);
                    
                    break;
                case 207:
                    this.LabelSpectrumResponse = ((System.Windows.Controls.Label)(target));
                    break;
                case 208:
                    this.ComboBoxPushModal_Spectrum = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.ComboBoxPushModal_Spectrum.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboBoxPushModal_Spectrum_SelectionChanged);
                    
                    break;
                case 209:
                    this.RadioButtonSingleModePush = ((System.Windows.Controls.RadioButton)(target));
                    
                    this.RadioButtonSingleModePush.Checked += new System.Windows.RoutedEventHandler(this.RadioButtonSingleModePush_Checked);
                    
                    break;
                case 210:
                    this.ComboBoxMode = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.ComboBoxMode.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboBoxMode_SelectionChanged);
                    
                    break;
                case 211:
                    this.RadioButtonMassModalPush = ((System.Windows.Controls.RadioButton)(target));
                    
                    this.RadioButtonMassModalPush.Checked += new System.Windows.RoutedEventHandler(this.RadioButtonMassModalPush_Checked);
                    
                    break;
                case 212:
                    this.StackPanelPushModalMassCalculated = ((System.Windows.Controls.StackPanel)(target));
                    break;
                case 213:
                    this.UnitsControlPushModalMass = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlPushModalMass.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlPushModalMass_ValueChanged);
                    
                    break;
                case 214:
                    this.UnitsControlPushModalMassCalculated = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    break;
                case 215:
                    this.RadioButtonMultiModeCustom = ((System.Windows.Controls.RadioButton)(target));
                    
                    this.RadioButtonMultiModeCustom.Checked += new System.Windows.RoutedEventHandler(this.RadioButtonMultiMode_Checked);
                    
                    break;
                case 216:
                    this.DataGridPushModal = ((System.Windows.Controls.DataGrid)(target));
                    
                    this.DataGridPushModal.CellEditEnding += new System.EventHandler<System.Windows.Controls.DataGridCellEditEndingEventArgs>(this.DataGridPushModal_CellEditEnding);

                    this.DataGridPushModal.PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.DataGrid_PreviewMouseWheel);

                    break;
                case 217:
                    this.TabItemLoadFunction = ((System.Windows.Controls.TabItem)(target));
                    break;
                case 218:
                    this.UnitsControlMaxDiscretization = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlMaxDiscretization.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlMaxDiscretization_ValueChanged);
                    
                    break;
                case 219:
                    this.RadioButtonForce = ((System.Windows.Controls.RadioButton)(target));
                    
                    this.RadioButtonForce.Checked += new System.Windows.RoutedEventHandler(this.RadioButtonForce_Checked);
                    
                    break;
                case 220:
                    this.RadioButtonTime = ((System.Windows.Controls.RadioButton)(target));
                    
                    this.RadioButtonTime.Checked += new System.Windows.RoutedEventHandler(this.RadioButtonTime_Checked);
                    
                    break;
                case 221:
                    this.ButtonClearTableLoadFunction = ((System.Windows.Controls.Button)(target));
                    
                    this.ButtonClearTableLoadFunction.Click += new System.Windows.RoutedEventHandler(this.ButtonClearTableLoadFunction_Click);
                    
                    break;
                case 222:
                    this.ButtonDeleteSelectedRow = ((System.Windows.Controls.Button)(target));
                    
                    this.ButtonDeleteSelectedRow.Click += new System.Windows.RoutedEventHandler(this.ButtonDeleteSelectedRow_Click);
                    
                    break;
                case 223:
                    this.DataGrid_LoadFunction = ((System.Windows.Controls.DataGrid)(target));
                    
                    this.DataGrid_LoadFunction.BeginningEdit += new System.EventHandler<System.Windows.Controls.DataGridBeginningEditEventArgs>(this.DataGrid_LoadFunction_BeginningEdit);
                    
                    this.DataGrid_LoadFunction.CellEditEnding += new System.EventHandler<System.Windows.Controls.DataGridCellEditEndingEventArgs>(this.DataGrid_LoadFunction_CellEditEnding);
                    
                    this.DataGrid_LoadFunction.KeyDown += new System.Windows.Input.KeyEventHandler(this.DataGrid_LoadFunction_KeyDown);

                    this.DataGrid_LoadFunction.PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.DataGrid_PreviewMouseWheel);

                    break;
                case 224:
                    this.GrapichsUserControl1 = ((IDEcontrols.CustomStandard.GraphichsUserControl)(target));
                    
                    this.GrapichsUserControl1.MouseClickOnPoint += new IDEcontrols.CustomStandard.GraphichsUserControl.MouseClickOnPointEventHandler(this.GrapichsUserControl1_MouseClickOnPoint);
                    
                    this.GrapichsUserControl1.MouseClickOnPolygon += new IDEcontrols.CustomStandard.GraphichsUserControl.MouseClickOnPolygonEventHandler(this.GrapichsUserControl1_MouseClickOnPolygon);
                    
                    break;
                case 225:
                    this.buttonLoadFile = ((System.Windows.Controls.Button)(target));
                    
                    this.buttonLoadFile.Click += new System.Windows.RoutedEventHandler(this.buttonLoadFile_Click);
                    
                    break;
                case 226:
                    this.TabItemAdapticOutput = ((System.Windows.Controls.TabItem)(target));
                    break;
                case 227:
                    this.UnitsControlOutputFrequency = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlOutputFrequency.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlOutputFrequency_ValueChanged);
                    
                    break;
                case 228:
                    this.EigenValueLabel = ((System.Windows.Controls.Label)(target));
                    break;
                case 229:
                    this.UnitsControlEigenValue = ((CommonIDEControls.CustomStandard.UnitsControl)(target));
                    
                    this.UnitsControlEigenValue.ValueChanged += new CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventHandler(this.UnitsControlEigenValue_ValueChanged);
                    
                    break;
                case 230:
                    this.checkBoxLocalDisplacement = ((System.Windows.Controls.CheckBox)(target));
                    
                    this.checkBoxLocalDisplacement.Checked += new System.Windows.RoutedEventHandler(this.checkBoxLocalDisplacement_Checked);
                    
                    this.checkBoxLocalDisplacement.Unchecked += new System.Windows.RoutedEventHandler(this.checkBoxLocalDisplacement_Checked);
                    
                    break;
                case 231:
                    this.checkBoxStress = ((System.Windows.Controls.CheckBox)(target));
                    
                    this.checkBoxStress.Checked += new System.Windows.RoutedEventHandler(this.checkBoxStress_Checked);
                    
                    this.checkBoxStress.Unchecked += new System.Windows.RoutedEventHandler(this.checkBoxStress_Checked);
                    
                    break;
                case 232:
                    this.TabItemAdapticPartitionModeling = ((System.Windows.Controls.TabItem)(target));
                    break;
                case 233:
                    this.GridControlAdapticGeneral = ((System.Windows.Controls.Grid)(target));
                    break;
                case 234:
                    this.rowComboBoxMainGroup = ((System.Windows.Controls.RowDefinition)(target));
                    break;
                case 235:
                    this.checkBoxPartitionModeling = ((System.Windows.Controls.CheckBox)(target));
                    
                    this.checkBoxPartitionModeling.Checked += new System.Windows.RoutedEventHandler(this.checkBoxPartitionModeling_Checked);
                    
                    this.checkBoxPartitionModeling.Unchecked += new System.Windows.RoutedEventHandler(this.checkBoxPartitionModeling_Checked);
                    
                    break;
                case 236:
                    this.comboBoxGroup = ((System.Windows.Controls.ComboBox)(target));
                    
                    this.comboBoxGroup.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboAdapticGroup_SelectionChange);
                    
                    break;
                case 237:
                    this.btAdd = ((System.Windows.Controls.Button)(target));
                    this.btAdd.Click += new System.Windows.RoutedEventHandler(this.btAdd_Click);
                    break;
                case 238:
                    this.btClone = ((System.Windows.Controls.Button)(target));
                    this.btClone.Click += new System.Windows.RoutedEventHandler(this.btClone_Click);
                    break;
                case 239:
                    this.button_delete = ((System.Windows.Controls.Button)(target));
                    this.button_delete.Click += new System.Windows.RoutedEventHandler(this.button_delete_Click);
                    break;
                case 240:
                    this.AbortButton = ((System.Windows.Controls.Button)(target));

                    this.AbortButton.Click += new System.Windows.RoutedEventHandler(this.AbortButton_Click);

                    break;
                case 241:
                    this.CloseButton = ((System.Windows.Controls.Button)(target));
                    this.CloseButton.Click += new System.Windows.RoutedEventHandler(this.CloseButton_Click);
                    break;
                default:
                    this._contentLoaded = true;
                    break;
            }
        } 
    }
}
