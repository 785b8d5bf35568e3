using System.IO;
using UtilityLibrary;
using UtilityLibrary.IO;
using UtilityLibrary.Matematics;
using UtilityLibrary.Tipi;
using UtilityLibrary.Units;
using Xunit;

namespace Tests.Utility
{
    public class UnitsTests
    {
        [Theory]
        [InlineData(UnitSetEnum.Si_kN_mm_s, DimensionalFigureEnum.Stress, 2.5e6, 0.0025, "kN/mm²")]
        [InlineData(UnitSetEnum.Si_kN_m_deg, DimensionalFigureEnum.Moment, 3000, 3, "kN m")]
        [InlineData(UnitSetEnum.Si_kN_m_deg, DimensionalFigureEnum.Angle, 3.14159265358979, 180, "deg")]
        [InlineData(UnitSetEnum.Si_kN_mm_s, DimensionalFigureEnum.Acceleration, 9.81, 9810, "mm/s²")]
        [InlineData(UnitSetEnum.Si_kN_mm_s, DimensionalFigureEnum.FORZA_SPORGENTE, 0.75, 0.75, "")]
        public void UnitSetsConvertFromAndToBaseUnits(UnitSetEnum set, DimensionalFigureEnum figure, double valueBase, double shown, string symbol)
        {
            UnitSet u = UnitsManagement.GetUnitSetByUnitSetEnum(set);
            Assert.Equal(shown, u.ConvertFromBase(valueBase, figure), 6);
            Assert.Equal(valueBase, u.ConvertToBase(shown, figure), 6);
            Assert.Equal(symbol, u.GetSymbol(figure));
        }

        [Fact]
        public void TheDefaultUnitSetIsTheOneChosen()
        {
            UnitsManagement.SetUnitSetDefaultByUnitSetEnum(UnitSetEnum.Si_kN_mm_deg);
            Assert.Equal("1500.00 mm", UnitsManagement.ConvertFromBaseToString(1.5, DimensionalFigureEnum.Displacements, true, 2).Replace(',', '.'));
            UnitsManagement.SetUnitSetDefaultByUnitSetEnum(UnitSetEnum.DEFAULT);
            Assert.Equal("kN, mm, s, deg", UnitsManagement.UnitSetDefault.ToString());
            UnitsManagement.SetUnitSetDefaultByUnitSetEnum(UnitSetEnum.Si_kN_m_deg);
        }

        [Theory]
        [InlineData(ResponseTypeEnum.SigmaGlobalX, ViewColorElementEnum.SigmaGlobalResponseX)]
        [InlineData(ResponseTypeEnum.TrussForce, ViewColorElementEnum.TrussForce)]
        [InlineData(ResponseTypeEnum.None, ViewColorElementEnum.None)]
        public void ResponsesAreDrawnWithTheirColourMap(ResponseTypeEnum response, ViewColorElementEnum map)
        {
            DefaultValues.InitColorMapModes();
            Assert.Equal(map, DefaultValues.GetViewColorElementEnum(response));
            Assert.Equal(ColorModeEnum.Histra, DefaultValues.GetColorModeEnumByResponseTypeEnum(response));
        }

        [Fact]
        public void SessionFoldersAreNewAndResultsLieBesideTheModel()
        {
            DefaultValues.pathSessionRoaming = Path.Combine(Path.GetTempPath(), "histra-session-" + System.Guid.NewGuid());
            MVCManager.InitSessionDir(out string rel1, out string abs1);
            MVCManager.InitSessionDir(out string rel2, out string abs2);
            Assert.NotEqual(abs1, abs2);
            Assert.True(Directory.Exists(abs2));
            Assert.Equal(Path.Combine(DefaultValues.pathSessionRoaming, rel2), abs2);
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

        [Fact]
        public void TrigonometryAndArcLengths()
        {
            Assert.Equal(1.570796f, Operations.Acos(0f, 6), 5);
            Assert.Equal(30f, Operations.Asind(0.5f), 4);
            Assert.Equal(2 * System.Math.PI, Operations.LArcoEllisse(0, (float)(2 * System.Math.PI), 1, 1), 4);
            float v = 0;
            Assert.True(Operations.TryParseFloat("2,5", ref v));
            Assert.Equal(2.5f, v);
            Assert.Equal(3, Operations.Arrotonda(2.5));
        }
    }
}
