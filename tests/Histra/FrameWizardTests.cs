using System.Linq;
using CommonObjectManagement;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement;
using Objects;
using Objects.Object;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.Histra
{
    /// <summary>
    /// The frame wizard's model as WizardManager.FramedStructureModeller builds it: base supports,
    /// floor slabs, grid levels and the reference lines made from them.
    /// </summary>
    [Collection("Model")]
    public class FrameWizardTests
    {
        [Fact]
        public void FrameWizardAddsSupportsSlabAndGridReferenceLinesOnce()
        {
            var model = new Model(WizardEnum.Frame, true);
            Collections c = model.Collections;
            var baseCorners = new[] { new Vector3(0, 0, 0), new Vector3(5, 0, 0), new Vector3(5, 4, 0), new Vector3(0, 4, 0) };
            var top = baseCorners.Select(p => p + new Vector3(0, 0, 3)).ToArray();

            Assert.All(baseCorners, p => Assert.True(ModelDesigner.TryAddGeometryPointRestraintBy1Point(ref c, p)));
            Assert.False(ModelDesigner.TryAddGeometryPointRestraintBy1Point(ref c, baseCorners[0]));
            Assert.True(ModelDesigner.TryAddGeometrySlab(ref c, top, 1));
            Assert.False(ModelDesigner.TryAddGeometrySlab(ref c, top.Reverse().ToArray(), 1));
            Assert.Equal(4, c.GeometryPointRestraints.Count);
            Assert.Equal(1, c.GeometrySlabs.Count);
            // A column on a support: its computational base node is fixed, its top is free.
            ModelDesigner.TryAddGeometryFrameBy2Point(ref c, baseCorners[0], top[0], 1, FrameSectionAlignmentEnum.Center);
            ModelMesher.UpdateComputationalModel(c);
            Assert.True(c.NodeC.Get(ModelDesigner.GetOrAddNode(c, baseCorners[0]).Key).IsRestrained());
            Assert.False(c.NodeC.Get(ModelDesigner.GetOrAddNode(c, top[0]).Key).Restrained.Any(r => r));
            // The column's frame has its 5 sections, the frame response window's stations.
            Frame column = c.Frames.Collection.Values.Single();
            Assert.Equal(new[] { 0.3, 0.9, 1.5, 2.1, 2.7 }, column.SectionKeys.Select(k => System.Math.Round(c.FrameSections.Get(k).Abscissa, 6)));

            foreach (var (v, d) in new[] { (0f, DirectionEnum.X), (5f, DirectionEnum.X), (0f, DirectionEnum.Y), (4f, DirectionEnum.Y), (0f, DirectionEnum.Z), (3f, DirectionEnum.Z) })
                c.GridCoordinates.Insert(new GridCoordinate { Coordinate = v, Direction = d });
            Assert.True(LineReferenceOperations.TryAddLineReferenceFromGridCoordinate(c.Layers, c.LineReferences, c.GridCoordinates));
            // 4 lines along each axis, each across the whole grid (e.g. along X from x = 0 to 5).
            Assert.Equal(12, c.LineReferences.Count);
            Assert.All(c.LineReferences.Collection.Values, l => Assert.Equal(1, new[] { l.Point1.X != l.Point2.X, l.Point1.Y != l.Point2.Y, l.Point1.Z != l.Point2.Z }.Count(b => b)));

            LineReferenceOperations.ClearLineReferenceInGroupLineReference(c.Layers, c.LineReferences);
            Assert.Equal(0, c.LineReferences.Count);
        }
    }
}
