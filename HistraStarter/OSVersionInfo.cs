using System;

namespace HistraStarter
{
    public static class OSVersionInfo
    {
        /// <summary>True for a 32-bit process running on a 64-bit Windows (under WOW64).</summary>
        public static bool Is32BitProcessOn64BitProcessor()
        {
            return !Environment.Is64BitProcess && Environment.Is64BitOperatingSystem;
        }
    }
}
