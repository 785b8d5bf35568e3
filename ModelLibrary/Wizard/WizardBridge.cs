using System.Collections.Generic;
using System.Linq;
using Objects;
using TeltaZo;
using UtilityLibrary.Tipi;

namespace ModelLibrary.Wizard
{
    /// <summary>
    /// Parameters a model wizard builds its model from.
    /// </summary>
    public abstract class WizardBase
    {
        [Serialize("Wizard")] public WizardEnum Wizard { get; set; }
    }

    /// <summary>
    /// Data of the bridge wizard: the overall definition and the sequence of elements along the
    /// bridge (abutments, spans, piers), from the left abutment to the right one.
    /// </summary>
    public partial class WizardBridge : WizardBase
    {
        [Serialize("Definition")] public Bridge.BridgeDefinition Definition { get; set; } = new Bridge.BridgeDefinition();
        [SerializeList("DataList", true, false, 0, "Element")] public List<BridgeElement> DataList { get; set; } = new List<BridgeElement>();

        public Bridge.BridgeDefinition GetBridgeDefinition()
        {
            return Definition;
        }

        /// <summary>
        /// Length along the bridge axis of element i: the span length for spans, the width b2 at
        /// the top for abutments and piers.
        /// </summary>
        public float getElementLenght(int i)
        {
            BridgeElement e = DataList[i];
            return e is Bridge.Span s ? s.L : e.b2;
        }

        /// <summary>
        /// Height of element i: the pier or abutment height H; for a span, its rise plus the
        /// thickness at the crown.
        /// </summary>
        public float getElementHeigth(int i)
        {
            BridgeElement e = DataList[i];
            return e is Bridge.Span s ? s.f + s.Tb : e.H;
        }

        /// <summary>
        /// Total length: the sum of the lengths of the elements.
        /// </summary>
        public float getLenghtBridge()
        {
            float l = 0;
            for (int i = 0; i < DataList.Count; i++)
                l += getElementLenght(i);
            return l;
        }

        public float getWidthBridge()
        {
            return Definition.Width;
        }

        /// <summary>
        /// Height from the top of the piles: the highest element.
        /// </summary>
        public float getHeigthBridge()
        {
            float h = 0;
            for (int i = 0; i < DataList.Count; i++)
                h = System.Math.Max(h, getElementHeigth(i));
            return h;
        }
    }
}

namespace ModelLibrary
{
    /// <summary>
    /// Element of the bridge profile (abutment, pier, span): height H, width at the top b2 and
    /// its frame along the bridge.
    /// </summary>
    public class BridgeElement
    {
        [Serialize("H")] public float H { get; set; }
        [Serialize("b2")] public float b2 { get; set; }
        public Objects.ReferenceSystem ReferenceSystem { get; set; } = new Objects.ReferenceSystem();
    }
}

namespace ModelLibrary.Wizard.Bridge
{
    public class BridgeDefinition
    {
        [Serialize("Width")] public float Width { get; set; }
    }

    public class Abutment : BridgeElement
    {
    }

    public class Pier : BridgeElement
    {
    }

    /// <summary>
    /// Span: length L, rise f, thickness at the crown Tb.
    /// </summary>
    public class Span : BridgeElement
    {
        [Serialize("L")] public float L { get; set; }
        [Serialize("f")] public float f { get; set; }
        [Serialize("Tb")] public float Tb { get; set; }
    }
}
