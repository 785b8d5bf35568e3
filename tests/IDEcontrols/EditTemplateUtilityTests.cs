using System.Collections.Generic;
using System.IO;
using System.Linq;
using IDEcontrolsLibrary;
using ModelLibrary;
using ModelManagement;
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

        // The editors' add makes for each menu's purpose a template of the class the code using it
        // takes: the property panel's modes offer springs, concrete and fibre materials (a
        // drawn fibre takes the first FiberMaterial); time histories take the functions of
        // purpose ScaledFunction.
        [Theory]
        [InlineData(PurposeTypeEnum.ELEMENTO_SPRING, ModeOfUseEnum.SPRING_MATERIAL, typeof(SpringTemplate))]
        [InlineData(PurposeTypeEnum.Material_Concrete, ModeOfUseEnum.CONCRETE, typeof(ElasticMaterial))]
        [InlineData(PurposeTypeEnum.Element_FiberSection, ModeOfUseEnum.FIBER, typeof(FiberMaterial))]
        [InlineData(PurposeTypeEnum.LoadDynamicFunction_Special, null, typeof(LoadDynamicFunction))]
        public void NewTemplateIsOfTheClassItsUsersTake(PurposeTypeEnum purpose, ModeOfUseEnum? mode, System.Type type)
        {
            var c = new Collections();
            TemplateBase t = new EditTemplateUtility().AddNewTemplate(c.Templates, EditTemplateUtility.NewPurposes(purpose).Single());
            Assert.IsType(type, t);
            Assert.Same(t, mode == null ? c.Templates.Values.Single(x => x.PurposeType == TemplateType.ScaledFunction) : ModelDesigner.GetTemplates(c, mode.Value).Single());
        }

        // Each material editor of the Define menu lists the materials of its purpose (those its
        // Add makes); the frame wizard's editor of the Material group, every material.
        [Theory]
        [InlineData(PurposeTypeEnum.Material_Steel, new[] { 2 })]
        [InlineData(PurposeTypeEnum.Material_Concrete, new[] { 3 })]
        [InlineData(PurposeTypeEnum.Material, new[] { 1, 2, 3 })]
        public void EditorListsTheMaterialsOfItsPurpose(PurposeTypeEnum editor, int[] keys)
        {
            var templates = new SortedList<int, TemplateBase> { { 1, new MasonryMaterial { Key = 1 } }, { 2, new SteelMaterial { Key = 2 } } };
            new EditTemplateUtility().AddNewTemplate(templates, PurposeTypeEnum.Concrete);
            Assert.Equal(keys, templates.Values.Where(t => EditTemplateUtility.Lists(editor, t.PurposeType)).Select(t => t.Key));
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
