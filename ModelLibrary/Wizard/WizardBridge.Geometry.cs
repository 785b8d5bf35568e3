using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using ModelLibrary.Wizard.Bridge;
using Objects.Material;
using Objects.Template;
using TeltaZo;
using UtilityLibrary.Tipi;

namespace ModelLibrary
{
    /// <summary>
    /// Wizard data that brings its default templates (materials) into the model it builds.
    /// </summary>
    public abstract class WizardSchema : Wizard.WizardBase
    {
        /// <summary>
        /// Adds to templates the default ones this wizard needs and resets the wizard data.
        /// </summary>
        public abstract void Init(SortedList<int, TemplateBase> templates, WizardEnum wizard);
    }
}

namespace ModelLibrary.Wizard
{
    /// <summary>
    /// The bridge profile along x (m): DataList holds the BridgeDefinition, then the first
    /// abutment, spans and piers alternating, the last abutment, the BackFill (Bridge3 wizard)
    /// and last the Elevations of the fill. The first abutment's origin is x = 0 and its face is
    /// at b2; a span runs L between faces; a pier is centred on its origin; the last abutment's
    /// origin is the end of the bridge, its face b2 before. Levels are measured upwards from the
    /// top of the supports.
    /// </summary>
    public partial class WizardBridge
    {
        /// <summary>Width of the soil blocks drawn beside the abutments with passive thrust.</summary>
        [Serialize("LateralRestraintWidth")] public float LateralRestraintWidth { get; set; } = 2;

        public override void Init(SortedList<int, TemplateBase> templates, WizardEnum wizard)
        {
            Wizard = wizard;
            int masonry = TemplateKey(templates, PurposeTypeEnum.Masonry, () => new MasonryMaterial { Name = "Masonry", w = 18000, Ehor = 1.5e9, Ever = 1.5e9, Gs = 5e8, GsVer = 5e8, FmHor = 2.4e6, FmVer = 2.4e6, FtmHor = 1e5, FtmVer = 1e5, CohesionSlidingHor = 5e4, CohesionSlidingVert = 5e4, FrictionRatioSlidingHor = 0.4, FrictionRatioSlidingVert = 0.4 });
            int soil = TemplateKey(templates, PurposeTypeEnum.Material_Geotechnical, () => new GeotecnicalMaterial { Name = "Soil", w = 19000, Phi = 30, Cohesion = 0 });
            int fill = TemplateKey(templates, PurposeTypeEnum.JETGROUTING1, () => new GeotecnicalMaterial { Name = "Fill", PurposeType = PurposeTypeEnum.JETGROUTING1, w = 18000, Phi = 35, Cohesion = 0, E = 5e7 });

            var def = new BridgeDefinition { Wizard = wizard };
            def.MasonryBridgeWalls.ForEach(w => w.MaterialKey = masonry);
            if (def.IsRailBridge())
                def.AddBinary();
            else
                for (int i = 0; i < 2; i++)
                    def.wn.Add(new Corsia(i, "Lane" + (i + 1), 3, "Lane" + (i + 1), false, 0));
            def.Trunks.Add(1, new BridgeTrunk { Key = 1, X = 0, Trunk = TrunkEnum.Isolator });

            DataList.Clear();
            DataList.Add(def);
            DataList.Add(Support(new Abutment(kindOfAbutment.SX), masonry, soil));
            DataList.Add(new Span { MaterialKey = masonry, MaterialPulvinoKey = masonry, W = def.Width2 });
            DataList.Add(Support(new Abutment(kindOfAbutment.DX), masonry, soil));
            if (wizard == WizardEnum.Bridge3)
                DataList.Add(new BackFill { MaterialLayer1Key = fill, MaterialLayer2Key = fill, MaterialLayer3Key = fill });
            var elevations = new Elevations();
            foreach (BridgeGeoData layer in new[] { elevations.Layer1, elevations.Layer2, elevations.Layer3 })
                layer.MaterialKey = layer.MaterialKey2 = fill;
            DataList.Add(elevations);
            loadElevationsDataParameter(false);
            def.setZlevel();
        }

        static BridgeElement Support(BridgeElement e, int material, int soil)
        {
            e.MaterialKey = e.MaterialFoundationKey = material;
            e.MaterialGeo1Key = e.MaterialGeo2Key = soil;
            return e;
        }

