using System;
using System.Text;
using System.Text.RegularExpressions;
using UtilityLibrary.Tipi;

namespace UtilityLibrary
{
    /// <summary>
    /// Conversions between the Tipi enums, their display texts and colours. The WPF and XNA
    /// conversions are in CustomConverter.Wpf.cs and CustomConverter.Xna.cs.
    /// </summary>
    public static partial class CustomConverter
    {
        public static T StringToEnum<T>(this string value) where T : struct
        {
            return (T)Enum.Parse(typeof(T), value.Trim(), true);
        }

        /// <summary>A combo-box text of a load combination cell; empty or unknown text is a plain number.</summary>
        public static TypeDataEnum getTypeDataEnum(this string value)
        {
            TypeDataEnum type;
            return Enum.TryParse(value, true, out type) ? type : TypeDataEnum.Number;
        }

        public static LimitStateEnum LimitStateStringToLimitStateEnum(this string value)
        {
            return value.StringToEnum<LimitStateEnum>();
        }

        /// <summary>Text of the limit state in the combination grid, read back by LimitStateStringToLimitStateEnum.</summary>
        public static string LimitStateEnumToLimitStateString(this LimitStateEnum value)
        {
            return value.ToString();
        }

        /// <summary>"SEZ_PURPOSE" becomes "Sez purpose"; "SigmaGlobalResponseX" becomes "Sigma Global Response X".</summary>
        public static string ConvertViewColorElementToString(ViewColorElementEnum viewColorElement)
        {
            return ToText(viewColorElement.ToString());
        }

        /// <summary>Excel sheet names are at most 31 characters.</summary>
        public static string GetReportSheetName(ReportTableEnum table)
        {
            string name = table.ToString();
            return name.Length > 31 ? name.Substring(0, 31) : name;
        }

        /// <summary>The phase label of the spring and fibre legends and tables ("Elastic plastic"), the same for every response.</summary>
        public static string GetSpringPhaseEnumToString(PhaseEnum phase, ResponseTypeEnum responseType)
        {
            return ToText(phase.ToString());
        }

        /// <summary>Name of the XNA colour that draws a phase: green elastic to red at risk of failure.</summary>
        public static string GetXNAColorNameFromSpringPhaseEnum(PhaseEnum phase, ResponseTypeEnum responseType)
        {
            switch (phase)
            {
                case PhaseEnum.ELASTIC: return "Green";
                case PhaseEnum.ELASTIC_PLASTIC: return "Yellow";
                case PhaseEnum.FIBER_DECOMPRESSED: return "Cyan";
                case PhaseEnum.FIBER_WITHOUT_ADDITION: return "Blue";
                case PhaseEnum.FIBER_WITH_ADDITION: return "Magenta";
                case PhaseEnum.FIBER_CRUSHING: return "Orange";
                case PhaseEnum.PLASTIC_FIBER_FATIGUE_FAILURE: return "Brown";
                default: return "Red";
            }
        }

        public static string GetStringStatusBar(ResponseTypeEnum responseType, ModeOfUseEnum modeOfUse, int nodes, int elementsSelected)
        {
            var sb = new StringBuilder(ToText(modeOfUse.ToString()));
            if (responseType != ResponseTypeEnum.None)
                sb.Append(" | " + ToText(responseType.ToString()));
            if (nodes > 0)
                sb.Append(" | Nodes: " + nodes);
            if (elementsSelected > 0)
                sb.Append(" | Selected: " + elementsSelected);
            return sb.ToString();
        }

        public static string GetTypeLoadDistribution(TypeOfLoadDistribution distribution)
        {
            return distribution == TypeOfLoadDistribution.None ? "" : distribution.ToString();
        }

        private static string ToText(string name)
        {
            if (name == name.ToUpperInvariant())
            {
                string text = name.Replace('_', ' ').ToLowerInvariant();
                return char.ToUpperInvariant(text[0]) + text.Substring(1);
            }
            return Regex.Replace(name.Replace('_', ' '), "(?<=[a-z0-9])(?=[A-Z])", " ");
        }
    }
}
