using System.Collections.Generic;
using System.Threading;

namespace WindowsHistra.WindowTask
{
    /// <summary>
    /// The worker threads the wait windows have started.
    /// </summary>
    public static class WindowWaitTaskOperations
    {
        public static List<Thread> Threads = new List<Thread>();
    }
}