        // Key of the first template of that purpose; one is made when there is none.
        static int TemplateKey(SortedList<int, TemplateBase> templates, PurposeTypeEnum purpose, Func<TemplateBase> create)
        {
            TemplateBase t = templates.Values.FirstOrDefault(x => x.PurposeType == purpose);
            if (t == null)
            {
                t = create();
                t.Key = templates.Count == 0 ? 1 : templates.Keys.Max() + 1;
                templates.Add(t.Key, t);
            }
            return t.Key;
        }

        #region Elements

        IEnumerable<object> Profile => DataList.Where(o => o is BridgeElement || o is Span);

        public BridgeDefinition GetBridgeDefinition()
        {
            return DataList.OfType<BridgeDefinition>().FirstOrDefault();
        }

        public Abutment GetBridgeLeftAbutment()
        {
            return DataList.OfType<Abutment>().FirstOrDefault();
        }

        public Span GetBridgeFirstSpan()
        {
            return DataList.OfType<Span>().FirstOrDefault();
        }

        public Span GetLastSpan()
        {
            return DataList.OfType<Span>().LastOrDefault();
        }

        public Pier GetLastPile()
        {
            return DataList.OfType<Pier>().LastOrDefault();
        }

        public Elevations GetBridgeElevations()
        {
            return DataList.OfType<Elevations>().LastOrDefault();
        }

        public BackFill GetBridgeBackFill()
        {
            return DataList.OfType<BackFill>().FirstOrDefault();
        }

        public int getNumOfSpan()
        {
            return DataList.OfType<Span>().Count();
        }

        public int getIndexOfElement(object element)
        {
            return DataList.IndexOf(element);
        }

        public void InsertElementBeforeIndex(int index, object element)
        {
            DataList.Insert(Math.Max(0, Math.Min(index, DataList.Count)), element);
        }

        public void InsertElementAfterIndex(int index, object element)
        {
            DataList.Insert(Math.Max(0, Math.Min(index + 1, DataList.Count)), element);
        }

        /// <summary>
        /// Spans whose length the user did not set take the clear span of the general data.
        /// </summary>
        public void UpdateLr(float lr)
        {
            foreach (Span s in DataList.OfType<Span>().Where(s => !s.IsChkSpanL))
            {
                s.L = lr;
                s.L1 = lr / 2;
            }
        }

        #endregion

        #region Abscissas and lengths

        /// <summary>
        /// Length of element e along the bridge: the top width b2 of a support, the clear span L
        /// of a span, 0 for the other entries.
        /// </summary>
        public float getElementLenght(object e)
        {
            return e is Span s ? s.L : e is BridgeElement b ? b.b2 : 0;
        }

        /// <summary>
        /// Height of element e: support height with its foundation, or the arch rise with the
        /// crown thickness.
        /// </summary>
        public float getElementHeigth(object e)
        {
            return e is Span s ? s.Crown + s.Tt : e is BridgeElement b ? b.H + b.Hf : 0;
        }

        public float getLenghtBridge()
        {
            return Profile.Sum(e => getElementLenght(e));
        }

        public float getWidthBridge()
        {
            return GetBridgeDefinition()?.Width ?? 0;
        }

        /// <summary>Height of the bridge from the top of the foundations: the highest support.</summary>
        public float getHeigthBridge()
        {
            return DataList.OfType<BridgeElement>().Select(b => b.H).DefaultIfEmpty(0).Max();
        }

        // Abscissa where element i begins (its left face or end).
        float StartX(int index)
        {
            float x = 0;
            for (int i = 0; i < index && i < DataList.Count; i++)
                x += getElementLenght(DataList[i]);
            return x;
        }

        /// <summary>
        /// Abscissa of the origin of element i: the start of a span, the axis of a pier, the
        /// outer end of an abutment.
        /// </summary>
        public float getOriginXElement(int index)
        {
            object e = DataList[index];
            float x = StartX(index);
            if (e is Pier p)
                return x + p.b2 / 2;
            if (e is Abutment a && a.AbutmentKind == kindOfAbutment.Left)
                return x + a.b2;
            return x;
        }

