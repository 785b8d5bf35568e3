/*
 * Extension helpers for WinForms: measure the area a control's children cover, centre a control
 * within its parent's children area, and build an OpenFileDialog filter from the installed image
 * encoders. Centrate calls ControlsSize on the parent, so the control must already have one.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using static TeltaZo.DaltaraGlobal;

namespace TeltaZo
{
    public static class FormUti
    {

        /// <summary>
        /// Takes the furthest right and bottom child edge and adds the right and bottom padding;
        /// with no children the result is just that padding. Example: a child at (10,5) sized 30x20
        /// gives 40x25 before padding.
        /// </summary>
        public static Size ControlsSize(this Control control)
        {
            Size res = new Size();

            foreach(Control child in control.Controls)
            {
                int hMin = child.Location.Y + child.Height;
                int wMin = child.Location.X + child.Width;
                res = new Size(Math.Max(res.Width, wMin), Math.Max(res.Height, hMin));
            }
            res = new Size(res.Width + control.Padding.Right, res.Height + control.Padding.Bottom);

            return res;
        }

        public static void Centrate(this Control control, bool x = true, bool y = true)
        {
            Control parent = control.Parent;
            Size controlslSize = ControlsSize(parent);
            // Centring is measured against the children's extent, which includes this control, not
            // against the parent's client size.
            if (x) control.SetLocX((controlslSize.Width - control.Width) / 2);
            if (y) control.SetLocY((controlslSize.Height - control.Height) / 2);
        }
        public static void SetImageFilter(this OpenFileDialog dialog)
        {
            string fileFilters = "";
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
            string Define = string.Empty;
            string sAllImageFile = string.Empty;
            foreach (ImageCodecInfo oInfo in codecs)
            {
                //'--------------Filter 만들기.
                string[] sFilters = { fileFilters, Define, string.Format(strings.FormUti.ImageFileFormat, oInfo.FilenameExtension), "|", oInfo.FilenameExtension };
                // Define is empty on the first pass, so entries are joined by "|" without a
                // leading separator.
                fileFilters = string.Concat(sFilters);

                //'--------------전체 이미지 확장자 만들기
                if (sAllImageFile.Length > 0) sAllImageFile = sAllImageFile + ";";
                sAllImageFile = sAllImageFile + oInfo.FilenameExtension;

                //'----------구분자
                Define = "|";
            }
            if (sAllImageFile.Length > 0)
            {
                // Puts the combined all-images entry ahead of the per-encoder entries.
                string[] arrFilters = { string.Format(strings.FormUti.ImageFileAll, sAllImageFile), "|", sAllImageFile, Define, fileFilters };
                fileFilters = string.Concat(arrFilters);
            }
            // With no encoders, Define stays empty and the filter holds only the all-files entry.
            dialog.Filter = string.Concat(fileFilters, Define, strings.FormUti.FileAll, "(*.*)|*.*");
        }
    }
}
