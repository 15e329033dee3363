namespace TORBEBEX.LayoutRootModule.ViewModels.Commands
{
    #region using
    using ApplicationLogger;
    using Desktop.Common;
    using Desktop.Common.CustomEvents;
    using TORBEBEX.LayoutRootModule.Services;
    using System.Windows.Controls;
    #endregion

    /// <summary>
    ///  Class CredentialCommand.
    /// </summary>
    public class CredentialCommand : BaseCommand
    {
        #region [  SECTION: Constructors  ]
        /// <summary>
        ///   Initializes a new instance of the <see cref="CredentialCommand" /> class.
        /// </summary>
        public CredentialCommand(ICredentialService service)
            : base(service)
        {
            TorbebexLogger.GetLogger.Debug("Method: CredentialCommand - Started/Finished");
        }
        #endregion // [  SECTION: Constructors -End  ]

        #region [  SECTION: ICommand - Members  ]
        /// <summary>
        ///  Defines the method to be called when the command is invoked.
        /// </summary>
        public override void Execute(object parameter)
        {
            TorbebexLogger.GetLogger.Debug("Method: Execute - Started");

            // The service is required to be present even though this method never calls it.
            if (parameter != null && _service != null && parameter is Button)
            {
                // The direct cast throws when the button content is not a Grid; only null content
                // passes on to the null check.
                var grid = (Grid)(parameter as Button).Content;
                if (grid != null)
                {
                    // Relies on the credential CheckBox being the first child of the Grid; an
                    // empty Grid throws, and any other first child fails the cast.
                    var credentialCheckBox = (CheckBox)grid.Children[0];
                    if (credentialCheckBox != null)
                    {
                        // Flips true and false, while an indeterminate (null) state stays null.
                        credentialCheckBox.IsChecked = credentialCheckBox.IsChecked == null ? (bool?)null : !(bool)credentialCheckBox.IsChecked; 
                    }
                }
            }

            TorbebexLogger.GetLogger.Debug("Method: Execute - Finished");
        } // End Execute()
        #endregion // [  SECTION: ICommand - Members - End  ]
    } // End Class CredentialCommand : BaseCommand
} // End Namespace
