namespace UtilityLibrary.Tipi
{
    /// <summary>
    /// Values are implicit, counting from 0 in this order. Inserting a member anywhere but the end
    /// renumbers the ones after it, so any value kept as a number would then read as another
    /// method.
    /// </summary>
    public enum AnalysisMethodEnum
    {
        LinearElasticLoadControlNewtonRaphson,
        NonLinearElasticLoadControlNewtonRaphson,
        LinearElasticLoadControlNewtonRaphsonWithLineSearch,
        NonLinearElasticLoadControlNewtonRaphsonWithLineSearch,
        LinearElasticLoadControlModifiedNewtonRaphsonWithLineSearch,
        NonLinearElasticLoadControlModifiedNewtonRaphsonWithLineSearch,
        LinearElasticLoadControlPeriodicModifiedNewtonRaphsonWithLineSearch,
        NonLinearElasticLoadControlPeriodicModifiedNewtonRaphsonWithLineSearch,
        LinearElasticLoadControlBFGSWithLineSearch,
        NonLinearElasticLoadControlBFGSWithLineSearch,
        Secant,
        RegulaFalsi,
        Bisection,
        InitialInterpolated,
        LoadControlNewton,
        LoadControlNewtonPushoverLarge,
        LoadControlNewtonLarge,
        LoadControlNewtonArcLenLarge,
        LoadControlNewtonPushover,
        AdaptiveControlNewtonPushover,
        AdaptiveControlNewtonArcLen,
        AdaptiveControlNewton,
        AdaptiveControlNewtonPushoverTrilinear
    }

    /// <summary>
    /// default(AnalysisStateEnum) is Executed (0), so an unset field reads as executed, not as
    /// NotExecutedToBeExecute (6).
    /// </summary>
    public enum AnalysisStateEnum
    {
        Executed,
        Completed,
        ExecuteInProgress,
        ExecuteStopped,
        ExecuteCompleted,
        Calculated,
        NotExecutedToBeExecute,
        ExecutedNotCompleted,
        ExecutedNotStarted
    }

    public enum AreaContextEnum
    {
        Urban,
        Rural
    }

    public enum BridgeElementQuote
    {
        None,
        H,
        w1,
        w2,
        w3,
        b1,
        b2,
        b3,
        Hsp1,
        Hsp2,
        Hf,
        B1f,
        B3f,
        W1f,
        W3f,
        T_reinfTopLeft,
        T_reinfBotLeft,
        T_reinfTopRight,
        T_reinfBotRight,
        TreinfTopLeft,
        TreinfBotLeft,
        TreinfTopRight,
        TreinfBotRight,
        DefinitionHbridgeElement,
        DefinitionHsp1,
        DefinitionHsp2,
        DefinitionHf,
        DefinitionB1f,
        DefinitionB3f,
        DefinitionB1,
        DefinitionB2,
        DefinitionB3,
        b,
        B,
        /// <summary>
        /// b1f (34) and B1f (11) are separate values, as are b3f (35) and B3f (12). Names that
        /// differ only in case are not aliases here.
        /// </summary>
        b1f,
        b3f,
        Tr1L,
        Tr1R,
        Tr2L,
        Tr2R,
        UnitsControlH,
        UnitsControlw1,
        UnitsControlw2,
        UnitsControlw3,
        UnitsControlb1,
        UnitsControlb2,
        UnitsControlb3,
        UnitsControlHsp1,
        UnitsControlHsp2,
        UnitsControlHf,
        UnitsControlB1f,
        UnitsControlB3f,
        UnitsControlW1f,
        UnitsControlW3f,
        /// <summary>
        /// none equals None (0). A member added after it would take 1, which is H.
        /// </summary>
        none = None
    }

    public enum BridgeSpanQuote
    {
        None,
        L,
        f,
        Tb,
        Tt,
        Asx,
        s1,
        s2,
        treinf,
        DefinitionL,
        DefinitionF,
        DefinitionTB,
        DefinitionTT,
        DefinitionS1,
        DefinitionS2,
        /// <summary>
        /// S1 (15) and s1 (6) are separate values, as are S2 (16) and s2 (7).
        /// </summary>
        S1,
        S2,
        Adx,
        Tr
    }

    public enum CatSuoloIta18Enum
    {
        CatA,
        CatB,
        CatC,
        CatD,
        CatE
    }

    public enum CatTopoIta18Enum
    {
        CatT1,
        CatT2,
        CatT3,
        CatT4
    }

    public enum ClasseDiUsoEnum
    {
        ClassI,
        ClassII,
        ClassIII,
        ClassIV
    }

    public enum DatumEnum
    {
        WGS84,
        ED50
    }

    public enum DimensionalFigureEnum
    {
        None,
        Displacements,
        FORZA_SPORGENTE,
        TRAVI_3D,
        DEFAULT,
        PILASTRO_3D,
        PILASTRO_PLASTICO,
        CLASSE_DUTTILITA,
        PARETE,
        BUILDING,
        INFINITO,
        Time,
        Displacement,
        Pure,
        Acceleration,
        MassLinearConcentrated,
        Angle,
        Thickness,
        Length,
        SpostLength,
        Adimensional,
        Force,
        ForcePerLength,
        Moment,
        /// <summary>
        /// l (24) and L (25) are two separate values, unlike the case aliases below.
        /// </summary>
        l,
        L,
        F,
        F_specific,
        Rf,
        energy,
        Velocity,
        Length2,
        Stress,
        LINEAR_DISPLACEMENT,
        FORCE_LENGHT,
        Area,
        Sigma,
        Strain,
        Pressure,
        Curvature,
        length = Length,
        /// <summary>
        /// Enum.Parse is case-sensitive unless told otherwise. These aliases let it read "length"
        /// and "Lenght" as Length (18), and the ones below do the same for the other spellings
        /// listed.
        /// </summary>
        Lenght = Length,
        force = Force,
        FORCE = Force,
        forcePerLength = ForcePerLength,
        /// <summary>
        /// forcePerLength and ForcePerLenght are both 22, ForcePerLength.
        /// </summary>
        ForcePerLenght = ForcePerLength,
        stress = Stress,
        STRESS = Stress,
        adimensional = Adimensional,
        /// <summary>
        /// A member added after NONE would take None + 1 = 1, which is Displacements. New members
        /// go before the aliases or get a value of their own.
        /// </summary>
        NONE = None
    }

