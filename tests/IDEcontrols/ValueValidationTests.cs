using CommonIDEControls.CustomStandard;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.IDEcontrols
{
    public class ValueValidationTests
    {
        [Theory]
        [InlineData(ValidationTypeEnum.PositiveNumber, 0f, false)]
        [InlineData(ValidationTypeEnum.ValidMin, 1f, false)]
        [InlineData(ValidationTypeEnum.ValidMinBorder, 1f, true)]
        [InlineData(ValidationTypeEnum.ValidMinMax, 3f, false)]
        [InlineData(ValidationTypeEnum.ValidMinBorderMaxBorder2, 3f, true)]
        [InlineData(ValidationTypeEnum.ValidMinBorderMaxBorder2, 3.5f, false)]
        [InlineData(ValidationTypeEnum.none, -100f, true)]
        public void RulesCheckTheBoundsTheirNamesSay(ValidationTypeEnum rule, float value, bool valid)
        {
            // Check returns null when the value passes, and every row uses min 1 and max 3. The
            // Border rules accept the bound itself, so 1 fails ValidMin but passes ValidMinBorder.
            Assert.Equal(valid, ValueValidation.Check(rule, value, 1f, 3f) == null);
        }
    }
}
