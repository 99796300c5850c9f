// Stand-in for the outside helper Ellemex.Framework.MediaLibrary.Helper.MHStackTrace, which can't be
// had: only the members that EvdaZa calls, writing the exception to System.Diagnostics.Trace.
using System;

namespace Ellemex.Framework.MediaLibrary.Helper
{
    /// <summary>
    /// Traces exceptions with their stack traces.
    /// </summary>
    public sealed class MHStackTrace
    {
        private static readonly MHStackTrace instance = new MHStackTrace();

        private MHStackTrace()
        {
        }

        public static MHStackTrace Instance
        {
            get { return instance; }
        }

        public void Trace(Exception exception)
        {
            // Exception.ToString() holds the type, the message and the stack trace.
            System.Diagnostics.Trace.TraceError(exception.ToString());
        }
    }
}
