namespace TORBEBEX.LayoutRootModule.ViewModels.Commands
{
    using ApplicationLogger;
    using TORBEBEX.LayoutRootModule.Services;
    using ServiceStack.Text;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    /// <summary>
    ///  Class BaseCommand.
    /// </summary>
    public abstract class BaseCommand : ICommand
    {
        #region - Public settings -
        /// <summary>
        ///  Credential service
        /// </summary>
        protected readonly ICredentialService _service;
        #endregion // - Public settings - End

        #region [  SECTION: Constructors  ]
        /// <summary>
        ///   Initializes a new instance of the <see cref="BaseCommand"/> class.
        /// </summary>
        protected BaseCommand(ICredentialService service)
        {
            TorbebexLogger.GetLogger.Debug("Method: BaseCommand - Started");

            _service = service;

            TorbebexLogger.GetLogger.Debug("Method: BaseCommand - Finished");
        }
        #endregion // [  SECTION: Constructors -End  ]

        #region [  SECTION: Protected Method  ]
        /// <summary>
        ///  Convert IList for as a first parameter
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        protected IList<T> ConvertListEntities<T>(object param)
        {
            TorbebexLogger.GetLogger.Debug("Method: ConvertListEntities - Started");
            TorbebexLogger.GetLogger.Trace("Method: ConvertListEntities - Parameters {0}", param.Dump());

            // Any non-list argument yields null, and Cast throws InvalidCastException if an
            // element is not a T.
            if (param is System.Collections.IList)
                return (param as System.Collections.IList).Cast<T>().ToList();
            // The list branch returns before this line, so Finished is logged only on the null
            // path.
            TorbebexLogger.GetLogger.Debug("Method: ConvertListEntities - Finished");

            return (null);
        }
        #endregion // [  SECTION: Protected Method -End  ]

        #region [  SECTION: ICommand - Members  ]
        // Define the CanExecute method as default properties

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.</param>
        /// <returns>true if this command can be executed; otherwise, false.</returns>
        public bool CanExecute(object parameter)
        {
            TorbebexLogger.GetLogger.Debug("Method: CanExecute - Started/Finished");
            // Always true: every derived command can run, whatever its parameter.
            return (true);
        } // End CanExecute()

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add {
                     // Delegates to CommandManager, which holds handlers weakly, so a subscriber
                     // must keep its own reference alive to go on receiving requery notifications.
                     CommandManager.RequerySuggested += value;
            }
            remove {
                        CommandManager.RequerySuggested -= value;
            }
        } // End CanExecuteChanged

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
        public virtual void Execute(object parameter)
        {
            // Does nothing by default; derived commands override this to act.
            TorbebexLogger.GetLogger.Debug("Method: Execute - Started/Finished");
        } // End Execute()
        #endregion // [  SECTION: ICommand - Members - End  ]
    } // End Class BaseCommand : ICommand - End
}
