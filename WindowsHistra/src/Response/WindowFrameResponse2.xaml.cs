/*
 * Shows the end forces, end moments and chord rotations of one linear member in a window's labels.
 * The constructor takes the first selected frame, finds its parent geometry frame in the passed
 * Collections and fills the labels through ShowValues. It then does the same with the first
 * selected geometry frame, used directly. When both selections exist, ShowValues runs twice and
 * the values from the second call stay on screen. ShowValues reads the frames at the first and
 * last of the geometry frame's FrameKeys, plus the chord rotation values stored on the geometry
 * frame itself.
 */
using Objects;
using ModelManagement;
using ResourcesManager;
using System.Drawing;
using System.Linq;
using System.Windows;
using UtilityLibrary;
using UtilityLibrary.Units;
using ModelLibrary;
using ZedGraph;


namespace WindowsHistra.Response
{
    public partial class WindowFrameResponse2 : Window
    {
        public WindowFrameResponse2(Collections Collections)
        {
            InitializeComponent();
            Icon = ImageHelper.Icon;

            // da FRAME
            Element frame = ModelSelector.CollectionsDirectSelected.Frames.Collection.FirstOrDefault().Value;
            if (frame != null)
            {
                Objects.Frame frame2 = frame as Objects.Frame;
                // The selected frame's own values are not shown; its ParentKey leads to the
                // geometry frame whose end frames supply them.
                GeometryFrame LinearMemberLine = Collections.GeometryFrames.Get(frame2.ParentKey).GetAs<Objects.GeometryFrame>();

                ShowValues(Collections, LinearMemberLine);
            }
            // da BASIC ELEMENT
            frame = ModelSelector.CollectionsDirectSelected.GeometryFrames.Collection.FirstOrDefault().Value;
            if (frame != null)
            {
                // A selected basic element is already a geometry frame, so it is passed on without
                // any lookup.
                GeometryFrame LinearMemberLine = frame as GeometryFrame;
                ShowValues(Collections, LinearMemberLine);
            }
        }

        private void ShowValues(Collections Collections, GeometryFrame gf)
        {
            // tr is the frame at the first key and tl the frame at the last key; with a single key
            // both are the same frame.
            Objects.Frame tr = Collections.Frames.Get(gf.FrameKeys.First()).GetAs<Objects.Frame>();
            Objects.Frame tl = Collections.Frames.Get(gf.FrameKeys.Last()).GetAs<Objects.Frame>();

            // Each label joins three entries of the frame's F array, picked by fixed index and
            // separated by semicolons.
            this.LabelForces1.Content = tr.Status.F[8].ToString() + " kN; " + tr.Status.F[0].ToString() + " kN; " + tr.Status.F[4].ToString() + " kN";
            this.LabelForces2.Content = tl.Status.F[9].ToString() + " kN; " + tl.Status.F[2].ToString() + " kN; " + tl.Status.F[6].ToString() + " kN";
            // Moment entries are divided by 100 before being labelled kNm, while force entries are
            // shown as stored.
            this.LabelMoment1.Content = (tr.Status.F[10] / 100d).ToString() + " kNm; " + (tr.Status.F[5] / 100d).ToString() + " kNm; " + (tr.Status.F[1] / 100d).ToString() + " kNm";
            this.LabelMoment2.Content = (tl.Status.F[11] / 100d).ToString() + " kNm; " + (tl.Status.F[7] / 100d).ToString() + " kNm; " + (tl.Status.F[3] / 100d).ToString() + " kNm";
            // F8 prints eight decimals, so 0.00123 shows as 0.00123000 rad.
            this.LabelChordRotation1Y.Content = gf.ChordRotation1Y.ToString("F8") + " rad";
            this.LabelLimitChordRotation1Y.Content = gf.LimitChordRotation1Y.ToString("F8") + " rad";
            this.LabelChordRotation1Z.Content = gf.ChordRotation1Z.ToString("F8") + " rad";
            this.LabelLimitChordRotation1Z.Content = gf.LimitChordRotation1Z.ToString("F8") + " rad";
            this.LabelChordRotation2Y.Content = gf.ChordRotation2Y.ToString("F8") + " rad";
            this.LabelLimitChordRotation2Y.Content = gf.LimitChordRotation2Y.ToString("F8") + " rad";
            this.LabelChordRotation2Z.Content = gf.ChordRotation2Z.ToString("F8") + " rad";
            this.LabelLimitChordRotation2Z.Content = gf.LimitChordRotation2Z.ToString("F8") + " rad";

        }
    }
}
