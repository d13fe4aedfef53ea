/*
 * Awaits a task but gives up with a TimeoutException once the given number of milliseconds passes
 * first.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace OCSWrapperClient
{
    public static class ExtensionMethods
    {
        public static async Task<TResult> TimeoutAfterAsync<TResult>(this Task<TResult> task, int timeout)
        {
            using (var cts = new CancellationTokenSource())
            {
                if (task == await Task.WhenAny(task, Task.Delay(timeout, cts.Token)))
                {
                    cts.Cancel();
                    return await task;  // Very important in order to propagate exceptions
                }
                else
                {
                    // The original task is not cancelled here; it keeps running unobserved.
                    throw new System.TimeoutException("The operation has timed out.");
                }
            }
        }
    }
   
}
