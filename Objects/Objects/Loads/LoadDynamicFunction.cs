using System.Collections.Generic;
using TeltaZo;
using UtilityLibrary.Tipi;

namespace Objects.Loads
{
    /// <summary>
    /// Dynamic load function (accelerogram): samples of up to three components against time.
    /// </summary>
    public class LoadDynamicFunction : Objects.Template.TemplateBase
    {
        public LoadDynamicFunction()
        {
            PurposeType = PurposeTypeEnum.Adaptic_Dynamic_Load_Function;
        }

        [SerializeList("Values", true, false, 0, "Item")] public List<LoadDynamicFunctionItem> Values { get; set; } = new List<LoadDynamicFunctionItem>();
    }

    public class LoadDynamicFunctionItem
    {
        [Serialize("Key")] public int Key { get; set; }
        [Serialize("ParentKey")] public int ParentKey { get; set; }
        [Serialize("Time")] public float Time { get; set; }
        [Serialize("Value1")] public float Value1 { get; set; }
        [Serialize("Value2")] public float Value2 { get; set; }
        [Serialize("Value3")] public float Value3 { get; set; }
    }
}

namespace Objects.Template
{
    /// <summary>
    /// Purposes of the templates under the names the analysis windows use.
    /// </summary>
    public static class TemplateType
    {
        /// <summary>Scaled load functions (accelerograms) that drive the dynamic loads.</summary>
        public const PurposeTypeEnum ScaledFunction = PurposeTypeEnum.Adaptic_Dynamic_Load_Function;
    }
}

namespace ModelLibrary
{
    public static class EnumsManager
    {
        public static class LoadOperations
        {
            public static class LoadPurposeType
            {
                /// <summary>Dynamic load functions (accelerograms).</summary>
                public const PurposeTypeEnum Dynamic = PurposeTypeEnum.Adaptic_Dynamic_Load_Function;
            }
        }
    }
}
