using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Objects.Template;
using TeltaZo;
using UtilityLibrary.Tipi;

namespace Objects.Loads
{
    /// <summary>
    /// Load condition (load case): its action category (key of the action table), partial
    /// factors for the EQU, STR and GEO limit states, the role in the combinations, the share of
    /// the load taken as mass in each direction and, for bridge loads, the kind of load.
    /// </summary>
    public class LoadCondition
    {
        [Serialize("Id")] public int Id { get; set; }
        [Serialize("Name")] public string Name { get; set; } = "";
        [Serialize("Description")] public string Description { get; set; } = "";
        [Serialize("Action")] public int Action { get; set; } = 1;
        [Serialize("GammaFavEQU")] public double GammaFavEQU { get; set; }
        [Serialize("GammaUnfavEQU")] public double GammaUnfavEQU { get; set; }
        [Serialize("GammaFavSTR")] public double GammaFavSTR { get; set; }
        [Serialize("GammaUnfavSTR")] public double GammaUnfavSTR { get; set; }
        [Serialize("GammaFavGEO")] public double GammaFavGEO { get; set; }
        [Serialize("GammaUnfavGEO")] public double GammaUnfavGEO { get; set; }
        [Serialize("isFavourable")] public bool isFavourable { get; set; }
        [Serialize("isUnFavourable")] public bool isUnFavourable { get; set; } = true;
        [Serialize("isMainLoad")] public bool isMainLoad { get; set; }
        [Serialize("MassInDirX")] public double MassInDirX { get; set; }
        [Serialize("MassInDirY")] public double MassInDirY { get; set; }
        [Serialize("MassInDirZ")] public double MassInDirZ { get; set; }
        [Serialize("TypeData")] public TypeDataEnum TypeData { get; set; } = TypeDataEnum.Number;

        public string GetName()
        {
            return Name;
        }

        public bool IsVehicle() { return TypeData == TypeDataEnum.Vehicle; }
        public bool IsCentrifuga() { return TypeData == TypeDataEnum.Centrifuga; }
        public bool IsfrenaturaAvviamento() { return TypeData == TypeDataEnum.Frenatura; }
        public bool IsSerpeggio() { return TypeData == TypeDataEnum.Serpeggio; }

        /// <summary>
        /// True when any datum differs from other's.
        /// </summary>
        public bool AreNotEquals(LoadCondition other)
        {
            return other == null || Id != other.Id || Name != other.Name || Description != other.Description || Action != other.Action
                || GammaFavEQU != other.GammaFavEQU || GammaUnfavEQU != other.GammaUnfavEQU
                || GammaFavSTR != other.GammaFavSTR || GammaUnfavSTR != other.GammaUnfavSTR
                || GammaFavGEO != other.GammaFavGEO || GammaUnfavGEO != other.GammaUnfavGEO
                || isFavourable != other.isFavourable || isUnFavourable != other.isUnFavourable || isMainLoad != other.isMainLoad
                || MassInDirX != other.MassInDirX || MassInDirY != other.MassInDirY || MassInDirZ != other.MassInDirZ
                || TypeData != other.TypeData;
        }
    }

    /// <summary>
    /// Coefficient of a load condition in a sub-combination: a number, or a symbolic factor
    /// (TypeData: vehicle, braking, seismic, earth pressure ...) whose value comes from the
    /// bridge schema, times Value or times a second symbolic factor.
    /// </summary>
    public class CombinationCoefficientData
    {
        public CombinationCoefficientData() { }

        public CombinationCoefficientData(TypeDataEnum typeData, float value, TypeDataEnum secondTypeData)
        {
            TypeData = typeData;
            Value = value;
            SecondTypeData = secondTypeData;
        }

        [Serialize("TypeData")] public TypeDataEnum TypeData { get; set; } = TypeDataEnum.Number;
        [Serialize("Value")] public float Value { get; set; }
        [Serialize("SecondTypeData")] public TypeDataEnum SecondTypeData { get; set; } = TypeDataEnum.Number;

        public override string ToString()
        {
            if (TypeData == TypeDataEnum.Number)
                return Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            return TypeData + "*" + (SecondTypeData == TypeDataEnum.Number ? Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : SecondTypeData.ToString());
        }
    }

