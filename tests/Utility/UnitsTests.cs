using System.IO;
using UtilityLibrary;
using UtilityLibrary.IO;
using UtilityLibrary.Tipi;
using UtilityLibrary.Units;
using Xunit;

namespace Tests.Utility
{
    public class UnitsTests
    {
        [Theory]
        [InlineData(UnitSetEnum.Si_kN_m_deg, DimensionalFigureEnum.Moment, 3000, 3, "kN m")]
        [InlineData(UnitSetEnum.Si_kN_mm_s, DimensionalFigureEnum.FORZA_SPORGENTE, 0.75, 0.75, "")]
        public void UnitSetsConvertFromAndToBaseUnits(UnitSetEnum set, DimensionalFigureEnum figure, double valueBase, double shown, string symbol)
        {
            UnitSet u = UnitsManagement.GetUnitSetByUnitSetEnum(set);
            Assert.Equal(shown, u.ConvertFromBase(valueBase, figure), 6);
            // ConvertToBase takes a float; 3 and 0.75 are exact in float, so the round trip holds
            // to 6 decimals.
            Assert.Equal(valueBase, u.ConvertToBase((float)shown, figure), 6);
            Assert.Equal(symbol, u.GetSymbol(figure));
        }

        [Fact]
        public void TheDefaultUnitSetIsTheOneChosen()
        {
            UnitsManagement.SetUnitSetDefaultByUnitSetEnum(UnitSetEnum.Si_kN_mm_deg);
            // 1.5 base units show as 1500 mm; the Replace makes the check independent of the
            // culture's decimal separator.
            Assert.Equal("1500.00 mm", UnitsManagement.ConvertFromBaseToString(1.5, DimensionalFigureEnum.Displacements, true, 2).Replace(',', '.'));
            UnitsManagement.SetUnitSetDefaultByUnitSetEnum(UnitSetEnum.DEFAULT);
            Assert.Equal("kN, mm, s, deg", UnitsManagement.UnitSetDefault.ToString());
            // The default set is static and is left on Si_kN_m_deg for later tests.
            UnitsManagement.SetUnitSetDefaultByUnitSetEnum(UnitSetEnum.Si_kN_m_deg);
        }

        [Theory]
        [InlineData(ResponseTypeEnum.SigmaGlobalX, ViewColorElementEnum.SigmaGlobalResponseX)]
        public void ResponsesAreDrawnWithTheirColourMap(ResponseTypeEnum response, ViewColorElementEnum map)
        {
            // The colour maps must be initialised before a response can be looked up.
            DefaultValues.InitColorMapModes();
            Assert.Equal(map, DefaultValues.GetViewColorElementEnum(response));
            Assert.Equal(ColorModeEnum.Histra, DefaultValues.GetColorModeEnumByResponseTypeEnum(response));
        }

        [Fact]
        public void SessionFoldersAreNewAndResultsLieBesideTheModel()
        {
            DefaultValues.pathSessionRoaming = Path.Combine(Path.GetTempPath(), "histra-session-" + System.Guid.NewGuid());
            // Each call makes a new folder under pathSessionRoaming and returns its relative and
            // absolute paths.
            MVCManager.InitSessionDir(out string rel1, out string abs1);
            MVCManager.InitSessionDir(out string rel2, out string abs2);
            Assert.NotEqual(abs1, abs2);
            Assert.True(Directory.Exists(abs2));
            Assert.Equal(Path.Combine(DefaultValues.pathSessionRoaming, rel2), abs2);
            // The results path is the model name without extension plus "_Results", in the model's
            // folder.
            Assert.Equal(Path.Combine("dir", "bridge_Results"), MVCManager.GetDBresults(Path.Combine("dir", "bridge.hsr")));
            Assert.True(MVCManager.DeleteDirectory(DefaultValues.pathSessionRoaming));
        }

        [Theory]
        [InlineData("2021.1.30", "2020.4.2", true)]
        [InlineData("2021.1.30", "2021.1.30", false)]
        [InlineData("2021.1.30", "", true)]
        public void OlderModelVersionsAreFlagged(string reference, string modelVersion, bool older)
        {
            Assert.Equal(older, Software.CompareVersion(reference, modelVersion));
        }
    }
}
