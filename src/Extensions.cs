using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace EvdaZa.Extensions
{
    /// <summary>
    /// Provides extension methods to search the element trees.
    /// </summary>
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Finds the first T that the predicate accepts, from the item itself upwards through the
        /// visual parents (logical parents for non-visual nodes).
        /// </summary>
        /// <param name="item">The item to start with.</param>
        /// <param name="stopAt">The ancestor at which the search ends without a result.</param>
        /// <param name="predicate">The condition the ancestor must meet.</param>
        /// <returns>Returns the ancestor found or null.</returns>
        public static T TryFindAncestor<T>(this DependencyObject item, DependencyObject stopAt, Func<T, Boolean> predicate)
            where T : DependencyObject
        {
            while (item != null && item != stopAt)
            {
                T candidate = item as T;
                if (candidate != null && predicate(candidate))
                    return candidate;

                item = item is Visual ? VisualTreeHelper.GetParent(item) : LogicalTreeHelper.GetParent(item);
            }
            return null;
        }

        /// <summary>
        /// Finds the first visual descendant of type T that the predicate accepts, each child
        /// checked before its own children.
        /// </summary>
        /// <param name="item">The item whose descendants are searched.</param>
        /// <param name="predicate">The condition the descendant must meet.</param>
        /// <returns>Returns the descendant found or null.</returns>
        internal static T TryFindDescendant<T>(this DependencyObject item, Func<T, Boolean> predicate)
            where T : DependencyObject
        {
            for (Int32 i = 0; i < VisualTreeHelper.GetChildrenCount(item); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(item, i);
                T candidate = child as T;
                if (candidate == null || !predicate(candidate))
                    candidate = child.TryFindDescendant(predicate);
                if (candidate != null)
                    return candidate;
            }
            return null;
        }
    }

    /// <summary>
    /// Provides extension methods for windows.
    /// </summary>
    public static class WindowExtensions
    {
        /// <summary>
        /// Enables or disables the mouse and keyboard input of the window's native handle.
        /// </summary>
        /// <param name="window">The window to enable or disable.</param>
        /// <param name="enable">True to enable the window, false to disable it.</param>
        public static void EnableWindow(this Window window, Boolean enable)
        {
            if (window == null)
                throw new ArgumentNullException("window");

            NativeMethods.EnableWindow(new WindowInteropHelper(window).Handle, enable);
        }
    }
}
