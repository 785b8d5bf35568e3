using System;
using System.Collections.Generic;
using System.Linq;

namespace UtilityLibrary.Tipi
{
    /// <summary>
    /// Groups of template purposes. The group of a purpose is its name up to the first '_'
    /// (Material_Steel is in Material); a purpose is in a group also when its name contains the
    /// group's name (MasonryMaterial is in Material, AreaLoad in Load). The purposes of the
    /// material templates (Masonry, Steel, Fiber, Concrete) are in Material too.
    /// </summary>
    public static class PurposeTypeManager
    {
        private static readonly PurposeTypeEnum[] Materials = { PurposeTypeEnum.Masonry, PurposeTypeEnum.Steel, PurposeTypeEnum.Fiber, PurposeTypeEnum.Concrete };

        private static string GroupName(PurposeTypeEnum purpose)
        {
            return purpose.ToString().Split('_')[0];
        }

        public static bool SamePurposeTypeGroup(PurposeTypeEnum purpose, PurposeTypeEnum group)
        {
            string g = GroupName(group);
            return GroupName(purpose) == g || purpose.ToString().Contains(g) || g == "Material" && Materials.Contains(purpose);
        }

        /// <summary>The purposes of the group of group; with includeGroup the group itself is listed too.</summary>
        public static IEnumerable<PurposeTypeEnum> GetPurposeTypeGroup(PurposeTypeEnum group, bool includeGroup)
        {
            return Enum.GetValues(typeof(PurposeTypeEnum)).Cast<PurposeTypeEnum>()
                .Where(p => SamePurposeTypeGroup(p, group) && (includeGroup || p != group));
        }
    }
}
