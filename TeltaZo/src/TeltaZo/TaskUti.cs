/*
 * Runs an action once on a thread-pool task after a delay, unless the cancellation token is
 * signalled first; the overload without a token never cancels, and the caller gets no task to
 * await.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TeltaZo
{
    public static
    class TaskUti
    {
        public static
        void ExecuteAfter( Action   action,
                           TimeSpan delay,
                           CancellationToken cancellationToken )
        {
            var timeStart = DateTime.Now;

            Task.Run
            (
                ()=>
                {
                    // Elapsed time counts from the call itself, and the loop polls every 500 ms.
                    // So a 1.2 s delay sleeps three times and runs the action after about 1.5 s,
                    // and cancellation can be noticed up to 500 ms late.
                    while( DateTime.Now - timeStart < delay &&
                           ! cancellationToken.IsCancellationRequested )
                    {
                        Thread.Sleep( 500 );
                    }

                    if( ! cancellationToken.IsCancellationRequested )
                    {
                        action();
                    }
            });
        }

        public static 
        void ExecuteAfter( Action action,
                           TimeSpan delay )
        {
            ExecuteAfter( action, delay, CancellationToken.None );
        }
    }
}
