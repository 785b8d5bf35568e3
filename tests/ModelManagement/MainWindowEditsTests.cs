using System.IO;
using System.Linq;
using CommonObjectManagement;
using EventLoggerAndDebug;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement;
using Objects;
using Objects.Loads;
using Objects.Object;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.ModelManagement
{
    /// <summary>
    /// The non-WPF code under the main window's edits, levels and views: the undo/redo steps the
    /// view records, the grid levels it reads and the YZ camera.
    /// </summary>
    [Collection("Model")]
    public class MainWindowEditsTests : ModelTestsBase
    {
        // A frame drawn as the view draws it, then its node moved as the property panel records
        // a change; undone and redone as MainWindow.Undo/Redo do, the load combination defined
        // after the drawing stays.
        [Fact]
        public void UndoAndRedoGiveBackTheElementsOfEachStep()
        {
            Model model = NewModel();
            Collections c = model.Collections;
            ModelOperations.Edit(model, "Frame", () => ModelDesigner.TryAddGeometryFrameBy2Point(ref c, Vector3.Zero, new Vector3(4, 0, 0), 26, FrameSectionAlignmentEnum.Center));
            Collections before = ModelOperations.CopyElements(model.Collections, new Collections());
            model.Collections.Nodes.Collection.Values[1].Point = new Vector3(4, 0, 3);
            ModelOperations.RecordEdit(model, "Point", before);
            c.LoadConditions[1] = new LoadCondition { Id = 1, Name = "G1", GammaUnfavSTR = 1.3, GammaFavSTR = 1 };
            c.LoadCombinations[1] = new LoadCombination { Key = 1, Name = "ULS", LimitState = LimitStateEnum.SLU_ALL };
            LoadTemplateManager.UpdateLoadCombinations(c);
            LoadCombination combination = c.LoadCombinations[1];

            UndoRedoOperations.ExecuteLastUndo(ref model.Collections);
            Assert.Equal(new Vector3(4, 0, 0), model.Collections.Nodes.Collection.Values[1].Point);
            UndoRedoOperations.ExecuteLastUndo(ref model.Collections);
            Assert.Equal(0, model.Collections.GeometryFrames.Count + model.Collections.Nodes.Count);
            Assert.Same(combination, model.Collections.LoadCombinations[1]);

            UndoRedoOperations.ExecuteLastRedo(ref model.Collections);
            UndoRedoOperations.ExecuteLastRedo(ref model.Collections);
            GeometryFrame frame = model.Collections.GeometryFrames.Collection.Values.Single();
            Assert.Equal(new Vector3(4, 0, 3), model.Collections.Nodes.Get(frame.Node2).Point);
            Assert.Equal(0, UndoRedoOperations.GetRedoLastKey());
            Assert.True(model.IsModified);
        }

        // The steps of all open models share one list: a step undone on another model's
        // collections leaves them as they are.
        [Fact]
        public void UndoOfAnotherModelsStepLeavesTheActiveModel()
        {
            Model drawn = NewModel(), active = NewModel();
            ModelDesigner.GetOrAddNode(active.Collections, Vector3.One);
            ModelOperations.Edit(drawn, "Node", () => ModelDesigner.GetOrAddNode(drawn.Collections, Vector3.Zero));

            UndoRedoOperations.ExecuteLastUndo(ref active.Collections);
            Assert.Equal(Vector3.One, active.Collections.Nodes.Collection.Values.Single().Point);
            UndoRedoOperations.ExecuteLastRedo(ref active.Collections);
        }

        // The grid editor's visible levels, not the nodes' heights, where the model has a grid.
        [Fact]
        public void GridLevelsAreTheVisibleGridLinesOfTheirAxis()
        {
            Collections c = NewModel().Collections;
            ModelDesigner.GetOrAddNode(c, new Vector3(0, 0, 1));
            foreach (var (z, visible) in new[] { (6f, true), (0f, true), (3f, false), (6f, true) })
                c.GridCoordinates.Insert(new GridCoordinate { Coordinate = z, Direction = DirectionEnum.Z, Visible = visible });

            Assert.Equal(new[] { 0f, 6f }, ModelGridOperations.GetLevels(c, DirectionEnum.Z));
            Assert.Empty(ModelGridOperations.GetLevels(c, DirectionEnum.X));
        }

        // The YZ view looks along X with Y to the right, Z up.
        [Fact]
        public void YzCameraLooksAlongX()
        {
            Collections c = NewModel().Collections;
            ModelDesigner.GetOrAddNode(c, new Vector3(0, 0, 0));
            ModelDesigner.GetOrAddNode(c, new Vector3(0, 2, 3));
            ModelDrawer.ZoomAll(c, ViewDirectionEnum.ViewYZ);

            Assert.Equal(new Vector3(0, 1, 1.5f) + Vector3.UnitX * ModelDrawer.Camera.Distance, ModelDrawer.Camera.Position);
            Assert.Equal(Vector3.UnitY, Vector3.Cross(ModelDrawer.Camera.Direction, ModelDrawer.Camera.Up));
        }
    }
}
