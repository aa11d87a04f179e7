namespace CalneDor.Controls.Mvvm
{
    using System;
    using System.Windows.Input;

    /// <summary>
    ///     Abstract class which represents command which delegates invoking <see cref = "ICommand.Execute" />
    ///     and <see cref = "ICommand.CanExecute" /> methods to another objects.
    /// </summary>
    public abstract class DelegateCommandBase : ICommand
    {
        /// <summary>
        ///     Implements <see cref = "ICommand.CanExecuteChanged" />.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Handlers are forwarded to CommandManager.RequerySuggested, so WPF decides when
            // CanExecute is queried again. CommandManager holds these handlers weakly, so a
            // subscriber must keep its own reference to the delegate.
            add { CommandManager.RequerySuggested += value; }
            // Removal must pass the same delegate instance that was added, or the handler stays
            // attached.
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        ///     Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <returns>
        ///     true if this command can be executed; otherwise, false.
        /// </returns>
        public abstract Boolean CanExecute(Object parameter);

        /// <summary>
        ///     Defines the method to be called when the command is invoked.
        /// </summary>
        public abstract void Execute(Object parameter);
    }
}
