using System;
using EvdaZa.Diagnostics;
using System.Windows;

namespace EvdaZa
{
    /// <summary>
    /// Provides utility methods for various extensions for Drag and Drop operations.
    /// </summary>
    public static class DragDropExtensions
    {
        /// <summary>
        /// Check whether the flags contains the DragDropOrientation.
        /// </summary>
        /// <param name="self">This value instance as DragDropOrientation enum.</param>
        /// <param name="orientation">Orientation to check.</param>
        /// <returns>Returns true when a enum value has the flags.</returns>
        public static Boolean IsOrientationSet(this DragDropOrientations self, DragDropOrientations orientation)
        {
            // True only when every bit of the given orientation is set, so a combined value must
            // match completely.
            return ((self & orientation) == orientation);
        }

        /// <summary>
        /// Determine whether a drag source exists within the scope of current application.
        /// </summary>
        /// <param name="e">Drag event parameter to check.</param>
        /// <returns>Returns true, when the drag and drop is internal.</returns>
        public static Boolean IsDragSourceInternal(this DragEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            // Internal drags are recognised by data stored under the DragDropHelper type as its
            // format.
            return e.Data != null && e.Data.GetDataPresent(typeof(DragDropHelper));
        }

    }
}
