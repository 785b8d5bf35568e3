using System.IO;
using Objects.Object;
using ModelLibrary.Wizard;
using UtilityLibrary.Tipi;

namespace ModelLibrary
{
    /// <summary>
    /// A structural model: its data (Collections), the wizard it comes from, its files (the
    /// user's model file, the session folder it is worked in, the results database beside the
    /// model file) and its state (modified, locked by a run). The model in use is GetIstance().
    /// </summary>
    public partial class Model
    {
        static Model _istance;

        /// <summary>
        /// Data of the bridge wizard in use.
        /// </summary>
        public static WizardBridge wizardBridge = new WizardBridge();

        public Collections Collections = new Collections();

        public Model() : this(WizardEnum.WizardOpen, true)
        {
        }

        /// <summary>
        /// New empty model made by the given wizard, with a layer for each kind of element, the
        /// action categories G1, G2, Q with their partial factors and load condition 1, the self
        /// weight. When setAsIstance is true it becomes the model in use.
        /// </summary>
        public Model(WizardEnum wizard, bool setAsIstance)
        {
            Wizard = wizard;
            WizardData = WizardBase.Create(wizard);
            AddDefaultLayers();
            AddDefaultActionTables();
            AddSelfWeightCondition();
            AddDefaultCombinationCoefficients();
            if (setAsIstance)
                _istance = this;
        }

        /// <summary>
        /// The model in use; a new empty one when there is none yet.
        /// </summary>
        public static Model GetIstance()
        {
            if (_istance == null)
                _istance = new Model();
            return _istance;
        }

        /// <summary>
        /// Makes this model the one in use.
        /// </summary>
        public void SetAsIstance()
        {
            _istance = this;
        }

        public WizardEnum Wizard { get; set; }
        public WizardBase WizardData { get; set; }

        public bool IsBridge => Wizard == WizardEnum.WizardRailBridges || Wizard == WizardEnum.WizardRoadBridges || Wizard == WizardEnum.Bridge || Collections.Bridges.Count > 0;

        /// <summary>
        /// Number of degrees of freedom of the computational model.
        /// </summary>
        public int GDL { get; set; }

        public string PathSessionDir { get; set; } = "";
        public string UserFilePathAndName { get; set; } = "";
        public string UserFilePath => string.IsNullOrEmpty(UserFilePathAndName) ? "" : Path.GetDirectoryName(UserFilePathAndName);
        public string UserFileNameWithoutExtension => string.IsNullOrEmpty(UserFilePathAndName) ? "" : Path.GetFileNameWithoutExtension(UserFilePathAndName);

        /// <summary>
        /// Results database of the model: beside the model file, or in the session folder while
        /// the model has no file.
        /// </summary>
        public string DBresults => UtilityLibrary.IO.MVCManager.GetDBresults(string.IsNullOrEmpty(UserFilePathAndName) ? Path.Combine(PathSessionDir ?? "", "Model.hsr") : UserFilePathAndName);

        public bool IsModified { get; set; }

        /// <summary>
        /// True while the model has results (or runs): its data are not to be edited.
        /// </summary>
        public bool IsLocked { get; set; }

        public bool DisableGeoLinksOnLoadingLateralEarthPressure { get; set; }

        /// <summary>
        /// Version of the program that saved the model.
        /// </summary>
        public string version { get; set; } = "";

        /// <summary>
        /// Centre of the box that holds the model's nodes (the origin for a model without nodes).
        /// </summary>
        public Microsoft.Xna.Framework.Vector3 GetCenterModel()
        {
            return ModelManagement.ModelDrawer.GetBoundingBox(Collections, out var min, out var max) ? (min + max) / 2 : Microsoft.Xna.Framework.Vector3.Zero;
        }

        /// <summary>
        /// Folder of the images of the reports of the model in use (created when missing).
        /// </summary>
        public static string GetImagesReportDir()
        {
            string dir = Path.Combine(GetIstance().PathSessionDir ?? "", "ReportImages");
            Directory.CreateDirectory(dir);
            return dir;
        }