        /// <summary>Origin of element i in the detailed profile (the same abscissa).</summary>
        public float getOriginXElement2(int index)
        {
            return getOriginXElement(index);
        }

        /// <summary>Places the element's frame at its origin on the support tops.</summary>
        public void setOriginBridgeElement2(BridgeElement element)
        {
            element.ReferenceSystem.Origin = new Vector3(getOriginXElement2(getIndexOfElement(element)), 0, 0);
        }

        /// <summary>Abscissas of the two ends of an element.</summary>
        public void getStartAndEndingAbscissaBridge(object element, out float start, out float end)
        {
            int i = getIndexOfElement(element);
            start = i < 0 ? 0 : StartX(i);
            end = start + getElementLenght(element);
        }

        /// <summary>
        /// Abscissas of the fill sections: the middle of each element, in DataList order (the
        /// section of entry i is item i - 1).
        /// </summary>
        public List<float> getAbscissaElevationSections()
        {
            var list = new List<float>();
            for (int i = 0; i < DataList.Count; i++)
                if (DataList[i] is BridgeElement || DataList[i] is Span)
                    list.Add(StartX(i) + getElementLenght(DataList[i]) / 2);
            return list;
        }

        /// <summary>Abscissas of the ends of the elements, from 0 to the bridge length.</summary>
        public List<double> getWorthAbscissaBridge()
        {
            var list = new List<double> { 0 };
            float x = 0;
            foreach (object e in Profile)
            {
                x += getElementLenght(e);
                list.Add(x);
            }
            return list;
        }

        /// <summary>
        /// One fill section per element at its middle; when the stratigraphy is not variable
        /// every section takes the layers of the first one.
        /// </summary>
        public void loadElevationsDataParameter(bool isStratigraphyVariable)
        {
            Elevations el = GetBridgeElevations();
            if (el == null)
                return;
            List<float> xs = getAbscissaElevationSections();
            Elevation first = el.elevations.FirstOrDefault() ?? new Elevation();
            while (el.elevations.Count < xs.Count)
                el.elevations.Add(new Elevation { H1 = first.H1, H2 = first.H2, H3 = first.H3 });
            if (el.elevations.Count > xs.Count)
                el.elevations.RemoveRange(xs.Count, el.elevations.Count - xs.Count);
            for (int i = 0; i < xs.Count; i++)
            {
                el.elevations[i].X = xs[i];
                if (!isStratigraphyVariable)
                {
                    el.elevations[i].H1 = first.H1;
                    el.elevations[i].H2 = first.H2;
                    el.elevations[i].H3 = first.H3;
                }
            }
        }

        public float getMaxSpanLength()
        {
            return DataList.OfType<Span>().Select(s => s.Lintradosso).DefaultIfEmpty(0).Max();
        }

        #endregion

        #region Levels

        /// <summary>Level of the track (or road) at x, from the level profile or Zlevel.</summary>
        public float getZlevelFromPoints(float x)
        {
            BridgeDefinition d = GetBridgeDefinition();
            List<BridgeZlevel> z = d.zLevels.Values.OrderBy(p => p.X).ToList();
            if (z.Count == 0)
                return d.Zlevel;
            if (x <= z[0].X)
                return z[0].Z;
            for (int i = 0; i < z.Count - 1; i++)
                if (x <= z[i + 1].X)
                    return z[i + 1].X - z[i].X <= 0 ? z[i].Z : z[i].Z + (x - z[i].X) / (z[i + 1].X - z[i].X) * (z[i + 1].Z - z[i].Z);
            return z[z.Count - 1].Z;
        }

        /// <summary>Bottom of the ballast (top of the fill) at x.</summary>
        public float getBallastlevelFromPoints(float x)
        {
            return getZlevelFromPoints(x) - GetBridgeDefinition().ThicknessBallast;
        }

        /// <summary>
        /// Top of the fill at x: the bottom of the ballast in the Bridge3 wizard, the top of the
        /// third layer of the elevations in the others.
        /// </summary>
        public float GetFillTop(float x)
        {
            Elevations el = GetBridgeElevations();
            if (GetBridgeDefinition().Wizard == WizardEnum.Bridge3 || el == null || el.elevations.Count == 0)
                return getBallastlevelFromPoints(x);
            return el.GetZ(x, 3);
        }

