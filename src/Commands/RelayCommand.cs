/*
 * Wraps an action and an optional predicate as a WPF ICommand. Bound controls learn of a change in
 * enabled state only when the owner calls RaiseCanExecuteChanged.
 */
using System;
using System.Windows.Input;

namespace swiss.norrivio.swissqrcodereader.Commands
{
    /// <summary>
    /// Command from an execute action and an optional can-execute predicate.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public event EventHandler CanExecuteChanged;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// Without a predicate the command counts as always executable.
        /// </summary>
        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(parameter);

        public void Execute(object parameter) => _execute(parameter);

        /// <summary>
        /// Nothing raises this automatically, so the owner must call it after any change its
        /// predicate reads.
        /// </summary>
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
