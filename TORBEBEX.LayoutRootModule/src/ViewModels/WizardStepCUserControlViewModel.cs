/*
 * Collects the credentials step: user name, password, a show-password flag and a skip flag. As
 * soon as each is set it is copied into CurrentApplication.Wizard, except the skip flag, which
 * goes to Sensitive.IsIgnoreStepCredentional. Setting the name, password or skip flag reruns the
 * step check, which publishes WizardFinishEvent so the navigation buttons show Finish enabled or
 * disabled. The same check runs when WizardValidateStepCEvent arrives. The IDataErrorInfo indexer
 * supplies the message for an empty user name and records the validity flags that the check reads.
 */
using System;
using System.ComponentModel;
using System.Security;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Mvvm;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using ServiceStack.Text;

namespace TORBEBEX.LayoutRootModule.ViewModels
{
    public class WizardStepCUserControlViewModel : BindableBase, IInteractionRequestAware, IDataErrorInfo
    {
        #region Private Memebers

        private string _text;
        private string _userName;
        private string _userPassword;
        private bool _isPasswordShow;
        private bool _isSkipStepC;

        private bool _isUserNameValid;
        private bool _isUserPasswordValid;

        #endregion

        #region Constructors

        public WizardStepCUserControlViewModel()
        {
            TorbebexLogger.GetLogger.Debug("Method: WizardStepCUserControlViewModel - Started");
            // These setters run the step check, so construction already publishes
            // WizardFinishEvent with IsVisible false: the empty user name fails while skip is
            // still false. CurrentApplication.Wizard must exist before this, since each setter
            // writes to it.
            UserName = string.Empty;
            UserPassword = string.Empty;
            IsPasswordShow = false;
            IsSkipStepC = false;
            CurrentApplication.EventSystem.Subscribe<WizardValidateStepCEvent>(OnWizardValidateStepCEvent);
            TorbebexLogger.GetLogger.Debug("Method: WizardStepCUserControlViewModel - Finished");
        }


        #endregion

        #region Methods

        /// <summary>
        /// The argument is read only by the trace log line; the outcome depends on IsSkipStepC and
        /// the two validity flags. With skip on, access is allowed outright and the flags are
        /// neither refreshed nor read.
        /// </summary>
        public void OnWizardValidateStepCEvent(WizardValidateStepCEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnWizardValidateStepCEvent - Started");
            TorbebexLogger.GetLogger.Trace("Method: OnWizardValidateStepCEvent - Parameters {0}", TypeSerializer.Dump(entity));

            var isAccessAllowed = true;
            if (!IsSkipStepC)
            {
                // These calls refresh the flags and their messages are discarded. Any password,
                // empty included, counts as valid, so the result reduces to whether UserName has
                // non-whitespace text. Example: "  " fails and Finish is shown disabled, while
                // "admin" passes and Finish is enabled.
                Validate("UserName");
                Validate("UserPassword");

                isAccessAllowed = _isUserNameValid && _isUserPasswordValid;

            }

            if (isAccessAllowed)
            {
                CurrentApplication.EventSystem.Publish(new WizardFinishEvent { IsVisible = true });
            }
            else
            {
                CurrentApplication.EventSystem.Publish(new WizardFinishEvent { IsVisible = false });
            }
            TorbebexLogger.GetLogger.Debug("Method: OnWizardValidateStepCEvent - Finished");
        }
        #endregion

        #region Public Properties

        public Wizard Wizard
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: Wizard - Started");
                return CurrentApplication.Wizard;
            }
        }
        #region Old code

        /// <summary>
        /// Writes the same Wizard.UserName as the UserName property but runs no check, so whichever
        /// of the two setters runs last decides the stored name.
        /// </summary>
        public string Text
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: Text - Started");
                return _text;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: Text - Started");
                SetProperty(ref _text, value);
                Wizard.UserName = _text;
            }
        }

        #endregion

        public string UserName
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: UserName - Started");
                return _userName;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: UserName - Started");
                SetProperty(ref _userName, value);
                Wizard.UserName = _userName;
                // Rechecks on every change that reaches the setter, republishing WizardFinishEvent
                // each time.
                OnWizardValidateStepCEvent(null);

            }
        }

        public string UserPassword
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: UserPassword - Started");
                return _userPassword;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: UserPassword - Started");
                SetProperty(ref _userPassword, value);
                Wizard.UserPassword = _userPassword;
                OnWizardValidateStepCEvent(null);

            }
        }
        public bool IsPasswordShow
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: IsPasswordShow - Started");
                return _isPasswordShow;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: IsPasswordShow - Started");
                SetProperty(ref _isPasswordShow, value);
                // Only copied to the Wizard; it plays no part in the step check.
                Wizard.IsPasswordShow = _isPasswordShow;
            }
        }

        public bool IsSkipStepC
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: IsSkipStepC - Started");
                return _isSkipStepC;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: IsSkipStepC - Started");

                SetProperty(ref _isSkipStepC, value);
                // The skip flag goes where WizardSave reads it; the password-show setting stays.
                Sensitive.IsIgnoreStepCredentional = _isSkipStepC;
                // Turning skip on makes the check pass whatever the name, so Finish becomes
                // enabled; turning it off checks the name again.
                OnWizardValidateStepCEvent(null);
            }
        }

        #endregion

        #region Implement IInteractionRequestAware

        public INotification Notification { get; set; }

        public Action FinishInteraction { get; set; }

        #endregion

        #region Implement IDataErrorInfo

        /// <summary>
        /// Bindings may query any property name, but only UserName can yield a message. The call
        /// also updates the validity flags as a side effect.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: Indexer - Started");
                TorbebexLogger.GetLogger.Trace("Property GET: Indexer - Parameter {0}", TypeSerializer.Dump(columnName));
                return Validate(columnName);
            }
        }

        private string Validate(string propertyName)
        {
            TorbebexLogger.GetLogger.Debug("Method: Validate - Started");
            TorbebexLogger.GetLogger.Trace("Method: Validate - Parameters {0}", TypeSerializer.Dump(propertyName));
            var result = string.Empty;

            // With skip on, every name returns string.Empty and both flags keep their last values.
            if (!IsSkipStepC)
            {
                switch (propertyName)
                {
                    case "UserName":
                        if (string.IsNullOrWhiteSpace(UserName))
                        {
                            result = "Please provide the user name.";
                            _isUserNameValid = false;
                        }
                        else
                        {
                            _isUserNameValid = true;
                        }
                        break;
                    case "UserPassword":
                        _isUserPasswordValid = true;
                        break;
                }
            }
            TorbebexLogger.GetLogger.Debug("Method: Validate - Finished");
            return result;
        }

        public string Error { get; private set; }
        #endregion
    }
}
