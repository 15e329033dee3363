/*
 * Supplies the shared base for this module's WPF commands. Each command holds the scan-methods
 * service given at construction, reports whether it may run, and ties CanExecuteChanged to the WPF
 * command manager. Derived commands override Execute and use ConvertListEntities to turn a bound
 * selection into a typed list.
 */
namespace TORBEBEX.OptionsScanningMethodsModule.ViewModels.Commands
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    using TORBEBEX.ApplicationLogger;
    using ServiceStack.Text;
    using Services;

    public abstract class BaseCommand : ICommand
    {
        #region Private-Fields

        /// <summary>
        /// Set once in the constructor; derived Execute methods check it for null before using it.
        /// </summary>
        protected readonly IOptionsScanMethodsService _service;

        #endregion

        #region Constructors

        protected BaseCommand(IOptionsScanMethodsService service)
        {
            TorbebexLogger.GetLogger.Debug("Method: BaseCommand - Started");
            TorbebexLogger.GetLogger.Debug("Method: BaseCommand - Parameter {0}", TypeSerializer.Dump(service));

            _service = service;
            CanExecuteCommand = true;

            TorbebexLogger.GetLogger.Debug("Method: BaseCommand - Finished");
        }

        #endregion

        #region Properties

        public bool CanExecuteCommand { get; set; }

        #endregion

        #region CommandMethods

        /// <summary>
        /// The parameter is ignored; the answer is just CanExecuteCommand, which is true from
        /// construction.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return CanExecuteCommand;
        }

        protected IList<T> ConvertListEntities<T>(object param)
        {
            TorbebexLogger.GetLogger.Debug("Method: ConvertListEntities - Started");
            TorbebexLogger.GetLogger.Debug("Method: ConvertListEntities - Parameter {0}", TypeSerializer.Dump(param));

            // Input that is not a list falls through to a null result. For list input, Cast<T>
            // throws InvalidCastException if any element is not a T, and ToList builds a new list,
            // so changes to the result do not touch the source.
            if (param is IList)
            {
                return (param as IList).Cast<T>().ToList();
            }

            TorbebexLogger.GetLogger.Warn("Method: ConvertListEntities - Return NULL");
            return null;
        }

        #endregion

        #region Commands.Implementations

        public virtual void Execute(object parameter)
        {
        }

        /// <summary>
        /// Handlers are attached to CommandManager.RequerySuggested, so WPF re-queries CanExecute
        /// on its own triggers, such as focus or input changes, rather than when CanExecuteCommand
        /// changes.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        #endregion
    }
}
