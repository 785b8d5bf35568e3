using System;
using System.Collections.Generic;

namespace UtilityLibrary.Tipi
{
    /// <summary>
    /// The names of TypeDataEnum, as the items of a combo box column; without withNumber the
    /// plain Number entry is left out.
    /// </summary>
    public class TypeDataEnumList : List<string>
    {
        public TypeDataEnumList(bool withNumber)
        {
            foreach (string name in Enum.GetNames(typeof(TypeDataEnum)))
                if (withNumber || name != TypeDataEnum.Number.ToString())
                    Add(name);
        }
    }

    /// <summary>
    /// The names of LimitStateEnum, as the items of the limit-state combo box column.
    /// </summary>
    public class ComboBoxLimitStateList : List<string>
    {
        public ComboBoxLimitStateList()
        {
            AddRange(Enum.GetNames(typeof(LimitStateEnum)));
        }
    }
}
