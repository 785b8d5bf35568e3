/*
 * Holds a trimmed icon path; IsValid is true only for an existing file whose extension is exactly
 * ".ico", because string Equals is ordinal and case-sensitive, so ".ICO" fails.
 */
using System;
using System.IO;
using System.Drawing.Drawing2D;

namespace TeltaZo
{
    public class ProgramIcon
    {
        public readonly string IconPath;

        public ProgramIcon(string iconPath)
        {
            IconPath = iconPath.Trim();
        }

        public bool IsValid
        {
            get
            {
                FileInfo fi = new FileInfo(IconPath);

                if(fi.Exists)
                    if (fi.Extension.Equals(".ico".ToLower()))
                        return true;

                return false;
            }
        }
    }
}
