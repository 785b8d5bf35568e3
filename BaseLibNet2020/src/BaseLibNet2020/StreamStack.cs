/*
 * Resets a by-ref TaskAwaiter for a WebSocketReceiveResult to its default value, so it no longer
 * refers to any task.
 */
namespace BaseLibNet2020
{
    internal sealed class StreamStack
    {
        internal static void SortBookmark(ref System.Runtime.CompilerServices.TaskAwaiter<System.Net.WebSockets.WebSocketReceiveResult> nextColor)
        {
            nextColor = default(System.Runtime.CompilerServices.TaskAwaiter<System.Net.WebSockets.WebSocketReceiveResult>);
        }
    }
}
