using System;
using System.Linq;
using System.Reflection;

namespace Examples
{
    /// <summary>Runs the example of one part: Examples.exe &lt;part&gt; [arguments]. Each part's file is a
    /// static class Examples.&lt;Part&gt;Example with a method Run(string[] args).</summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            var parts = typeof(Program).Assembly.GetTypes()
                .Where(t => t.Namespace == "Examples" && t.GetMethod("Run", BindingFlags.Public | BindingFlags.Static) != null)
                .ToDictionary(t => t.Name.EndsWith("Example") ? t.Name.Substring(0, t.Name.Length - 7) : t.Name, StringComparer.OrdinalIgnoreCase);
            if (args.Length == 0 || !parts.TryGetValue(args[0], out Type part))
            {
                Console.WriteLine("usage: Examples.exe <part> [arguments]; parts: " + string.Join(", ", parts.Keys.OrderBy(k => k)));
                return 1;
            }
            part.GetMethod("Run").Invoke(null, new object[] { args.Skip(1).ToArray() });
            return 0;
        }
    }
}
