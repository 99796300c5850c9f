using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Ellemex.Framework.MediaLibrary.Helper;

namespace EvdaZa
{
    /// <summary>
    /// Configurable implementation of ICommand;
    /// </summary>
    [ExcludeFromCodeCoverage]

    public sealed class GenericCommand : ICommand
    {
        public Func<Object, Boolean> CanExecuteCallback { get; set; }

        public Action<Object> ExecuteCallback { get; set; }

        public Boolean CanExecute(Object parameter)
        {
            if (CanExecuteCallback == null)
            {
                // With no predicate set, the command can always run.
                return true;
            }

            return CanExecuteCallback(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            // Forwarded to CommandManager, so the command is re-queried on WPF's global requery
            // events and never raises the event itself.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void Execute(Object parameter)
        {
            // Exceptions from the callback are traced and swallowed, so the caller never sees a
            // failure.
            try
            {
                if (ExecuteCallback != null)
                {
                    ExecuteCallback(parameter);
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
        }

        /// <summary>
        /// Gets or sets the type of the playing view model for this command.
        /// This type is used for give visual feedback for this command.
        /// </summary>
        /// <value>The type of the playing view model.</value>
        public Type PlayingViewModelType { get; set; }
    }
}
