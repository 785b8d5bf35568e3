/*
 * Takes a Monitor lock on an object in one-second attempts and, between attempts, looks for a
 * deadlock cycle using static registries shared by all instances under sync. waits and
 * waitingThreads record who waits for what, heldLocks records what each thread holds, and owners
 * records the owning thread and re-entry count per object. The constructor registers the wait,
 * loops until Monitor.TryEnter succeeds, records ownership in SetLocked, and drops the wait
 * entries in its finally block. Dispose removes the ownership records and exits the monitor, so it
 * must run on the thread that took the lock, because the registries are keyed by the current
 * thread id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace TeltaZo
{
    public class Lock : IDisposable
    {
        private class LockRequest
        {
            internal int threadId;
            internal object target;
            internal string stackTrace;
        }

        private class LockOwner
        {
            internal int threadId;
            internal int count;
        }

        static object sync = new object();
        static Dictionary<int, List<LockRequest>> heldLocks = new Dictionary<int, List<LockRequest>>();
        static Dictionary<object, LockOwner> owners = new Dictionary<object, LockOwner>();
        static Dictionary<object, List<int>> waitingThreads = new Dictionary<object, List<int>>();
        static Dictionary<int, LockRequest> waits = new Dictionary<int, LockRequest>();
        static CancellationTokenSource cancellation;
        const int WaitTimeout = 1000;
        object lockedObject;
        string mutexName;
        Mutex mutex;

        public Lock(object o, TimeSpan timeout)
        {
            if (o == null) throw new Exception("Object to lock is null.");
            try
            {
                var d = new LockRequest() { target = o, stackTrace = Environment.StackTrace, threadId = Thread.CurrentThread.ManagedThreadId } ;
                var start = DateTime.UtcNow;
                lock (sync)
                {
                    if (!waitingThreads.ContainsKey(o))
                        waitingThreads[o] = new List<int>();

                    waitingThreads[o].Add(Thread.CurrentThread.ManagedThreadId);

                    waits[Thread.CurrentThread.ManagedThreadId] = d;
                }

                while (true)
                {
                    // Each failed attempt runs the deadlock check, which may throw. A negative
                    // timeout waits indefinitely. With the default 60 seconds, TimeoutException
                    // comes after about 60 failed attempts, since elapsed time is checked only
                    // between attempts.
                    if (!Monitor.TryEnter(o, WaitTimeout))
                    {
                        CheckDeadlock(o);
                        if (timeout >= TimeSpan.Zero && DateTime.UtcNow - start >= timeout)
                            throw new TimeoutException("Timed out waiting for lock.");
                        continue;
                    }

                    SetLocked(d);

                    break;
                }
            }
            finally
            {
                // Runs on success, timeout or deadlock, so a thread never stays listed as waiting;
                // an object's list is removed once it is empty.
                lock (sync)
                {
                    var t = waits.Remove(Thread.CurrentThread.ManagedThreadId);

                    if (waitingThreads.ContainsKey(o))
                    {
                        var tt = waitingThreads[o].Remove(Thread.CurrentThread.ManagedThreadId);
                        if (waitingThreads[o].Count == 0)
                        {
                            var a = waitingThreads.Remove(o);
                        }
                    }
                }
            }
        }

        public Lock(object o) : this(o, TimeSpan.FromSeconds(60))
        {
        }

        /// <summary>
        /// Marked obsolete as an error, so these constructors cannot be compiled against. The name
        /// goes through StringUti.ToFilename, loses its dots, and gets the Global\ prefix for a
        /// named system mutex.
        /// </summary>
        [Obsolete("Use Mutex instead", true)]
        public Lock(string name) : this(name, TimeSpan.FromMinutes(5))
        {
        }

        [Obsolete("Use Mutex instead", true)]
        public Lock(string name, TimeSpan timeout)
        {

            name = @"Global\" + StringUti.ToFilename(name).Replace(".", "");
            SetName(name);

            mutex = new Mutex(false, name);

            var r = mutex.WaitOne(timeout);
        }

        /// <summary>
        /// Removes the bookkeeping before Monitor.Exit. Any exception, such as exiting from a
        /// thread that does not own the monitor, is swallowed.
        /// </summary>
        public void Dispose()
        {
            ReleaseLocked();
            try
            {
                if (lockedObject != null)
                {
                    Monitor.Exit(lockedObject);
                    lockedObject = null;
                }

                if (mutex != null)
                {
                    mutex.Close();
                    mutex = null;
                }
            }
            catch { }
        }

        /// <summary>
        /// Example: this thread holds X and waits for Y; Y's owner is thread B, whose pending
        /// request targets X, which this thread holds, so every stack is logged and an exception is
        /// thrown. Otherwise the walk moves to the object B waits for and repeats. visited ends
        /// walks that loop without reaching this thread, and a thread holding nothing cannot close
        /// a cycle.
        /// </summary>
        void CheckDeadlock(object target)
        {
            List<LockRequest> held;
            List<string> stacks;
            LockOwner owner;
            StringBuilder report = null;
            int stackIndex = 0;

            lock (sync)
            {
                held = ReflectUti.GetOrDefault(heldLocks, Thread.CurrentThread.ManagedThreadId);
                if (held == null) return;

                stacks = null;
                var visited = new HashSet<object>();

                while (target != null)
                {
                    if (!visited.Add(target)) return;
                    owner = ReflectUti.GetOrDefault(owners, target);
                    if (owner == null) return;

                    var ownerRequest = ReflectUti.GetOrDefault(waits, owner.threadId);
                    if (ownerRequest == null) return;

                    if (stacks == null)
                        stacks = new List<string>();

                    stacks.Add(ownerRequest.stackTrace);

                    if (held.Any(x => x.target == ownerRequest.target))
                    {
                        stackIndex = 0;
                        report = new StringBuilder();

                        var builder = report.AppendLine("Deadlock detected:");
                        AppendStack(Environment.StackTrace);

                        foreach (var tt in stacks)
                        {
                            AppendStack(tt);
                        }

                        Debug.Error(report.ToString());

                        throw new Exception("Deadlock detected");
                    }

                    target = ownerRequest.target;
                }

                if (stacks == null) return;

                stacks.Clear();
            }

            void AppendStack(string stack)
            {
                var builder = report.AppendLine(string.Format("Stack {0}:", ++stackIndex));

                string[] r = StringUti.ToLines(stack, true);
                for (int i = 0; i < r.Length; i++)
                {
                    string s = r[i];
                    var builder2 = report.AppendLine("\t" + s);
                }
            }
        }

        /// <summary>
        /// Re-entry by the same thread adds another heldLocks entry and raises the count; the owner
        /// thread id is set only on the first acquisition.
        /// </summary>
        void SetLocked(LockRequest request)
        {
            lock (sync)
            {
                if (!heldLocks.ContainsKey(Thread.CurrentThread.ManagedThreadId))
                    heldLocks[Thread.CurrentThread.ManagedThreadId] = new List<LockRequest>();

                heldLocks[Thread.CurrentThread.ManagedThreadId].Add(request);

                if (!owners.ContainsKey(request.target))
                    owners[request.target] = new LockOwner() { threadId = Thread.CurrentThread.ManagedThreadId, count = 0 };

                owners[request.target].count++;
            }

            lockedObject = request.target;
        }

        void SetName(string name)
        {
            mutexName = name;
        }

        /// <summary>
        /// Mirrors SetLocked: it removes the most recent matching held entry and decrements the
        /// owner count, and each dictionary entry is dropped once it is empty.
        /// </summary>
        void ReleaseLocked()
        {
            if (lockedObject != null)
            {
                lock (sync)
                {
                    var r = ReflectUti.GetOrDefault(heldLocks, Thread.CurrentThread.ManagedThreadId);
                    if (r != null)
                    {
                        var d = r.LastOrDefault(x => x.target == lockedObject);
                        if (d != null)
                        {
                            var j = r.Remove(d);
                        }

                        if (r.Count == 0)
                        {
                            var e = heldLocks.Remove(Thread.CurrentThread.ManagedThreadId);
                        }
                    }

                    var t = ReflectUti.GetOrDefault(owners, lockedObject);
                    if (t != null)
                    {
                        t.count--;
                        if (t.count == 0)
                        {
                            var a = owners.Remove(lockedObject);
                        }
                    }
                }
            }
        }
    }
}