        // Partial factors of the actions (EQU, STR = A1, GEO = A2), favourable and unfavourable.
        void AddDefaultActionTables()
        {
            var tables = new[]
            {
                new Objects.Loads.ActionTable { Key = 1, ShortName = "G1", Name = "Permanent structural loads", GammaFavEQU = 0.9, GammaUnfavEQU = 1.1, GammaFavSTR = 1.0, GammaUnfavSTR = 1.3, GammaFavGEO = 1.0, GammaUnfavGEO = 1.0 },
                new Objects.Loads.ActionTable { Key = 2, ShortName = "G2", Name = "Permanent non-structural loads", GammaFavEQU = 0.8, GammaUnfavEQU = 1.5, GammaFavSTR = 0.8, GammaUnfavSTR = 1.5, GammaFavGEO = 0.8, GammaUnfavGEO = 1.3 },
                new Objects.Loads.ActionTable { Key = 3, ShortName = "Q", Name = "Variable loads", GammaFavEQU = 0.0, GammaUnfavEQU = 1.5, GammaFavSTR = 0.0, GammaUnfavSTR = 1.5, GammaFavGEO = 0.0, GammaUnfavGEO = 1.3 },
            };
            foreach (var t in tables)
                Collections.ActionTables.Add(t.Key, t);
        }

        // Load condition 1, which the solver takes as the self weight of the elements: a permanent
        // structural load (action G1, with its partial factors), never the main load.
        void AddSelfWeightCondition()
        {
            var g1 = Collections.ActionTables[1];
            Collections.LoadConditions.Add(1, new Objects.Loads.LoadCondition { Id = 1, Name = "Self weight", Description = "Self weight", Action = 1,
                GammaFavEQU = g1.GammaFavEQU, GammaUnfavEQU = g1.GammaUnfavEQU, GammaFavSTR = g1.GammaFavSTR, GammaUnfavSTR = g1.GammaUnfavSTR,
                GammaFavGEO = g1.GammaFavGEO, GammaUnfavGEO = g1.GammaUnfavGEO, MassInDirX = 1, MassInDirY = 1, MassInDirZ = 1 });
        }

        // Combination coefficients ψ0, ψ1, ψ2 of the categories of variable actions (EN 1990).
        void AddDefaultCombinationCoefficients()
        {
            var rows = new (string, double, double, double)[]
            {
                ("A - Residential", 0.7, 0.5, 0.3), ("B - Offices", 0.7, 0.5, 0.3), ("C - Congregation areas", 0.7, 0.7, 0.6),
                ("D - Shopping areas", 0.7, 0.7, 0.6), ("E - Storage areas", 1.0, 0.9, 0.8), ("F - Traffic, vehicle weight <= 30 kN", 0.7, 0.7, 0.6),
                ("G - Traffic, 30 kN < vehicle weight <= 160 kN", 0.7, 0.5, 0.3), ("H - Roofs", 0.0, 0.0, 0.0), ("Snow (altitude <= 1000 m)", 0.5, 0.2, 0.0),
                ("Snow (altitude > 1000 m)", 0.7, 0.5, 0.2), ("Wind", 0.6, 0.2, 0.0), ("Temperature", 0.6, 0.5, 0.0),
            };
            for (int i = 0; i < rows.Length; i++)
                Collections.CombinationCoefficients.Add(i + 1, new Objects.Loads.CombinationCoefficient { Key = i + 1, Name = rows[i].Item1, Psi0 = rows[i].Item2, Psi1 = rows[i].Item3, Psi2 = rows[i].Item4 });
        }

        void AddDefaultLayers()
        {
            foreach (LayerSetting s in System.Enum.GetValues(typeof(LayerSetting)))
            {
                var layer = new Layer { Name = s.ToString(), Setting = s };
                Collections.Layers.Insert(layer);
            }
            Collections.Layers.LayerCurrent = Collections.Layers.GetFirstKey();
        }
    }
}

