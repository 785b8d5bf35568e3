/*
 * Holds a trimmed application path; IsValid reports whether a file exists there, and a directory
 * at that path counts as not valid.
 */
using System;
using System.IO;

namespace TeltaZo
{
    public class ExecApplication
    {
        public readonly string Path;

        public ExecApplication(string appPath)
        {
            Path = appPath.Trim();
        }

        public bool IsValid
        {
            get
            {
                if (new FileInfo(Path).Exists)
                    return true;

                return false;
            }
        }
    }
}
