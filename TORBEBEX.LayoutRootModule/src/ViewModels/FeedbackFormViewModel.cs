/*
 * Drives the feedback form: it tracks the happy or bothered choice, whether feedback text is ready
 * and whether the e-mail passes validation, and from these it decides when the e-mail field and
 * the send button are enabled. The radio and text flags recompute through their setters, while
 * e-mail validity is refreshed only when the IDataErrorInfo indexer is read for UserEmail. Sending
 * starts from a FeedbackFormMessageEvent: the handler builds the text, hands it to the metrics
 * manager and then, through the shared event system, closes this form and opens the success or the
 * retry form. The constructor also tries to prefill the e-mail in the background.
 */
#region

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Managers;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.Desktop.Common.Helpers;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.DirectoryServices.AccountManagement;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;

#endregion

namespace TORBEBEX.LayoutRootModule.ViewModels
{
    public class FeedbackFormViewModel : BindableBase, IDataErrorInfo
    {
        #region Constants

        public const string PelrevoForumLink = "https://forum.example";
        public const string VotingLink = "https://voting.example/login.php";

        /// <summary>
        /// These labels are shown as radio captions through UserHappyLabel and UserBotheredLabel,
        /// and GetFeedbackButtonsMessage writes them, upper-cased, into the sent text.
        /// </summary>
        public const string HappyLabel = "I'm happy!";
        public const string BotheredLabel = "I've something to say";

        #endregion


        #region Privates

        private string _formGreetingLabel = "Tell us what we should improve in our software to make you happy!";

        private string _userEmail;

        private bool _userIsHappy;
        private bool _userIsBothered;

        /// <summary>
        /// True when either radio choice is on. NotifyCheckItemSelected recomputes it, and
        /// ResetSendButton clears it directly.
        /// </summary>
        private bool _checkItemIsSelected;
        private bool _feedbackTextIsReady;

        //Validation.
        private bool _emailIsValid;

        /// <summary>
        /// Both flags are derived state, set through their properties by SetEmailFieldAvalability
        /// and NotifyFeedbackReady, and forced off by the reset methods.
        /// </summary>
        private bool _emailFieldEnabled;
        private bool _sendFeedbackButtonEnabled;

        #endregion

        #region Public Properties

        public ICommand SelectSendButtonCommand { get; private set; }
        public ICommand SelectCloseFormButtonCommand { get; private set; }
        public ICommand SelectVisitPelrevoForumCommand { get; private set; }
        public ICommand SelectVisitVotingLinkCommand { get; private set; }
        public ICommand SelectHappyRadioButtonCommand { get; private set; }
        public ICommand SelectBotheredRadioButtonCommand { get; private set; }


        public string UserEmail
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: UserEmail - Started");

                return _userEmail;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: UserEmail - Started");

