using CommonIDEControls.CustomStandard;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.IDEcontrols
{
    public class DomeValidationTests
    {
        // The dome page keeps R3 at most R1 - 4 and checks it against that bound as MaxValue:
        // the default dome (R1 = 5, closed: R3 = 0) passes, a lantern wider than the bound fails.
        [Theory]
        [InlineData(0f, true)]
        [InlineData(2f, false)]
        public void DomeR3StaysWithinItsBound(float r3, bool valid)
        {
            Assert.Equal(valid, ValueValidation.Check(ValidationTypeEnum.ValidMinBorderMaxBorder2, r3, float.MinValue, 5 - 4) == null);
        }
    }
}
