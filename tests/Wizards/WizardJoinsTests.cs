using System.IO;
using System.Linq;
using IDEcontrolsLibrary;
using ModelLibrary;
using ModelLibrary.Wizard;
using ModelManagement;
using Objects.Material;
using Objects.Loads;
using Objects.Template;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.Wizards
{
    /// <summary>
    /// What the wizard window hands on to the main window and to the model it builds.
    /// </summary>
    [Collection("Model")]
    public class WizardJoinsTests
    {
        // The frame wizard's page (WizardFrame.Init) starts from the sections 26, 30 and 31 of its
        // own model; its OK (IsValid) saves the sections to the roaming folder; the main window
        // makes the session folder from it and the new model (NewWindowModel), which WizardManager
        // builds with the chosen sections.
        [Fact]
        public void FrameWizardSectionsReachTheNewModel()
        {
            string roaming = Path.Combine(Path.GetTempPath(), "HistraWizard_" + System.Guid.NewGuid().ToString("N"));
            var page = new Model(WizardEnum.QuickBeamEnum, false);
            ModelOperations.Init(page, roaming, "", true, false);
            var t = page.Collections.Templates;
            Model.wizardFrame.Init(3, 400, 2, 500, 3, 300, t[26].Name, t[30].Name, t[26].Key, t[30].Key, t[31].Key, t[31].Name, true);
            Assert.IsType<SlabCompositeSectionTemplate>(t[31]);
            t.Add(40, new BeamColumnTemplate { Key = 40, Name = "Beam 40x60", B = 0.4f, H = 0.6f, MaterialKey = ((FrameSectionTemplateBase)t[26]).MaterialKey });
            Model.wizardFrame.BeamTemplateKey = 40;
            new EditTemplateUtility().SaveTemplates(page.PathSessionDir, t, PurposeTypeEnum.Section);

            string wd = Path.Combine(roaming, "Session_1");
            NewModelOperations.InitSessionDir(roaming, wd, 1);
            var model = new Model(WizardEnum.Frame, true);
            ModelOperations.Init(model, wd, "", true, true);

            var beam = Assert.IsType<BeamColumnTemplate>(model.Collections.Templates[Model.wizardFrame.Floors[0].BeamTemplateKey]);
            Assert.Equal(0.6f, beam.H);
            Assert.IsType<SteelMaterial>(model.Collections.Templates[beam.MaterialKey]);
            Directory.Delete(roaming, true);
        }

        // The Bridge2 window (WizardBridge3) fills its model's templates from the bridge wizard's
        // data; its OK (IsValid, the later phases skipped) adds the default schemas and saves the
        // templates for the analysis solution; the new model reads all of them: the fill and soil
        // of the bridge and the 5 load schemas.
        [Fact]
        public void Bridge2WizardTemplatesReachTheNewModel()
        {
            string roaming = Path.Combine(Path.GetTempPath(), "HistraWizard_" + System.Guid.NewGuid().ToString("N"));
            var page = new Model(WizardEnum.Bridge3, false);
            ModelOperations.Init(page, roaming, "", true, false);
            var t = page.Collections.Templates;
            Model.wizardBridge = new WizardBridge();
            Model.wizardBridge.Init(t, WizardEnum.Bridge3);
            var utility = new EditTemplateUtility();
            utility.SetDefaultSchemaTemplate(ref t, true);
            utility.SaveTemplates(page.PathSessionDir, t, PurposeTypeEnum.AnalysisSolution);

            string wd = Path.Combine(roaming, "Session_1");
            NewModelOperations.InitSessionDir(roaming, wd, 1);
            var model = new Model(WizardEnum.Bridge3, true);
            ModelOperations.Init(model, wd, "", true, true);

            var soils = model.Collections.Templates.Values.OfType<GeotecnicalMaterial>().ToList();
            Assert.Equal(new[] { "Soil", "Fill" }, soils.Select(m => m.Name));
            Assert.Equal(soils.Select(m => m.Key), t.Values.OfType<GeotecnicalMaterial>().Select(m => m.Key));
            Assert.Equal(5, model.Collections.Templates.Values.OfType<Schema>().Count());
            Directory.Delete(roaming, true);
        }
    }
}