    public enum DirectionEnum
    {
        /// <summary>
        /// default(DirectionEnum) is Z (0), not None (5) or NotDefined (8), so an unset field reads
        /// as Z.
        /// </summary>
        Z,
        X,
        Y,
        All,
        XY,
        None,
        XZ,
        YZ,
        NotDefined,
        /// <summary>
        /// A member added after ALL would take All + 1 = 4, which is XY.
        /// </summary>
        ALL = All
    }

    public enum Dxf3DFaceEnum
    {
        CustomTriangles,
        CustomQuadriliterals,
        CustomPolygon,
        CustomMaterial,
        Ignore,
        masonryShell,
        tri3_3node_membrane,
        membrane,
        plate_DKT,
        shell
    }

    public enum DxfLineEnum
    {
        CustomMaterial,
        CustomTruss,
        External,
        Ignore,
        truss,
        beam,
        column,
        damper
    }

    public enum DxfPolyfaceMeshEnum
    {
        CustomQuadriliterals,
        Ignore,
        flat,
        ascending
    }

    /// <summary>
    /// default(ElementTypeEnum) is Bar (0). NotDefined is 15 and All is 11.
    /// </summary>
    public enum ElementTypeEnum
    {
        Bar,
        GeometryPointRestraint,
        GroupObject,
        GeometrySlab,
        ManualNode,
        Interface2,
        Quad,
        RigidMasterJoint,
        Spring,
        GroundBeam,
        Frame,
        All,
        Restraint,
        Joint,
        Vertex,
        NotDefined,
        FiberFrameSection,
        bridge,
        Node,
        NodeC,
        Interface,
        InterfaceMF,
        Truss,
        Solid,
        Fiber,
        FrameSection,
        GeometryFrame,
        GeometryPanel,
        GeometryLineRestraint,
        SurfaceRestraint,
        Arch,
        Opening,
        ModelPoint,
        Layer,
        Slab,
        LineReference,
        BarrelVault,
        CrossVault,
        CloisterVault,
        SpecchioVault,
        DomicalVault,
        Dome,
        Drum
    }

    public enum FrameSectionTypeEnum
    {
        FiberFrameSection
    }

    public enum IntegratorEnum
    {
        Force,
        Displacement,
        Newmark,
        HHT,
        Wilson
    }

    /// <summary>
    /// End of the bridge an abutment stands at. The first one (left, SX) carries the span on
    /// its right side (Right), the last one (DX) on its left side (Left): the wizard pages name
    /// the same two ends in these ways.
    /// </summary>
    public enum kindOfAbutment
    {
        /// <summary>
        /// default(kindOfAbutment) is SX (0). Right, AB1, AbutmentIn and right are also 0; Left and
        /// left are 1, like DX. A member added after right would take 1, which is DX.
        /// </summary>
        SX,
        DX,
        Left = DX,
        Right = SX,
        AB1 = SX,
        AbutmentIn = SX,
        left = Left,
        right = Right
    }

    public enum LimitStateEnum
    {
        U,
        SLU_ALL,
        SLU_GEO,
        SLU_OTHER,
        SLE_Crack,
        SLE_Deformation,
        SLE_Stress
    }

    public enum LivelloConoscenza
    {
        /// <summary>
        /// Starting at 1 makes each value the level's number. default(LivelloConoscenza), which is
        /// 0, is no named member.
        /// </summary>
        LC1 = 1,
        LC2,
        LC3
    }

    public enum ModeOfUseEnum
    {
        DesignElem,
        DesignNode,
        BARRE,
        OPENINGS,
        GROUNDBEAMS,
        ARCHES,
        BARRELVAULTS,
        DOMEVAULTS,
        PANELS,
        RST,
        FRAMES,
        COLUMNS,
        BRIDGES,
        MATERIAL_TYPE,
        STEEL,
        SPRING_MATERIAL,
        GEOBASED,
        FIBER,
        CONCRETE,
        LOADS,
        Select,
        DRAW_GEOMETRY_BY_TWO_POINTS,
        DRAW_GEOMETRY_1_POINT,
        DRAW_GEOMETRY_BY_TWO_POINTS2,
        DRAW_TO_LINE_RESTRAINT,
        DRAW_SURFACE_BARREL_VAULT_BY_3_POINT,
        DRAW_ARCH,
        DRAW_TRUSS,
        DRAW_OPENING_SURFACE_BY_3_POINT,
        DRAW_FIBER_BY_BRUSH,
        MaterialStressStrainEdit,
        SectionEdit,
        MaterialMechanicsEdit,
        LoadConditionEdit,
        SeismicLoadConditionEdit,
        PropertyShapeStraightEdit,
        PropertyShapeBidimensionalEdit,
        DEFINE_BRIDGE,
        LoadDefinition,
        LoadCombinationDefinition,
        AnalysisDefinition
    }

    public enum PdeltaEffectEnum
    {
    }

    public static class PurposeTemplateEnum
    {
        /// <summary>
        /// A const is copied into each assembly that reads it when that assembly is compiled.
        /// Changing it needs those assemblies rebuilt.
        /// </summary>
        public const PurposeTypeEnum GROUP_OBJECT = PurposeTypeEnum.Group;
    }

    public enum PurposeTypeEnum
    {
        SEZIONE,
        ELEMENTO_MBS,
        ELEMENTO_SPRING,
        ELEMENTO,
        PushOver,
        StressStrain,
        Section,
        MaterialMechanics,
        LoadCondition,
        SeismicLoadCondition,
        PropertyShapeStraightLine,
        PropertyShapeBidimensionalLine,
        Group,
        Material,
        Load,
        Element_FiberSection,
        LoadCombination,
        Response,
        LoadDynamicFunction_Special,
        Material_Elastic,
        Material_Masonry,
        Material_Concrete,
        Material_Steel,
        Material_Geotechnical,
        Material_Timber,
        MomentCurvature,
        ForceConcrete,
        ForceSteel,
        ForceSectios,
        LoadForceLinear,
        LoadTemperature,
        LoadPrecoveredDisplacement,
        ForceRigidElementWeight,
        Masonry,
        Steel,
        MaterialMasonry,
        LoadTimeHistory,
        SchemaAnalysis,
        None,
        GeologicalUnit,
        Concrete,
        C,
        G,
        Materials,
        Loads,
        Schema,
        AnalysisSolution,
        MasonryWall,
        JETGROUTING1,
        Soil,
        ConstructionMaterial,
        Ground,
        Muratura,
        COMPUTATIONAL,
        Section_Beam_Column_rectangular,
        Section_Slab,
        RCMATERIAL,
        SOIL,
        Fiber,
        IronBarsDefinition,
        AreaLoad,
        LineLoad,
        PointLoad,
        VaultLoad,
        LoadTamplate,
        TemplateStageItems,
        MasonryMaterial,
        Adaptic_Dynamic_Load_Function,
        TemplateObject
    }