    /// <summary>
    /// Load combination: limit state and the coefficient table, one row per sub-combination
    /// ("SubComboName", one CombinationCoefficientData column per load condition name, and for
    /// bridges "Schema", "Position", "Combination").
    /// </summary>
    public class LoadCombination
    {
        [Serialize("Key")] public int Key { get; set; }
        [Serialize("Name")] public string Name { get; set; } = "";
        [Serialize("Description")] public string Description { get; set; } = "";
        [Serialize("LimitState")] public LimitStateEnum LimitState { get; set; }
        [Serialize("Coefficient")] public DataTable Coefficient { get; set; } = new DataTable("Coefficient");

        public int NumSubCombination()
        {
            return Coefficient.Rows.Count;
        }

        /// <summary>
        /// Numeric coefficient of a load condition in sub-combination comb (1-based); zero when
        /// the condition has no column or no coefficient.
        /// </summary>
        public double GetCoefficient(int comb, string loadConditionName)
        {
            if (!Coefficient.Columns.Contains(loadConditionName) || comb < 1 || comb > Coefficient.Rows.Count)
                return 0;
            return Coefficient.Rows[comb - 1][loadConditionName] is CombinationCoefficientData c ? c.Value : 0;
        }
    }

    /// <summary>
    /// Category of actions (permanent structural G1, permanent non-structural G2, variable Q ...)
    /// with the partial factors of its loads, favourable and unfavourable, for the EQU, STR and
    /// GEO limit states.
    /// </summary>
    public class ActionTable
    {
        [Serialize("Key")] public int Key { get; set; }
        [Serialize("Name")] public string Name { get; set; } = "";
        [Serialize("ShortName")] public string ShortName { get; set; } = "";
        [Serialize("GammaFavEQU")] public double GammaFavEQU { get; set; }
        [Serialize("GammaUnfavEQU")] public double GammaUnfavEQU { get; set; }
        [Serialize("GammaFavSTR")] public double GammaFavSTR { get; set; }
        [Serialize("GammaUnfavSTR")] public double GammaUnfavSTR { get; set; }
        [Serialize("GammaFavGEO")] public double GammaFavGEO { get; set; }
        [Serialize("GammaUnfavGEO")] public double GammaUnfavGEO { get; set; }
    }

    /// <summary>
    /// Load template applied to an element.
    /// </summary>
    public class LoadElement : Element
    {
        [Serialize("ElementKey")] public int ElementKey { get; set; }
        [Serialize("ElementType")] public ElementTypeEnum ElementType { get; set; }
        [Serialize("IdLoadTemplate")] public int IdLoadTemplate { get; set; }

        public static string[] GetExcelHeaders() => new[] { "Load", "Element type", "Element", "Load template" };
        public static string[] GetExcelHeadersDimension() => new[] { "", "", "", "" };

        /// <summary>
        /// Row of the load: its key, the element it is applied to and the name of its template.
        /// </summary>
        public object[] GetExcelValues(string loadTemplateName)
        {
            return new object[] { Key, ElementType.ToString(), ElementKey, loadTemplateName };
        }
    }

    /// <summary>
    /// Value of a load template for one load condition.
    /// </summary>
    public class LoadTemplateItem
    {
        [Browsable(false)] [Serialize("Key")] public int Key { get; set; }
        [Serialize("IdLoadCondition")] public int IdLoadCondition { get; set; }
        [Serialize("Value")] public double Value { get; set; }
        [Serialize("Direction")] public DirectionEnum Direction { get; set; } = DirectionEnum.Z;

        /// <summary>Key of the load template the item belongs to (set by the template's list).</summary>
        [Browsable(false)] public int IdLoadTemplate { get; set; } = -1;
    }

    /// <summary>
    /// Load template (area, line, point load ...): its values per load condition.
    /// </summary>
    public class LoadTemplate : TemplateBase
    {
        public LoadTemplate()
        {
            PurposeType = PurposeTypeEnum.Load;
        }

        SortedList<int, LoadTemplateItem> _items = new SortedList<int, LoadTemplateItem>();

