namespace CalneDor.Controls.Mvvm
{
    using System;
    using System.Windows.Input;

    using CalneDor.Core;

    /// <summary>
    ///     Delegate command which calls passed delegates from <see cref = "ICommand.Execute" /> and
    ///     <see cref = "ICommand.CanExecute" /> methods.
    /// </summary>
    public class DelegateCommand : DelegateCommandBase
    {
        /// <summary>
        ///     Can execute delegate.
        /// </summary>
        private readonly Func<bool> m_canExecute;

        /// <summary>
        ///     Delegate execute delegate.
        /// </summary>
        private readonly Action m_execute;

        /// <summary>
        ///     Creates new instance of <see cref = "DelegateCommand" /> class.
        /// </summary>
        public DelegateCommand(Action execute, Func<bool> canExecute = null)
        {
            // A null execute delegate is rejected here, so Execute never has to test for it.
            Checks.CheckNotNull(execute);

            m_execute = execute;
            // A null canExecute is kept as is and means the command is always enabled.
            m_canExecute = canExecute;
        }

        /// <summary>
        ///     Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <returns>
        ///     true if this command can be executed; otherwise, false.
        /// </returns>
        public override Boolean CanExecute(Object parameter)
        {
            // With no predicate the command reports true, so bound controls stay enabled.
            return m_canExecute == null ? true : m_canExecute();
        }

        /// <summary>
        ///     Defines the method to be called when the command is invoked.
        /// </summary>
        public override void Execute(Object parameter)
        {
            // The parameter is ignored; this form of the command never reads it.
            m_execute();
        }
    }

    /// <summary>
    ///     Generic version of <see cref = "DelegateCommand" /> class.
    /// </summary>
    public class DelegateCommand<T> : DelegateCommandBase
    {
        /// <summary>
        ///     Can execute delegate.
        /// </summary>
        private readonly Predicate<T> m_canExecute;

        /// <summary>
        ///     Execute delegate.
        /// </summary>
        private readonly Action<T> m_execute;

        /// <summary>
        ///     Creates new instance of <see cref = "DelegateCommand{T}" /> class.
        /// </summary>
        public DelegateCommand(Action<T> execute, Predicate<T> canExecute = null)
        {
            // A null execute delegate is rejected here, so Execute never has to test for it.
            Checks.CheckNotNull(execute);

            m_execute = execute;
            m_canExecute = canExecute;
        }

        /// <summary>
        ///     Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <returns>
        ///     true if this command can be executed; otherwise, false.
        /// </returns>
        public override Boolean CanExecute(Object parameter)
        {
            // The parameter is cast to T without a check, so a value of another type throws
            // InvalidCastException. A null parameter also throws when T is a non-nullable value
            // type.
            return m_canExecute == null ? true : m_canExecute((T) parameter);
        }

        /// <summary>
        ///     Defines the method to be called when the command is invoked.
        /// </summary>
        public override void Execute(Object parameter)
        {
            // The same unchecked cast applies as in CanExecute, so a wrong parameter type fails
            // here as well.
            m_execute((T) parameter);
        }
    }
}
