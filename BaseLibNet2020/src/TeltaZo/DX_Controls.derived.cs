/*
 * Builds a link label's display text by appending, for each AspectProvider in the owning
 * LinkLabelControl's InnerList, a segment of resource strings around the item's IconKey. Text
 * measurement and string info are re-exposed from the base view info.
 */
using System.Drawing;
using System.Windows.Forms;
using BaseLibNet2020;
using DevExpress.Utils.Text;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;

namespace TeltaZo
{
    public partial class LinkLabelControlViewInfo : LabelControlViewInfo
    {
        public LinkLabelControlViewInfo(BaseStyleControl control)
            : base(control)
        {
        }

        public override string DisplayText
        {
            get
            {
                string str = base.Text;
                // With no InnerList the base text is returned unchanged, and an empty list gives
                // the same result.
                if (this.OwnerControl.InnerList != null)
                {
                    foreach (AspectProvider temp in this.OwnerControl.InnerList)
                    {
                        // This check comes first, so when Templob.ElementContext is true the
                        // item's ShortMenu flag has no effect on the chosen closing piece.
                        if (Templob.ElementContext(temp, this.OwnerControl.InnerList))
                        {
                            str += LinkLabelControlResources_cs_001() + temp.IconKey + LinkLabelControlResources_cs_006() + LinkLabelControlResources_cs_002();
                        }
                        else if (temp.ShortMenu)
                        {
                            str += LinkLabelControlResources_cs_001() + temp.IconKey + LinkLabelControlResources_cs_006() + LinkLabelControlResources_cs_003();
                        }
                        else
                        {
                            str += LinkLabelControlResources_cs_001() + temp.IconKey + LinkLabelControlResources_cs_006() + LinkLabelControlResources_cs_004();
                        }

                        // Every item ends with these two further resource pieces, whichever branch
                        // ran.
                        str += LinkLabelControlResources_cs_007() + LinkLabelControlResources_cs_005();
                    }
                }

                return str;
            }
        }

        /// <summary>
        /// A non-null base owner that is not a LinkLabelControl makes this explicit cast throw
        /// InvalidCastException.
        /// </summary>
        public new LinkLabelControl OwnerControl => (LinkLabelControl)base.OwnerControl;

        public new Size CalcTextSize(string Text, bool useHotkeyPrefix, LabelAutoSizeMode mode, int predWidth) => base.CalcTextSize(Text, useHotkeyPrefix, mode, predWidth);

        protected internal new StringInfo StringInfo
        {
            get
            {
                return base.StringInfo;
            }

            set
            {
                base.StringInfo = value;
            }
        }
    }
}
