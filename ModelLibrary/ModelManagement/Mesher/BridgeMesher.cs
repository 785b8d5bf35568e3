using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelLibrary.Wizard;
using ModelLibrary.Wizard.Bridge;
using Objects;
using Objects.Object;
using UtilityLibrary.Tipi;

namespace ModelManagement.Mesher
{
    /// <summary>
    /// The computational model of a bridge from the bridge wizard's data (Model.wizardBridge):
    /// x along the bridge, y across it (0 to the width of the arches Width2), z up from the top of
    /// the supports. Each support is a wall of quads in the plane across the bridge at its axis
    /// (the middle of an abutment's top), H high, b2 thick at the top and B at the base, on a
    /// foundation of solids restrained at their base (and a surface restraint of the soil
    /// under it). Each span is an arch of quads on the mid-surface of its ring (circular or
    /// elliptic halves from the springings, S1 and S2 inside the supports, to the crown),
    /// thickness from Tb at the springings to Tt at the crown, joined to the walls by springing
    /// strips of quads. The fill (when its first layer makes computational elements) is made of
    /// solids standing on the arches and strips up to the fill top. Mesh sizes: Nl along the
    /// bridge and up, Nt across.
    /// </summary>
    public static class BridgeMesher
    {
        const int MinArchDivisions = 4;

        internal static void Mesh(Collections c, NodeFinder nodes, Bridge bridge)
        {
            WizardBridge wb = Model.wizardBridge;
            BridgeDefinition def = wb.GetBridgeDefinition();
            foreach (int k in bridge.SolidKeys) c.Solids.Remove(k);
            foreach (int k in bridge.SurfaceRestraints) c.SurfaceRestraints.Remove(k);
            bridge.SolidKeys.Clear();
            bridge.SurfaceRestraints.Clear();
            bridge.QuadSpanKeys.Clear();
            if (def == null || wb.getNumOfSpan() == 0)
                return;
            bridge.InitFromWizard();
            var m = new BridgeMesh(c, nodes, bridge, wb, def);
            for (int i = 0; i < wb.DataList.Count; i++)
            {
                if (wb.DataList[i] is BridgeElement be)
                    m.Support(i, be);
            }
            for (int i = 0; i < wb.DataList.Count; i++)
            {
                if (wb.DataList[i] is Span s)
                    m.Span(i, s);
            }
        }

        class BridgeMesh
        {
            readonly Collections c;
            readonly NodeFinder nodes;
            readonly Bridge bridge;
            readonly WizardBridge wb;
            readonly float along;
            readonly float[] ys;
            readonly int layer;
            readonly int fillMaterial = -1;

            internal BridgeMesh(Collections c, NodeFinder nodes, Bridge bridge, WizardBridge wb, BridgeDefinition def)
            {
                this.c = c;
                this.nodes = nodes;
                this.bridge = bridge;
                this.wb = wb;
                float width = def.Width2 > 0 ? def.Width2 : def.Width;
                along = def.Nl > 0 ? def.Nl : WallMesher.QuadLengthMax;
                int ny = WallMesher.Divisions(width, def.Nt > 0 ? def.Nt : width, 1);
                ys = Enumerable.Range(0, ny + 1).Select(j => width * j / ny).ToArray();
                layer = c.Layers.getLayerKey(LayerSetting.Node) ?? bridge.LayerKey;
                Elevations el = wb.GetBridgeElevations();
                BackFill bf = wb.GetBridgeBackFill();
                if (el == null || el.Layer1.GenerateComputationalElements)
                    fillMaterial = bf != null ? bf.MaterialLayer1Key : el?.Layer1.MaterialKey ?? -1;
            }

            Node N(float x, float y, float z)
            {
                return nodes.Get(new Vector3(x, y, z), layer);
            }

            // Abscissa of the wall of the support at DataList index i.
            internal float WallX(int i)
            {
                var be = (BridgeElement)wb.DataList[i];
                float x0 = wb.getOriginXElement(i);
                if (be is Abutment a)
                    return a.AbutmentKind == kindOfAbutment.SX ? x0 + be.b2 / 2 : x0 - be.b2 / 2;
                return x0;
            }

