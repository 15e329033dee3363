/*
 * Backs the confirmation shown after feedback is sent: a thank-you heading, a short confirmation
 * line and an OK button. SetControlsInitialValues fills those three values; the constructor calls
 * it, and because it is public it can be called again to restore them. The OK and close buttons
 * publish the same FeedbackSuccessFormCloseEvent with no data, so a listener cannot tell which one
 * was pressed.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;

namespace TORBEBEX.LayoutRootModule.ViewModels
{
    public class FeedbackSuccessfulViewModel : BindableBase
    {
        #region Constants
        /// <summary>
        /// These private constants reach the view only by being copied into the bound properties in
        /// SetControlsInitialValues.
        /// </summary>
        private const string ThankYouText = "Thank You!";
        private const string GoGoFeedbackText = "Your feedback's on its way!";
        #endregion

        #region Privates

        private string _thankYouMessage;
        private string _goGoFeedbackMessage;
        /// <summary>
        /// SetControlsInitialValues sets this to true, and nothing in this class sets it to false.
        /// </summary>
        private bool _okButtonEnabled;

        #endregion

        #region Public properties

        public ICommand SelectOkButtonCommand { get; private set; }
        public ICommand SelectCloseFormButtonCommand { get; private set; }

        public string ThankYouMessageText
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: ThankYouMessage - Started");

                return _thankYouMessage;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: ThankYouMessage - Started");

                SetProperty(ref _thankYouMessage, value);
            }
        }

        public string GoGoFeedbackMessageText
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: GoGoFeedbackMessage - Started");

                return _goGoFeedbackMessage;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: GoGoFeedbackMessage - Started");

                SetProperty(ref _goGoFeedbackMessage, value);
            }

        }

        public bool OkButtonEnabled
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: OkButtonEnabled - Started");

                return _okButtonEnabled;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: OkButtonEnabled - Started");

                SetProperty(ref _okButtonEnabled, value);
            }

        }

        #endregion

        #region Public methods

        public FeedbackSuccessfulViewModel()
        {
            TorbebexLogger.GetLogger.Debug("Method: FeedbackSuccessfulViewModel - Started");

            SelectOkButtonCommand = new DelegateCommand(OnSelectOkButtonCommand);
            SelectCloseFormButtonCommand = new DelegateCommand(OnSuccessSelectCloseFormButtonCommand);

            // The defaults come from the same method that can reset them later, so they are
            // defined in one place.
            SetControlsInitialValues();

            TorbebexLogger.GetLogger.Debug("Method: FeedbackSuccessfulViewModel - Stoped");
        }

        /// <summary>
        /// Each assignment goes through SetProperty, so calling this again raises change
        /// notifications only for values that differ from the defaults.
        /// </summary>
        public void SetControlsInitialValues()
        {
            OkButtonEnabled = true;
            ThankYouMessageText = ThankYouText;
            GoGoFeedbackMessageText = GoGoFeedbackText;
        }

        #endregion

        #region Privates

        private void OnSelectOkButtonCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnSelectOkButtonCommand - Started");

            // This is the same event the close button publishes.
            CurrentApplication.EventSystem.Publish(new FeedbackSuccessFormCloseEvent());

            TorbebexLogger.GetLogger.Debug("Method: OnSelectOkButtonCommand - Finished");
        }

        private void OnSuccessSelectCloseFormButtonCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnSuccessSelectCloseFormButtonCommand - Started");

            CurrentApplication.EventSystem.Publish(new FeedbackSuccessFormCloseEvent());

            TorbebexLogger.GetLogger.Debug("Method: OnSuccessSelectCloseFormButtonCommand - Finished");
        }
        #endregion
    }
}
