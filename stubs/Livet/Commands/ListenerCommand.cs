// Stands in for Livet (MVVM for WPF), which the package registry does not serve: only the members this program calls.
using System;
using System.Windows.Input;

namespace Livet.Commands
{
    /// <summary>
    /// A command that hands its parameter to an action.
    /// </summary>
    public class ListenerCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        public ListenerCommand(Action<T> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => this.execute((T)parameter);
    }
}