    public enum PushModalTypeEnum
    {
        PushModalMassType,
        PushModalSingleMode,
        PushModalMultiMode_Custom
    }

    public enum PushOverCurveType
    {
        PushOver,
        PushOverForceNormalized,
        CurveSingleforce_displacement,
        CurveBaseShear_displacement
    }

    public enum QuantityType
    {
    }

    public enum QuickCommandEnum
    {
        New,
        Open,
        Save,
        SaveAs,
        Redo,
        Undo,
        NewModel
    }

    public enum RegulationEnum
    {
        ItalianNTC18,
        NZS1170_5,
        Custom
    }

    public enum ResponseTypeEnum
    {
        None,
        ThrustRespDetailed,
        ElemShearElasticDebug,
        NodalEquilibriumDebug,
        GaussPointForcesDebug,
        GaussPointForcesTotalDebug,
        InterfaceRespDetailed,
        NodalEquilibriumRespDetailed,
        GaussPointForcesRespDetailed,
        ElemDiagrRespDetailed,
        GaussPointForcesTotalRespDetailed,
        ElemShearElasticRespDetailed,
        InterfaceManageForceRespDetailed,
        StressesRespDetailed,
        RampFrameSpringRespDetailed,
        PlateShellFromKirchhoff,
        PlateShellFromReissner,
        PlateFromReissner,
        PlateFromKirchhoff,
        FrameSpringRespGraphic,
        FrameSpringRespDetailed,
        FrameSpringRespDetailed100,
        WallRespGraphic,
        ConstraintInterfaceRespDetailed,
        TensorRespDetailed,
        Nothing,
        Displacements,
        DisplacementsAbsolute,
        DisplacementsX,
        DisplacementsY,
        DisplacementsZ,
        DiagonalQuadPhase,
        TrussStress,
        TrussStrain,
        TrussForce,
        TrussDisplacement,
        VerificationTransversal1,
        Transversal1,
        Transversal2,
        Sliding,
        SlidingOutOfPlane,
        Transversal1Phase,
        Transversal2Phase,
        SlidingPhase,
        SlidingOutOfPlanePhase,
        PUSH_OVER,
        INCREMENTAL_2D,
        FrameVY,
        FrameVZ,
        FrameVRdY,
        FrameVRdZ,
        FrameVRdRatioY,
        FrameVRdRatioZ,
        FrameChordRotation,
        FrameChordRotationY,
        FrameChordRotationZ,
        FrameChordRotationRatio,
        FrameChordRotationYRatio,
        FrameChordRotationZRatio,
        FrameCurva,
        FrameCurvaY,
        FrameCurvaZ,
        FrameN,
        FrameMz,
        FrameMy,
        FrameMt,
        FrameCurvaT,
        FrameM,
        FrameBetaX,
        FrameBetaY,
        FrameBetaZ,
        FrameBetaT,
        NRdRatio,
        SigmaNcX,
        SigmaNcY,
        SigmaNtRdRatio,
        SigmaNtX,
        SigmaNtY,
        SigmaNcXRatio,
        SigmaNcYRatio,
        SigmaNtXRatio,
        SigmaNtYRatio,
        MapQuadStrainPlastic,
        MapQuadRatioStrainPlastic,
        SigmaMainTensileStress,
        SigmaMainCompressionStress,
        SigmaGlobalX,
        SigmaGlobalY,
        SigmaGlobalZ,
        VonMisesStress,
        SigmaGlobalXY,
        SigmaGlobalXZ,
        SigmaGlobalYZ,
        SigmaLocalY,
        SigmaLocalX,
        FrameVRd,
        FrameNRd,
        FrameMyRd,
        FrameMzRd,
        FrameMRd,
        FrameMtRd,
        FrameBetaRd,
        FrameBetaTRd,
        FrameVRdRatio,
        FrameNRdRatio,
        FrameMyRdRatio,
        FrameMzRdRatio,
        FrameMRdRatio,
        FrameMtRdRatio,
        FrameBetaRdRatio,
        FrameBetaTRdRatio,
        FrameVX,
        N,
        Mz,
        My,
        Mt,
        T,
        Gtheta,
        GtTheta,
        ShearForceY,
        ShearForceZ,
        NRdRatioY,
        NRdRatioZ,
        NtRdRatio,
        NtRdRatioY,
        NtRdRatioZ,
        ResponseFlagNcXRatio,
        ResponseFlagNcYRatio,
        ResponseFlagNtXRatio,
        ResponseFlagNtYRatio,
        SigmaNcY_trace,
        SigmaNcRdRatio,
        SigmaNcRdXRatio,
        SigmaNcRdYRatio,
        SigmaNtRdXRatio,
        SigmaNtRdYRatio,
        MapLocalStrainDirX,
        MapLocalStrainDirY,
        MapLocalPlasticStrainDirX,
        MapLocalPlasticStrainDirY,
        MapLocalRatioPlasticStrainDirY,
        MapLocalRatioPlasticStrainDirX,
        ClusterDamageIndex,
        ClusterDamageIndexShear,
        EventOccurrencesFailure,
        EventOccurrencesLifeSafety,
        EventOccurrencesImmediateOccupancy,
        EventOccurrencesCollapsePrevention,
        QuadDiagonalCombination,
        DISPLACEMENT,
        VELOCITY,
        ACCELERATION,
        TRANSLATIONS,
        ROTATIONS_X,
        ROTATIONS_Y,
        ROTATIONS_Z,
        REACTIONS,
        REACTIONS_X,
        REACTIONS_Y,
        REACTIONS_Z,
        REACTIONM_X,
        REACTIONM_Y,
        REACTIONM_Z,
        Spectral,
        IsoAni,
        Undeformed,
        Transparency,
        FS_Slope,
        FS_Uplift,
        FS_Wedge,
        PosDisplacement,
        StrainEnergy,
        Force_Trasv_1,
        Force_Trasv_2,
        Force_SlidOutPlan,
        Force_Slid,
        Strength_Force_Trasv_1,
        Strength_Force_Trasv_2,
        Strength_Force_Slid,
        Strength_Force_SlidOutPlan,
        Displ_Trasv_1,
        Displ_Trasv_2,
        Displ_Slid,
        Displ_SlidOutPlan,
        Ductility_N_structure,
        Ductility_NS_structure,
        Ductility_N,
        Ductility_NS,
        ElementResponse,
        Null,
        Elem_MembraneShell_MainCompressiveNormalStressesSpectardLSA,
        Elem_MembraneShell_MainNormalCompressiveStrainsSpectraLSA,
        Elem_MembraneShell_MainNormalCompressiveStrainsSpectraNLA,
        Elem_MembraneShell_MainTensileNormalStressesSpectardLSA,
        Elem_MembraneShell_MainNormalTensileStrainsSpectraLSA,
        Elem_MembraneShell_MainNormalTensileStrainsSpectraNLA,
        Elem_MembraneShell_MainNormalCompressiveStressesNLA,
        Elem_MembraneShell_MainNormalTensileStressesNLA,
        Elem_MembraneShell_MainTensileNormalStressesSpectardNLA,
        Elem_MembraneShell_MainCompressiveNormalStressesSpectardNLA,
        Elem_MembraneShell_OutOfPlaneShearStressesSpectraNLA,
        Elem_MembraneShell_OutOfPlaneShearStressesSpectraLSA,
        Elem_MembraneShell_PrincipalShearStressesSpectraNLA,
        Elem_MembraneShell_PrincipalShearStressesSpectraLSA,
        Elem_MembraneShell_xShearStressesNLA,
        Elem_MembraneShell_xShearStressesLSA,
        TensionStatus,
        CompressionStatus,
        PhaseStatus,
        TranslationalStatus,
        Trasv_1,
        Trasv_2,
        Slid_1,
        SlidOutPlan_1,
        TypeModel,
        TypeModel2,
        TypeModel3,
        TypeModel4,
        TrussTypeEnum,
        TrussStatus,
        TrussPhase,
        Void,
        SectionDisplacement,
        SectionDeformation,
        SectionForce,
        ForceDisplacement,
        ForceDeformation,
        MomentCurvature,
        ShearStrain,
        /// <summary>
        /// A member added after NONE would take 1, which is ThrustRespDetailed.
        /// </summary>
        NONE = None
    }

