/*
 * Adapts a delegate and an optional run test to WPF's ICommand; parameterless actions are wrapped
 * to ignore the command parameter, and change notification is left to CommandManager.
 */
using System;
using System.Windows.Input;

namespace PribeDex.Interop.StruXml.Revit.ViewModels
{
    /// <summary>
    /// A command made of an action and, optionally, a test whether it can run.
    /// </summary>
    public class CustomCommand : ICommand
    {
        private readonly Func<bool> canExecute;
        private readonly Action<object> execute;

        public CustomCommand(Action execute) : this(null, execute) { }

        /// <summary>
        /// The lambda drops the command parameter, so a bound CommandParameter never reaches this
        /// action.
        /// </summary>
        public CustomCommand(Func<bool> canExecute, Action execute) : this(canExecute, _ => execute()) { }

        public CustomCommand(Action<object> execute) : this(null, execute) { }

        private CustomCommand(Func<bool> canExecute, Action<object> execute)
        {
            this.canExecute = canExecute;
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers hook CommandManager.RequerySuggested, so WPF re-asks CanExecute on its own
            // and nothing here raises the event.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// A command built without a test can always run.
        /// </summary>
        public bool CanExecute(object parameter) => canExecute == null || canExecute();

        public void Execute(object parameter) => execute(parameter);
    }
}
