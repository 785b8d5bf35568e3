using System.Collections.Generic;
using Objects.Loads;
using UtilityLibrary.Tipi;

namespace ModelLibrary
{
    public partial class Collections
    {
        /// <summary>
        /// How each load condition (by Id) enters the combinations: its symbolic factor (a number
        /// for the ordinary loads) with unit value.
        /// </summary>
        public SortedList<int, CombinationCoefficientData> CombinationCoefficients
        {
            get
            {
                var list = new SortedList<int, CombinationCoefficientData>();
                foreach (LoadCondition lc in LoadConditions.Values)
                    list[lc.Id] = new CombinationCoefficientData(lc.TypeData, 1, TypeDataEnum.Number);
                return list;
            }
        }
    }
}