    public enum SaveQuadDxfEnum
    {
        Lines,
        Face3D,
        PolyfaceMesh
    }

    public enum Schema1Lane1VehicleType
    {
        s3As1,
        s3A17,
        s3A23,
        s3A24
    }

    public enum SelectionByEnum
    {
        Group,
        Material,
        Loads,
        Attribute
    }

    public enum ShapeArchEnum
    {
        /// <summary>
        /// default(ShapeArchEnum), which is 0, is no named member, so a field left unset holds none
        /// of the three shapes.
        /// </summary>
        Parabolic = 1,
        Elliptical = 2,
        Circular = 3
    }

    public enum SnapOptionEnum
    {
        Automatic,
        TopPlane,
        BottomPlane,
        All,
        /// <summary>
        /// A member added after Auto would take 1, which is TopPlane.
        /// </summary>
        Auto = Automatic
    }

    public enum SpringPurposeEnum
    {
        SlidStress,
        SlidOutOfPlanStress,
        AxialForceStress,
        TrasvForceStress,
        Status,
        Translational,
        Truss
    }

    // The values are the tags of the constitutive-law window's laws.
    public enum SpringTypeEnum
    {
        /// <summary>
        /// Explicit values need not be in order. Each name keeps its number wherever it stands in
        /// the list.
        /// </summary>
        ElastoPlasticType = 2,
        CoulumbType = 11,
        CoulumbType02 = 12,
        /// <summary>
        /// Being 0, this is what an unset field of this type reads as.
        /// </summary>
        NoSpringSelected = 0,
        ElasticType = 1,
        CollapsibileType = 4,
        HystereticType = 8,
        StokType = 10,
        Concrete01Type = 15,
        Concrete02Type = 13,
        ReinforcingBarType = 16,
        /// <summary>
        /// Takes 17 from ReinforcingBarType, and PlasticFrame takes 18. A member inserted before
        /// them without a value shifts both numbers.
        /// </summary>
        ZeroLengthAxialOnly,
        PlasticFrame
    }

    public enum StructureTypologyEnum
    {
        Masonry,
        ReinforcedConcrete,
        Steel,
        Timber
    }

    public enum TipoDiCostruzioneEnum
    {
        TemporaryStructures,
        OrdinaryBuildings,
        StrategicStructures
    }

    public enum TrunkEnum
    {
        Isolator,
        EsternaSinistra
    }

    public enum TypeAnalysisEnum
    {
        Modal,
        NonLinearDynamic,
        Nonlinear,
        SpectralModal,
        Static,
        Gravitational,
        IRUnload,
        MODAL_ANALYSIS,
        RESPONSE_SPECTRUM,
        RESPONSE_SPECTRUM_MODAL,
        BUCKLING,
        NonLinearStatic,
        CombinationOf,
        Transient,
        Seismic,
        Pushover,
        Spectral,
        TimeHistory,
        /// <summary>
        /// MODAL is Modal (0), not MODAL_ANALYSIS (7). A member added after it would take 1, which
        /// is NonLinearDynamic.
        /// </summary>
        MODAL = Modal
    }

    public enum UnitSetEnum
    {
        DEFAULT,
        Si_Unit_Rad,
        unknow,
        Si_kN_mm_s,
        Others,
        Si_N_m_deg,
        Si_kN_m_deg,
        Si_kN_mm_deg
    }

    public enum updatePreviewEnum
    {
        NONE,
        SectionCutPreview,
        BridgePlanPreview,
        SectionSelectedPreview,
        BridgeSelectedPreview,
        rendereQuote,
        nessuno,
        zoomElementi,
        rigenerareAssiInerziali,
        ALL,
        POINT,
        UPDATE,
        updateSection,
        updateProject,
        updateProjectAndSection,
        updateCrossSectionDefinition,
        UpdateSection,
        UpdateGeometryDefinition,
        UpdatePreviewSection,
        UpdatePreviewProfile
    }