        /// <summary>
        /// Values of the template per load condition; each item read through the list knows this
        /// template (IdLoadTemplate).
        /// </summary>
        [Browsable(false)] [SerializeList("LoadtemplateItemList", true, false, 0, "Item")]
        public SortedList<int, LoadTemplateItem> LoadtemplateItemList
        {
            get
            {
                foreach (LoadTemplateItem item in _items.Values)
                    item.IdLoadTemplate = Key;
                return _items;
            }
            set { _items = value; }
        }

        /// <summary>
        /// The items as the property grid edits them (load condition, value, direction); set, they
        /// make the list again, each under its key or, if it has none yet, the next free one.
        /// </summary>
        [Category("Loads")]
        public LoadTemplateItem[] Items
        {
            get { return LoadtemplateItemList.Values.ToArray(); }
            set
            {
                _items = new SortedList<int, LoadTemplateItem>();
                foreach (LoadTemplateItem item in value)
                    _items.Add(item.Key = item.Key > 0 && !_items.ContainsKey(item.Key) ? item.Key : _items.Keys.DefaultIfEmpty().Max() + 1, item);
            }
        }
    }

    /// <summary>
    /// Bridge load schema: the coefficients of the traffic actions and the number of load
    /// positions defined.
    /// </summary>
    public class Schema : TemplateBase
    {
        public Schema()
        {
            PurposeType = PurposeTypeEnum.Schema;
        }

        [Serialize("VehicleCoeff")] public float VehicleCoeff { get; set; } = 1;
        [Serialize("CentrifugaCoeff")] public float CentrifugaCoeff { get; set; } = 1;
        [Serialize("FrenaturaCoeff")] public float FrenaturaCoeff { get; set; } = 1;
        [Serialize("SerpeggioCoeff")] public float SerpeggioCoeff { get; set; } = 1;
        [Serialize("NumPositionsDefined")] public int NumPositionsDefined { get; set; }

        /// <summary>
        /// Abscissa along the bridge of the vehicles on the first lane at load position position
        /// (1 to NumPositionsDefined): the positions are spread evenly from the start to the end of
        /// the bridge of the bridge wizard.
        /// </summary>
        public double GetAbscissaFirstCorsia(int position)
        {
            double length = ModelLibrary.Model.wizardBridge.getLenghtBridge();
            return NumPositionsDefined > 1 ? length * (position - 1) / (NumPositionsDefined - 1) : 0;
        }
    }

    /// <summary>
    /// Equilibrium stage of an analysis: number of steps, and whether it is the last.
    /// </summary>
    public class StageItem
    {
        [Serialize("Key")] public int Key { get; set; }
        [Serialize("ParentKey")] public int ParentKey { get; set; }
        [Serialize("Steps")] public int Steps { get; set; } = 10;
        [Serialize("EndOfStages")] public float EndOfStages { get; set; }
    }

    /// <summary>
    /// Load function (load multiplier against pseudo-time), discretised with step DiscrVal
    /// (typeDiscr true) or on its own points.
    /// </summary>
    public class LoadFunction
    {
        [Serialize("key")] public int key { get; set; }
        [Serialize("Name")] public string Name { get; set; } = "";
        [Serialize("DiscrVal")] public double DiscrVal { get; set; } = 1;
        [Serialize("typeDiscr")] public bool typeDiscr { get; set; }
    }

    public class LoadFunctionItem
    {
        [Serialize("key")] public int key { get; set; }
        [Serialize("loadFunctionKey")] public int loadFunctionKey { get; set; }
        [Serialize("pseudoTime")] public double pseudoTime { get; set; }
        [Serialize("multiplier")] public double multiplier { get; set; }
    }
}

namespace Objects.Loads
{
    /// <summary>
    /// Combination coefficients ψ0 (rare), ψ1 (frequent) and ψ2 (quasi-permanent) of a category
    /// of variable actions.
    /// </summary>
    public class CombinationCoefficient
    {
        [Serialize("Key")] public int Key { get; set; }
        [Serialize("Name")] public string Name { get; set; } = "";
        [Serialize("Psi0")] public double Psi0 { get; set; }
        [Serialize("Psi1")] public double Psi1 { get; set; }
        [Serialize("Psi2")] public double Psi2 { get; set; }
    }
}
