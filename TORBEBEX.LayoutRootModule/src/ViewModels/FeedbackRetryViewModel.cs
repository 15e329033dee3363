/*
 * Backs the form shown after a feedback send fails: it displays a fixed retry notice and holds the
 * text to resend in FeedbackMessage. Both buttons publish FeedbackRetryFormCloseEvent on the
 * shared event system. Try-again marks the event as a retry and attaches the stored text, while
 * close marks it as not a retry and attaches no text. The try-again button disables itself on its
 * first use.
 */
using System;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;

namespace TORBEBEX.LayoutRootModule.ViewModels
{
    public class FeedbackRetryViewModel : BindableBase
    {
        #region Constants

        /// <summary>
        /// This is static readonly rather than const because Environment.NewLine, which splits the
        /// notice over two lines, is a runtime value.
        /// </summary>
        private static readonly string TryAgainText
            = $"An issue occurred while sending your feedback{Environment.NewLine}Please try again";

        #endregion

        #region Privates

        private string _message;
        private string _tryAgainFeedbackMessage;
        private bool _tryAgainButtonEnabled;

        #endregion

        #region Public properties

        public ICommand SelectTryAgainButtonCommand { get; private set; }
        public ICommand SelectCloseFormButtonCommand { get; private set; }


        /// <summary>
        /// The try-again command publishes this text exactly as stored. Nothing in this class fills
        /// it, so it stays null until it is set from outside.
        /// </summary>
        public string FeedbackMessage
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: TryAgainMessage - Started");

                return _message;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: TryAgainMessage - Started");

                SetProperty(ref _message, value);
            }
        }

        public string TryAgainMessage
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: TryAgainMessage - Started");

                return _tryAgainFeedbackMessage;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: TryAgainMessage - Started");

                SetProperty(ref _tryAgainFeedbackMessage, value);
            }
        }

        public bool TryAgainButtonEnabled
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: TryAgainButtonEnabled - Started");

                return _tryAgainButtonEnabled;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: TryAgainButtonEnabled - Started");

                SetProperty(ref _tryAgainButtonEnabled, value);
            }
        }

        #endregion

        #region Public methods

        public FeedbackRetryViewModel()
        {
            TorbebexLogger.GetLogger.Debug("Method: FeedbackRetryViewModel - Started");

            // This is the only place that enables the button. Nothing in this class turns it back
            // on after a try-again press.
            TryAgainButtonEnabled = true;
            TryAgainMessage = TryAgainText;

            SelectTryAgainButtonCommand = new DelegateCommand(OnSelectTryAgainButtonCommand);
            SelectCloseFormButtonCommand = new DelegateCommand(OnTryAgainSelectCloseFormButtonCommand);

            TorbebexLogger.GetLogger.Debug("Method: FeedbackRetryViewModel - Stoped");
        }

        #endregion

        #region Privates

        private void OnSelectTryAgainButtonCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnSelectTryAgainButtonCommand - Started");

            // The button is disabled before publishing, so further presses cannot publish the
            // message again.
            TryAgainButtonEnabled = false;

            CurrentApplication.EventSystem.Publish(
                new FeedbackRetryFormCloseEvent {IsRetryMessage = true, FeedbackMessage = FeedbackMessage });

            TorbebexLogger.GetLogger.Debug("Method: OnSelectTryAgainButtonCommand - Finished");
        }

        private void OnTryAgainSelectCloseFormButtonCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnTryAgainSelectCloseFormButtonCommand - Started");

            // FeedbackMessage is left unset on this event, so a listener receives no text to
            // resend.
            CurrentApplication.EventSystem.Publish(
                new FeedbackRetryFormCloseEvent {IsRetryMessage = false});

            TorbebexLogger.GetLogger.Debug("Method: OnTryAgainSelectCloseFormButtonCommand - Finished");
        }
        #endregion
    }
}