    public enum ValidationTypeEnum
    {
        /// <summary>
        /// default(ValidationTypeEnum) is MinBiggerThanF (0). none is 7, not the default.
        /// </summary>
        MinBiggerThanF,
        PositiveNumber,
        ValueGreaterEqualThanMin,
        ValidMinMax,
        ValidMinBorderMaxBorder2,
        ValidMin,
        ValidMinBorder,
        none
    }

    public enum VersionCodeEnum
    {
        Demo,
        PLATE_1_0_b,
        ARCHES_1_0_c,
        Rail,
        ItalianPlusPlus,
        ItalianPlus,
        Versione_Demo,
        Build_New,
        Build_NewRailA,
        v2018,
        SilverInt,
        GoldInt
    }

    public enum VerticalAlignmentEnum
    {
        Center,
        Top,
        Bottom,
        /// <summary>
        /// The case aliases let case-sensitive Enum.Parse read "center", "CENTER", "top" and the
        /// like. ToString may return any of the spellings.
        /// </summary>
        center = Center,
        CENTER = Center,
        top = Top,
        TOP = Top,
        bottom = Bottom,
        BOTTOM = Bottom
    }

    public enum ViewColorElementEnum
    {
        None,
        NODE,
        PLATE,
        FrameDimensions,
        Nothing,
        DisplacementsAbsolute,
        DisplacementsX,
        DisplacementsY,
        DisplacementsZ,
        Phase,
        TrussStress,
        TrussStrain,
        TrussForce,
        TrussDisplacement,
        VerificationTransversal1,
        Transversal1,
        Transversal2,
        Sliding,
        SlidingOutOfPlane,
        Transversal1Phase,
        Transversal2Phase,
        SlidingPhase,
        SlidingOutOfPlanePhase,
        Combination,
        CREE,
        SEZ_VERIFICATION_LIVELLO_SICUREZZA_ELASTICO_CALCESTRUZZO,
        SEZ_VERIFICATION_LIVELLO_SICUREZZA_ELASTICO_CALCESTRUZZO_VC,
        SEZ_VERIFICATION_LIVELLO_SICUREZZA_ELASTICO_ACCIAIO,
        SEZ_VERIFICATION_LIVELLO_SICUREZZA_ELASTICO_ACCIAIO_VC,
        SEZ_VERIFICATION_LIVELLO_SICUREZZA_ELASTICO_FRP,
        SEZ_VERIFICATION_LIVELLO_SICUREZZA_ELASTICO_FRP_VC,
        SEZ_VERIFICATION_LIVELLO_SICUREZZA_STATICO_CALCESTRUZZO,
        SEZ_VERIFICATION_LIVELLO_SICUREZZA_STATICO_CALCESTRUZZO_VC,
        SEZ_VERIFICATION_LIVELLO_SICUREZZA_STATICO_ACCIAIO,
        SEZ_VERIFICATION_LIVELLO_SICUREZZA_STATICO_ACCIAIO_VC,
        STRUCTURE_VERIFICATION_LIVELLO_SICUREZZA,
        STRUCTURE_VERIFICATION_LIVELLO_SICUREZZA_FONDAZIONE,
        STRUCTURE_VERIFICATION_SPOSTAMENTI_ORIZZONTALI,
        STRUCTURE_VERIFICATION_SPOSTAMENTI_VERTICALI,
        BRIDGE_PIERS_ELASTIC_SAFETY_LOAD_LEVEL_CM,
        BRIDGE_PIERS_ELASTIC_SAFETY_LOAD_LEVEL_SLS,
        STRUCTURE_VERIFICATION_LIVELLO_SICUREZZA_ELASTICO,
        STRUCTURE_VERIFICATION_LIVELLO_SICUREZZA_SLD,
        STRUCTURE_VERIFICATION_LIVELLO_SICUREZZA_STATICO,
        STRUCTURE_VERIFICATION_LIVELLO_SICUREZZA_SLU,
        BRIDGE_PIERS_DISPLACEMENTS,
        BRIDGE_PIERS_CM,
        ELEMENTS_VERIFICATION_STRUCTURAL_DAMAGE_STATE_SLV,
        ELEMENTS_VERIFICATION_STRUCTURAL_DAMAGE_STATE_SLV_VC,
        ELEMENTS_VERIFICATION_STRUCTURAL_DAMAGE_STATE_SLD,
        ELEMENTS_VERIFICATION_STRUCTURAL_DAMAGE_STATE_SLD_VC,
        SEZ_VERIFICATION_DUCTILITY_CLASS_CONCRETE,
        SEZ_VERIFICATION_DUCTILITY_CLASS_CONCRETE_VC,
        SEZ_VERIFICATION_DUCTILITY_CLASS_STEEL,
        SEZ_VERIFICATION_DUCTILITY_CLASS_STEEL_VC,
        BRIDGE_RC_PIERS_MRD_FLESSIONE_PLASTIC_HINGE_ROTATION,
        BRIDGE_RC_PIERS_LOCAL_DEFORMABILITY_LEVEL,
        BRIDGE_RC_PIERS_LOCAL_DEFORMABILITY_PLASTIC_HINGES_ROTATION,
        BRIDGE_RC_PIERS_VRD_TAGLIO_ELASTIC_SAFETY_LOAD_LEVEL,
        BRIDGE_RC_PIERS_VRD_TAGLIO_ELASTIC_SAFETY_LOAD_LEVEL_PLASTIC_HINGES,
        BRIDGE_RC_PIERS_MRD_FLESSIONE_DEFORMATION_LIMIT,
        SEZ_VERIFICATION_DUTTILITY,
        SEZ_VERIFICATION_DUTTILITY_VC,
        SEZ_VERIFICATION_LIVELLO_PRESSOFLESSIONE_STATICO_CALCESTRUZZO,
        SEZ_VERIFICATION_LIVELLO_PRESSOFLESSIONE_STATICO_CALCESTRUZZO_VC,
        SEZ_VERIFICATION_LIVELLO_WILLIAM_WARNKE_CALCESTRUZZO,
        SEZ_VERIFICATION_LIVELLO_WILLIAM_WARNKE_CALCESTRUZZO_VC,
        SEZ_VERIFICATION_LIVELLO_THOMAS_WASHA_CALCESTRUZZO_BIASSIALE,
        SEZ_VERIFICATION_LIVELLO_THOMAS_WASHA_CALCESTRUZZO_BIASSIALE_VC,
        ELASTIC_NET_LIFE_TEMPERATURE,
        PLASTIC_NET_LIFE_TEMPERATURE,
        BRIDGE_STEEL_PIERS_VEd_INSTABILITY_ELASTIC_SAFETY_LOAD_LEVEL,
        SEZ_VERIFICATION_ULTIMATE_STRAIN_CONCRETE,
        SEZ_VERIFICATION_ULTIMATE_STRAIN_CONCRETE_VC,
        SEZ_VERIFICATION_ULTIMATE_STRAIN_STEEL,
        SEZ_VERIFICATION_ULTIMATE_STRAIN_STEEL_VC,
        SPRING_ULTIMATE_INTERACTION,
        INCLUSION_ULTIMATE_INTERACTION,
        FIBER_ELASTIC_NET_LIFE_TEMPERATURE,
        FIBER_PLASTIC_NET_LIFE_TEMPERATURE,
        INCLUSION_FORCES,
        INCLUSION_OFFSET,
        INCLUSION_CAPACITY,
        INCLUSION_PHASE,
        STRUCTURE_REINFORCED_CONCRETE_SOLUTE_YALUE,
        FRAMES_MAX_RELATIVE_DISPLACEMENTS,
        ARCH_MAX_RELATIVE_DISPLACEMENTS,
        BARREL_VAULT_MAX_RELATIVE_DISPLACEMENTS,
        PANELS_MAX_RELATIVE_DISPLACEMENTS,
        BRIDGE_STEEL_PIERS_SFORZO_ASSIALE_COMPRESSIONE_INSTABILITY_SLENDERNESS_RATIO,
        RST_CONES_LEVEL_REINFORCED_CONCRETE,
        INTERACTION_DIAGRAM_SAFETY_LEVEL,
        INTERACTION_DIAGRAM_TENSION_STATE,
        BRIDGE_RC_PIERS_TRAZIONE_FLESSIONE_TENSO_TENSIONALE_STATE,
        INTERACTION_DIAGRAM_DUCTILITY_STATE,
        MBS_PURPOSE,
        SPRING_PURPOSE,
        ELEMENTS_PURPOSE,
        STRESS_STRAIN,
        ELEMENT_ELONGATION,
        SPRING_FORCES,
        SPRING_OFFSET,
        SPRING_CAPACITY,
        SPRING_PHASE,
        SEZ_PURPOSE,
        MBS_PHASE,
        MBS_LIMITS_LINE_ELASTIC,
        MBS_LIMITS_LINE_PREAMPLIFICATION,
        MBS_LIMITS_LINE_AMPLIFICATION_AND_LOCALIZATION,
        MBS_LIMITS_LINE_LIMIT_STATE,
        MBS_LIMITS_LINE_FAILURE,
        MBS_FORCES,
        MBS_OFFSET,
        MBS_CAPACITY,
        BRIDGE_NODES_SIGMA_P_FUSTO_CM,
        BRIDGE_NODES_SIGMA_P_FUSTO_SLV_SLD,
        WhiteBlack,
        FrameResponseVy,
        FrameResponseVz,
        FrameResponseRdVy,
        FrameResponseRdVz,
        FrameResponseRdRatioVy,
        FrameResponseRdRatioVz,
        FrameResponseChordRot,
        FrameResponseChordRotY,
        FrameResponseChordRotZ,
        FrameResponseChordRotRatio,
        FrameResponseChordRotYRatio,
        FrameResponseChordRotZRatio,
        FrameResponseCurv,
        FrameResponseCurvY,
        FrameResponseCurvZ,
        FrameResponseN,
        FrameResponseMz,
        FrameResponseMy,
        FrameResponseMt,
        FrameResponseCurvT,
        FrameResponseM,
        FrameResponseBetaX,
        FrameResponseBetaY,
        FrameResponseBetaZ,
        FrameResponseBetaT,
        NResponseRdRatio,
        SigmaNcXResponse,
        SigmaNcYResponse,
        SigmaNtResponseRdRatio,
        SigmaNtXResponse,
        SigmaNtYResponse,
        SigmaNcXResponseRatio,
        SigmaNcYResponseRatio,
        SigmaNtXResponseRatio,
        SigmaNtYResponseRatio,
        QuadShellStrainPlasticResponse,
        QuadShellRatioStrainPlasticResponse,
        SigmaMainTensileResponse,
        SigmaMainCompressionResponse,
        SigmaGlobalResponseX,
        SigmaGlobalResponseY,
        SigmaGlobalResponseZ,
        VonMisesStressResponse,
        SigmaGlobalResponseXY,
        SigmaGlobalResponseXZ,
        SigmaGlobalResponseYZ,
        SigmaLocalResponseY,
        SigmaLocalResponseX,
        SigmaLocalRatioPlasticStrainResponseY,
        SigmaLocalRatioPlasticStrainResponseX,
        SigmaLocalPlasticStrainResponseX,
        SigmaLocalPlasticStrainResponseY,
        SigmaLocalStrainResponseX,
        SigmaLocalStrainResponseY,
        Sigma,
        Material,
        Default,
        AreaLoad_Color,
        Section,
        LineLoad_Color,
        PointLoad_Color,
        MaterialTexture
    }

