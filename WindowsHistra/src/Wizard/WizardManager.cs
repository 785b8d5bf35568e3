/*
 * Turns the input of one modelling wizard into elements of the model. The constructor reads the
 * wizard kind stored on the model, runs the matching builder, and then sets a convergence
 * tolerance on some analyses. Most builders cast the shared control to their own dialog type, read
 * sizes from its input controls, insert nodes, and then add the arch, vault, dome or drum that
 * refers to those nodes. The arch and vault builders also register thrust groups, whose keys go
 * onto the element and its supports. Every builder writes to the model's collections, and most
 * also write to static mesher settings that later meshing reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement;
using ModelManagement.ComputationalElementsOperations;
using ModelManagement.GeometryElementsOperations;
using Objects;
using Objects.Analyses;
using Objects.Object;
using UtilityLibrary;
using UtilityLibrary.Matematics;
using UtilityLibrary.Tipi;
using Mesher = ModelManagement.Mesher;

namespace WindowsHistra.Wizard
{
    /// <summary>
    /// Every step runs inside the constructor, so constructing an instance is the whole build; the
    /// class exposes no other public member.
    /// </summary>
    public class WizardManager
    {
        /// <summary>
        /// Copy of model.Wizard taken in the constructor and read by both switches. A kind missing
        /// from the first switch adds nothing to the model. A kind missing from the second switch
        /// keeps its analyses' tolerances unchanged.
        /// </summary>
        private WizardEnum _wizard;
        /// <summary>
        /// The dialog that gathered the input. Most builders cast it with as to their own dialog
        /// type. With a control of any other type the cast yields null, and the first member read
        /// throws a NullReferenceException, so the control and model.Wizard have to agree.
        /// </summary>
        private UIElement _control;
        /// <summary>
        /// Target model. Its Collections field is passed by ref to the Operations helpers and to
        /// ModelDesigner, so those calls can reassign it; the builders always read it back through
        /// _model rather than keeping it in a local.
        /// </summary>
        private Model      _model;
        /// <summary>
        /// Precondition: model.Wizard already holds the kind chosen in the dialog, and control is
        /// the matching dialog. The build is synchronous and writes straight into model. There is
        /// no try/catch here, so a builder that throws part way leaves the elements it already
        /// inserted in the model.
        /// </summary>
        public WizardManager(UIElement control, Model model)
        {
            _wizard = model.Wizard;
            _control = control;
            _model = model;
            // Element events are switched off for the whole build, and the constructor never
            // switches them back on.
            Element.SuspendEvents = true;

            // The builder for each element type runs first; the tolerance switch below needs the
            // analyses to be present in the collections.
            switch (_wizard)
            {
            case WizardEnum.WizardArch:
                ArchModeller();
                break;
            case WizardEnum.WizardBarrelVault:
                BarrelVaultModeller();
                break;
            // The enum members ending in ashlar select the cloister builder here and the specchio
            // builder below.
            case WizardEnum.WizardCloisterashlar:
                CloisterVaultModeller();
                break;
            case WizardEnum.WizardCrossVault:
                CrossVaultModeller();
                break;
            case WizardEnum.WizardDome:
                DomeModeller();
                break;
            case WizardEnum.WizardDomicalVault:
                DomicalVaultModeller();
                break;
            case WizardEnum.WizardSpecchioashlar:
                SpecchioVaultModeller();
                break;
                // The three bridge kinds share one builder; the kind is handed over as its
                // argument.
                case WizardEnum.WizardBridge1:
                case WizardEnum.WizardBridge2:
                case WizardEnum.WizardBridge3:
                BridgeModeller(_wizard);
                    break;
                // The framed structure builder takes its sizes from the static Model.wizardFrame
                // and not from the control.
                case WizardEnum.WizardFramedStructure:
                FramedStructureModeller();
                    break;
            }

            // Dome, bridge and framed structure kinds are not listed here, so their analyses keep
            // the tolerance they had when their builder returned.
            switch (_wizard)
            {
                case WizardEnum.WizardArch:
                case WizardEnum.WizardCrossVault:
                case WizardEnum.WizardDomicalVault:
                case WizardEnum.WizardBarrelVault:
                case WizardEnum.WizardSpecchioashlar:
                case WizardEnum.WizardCloisterashlar:
                // WizardSailVault has no builder in the first switch; here it only has its
                // tolerance changed.
                case WizardEnum.WizardSailVault:
                    //initial tolerance
                    var list = _model.Collections.Analyses.Values.Where(x => x.AnalysisTypeEnum != TypeAnalysisEnum.NonLinearDynamic && x.ConvergenceCriteria==ConvegenceCriteriaEnum.EnergeticValue);
                    // The Where query is lazy and runs as the foreach enumerates it. The loop body
                    // changes only ConvergenceTolerance, which the filter does not test, and it
                    // adds or removes no analysis, so the sequence being enumerated stays the
                    // same.
                    foreach (var pp in list)
                    {
                        // The value 1e-6 replaces whatever tolerance these analyses had. A model
                        // with no energetic-criterion analyses, or with only nonlinear dynamic
                        // ones, is left unchanged.
                        pp.ConvergenceTolerance = 0.000001;
                    }
                    break;
            }
        }
        /// <summary>
        /// Builds a regular frame from Model.wizardFrame in four passes over the same grid walk:
        /// columns for every floor, beams along X, beams along Y, then slabs. It then adds the grid
        /// coordinates and line references and rebuilds the computational model. Floors, SpansX and
        /// SpansY are lists of lengths, and a plan with n spans has n + 1 grid lines. Every element
        /// that is added goes into its floor's group, and those groups hang under one Model group.
        /// </summary>
        private void FramedStructureModeller()
        {
            var wiz = _control;
            int keyLayerNode = _model.Collections.Layers.getLayerKey(LayerSetting.Node).Value;
            int keyLayerFrame = _model.Collections.Layers.getLayerKey(LayerSetting.Frame).Value;
            List<GroupObjects> storey = new List<GroupObjects>();
            // Existing grid coordinates and line references are dropped. The grid is rebuilt at
            // the end from the floor and span lengths, and the line references are rebuilt from
            // that grid.
            _model.Collections.GridCoordinates.Clear();
            _model.Collections.LineReferences.Clear();

            // Parent group for the whole frame; each floor group is added to its ChildrenKeys once
            // that floor's columns are placed.
            GroupObjects group = new GroupObjects();
            group.Name = "Model";
            group.Description = "All elements auto generated";
            GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, group, 1, false);

            // One group per floor is registered in advance so that columns, beams and slabs can be
            // added to storey[i] while the frame is built.
            for (int i = 0; i < Model.wizardFrame.Floors.Count; i++)
            {
                // Names come out as "Storey 0 ", "Storey 1 " and so on, counting from zero and
                // ending in a space.
                storey.Add(new GroupObjects());
                storey[i].Name = "Storey " + i.ToString() + " ";
                var hgroup = storey[i];
                // Each floor group is registered before any element is put in it; its Key is read
                // later, when it is linked under the Model group.
                GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, hgroup, 1, false);
            }
            // l gathers the top end of every column that is added; the slab pass is its only
            // reader.
            List<Vector3> l = new List<Vector3>();
            // z is the base of the floor being built and coordZ is its top; x and y walk the plan
            // grid and are reset for each floor and for each x line.
            float x = 0, y = 0, z = 0;
            float coordZ = 0;
            // The columns run from z to coordZ, where coordZ sums the floor heights so far;
            // example: heights 300 and 350 give columns 0 to 300, then 300 to 650.
            for (int i = 0; i < Model.wizardFrame.Floors.Count; i++)
            {
                coordZ += Model.wizardFrame.Floors[i].Length;
                x = 0;                //internal loop in x
                // The loops go to Count inclusive, so there are SpansX+1 by SpansY+1 grid lines;
                // the span length is only added while the index is below Count.
                for (int k = 0; k <= Model.wizardFrame.SpansX.Count; k++)
                {
                    y = 0;            //internal loop in y
                    for (int j = 0; j <= Model.wizardFrame.SpansY.Count; j++)
                    {
                        // Both ends share the plan position (x, y) and differ only in height, so
                        // every element made here is a vertical column.
                        var l1 = new Vector3(x, y, z);
                        var l2 = new Vector3(x, y, coordZ);
                        int keyFrame = 0;

                        // The column uses the floor's ColumnTemplateKey with centred section
                        // alignment; a return of 0 keeps it out of the storey group.
                        keyFrame = ModelDesigner.TryAddGeometryFrameBy2Point(ref _model.Collections,
                            l1, l2,
                            Model.wizardFrame.Floors[i].ColumnTemplateKey,
                            FrameSectionAlignmentEnum.Center);
                        if (keyFrame != 0)
                        {
                            // The top points are stored in the order floor, then x, then y, and
                            // the slab indices below depend on that order. A column that is not
                            // added leaves no point, which shifts every later index.
                            l.Add(l2);

                            // Columns are recorded as Bar in the storey group, the same type the
                            // beams use below.
                            storey[i].ElementKeys.Add(new KeyElementTypePair(keyFrame, ElementTypeEnum.Bar));
                        }
                        //y loop condition
                        if (z == 0)
                        {
                            //create Nodes for restrain at base level
                            if (ModelDesigner.TryAddGeometryPointRestraintBy1Point(ref _model.Collections,l1))
                            {
                                // Supports are made only while z is still 0, which covers the
                                // first floor when its height is above zero; with a first floor
                                // height of 0, z stays 0 and the next floor's bases get supports
                                // too. All supports go into storey[0], and their key is read from
                                // lastKey straight after the successful add.
                                storey[0].ElementKeys.Add(new KeyElementTypePair(_model.Collections.GeometryPointRestraints.lastKey, ElementTypeEnum.GeometryPointRestraint));
                            }
                        }


                        // The last y line adds no length, so y ends at the sum of SpansY; example:
                        // spans 400 and 500 give y = 0, 400 and 900.
                        if (j < Model.wizardFrame.SpansY.Count)
                        {
                            y += Model.wizardFrame.SpansY[j].Length;
                        }
                    }
                    //x loop condition
                    if (k < Model.wizardFrame.SpansX.Count)
                    {
                        // Same rule for x: the last x line adds nothing, and x ends at the full
                        // plan length.
                        x += Model.wizardFrame.SpansX[k].Length;
                    }
                }
                //change coordZ
                z = coordZ;
                // storey[i] was registered before the loops, so its Key is read here after that
                // registration.
                group.ChildrenKeys.Add(new KeyElementTypePair(storey[i].Key, ElementTypeEnum.GroupObject));
            }

            //beams X
            float coordX1 = 0, coordY1 = 0, coordZ1 = 0;
            // coordX and coordX1 hold the start and end of the X span being filled.
            float coordX = 0, coordY = 0;
            coordZ = 0;
            // Beams sit at the top of each floor, so coordZ is summed again from 0 in the same way
            // as for the columns.
            for (int i = 0; i < Model.wizardFrame.Floors.Count; i++)
            {
                coordZ += Model.wizardFrame.Floors[i].Length;
                coordX = 0; coordX1 = 0;                        //internal loop in x
                // One beam per X span on each of the SpansY + 1 y lines; example: 2 X spans and 1
                // Y span give 2 × 2 = 4 X beams per floor.
                for (int k = 0; k < Model.wizardFrame.SpansX.Count; k++)
                {
                    // coordX1 moves to the end of span k before the beams of that span are placed.
                    coordX1 += Model.wizardFrame.SpansX[k].Length;
                    coordY = 0;
                    for (int j = 0; j <= Model.wizardFrame.SpansY.Count; j++)
                    {
                        // The two ends share y and z and differ only in x, so the beam runs along
                        // X at the floor top.
                        var l1 = new Vector3(coordX, coordY, coordZ);
                        var l2 = new Vector3(coordX1, coordY, coordZ);
                        int keyFrame = 0;

                        // Beams use the floor's BeamTemplateKey; a return of 0 leaves the beam out
                        // of the storey group.
                        keyFrame = ModelDesigner.TryAddGeometryFrameBy2Point(ref _model.Collections,
                            l1, l2,
                            Model.wizardFrame.Floors[i].BeamTemplateKey,
                            FrameSectionAlignmentEnum.Center);
                        if (keyFrame != 0)
                        {
                            storey[i].ElementKeys.Add(new KeyElementTypePair(keyFrame, ElementTypeEnum.Bar));
                        }
                        if (j < Model.wizardFrame.SpansY.Count)
                        {
                            coordY += Model.wizardFrame.SpansY[j].Length;
                        }
                    }
                    // The next span starts where this one ended.
                    coordX = coordX1;
                }
            }

            //beams Y
            coordX1 = 0; coordY1 = 0; coordZ1 = 0;
            // All coordinates are reset for the Y pass.
            coordX = 0; coordY = 0; coordZ = 0;
            coordZ = 0;
            for (int i = 0; i < Model.wizardFrame.Floors.Count; i++)
            {
                coordZ += Model.wizardFrame.Floors[i].Length;
                coordX = 0;                        //internal loop in x
                // One beam per Y span on each of the SpansX + 1 x lines; example: 2 X spans and 1
                // Y span give 3 × 1 = 3 Y beams per floor.
                for (int k = 0; k <= Model.wizardFrame.SpansX.Count; k++)
                {
                    // Both ends restart at y = 0 on each x line.
                    coordY = coordY1 = 0;
                    for (int j = 0; j < Model.wizardFrame.SpansY.Count; j++)
                    {
                        // coordY1 is the end of span j, and the beam runs from coordY to it along
                        // Y.
                        coordY1 += Model.wizardFrame.SpansY[j].Length;
                        var l1 = new Vector3(coordX, coordY, coordZ);
                        var l2 = new Vector3(coordX, coordY1, coordZ);
                        int keyFrame = 0;

                        keyFrame = ModelDesigner.TryAddGeometryFrameBy2Point(ref _model.Collections,
                            l1, l2,
                            Model.wizardFrame.Floors[i].BeamTemplateKey,
                            FrameSectionAlignmentEnum.Center);
                        if (keyFrame != 0)
                        {
                            storey[i].ElementKeys.Add(new KeyElementTypePair(keyFrame, ElementTypeEnum.Bar));
                        }
                        // The next Y beam starts where this one ends.
                        coordY = coordY1;
                    }
                    //x loop condition
                    if (k < Model.wizardFrame.SpansX.Count)
                    {
                        // x is advanced only between x lines, not after the last one.
                        coordX += Model.wizardFrame.SpansX[k].Length;
                    }
                }
            }

            //Slabs
            for (int i = 0; i < Model.wizardFrame.Floors.Count; i++)
            {
                // Floors without HasSlab get no slabs. The floor offset t is still computed from
                // i, so skipped floors do not move the indices of later floors.
                if (Model.wizardFrame.Floors[i].HasSlab)
                {
                    // perim holds the four corners of the current bay and is refilled for every
                    // bay.
                    var perim = new Vector3[4];
                    // t is the offset of floor i in l: (SpansY+1)*(SpansX+1) points per floor,
                    // with tx covering one x line of SpansY+1 points.
                    int t = i * ((Model.wizardFrame.SpansY.Count+1) * (Model.wizardFrame.SpansX.Count+1));
                    for (int kx = 0; kx < Model.wizardFrame.SpansX.Count; kx++)
                    {
                        int tx = kx * (Model.wizardFrame.SpansY.Count+1);
                        for (int ky = 0; ky < Model.wizardFrame.SpansY.Count; ky++)
                        {
                            // The four slab corners are (kx,ky), (kx+1,ky), (kx+1,ky+1) and
                            // (kx,ky+1), given in order round the bay.
                            perim[0] = l[ky + tx + t];
                            // Example: with SpansY = 2 there are 3 points per x line, so on floor
                            // 0 the bay kx = 0, ky = 0 reads l[0], l[3], l[4] and l[1].
                            perim[1] = l[ky + tx + t + Model.wizardFrame.SpansY.Count + 1];
                            perim[2] = l[ky + tx + t + 1 + Model.wizardFrame.SpansY.Count + 1];
                            perim[3] = l[ky + tx + t + 1];
                            // The slab uses the floor's SlabTemplateKey, and its key is taken from
                            // GeometrySlabs.lastKey right after a successful add.
                            if (ModelDesigner.TryAddGeometrySlab(ref _model.Collections, perim, Model.wizardFrame.Floors[i].SlabTemplateKey))
                            {
                                storey[i].ElementKeys.Add(new KeyElementTypePair(_model.Collections.GeometrySlabs.lastKey, ElementTypeEnum.GeometrySlab));
                            }
                        }
                    }
                }
            }

            //aggiorno le quote
            x = 0; y = 0; z = 0;
            // Grid levels run from 0 to the roof, one per floor boundary; only the Z levels are
            // marked as seismic.
            for (int k = 0; k <= Model.wizardFrame.Floors.Count; k++)
            {
                // Example: floor heights 300 and 350 give levels named "Z = 0", "Z = 300" and "Z =
                // 650". The name uses float.ToString, so its number format follows the current
                // culture.
                GridCoordinate grid = new GridCoordinate();
                grid.Name = "Z = " + z.ToString();
                grid.Coordinate = z;
                grid.Visible = true;
                grid.IsSeismic = true;
                grid.Direction = DirectionEnum.Z;
                _model.Collections.GridCoordinates.Insert(grid);
                // The guard keeps the index inside Floors: the last level, the roof, adds nothing.
                if (k != Model.wizardFrame.Floors.Count) z += Model.wizardFrame.Floors[k].Length;
            }

            // X grid lines sit at 0 and at each running sum of the X spans, SpansX.Count + 1 in
            // all; unlike the Z levels, they are not marked seismic.
            for (int k = 0; k <= Model.wizardFrame.SpansX.Count; k++)
            {
                GridCoordinate grid = new GridCoordinate();
                grid.Name = "X = " + x.ToString();
                grid.Coordinate = x;
                grid.Visible = true;
                grid.Direction = DirectionEnum.X;
                _model.Collections.GridCoordinates.Insert(grid);
                if (k != Model.wizardFrame.SpansX.Count) x += Model.wizardFrame.SpansX[k].Length;
            }

            // Y grid lines are built in the same way from the Y spans.
            for (int k = 0; k <= Model.wizardFrame.SpansY.Count; k++)
            {
                GridCoordinate grid = new GridCoordinate();
                grid.Name = "Y = " + y.ToString();
                grid.Coordinate = y;
                grid.Visible = true;
                grid.Direction = DirectionEnum.Y;
                _model.Collections.GridCoordinates.Insert(grid);
                if (k != Model.wizardFrame.SpansY.Count) y += Model.wizardFrame.SpansY[k].Length;
            }

            // The line references are built from the grid coordinates made above, so the grid has
            // to exist first.
            CommonObjectManagement.LineReferenceOperations.TryAddLineReferenceFromGridCoordinate(_model.Collections.Layers,
                                                                                                 _model.Collections.LineReferences,
                                                                                                 _model.Collections.GridCoordinates);

            // Called once, after all geometry, groups, grid and line references are in place; no
            // other builder in this class calls it.
            ModelOperations.UpdateComputationalModel();
        }

        /// <summary>
        /// Builds one arch between two springing nodes from the WizardArch data, with an optional
        /// masonry pier under each end. The springing height is that of the taller pier. Each pier
        /// is a panel hanging down from that level, with a line support at its base. A springing
        /// with no pier is restrained on the arch itself. Two thrust groups, one per base section,
        /// are created and shared between the arch and the pier supports.
        /// </summary>
        private void ArchModeller()
        {
            // wiz.wiz is kept on the model as WizardData; the remaining arch data are read from
            // wiz directly.
            WizardArch wiz = _control as WizardArch;
            _model.WizardData = wiz.wiz;
            // Both static mesher limits take Lmax, so any arch or wall meshed afterwards uses it
            // too.
            ArcoMesher.QuadLengthMax = wiz.Lmax;
            Mesher.WallMesher.QuadLengthMax = wiz.Lmax;
            int keyLayerNode = _model.Collections.Layers.getLayerKey(LayerSetting.Node).Value;
            int keyLayerPanel = _model.Collections.Layers.getLayerKey(LayerSetting.Panel).Value;
            int keyLayerArch = _model.Collections.Layers.getLayerKey(LayerSetting.Arch).Value;
            float coordZ;

            coordZ = 0;
            // The springing level is the taller of the chosen piers, or 0 when there are none.
            if (wiz.PiedrittoSx)
            {
                coordZ = Math.Max(wiz.H1, coordZ);
            }
            if (wiz.PiedrittoDx)
            {
                coordZ = Math.Max(wiz.H2, coordZ);
            }

            // The ids 1 and 2 given here are the literal NodeKeys of the arch below, so the arch
            // refers to these nodes by number and not through n1.Key.
            var n1 = new Node(1, new Vector3(0, 0, coordZ));
            n1.SetAsGeometric(true);
            n1.LayerKey = keyLayerNode;
            _model.Collections.Nodes.Insert(n1);
            // n2 lies at span L on the X axis at the same height, so the arch stands in the XZ
            // plane at y = 0.
            var n2 = new Node(2, new Vector3(wiz.L, 0, coordZ));
            n2.SetAsGeometric(true);
            n2.LayerKey = keyLayerNode;
            _model.Collections.Nodes.Insert(n2);

            var arch = new Objects.Arch
            {
                NodeKeys = new int[] { 1, 2 },
                LayerKey = keyLayerArch
            };

            var s = wiz.shape;
            // Both ends use bottom alignment. The shape, f, w and the thicknesses t0 and t1 pass
            // through unchanged, with a constant thickness law.
            arch.SetProperties(
                ModelDesigner.MasonryMaterialKey,
                n1.Point, n2.Point,
                FrameSectionAlignmentEnum.Bottom,
                FrameSectionAlignmentEnum.Bottom,
                s,
                wiz.f,
                wiz.w,
                ThicknessLawEnum.Constant,
                wiz.t0,
                wiz.t1);
            // The truss flag, level and steel material come straight from the wizard.
            arch.HasTruss = wiz.HasTruss;
            arch.TrussZLevel = wiz.Zlevel;
            arch.MaterialSteelKey = wiz.SteelMaterialKey;
            // A springing without a pier under it is restrained: node 1 (left) when PiedrittoSx is
            // off, node 2 (right) when PiedrittoDx is off.
            arch.IsRestrainedAtNode2 = !wiz.PiedrittoDx;
            arch.IsRestrainedAtNode1 = !wiz.PiedrittoSx;
            // The arch goes into the collection before the groups are named from arch.Key.
            ArchOperations.AddInCollection(ref _model.Collections, arch);

            GroupObjects thrustgroup = new GroupObjects();
            thrustgroup.Name = "Arch (" + arch.Key + ") thrust at base section 1";
            // Both thrust groups are registered before the pier restraints below, because those
            // restraints take their group keys from arch.GroupObjectsKeys.
            GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, thrustgroup, 0, false);
            // Slot 0 holds the group named base section 1, which the left pier support joins; slot
            // 1 goes with the right pier.
            arch.GroupObjectsKeys[0] = thrustgroup.Key;

            thrustgroup = new GroupObjects();
            thrustgroup.Name = "Arch (" + arch.Key + ") thrust at base section 2";
            // The second group is added with index 1 and the last flag set to true, unlike the
            // first.
            GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, thrustgroup, 1, true);
            arch.GroupObjectsKeys[1] = thrustgroup.Key;

            Node n3, n4, n5, n6;
            GeometryPanel p1;
            GeometryLineRestraint geoRestr;
            if (wiz.PiedrittoSx)
            {
                // Left pier: its base runs from x = S1 − L1bot to S1 at z = coordZ − H1, and its
                // top from S1 − L1 to S1 at the springing. Example: H1 = 200 and H2 = 300 give
                // coordZ = 300, so the left base sits at z = 100 and not on the ground.
                n3 = new Node("", new Vector3(wiz.S1 - wiz.L1bot, 0, coordZ - wiz.H1));
                n3.SetAsGeometric(true);
                n3.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n3);
                n4 = new Node("", new Vector3(wiz.S1, 0, (coordZ - wiz.H1)));
                n4.SetAsGeometric(true);
                n4.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n4);
                n5 = new Node("", new Vector3(wiz.S1, 0, coordZ));
                n5.SetAsGeometric(true);
                n5.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n5);
                n6 = new Node("", new Vector3(wiz.S1 - wiz.L1, 0, coordZ));
                n6.SetAsGeometric(true);
                n6.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n6);

                // The corners are base outer, base inner, top inner and top outer, going round the
                // pier face in the XZ plane.
                p1 = new GeometryPanel()
                {
                    NodeKeys = new int[]
                    {
                            n3.Key, n4.Key,n5.Key, n6.Key
                    },
                    LayerKey = keyLayerPanel
                };
                //rotate
                p1.ReferenceSystem.Set(Vector3.UnitX, Vector3.UnitZ, -Vector3.UnitY, n3.Point);
                // The width runs from n3 to n4 along the base; wiz.w is passed for both remaining
                // size arguments, with right alignment.
                p1.SetProperties(ModelDesigner.MasonryMaterialKey, n3.Point, n4.Point, HorizzontalAlignmentEnum.Right, HorizzontalAlignmentEnum.Right, wiz.w, wiz.w);
                GeometryPanelOperations.AddInCollection(ref _model.Collections, p1);
                // The base support width is the pier width plus 50.
                GeometryLineRestraint glr = new GeometryLineRestraint(p1.Key, p1.TypeElem, 0, n3.Point, n4.Point, n3.Key, n4.Key, wiz.w + 50, 30, HorizzontalAlignmentEnum.Right);
                glr.LayerKey = keyLayerArch;
                // The support is placed in thrust group 0 together with the arch's left base
                // section.
                glr.KeyGroupObjects = arch.GroupObjectsKeys[0];
                geoRestr = glr;

                GeometryLineRestraintOperations.AddInCollection(ref _model.Collections, geoRestr);
            }
            if (wiz.PiedrittoDx)
            {
                // The right pier mirrors the left one from the far end: its base runs from L − S2
                // to L − S2 + L2bot at z = coordZ − H2, and its top from L − S2 to L − S2 + L2.
                // Example: L = 1000, S2 = 100 and L2bot = 80 put the base between x = 900 and x =
                // 980.
                Node n7 = new Node("", new Vector3(wiz.L - wiz.S2, 0, coordZ - wiz.H2));
                n7.SetAsGeometric(true);
                n7.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n7);
                Node n8 = new Node("", new Vector3(wiz.L - wiz.S2 + wiz.L2bot, 0, coordZ - wiz.H2));
                n8.SetAsGeometric(true);
                n8.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n8);
                Node n9 = new Node("", new Vector3(wiz.L - wiz.S2 + wiz.L2, 0, coordZ));
                n9.SetAsGeometric(true);
                n9.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n9);
                Node n10 = new Node("", new Vector3(wiz.L - wiz.S2, 0, coordZ));
                n10.SetAsGeometric(true);
                n10.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n10);

                p1 = new GeometryPanel()
                {
                    NodeKeys = new int[]
                    {
                            n7.Key, n8.Key,n9.Key, n10.Key
                    },
                    LayerKey = keyLayerPanel
                };

                //rotate
                p1.ReferenceSystem.Set(Vector3.UnitX, Vector3.UnitZ, -Vector3.UnitY, n7.Point);
                p1.SetProperties(ModelDesigner.MasonryMaterialKey, n7.Point, n8.Point, HorizzontalAlignmentEnum.Right, HorizzontalAlignmentEnum.Right, wiz.w, wiz.w);
                GeometryPanelOperations.AddInCollection(ref _model.Collections, p1);
                // Edge index 1 and thrust group 1 tie this support to the arch's right base
                // section.
                GeometryLineRestraint glr = new GeometryLineRestraint(p1.Key, p1.TypeElem, 1, n7.Point, n8.Point, n7.Key, n8.Key, wiz.w + 50, 30, HorizzontalAlignmentEnum.Right);
                glr.LayerKey = keyLayerArch;
                glr.KeyGroupObjects = arch.GroupObjectsKeys[1];
                geoRestr = glr;
                GeometryLineRestraintOperations.AddInCollection(ref _model.Collections, geoRestr);
            }
        }
        /// <summary>
        /// Chooses between the two barrel vault builders from the dialog's rectangular check box;
        /// both builders read the same controls for sizes and thicknesses.
        /// </summary>
        private void BarrelVaultModeller()
        {
            WizardBarrelVault wiz = _control as WizardBarrelVault;
            // A checked box gives a rectangular plan with the optional side arches and piers;
            // otherwise an irregular quadrilateral is built.
            if (wiz.CheckBoxRectangular.IsChecked.Value)
            {
                BarrelVaultModellerRectangular(wiz);
            }
            else
            {
                BarrelVaultModellerIrregular(wiz);
            }
        }
        /// <summary>
        /// Builds a barrel vault on a general quadrilateral plan given by the four sides L1 to L4
        /// and the diagonal L5, widened by the wall thickness t0. Piers are not drawn here: their
        /// flags and sizes are stored on the vault, which is restrained on any side without a pier.
        /// Two thrust groups are then attached to the vault.
        /// </summary>
        private void BarrelVaultModellerIrregular(WizardBarrelVault wiz)
        {
            // All three static mesher limits take Lmax, for this vault and for later meshing.
            Mesher.VaultMesher.QuadLengthMax = wiz.UnitsControlLmax.Value;
            Mesher.WallMesher.QuadLengthMax = wiz.UnitsControlLmax.Value;
            ModelManagement.ArcoMesher.QuadLengthMax = wiz.UnitsControlLmax.Value;
            int keyLayerNode = _model.Collections.Layers.getLayerKey(LayerSetting.Node).Value;
            int keyLayerPanel = _model.Collections.Layers.getLayerKey(LayerSetting.Panel).Value;
            int keyLayerVault = _model.Collections.Layers.getLayerKey(LayerSetting.Vault).Value;
            int keyLayerArch = _model.Collections.Layers.getLayerKey(LayerSetting.Arch).Value;
            float coordZ;

            coordZ = 0;
            // As for the arch, the springing level is that of the taller of the chosen piers.
            if (wiz.CheckBoxPiedrittoSx.IsChecked.Value)
            {
                coordZ = Math.Max(wiz.UnitsControlH1.Value, coordZ);
            }
            if (wiz.CheckBoxPiedrittoDx.IsChecked.Value)
            {
                coordZ = Math.Max(wiz.UnitsControlH2.Value, coordZ);
            }

            // L1 to L5 are the side and diagonal lengths, read once here; t0 is also passed to
            // SetVaultProperties below.
            float t0 = wiz.UnitsControlT0.Value;
            float L1 = wiz.UnitsControlL1_.Value;
            float L2 = wiz.UnitsControlL2_.Value;
            float L3 = wiz.UnitsControlL3_.Value;
            float L4 = wiz.UnitsControlL4_.Value;
            float L5 = wiz.UnitsControlL5_.Value;

            // Law of cosines on the four sides L1 to L4 and the diagonal L5: each acos gives the
            // angle at a corner between two known sides, rounded to 6 digits by Operations. Side
            // lengths that break the triangle inequality push the acos argument outside [-1, 1].
            float alfaDAC = Operations.Acos((Operations.sq(L2) + Operations.sq(L3) - Operations.sq(L5)) / (2 * L2 * L3), 6);
            float alfaBAC = Operations.Acos((Operations.sq(L1) + Operations.sq(L5) - Operations.sq(L4)) / (2 * L1 * L5), 6);
            float alfaBCD = Operations.Acos((Operations.sq(L2) + Operations.sq(L5) - Operations.sq(L3)) / (2 * L2 * L5), 6);
            // Interior angles of the two triangles are combined to give the directions of sides BC
            // and DC measured from the x axis.
            float alfaCBH = FASTGEO.PIGRECO - alfaBAC - alfaBCD;
            float alfaCDE = FASTGEO.PIGRECO - alfaDAC - (alfaBAC + alfaBCD);

            // n1 is the origin corner and n2 lies on the X axis; the other two corners follow from
            // the angles above.
            var n1 = new Node(1, new Vector3(0, 0, coordZ));
            n1.SetAsGeometric(true);
            n1.LayerKey = keyLayerNode;
            _model.Collections.Nodes.Insert(n1);
            var n2 = new Node(2, new Vector3(L1 + t0, 0, coordZ));
            n2.SetAsGeometric(true);
            n2.LayerKey = keyLayerNode;
            _model.Collections.Nodes.Insert(n2);
            // The nodes lie on the mid-thickness line: half the wall thickness t0 is added along
            // each side direction, so n2 is at L1 + t0.
            var n3 = new Node(3, new Vector3(L1 + t0 / 2 + L2 * (float)Operations.Cos(alfaCBH, 6) + t0 / 2 * (float)Operations.Cos(alfaCDE, 6),
                                                               L2 * (float)Operations.Sin(alfaCBH, 6) + t0 / 2 * (float)Operations.Sin(alfaCDE, 6), coordZ));
            n3.SetAsGeometric(true);
            n3.LayerKey = keyLayerNode;
            _model.Collections.Nodes.Insert(n3);
            // n4 is reached from n3 by going back L3 + t0 along the direction alfaCDE, which
            // places the fourth corner.
            var n4 = new Node(4, n3.Point - new Vector3((L3 + t0) * (float)Operations.Cos(alfaCDE, 6),
                                                        (L3 + t0) * (float)Operations.Sin(alfaCDE, 6), 0));
            n4.SetAsGeometric(true);
            n4.LayerKey = keyLayerNode;
            _model.Collections.Nodes.Insert(n4);
            // The pier flags and sizes are stored on the vault itself, and a side is restrained
            // exactly when it has no pier.
            var barrelVault = new BarrelVault
            {
                NodeKeys = new int[] { 1, 2, 3, 4 },
                LayerKey = keyLayerVault,
                HasPierLeft = wiz.CheckBoxPiedrittoSx.IsChecked.Value,
                HasPierRight = wiz.CheckBoxPiedrittoDx.IsChecked.Value,
                IsRestrainedLeft = !wiz.CheckBoxPiedrittoSx.IsChecked.Value,
                IsRestrainedRight = !wiz.CheckBoxPiedrittoDx.IsChecked.Value,
                PierLeftH = wiz.UnitsControlH1.Value,
                PierLeftTbot = wiz.UnitsControlD1bot.Value,
                PierLeftTtop = wiz.UnitsControlD1top.Value,
                PierRightH = wiz.UnitsControlH2.Value,
                PierRightTbot = wiz.UnitsControlD2bot.Value,
                PierRightTtop = wiz.UnitsControlD2top.Value
            };

            var shape = wiz.ComboBoxShape.SelectedIndex + 1;
            // The value F + T1/2 is passed twice; example: F = 150 and T1 = 20 give 160 for both.
            // The base and key thicknesses are T0 and T1, with a constant law.
            barrelVault.SetVaultProperties(
                ModelDesigner.MasonryMaterialKey,
                wiz.UnitsControlF.Value + wiz.UnitsControlT1.Value / 2,
                wiz.UnitsControlF.Value + wiz.UnitsControlT1.Value / 2,
                90, 90,
                ThicknessLawEnum.Constant,
                wiz.UnitsControlT0.Value,
                wiz.UnitsControlT1.Value);
            // The vault's axes are the global ones, with the origin at n1.
            barrelVault.ReferenceSystem.Set(Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ, n1.Point);
            barrelVault.LayerKey = keyLayerVault;
            // The vault carries its own mesh limits, set from Lmax on the next lines.
            barrelVault.IsGeometryCustomized = true;
            barrelVault.QuadLengthMax = wiz.UnitsControlLmax.Value;
            // At least 1 division one way and 2 the other, whatever Lmax gives.
            barrelVault.QuadNumMin1 = 1;
            barrelVault.QuadNumMin2 = 2;
            // The vault is added before the groups, which are named from its Key.
            BarrelVaultOperations.AddInCollection(ref _model.Collections, barrelVault);


            GroupObjects thrustgroup = new GroupObjects();
            thrustgroup.Name = "Barrel Vault (" + barrelVault.Key + ") thrust at base section 1";
            GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, thrustgroup, 0, false);
            // Slot 0 holds the group for base section 1, and slot 1 the group for base section 2.
            barrelVault.GroupObjectsKeys[0] = thrustgroup.Key;

            thrustgroup = new GroupObjects();
            thrustgroup.Name = "Barrel Vault (" + barrelVault.Key + ") thrust at base section 2";
            GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, thrustgroup, 1, true);
            barrelVault.GroupObjectsKeys[1] = thrustgroup.Key;
            // keygroups is never used afterwards.
            int[] keygroups = (int[])barrelVault.GroupObjectsKeys.Clone();
        }
        /// <summary>
        /// Builds a barrel vault on a rectangle of L1 + T0 by L2. Two side vaults of width
        /// ArchiLateraliW can flank it along Y, and piers are added as separate panels. Unlike the
        /// irregular case, the vault has no piers or restraints of its own. Each side without a
        /// pier gets an explicit line support, and each pier gets a panel with a support at its
        /// base. All supports use the two thrust group keys of the main vault.
        /// </summary>
        private void BarrelVaultModellerRectangular(WizardBarrelVault wiz)
        {
            Mesher.VaultMesher.QuadLengthMax = wiz.UnitsControlLmax.Value;
            Mesher.WallMesher.QuadLengthMax = wiz.UnitsControlLmax.Value;
            ModelManagement.ArcoMesher.QuadLengthMax = wiz.UnitsControlLmax.Value;
            int keyLayerNode = _model.Collections.Layers.getLayerKey(LayerSetting.Node).Value;
            int keyLayerPanel = _model.Collections.Layers.getLayerKey(LayerSetting.Panel).Value;
            int keyLayerVault = _model.Collections.Layers.getLayerKey(LayerSetting.Vault).Value;
            int keyLayerArch = _model.Collections.Layers.getLayerKey(LayerSetting.Arch).Value;
            float coordZ;

            coordZ = 0;
            if (wiz.CheckBoxPiedrittoSx.IsChecked.Value)
            {
                coordZ = Math.Max(wiz.UnitsControlH1.Value, coordZ);
            }
            if (wiz.CheckBoxPiedrittoDx.IsChecked.Value)
            {
                coordZ = Math.Max(wiz.UnitsControlH2.Value, coordZ);
            }
            // Example: L1 = 400, T0 = 40 and L2 = 600 give the corners (0, 0), (440, 0), (440,
            // 600) and (0, 600) at the springing height.
            var n1 = new Node(1, new Vector3(0, 0, coordZ));
            n1.SetAsGeometric(true);
            n1.LayerKey = keyLayerNode;
            _model.Collections.Nodes.Insert(n1);
            var n2 = new Node(2, new Vector3(wiz.UnitsControlL1_.Value + wiz.UnitsControlT0.Value, 0, coordZ));
            n2.SetAsGeometric(true);
            n2.LayerKey = keyLayerNode;
            _model.Collections.Nodes.Insert(n2);
            var n3 = new Node(3, new Vector3(wiz.UnitsControlL1_.Value + wiz.UnitsControlT0.Value,
                                             wiz.UnitsControlL2_.Value, coordZ));
            n3.SetAsGeometric(true);
            n3.LayerKey = keyLayerNode;
            _model.Collections.Nodes.Insert(n3);
            var n4 = new Node(4, new Vector3(0, wiz.UnitsControlL2_.Value, coordZ));
            n4.SetAsGeometric(true);
            n4.LayerKey = keyLayerNode;
            _model.Collections.Nodes.Insert(n4);
            // Piers and restraints are switched off on the vault because they are built as
            // separate objects below; the pier sizes are still copied onto it.
            var barrelVault = new BarrelVault
            {
                NodeKeys = new int[] { 1, 2, 3, 4 },
                LayerKey = keyLayerVault,
                HasPierLeft = false,
                HasPierRight = false,
                IsRestrainedLeft = false,
                IsRestrainedRight = false,
                PierLeftH = wiz.UnitsControlH1.Value,
                PierLeftTbot = wiz.UnitsControlD1bot.Value,
                PierLeftTtop = wiz.UnitsControlD1top.Value,
                PierRightH = wiz.UnitsControlH2.Value,
                PierRightTbot = wiz.UnitsControlD2bot.Value,
                PierRightTtop = wiz.UnitsControlD2top.Value
            };

            var shape = wiz.ComboBoxShape.SelectedIndex + 1;
            barrelVault.SetVaultProperties(ModelDesigner.MasonryMaterialKey,
                wiz.UnitsControlF.Value + wiz.UnitsControlT1.Value / 2,
                wiz.UnitsControlF.Value + wiz.UnitsControlT1.Value / 2,
                90, 90,
                ThicknessLawEnum.Constant,
                wiz.UnitsControlT0.Value,
                wiz.UnitsControlT1.Value);
            barrelVault.ReferenceSystem.Set(Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ, n1.Point);
            barrelVault.LayerKey = keyLayerVault;
            barrelVault.IsGeometryCustomized = true;
            barrelVault.QuadLengthMax = wiz.UnitsControlLmax.Value;
            barrelVault.QuadNumMin1 = 1;
            barrelVault.QuadNumMin2 = 2;
            BarrelVaultOperations.AddInCollection(ref _model.Collections, barrelVault);

            GroupObjects thrustgroup = new GroupObjects();
            thrustgroup.Name = "Barrel Vault (" + barrelVault.Key + ") thrust at base section 1";
            GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, thrustgroup, 0, false);
            barrelVault.GroupObjectsKeys[0] = thrustgroup.Key;

            thrustgroup = new GroupObjects();
            thrustgroup.Name = "Barrel Vault (" + barrelVault.Key + ") thrust at base section 2";
            GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, thrustgroup, 1, true);
            barrelVault.GroupObjectsKeys[1] = thrustgroup.Key;
            //restraint
            if (!wiz.CheckBoxPiedrittoSx.IsChecked.Value)
            {
                // Left support along the edge n1–n4 at x = 0, made only when there is no left
                // pier.
                var geo = new GeometryLineRestraint
                {
                    NodeKeys = new int[] { n1.Key, n4.Key },
                    LayerKey = keyLayerPanel
                };
                //rotation
                geo.ReferenceSystem.Set(Vector3.UnitY, Vector3.UnitZ, -Vector3.UnitX, n1.Point);
                // Both end normals are e3 of the support's frame, which points along −X.
                geo.SetNormal(0, geo.ReferenceSystem.e3);
                geo.SetNormal(1, geo.ReferenceSystem.e3);
                // Example: T0 = 40 gives a support width of 90.
                geo.B = wiz.UnitsControlT0.Value + 50;
                geo.KeyGroupObjects = barrelVault.GroupObjectsKeys[0];
                GeometryLineRestraintOperations.AddInCollection(ref _model.Collections, geo);
            }
            if (!wiz.CheckBoxPiedrittoDx.IsChecked.Value)
            {
                // Right support along the edge n2–n3 at x = L1 + T0; its frame uses the same axes
                // and the same origin n1 as the left support.
                var geo = new GeometryLineRestraint
                {
                    NodeKeys = new int[] { n2.Key, n3.Key },
                    LayerKey = keyLayerPanel
                };
                //rotation
                geo.ReferenceSystem.Set(Vector3.UnitY, Vector3.UnitZ, -Vector3.UnitX, n1.Point);
                geo.SetNormal(0, geo.ReferenceSystem.e3);
                geo.SetNormal(1, geo.ReferenceSystem.e3);
                geo.B = wiz.UnitsControlT0.Value + 50;
                // This changes the shared vault mesher setting for every vault meshed afterwards,
                // not only this support.
                ModelManagement.Mesher.VaultMesher.QuadNumMin2 = 10;
                // Slot 1 ties the right support to base section 2.
                geo.KeyGroupObjects = barrelVault.GroupObjectsKeys[1];
                GeometryLineRestraintOperations.AddInCollection(ref _model.Collections, geo);
            }
            //second one
            if (wiz.CheckBoxArchiLaterali.IsChecked.Value)
            {
                // The node ids passed to the Node constructor repeat 1 to 4; the keys used
                // afterwards are those read back from each node after insertion.
                var n5 = new Node(1, new Vector3(0, -wiz.UnitsControlArchiLateraliW.Value, coordZ));
                n5.SetAsGeometric(true);
                n5.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n5);
                var n6 = new Node(2, new Vector3(wiz.UnitsControlL1_.Value + wiz.UnitsControlT0.Value, -wiz.UnitsControlArchiLateraliW.Value, coordZ));
                n6.SetAsGeometric(true);
                n6.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n6);
                // The near side vault reuses n2 and n1 as its inner corners, so it shares the main
                // vault's y = 0 edge and spans y = −W to 0.
                var n7 = n2;
                var n8 = n1;
                // The side vaults use a copy of the main vault's thrust group keys, so their
                // supports report to the same groups.
                var keysH8 = barrelVault.GroupObjectsKeys.Clone() as int[];
                // From here barrelVault names a side vault. The pier supports further down read
                // GroupObjectsKeys from whichever vault barrelVault holds last, and every one of
                // these vaults carries the same two key values.
                barrelVault = new BarrelVault()
                {
                    NodeKeys = new int[] { n5.Key, n6.Key, n7.Key, n8.Key },
                    LayerKey = keyLayerVault,
                    GroupObjectsKeys = keysH8
                };

                // The side vaults keep the main rise but take their thicknesses from the
                // ArchiLateraliT0 and ArchiLateraliT1 controls.
                barrelVault.SetVaultProperties(ModelDesigner.MasonryMaterialKey,
                    wiz.UnitsControlF.Value + wiz.UnitsControlT1.Value / 2,
                    wiz.UnitsControlF.Value + wiz.UnitsControlT1.Value / 2,
                    90, 90,
                    ThicknessLawEnum.Constant,
                    wiz.UnitsControlArchiLateraliT0.Value,
                    wiz.UnitsControlArchiLateraliT1.Value);
                // The frame origin is the side vault's own first corner, n5.
                barrelVault.ReferenceSystem.Set(Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ, n5.Point);
                barrelVault.LayerKey = keyLayerVault;
                barrelVault.IsGeometryCustomized = true;
                barrelVault.QuadLengthMax = wiz.UnitsControlLmax.Value;
                barrelVault.QuadNumMin1 = 1;
                barrelVault.QuadNumMin2 = 2;
                // The side vaults are inserted straight into the collection instead of going
                // through BarrelVaultOperations.AddInCollection.
                _model.Collections.BarrelVaults.Insert(barrelVault);
                //restraint
                if (!wiz.CheckBoxPiedrittoSx.IsChecked.Value)
                {
                    // Support on the side vault's x = 0 edge, n5–n8, made only without a left
                    // pier; its width uses the side vault thickness.
                    var geo = new GeometryLineRestraint
                    {
                        NodeKeys = new int[] { n5.Key, n8.Key },
                        LayerKey = keyLayerPanel
                    };
                    //rotation
                    geo.ReferenceSystem.Set(Vector3.UnitY, Vector3.UnitZ, -Vector3.UnitX, n5.Point);
                    geo.SetNormal(0, geo.ReferenceSystem.e3);
                    geo.SetNormal(1, geo.ReferenceSystem.e3);
                    geo.B = wiz.UnitsControlArchiLateraliT0.Value + 50;
                    geo.KeyGroupObjects = barrelVault.GroupObjectsKeys[0];
                    GeometryLineRestraintOperations.AddInCollection(ref _model.Collections, geo);
                }
                if (!wiz.CheckBoxPiedrittoDx.IsChecked.Value)
                {
                    // Right-hand support of the near side vault, on its x = L1 + T0 edge, n6–n7.
                    var geo = new GeometryLineRestraint
                    {
                        NodeKeys = new int[] { n6.Key, n7.Key },
                        LayerKey = keyLayerPanel
                    };
                    //rotation
                    geo.ReferenceSystem.Set(Vector3.UnitY, Vector3.UnitZ, -Vector3.UnitX, n5.Point);
                    geo.SetNormal(0, geo.ReferenceSystem.e3);
                    geo.SetNormal(1, geo.ReferenceSystem.e3);
                    geo.B = wiz.UnitsControlArchiLateraliT0.Value + 50;
                    geo.KeyGroupObjects = barrelVault.GroupObjectsKeys[1];
                    GeometryLineRestraintOperations.AddInCollection(ref _model.Collections, geo);
                }
                // The far side vault starts from the main vault's n4 and n3, so it shares the y =
                // L2 edge and spans up to L2 + W.
                var n9 = n4;
                var n10 = n3;
                var n11 = new Node(3, new Vector3(wiz.UnitsControlL1_.Value + wiz.UnitsControlT0.Value,
                                                 wiz.UnitsControlL2_.Value + wiz.UnitsControlArchiLateraliW.Value, coordZ));
                n11.SetAsGeometric(true);
                n11.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n11);
                var n12 = new Node(4, new Vector3(0, wiz.UnitsControlL2_.Value + wiz.UnitsControlArchiLateraliW.Value, coordZ));
                n12.SetAsGeometric(true);
                n12.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n12);
                // keysH8 is the same array object as the near side vault's GroupObjectsKeys, so
                // the two side vaults share one array.
                barrelVault = new BarrelVault()
                {
                    NodeKeys = new int[] { n9.Key, n10.Key, n11.Key, n12.Key },
                    LayerKey = keyLayerVault,
                    GroupObjectsKeys=keysH8
                };


                barrelVault.SetVaultProperties(ModelDesigner.MasonryMaterialKey,
                    wiz.UnitsControlF.Value + wiz.UnitsControlT1.Value / 2,
                    wiz.UnitsControlF.Value + wiz.UnitsControlT1.Value / 2,
                    90, 90,
                    ThicknessLawEnum.Constant,
                    wiz.UnitsControlArchiLateraliT0.Value,
                    wiz.UnitsControlArchiLateraliT1.Value);
                barrelVault.ReferenceSystem.Set(Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ, n9.Point);
                barrelVault.LayerKey = keyLayerVault;
                barrelVault.IsGeometryCustomized = true;
                barrelVault.QuadLengthMax = wiz.UnitsControlLmax.Value;
                barrelVault.QuadNumMin1 = 1;
                barrelVault.QuadNumMin2 = 2;
                _model.Collections.BarrelVaults.Insert(barrelVault);
                //restraint
                if (!wiz.CheckBoxPiedrittoSx.IsChecked.Value)
                {
                    // Left support of the far side vault, on the edge n9–n12 at x = 0.
                    var geo = new GeometryLineRestraint
                    {
                        NodeKeys = new int[] { n9.Key, n12.Key },
                        LayerKey = keyLayerPanel
                    };
                    //rotation
                    // The far side vault's supports face the other way (+X as e3) from the near
                    // side's (-X).
                    geo.ReferenceSystem.Set(Vector3.UnitY, Vector3.UnitZ, Vector3.UnitX, n9.Point);
                    geo.SetNormal(0, geo.ReferenceSystem.e3);
                    geo.SetNormal(1, geo.ReferenceSystem.e3);
                    geo.B = wiz.UnitsControlArchiLateraliT0.Value + 50;
                    geo.KeyGroupObjects = barrelVault.GroupObjectsKeys[0];
                    GeometryLineRestraintOperations.AddInCollection(ref _model.Collections, geo);
                }
                if (!wiz.CheckBoxPiedrittoDx.IsChecked.Value)
                {
                    // Right support of the far side vault, on the edge n10–n11.
                    var geo = new GeometryLineRestraint
                    {
                        NodeKeys = new int[] { n10.Key, n11.Key },
                        LayerKey = keyLayerPanel
                    };
                    //rotation
                    geo.ReferenceSystem.Set(Vector3.UnitY, Vector3.UnitZ, Vector3.UnitX, n9.Point);
                    geo.SetNormal(0, geo.ReferenceSystem.e3);
                    geo.SetNormal(1, geo.ReferenceSystem.e3);
                    geo.B = wiz.UnitsControlArchiLateraliT0.Value + 50;
                    geo.KeyGroupObjects = barrelVault.GroupObjectsKeys[1];
                    GeometryLineRestraintOperations.AddInCollection(ref _model.Collections, geo);
                }
            }
            //columns
            if (wiz.CheckBoxPiedrittoSx.IsChecked.Value)
            {
                // Left pier: a vertical panel across Y at x, from the pier base at coordZ − H1 up
                // to the springing.
                Node n5, n6, n7, n8;
                float x;
                // With side arches the pier panel runs across the full width, including both side
                // arches, and x is set from the side arch thickness.
                if (wiz.CheckBoxArchiLaterali.IsChecked.Value)
                {
                    x = wiz.UnitsControlArchiLateraliT0.Value / 2 + wiz.UnitsControlS1.Value;
                    n5 = new Node(3, new Vector3(x, -wiz.UnitsControlArchiLateraliW.Value, coordZ - wiz.UnitsControlH1.Value));
                    n5.SetAsGeometric(true);
                    n5.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n5);
                    n6 = new Node(4, new Vector3(x, wiz.UnitsControlL2_.Value + wiz.UnitsControlArchiLateraliW.Value, coordZ - wiz.UnitsControlH1.Value));
                    n6.SetAsGeometric(true);
                    n6.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n6);
                    n7 = new Node(5, new Vector3(x, wiz.UnitsControlL2_.Value + wiz.UnitsControlArchiLateraliW.Value, coordZ));
                    n7.SetAsGeometric(true);
                    n7.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n7);
                    n8 = new Node(6, new Vector3(x, -wiz.UnitsControlArchiLateraliW.Value, coordZ));
                    n8.SetAsGeometric(true);
                    n8.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n8);
                }
                else
                {
                    // Example: T0 = 40 and S1 = 10 give x = 30, so the pier axis is 30 in from the
                    // x = 0 edge.
                    x = wiz.UnitsControlT0.Value / 2 + wiz.UnitsControlS1.Value;
                    n5 = new Node(3, new Vector3(x, 0, coordZ - wiz.UnitsControlH1.Value));
                    n5.SetAsGeometric(true);
                    n5.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n5);
                    n6 = new Node(4, new Vector3(x, wiz.UnitsControlL2_.Value, coordZ - wiz.UnitsControlH1.Value));
                    n6.SetAsGeometric(true);
                    n6.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n6);
                    n7 = new Node(5, new Vector3(x, wiz.UnitsControlL2_.Value, coordZ));
                    n7.SetAsGeometric(true);
                    n7.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n7);
                    n8 = new Node(6, new Vector3(x, 0, coordZ));
                    n8.SetAsGeometric(true);
                    n8.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n8);
                }
                // The corners run base y-min, base y-max, top y-max and top y-min.
                var p1 = new GeometryPanel()
                {
                    NodeKeys = new int[] { n5.Key, n6.Key, n7.Key, n8.Key },
                    LayerKey = keyLayerPanel
                };
                //rotation
                p1.ReferenceSystem.Set(Vector3.UnitY, Vector3.UnitZ, Vector3.UnitX, n5.Point);
                // Left alignment at both ends, with bottom thickness D1bot and top thickness
                // D1top.
                p1.SetProperties(ModelDesigner.MasonryMaterialKey, n5.Point, n6.Point, HorizzontalAlignmentEnum.Left, HorizzontalAlignmentEnum.Left, wiz.UnitsControlD1bot.Value, wiz.UnitsControlD1top.Value);
                GeometryPanelOperations.AddInCollection(ref _model.Collections, p1);
                if (wiz.CheckBoxArchiLaterali.IsChecked.Value)
                {
                    // The support line at the pier base is shifted by half the bottom thickness,
                    // onto the edge of the panel instead of its middle.
                    n5 = new Node(3, new Vector3(x - wiz.UnitsControlD1bot.Value / 2, -wiz.UnitsControlArchiLateraliW.Value,
                                                  coordZ - wiz.UnitsControlH1.Value));
                    n5.SetAsGeometric(true);
                    n5.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n5);
                    n6 = new Node(4, new Vector3(x - wiz.UnitsControlD1bot.Value / 2, wiz.UnitsControlL2_.Value + wiz.UnitsControlArchiLateraliW.Value,
                                                  coordZ - wiz.UnitsControlH1.Value));
                    n6.SetAsGeometric(true);
                    n6.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n6);
                }
                else
                {
                    // Example: x = 30 and D1bot = 60 move the support line to x = 0.
                    n5 = new Node(3, new Vector3(x - wiz.UnitsControlD1bot.Value / 2, 0, coordZ - wiz.UnitsControlH1.Value));
                    n5.SetAsGeometric(true);
                    n5.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n5);
                    n6 = new Node(4, new Vector3(x - wiz.UnitsControlD1bot.Value / 2, wiz.UnitsControlL2_.Value, coordZ - wiz.UnitsControlH1.Value));
                    n6.SetAsGeometric(true);
                    n6.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n6);
                }
                // The base support belongs to the pier panel at edge index 0, with width D1bot +
                // 50.
                var geo = new GeometryLineRestraint(p1.Key, p1.TypeElem, 0, n5.Point, n6.Point, n5.Key, n6.Key, wiz.UnitsControlD1bot.Value + 50, 30, HorizzontalAlignmentEnum.Right);
                geo.LayerKey = keyLayerArch;
                // barrelVault may hold a side vault at this point, but its keys have the same
                // values as the main vault's, so the support still joins base section 1.
                geo.KeyGroupObjects = barrelVault.GroupObjectsKeys[0];
                GeometryLineRestraintOperations.AddInCollection(ref _model.Collections, geo);
            }
            // Right pier, built like the left one but measured back from the far edge at L1 + T0.
            if (wiz.CheckBoxPiedrittoDx.IsChecked.Value)
            {
                Node n5, n6, n7, n8;
                float x;
                if (wiz.CheckBoxArchiLaterali.IsChecked.Value)
                {
                    // x is negative here, so the right pier sits inward from the far edge at L1 +
                    // T0.
                    x = -wiz.UnitsControlArchiLateraliT0.Value / 2 - wiz.UnitsControlS2.Value;
                    // Example: L1 = 400, T0 = 40, a side thickness of 40 and S2 = 10 give x = −30,
                    // so the pier axis is at 410.
                    n5 = new Node(3, new Vector3(wiz.UnitsControlL1_.Value + wiz.UnitsControlT0.Value + x,
                                                     -wiz.UnitsControlArchiLateraliW.Value, coordZ - wiz.UnitsControlH2.Value));
                    n5.SetAsGeometric(true);
                    n5.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n5);
                    n6 = new Node(4, new Vector3(wiz.UnitsControlL1_.Value + wiz.UnitsControlT0.Value + x,
                                                     wiz.UnitsControlL2_.Value + wiz.UnitsControlArchiLateraliW.Value, coordZ - wiz.UnitsControlH2.Value));
                    n6.SetAsGeometric(true);
                    n6.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n6);
                    n7 = new Node(5, new Vector3(wiz.UnitsControlL1_.Value + wiz.UnitsControlT0.Value + x,
                                                     wiz.UnitsControlL2_.Value + wiz.UnitsControlArchiLateraliW.Value, coordZ));
                    n7.SetAsGeometric(true);
                    n7.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n7);
                    n8 = new Node(6, new Vector3(wiz.UnitsControlL1_.Value + wiz.UnitsControlT0.Value + x,
                                                     -wiz.UnitsControlArchiLateraliW.Value, coordZ));
                    n8.SetAsGeometric(true);
                    n8.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n8);
                }
                else
                {
                    x = -wiz.UnitsControlT0.Value / 2 - wiz.UnitsControlS2.Value;
                    n5 = new Node(3, new Vector3(wiz.UnitsControlL1_.Value + wiz.UnitsControlT0.Value + x, 0, coordZ - wiz.UnitsControlH2.Value));
                    n5.SetAsGeometric(true);
                    n5.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n5);
                    n6 = new Node(4, new Vector3(wiz.UnitsControlL1_.Value + wiz.UnitsControlT0.Value + x, wiz.UnitsControlL2_.Value, coordZ - wiz.UnitsControlH2.Value));
                    n6.SetAsGeometric(true);
                    n6.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n6);
                    n7 = new Node(5, new Vector3(wiz.UnitsControlL1_.Value + wiz.UnitsControlT0.Value + x, wiz.UnitsControlL2_.Value, coordZ));
                    n7.SetAsGeometric(true);
                    n7.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n7);
                    n8 = new Node(6, new Vector3(wiz.UnitsControlL1_.Value + wiz.UnitsControlT0.Value + x, 0, coordZ));
                    n8.SetAsGeometric(true);
                    n8.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n8);
                }
                var p3 = new GeometryPanel()
                {
                    NodeKeys = new int[] { n5.Key, n6.Key, n7.Key, n8.Key },
                    LayerKey = keyLayerPanel
                };
                p3.ReferenceSystem.Set(Vector3.UnitY, Vector3.UnitZ, Vector3.UnitX, n5.Point);
                // The right pier panel is centre aligned, while the left one is left aligned.
                p3.SetProperties(ModelDesigner.MasonryMaterialKey, n5.Point, n6.Point, HorizzontalAlignmentEnum.Center, HorizzontalAlignmentEnum.Center, wiz.UnitsControlD2bot.Value, wiz.UnitsControlD2top.Value);
                GeometryPanelOperations.AddInCollection(ref _model.Collections, p3);
                if (wiz.CheckBoxArchiLaterali.IsChecked.Value)
                {
                    // The base support line moves half of D2bot outward; example: an axis at 410
                    // and D2bot = 60 put it at 440.
                    n5 = new Node(3, new Vector3(wiz.UnitsControlL1_.Value + wiz.UnitsControlT0.Value + wiz.UnitsControlD2bot.Value / 2 + x,
                                                  -wiz.UnitsControlArchiLateraliW.Value, coordZ - wiz.UnitsControlH2.Value));
                    n5.SetAsGeometric(true);
                    n5.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n5);
                    n6 = new Node(4, new Vector3(wiz.UnitsControlL1_.Value + wiz.UnitsControlT0.Value + wiz.UnitsControlD2bot.Value / 2 + x,
                                                  wiz.UnitsControlL2_.Value + wiz.UnitsControlArchiLateraliW.Value, coordZ - wiz.UnitsControlH2.Value));
                    n6.SetAsGeometric(true);
                    n6.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n6);
                }
                else
                {
                    n5 = new Node(3, new Vector3(wiz.UnitsControlL1_.Value + wiz.UnitsControlT0.Value + wiz.UnitsControlD2bot.Value / 2 + x,
                                                  0, coordZ - wiz.UnitsControlH2.Value));
                    n5.SetAsGeometric(true);
                    n5.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n5);
                    n6 = new Node(4, new Vector3(wiz.UnitsControlL1_.Value + wiz.UnitsControlT0.Value + wiz.UnitsControlD2bot.Value / 2 + x,
                                                  wiz.UnitsControlL2_.Value, coordZ - wiz.UnitsControlH2.Value));
                    n6.SetAsGeometric(true);
                    n6.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n6);
                }
                // Edge index 1 and thrust group 1 tie the right pier base to base section 2.
                var geo = new GeometryLineRestraint(p3.Key, p3.TypeElem, 1, n5.Point, n6.Point, n5.Key, n6.Key, wiz.UnitsControlD2bot.Value + 50, 30, HorizzontalAlignmentEnum.Right);
                geo.LayerKey = keyLayerArch;
                geo.KeyGroupObjects = barrelVault.GroupObjectsKeys[1];
                GeometryLineRestraintOperations.AddInCollection(ref _model.Collections, geo);
            }
        }
        /// <summary>
        /// Builds a domical vault on a plan centred on the origin, with eight corners on an L2 by
        /// L1 rectangle whose corners can be cut. The pier, truss and arch sizes are stored on the
        /// vault, which is restrained on all four sides when there are no piers. The static vault
        /// mesher settings are changed, then four thrust groups are attached, one per base section.
        /// </summary>
        private void DomicalVaultModeller()
        {
            WizardDomicalVault wiz = _control as WizardDomicalVault;
            int keyLayerNode = _model.Collections.Layers.getLayerKey(LayerSetting.Node).Value;
            int keyLayerPanel = _model.Collections.Layers.getLayerKey(LayerSetting.Panel).Value;
            int keyLayerVault = _model.Collections.Layers.getLayerKey(LayerSetting.Vault).Value;
            int keyLayerArch = _model.Collections.Layers.getLayerKey(LayerSetting.Arch).Value;

            // The pier height is 0 without piers; it sets the height of the vault's frame origin.
            float Hp = wiz.checkBoxPiers.IsChecked.Value ? wiz.UnitsControlPiersH.Value : 0;
            float L1 = wiz.UnitsControlL1.Value;
            float L2 = wiz.UnitsControlL2.Value;
            float D1 = wiz.UnitsControlD1.Value;
            float D2 = wiz.UnitsControlD2.Value;
            // If either corner cut is zero both are set to zero, so the plan is either octagonal
            // with both cuts or a plain rectangle.
            if (D1 * D2 == 0)
            {
                D1 = D2 = 0;
            }
            bool hasPier = wiz.checkBoxPiers.IsChecked.Value;
            // The eight nodes form a rectangle L2 by L1 centred on the origin, cut at each corner
            // by D1 and D2 along the axes.
            var n1 = new Node(1, new Vector3(L2 / 2 + D2, L1 / 2, 0));
            n1.SetAsGeometric(true);
            n1.LayerKey = keyLayerNode;
            _model.Collections.Nodes.Insert(n1);
            // Example: L1 = 400, L2 = 600 and D1 = D2 = 50 give n1 = (350, 200) and n2 = (300,
            // 250), with the rest going counterclockwise to n8 = (350, −200). With both cuts at 0,
            // each pair n1/n2, n3/n4, n5/n6 and n7/n8 falls on the same corner.
            var n2 = new Node(2, new Vector3(L2 / 2, L1 / 2 + D1, 0));
            n2.SetAsGeometric(true);
            n2.LayerKey = keyLayerNode;
            _model.Collections.Nodes.Insert(n2);
            var n3 = new Node(3, new Vector3(-L2 / 2, L1 / 2 + D1, 0));
            n3.SetAsGeometric(true);
            n3.LayerKey = keyLayerNode;
            _model.Collections.Nodes.Insert(n3);
            var n4 = new Node(4, new Vector3(-L2 / 2 - D2, L1 / 2, 0));
            n4.SetAsGeometric(true);
            n4.LayerKey = keyLayerNode;
            _model.Collections.Nodes.Insert(n4);
            var n5 = new Node(5, new Vector3(-L2 / 2 - D2, -L1 / 2, 0));
            n5.SetAsGeometric(true);
            n5.LayerKey = keyLayerNode;
            _model.Collections.Nodes.Insert(n5);
            var n6 = new Node(6, new Vector3(-L2 / 2, -L1 / 2 - D1, 0));
            n6.SetAsGeometric(true);
            n6.LayerKey = keyLayerNode;
            _model.Collections.Nodes.Insert(n6);
            var n7 = new Node(7, new Vector3(L2 / 2, -L1 / 2 - D1, 0));
            n7.SetAsGeometric(true);
            n7.LayerKey = keyLayerNode;
            _model.Collections.Nodes.Insert(n7);
            var n8 = new Node(8, new Vector3(L2 / 2 + D2, -L1 / 2, 0));
            n8.SetAsGeometric(true);
            n8.LayerKey = keyLayerNode;
            _model.Collections.Nodes.Insert(n8);
            // The literal NodeKeys 1 to 8 match the ids given to the eight nodes above.
            // IsRestrained holds one flag per side, and all four are true only without piers.
            DomicalVault domical = new DomicalVault()
            {
                NodeKeys = new int[] { 1, 2, 3, 4, 5, 6, 7, 8 },
                Freccia = wiz.UnitsControlF.Value,
                MaterialKey = ModelDesigner.MasonryMaterialKey,
                ThicknessLaw = ThicknessLawEnum.Constant,
                ThicknessBase = wiz.UnitsControlT0.Value,
                ThicknessKey = wiz.UnitsControlT1.Value,
                QuadLengthMax = wiz.UnitsControlLmax.Value,
                QuadNumMin1 = 4,
                QuadNumMin2 = 4,
                LayerKey = keyLayerVault,
                IsRestrained = new bool[]
                { !hasPier, !hasPier, !hasPier, !hasPier} ,
                HasPiedritti = hasPier,
                PiedrittiH = Hp,
                PiedrittiT = wiz.UnitsControlPiersT.Value,
                Larco = wiz.UnitsControlLarco.Value,
                D1 = D1,
                D2 = D2,
                L1 = L1,
                L2 = L2,
                HasTruss = wiz.checkBoxTruss.IsChecked.Value,
                MaterialSteelKey = ModelDesigner.SteelMaterialKey
            };

            //reference system in the center
            domical.ReferenceSystem.Set(Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ, domical.PiedrittiH * Vector3.UnitZ);

            // These static settings apply to every vault meshed later. The frame origin set above
            // is at (0, 0, Hp), the pier top.
            Mesher.VaultMesher.QuadLengthMax = wiz.UnitsControlLmax.Value;
            Mesher.VaultMesher.QuadNumMin1 = 1;
            Mesher.VaultMesher.QuadNumMin2 = 10;
            domical.IsGeometryCustomized = true;
            domical.QuadLengthMax = wiz.UnitsControlLmax.Value;
            // The values 1 and 10 replace the 4 and 4 set in the object initializer.
            domical.QuadNumMin1 = 1;
            domical.QuadNumMin2 = 10;
            DomicalVaultOperations.AddInCollection(ref _model.Collections, domical);

            GroupObjects thrustgroup = new GroupObjects();
            //thrust lines
            thrustgroup.Name = "Domical Vault (" + domical.Key + ") thrust at base section 1";
            // The groups get indices 0 to 3 in turn, and each key goes into the matching
            // GroupObjectsKeys slot.
            GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, thrustgroup, 0, false);
            domical.GroupObjectsKeys[0] = thrustgroup.Key;

            thrustgroup = new GroupObjects();
            thrustgroup.Name = "Domical Vault (" + domical.Key + ") thrust at base section 2";
            GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, thrustgroup, 1, false);
            domical.GroupObjectsKeys[1] = thrustgroup.Key;

            thrustgroup = new GroupObjects();
            thrustgroup.Name = "Domical Vault (" + domical.Key + ") thrust at base section 3";
            GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, thrustgroup, 2, false);
            domical.GroupObjectsKeys[2] = thrustgroup.Key;

            thrustgroup = new GroupObjects();
            thrustgroup.Name = "Domical Vault (" + domical.Key + ") thrust at base section 4";
            // Only the last thrust group is added with the final flag set to true; the earlier
            // ones pass false.
            GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, thrustgroup, 3, true);
            domical.GroupObjectsKeys[3] = thrustgroup.Key;

        }
        /// <summary>
        /// Builds a cloister vault on four corner nodes, either a rectangle or a quadrilateral
        /// solved from the sides and a diagonal. It stores the pier data on the vault, sets the
        /// static vault mesher and attaches four thrust groups.
        /// </summary>
        private void CloisterVaultModeller()
        {
            WizardCloisterVault wiz = _control as WizardCloisterVault;
            int keyLayerNode = _model.Collections.Layers.getLayerKey(LayerSetting.Node).Value;
            int keyLayerPanel = _model.Collections.Layers.getLayerKey(LayerSetting.Panel).Value;
            int keyLayerVault = _model.Collections.Layers.getLayerKey(LayerSetting.Vault).Value;
            int keyLayerArch = _model.Collections.Layers.getLayerKey(LayerSetting.Arch).Value;
            // When CheckBoxMode is checked the plan is a rectangle L1 by L2; otherwise a general
            // quadrilateral is built from the four sides and a diagonal.
            if (!wiz.CheckBoxMode.IsChecked.Value)
            {
                // Law of cosines: alfa is the angle at n2 between L1 and the diagonal L5, and beta
                // the angle at n3 between L2 and L5; with gama = pi - alfa - beta this places n3
                // and n4 of an irregular quadrilateral on plan.
                float alfa = Operations.Acos(-(Operations.sq(wiz.UnitsControlL4.Value) - Operations.sq(wiz.UnitsControlL1.Value) - Operations.sq(wiz.UnitsControlL5.Value))
                                        / (2 * wiz.UnitsControlL1.Value * wiz.UnitsControlL5.Value), 6);
                float beta = Operations.Acos(-(Operations.sq(wiz.UnitsControlL3.Value) - Operations.sq(wiz.UnitsControlL2.Value) - Operations.sq(wiz.UnitsControlL5.Value))
                                        / (2 * wiz.UnitsControlL2.Value * wiz.UnitsControlL5.Value), 6);
                float gama = FASTGEO.PIGRECO - alfa - beta;
                var n1 = new Node(1, new Vector3(0, 0, 0));
                n1.SetAsGeometric(true);
                n1.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n1);
                var n2 = new Node(2, new Vector3(wiz.UnitsControlL1.Value, 0, 0));
                n2.SetAsGeometric(true);
                n2.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n2);
                // Example: L1 = 400, L2 = 300, L3 = 400, L4 = 300 and L5 = 500 give cos alfa =
                // 0.8, cos beta = 0.6 and gama = pi/2. So n3 = (400, 300) and n4 = (0, 300): the
                // same rectangle as the checked mode.
                var n3 = new Node(3, new Vector3(wiz.UnitsControlL1.Value + wiz.UnitsControlL2.Value * Operations.Cos(gama, 6), wiz.UnitsControlL2.Value * Operations.Sin(gama, 6), 0));
                n3.SetAsGeometric(true);
                n3.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n3);
                var n4 = new Node(4, new Vector3(wiz.UnitsControlL1.Value - wiz.UnitsControlL5.Value * Operations.Cos(alfa, 6), wiz.UnitsControlL5.Value * Operations.Sin(alfa, 6), 0));
                n4.SetAsGeometric(true);
                n4.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n4);
            }
            else
            {
                var n1 = new Node(1, new Vector3(0, 0, 0));
                n1.SetAsGeometric(true);
                n1.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n1);
                var n2 = new Node(2, new Vector3(wiz.UnitsControlL1.Value, 0, 0));
                n2.SetAsGeometric(true);
                n2.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n2);
                var n3 = new Node(3, new Vector3(wiz.UnitsControlL1.Value, wiz.UnitsControlL2.Value, 0));
                n3.SetAsGeometric(true);
                n3.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n3);
                var n4 = new Node(4, new Vector3(0, wiz.UnitsControlL2.Value, 0));
                n4.SetAsGeometric(true);
                n4.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n4);
            }
            bool hasPier = wiz.checkBoxPiers.IsChecked.Value;
            // NodeKeys are the literal ids 1 to 4 of the corners; all four sides are restrained
            // when there are no piers.
            CloisterVault cloister = new CloisterVault()
            {
                NodeKeys = new int[] { 1, 2, 3, 4 },
                Freccia = wiz.UnitsControlF.Value,
                MaterialKey = ModelDesigner.MasonryMaterialKey,
                MaterialVaultKey = ModelDesigner.MasonryMaterialVaultKey,
                ThicknessLaw = ThicknessLawEnum.Constant,
                ThicknessBase = wiz.UnitsControlT0.Value,
                ThicknessKey = wiz.UnitsControlT1.Value,
                QuadLengthMax = wiz.UnitsControlLmax.Value,
                QuadNumMin1 = 4,
                QuadNumMin2 = 4,
                LayerKey = keyLayerVault,
                IsRestrained = new bool[]
                { !hasPier, !hasPier, !hasPier, !hasPier} ,
                HasPiedritti = hasPier,
                PiedrittiH = wiz.UnitsControlPiersH.Value,
                PiedrittiT = wiz.UnitsControlPiersT.Value,
            };
            // Static vault mesher settings, read by every vault meshed afterwards.
            Mesher.VaultMesher.QuadLengthMax = wiz.UnitsControlLmax.Value;
            Mesher.VaultMesher.QuadNumMin1 = 4;
            Mesher.VaultMesher.QuadNumMin2 = 4;
            CloisterVaultOperations.AddInCollection(ref _model.Collections, cloister);

            GroupObjects thrustgroup = new GroupObjects();
            //thrust lines
            thrustgroup.Name = "Cloister Vault (" + cloister.Key + ") thrust at base section 1";
            // Four groups, indices 0 to 3, each stored in the matching slot.
            GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, thrustgroup, 0, false);
            cloister.GroupObjectsKeys[0] = thrustgroup.Key;

            thrustgroup = new GroupObjects();
            thrustgroup.Name = "Cloister Vault (" + cloister.Key + ") thrust at base section 2";
            GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, thrustgroup, 1, false);
            cloister.GroupObjectsKeys[1] = thrustgroup.Key;

            thrustgroup = new GroupObjects();
            thrustgroup.Name = "Cloister Vault (" + cloister.Key + ") thrust at base section 3";
            GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, thrustgroup, 2, false);
            cloister.GroupObjectsKeys[2] = thrustgroup.Key;

            thrustgroup = new GroupObjects();
            thrustgroup.Name = "Cloister Vault (" + cloister.Key + ") thrust at base section 4";
            GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, thrustgroup, 3, true);
            cloister.GroupObjectsKeys[3] = thrustgroup.Key;
        }
        /// <summary>
        /// Builds a SpecchioVault with the same plan construction as the cloister builder, plus the
        /// dR value from the dialog; its thrust groups are named as a roofed cloister vault.
        /// </summary>
        private void SpecchioVaultModeller()
        {
            WizardSpecchioVault wiz = _control as WizardSpecchioVault;
            int keyLayerNode = _model.Collections.Layers.getLayerKey(LayerSetting.Node).Value;
            int keyLayerPanel = _model.Collections.Layers.getLayerKey(LayerSetting.Panel).Value;
            int keyLayerVault = _model.Collections.Layers.getLayerKey(LayerSetting.Vault).Value;
            int keyLayerArch = _model.Collections.Layers.getLayerKey(LayerSetting.Arch).Value;
            if (!wiz.CheckBoxMode.IsChecked.Value)
            {
                // Same law of cosines as for the cloister vault: alfa and beta place n3 and n4
                // from the sides and the diagonal L5.
                float alfa = Operations.Acos(-(Operations.sq(wiz.UnitsControlL4.Value) - Operations.sq(wiz.UnitsControlL1.Value) - Operations.sq(wiz.UnitsControlL5.Value))
                                        / (2 * wiz.UnitsControlL1.Value * wiz.UnitsControlL5.Value), 6);
                float beta = Operations.Acos(-(Operations.sq(wiz.UnitsControlL3.Value) - Operations.sq(wiz.UnitsControlL2.Value) - Operations.sq(wiz.UnitsControlL5.Value))
                                        / (2 * wiz.UnitsControlL2.Value * wiz.UnitsControlL5.Value), 6);
                float gama = FASTGEO.PIGRECO - alfa - beta;
                var n1 = new Node(1, new Vector3(0, 0, 0));
                n1.SetAsGeometric(true);
                n1.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n1);
                var n2 = new Node(2, new Vector3(wiz.UnitsControlL1.Value, 0, 0));
                n2.SetAsGeometric(true);
                n2.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n2);
                var n3 = new Node(3, new Vector3(wiz.UnitsControlL1.Value + wiz.UnitsControlL2.Value * Operations.Cos(gama, 6), wiz.UnitsControlL2.Value * Operations.Sin(gama, 6), 0));
                n3.SetAsGeometric(true);
                n3.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n3);
                var n4 = new Node(4, new Vector3(wiz.UnitsControlL1.Value - wiz.UnitsControlL5.Value * Operations.Cos(alfa, 6), wiz.UnitsControlL5.Value * Operations.Sin(alfa, 6), 0));
                n4.SetAsGeometric(true);
                n4.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n4);
            }
            else
            {
                var n1 = new Node(1, new Vector3(0, 0, 0));
                n1.SetAsGeometric(true);
                n1.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n1);
                var n2 = new Node(2, new Vector3(wiz.UnitsControlL1.Value, 0, 0));
                n2.SetAsGeometric(true);
                n2.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n2);
                var n3 = new Node(3, new Vector3(wiz.UnitsControlL1.Value, wiz.UnitsControlL2.Value, 0));
                n3.SetAsGeometric(true);
                n3.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n3);
                var n4 = new Node(4, new Vector3(0, wiz.UnitsControlL2.Value, 0));
                n4.SetAsGeometric(true);
                n4.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n4);
            }
            bool hasPier = wiz.checkBoxPiers.IsChecked.Value;
            // The local is called cloister but holds a SpecchioVault; dR is the only field set
            // here that the cloister builder does not set.
            SpecchioVault cloister = new SpecchioVault()
            {
                NodeKeys = new int[] { 1, 2, 3, 4 },
                Freccia = wiz.UnitsControlF.Value,
                MaterialKey = ModelDesigner.MasonryMaterialKey,
                MaterialVaultKey = ModelDesigner.MasonryMaterialVaultKey,
                ThicknessLaw = ThicknessLawEnum.Constant,
                ThicknessBase = wiz.UnitsControlT0.Value,
                ThicknessKey = wiz.UnitsControlT1.Value,
                QuadLengthMax = wiz.UnitsControlLmax.Value,
                QuadNumMin1 = 4,
                QuadNumMin2 = 4,
                LayerKey = keyLayerVault,
                IsRestrained = new bool[]
                { !hasPier, !hasPier, !hasPier, !hasPier} ,
                HasPiedritti = hasPier,
                PiedrittiH = wiz.UnitsControlPiersH.Value,
                PiedrittiT = wiz.UnitsControlPiersT.Value,
                dR = wiz.UnitsControldR.Value
            };
            Mesher.VaultMesher.QuadLengthMax = wiz.UnitsControlLmax.Value;
            Mesher.VaultMesher.QuadNumMin1 = 4;
            Mesher.VaultMesher.QuadNumMin2 = 4;
            SpecchioVaultOperations.AddInCollection(ref _model.Collections, cloister);

            GroupObjects thrustgroup = new GroupObjects();
            //thrust lines
            thrustgroup.Name = "Roofed cloister vault (" + cloister.Key + ") thrust at base section 1";
            // Four groups with indices 0 to 3 fill the four slots; only the last is added with the
            // flag true.
            GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, thrustgroup, 0, false);
            cloister.GroupObjectsKeys[0] = thrustgroup.Key;

            thrustgroup = new GroupObjects();
            thrustgroup.Name = "Roofed cloister vault (" + cloister.Key + ") thrust at base section 2";
            GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, thrustgroup, 1, false);
            cloister.GroupObjectsKeys[1] = thrustgroup.Key;

            thrustgroup = new GroupObjects();
            thrustgroup.Name = "Roofed cloister vault (" + cloister.Key + ") thrust at base section 3";
            GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, thrustgroup, 2, false);
            cloister.GroupObjectsKeys[2] = thrustgroup.Key;

            thrustgroup = new GroupObjects();
            thrustgroup.Name = "Roofed cloister vault (" + cloister.Key + ") thrust at base section 4";
            GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, thrustgroup, 3, true);
            cloister.GroupObjectsKeys[3] = thrustgroup.Key;
        }
        /// <summary>
        /// Builds a cross vault on four corners and shifts each corner outward along its diagonal
        /// by half the base thickness. The vault gets five-entry arch arrays: four for the side
        /// arches and the last for the diagonal arches. The static vault mesher is set, and four
        /// thrust groups are attached once the vault is added.
        /// </summary>
        private void CrossVaultModeller()
        {
            WizardCrossVault wiz = _control as WizardCrossVault;
            int keyLayerNode = _model.Collections.Layers.getLayerKey(LayerSetting.Node).Value;
            int keyLayerPanel = _model.Collections.Layers.getLayerKey(LayerSetting.Panel).Value;
            int keyLayerVault = _model.Collections.Layers.getLayerKey(LayerSetting.Vault).Value;
            int keyLayerArch = _model.Collections.Layers.getLayerKey(LayerSetting.Arch).Value;
            // Declared outside the branches because the diagonal shift below needs all four nodes,
            // whichever plan mode was chosen.
            Node n1, n2, n3, n4;
            if (!wiz.CheckBoxMode.IsChecked.Value)
            {
                float alfa = Operations.Acos(-(Operations.sq(wiz.UnitsControlL4.Value) - Operations.sq(wiz.UnitsControlL1.Value) - Operations.sq(wiz.UnitsControlL5.Value))
                                        / (2 * wiz.UnitsControlL1.Value * wiz.UnitsControlL5.Value), 6);
                float beta = Operations.Acos(-(Operations.sq(wiz.UnitsControlL3.Value) - Operations.sq(wiz.UnitsControlL2.Value) - Operations.sq(wiz.UnitsControlL5.Value))
                                        / (2 * wiz.UnitsControlL2.Value * wiz.UnitsControlL5.Value), 6);
                float gama = FASTGEO.PIGRECO - alfa - beta;
                n1 = new Node(1, new Vector3(0, 0, 0));
                n1.SetAsGeometric(true);
                n1.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n1);
                n2 = new Node(2, new Vector3(wiz.UnitsControlL1.Value, 0, 0));
                n2.SetAsGeometric(true);
                n2.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n2);
                n3 = new Node(3, new Vector3(wiz.UnitsControlL1.Value + wiz.UnitsControlL2.Value * Operations.Cos(gama, 6), wiz.UnitsControlL2.Value * Operations.Sin(gama, 6), 0));
                n3.SetAsGeometric(true);
                n3.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n3);
                n4 = new Node(4, new Vector3(wiz.UnitsControlL1.Value - wiz.UnitsControlL5.Value * Operations.Cos(alfa, 6), wiz.UnitsControlL5.Value * Operations.Sin(alfa, 6), 0));
                n4.SetAsGeometric(true);
                n4.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n4);
            }
            else
            {
                n1 = new Node(1, new Vector3(0, 0, 0));
                n1.SetAsGeometric(true);
                n1.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n1);
                n2 = new Node(2, new Vector3(wiz.UnitsControlL1.Value, 0, 0));
                n2.SetAsGeometric(true);
                n2.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n2);
                n3 = new Node(3, new Vector3(wiz.UnitsControlL1.Value, wiz.UnitsControlL2.Value, 0));
                n3.SetAsGeometric(true);
                n3.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n3);
                n4 = new Node(4, new Vector3(0, wiz.UnitsControlL2.Value, 0));
                n4.SetAsGeometric(true);
                n4.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n4);
            }

            //shift of 1/2 for valuing the point on the dart joint
            var t = (n3.Point - n1.Point);
            // t runs along the diagonal n1→n3 and s along n2→n4; after Normalize both are unit
            // vectors.
            var s = (n4.Point - n2.Point);
            t.Normalize();
            s.Normalize();
            // Each corner is moved half the base thickness T0 outward along its diagonal, so the
            // vault nodes sit at mid-thickness of the springing.
            n1.Point -= wiz.UnitsControlT0.Value / 2 * t;
            // Example: a 400 by 300 rectangle with T0 = 40 has t = (0.8, 0.6), so n1 moves by 20 ×
            // t to (−16, −12) and n3 to (416, 312).
            n2.Point -= wiz.UnitsControlT0.Value / 2 * s;
            n3.Point += wiz.UnitsControlT0.Value / 2 * t;
            n4.Point += wiz.UnitsControlT0.Value / 2 * s;

            bool hasPier = wiz.checkBoxPiers.IsChecked.Value;
            bool hasLat = wiz.checkBoxArchiLateraliIntradossati.IsChecked.Value;
            bool hasDiag = wiz.checkBoxArchiDiagonaliIntradossati.IsChecked.Value;
            // NodeKeys are the literal ids 1 to 4, and each of the five rise values is F + T1/2.
            // In the Arco arrays the four side arches share the lateral values and the fifth entry
            // takes the diagonal ones. The restraint flags are all equal and true only without
            // piers.
            CrossVault cross = new CrossVault()
            {
                NodeKeys = new int[] { 1, 2, 3, 4 },
                Freccia = wiz.UnitsControlF.Value + wiz.UnitsControlT1.Value / 2,

                Freccia1 = wiz.UnitsControlF.Value + wiz.UnitsControlT1.Value / 2,
                Freccia2 = wiz.UnitsControlF.Value + wiz.UnitsControlT1.Value / 2,
                Freccia3 = wiz.UnitsControlF.Value + wiz.UnitsControlT1.Value / 2,
                Freccia4 = wiz.UnitsControlF.Value + wiz.UnitsControlT1.Value / 2,
                MaterialKey = ModelDesigner.MasonryMaterialKey,
                ThicknessLaw = ThicknessLawEnum.Constant,
                ThicknessBase = wiz.UnitsControlT0.Value,
                ThicknessKey = wiz.UnitsControlT1.Value,
                QuadLengthMax = wiz.UnitsControlLmax.Value,
                QuadNumMin1 = 4,
                QuadNumMin2 = 4,
                HasDiagonalArch = wiz.checkBoxArchiDiagonali.IsChecked.Value,
                LayerKey = keyLayerVault,
                ArcoW = new float[] {
                        wiz.UnitsControlArchiLateraliW.Value,wiz.UnitsControlArchiLateraliW.Value,
                        wiz.UnitsControlArchiLateraliW.Value,wiz.UnitsControlArchiLateraliW.Value,
                        wiz.UnitsControlArchiDiagonaliW.Value},
                ArcoTbase = new float[] {
                        wiz.UnitsControlArchiLateraliT0.Value,wiz.UnitsControlArchiLateraliT0.Value,
                        wiz.UnitsControlArchiLateraliT0.Value,wiz.UnitsControlArchiLateraliT0.Value,
                        wiz.UnitsControlArchiDiagonaliT0.Value},
                ArcoTchiave = new float[] {
                        wiz.UnitsControlArchiLateraliT1.Value,wiz.UnitsControlArchiLateraliT1.Value,
                        wiz.UnitsControlArchiLateraliT1.Value,wiz.UnitsControlArchiLateraliT1.Value,
                        wiz.UnitsControlArchiDiagonaliT1.Value},
                ArcoIsRestrained = new bool[]
                { !hasPier, !hasPier, !hasPier, !hasPier, !hasPier} ,
                ArcoIsIntradossato = new bool[]
                { hasLat, hasLat, hasLat, hasLat, hasDiag} ,
                HasPiedritti = hasPier,
                PiedrittiH = wiz.UnitsControlPiersH.Value,
                PiedrittiT = wiz.UnitsControlPiersT.Value,
                HasTruss = wiz.CheckBoxHasTruss.IsChecked.Value,
                MaterialSteelKey = ModelDesigner.SteelMaterialKey
            };
            // The reference system uses n1 after it has been shifted outward along the diagonal.
            cross.ReferenceSystem.Set(Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ, n1.Point);

            // The static mesher is set to minimums of 4 and 10 divisions for any vault meshed
            // afterwards.
            Mesher.VaultMesher.QuadLengthMax = wiz.UnitsControlLmax.Value;
            Mesher.VaultMesher.QuadNumMin1 = 4;
            Mesher.VaultMesher.QuadNumMin2 = 10;
            CrossVaultOperations.AddInCollection(ref _model.Collections, cross);

            GroupObjects thrustgroup = new GroupObjects();
            //thrust lines
            thrustgroup.Name = "Cross Vault (" + cross.Key + ") thrust at base section 1";
            // Groups with indices 0 to 3 fill the four slots of cross.GroupObjectsKeys in turn.
            GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, thrustgroup, 0, false);
            cross.GroupObjectsKeys[0] = thrustgroup.Key;

            thrustgroup = new GroupObjects();
            thrustgroup.Name = "Cross Vault (" + cross.Key + ") thrust at base section 2";
            GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, thrustgroup, 1, false);
            cross.GroupObjectsKeys[1] = thrustgroup.Key;

            thrustgroup = new GroupObjects();
            thrustgroup.Name = "Cross Vault (" + cross.Key + ") thrust at base section 3";
            GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, thrustgroup, 2, false);
            cross.GroupObjectsKeys[2] = thrustgroup.Key;

            thrustgroup = new GroupObjects();
            thrustgroup.Name = "Cross Vault (" + cross.Key + ") thrust at base section 4";
            GroupObjectOperations.AddInCollection(_model.PathSessionDir, ref _model.Collections, thrustgroup, 3, true);
            cross.GroupObjectsKeys[3] = thrustgroup.Key;
        }
        /// <summary>
        /// Stacks up to four pieces on the Z axis: an optional lower drum and the dome, then, with
        /// the upper drum option, an upper drum and an optional upper dome. Each piece starts at
        /// the top node of the one below. Drum openings are spaced evenly round the circumference.
        /// When any exist, one list of angles is given to every piece so that all mesh on the same
        /// meridians; within each span between opening edges, these angles are equally spaced along
        /// the ellipse. Finally, nonlinear analyses get their tolerance and criterion.
        /// </summary>
        private void DomeModeller()
        {
            WizardDome wiz = _control as WizardDome;
            // The dialog's data object is kept on the model as WizardData.
            _model.WizardData = wiz.wiz;
            int keyLayerNode = _model.Collections.Layers.getLayerKey(LayerSetting.Node).Value;
            int keyLayerPanel = _model.Collections.Layers.getLayerKey(LayerSetting.Panel).Value;
            int keyLayerVault = _model.Collections.Layers.getLayerKey(LayerSetting.Vault).Value;
            int keyLayerArch = _model.Collections.Layers.getLayerKey(LayerSetting.Arch).Value;
            // zCoord is the height reached so far; each piece adds its height to it.
            float zCoord = 0;
            // s is the start angle 0 for the arc-length calls; e is 360, the end of the circle in
            // degrees, used only as the second seed of slList.
            float s = 0;
            float e = 360;
            // Cut angles in degrees, with each angle as both key and value; the SortedList keeps
            // them in ascending order.
            SortedList<float, float> slList = new SortedList<float, float>() { { 0, 0 }, { e, e } };
            // Full perimeter (0 to 2*pi) of the ellipse with semi-axes R1 and R2, used below to
            // size the horizontal mesh.
            float l = Operations.LArcoEllisse(s, FASTGEO.PIGRECO * 2, wiz.UnitsControlR1.Value, wiz.UnitsControlR2.Value);
            // At least 8 divisions around the circumference; example: perimeter 6280 and Lmax 500
            // give Convert.ToInt32(12.56) = 13.
            int num1 = Math.Max(8, Convert.ToInt32(l/wiz.UnitsControlLmax.Value));
            // Rough vertical division count of at least 1 for the mesher; it is worked out again
            // below from the dome arc length.
            int num2 = Math.Max(1, Convert.ToInt32(wiz.UnitsControlH1.Value / wiz.UnitsControlLmax.Value));
            // The mesher settings use the whole perimeter as the length limit; the elements get l
            // / num1 or, when the angles are rebuilt, Lmax.
            Mesher.DrumMesher.QuadLengthMax = l;
            Mesher.DrumMesher.QuadNumMinHorizontal = num1;
            Mesher.DrumMesher.QuadNumMinVertical = 1;
            Mesher.DomeMesher.QuadLengthMax = l;
            Mesher.DomeMesher.QuadNumMinHorizontal = num1;
            Mesher.DomeMesher.QuadNumMinVertical = num2;

            // All node variables start as null; the null tests below choose between a new node and
            // the top node of the piece underneath.
            Node n1 = null;
            Node n2 = null;
            Node n3 = null;
            Node n4 = null;
            Node n5 = null;
            Node n6 = null;
            Node n7 = null;
            Node n8 = null;
            Node n9 = null;
            Node n10 = null;
            Drum drum1 = null;
            if (wiz.CheckBoxDrumBottom.IsChecked.Value)
            {
                // Lower drum: n1 at the ground and n2 at height H1.
                n1 = new Node(1, new Vector3(0, 0, zCoord));
                n1.SetAsGeometric(true);
                n1.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n1);
                n2 = new Node(2, new Vector3(0, 0, zCoord + wiz.UnitsControlH1.Value));
                n2.SetAsGeometric(true);
                n2.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n2);
                // Example: a perimeter of 6280 with num1 = 13 gives a target element length of
                // about 483. The drum's base is restrained, as it is the lowest piece.
                drum1 = new Drum()
                {
                    ThicknessBottom = wiz.UnitsControlT0.Value,
                    ThicknessTop = wiz.UnitsControlT1.Value,
                    Ray1 = wiz.UnitsControlR1.Value,
                    Ray2 = wiz.UnitsControlR2.Value,
                    IsGeometryCustomized = true,
                    QuadLengthMax = l / num1,
                    QuadNumMinHorizontal = 1,
                    QuadNumMinVertical = 1,
                    NodeKey1 = n1.Key,
                    NodeKey2 = n2.Key,
                    MaterialKey = ModelDesigner.MasonryMaterialKey,
                    IsBaseRestrained = true,
                    LayerKey = keyLayerPanel
                };
                // e1 is the global Z axis, with the origin at the drum base.
                drum1.ReferenceSystem.Set(Vector3.UnitZ, Vector3.UnitX, Vector3.UnitY, n1.Point);
                _model.Collections.Drums.Insert(drum1);
                // The dome starts at the top of the drum.
                zCoord += wiz.UnitsControlH1.Value;
            }
            if (wiz.CheckBoxDrumBottom.IsChecked.Value)
            {
                if (wiz.CheckBoxDrumBottomOpening.IsChecked.Value)
                {
                    // The opening count is truncated to an int from the control value.
                    int num = (int)wiz.UnitsControlDrumBotNumOpening.Value;
                    float o1 = 0;
                    float o2 = 0;
                    float apertAng = wiz.UnitsControlDrumBotAlfa.Value;
                    // The angle left after subtracting the openings is shared out evenly between
                    // them; example: 4 openings of 30 degrees leave (360 - 120) / 4 = 60 degrees
                    // between each pair. A count of zero divides by zero, but then the loop runs
                    // no times.
                    float betwAng = (360 - apertAng * num) / num;
                    for (int i = 0; i < num; i++)
                    {
                        Opening opening = new Opening()
                        {
                            Zbottom = wiz.UnitsControlDrumBotZmin.Value,
                            Ztop = wiz.UnitsControlDrumBotH.Value + wiz.UnitsControlDrumBotZmin.Value
                        };
                        if (i == 0)
                        {
                            o1 = 0;
                            o2 = apertAng;
                        }
                        else
                        {
                            // Each later opening begins one opening width plus one gap after the
                            // previous one, so the i-th opening spans i*(apert+betw) to
                            // i*(apert+betw)+apert.
                            o1 += apertAng + betwAng;
                            o2 += apertAng + betwAng;
                        }
                        opening.Alfa1 = o1;
                        opening.Alfa2 = o2;
                        float se = o1;
                        // Both edges of every opening are recorded as circumferential cut angles;
                        // duplicates, such as edges repeated on the top drum, are skipped because
                        // SortedList.Add throws on an existing key.
                        if (!slList.ContainsKey(se)) slList.Add(se, se);
                        se = o2;
                        if (!slList.ContainsKey(se)) slList.Add(se, se);
                        // The opening is linked to drum1 both by its ParentKey and, below, through
                        // drum1.OpeningKeys.
                        opening.ParentKey = drum1.Key;
                        opening.ParentTypeElement = drum1.TypeElem;
                        _model.Collections.Openings.Insert(opening);

                        drum1.OpeningKeys.Add(opening.Key);
                    }
                }
            }
            Dome dome1 = null;
            // The dome base reuses the top node of the lower drum when there is one, so the two
            // elements share the node.
            if (n2 == null)
            {
                // Without a lower drum, the dome base is a new node at z = 0.
                n3 = new Node(3, new Vector3(0, 0, zCoord));
                n3.SetAsGeometric(true);
                n3.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n3);
            }
            else
            {
                n3 = n2;
            }
            // n4 is the dome crown, H2 above the base.
            n4 = new Node(4, new Vector3(0, 0, zCoord + wiz.UnitsControlH2.Value));
            n4.SetAsGeometric(true);
            n4.LayerKey = keyLayerNode;
            _model.Collections.Nodes.Insert(n4);
            // n5 to n8 mark the ends of the two plan semi-axes at the dome base: ±R1 along X and
            // ±R2 along Y. They are inserted as nodes, but the dome's NodeKeys take only n3 and
            // n4.
            n5 = new Node(5, new Vector3(0, 0, zCoord) + wiz.UnitsControlR1.Value * Vector3.UnitX);
            n5.SetAsGeometric(true);
            n5.LayerKey = keyLayerNode;
            _model.Collections.Nodes.Insert(n5);
            n6 = new Node(6, new Vector3(0, 0, zCoord) - wiz.UnitsControlR1.Value * Vector3.UnitX);
            n6.SetAsGeometric(true);
            n6.LayerKey = keyLayerNode;
            _model.Collections.Nodes.Insert(n6);
            n7 = new Node(7, new Vector3(0, 0, zCoord) + wiz.UnitsControlR2.Value * Vector3.UnitY);
            n7.SetAsGeometric(true);
            n7.LayerKey = keyLayerNode;
            _model.Collections.Nodes.Insert(n7);
            n8 = new Node(8, new Vector3(0, 0, zCoord) - wiz.UnitsControlR2.Value * Vector3.UnitY);
            n8.SetAsGeometric(true);
            n8.LayerKey = keyLayerNode;
            _model.Collections.Nodes.Insert(n8);

            // T2 and T3 are the dome thicknesses at the base and at the top; R1 and R2 are the
            // plan semi-axes.
            dome1 = new Dome()
            {
                ThicknessBottom = wiz.UnitsControlT2.Value,
                ThicknessTop = wiz.UnitsControlT3.Value,
                Ray1 = wiz.UnitsControlR1.Value,
                Ray2 = wiz.UnitsControlR2.Value,
                MaterialKey = ModelDesigner.MasonryMaterialKey
            };
            float tetaMax = FASTGEO.PIGRECO / 2;
            float lArc;
            // An R3 of zero marks a closed dome with no lantern opening.
            if (wiz.UnitsControlR3.Value == 0)
            {
                // Without a top radius the dome closes at the crown: a full quarter ellipse whose
                // vertical semi-axis is H2, with Zsup lifted by the top thickness T3.
                dome1.Zsup = wiz.UnitsControlH2.Value + wiz.UnitsControlT3.Value;
                // Example: H2 = 400 and T3 = 30 give Zsup = 430 and a vertical semi-axis of 400;
                // lArc is then the quarter-ellipse arc in the plane of R1.
                dome1.Ray3 = wiz.UnitsControlH2.Value;
                lArc = Operations.LArcoEllisse(s, tetaMax, dome1.Ray1, dome1.Ray3);
            }
            else
            {
                dome1.Zsup = wiz.UnitsControlH2.Value;
                // With a top radius R3 the lower dome stops at the angle where its section shrinks
                // to R3: acos(R3/R1), measured on the X axis when index 0 is selected, otherwise
                // acos(R3/R2) on the Y axis.
                if (wiz.ComboBoxDirR3.SelectedIndex == 0) { tetaMax = Operations.Acos(wiz.UnitsControlR3.Value / wiz.UnitsControlR1.Value, 6); } //due ellissi congruenti
                else { tetaMax = Operations.Acos(wiz.UnitsControlR3.Value / wiz.UnitsControlR2.Value, 6); }
                // The vertical semi-axis is stretched so that at tetaMax the height equals Zsup:
                // Ray3 = Zsup / sin(tetaMax).
                dome1.Ray3 = dome1.Zsup / Operations.Sin(tetaMax, 6);
                // Continuing the example, Zsup = 400 gives Ray3 = 400 / sin(1.047), about 462.
                // lArc is the arc up to tetaMax in the plane of the chosen axis.
                if (wiz.ComboBoxDirR3.SelectedIndex == 0) lArc = Operations.LArcoEllisse(s, tetaMax, dome1.Ray1, dome1.Ray3);
                else lArc = Operations.LArcoEllisse(s, tetaMax, dome1.Ray2, dome1.Ray3);
            }
            // Example: lArc = 800 and Lmax = 100 give 8 vertical divisions; the count is never
            // below 1.
            num2 = Math.Max(1, Convert.ToInt32(lArc / wiz.UnitsControlLmax.Value));
            dome1.IsGeometryCustomized = true;
            dome1.QuadLengthMax = l;
            dome1.QuadNumMinHorizontal = num1;
            dome1.QuadNumMinVertical = num2;
            // The base node n3 and crown node n4 define the dome's axis, and the frame origin is
            // at the base.
            dome1.NodeKeys[0] = n3.Key;
            dome1.NodeKeys[1] = n4.Key;
            dome1.ReferenceSystem.Set(Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ, n3.Point);
            // The dome is given base supports only when no drum stands beneath it.
            dome1.IsBaseRestrained = !wiz.CheckBoxDrumBottom.IsChecked.Value;
            _model.Collections.Domes.Insert(dome1);
            // zCoord now stands at the crown level, where the upper drum begins.
            zCoord += wiz.UnitsControlH2.Value;
            Drum drum2 = null;
            if (wiz.CheckBoxDrumTop.IsChecked.Value)
            {
                // n4 is always assigned above, so the upper drum always starts at the crown node
                // of the lower dome.
                if (n4 == null)
                {
                    n5 = new Node(1, new Vector3(0, 0, zCoord));
                    n5.SetAsGeometric(true);
                    n5.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n5);
                }
                else
                {
                    n5 = n4;
                }
                // n6 is the top of the upper drum, H3 above the crown.
                n6 = new Node(2, new Vector3(0, 0, zCoord + wiz.UnitsControlH3.Value));
                n6.SetAsGeometric(true);
                n6.LayerKey = keyLayerNode;
                _model.Collections.Nodes.Insert(n6);
                drum2 = new Drum();
                drum2.ThicknessBottom = wiz.UnitsControlT4.Value;
                drum2.ThicknessTop = wiz.UnitsControlT5.Value;
                if (wiz.ComboBoxDirR3.SelectedIndex == 0)
                {
                    drum2.Ray1 = wiz.UnitsControlR3.Value;
                    // The upper drum keeps the plan proportions of the lower ellipse: the axis
                    // chosen by ComboBoxDirR3 takes R3 and the other is scaled by R2/R1, or R1/R2
                    // for the second choice.
                    drum2.Ray2 = wiz.UnitsControlR3.Value * (wiz.UnitsControlR2.Value / wiz.UnitsControlR1.Value);
                }
                else
                {
                    drum2.Ray1 = wiz.UnitsControlR3.Value * (wiz.UnitsControlR1.Value / wiz.UnitsControlR2.Value);
                    drum2.Ray2 = wiz.UnitsControlR3.Value;
                }
                // The perimeter is worked out again for the upper drum; example: R1 = 500, R2 =
                // 400 and R3 = 250 give radii 250 and 200, and a smaller l that later also sizes
                // the upper dome.
                l = Operations.LArcoEllisse(s, FASTGEO.PIGRECO * 2, drum2.Ray1, drum2.Ray2);
                num2 = Math.Max(1, Convert.ToInt32(wiz.UnitsControlH3.Value / wiz.UnitsControlLmax.Value));
                drum2.IsGeometryCustomized = true;
                // Dividing the smaller perimeter by the lower num1 gives the upper drum the same
                // number of horizontal divisions as the lower pieces.
                drum2.QuadLengthMax = l / num1;
                drum2.QuadNumMinHorizontal = 1;
                drum2.QuadNumMinVertical = 1;
                // Like the lower drum, its frame has e1 along Z, with the origin at the crown node
                // it shares with the dome.
                drum2.ReferenceSystem.Set(Vector3.UnitZ, Vector3.UnitX, Vector3.UnitY, n5.Point);
                drum2.NodeKey1 = n5.Key;
                drum2.NodeKey2 = n6.Key;
                drum2.MaterialKey = ModelDesigner.MasonryMaterialKey;
                drum2.LayerKey = keyLayerPanel;
                _model.Collections.Drums.Insert(drum2);
                zCoord += wiz.UnitsControlH3.Value;
            }
            if (wiz.CheckBoxDrumTop.IsChecked.Value)
            {
                if (wiz.CheckBoxDrumTopOpening.IsChecked.Value)
                {
                    // Upper drum openings are placed the same way as the lower ones, starting from
                    // 0 degrees round the circle.
                    int num = (int)wiz.UnitsControlDrumTopNumOpening.Value;
                    float o1 = 0;
                    float o2 = 0;
                    float apertAng = wiz.UnitsControlDrumTopAlfa.Value;
                    float betwAng = (360 - apertAng * num) / num;
                    for (int i = 0; i < num; i++)
                    {
                        Opening opening = new Opening()
                        {
                            Zbottom = wiz.UnitsControlDrumTopZmin.Value,
                            Ztop = wiz.UnitsControlDrumTopH.Value + wiz.UnitsControlDrumTopZmin.Value
                        };
                        if (i == 0)
                        {
                            o1 = 0;
                            o2 = apertAng;
                        }
                        else
                        {
                            o1 += apertAng + betwAng;
                            o2 += apertAng + betwAng;
                        }
                        opening.Alfa1 = o1;
                        opening.Alfa2 = o2;
                        float se = o1;
                        // Edges from both drums go into the same slList, so an angle used by
                        // either drum becomes a cut for every piece.
                        if (!slList.ContainsKey(se)) slList.Add(se, se);
                        se = o2;
                        if (!slList.ContainsKey(se)) slList.Add(se, se);
                        // These openings are attached to drum2; the angle pass below looks up only
                        // drum1's openings by key.
                        opening.ParentKey = drum2.Key;
                        opening.ParentTypeElement = drum2.TypeElem;
                        _model.Collections.Openings.Insert(opening);

                        drum2.OpeningKeys.Add(opening.Key);
                    }
                }
            }
            Dome dome2 = null;
            if (wiz.CheckBoxDrumTop.IsChecked.Value)
            {
                if (wiz.CheckBoxDomeTop.IsChecked.Value)
                {

                    //Atrio
                    if (n6 == null)
                    {
                        n7 = new Node(3, new Vector3(0, 0, zCoord));
                        n7.SetAsGeometric(true);
                        n7.LayerKey = keyLayerNode;
                        _model.Collections.Nodes.Insert(n7);
                    }
                    else
                    {
                        // n6 is always set when the upper drum exists, so the upper dome starts at
                        // the upper drum's top.
                        n7 = n6;
                    }
                    // n8 is the upper dome crown, H4 above its base.
                    n8 = new Node(4, new Vector3(0, 0, zCoord + wiz.UnitsControlH4.Value));
                    n8.SetAsGeometric(true);
                    n8.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n8);
                    // n9, n10, n1 and n2 mark points at distance R3 along X and Y at the upper
                    // dome base. n1 and n2 are reused variable names here; the lower drum stored
                    // its own node keys when it was made.
                    n9 = new Node(5, new Vector3(0, 0, zCoord) + wiz.UnitsControlR3.Value * Vector3.UnitX);
                    n9.SetAsGeometric(true);
                    n9.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n9);
                    n10 = new Node(6, new Vector3(0, 0, zCoord) - wiz.UnitsControlR3.Value * Vector3.UnitX);
                    n10.SetAsGeometric(true);
                    n10.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n10);
                    n1 = new Node(7, new Vector3(0, 0, zCoord) + wiz.UnitsControlR3.Value * Vector3.UnitY);
                    n1.SetAsGeometric(true);
                    n1.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n1);
                    n2 = new Node(8, new Vector3(0, 0, zCoord) - wiz.UnitsControlR3.Value * Vector3.UnitY);
                    n2.SetAsGeometric(true);
                    n2.LayerKey = keyLayerNode;
                    _model.Collections.Nodes.Insert(n2);
                    dome2 = new Dome();
                    // T6 and T7 are the upper dome's base and top thicknesses; its plan radii
                    // follow the same scaling as the upper drum.
                    dome2.ThicknessBottom = wiz.UnitsControlT6.Value;
                    dome2.ThicknessTop = wiz.UnitsControlT7.Value;
                    if (wiz.ComboBoxDirR3.SelectedIndex == 0)
                    {
                        dome2.Ray1 = wiz.UnitsControlR3.Value;
                        dome2.Ray2 = wiz.UnitsControlR3.Value * (wiz.UnitsControlR2.Value / wiz.UnitsControlR1.Value);
                    }
                    else
                    {
                        dome2.Ray1 = wiz.UnitsControlR3.Value * (wiz.UnitsControlR1.Value / wiz.UnitsControlR2.Value);
                        dome2.Ray2 = wiz.UnitsControlR3.Value;
                    }

                    dome2.MaterialKey = ModelDesigner.MasonryMaterialKey;
                    tetaMax = FASTGEO.PIGRECO / 2;
                    dome2.Zsup = wiz.UnitsControlH4.Value + wiz.UnitsControlT7.Value;
                    // The upper dome closes at its crown as a quarter ellipse with vertical
                    // semi-axis H4, like the lower dome when R3 is 0.
                    dome2.Ray3 = wiz.UnitsControlH4.Value;
                    lArc = Operations.LArcoEllisse(s, tetaMax, dome2.Ray1, dome2.Ray3);
                    // The upper dome gets at least 6 vertical divisions.
                    num2 = Math.Max(6, Convert.ToInt32(lArc / wiz.UnitsControlLmax.Value));
                    dome2.IsGeometryCustomized = true;
                    // Here l is the upper drum perimeter computed above.
                    dome2.QuadLengthMax = l;
                    dome2.QuadNumMinHorizontal = num1;
                    dome2.QuadNumMinVertical = num2;
                    dome2.NodeKeys[0] = n7.Key;
                    dome2.NodeKeys[1] = n8.Key;
                    dome2.ReferenceSystem.Set(Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ, n7.Point);
                    _model.Collections.Domes.Insert(dome2);
                }
            }

            // slList starts with the two entries 0 and 360, so more than two entries means at
            // least one opening edge was added; only then is a shared angle list built so that
            // drums and domes get mesh lines on the opening edges.
            if (slList.Count > 2)
            {
                List<float> tetaList = slList.Keys.ToList();
                // len is the target arc length of one horizontal division.
                float len = wiz.UnitsControlLmax.Value;
                // Six-point Gauss-Legendre abscissae and weights on [-1, 1], passed to
                // DrumMesher.LArco to integrate the ellipse arc length numerically.
                float[] csi = {0.9324695f,0.6612094f,0.2386192f,-0.2386192f,-0.6612094f,-0.9324695f};
                float[] wGaus = {0.17132449f,0.36076158f,0.46791393f,0.46791393f,0.36076158f,0.17132449f};
                // The circle is covered from 0 to 2*pi radians.
                float tetaI = 0;
                float tetaF = FASTGEO.PIGRECO*2;
                // Keys are cut angles in radians; values are the opening key, or −1 for a cut that
                // comes from slList alone.
                SortedList<float, int> cutPoints = new SortedList<float, int>();
                if (drum1 != null)
                {
                    foreach (int op in drum1.OpeningKeys)
                    {
                        Opening o = _model.Collections.Openings.Get(op).GetAs<Opening>();
                        // Only openings with both edges between drum1.AngleFirst and
                        // drum1.AngleLast are taken, compared in the same units as Alfa1 and
                        // Alfa2.
                        if (o.Alfa1 >= drum1.AngleFirst && o.Alfa2 >= drum1.AngleFirst && o.Alfa1 <= drum1.AngleLast && o.Alfa2 <= drum1.AngleLast)
                        {
                            // Opening angles are stored in degrees; 0.017453292 is pi/180, so the
                            // keys are in radians like the rest of the cut points.
                            if (!cutPoints.ContainsKey(o.Alfa1 * 0.017453292f)) cutPoints.Add(o.Alfa1 * 0.017453292f, op);
                            if (!cutPoints.ContainsKey(o.Alfa2 * 0.017453292f)) cutPoints.Add(o.Alfa2 * 0.017453292f, op);
                        }
                    }
                }
                // SortedList.Values come out in ascending key order. Every cut is converted to
                // radians, including the upper drum's edges and the 0 and 360 seeds.
                foreach (float tetaCut in slList.Values)
                {
                    float tetaCutRad = tetaCut * 0.017453292f;
                    if (tetaI <= tetaCutRad && tetaCutRad <= tetaF)
                    {
                        // The value -1 marks a cut that does not belong to a drum1 opening; a key
                        // already added from an opening keeps its opening key.
                        if (!cutPoints.ContainsKey(tetaCutRad)) cutPoints.Add(tetaCutRad,-1);
                    }
                }
                // cutPoints always holds 0 and 2*pi from the two seed entries of slList, so lSpans
                // is at least 1; every opening edge adds a further span boundary.
                int lSpans = cutPoints.Count - 1;
                float[] Teta_i = cutPoints.Keys.ToArray();
                // The radii come from the lower drum when there is one, otherwise from the dome;
                // the scaled upper radii are not used for the shared angles.
                var Ray1 = (drum1 != null) ? drum1.Ray1 : dome1.Ray1;
                var Ray2 = (drum1 != null) ? drum1.Ray2 : dome1.Ray2;
                float[] tetapi = new float[lSpans+1];
                for (int i = 0; i <= lSpans; i++)
                {
                    // GetTeta receives Ray2 before Ray1; its results, not the raw cut angles,
                    // bound each span and start each Newton search.
                    tetapi[i] = Mesher.DrumMesher.GetTeta(Ray2, Ray1, Teta_i[i]);
                }
                float[] Larc = new float[lSpans];
                for (int i = 0; i < lSpans; i++)
                {
                    // Larc[i] is the ellipse arc between the adjusted span ends, integrated with
                    // the six-point rule.
                    Larc[i] = Mesher.DrumMesher.LArco(tetapi[i], tetapi[i + 1], Ray1, Ray2, wGaus, csi);
                }
                int npTot = 0;
                int[] Numi = new int[lSpans];
                for (int i = 0; i < lSpans; i++)
                {
                    // Each span gets at least drum1.QuadNumMinHorizontal divisions when there is a
                    // lower drum, otherwise at least 1, and more when the arc is longer than Lmax.
                    Numi[i] = Math.Max((drum1 != null)? drum1.QuadNumMinHorizontal:1, Operations.Arrotonda(Larc[i] / len));
                    // npTot is the total number of divisions round the circle, which is the size
                    // of the angle list minus one.
                    npTot += Numi[i];
                }
                float conv = 0.0001f;
                // Teta has one entry per division start plus the closing angle.
                float[] Teta = new float[npTot + 1];
                Teta[0] = tetaI;
                // The last entry is set to 2*pi ahead of the loop; the loop fills indices 0 to
                // npTot-1, so the closing angle is never overwritten.
                Teta[npTot] = tetaF;
                int l2 = 0;
                for (int i = 0; i < lSpans; i++)
                {
                    // Example: an arc of 730 split into 7 parts gives steps of about 104.3 along
                    // the ellipse.
                    float lInc = Larc[i] / Numi[i];
                    for (int j = 0; j < Numi[i]; j++)
                    {
                        if (j == 0)
                        {
                            // The first point of each span is the span's own start, so every
                            // opening edge becomes a mesh line.
                            Teta[l2] = tetapi[i];
                            l2++;
                        }
                        else
                        {
                            // Each interior angle starts at a linear guess inside the span and is
                            // refined by Newton steps until the arc from tetapi[i] reaches j *
                            // lInc, so the points are equally spaced along the ellipse and not in
                            // angle.
                            Teta[l2] = tetapi[i] + (tetapi[i + 1] - tetapi[i]) * j / Numi[i];
                            // dTeta starts at 1 only so that the while loop runs at least once.
                            float dTeta = 1;
                            while (Math.Abs(dTeta) > conv)
                            {
                                // Newton step: the arc-length residual divided by the arc speed
                                // sqrt((R1 sin t)^2 + (R2 cos t)^2), which is the derivative of
                                // the arc length with respect to t; the loop stops once the step
                                // is below conv (0.0001 rad).
                                dTeta = (float)((j * lInc - Mesher.DrumMesher.LArco(tetapi[i], Teta[l2], Ray1, Ray2, wGaus, csi)) /
                                    Math.Sqrt(Math.Pow(Ray1 * Math.Sin(Teta[l2]), 2) + Math.Pow(Ray2 * Math.Cos(Teta[l2]), 2)));
                                Teta[l2] += dTeta;
                            }
                            // l2 advances once per division, so after all spans it equals npTot.
                            l2++;
                        }
                    }

                }
                // l2 is reused for the number of angles, npTot + 1.
                l2 = Teta.Length;
                List<float> k1 = new List<float>();
                for (int k = 0; k < l2; k++)
                {
                     // 57.295776 is 180/pi: the angles go back to degrees, the unit in which
                     // Angles is assigned to the drums and domes.
                     k1.Add(Teta[k]*57.295776f);
                }
                if (wiz.CheckBoxDrumBottom.IsChecked.Value)
                {
                    // The shared angle list now sets the horizontal divisions, so the per-element
                    // and mesher horizontal minimum is lowered to 1.
                    drum1.QuadLengthMax = wiz.UnitsControlLmax.Value;
                    // The same List instance k1 is assigned to every piece, so a change to one
                    // piece's Angles list shows in all of them.
                    drum1.Angles = k1;
                    drum1.QuadNumMinHorizontal = 1;
                    // The static mesher minimum is lowered as well, for anything meshed later.
                    Mesher.DrumMesher.QuadNumMinHorizontal = 1;
                }

                // The dome always gets the shared angles, whether or not there is a lower drum.
                dome1.Angles = k1;
                dome1.QuadLengthMax = l;
                // Only this second assignment takes effect; the value l set on the line above is
                // overwritten at once.
                dome1.QuadLengthMax = wiz.UnitsControlLmax.Value;
                dome1.QuadNumMinHorizontal = 1;
                Mesher.DomeMesher.QuadNumMinHorizontal = 1;
                if (wiz.CheckBoxDrumTop.IsChecked.Value)
                {
                    // As with dome1, only the Lmax value set on the next line remains.
                    drum2.QuadLengthMax = l;
                    drum2.QuadLengthMax = wiz.UnitsControlLmax.Value;
                    drum2.Angles = k1;
                    drum2.QuadNumMinHorizontal = 1;
                    Mesher.DrumMesher.QuadNumMinHorizontal = 1;
                }
                // dome2 is non-null only when both the upper drum and the upper dome options were
                // set.
                if (dome2 != null)
                {
                    dome2.Angles = k1;
                    dome2.QuadLengthMax = l;
                    dome2.QuadLengthMax = wiz.UnitsControlLmax.Value;
                    dome2.QuadNumMinHorizontal = 1;
                    Mesher.DomeMesher.QuadNumMinHorizontal = 1;
                }
            }
            // This runs for every dome model, whether or not there were openings.
            foreach(Analysis analysis in _model.Collections.Analyses.Values)
            {
                // Only analyses of type Nonlinear are changed; other types keep their settings.
                if (analysis.AnalysisTypeEnum == TypeAnalysisEnum.Nonlinear)
                {
                    // Dome models use a looser nonlinear tolerance of 0.05 with the energy
                    // criterion; this runs after the constructor's first switch, which gives domes
                    // no separate tolerance.
                    analysis.ConvergenceTolerance = 0.05f;
                    analysis.ConvergenceCriteria = ConvegenceCriteriaEnum.EnergeticValue;
                }
            }
        }

        /// <summary>
        /// Adds one bridge to the Bridges collection and then refreshes the load combinations for
        /// the whole collections object.
        /// </summary>
        private void BridgeModeller(WizardEnum Wizard)
        {
            Objects.Bridge br = new Objects.Bridge();

            // The bridge takes all its data from InitFromWizard; the Wizard argument and _control
            // are not read here.
            br.InitFromWizard();
            _model.Collections.Bridges.Insert(br);
            // The load combinations are updated after the bridge is in the collection, so they can
            // include its loads.
            CommonObjectManagement.LoadTemplateManager.UpdateLoadCombinations(_model.Collections);
        }

    }
}