        public float getMaxHeigthElevations()
        {
            Elevations el = GetBridgeElevations();
            if (el == null || el.elevations.Count == 0)
                return GetBridgeDefinition().Zlevel;
            return el.elevations.Max(e => e.Z3);
        }

        /// <summary>Lowest admissible track level: the highest crown extrados.</summary>
        public float minParameterZlevel()
        {
            return DataList.OfType<Span>().Select(s => s.Crown + s.Tt).DefaultIfEmpty(0).Max();
        }

        /// <summary>Highest fill over a crown (extrados to fill top).</summary>
        public float getMaxFillHeightOverSpan()
        {
            float h = 0;
            for (int i = 0; i < DataList.Count; i++)
                if (DataList[i] is Span s)
                    h = Math.Max(h, GetFillTop(getCenterXSpanSX(s)) - (s.Crown + s.Tt));
            return h;
        }

        public float getThicknessRiempimentoPrimaCampata()
        {
            return GetBridgeFirstSpan()?.ThicknessRiempimento ?? 0;
        }

        #endregion

        #region Arches

        // Abscissa of the left face of the span.
        float SpanStart(Span s)
        {
            return StartX(getIndexOfElement(s));
        }

        /// <summary>Abscissa of the crown, centre of the left half ellipse.</summary>
        public float getCenterXSpanSX(Span s)
        {
            return SpanStart(s) - s.S1 + s.L1i;
        }

        /// <summary>Abscissa of the crown, centre of the right half ellipse.</summary>
        public float getCenterXSpanDX(Span s)
        {
            return SpanStart(s) + s.L + s.S2 - s.L2i;
        }

        /// <summary>Level of the left springing, centre of the left half ellipse.</summary>
        public float getCenterZSpanIntradossoSX(Span s)
        {
            return s.Dz1();
        }

        public float getCenterZSpanIntradossoDX(Span s)
        {
            return s.Dz2();
        }

        public float getCenterZSpanEstradossoSX(Span s)
        {
            return s.Dz1();
        }

        public float getCenterZSpanEstradossoDX(Span s)
        {
            return s.Dz2();
        }

        /// <summary>
        /// Point of the ellipse with semi-axes rx, rz centred in (x0, z0) at dx from the centre
        /// (upper half; X and Z of the result).
        /// </summary>
        public Vector3 GetPointEllipse(float rx, float rz, float x0, float z0, float dx)
        {
            double u = rx == 0 ? 1 : Math.Min(1, Math.Abs(dx / rx));
            return new Vector3(x0 + dx, 0, z0 + rz * (float)Math.Sqrt(1 - u * u));
        }

        /// <summary>
        /// Point of the half ellipse (semi-axes rx, rz) of the extrados, whose crown is xC from
        /// the element origin at level zExtradosso, where the tangent makes the angle beta
        /// (degrees) with the horizontal: on the left half when left, else on the right one. X
        /// and Y (the level) of the result, in the element's frame.
        /// </summary>
        public Vector3 CalcolaPuntoDiTangenzaSemiarcoConRettaInclinata(float xC, float zIntradosso, float zExtradosso, float beta, float rx, float rz, bool left)
        {
            double tanb = Math.Tan(beta * Math.PI / 180);
            double zc = zExtradosso - rz;
            // x = xc + rx cos t, z = zc + rz sin t: the slope -rz cos t / (rx sin t) is tanb.
            double t = Math.Atan2(rz, rx * tanb);
            if (left)
                t = Math.PI - t;
            return new Vector3(xC + rx * (float)Math.Cos(t), (float)(zc + rz * Math.Sin(t)), 0);
        }

        /// <summary>
        /// Origin of the springing block that element carries: at its origin, at the level of the
        /// springing of the span after it (right false) or before it (right true).
        /// </summary>
        public Vector3 getPulvinoOrigin2(BridgeElement element, bool right)
        {
            int i = getIndexOfElement(element);
            Span s = (right ? At(i - 1) : At(i + 1)) as Span;
            float z = s == null ? 0 : right ? s.Dz2() : s.Dz1();
            return new Vector3(getOriginXElement2(i), z, 0);
        }