    public enum ViewDirectionEnum
    {
        XY,
        ViewXZ,
        ViewYZ
    }

    public enum ViewTypeEnum
    {
        Computational,
        Geometric,
        XY,
        ViewGeometricModel,
        ViewComputationalModel,
        Model
    }

    /// <summary>
    /// Any member added after a group of aliases needs an explicit value, or it repeats an existing
    /// one. A switch can take only one of the names that share a number. ToString may return any of
    /// them, and Enum.GetValues lists such a value once per name.
    /// </summary>
    public enum WizardEnum
    {
        None,
        Model,
        RegularBuildingWizard1,
        RegularBuildingWizard2,
        PannelloWizard,
        WizardSolver,
        WizardOpen,
        WizardOpenNow,
        WizardNewCustomPath,
        WizardArchesVaultsAQ,
        WizardArchesVaultsImportDXF,
        WizardArchesVaultsPoints,
        WizardArchesVaultsPointer,
        WizardArchesVaultsCustomPath,
        WizardArchesVaultsNaturalLine,
        HISTRAWizard,
        // The wizard window, the main window, the builders (WizardManager) and the geometry
        // redefinition name the same kind of model or choice differently: those names are one value.
        Arch = WizardArch,
        /// <summary>
        /// A member without a value takes the one before it plus one, even after an alias. This
        /// member restarts the count at 16, so WizardDome is 17, WizardArch is 18 (which makes Arch
        /// 18) and WizardSailVault is 28.
        /// </summary>
        SectionCut = HISTRAWizard + 1,
        WizardDome,
        WizardArch,
        WizardBarrelVault,
        WizardCloisterashlar,
        WizardCrossVault,
        WizardDomicalVault,
        WizardSpecchioashlar,
        WizardBridge1,
        WizardBridge2,
        WizardBridge3,
        WizardFramedStructure,
        WizardSailVault,
        Frame = WizardFramedStructure,
        Bridge = WizardBridge1,
        BarrelVault = WizardBarrelVault,
        CrossVault = WizardCrossVault,
        DomicalVault = WizardDomicalVault,
        CloisterVault = WizardCloisterashlar,
        SpecchioVault = WizardSpecchioashlar,
        Dome = WizardDome,
        DXF = WizardArchesVaultsImportDXF,
        Bridge2 = WizardBridge2,
        /// <summary>
        /// Explicit, because without a value NewModel would follow Bridge2 (25) and take 26, which
        /// is WizardBridge3. With it, NewModel is 29, one past WizardSailVault (28).
        /// </summary>
        NewModel = WizardSailVault + 1,
        Bridge3 = WizardBridge3,
        /// <summary>
        /// Load is 6 (WizardOpen), LoadRecentFile is 7 (WizardOpenNow) and ModelUpdate is 5
        /// (WizardSolver).
        /// </summary>
        Load = WizardOpen,
        LoadRecentFile = WizardOpenNow,
        ModelUpdate = WizardSolver,
        /// <summary>
        /// BridgeWizard and WizardRailBridges are 24 like WizardBridge1. XModel and
        /// WizardRoadBridges are 25. RegularBuildingWizard3 is 26, the same as WizardBridge3, not a
        /// third building wizard value.
        /// </summary>
        BridgeWizard = Bridge,
        WizardRailBridges = Bridge,
        XModel = Bridge2,
        WizardRoadBridges = Bridge2,
        RegularBuildingWizard3 = Bridge3,
        /// <summary>
        /// Explicit for the same reason. After RegularBuildingWizard3 (26) it would take 27, which
        /// is WizardFramedStructure. Here it is 30, and the members after it run from 31 to 37.
        /// </summary>
        VERIFY_BRIDGE_GIRDERS = NewModel + 1,
        VERIFY_BRIDGE_BOX,
        VERIFY_BRIDGE_BEAMS,
        ArchDesign,
        Wizard_Bridge_Geometryc,
        Wizard_Tank_Geometry,
        Wizard_Tank_Acceptance_Tests,
        QuickBeamEnum,
        /// <summary>
        /// These plural names repeat 19 to 23, the values of BarrelVault through SpecchioVault.
        /// </summary>
        BarrelVaults = WizardBarrelVault,
        CrossVaults = WizardCrossVault,
        DomicalVaults = WizardDomicalVault,
        CloisterVaults = WizardCloisterashlar,
        SpecchioVaults = WizardSpecchioashlar,
        /// <summary>
        /// Explicit, because after SpecchioVaults (23) it would take 24, which is WizardBridge1.
        /// Here it is 38, one past QuickBeamEnum (37), so PlainMesh ends at 47.
        /// </summary>
        IndependentVaults = QuickBeamEnum + 1,
        PlainFaceWallShape,
        PlainFaceGeometryOvertons,
        PlainFaceMesh,
        PlainFaceRigid,
        PlainFaceShape,
        MasonryColumn,
        TimberFloor,
        ReinforceConcreteFloor,
        PlainMesh
    }

