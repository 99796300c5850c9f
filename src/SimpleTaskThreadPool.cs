using System;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace EvdaZa.Helper
{
    /// <summary>
    /// Runs work items on the thread pool and waits for them for a limited time.
    /// </summary>
    public static class SimpleTaskThreadPool
    {
        /// <summary>
        /// Runs the action on a thread-pool thread and waits for it at most the given number of
        /// seconds. An exception thrown by the action is thrown again to the caller.
        /// </summary>
        /// <param name="name">The name under which a time-out is traced.</param>
        /// <param name="timeout">The time to wait, in seconds.</param>
        /// <param name="action">The action to run.</param>
        /// <returns>Returns true when the action finished in time.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static Boolean WaitForUserWorkItem(String name, Int32 timeout, Action action)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            Exception error = null;
            // Not disposed on a time-out, as the action may still set it afterwards.
            var finished = new ManualResetEvent(false);
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    error = e;
                }
                finished.Set();
            });

            if (!finished.WaitOne(TimeSpan.FromSeconds(timeout)))
            {
                System.Diagnostics.Trace.TraceWarning("{0}: no result within {1} s", name, timeout);
                return false;
            }
            finished.Close();

            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            return true;
        }
    }
}
