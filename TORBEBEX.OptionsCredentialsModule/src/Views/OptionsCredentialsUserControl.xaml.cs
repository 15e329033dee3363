/*
 * Code-behind of the credentials view, which Prism creates for the OptionsCredentials region and
 * which only loads its XAML.
 */
using TORBEBEX.ApplicationLogger;
using System.Windows.Controls;

namespace TORBEBEX.OptionsCredentialsModule.Views
{
    /// <summary>
    /// Interaction logic for OptionsCredentialsUserControl.xaml
    /// </summary>
    public partial class OptionsCredentialsUserControl : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public OptionsCredentialsUserControl()
        {
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(OptionsCredentialsUserControl)} - Started");
            
            // Builds the elements declared in the matching XAML; this code-behind sets no
            // DataContext itself.
            InitializeComponent();

            TorbebexLogger.GetLogger.Debug($"Method: {nameof(OptionsCredentialsUserControl)} - Finished");
        }
    }
}
