using System.Collections.Generic;
using System.IO;
using IDEcontrolsLibrary;
using ModelLibrary;
using Objects.Loads;
using Objects.Material;
using Objects.Template;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.IDEcontrols
{
    public class EditTemplateUtilityTests
    {
        [Fact]
        public void CopyIsIndependentOfTheSource()
        {
            var source = new SortedList<int, TemplateBase> { { 1, new MasonryMaterial { Key = 1, Name = "Brick", FmVer = 2.5 } } };
            var copy = new EditTemplateUtility().CopyFrom(source);
            ((MasonryMaterial)copy[1]).FmVer = 9;
            copy[1].Name = "Stone";
            Assert.Equal("Brick", source[1].Name);
            Assert.Equal(2.5, ((MasonryMaterial)source[1]).FmVer);
            Assert.IsType<MasonryMaterial>(copy[1]);
        }

        [Fact]
        public void SavedTemplatesOfOnePurposeReadBack()
        {
            var templates = new SortedList<int, TemplateBase>();
            var utility = new EditTemplateUtility();
            utility.SetDefaultSchemaTemplate(ref templates, false);
            templates.Add(10, new MasonryMaterial { Key = 10, Name = "Brick" });
            string dir = Path.Combine(Path.GetTempPath(), "idecontrols-templates");
            utility.SaveTemplates(dir, templates, PurposeTypeEnum.Schema);

            var read = new Model(WizardEnum.WizardOpen, false);
            ModelFile.Read(read, Path.Combine(dir, EditTemplateUtility.TemplatesFileName(PurposeTypeEnum.Schema)));
            Assert.Single(read.Collections.Templates);
            Assert.IsType<Schema>(read.Collections.Templates.Values[0]);
        }
    }
}
