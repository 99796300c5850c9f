/*
 * Tests that SimpleTaskThreadPool.WaitForUserWorkItem rethrows the work item's exception to the
 * caller, and returns false when the item is still running after the timeout.
 */
using System;
using System.Threading;
using EvdaZa.Helper;
using Xunit;

namespace EvdaZa.Tests
{
    public class SimpleTaskThreadPoolTests
    {
        [Fact]
        public void WaitForUserWorkItemThrowsTheActionsExceptionAgain()
        {
            Assert.Throws<ArgumentNullException>(() =>
                SimpleTaskThreadPool.WaitForUserWorkItem("test", 20, () => { throw new ArgumentNullException("uri"); }));
        }

        [Fact]
        public void WaitForUserWorkItemReturnsFalseAfterTheTimeout()
        {
            using (var release = new ManualResetEvent(false))
            {
                Assert.False(SimpleTaskThreadPool.WaitForUserWorkItem("test", 1, () => release.WaitOne()));
                // Setting the event releases the work item that is still blocked, so it can finish
                // before the using block disposes the event.
                release.Set();
            }
        }
    }
}