    public enum AnalysisQuickSelectorEnum
    {
        None,
        All,
        Modal,
        SLE,
        Seismic,
        SeismicX,
        SeismicY,
        Load,
        SLU_STR,
        SLU_GEO
    }

    public enum ExtensionFilesEnum
    {
        ExcelByOLEDB,
        Excel2007By_OLEDB
    }

    public enum ReportTableEnum
    {
        Null,
        InputNodiElem,
        InputQuadElem,
        InputVertexElem,
        InputSolidElem,
        InputFiberElem,
        InputTrussElem,
        InputFrameElem,
        InputTieContactiClu,
        InputTieContactiSlu,
        InputMatFC,
        InputMatSteel,
        InputMatSection,
        InputLoadsForceLoads,
        InputLoadsLinearForce,
        InputLoadsTemperature,
        InputLoadsPrecodedDisplacements,
        InputLoadsElementsRigidWeightLoads,
        InputLoadsLinearInertia,
        InputLoadsConcentratedInertia,
        InputAnalysesAnalysis,
        InputAnalysesModelCombination,
        InputAnalysesConstraints,
        OutputStructureNonLinear,
        OutputStructureModal,
        OutputElementsNodes,
        OutputElementsQuadStresses,
        OutputElementsQuadForces,
        OutputElementsQuadStrains,
        OutputElementsQuadReinforcementArea,
        OutputElementsQuadDivergences,
        OutputElementsVertexStresses,
        OutputElementsVertexForces,
        OutputElementsVertexStrains,
        OutputElementsVertexDivergences,
        OutputElementsRestraints,
        OutputElementsInterface,
        OutputElementsTruss,
        LineRestraints,
        PointRestraints,
        Masonry,
        Fiber,
        Iron,
        LoadArea,
        LoadPoint,
        LoadStraight,
        LoadCondition,
        AnalysisSolutionStrategy,
        QuadGDispl,
        QuadNodeDispl,
        QuadShear,
        QuadMainCompression,
        VertexGDispl,
        VertexNodeDispl,
        // The tables the report windows offer, under the names the report writes them by.
        LoadElements = InputLoadsForceLoads,
        Nodes = InputNodiElem,
        Solids = InputSolidElem,
        Fibers = InputFiberElem,
        Quads = InputQuadElem,
        Vertices = InputVertexElem,
        Truss = InputTrussElem,
        Frames = InputFrameElem,
        Steel = InputMatSteel,
        LoadLine = InputLoadsLinearForce,
        LoadCombination = InputAnalysesModelCombination,
        Analysis = InputAnalysesAnalysis,
        ModelPoint = InputAnalysesConstraints,
        NodeDispl = OutputElementsNodes,
        QuadStressEdges = OutputElementsQuadStresses,
        InterfaceDeltaStresses = OutputElementsInterface,
        RestraintDeltaStresses = OutputElementsRestraints,
        VertexStressEdges = OutputElementsVertexStresses,
        TrussResponse = OutputElementsTruss,
        Pushover = OutputStructureNonLinear,
        /// <summary>
        /// A member added after these aliases would take OutputStructureModal + 1 = 25, which is
        /// OutputElementsNodes.
        /// </summary>
        ModalResponseSpectrum = OutputStructureModal
    }

