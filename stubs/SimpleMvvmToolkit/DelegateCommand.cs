// Stands in for SimpleMvvmToolkit's DelegateCommand and DelegateCommand<T> (the library is not
// served here). Written from the callers: new DelegateCommand(Action), new DelegateCommand<Window>(Action<Window>),
// bound to buttons as ICommand. No caller gives a can-execute test, so the command can always run.
using System;
using System.Windows.Input;

namespace SimpleMvvmToolkit
{
    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action execute) : base(parameter => execute())
        {
        }
    }

    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        public DelegateCommand(Action<T> execute)
        {
            this.execute = execute;
        }

        event EventHandler ICommand.CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute((T)parameter);
        }
    }
}
