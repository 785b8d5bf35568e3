using System;
using System.IO;
using System.Linq;
using CommonIDEControls.CustomStandard;
using ModelLibrary;
using ModelManagement;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.ModelLibrary
{
    [Collection("Model")]
    public class SeismicDataTests
    {
        // VR = VN CU (at least 35 years); Tr = -VR / ln(1 - Pvr): SLV of a building of class I
        // (VR at the 35-year floor) is the 332-year earthquake.
        [Theory]
        [InlineData(ClasseDiUsoEnum.ClassI, 35f, 332.2f)]
        public void CodeSpectraTakeTheReferencePeriod(ClasseDiUsoEnum use, float vr, float trSlv)
        {
            var model = new Model(WizardEnum.HISTRAWizard, true);
            model.Collections.ModelProperty.VitaUtile.ClasseDiUso = use;
            // The data works on the model's property, spectrum and criteria objects.
            var data = new SeismicVulnerabilityData(model.Collections.ModelProperty, model.Collections.SpectralResponses, model.Collections.SeismicCriterias);

            data.UpdateSpectralResponse(true);
            data.UpdateSeismicCriteria(true);

            Assert.Equal(vr, data.ModelProperty.VitaUtile.PeriodoDiRiferimento, 3);
            Assert.Equal(new[] { "SLO", "SLD", "SLV", "SLC" }, data.SpectralResponses.Values.Select(s => s.Name));
            Assert.Equal(trSlv, data.SpectralResponses.Values.Single(s => s.Name == "SLV").Tr, 1);
            Assert.Equal((0.75f, "SLC"), (data.SeismicCriterias[3].DisplRatio, data.SeismicCriterias[3].DisplRatioLimitState));
            // The update fills the data's spectra only. The model's own collection stays empty
            // until it is assigned, as the save test does.
            Assert.Empty(model.Collections.SpectralResponses);
        }

        // The seismic data are saved with the model: a custom spectrum by points comes back.
        [Fact]
        public void SeismicDataAreSavedWithTheModel()
        {
            string dir = Path.Combine(Path.GetTempPath(), "HistraSeismic_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var model = new Model(WizardEnum.HISTRAWizard, true);
                var data = new SeismicVulnerabilityData(model.Collections.ModelProperty, model.Collections.SpectralResponses, model.Collections.SeismicCriterias);
                var points = new System.Collections.Generic.SortedList<double, double> { { 0, 0.2 }, { 0.5, 0.6 }, { 2, 0.1 } };
                data.AddSpectralResponseCustom("Site", points, 0.5f, 475);
                data.ModelProperty.BuildingInfo.Damping = 3;
                // The data's spectra and properties are assigned to the model before saving, or
                // the save would not carry them.
                model.Collections.SpectralResponses = data.SpectralResponses;
                model.Collections.ModelProperty = data.ModelProperty;
                string file = Path.Combine(dir, "Seismic.hsr");

                SaveModelOperations.SaveModel(model, dir, file);
                var opened = new Model(WizardEnum.WizardOpen, false);
                Assert.True(OpenModelOperations.OpenModel(ref opened, file, dir, false, false));

                var sp = Assert.IsType<SpectralResponseCustom>(opened.Collections.SpectralResponses[1]);
                // 0.25 is halfway between (0, 0.2) and (0.5, 0.6), giving 0.4.
                Assert.Equal(0.4, sp.A(0.25f), 5);
                Assert.Equal(3f, opened.Collections.ModelProperty.BuildingInfo.Damping);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
