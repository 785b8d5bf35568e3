/*
 * Reduces each given path to its file name with its extension, keeping input order and duplicates,
 * and exposes the results as the List array.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TeltaZo
{
    public class OpenWithList
    {
        public readonly string[] List;

        public OpenWithList(string[] openWithPaths)
        {
            List<string> cutlist = new List<string>();
            FileInfo fiExe;

            foreach(var p in openWithPaths)
            {
                fiExe = new FileInfo(p);                
                cutlist.Add(fiExe.Name);
            }

            List = cutlist.ToArray();
        }
    }
}