    public enum SolverEnum
    {
        Histra,
        NativeLibrary,
        HiperSIS,
        HiStrANonLinear,
        HiStrALinear,
        MKL32,
        MKL64,
        coreclr,
        monocore,
        Adaptic,
        Faust
    }

    public static class TemplatePurposeEnum
    {
        /// <summary>
        /// A const like the one above: its readers hold a copy from their own compilation.
        /// </summary>
        public const PurposeTypeEnum Schema = PurposeTypeEnum.Schema;
    }

    public enum TypeRestraintEnum
    {
        Support,
        Friction,
        line,
        point
    }

    public enum VelocityAssessmentEnum
    {
        PatItin,
        Simplified
    }

    public enum WindowResponseTypeEnum
    {
        Force,
        ModelLine,
        Step,
        Time,
        LoadFactor,
        Displacement,
        Moment,
        Spostamento,
        Reazione,
        Coppia,
        DuctilityFactor,
        Velocity,
        Acceleration,
        Etot,
        Epl,
        Eel,
        Einert,
        Edamp,
        Stress,
        StressRatio,
        NonLinearSpringForce,
        NonLinearSpringDisplacement
    }

    public enum AnalysisStateExitEnum
    {
        /// <summary>
        /// Being 0, Unknown is what an unset exit state reads as. Success (1) and Converged (12)
        /// are different values.
        /// </summary>
        Unknown,
        Success,
        Stopped,
        MaxIterations,
        NullStructure,
        NotConverged,
        UserBreak,
        Divergence,
        Singular,
        ConvergenceFail,
        SingularMatrix,
        NumericalInstability,
        Converged
    }

    public enum ModalConvergenceCriteriaEnum
    {
        Frequencies,
        Eigenvectors,
        /// <summary>
        /// Frequencies is 0 and Eigenvectors is 1. Every other name here is one of these two, so
        /// code can tell apart only two criteria.
        /// </summary>
        PreviousMode = Frequencies,
        Stiffness = Frequencies,
        PreviousModeAndModalEquations = Eigenvectors,
        Mass = Eigenvectors,
        ShapeAndResidual = Eigenvectors
    }

    public enum ConvegenceCriteriaEnum
    {
        FORCE,
        DISPLACEMENT,
        ENERGY,
        /// <summary>
        /// FORCE, DISPLACEMENT and ENERGY are 0, 1 and 2, and every other name is one of them. A
        /// member added after EnergeticValue would take 3.
        /// </summary>
        Forces = FORCE,
        Norm = FORCE,
        Displacements = DISPLACEMENT,
        DisplacementNorm = DISPLACEMENT,
        Energy = ENERGY,
        EnergeticValue = ENERGY
    }

    public enum ModalProcedureEnum
    {
        SubspaceIteration,
        LancDampEigen,
        ModalInverseIteration,
        InverseTriangularBuckling
    }

    public enum AdapticIntegrationSchemeEnum
    {
        HHT,
        Newmark
    }

    public enum DxfNormalEnum
    {
        AsDrawn,
        Reversed
    }

    public enum MassMatrixTypeEnum
    {
        LUMPED,
        CONSISTENT
    }

    public enum AdapticPhaseTypeEnum
    {
        NONE,
        LOAD
    }

    public enum DampingCriterionEnum
    {
        MassAndStiffness,
        SingleMode
    }

    public enum TaskOperationsEnum
    {
        MeshModel,
        GetObjectStatus,
        LoadResultsAdaptic,
        SaveModel,
        FlushAndWaitDatabase,
        CloseDatabase,
        OpenModel,
        NewModel,
        OpenWizard,
        UpdateColorMap,
        UpdateColorMap2,
        UnlockModel
    }

    public enum ThicknessLawEnum
    {
        Constant,
        Prismatic,
        Linear,
        ThicknessTtTb,
        ThicknessTtTbL
    }

    public enum TypeDataEnum
    {
        Number,
        Vehicle,
        Centrifuga,
        Frenatura,
        Serpeggio,
        WindWavedInput,
        TemperatureTraffic,
        Sismica,
        Sismica1_2,
        SpintaTerreno,
        SpintaIncrementaleTerreno,
        SpintaTerrenoAccidentale,
        Spinta,
        Spinta0,
        Spinta6
    }

    public enum PierRimpimentoEnum
    {
        Criterion1,
        Criterion2,
        Criterion3
    }

    // TemplateBase.PurposeType is one enum, PurposeTypeEnum; the callers that name a purpose
    // under another type name read these constants of it.
    public static class TemplatePurposeTypeEnum
    {
        /// <summary>
        /// Consts as above. Both must stay members of PurposeTypeEnum for the assignment to
        /// compile.
        /// </summary>
        public const PurposeTypeEnum Group = PurposeTypeEnum.Group;
        public const PurposeTypeEnum TemplateObject = PurposeTypeEnum.TemplateObject;
    }

    public enum TypeBeamEnum
    {
        Bernoulli,
        Timoshenko,
        EulerBernoulli,
        FE_GDM
    }

    public enum FrameSectionAlignmentEnum
    {
        Center,
        Bottom
    }

    public enum HorizzontalAlignmentEnum
    {
        Right,
        Left,
        Center
    }

    public enum PhaseEnum
    {
        /// <summary>
        /// default(PhaseEnum) is ELASTIC (0).
        /// </summary>
        ELASTIC,
        ELASTIC_PLASTIC,
        FIBER_DECOMPRESSED,
        FIBER_WITHOUT_ADDITION,
        FIBER_WITH_ADDITION,
        FIBER_CRUSHING,
        PLASTIC_FIBER_FATIGUE_FAILURE,
        RISK_OF_FAILURE
    }

    public enum ColorModeEnum
    {
        Histra
    }

}

namespace UtilityLibrary
{
    // In UtilityLibrary (not Tipi): the analysis windows name it with only that namespace imported.
    public enum TypeOfLoadDistribution
    {
        /// <summary>
        /// Being 0, None is what an unset distribution reads as.
        /// </summary>
        None,
        Modal,
        Seismic,
        Load,
        Push,
        Displacement
    }
}
