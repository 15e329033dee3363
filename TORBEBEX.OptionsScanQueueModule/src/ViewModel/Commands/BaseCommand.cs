/*
 * Base for this module's commands: CanExecute returns the settable CanExecuteCommand flag, true by
 * default, and Execute does nothing unless overridden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace TORBEBEX.OptionsScanQueueModule.ViewModel.Commands
{
    public abstract class BaseCommand : ICommand
    {
        protected BaseCommand()
        {
            CanExecuteCommand = true;
        }

        /// <summary>
        /// Returns null when param is not an IList; Cast throws if an item isn't a T.
        /// </summary>
        protected IList<T> ConvertListEntities<T>(object param)
        {
            if (param is IList)
            {
                return (param as IList).Cast<T>().ToList();
            }

            return null;
        }

        public bool CanExecuteCommand { get; set; }

        public bool CanExecute(object parameter)
        {
            return CanExecuteCommand;
        }

        public virtual void Execute(object parameter) { }

        /// <summary>
        /// Forwards to CommandManager.RequerySuggested, so a change to CanExecuteCommand is picked
        /// up only when WPF next requeries.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
