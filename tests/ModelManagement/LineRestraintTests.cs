using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement;
using Objects;
using Objects.Object;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.ModelManagement
{
    [Collection("Model")]
    public class LineRestraintTests : ModelTestsBase
    {
        // A pier 2 wide and 3 high in the YZ plane, 0.4 thick, meshed 1 x 1, whose line restraint
        // is drawn on its face at x = -0.2, as the barrel vault wizard places it under its piers.
        GeometryPanel Pier(out Collections collections)
        {
            // The same Collections instance is captured by the lambda below, so nodes are added to
            // the model that is returned through the out parameter.
            Collections c = collections = NewModel().Collections;
            int[] keys = new[] { new Vector3(0, 0, 0), new Vector3(0, 2, 0), new Vector3(0, 2, 3), new Vector3(0, 0, 3) }
                .Select(p => ModelDesigner.GetOrAddNode(c, p).Key).ToArray();
            var panel = new GeometryPanel { NodeKeys = keys, QuadLengthMax = 1 };
            panel.SetProperties(ModelDesigner.MasonryMaterialKey, c.Nodes.Get(keys[0]).Point, c.Nodes.Get(keys[1]).Point, HorizzontalAlignmentEnum.Center, HorizzontalAlignmentEnum.Center, 0.4f, 0.4f);
            c.GeometryPanels.Insert(panel);
            Node a = ModelDesigner.GetOrAddNode(c, new Vector3(-0.2f, 0, 0)), b = ModelDesigner.GetOrAddNode(c, new Vector3(-0.2f, 2, 0));
            // The restraint line runs at x = -0.2, half the 0.4 thickness off the panel's
            // mid-plane, so it touches the face rather than the nodes.
            c.GeometryLineRestraints.Insert(new GeometryLineRestraint(panel.Key, panel.TypeElem, 1, a.Point, b.Point, a.Key, b.Key, 0.9f, 0.3f, HorizzontalAlignmentEnum.Right));
            ModelMesher.UpdateComputationalModel(c);
            return panel;
        }

        [Fact]
        public void LineOnThePanelFaceRestrainsItsBase()
        {
            Pier(out Collections c);

            Assert.Equal(2, c.Restraints.Count);
            // Every restrained node lands on x = 0, z = 0, so the line drawn on the face restrains
            // the mid-plane base edge.
            Assert.All(c.Restraints.Collection.Values.SelectMany(r => r.NodeKeys), k => Assert.Equal(new Vector3(0, c.Nodes.Get(k).Point.Y, 0), c.Nodes.Get(k).Point));
        }

        [Fact]
        public void MeshKeepsTheRestrainedDofsOfTheLine()
        {
            GeometryPanel panel = Pier(out Collections c);
            // Only the first restraint is edited, yet all four after remeshing have dof 0 free, so
            // the edit must survive regeneration on every restraint of the line.
            c.Restraints.Collection.Values.First().Restrained[0] = false;
            panel.QuadLengthMax = 0.5f;
            // Marked as modified together with the new quad size so that the mesher rebuilds this
            // panel.
            panel.IsGeometryModified = true;

            ModelMesher.UpdateComputationalModel(c);

            Assert.Equal(4, c.Restraints.Count);
            Assert.All(c.Restraints.Collection.Values, r => Assert.Equal(new[] { false, true, true, true, true, true }, r.Restrained));
        }
    }
}