            internal void Support(int i, BridgeElement be)
            {
                float xw = WallX(i);
                int nz = WallMesher.Divisions(be.H, along, 1);
                for (int k = 0; k < nz; k++)
                {
                    float z0 = -be.H + be.H * k / nz, z1 = -be.H + be.H * (k + 1) / nz;
                    float t0 = be.b2 + (be.B - be.b2) * -z0 / be.H, t1 = be.b2 + (be.B - be.b2) * -z1 / be.H;
                    for (int j = 0; j < ys.Length - 1; j++)
                    {
                        ModelMesher.AddQuad(c, bridge, be.MaterialKey, new[] { N(xw, ys[j], z0), N(xw, ys[j + 1], z0), N(xw, ys[j + 1], z1), N(xw, ys[j], z1) },
                            new[] { t0, t0, t1, t1 }, Enumerable.Repeat(Vector3.UnitX, 4).ToArray());
                    }
                }
                // Foundation: its toes along the bridge as the profile draws them, split at the
                // wall so that the wall stands on its nodes.
                float x0 = wb.getOriginXElement(i), xa, xb;
                if (be is Pier)
                {
                    xa = x0 - be.b2 / 2 - be.b1 - be.B1f;
                    xb = x0 + be.b2 / 2 + be.b3 + be.B3f;
                }
                else if (((Abutment)be).AbutmentKind == kindOfAbutment.SX)
                {
                    xa = x0 - be.b1 - be.B1f;
                    xb = x0 + be.b2 + be.b3 + be.B3f;
                }
                else
                {
                    xa = x0 - be.b2 - be.b1 - be.B1f;
                    xb = x0 + be.b3 + be.B3f;
                }
                float zTop = -be.H, zBot = -be.H - be.Hf;
                var yf = new List<float>();
                if (be.w1 + be.W1f > 0) yf.Add(-be.w1 - be.W1f);
                yf.AddRange(ys);
                if (be.w3 + be.W3f > 0) yf.Add(ys[ys.Length - 1] + be.w3 + be.W3f);
                var xf = new[] { xa, xw, xb }.Where((x, k) => k == 1 || Math.Abs(x - xw) > UtilityLibrary.Matematics.Operations.ToleranceNode).OrderBy(x => x).ToList();
                if (be.Hf <= 0)
                {
                    for (int j = 0; j < ys.Length - 1; j++)
                        ModelMesher.AddRestraint(c, bridge, new[] { N(xw, ys[j], zTop).Key, N(xw, ys[j + 1], zTop).Key }, be.MaterialGeo1Key);
                    return;
                }
                for (int a = 0; a < xf.Count - 1; a++)
                    for (int j = 0; j < yf.Count - 1; j++)
                        AddSolid(be.MaterialFoundationKey, new[] { N(xf[a], yf[j], zBot), N(xf[a + 1], yf[j], zBot), N(xf[a + 1], yf[j + 1], zBot), N(xf[a], yf[j + 1], zBot),
                            N(xf[a], yf[j], zTop), N(xf[a + 1], yf[j], zTop), N(xf[a + 1], yf[j + 1], zTop), N(xf[a], yf[j + 1], zTop) });
                foreach (float x in xf)
                    for (int j = 0; j < yf.Count - 1; j++)
                        ModelMesher.AddRestraint(c, bridge, new[] { N(x, yf[j], zBot).Key, N(x, yf[j + 1], zBot).Key }, be.MaterialGeo1Key);
                var soil = new SurfaceRestraint
                {
                    NodeKeys = new[] { N(xa, yf[0], zBot).Key, N(xb, yf[0], zBot).Key, N(xb, yf[yf.Count - 1], zBot).Key, N(xa, yf[yf.Count - 1], zBot).Key },
                    MaterialKey = be.MaterialGeo1Key,
                    LayerKey = bridge.LayerKey
                };
                soil.ParentKey = bridge.Key;
                soil.ParentTypeElement = bridge.TypeElem;
                bridge.SurfaceRestraints.Add(c.SurfaceRestraints.Insert(soil));
            }

            void AddSolid(int material, Node[] n)
            {
                var s = new Solid { NodeKeys = n.Select(x => x.Key).ToArray(), MaterialKey = material, LayerKey = bridge.LayerKey };
                s.ParentKey = bridge.Key;
                s.ParentTypeElement = bridge.TypeElem;
                bridge.SolidKeys.Add(c.Solids.Insert(s));
            }

            // Points of the intrados from the springing (phi 0) to the crown (phi 1) of one half
            // of the arch, with their outward normals: a circular arc or a quarter ellipse.
            static void Half(Span s, float xc, float zs, float rx, float f, bool left, int n, List<Vector3> points, List<Vector3> normals, List<float> phis)
            {
                double r = (rx * rx + f * f) / (2.0 * f), zc = zs + f - r;
                double ts = Math.Atan2(zs - zc, -rx);
                for (int k = 0; k <= n; k++)
                {
                    double phi = (double)k / n, th, x, z, nx, nz;
                    if (s.circolare)
                    {
                        th = ts + phi * (Math.PI / 2 - ts);
                        x = xc + r * Math.Cos(th); z = zc + r * Math.Sin(th);
                        nx = Math.Cos(th); nz = Math.Sin(th);
                    }
                    else
                    {
                        th = Math.PI - phi * Math.PI / 2;
                        x = xc + rx * Math.Cos(th); z = zs + f * Math.Sin(th);
                        nx = Math.Cos(th) / rx; nz = Math.Sin(th) / f;
                    }
                    if (!left)
                    {
                        x = 2 * xc - x;
                        nx = -nx;
                    }
                    points.Add(new Vector3((float)x, 0, (float)z));
                    normals.Add(Vector3.Normalize(new Vector3((float)nx, 0, (float)nz)));
                    phis.Add((float)phi);
                }
            }