                SetProperty(ref _userEmail, value);
            }
        }

        public string FormGreetingText
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: FromGreetingText - Started");

                return _formGreetingLabel;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: FromGreetingText - Started");

                SetProperty(ref _formGreetingLabel, value);
            }
        }

        public bool UserIsHappy
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: UserIsHappy - Started");

                return _userIsHappy;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: UserIsHappy - Started");

                // The field must be written before NotifyCheckItemSelected runs, because that
                // method reads both radio fields to recompute the choice flag, the e-mail field
                // and the send button.
                SetProperty(ref _userIsHappy, value);

                //Check button is selected...
                NotifyCheckItemSelected();
            }
        }

        public bool UserIsBothered
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: UserIsBothered - Started");

                return _userIsBothered;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: UserIsBothered - Started");

                SetProperty(ref _userIsBothered, value);

                //Check button is selected...
                NotifyCheckItemSelected();
            }
        }

        public bool FeedbackTextIsReady
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: FeedbackTextIsReady - Started");

                return _feedbackTextIsReady;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: FeedbackTextIsReady - Started");

                // Text readiness alone is enough to open the e-mail field and possibly enable
                // sending, even when no radio choice is made.
                SetProperty(ref _feedbackTextIsReady, value);

                NotifyFeedbackTextReady();
            }
        }

        public bool EmailFieldEnabled
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: EmailFieldEnabled - Started");

                return _emailFieldEnabled;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: EmailFieldEnabled - Started");

                SetProperty(ref _emailFieldEnabled, value);
            }
        }

        public bool SendFeedbackButtonEnabled
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: SendFeedbackControlsEnabled - Started");

                return _sendFeedbackButtonEnabled;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: SendFeedbackControlsEnabled - Started");

                SetProperty(ref _sendFeedbackButtonEnabled, value);
            }
        }

        public string UserHappyLabel
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: UserHappyLabel - Started");

                return HappyLabel;
            }
        }

        public string UserBotheredLabel
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: UserBotheredLabel - Started");

                return BotheredLabel;
            }
        }

        #endregion

        #region Public Methods
 
        public FeedbackFormViewModel()
        {
            TorbebexLogger.GetLogger.Debug("Method: FeedbackFormViewModel - Started");

            // This is set before the background lookup starts, so the empty default cannot
            // overwrite an address that TryGetUserEmail finds.
            UserEmail = string.Empty;
            SelectSendButtonCommand = new DelegateCommand(OnSelectSendButtonCommand);
            SelectCloseFormButtonCommand = new DelegateCommand(OnSelectCloseFormButtonCommand);
            SelectVisitPelrevoForumCommand = new DelegateCommand(OnSelectVisitPelrevoForumCommand);
            SelectVisitVotingLinkCommand = new DelegateCommand(OnSelectVisitVotingLinkCommand);

            // SendFeedbackMessage is reached only through this subscription. The send command
            // itself only announces the press.
            CurrentApplication.EventSystem.Subscribe<FeedbackFormMessageEvent>(OnFeedbackFormMessageEvent);

            //Try get user email.
            Task.Run(() => TryGetUserEmail());

            TorbebexLogger.GetLogger.Debug("Method: FeedbackFormViewModel - Stoped");
        }

        #endregion

        #region Validation

        public string Error
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Only UserEmail is validated, and any other name gets null, meaning no error. Reading
        /// this indexer for UserEmail is also the only place _emailIsValid changes. The send button
        /// is recomputed only when validity flips, for example from false to true once the address
        /// becomes valid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string validationInfo = null;
                if (columnName == "UserEmail") //Send button enabled...
                {
                    // The helper's out text becomes this indexer's result, which IDataErrorInfo
                    // treats as the error message.
                    var result = EmailValidationHelper.IsValidEmail(out validationInfo, UserEmail);
                    if (_emailIsValid != result)
                    {
                        _emailIsValid = result;
                        NotifyFeedbackReady();
                    }
                }
                
                return validationInfo;
            }
        }
        #endregion

        #region Helpers

        private void NotifyFeedbackTextReady()
        {
            SetEmailFieldAvalability();
            NotifyFeedbackReady();
        }

        private void NotifyCheckItemSelected()
        {
            _checkItemIsSelected = _userIsHappy || _userIsBothered;

            SetEmailFieldAvalability();
            NotifyFeedbackReady();
        }

        private void SetEmailFieldAvalability()
        {
            // The field opens on text or a radio choice, whether or not the address is valid. With
            // no text and no choice the result is false and the field stays disabled.
            var result = _feedbackTextIsReady || _checkItemIsSelected;
            if (EmailFieldEnabled != result)
            {
                EmailFieldEnabled = result;
            }
        }

        private void NotifyFeedbackReady()
        {
            // Example: happy is chosen, there is no text and the e-mail is valid, so (false ||
            // true) && true = true. The same case with an invalid e-mail gives false. The value is
            // assigned every time, and SetProperty skips equal values.
            SendFeedbackButtonEnabled = (_feedbackTextIsReady || _checkItemIsSelected) && _emailIsValid;
        }

        #endregion

        #region Command Events
        private void OnSelectSendButtonCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnSelectSendButtonCommand - Started");

            // This only publishes the press. The message itself is sent in
            // OnFeedbackFormMessageEvent.
            CurrentApplication.EventSystem.Publish(new FeedbackFormSendPressedEvent());

            TorbebexLogger.GetLogger.Debug("Method: OnSelectSendButtonCommand - Finished");
        }

        private void OnSelectCloseFormButtonCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnSelectCloseFormButtonCommand - Started");

            CurrentApplication.EventSystem.Publish(new FeedbackFormCloseEvent());

            TorbebexLogger.GetLogger.Debug("Method: OnSelectCloseFormButtonCommand - Finished");
        }

        private void OnSelectVisitPelrevoForumCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnSelectGoToPelrevoForumCommand - Started");

            //Event informs Metrics.
            MetricsCollectionManager.EventOccured(MetricsEvent.FeedbackFormLaunchesPelrevoForums);

            // Process.Start with a URL passes it to the shell's default handler. The metrics event
            // is recorded before the launch.
            Process.Start(PelrevoForumLink);

            TorbebexLogger.GetLogger.Debug("Method: OnSelectGoToPelrevoForumCommand - Finished");
        }

        private void OnSelectVisitVotingLinkCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnSelectVisitVotingLinkCommand - Started");

            //Event informs Metrics.
            MetricsCollectionManager.EventOccured(MetricsEvent.FeedbackFormLaunchesUserVoice);

            Process.Start(VotingLink);

            TorbebexLogger.GetLogger.Debug("Method: OnSelectVisitVotingLinkCommand - Finished");
        }
        #endregion

        #region Usability methods

        /// <summary>
        /// This runs on a thread-pool task started by the constructor. Any exception from the
        /// account lookup is logged and swallowed, and a null or blank address leaves UserEmail
        /// unchanged.
        /// </summary>
        private void TryGetUserEmail()
        {
            string userEmail = null;
            try
            {
                userEmail = UserPrincipal.Current.EmailAddress;
            }
            catch (Exception)
            {
                TorbebexLogger.GetLogger.Debug("Method: TryGetUserEmail. Getting user email caused some exception.");
            }

            if (!string.IsNullOrWhiteSpace(userEmail))
            {
                UserEmail = userEmail;
            }
        }

        /// <summary>
        /// If both flags are set, bothered wins because it is assigned second. Example: happy only
        /// gives '[I'M HAPPY!]' followed by a newline, and no choice gives an empty string.
        /// </summary>
        private string GetFeedbackButtonsMessage()
        {
            var message = UserIsHappy ? HappyLabel : null;
            message = UserIsBothered ? BotheredLabel : message;

            //If value is set..., we want to fit it in brackets...
            if (!string.IsNullOrWhiteSpace(message))
            {
                return $"[{message.ToUpperInvariant()}]{Environment.NewLine}";
            }

            return string.Empty;
        }

        /// <summary>
        /// Up to three parts are joined in a fixed order: e-mail, choice line, then text. Each ends
        /// with Environment.NewLine and each is skipped when blank. Example: no e-mail, happy and
        /// text 'Slow' give '[I'M HAPPY!]', a newline, 'Slow', a newline.
        /// </summary>
        private string CreateFeedbackMessage(string feedbackText)
        {
            var sb = new StringBuilder();
            sb.Append(string.IsNullOrWhiteSpace(UserEmail) ? string.Empty : $"{UserEmail}{Environment.NewLine}");
            sb.Append(GetFeedbackButtonsMessage());
            sb.Append(string.IsNullOrWhiteSpace(feedbackText) ? string.Empty : $"{feedbackText}{Environment.NewLine}");

            return sb.ToString();
        }


        /// <summary>
        /// FeedbackTextIsReady is not set through its property here. Its flag is cleared only
        /// inside ResetSendButton, after the radio setters have already run their recalculations.
        /// </summary>
        public void ResetAllControls()
        {
            SendFeedbackButtonEnabled = false;
            EmailFieldEnabled = false;
            UserIsHappy = false;
            UserIsBothered = false;
            if (!string.IsNullOrWhiteSpace(UserEmail))
            {
                UserEmail = string.Empty;
            }
            ResetSendButton();
            // The setters above opened the e-mail field from the text flag that was cleared just now.
            SetEmailFieldAvalability();
        }

        /// <summary>
        /// This writes backing fields directly, so no setter or recalculation runs and
        /// EmailFieldEnabled keeps its value until SetEmailFieldAvalability is called.
        /// _emailIsValid is kept as it is.
        /// </summary>
        private void ResetSendButton()
        {
            SendFeedbackButtonEnabled = false;
            _checkItemIsSelected = false;
            _feedbackTextIsReady = false;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// A message flagged IsRetryMessage is sent unchanged. Any other text is first wrapped with
        /// the e-mail and choice lines by CreateFeedbackMessage.
        /// </summary>
        private void OnFeedbackFormMessageEvent(FeedbackFormMessageEvent message)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnFeedbackFormMessageEvent");

            SendFeedbackMessage(message.IsRetryMessage 
                                    ? message.FeedbackMessage 
                                    : CreateFeedbackMessage(message.FeedbackMessage));
        }

        private void SendFeedbackMessage(string feedbackMessage)
        {
            TorbebexLogger.GetLogger.Debug("Method: SendFeedbackMessage - Statrted");

            TorbebexLogger.GetLogger.Info($"Method: SendFeedbackMessage. Message: {Environment.NewLine}{feedbackMessage}");

            try
            {
                var sendTask = MetricsCollectionManager.EventOccured(MetricsEvent.LogsEvent, feedbackMessage);

                // The send counts as successful only if the task finishes within 5000 ms, is
                // completed and returns true. A timeout or a false result throws here, and a
                // faulted task makes Wait throw; both end in the catch below.
                if (!(sendTask.Wait(5000) && sendTask.IsCompleted && sendTask.Result))
                {
                    throw new Exception();
                }
            }
            catch (Exception ex)
            {
                TorbebexLogger.GetLogger.Error($"Method: GetFeedbackMessage. Send Feedback failed: {ex}");

                // On failure this form closes and the retry form receives the fully built message
                // rather than the raw text. No flags are reset on this path.
                CurrentApplication.EventSystem.Publish<FeedbackFormCloseEvent>();
                CurrentApplication.EventSystem.Publish(new FeedbackRetryFormShowEvent { FeedbackMessage = feedbackMessage });

                return;
            }

            // Only a confirmed send clears the flags and the send button. The radio properties and
            // the e-mail keep their values.
            ResetSendButton();

            CurrentApplication.EventSystem.Publish<FeedbackFormCloseEvent>();
            CurrentApplication.EventSystem.Publish<FeedbackSuccessFormShowEvent>();

            TorbebexLogger.GetLogger.Info($"Method: GetFeedbackMessage - Send Feedback: Success");

            TorbebexLogger.GetLogger.Debug("Method: SendFeedbackMessage - Stopped");
        }

        #endregion
    }
}