        object At(int i)
        {
            return i >= 0 && i < DataList.Count ? DataList[i] : null;
        }

        /// <summary>
        /// Outline of the springing blocks on a support (profile x, level y): for each span
        /// beside it, the block from the springing inside the support face up the springing
        /// plane, Tb long at the angle Asx or Adx.
        /// </summary>
        public List<Vector3> getPulvinoPoints(BridgeElement element)
        {
            var points = new List<Vector3>();
            int i = getIndexOfElement(element);
            float x0 = getOriginXElement2(i);
            float face = element is Pier ? element.b2 / 2 : element.b2;
            if (At(i - 1) is Span left)
            {
                float a = left.Adx * (float)Math.PI / 180, z = left.Dz2();
                float fx = x0 - face;
                points.Add(new Vector3(fx + left.S2, z, 0));
                points.Add(new Vector3(fx + left.S2 - left.Tb2i * (float)Math.Cos(a), z + left.Tb2i * (float)Math.Sin(a), 0));
                points.Add(new Vector3(x0, z + left.Tb2i * (float)Math.Sin(a), 0));
                points.Add(new Vector3(x0, z, 0));
            }
            if (At(i + 1) is Span rightSpan)
            {
                float a = rightSpan.Asx * (float)Math.PI / 180, z = rightSpan.Dz1();
                float fx = x0 + face;
                points.Add(new Vector3(x0, z, 0));
                points.Add(new Vector3(x0, z + rightSpan.Tb1i * (float)Math.Sin(a), 0));
                points.Add(new Vector3(fx - rightSpan.S1 + rightSpan.Tb1i * (float)Math.Cos(a), z + rightSpan.Tb1i * (float)Math.Sin(a), 0));
                points.Add(new Vector3(fx - rightSpan.S1, z, 0));
            }
            return points;
        }

        /// <summary>
        /// Backing ("rinfianco") over a support: from the point of the extrados of each span
        /// beside it where the tangent has the support's backing slope (beta1 towards the span
        /// before, beta2 towards the span after), straight to the support axis.
        /// </summary>
        public List<Vector3> getIntersezioneRinfianco(BridgeElement element)
        {
            var points = new List<Vector3>();
            int i = getIndexOfElement(element);
            float x0 = getOriginXElement2(i);
            if (At(i - 1) is Span left)
            {
                float xc = getCenterXSpanDX(left);
                Vector3 p = CalcolaPuntoDiTangenzaSemiarcoConRettaInclinata(xc, left.Crown, left.Crown + left.Tt, element.beta1, left.RxEstradossoDX, left.RzEstradossoDX, false);
                points.Add(p);
                points.Add(new Vector3(x0, p.Y + (x0 - p.X) * (float)Math.Tan(element.beta1 * Math.PI / 180), 0));
            }
            if (At(i + 1) is Span right)
            {
                float xc = getCenterXSpanSX(right);
                Vector3 p = CalcolaPuntoDiTangenzaSemiarcoConRettaInclinata(xc, right.Crown, right.Crown + right.Tt, element.beta2, right.RxEstradossoSX, right.RzEstradossoSX, true);
                if (points.Count == 0)
                    points.Add(new Vector3(x0, p.Y + (p.X - x0) * (float)Math.Tan(element.beta2 * Math.PI / 180), 0));
                points.Add(p);
            }
            return points;
        }

        #endregion

        #region Preview sizes

        public float getMaxHeigthPileAbutmentForPreview()
        {
            return DataList.OfType<BridgeElement>().Select(b => b.H + b.Hf).DefaultIfEmpty(0).Max();
        }

        public float getMaxLengthForPreview()
        {
            float l = getLenghtBridge();
            var elements = DataList.OfType<BridgeElement>().ToList();
            if (elements.Count > 0)
            {
                BridgeElement first = elements.First(), last = elements.Last();
                l += first.b1 + first.B1f + last.b3 + last.B3f;
                if (first.SpintaPassivaSX) l += LateralRestraintWidth;
                if (last.SpintaPassivaDX) l += LateralRestraintWidth;
            }
            return l;
        }

