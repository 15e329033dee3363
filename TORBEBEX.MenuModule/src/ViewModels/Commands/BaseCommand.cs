using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using TORBEBEX.ApplicationLogger;
using Microsoft.Practices.Prism.Mvvm;

namespace TORBEBEX.MenuModule.ViewModels.Commands
{
    /// <summary>
    /// Abstract class "Command" using to make abstract command class
    /// </summary>
    public abstract class BaseCommand : ICommand
    {
        #region constructors
        /// <summary>
        /// Constructor of a class
        /// </summary>
        protected BaseCommand()
        {
            // Every command starts enabled; subclasses switch CanExecuteCommand off through events
            // or in Execute.
            TorbebexLogger.GetLogger.Debug("Method: BaseCommand - Started");
            CanExecuteCommand = true;
            TorbebexLogger.GetLogger.Debug("Method: BaseCommand - Finished");
        }
        #endregion

        /// <summary>
        ///  Convert ILits to Ilist
        /// </summary>
        /// <param name="param">Type param required data to convert</param>
        /// <typeparam name="T">Type param required convert to this type </typeparam>
        protected IList<T> ConvertListEntities<T>(object param)
        {
            TorbebexLogger.GetLogger.Debug("Method: ConvertListEntities - Started");
            // Returns null, not an empty list, when param is null or not an IList. Each element is
            // cast to T, so an element of another type throws InvalidCastException. The result is
            // a new list, separate from param.
            if (param is IList)
            {
                return (param as IList).Cast<T>().ToList();
            }
            TorbebexLogger.GetLogger.Debug("Method: ConvertListEntities - Finished");
            return null;
        }

        #region properities

        /// <summary>
        /// Get and set bool data (true or flase) that show if possibility to execute command
        /// </summary>
        public bool CanExecuteCommand { get; set; } 
        #endregion
        # region ICommand members

        /// <summary>
        ///  Method required to proper work class Implements ICommand
        /// </summary>
        /// <param name="parameter">The data used by the command</param>
        public bool CanExecute(object parameter)
        {
            TorbebexLogger.GetLogger.Debug("Method: CanExecute - Started");
            // The parameter is ignored; only CanExecuteCommand decides.
            return CanExecuteCommand;

        }

        /// <summary>
        ///  Virtual method for right work class ICommand that execute command
        /// </summary>
        /// <param name="parameter">The data used by the command</param>
        public virtual void Execute(object parameter)
        {
            // Does nothing beyond logging; subclasses override it to do the command's work.
            TorbebexLogger.GetLogger.Debug("Method: Execute - Started");
            TorbebexLogger.GetLogger.Debug("Method: Execute - Finished");
        }

        /// <summary>
        ///  Method required to integration from a specific command manager, that measures when it is possible to execute command
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Setting CanExecuteCommand raises no event. WPF re-queries CanExecute only when
            // CommandManager.RequerySuggested fires, for example after input or
            // InvalidateRequerySuggested.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
        #endregion
    }
}
