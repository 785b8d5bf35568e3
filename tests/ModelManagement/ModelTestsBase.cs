using System;
using System.IO;
using System.Linq;
using DBManagement;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement;
using Objects;
using Objects.Object;
using UtilityLibrary.Tipi;

namespace Tests.ModelManagement
{
    /// <summary>
    /// A model set up as a new model of the program (default materials, its own session folder,
    /// deleted after the test), and the wall the tests mesh.
    /// </summary>
    public abstract class ModelTestsBase : IDisposable
    {
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "HistraMM_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            DatabaseManager.Close();
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        protected Model NewModel(WizardEnum wizard = WizardEnum.WizardOpen)
        {
            var model = new Model(wizard, true);
            Directory.CreateDirectory(dir);
            ModelOperations.Init(model, dir, "", true, true);
            return model;
        }

        // A new model with the wall.
        protected Model MeshedWall()
        {
            Model model = NewModel();
            Wall(model.Collections);
            return model;
        }

        // A width x height masonry panel (t thick) in the XZ plane, meshed mesh x mesh, with a line restraint at its base.
        protected static GeometryPanel Wall(Collections c, float width = 2, float t = 0.4f, float height = 3, float mesh = 1)
        {
            int[] keys = new[] { new Vector3(0, 0, 0), new Vector3(width, 0, 0), new Vector3(width, 0, height), new Vector3(0, 0, height) }
                .Select(p => ModelDesigner.GetOrAddNode(c, p).Key).ToArray();
            var panel = new GeometryPanel { NodeKeys = keys, QuadLengthMax = mesh };
            panel.SetProperties(ModelDesigner.MasonryMaterialKey, c.Nodes.Get(keys[0]).Point, c.Nodes.Get(keys[1]).Point, HorizzontalAlignmentEnum.Center, HorizzontalAlignmentEnum.Center, t, t);
            c.GeometryPanels.Insert(panel);
            c.GeometryLineRestraints.Insert(new GeometryLineRestraint(panel.Key, panel.TypeElem, 0, Vector3.Zero, new Vector3(width, 0, 0), keys[0], keys[1], 0.5f, 0.3f, HorizzontalAlignmentEnum.Center));
            ModelMesher.UpdateComputationalModel(c);
            return panel;
        }
    }
}