        public float getMaxHeigthForPreview()
        {
            BridgeDefinition d = GetBridgeDefinition();
            float top = Math.Max(Math.Max(d.Zlevel, getMaxHeigthElevations()), d.zLevels.Values.Select(z => z.Z).DefaultIfEmpty(0).Max());
            return Math.Max(top, minParameterZlevel()) + getMaxHeigthPileAbutmentForPreview();
        }

        #endregion

        #region Limits of the parameters

        Span SpanAt(int index)
        {
            return At(index) as Span ?? new Span();
        }

        // Reach of the support face at index from its origin (b2 of an abutment, b2/2 of a pier).
        float Face(int index)
        {
            object e = At(index);
            return e is Pier p ? p.b2 / 2 : e is BridgeElement b ? b.b2 : 0;
        }

        /// <summary>Shortest clear span: the two springing thicknesses must fit in the chord.</summary>
        public float minParameterSpanL(int index)
        {
            Span s = SpanAt(index);
            return Math.Max(0, s.Tb1i + s.Tb2i - s.S1 - s.S2);
        }

        /// <summary>The springing thickness must stay below the half chord.</summary>
        public float maxParameterSpanTb(int index)
        {
            Span s = SpanAt(index);
            return Math.Min(s.L1i, s.L2i);
        }

        public float maxParameterSpanTb1(int index)
        {
            return SpanAt(index).L1i;
        }

        public float maxParameterSpanTb2(int index)
        {
            return SpanAt(index).L2i;
        }

        /// <summary>The crown extrados must stay below the fill top at the crown.</summary>
        public float maxParameterSpanf(int index)
        {
            Span s = SpanAt(index);
            return Math.Max(0, GetFillTop(getCenterXSpanSX(s)) - s.Tt);
        }

        public float maxParameterSpanf1(int index)
        {
            return maxParameterSpanf(index);
        }

        public float maxParameterSpanf2(int index)
        {
            return maxParameterSpanf(index);
        }

        /// <summary>The springings stay within the support before (S1) or after (S2) the span.</summary>
        public float maxParameterSpanS1(int index)
        {
            return Face(index - 1);
        }

        public float maxParameterSpanS2(int index)
        {
            return Face(index + 1);
        }

        /// <summary>A pier must hold the springings of both its spans.</summary>
        public float minParameterPileb2(int index)
        {
            Span left = SpanAt(index - 1), right = SpanAt(index + 1);
            return Math.Max(2 * Math.Max(left.S2, right.S1), Math.Max(left.Tb2i, right.Tb1i));
        }

        /// <summary>An abutment must hold the springing of its span.</summary>
        public float minParameterAbutmentb2(int index)
        {
            Span s = (At(index + 1) ?? At(index - 1)) as Span ?? new Span();
            return At(index + 1) is Span ? Math.Max(s.S1, s.Tb1i) : Math.Max(s.S2, s.Tb2i);
        }

        /// <summary>The springings may move off the pier axis as far as its faces allow.</summary>
        public float getMaxExPile(Pier pier)
        {
            int i = getIndexOfElement(pier);
            return Math.Max(0, pier.b2 / 2 - SpanAt(i + 1).S1);
        }

        public float getMinExPile(Pier pier)
        {
            int i = getIndexOfElement(pier);
            return -Math.Max(0, pier.b2 / 2 - SpanAt(i - 1).S2);
        }

        /// <summary>The fill over a pier reaches at most the fill top over it.</summary>
        public float getMaxRiempimentoPileSX(Pier pier)
        {
            return Math.Max(0, GetFillTop(getOriginXElement2(getIndexOfElement(pier))));
        }

        public float getMaxRiempimentoPileDX(Pier pier)
        {
            return getMaxRiempimentoPileSX(pier);
        }

        string SpanName(int index)
        {
            int n = DataList.Take(Math.Max(0, index + 1)).OfType<Span>().Count();
            return "S" + n + ": ";
        }

        public string LMessage(int index)
        {
            return SpanName(index);
        }

        public string L2Message(int index)
        {
            return SpanName(index) + "L2 = L - L1";
        }

        public string TbMessage(int index)
        {
            return SpanName(index);
        }

        public string S1Message(int index)
        {
            return SpanName(index);
        }

        public string S2Message(int index)
        {
            return SpanName(index);
        }

        #endregion
    }
}
