using System;
using System.Windows;
using System.Windows.Input;

namespace EvdaZa
{
    /// <summary>
    /// Provides helper methods for the keyboard focus in WPF.
    /// </summary>
    public static class FocusHelper
    {
        /// <summary>
        /// Determines whether the current element with the keyboard focus in WPF is valid.
        /// </summary>
        public static Boolean IsKeyboardFocusValid
        {
            get
            {
                var fe = Keyboard.FocusedElement as FrameworkElement;
                // The main window itself, or an element that is unloaded or hidden, does not count
                // as valid focus.
                return fe != null
                    && fe != Application.Current.MainWindow
                    && fe.IsLoaded
                    && fe.IsVisible;
            }
        }
    }
}
