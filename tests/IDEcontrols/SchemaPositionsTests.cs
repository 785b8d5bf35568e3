using System.Collections.Generic;
using System.Linq;
using IDEcontrolsLibrary;
using ModelLibrary;
using ModelLibrary.Wizard;
using ModelLibrary.Wizard.Bridge;
using Objects.Loads;
using Objects.Template;
using Xunit;

namespace Tests.IDEcontrols
{
    /// <summary>
    /// Tests in the "Model" collection share static model state, and xUnit runs one collection's
    /// tests one after another.
    /// </summary>
    [Collection("Model")]
    public class SchemaPositionsTests
    {
        // Bridge of one span 10 long meshed every 2.5 along: the five default traffic schemes
        // take the actions at full value, with a load position every 2.5 from 0 to 10.
        [Fact]
        public void DefaultSchemasHaveAPositionEveryMeshSizeAlongTheBridge()
        {
            // Model.wizardBridge is static. It is saved here and put back in finally so later
            // tests see the bridge they had.
            WizardBridge bridge = Model.wizardBridge;
            Model.wizardBridge = new WizardBridge();
            Model.wizardBridge.DataList.AddRange(new object[] { new BridgeDefinition { Nl = 2.5f }, new Span { L = 10 } });
            var templates = new SortedList<int, TemplateBase>();
            try
            {
                new EditTemplateUtility().SetDefaultSchemaTemplate(ref templates, true);

                List<Schema> schemas = templates.Values.OfType<Schema>().ToList();
                Assert.Equal(5, schemas.Count);
                Assert.All(schemas, s => Assert.Equal((1f, 5), (s.VehicleCoeff, s.NumPositionsDefined)));
                // Positions are numbered from 1, and position p lies at (p - 1) × 2.5, so position
                // 3 is at 5.
                Assert.Equal(new[] { 0, 2.5, 5, 7.5, 10 }, Enumerable.Range(1, 5).Select(p => schemas[0].GetAbscissaFirstCorsia(p)));
            }
            finally
            {
                Model.wizardBridge = bridge;
            }
        }
    }
}
