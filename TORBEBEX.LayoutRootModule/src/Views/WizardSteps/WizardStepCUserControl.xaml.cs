using System.Windows;
using System.Windows.Controls;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.LayoutRootModule.ViewModels;

namespace TORBEBEX.LayoutRootModule.Views.WizardSteps
{
    /// <summary>
    /// Interaction logic for WizardStepCUserControl.xaml
    /// </summary>
    public partial class WizardStepCUserControl : UserControl
    {

        #region CONSTRUCTORS

        public WizardStepCUserControl()
        {
            TorbebexLogger.GetLogger.Debug("Method: WizardStepCUserControl - Started");
            InitializeComponent();
            TorbebexLogger.GetLogger.Debug("Method: WizardStepCUserControl - Finished");
        }
        #endregion

        #region METHODS

        /// <summary>
        /// This method display current typed password as a readable text
        /// </summary>
        private void ShowPassword_OnChecked(object sender, RoutedEventArgs e)
        {
            TorbebexLogger.GetLogger.Debug("Method: ShowPassword_OnChecked - Started");
            // The PasswordBox and the plain TextBox share grid row 2, so exactly one must be
            // visible at a time or they overlap.
            passwordBoxPassword.Visibility = Visibility.Collapsed;
            textBoxPassword.Visibility = Visibility.Visible;
            // Focus moves to the box now shown so typing continues without an extra click.
            textBoxPassword.Focus();
            TorbebexLogger.GetLogger.Debug("Method: ShowPassword_OnChecked - Finished");
        }

        /// <summary>
        /// This method display current typed password as a inline password
        /// </summary>
        private void ShowPassword_OnUnchecked(object sender, RoutedEventArgs e)
        {
            TorbebexLogger.GetLogger.Debug("Method: ShowPassword_OnUnchecked - Started");
            // The PasswordBox holds no binding: it takes what was typed in the TextBox, which is
            // bound to UserPassword, and hands its own changes on in
            // PasswordBoxPassword_OnPasswordChanged.
            passwordBoxPassword.Password = textBoxPassword.Text;
            passwordBoxPassword.Visibility = Visibility.Visible;
            textBoxPassword.Visibility = Visibility.Collapsed;
            passwordBoxPassword.Focus();
            TorbebexLogger.GetLogger.Debug("Method: ShowPassword_OnUnchecked - Finished");
        }

        /// <summary>
        /// A PasswordBox can't be bound, so each change of the typed password goes to UserPassword
        /// here.
        /// </summary>
        private void PasswordBoxPassword_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            TorbebexLogger.GetLogger.Debug("Method: PasswordBoxPassword_OnPasswordChanged - Started");
            var model = (WizardStepCUserControlViewModel) DataContext;
            if (model != null && model.UserPassword != passwordBoxPassword.Password)
            {
                model.UserPassword = passwordBoxPassword.Password;
            }
            TorbebexLogger.GetLogger.Debug("Method: PasswordBoxPassword_OnPasswordChanged - Finished");
        }

        // This method execute when "Ignore this step" checkbox are checked
        private void CheckBoxIsIgnoreStep_OnChecked(object sender, RoutedEventArgs e)
        {
            // Skipping the step swaps in the success template so the user name box stops showing
            // errors it would otherwise raise.
            TorbebexLogger.GetLogger.Debug("Method: CheckBoxIsIgnoreStep_OnChecked - Started");

            // Set a success validation template
            Validation.SetErrorTemplate(textBoxUserName,
                    FindResource("ValidationTemplateSuccess") as ControlTemplate);

            // If user decides to "Ignore this step" then set global static property for it

            Sensitive.IsIgnoreStepCredentional = true;

            // Hide Notification labels
            textBoxPasswordNotificationUserName.Visibility = Visibility.Hidden;
            // Hidden rather than Collapsed keeps rows 1 and 3 at their height, so the layout does
            // not jump.
            textBoxPasswordNotificationUserPassword.Visibility = Visibility.Hidden;
            TorbebexLogger.GetLogger.Debug("Method: CheckBoxIsIgnoreStep_OnChecked - Finished");
        }

        // This method execute when "Ignore this step" checkbox are unchecked
        private void CheckBoxIsIgnoreStep_OnUnchecked(object sender, RoutedEventArgs e)
        {
            TorbebexLogger.GetLogger.Debug("Method: CheckBoxIsIgnoreStep_OnUnchecked - Started");

            // The shared flag is cleared first so the step validation raised below treats the step
            // as required again.
            Sensitive.IsIgnoreStepCredentional = false;

            // The cast throws if DataContext is some other type; the null check only covers an
            // unset DataContext.
            var model = (WizardStepCUserControlViewModel) DataContext;
            if (model != null)
            {
                // Entered values are cleared, so unchecking always starts the step from empty
                // fields.
                model.UserName = string.Empty;
                model.UserPassword = string.Empty;
                passwordBoxPassword.Clear();
                // raise step validation
                model.OnWizardValidateStepCEvent(null);
            }

            // Show Notification labels
            textBoxPasswordNotificationUserName.Visibility = Visibility.Visible;
            // The error template is restored last, after the fields are emptied and validation is
            // raised.
            textBoxPasswordNotificationUserPassword.Visibility = Visibility.Visible;

            // Restore the validation error template
            Validation.SetErrorTemplate(textBoxUserName,
                    FindResource("ValidationTemplateIpAddress") as ControlTemplate);

            TorbebexLogger.GetLogger.Debug("Method: CheckBoxIsIgnoreStep_OnUnchecked - Finished");
        }

        #endregion
    }
}
