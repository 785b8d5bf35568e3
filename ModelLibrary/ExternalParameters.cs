using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using UtilityLibrary.Tipi;

namespace ModelLibrary
{
    public partial class Model
    {
        /// <summary>
        /// Parameters of the solver's command line for this run; null when none was given.
        /// </summary>
        public ExternalParameters externalParameters;
    }

    /// <summary>
    /// What the solver's command line asks besides the run: the file the displacements of the
    /// control points are written to, step by step.
    /// </summary>
    public class ExternalParameters
    {
        public string fileResponseDisplTime;
        public List<ControlPointData> controlPoints;

        /// <summary>
        /// Appends the line of one step: analysis, combination, step, time (load factor) and the
        /// displacement of each control point along its direction.
        /// </summary>
        public void WriteStep(int analysisKey, int combination, int step, double time, Func<ControlPointData, Vector3> displacement)
        {
            var values = new List<string> { analysisKey.ToString(), combination.ToString(), step.ToString(), time.ToString(CultureInfo.InvariantCulture) };
            values.AddRange(controlPoints.Select(cp => cp.Component(displacement(cp)).ToString(CultureInfo.InvariantCulture)));
            File.AppendAllText(fileResponseDisplTime, string.Join(";", values) + Environment.NewLine);
        }
    }

    /// <summary>
    /// A control point of the command line: the model point and the direction of the
    /// displacement written ("key,direction", direction X, Y or Z).
    /// </summary>
    public class ControlPointData
    {
        public int ModelPointKey;
        public DirectionEnum Direction;

        public ControlPointData(string[] fields)
        {
            ModelPointKey = int.Parse(fields[0].Trim());
            Direction = (DirectionEnum)Enum.Parse(typeof(DirectionEnum), fields[1].Trim(), true);
        }

        public double Component(Vector3 u)
        {
            return Direction == DirectionEnum.X ? u.X : Direction == DirectionEnum.Y ? u.Y : u.Z;
        }
    }
}