            // Parts of one half of the arch: its length over the mesh size, at least four.
            static int Divisions(Span s, float rx, float f, float size)
            {
                double r = (rx * rx + f * f) / (2.0 * f);
                double arc = s.circolare ? r * (Math.Atan2(r - f, -rx) - Math.PI / 2) : UtilityLibrary.Matematics.Operations.LArcoEllisse(0, (float)Math.PI / 2, rx, f);
                return WallMesher.Divisions((float)arc, size, MinArchDivisions);
            }

            internal void Span(int i, Span s)
            {
                wb.getStartAndEndingAbscissaBridge(s, out float xFaceL, out float xFaceR);
                float xc = xFaceL - s.S1 + s.L1i;
                if (s.f1i <= 0 || s.f2i <= 0)
                    return;
                var p = new List<Vector3>();
                var nrm = new List<Vector3>();
                var phi = new List<float>();
                Half(s, xc, s.Dz1(), s.L1i, s.f1i, true, Divisions(s, s.L1i, s.f1i, along), p, nrm, phi);
                var pr = new List<Vector3>();
                var nr = new List<Vector3>();
                var phr = new List<float>();
                Half(s, xc, s.Dz2(), s.L2i, s.f2i, false, Divisions(s, s.L2i, s.f2i, along), pr, nr, phr);
                pr.Reverse(); nr.Reverse(); phr.Reverse();
                var t = phi.Select(h => s.Tb1i + (s.Tt - s.Tb1i) * h).Concat(phr.Skip(1).Select(h => s.Tb2i + (s.Tt - s.Tb2i) * h)).ToList();
                p.AddRange(pr.Skip(1));
                nrm.AddRange(nr.Skip(1));
                var mid = p.Select((x, k) => x + nrm[k] * t[k] / 2).ToList();
                var grid = new Node[mid.Count, ys.Length];
                for (int k = 0; k < mid.Count; k++)
                    for (int j = 0; j < ys.Length; j++)
                        grid[k, j] = N(mid[k].X, ys[j], mid[k].Z);
                for (int k = 0; k < mid.Count - 1; k++)
                {
                    for (int j = 0; j < ys.Length - 1; j++)
                    {
                        Quad q = ModelMesher.AddQuad(c, bridge, s.MaterialKey, new[] { grid[k, j], grid[k + 1, j], grid[k + 1, j + 1], grid[k, j + 1] },
                            new[] { t[k], t[k + 1], t[k + 1], t[k] }, new[] { nrm[k], nrm[k + 1], nrm[k + 1], nrm[k] });
                        bridge.QuadSpanKeys.Add(q.Key);
                        Fill(new[] { grid[k, j], grid[k + 1, j], grid[k + 1, j + 1], grid[k, j + 1] });
                    }
                }
                int pulvino = s.MaterialPulvinoKey >= 0 ? s.MaterialPulvinoKey : s.MaterialKey;
                Strip(WallX(i - 1), mid[0], s.Tb1i, pulvino);
                Strip(WallX(i + 1), mid[mid.Count - 1], s.Tb2i, pulvino);
            }

            // Springing strip between the top of a support wall at xw and the first point m of the
            // arch, across the bridge, with the fill over it.
            void Strip(float xw, Vector3 m, float thickness, int material)
            {
                if (Math.Abs(m.X - xw) <= UtilityLibrary.Matematics.Operations.ToleranceNode)
                    return;
                bool wallFirst = xw < m.X;
                Vector3 a = wallFirst ? new Vector3(xw, 0, 0) : m, b = wallFirst ? m : new Vector3(xw, 0, 0);
                Vector3 normal = Vector3.Normalize(new Vector3(-(b.Z - a.Z), 0, b.X - a.X));
                for (int j = 0; j < ys.Length - 1; j++)
                {
                    var n = new[] { N(a.X, ys[j], a.Z), N(b.X, ys[j], b.Z), N(b.X, ys[j + 1], b.Z), N(a.X, ys[j + 1], a.Z) };
                    ModelMesher.AddQuad(c, bridge, material, n, Enumerable.Repeat(thickness, 4).ToArray(), Enumerable.Repeat(normal, 4).ToArray());
                    Fill(n);
                }
            }

            // Solid of fill over the four nodes (in order along x then y), up to the fill top.
            void Fill(Node[] bottom)
            {
                if (fillMaterial < 0)
                    return;
                float[] top = bottom.Select(n => wb.GetFillTop(n.Point.X)).ToArray();
                if (bottom.Where((n, k) => top[k] - n.Point.Z <= UtilityLibrary.Matematics.Operations.ToleranceNode).Any())
                    return;
                var all = bottom.Concat(bottom.Select((n, k) => N(n.Point.X, n.Point.Y, top[k]))).ToArray();
                AddSolid(fillMaterial, all);
            }
        }
    }
}
