using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using Objects.ComputationalElements;

namespace AdapticIO
{
    /// <summary>
    /// Recovery of a model from the input files (.dat) written for the external solver.
    /// </summary>
    public class Helper
    {
        /// <summary>
        /// Reads the nodes section of the input files in the solver's folder of the model (at
        /// most maxFiles of them, in name order): each node takes the coordinates written there
        /// (a node missing from the model is added) and its computational node the restraints.
        /// </summary>
        public void ReadFileDatPartition(Model model, string userFilePathAndName, int maxFiles)
        {
            string dir = OutputManager.ResultsDirectory(userFilePathAndName);
            if (!Directory.Exists(dir))
                return;
            Collections c = model.Collections;
            foreach (string file in Directory.GetFiles(dir, "*.dat").OrderBy(f => f).Take(maxFiles))
            {
                string section = "";
                foreach (string line in File.ReadLines(file))
                {
                    string[] v = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (v.Length == 0)
                        continue;
                    if (v[0].StartsWith("#"))
                    {
                        section = v[0];
                        continue;
                    }
                    if (section != "#nodes" || v.Length < 4)
                        continue;
                    int key = int.Parse(v[0], InputManager3.inv);
                    var p = new Vector3(float.Parse(v[1], InputManager3.inv), float.Parse(v[2], InputManager3.inv), float.Parse(v[3], InputManager3.inv));
                    Node node = c.Nodes.Get(key);
                    if (node == null)
                        c.Nodes.Insert(new Node(key, p));
                    else
                        node.Point = p;
                    NodeC nc = c.NodeC.Get(key);
                    if (nc != null && v.Length >= 10)
                        nc.Restrained = v.Skip(4).Take(6).Select(r => r == "1").ToArray();
                }
            }
            model.IsModified = true;
        }
    }
}
