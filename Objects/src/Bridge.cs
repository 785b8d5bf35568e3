/*
 * Models a bridge as a model element: three float dimensions filled from the bridge wizard, plus
 * lists of integer keys that link the bridge to vertices, solids, trusses, quads, quad spans,
 * surface restraints and geometry line restraints. The attributes on each property set how the
 * property grid shows it, which database table stores it and which tag serializes it. Each
 * overridden Get...KeysList method returns the same field its property exposes. A key added
 * through either path is therefore seen by both, and assigning a property changes what the
 * matching method returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using UtilityLibrary;
using UtilityLibrary.Tipi;

using TeltaZo;

using Microsoft.Xna.Framework;

namespace Objects
{
    /// <summary>
    /// TypeElem is set to ElementTypeEnum.bridge when the instance is built, so any code holding a
    /// plain Element can tell it is a bridge by that value.
    /// </summary>
    public class Bridge : Element
    {
        #region Variabili private

        private float _L;
        private float _B;
        private float _H;

        #endregion //Variabili private

        #region Proprietà

        /// <summary>
        /// ReadOnly only stops editing in the property grid; the setter stays public, and
        /// InitFromWizard is where the shown code assigns the value. Dimension marks it as a
        /// length, like B and L.
        /// </summary>
        [Category("Geometry")]
        [DisplayName("H")]
        [Description("Height of the bridge from the top of the piles")]
        [ReadOnly(true)]
        [Browsable(true)]
        [SavedToDb("dbo.Bridge")]
        [Dimension(DimensionalFigureEnum.length)]
        [Validation(ValidationTypeEnum.none)]
        [Serialize("H", null, true, int.MaxValue, false, 0, false, false, false)]
        public float H
        {
            get { return _H; }
            set { _H = value; }
        }


        [Category("Geometry")]
        [DisplayName("B")]
        [Description("Width of the bridge")]
        [ReadOnly(true)]
        [Browsable(true)]
        [SavedToDb("dbo.Bridge")]
        [Dimension(DimensionalFigureEnum.length)]
        [Validation(ValidationTypeEnum.none)]
        [Serialize("B", null, true, int.MaxValue, false, 0, false, false, false)]
        public float B
        {
            get { return _B; }
            set { _B = value; }
        }


        [Category("Geometry")]
        [DisplayName("L")]
        [Description("Length of the bridge")]
        [ReadOnly(true)]
        [Browsable(true)]
        [SavedToDb("dbo.Bridge")]
        [Dimension(DimensionalFigureEnum.length)]
        [Validation(ValidationTypeEnum.none)]
        [Serialize("L", null, true, int.MaxValue, false, 0, false, false, false)]
        public float L
        {
            get { return _L; }
            set { _L = value; }
        }

        /// <summary>
        /// Backing field for QuadKeys and GetQuadKeysList, declared here next to the VertexKeys
        /// property rather than beside QuadKeys.
        /// </summary>
        private List<int> _quadKeys = new List<int>();
        [Browsable(false)]
        [SavedToDb("dbo.BridgeVertexKeys")]
        [IndexDb(true)]
        [SerializeList("VertexKeys", true, false, 0, "VertexKey")]

        public List<int> VertexKeys
        {
            get { return _vertexKeys; }
            set { _vertexKeys = value; }
        }
        /// <summary>
        /// Like every key list here, it starts empty rather than null, so callers can add keys
        /// straight away without a null check.
        /// </summary>
        private List<int> _vertexKeys = new List<int>();


        private List<int> _solidKeys = new List<int>();
        [Browsable(false)]
        [SavedToDb("dbo.BridgeSolidKeys")]
        [IndexDb(true)]
        [SerializeList("SolidKeys", true, false, 0, "SolidKey")]

        public List<int> SolidKeys
        {
            get { return _solidKeys; }
            set { _solidKeys = value; }
        }

        private List<int> _trussKeys = new List<int>();
        [Browsable(false)]
        [SavedToDb("dbo.BridgeTrussKeys")]
        [IndexDb(true)]
        [SerializeList("TrussKeys", true, false, 0, "TrussKey")]

        public List<int> TrussKeys
        {
            get { return _trussKeys; }
            set { _trussKeys = value; }
        }

        [Browsable(false)]
        [SavedToDb("dbo.BridgeQuadKeys")]
        [IndexDb(true)]
        [SerializeList("QuadKeys", true, false, 0, "QuadKeys")]
        public List<int> QuadKeys { get => _quadKeys; set => _quadKeys = value; }

        List<int> _GeometryLineRestraintKeys = new List<int>();
        [Browsable(false)]
        [SavedToDb("dbo.BridgeGeometryLineRestraintKeys")]
        [IndexDb(true)]
        [SerializeList("GeometryLineRestraintKeys", true, false, 0, "GeometryLineRestraintKey")]
        public List<int> GeometryLineRestraintKeys { get => _GeometryLineRestraintKeys; set => _GeometryLineRestraintKeys = value; }

        private List<int> _quadSpanKeys = new List<int>();
        [Browsable(false)]
        [SavedToDb("dbo.BridgeQuadSpanKeys")]
        [IndexDb(true)]
        [SerializeList("QuadSpanKeys", true, false, 0, "QuadSpanKey")]

        public List<int> QuadSpanKeys
        {
            get { return _quadSpanKeys; }
            set { _quadSpanKeys = value; }
        }

        /// <summary>
        /// Holds integer keys rather than restraint objects, the same as the other lists, and is
        /// returned unchanged by GetSurfaceRestraintKeysList.
        /// </summary>
        private List<int> _surfaceRestraints = new List<int>();
        [Browsable(false)]
        [SavedToDb("dbo.BridgeSurfaceRestraintKeys")]

        [IndexDb(true)]
        [SerializeList("SurfaceRestraints", true, false, 0, "SurfaceRestraint")]
        public List<int> SurfaceRestraints { get => _surfaceRestraints; set => _surfaceRestraints = value; }

        #endregion
        #region Costruttori

        public Bridge()
        {
            Init();
        }

        #endregion //Costruttori

        #region Metodi

        private void Init()
        {
            TypeElem = ElementTypeEnum.bridge;
        }


        public void InitFromWizard()
        {
            // Reads the shared wizard instance from ModelLibrary.Model, so the wizard must already
            // hold its values when this runs; a null wizardBridge throws NullReferenceException at
            // the first getter call. Only the three dimensions are copied, and the key lists are
            // left as they are.
            ModelLibrary.Wizard.WizardBridge wb = ModelLibrary.Model.wizardBridge;
            L = wb.getLenghtBridge();
            B = wb.getWidthBridge();
            H = wb.getHeigthBridge();
            
        }




        /// <summary>
        /// Returns the live list, not a copy, so a caller that adds or removes keys changes the
        /// bridge's own QuadKeys, and the same holds for the other list getters below.
        /// </summary>
        public override List<int> GetQuadKeysList()
        {
            return _quadKeys;
        }

        public override List<int> GetVertexKeysList()
        {
            return _vertexKeys;
        }

        public override List<int> GetTrussKeysList()
        {
            return _trussKeys;
        }

        public override List<int> GetSolidKeysList()
        {
            return _solidKeys;
        }

        public override List<int> GetSurfaceRestraintKeysList()
        {
            return _surfaceRestraints;
        }

        public override List<int> GetGeometryLineRestraintKeysList()
        {
            return _GeometryLineRestraintKeys;
        }

        /// <summary>
        /// Appends the index as text with no range check; for example, index 3 gives "Foundation3"
        /// and -1 gives "Foundation-1".
        /// </summary>
        public string getFoundationName(int index)
        {
            return "Foundation" + index;
        }

        #endregion //Metodi
    }

}
