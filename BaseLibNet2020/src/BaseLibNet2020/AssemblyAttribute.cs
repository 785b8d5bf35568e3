/*
 * Supplies localized NavBar text by overriding GetLocalizedString. The override maps four
 * NavBarStringId values to strings that EmulatorFactory looks up by number.
 */
using DevExpress.XtraNavBar;

namespace BaseLibNet2020
{
    internal class AssemblyAttribute : NavBarLocalizer
    {
		public AssemblyAttribute()
		{
		}

		public override string GetLocalizedString(NavBarStringId id)
		{
			switch (id)
			{
				case NavBarStringId.InvalidFieldNameExceptionText:
					return EmulatorFactory.GetString(17365);
				case NavBarStringId.PlaceHereText:
					return EmulatorFactory.GetString(17404);
				case NavBarStringId.CaptionFormatString:
					return EmulatorFactory.GetString(17447);
				case NavBarStringId.GroupClientHeightMinError:
					return EmulatorFactory.GetString(17502);
				// Any other identifier gets an empty string, not the base localizer's text.
				default:
					return "";
				}
		}
	}
}
