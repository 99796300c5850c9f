using System;
using System.Globalization;

namespace EvdaZa.Diagnostics
{
    /// <summary>
    /// Writes named marks with their time to the trace listeners.
    /// </summary>
    public static class Trace
    {
        /// <summary>
        /// Writes the named mark with the current time to System.Diagnostics.Trace.
        /// </summary>
        /// <param name="mark">The name of the mark.</param>
        public static void SetMark(String mark)
        {
            System.Diagnostics.Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "{0:O} {1}", DateTime.Now, mark));
        }
    }
}
