namespace CalneDor.Controls.Mvvm
{
    using System.Windows.Input;

    /// <summary>
    ///     Contains methods for MVVM stuff.
    /// </summary>
    public static class MvvmUtils
    {
        /// <summary>
        ///     Creates new instance of <see cref = "CommandBinding" /> using passed <see cref = "DelegateCommandBase" /> as execute
        ///     and canExecute handlers.
        /// </summary>
        /// <param name = "uiCommand"><see cref = "RoutedUICommand" /> to bind to.</param>
        /// <param name = "command"><see cref = "DelegateCommandBase" /> used as execute handlers.</param>
        /// <returns>New instance of <see cref = "CommandBinding" />.</returns>
        public static CommandBinding BindCommand(RoutedUICommand uiCommand, DelegateCommandBase command)
        {
            // The DelegateCommandBase is captured by both handlers. The routed command's parameter
            // is passed straight through to it.
            return new CommandBinding(uiCommand, (sender, e) => command.Execute(e.Parameter), (sender, e) => e.CanExecute = command.CanExecute(e.Parameter));
        }
    }
}
