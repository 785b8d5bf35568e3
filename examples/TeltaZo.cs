using System;
using TeltaZo;

namespace Examples
{
    public static class TeltaZoExample
    {
        public class Point3
        {
            [Serialize("X")] public double x;
            [Serialize("Y")] public double y;
        }

        /// <summary>Writes a point as JSON, reads it back and evaluates an expression on its fields.</summary>
        public static void Run(string[] args)
        {
            string json = SerializeJSonWriter.WriteToString(new Point3 { x = 3, y = 4 });
            Console.WriteLine(json);
            var p = SerializeJSonReader.ReadFromString<Point3>(json);
            var e = new ExpressionEvaluation("sqrt([x]*[x]+[y]*[y])");
            e.SetField("x", p.x);
            e.SetField("y", p.y);
            Console.WriteLine("length = " + e.Evaluate());
        }
    }
}
