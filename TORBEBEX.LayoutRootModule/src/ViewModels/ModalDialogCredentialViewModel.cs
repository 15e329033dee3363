/*
 * Backs a credential dialog whose form validity is recomputed from per-field checks each time a
 * watched property changes. The constructor sets EntityId to 0, which enables the user name field.
 * It then wires two commands that only publish cancel and OK events, creates the credential
 * service, and calls InitializeData to load a stored credential or fill in defaults. The setters
 * for UserName, UserLogin and the three password-related properties call Validate, which records
 * field validity in private flags and folds them into IsDialogFormValid. SetCredentialEntity
 * writes through the service only while IsDialogFormValid is true.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.LayoutRootModule.Services;
using ServiceStack.Text;

namespace TORBEBEX.LayoutRootModule.ViewModels
{
    public class ModalDialogCredentialViewModel : BindableBase, IDataErrorInfo
    {
        /// <summary>
        /// Created in the constructor before InitializeData runs, because InitializeData and
        /// Validate both call into it.
        /// </summary>
        private readonly ICredentialService _service;
        /// <summary>
        /// Assigned by Validate on every call, as the AND of the name, login and both password
        /// flags.
        /// </summary>
        private bool _isDialogFormValid;

        private long _entityId;
        private List<MappingEntitty> _credentialTypes;
        private string _userLogin;
        private string _userPassword;
        private string _userTypeName;
        private string _userName;
        private bool _isUserNameEnabled;
        /// <summary>
        /// Both password flags start false and nothing in this class sets them true, so the form
        /// stays invalid until outside code sets IsPasswordTheSame and IsPasswordValid.
        /// </summary>
        private bool _isPasswordTheSame;
        private bool _isPasswordValid;
        /// <summary>
        /// Holds whatever GetCredentialEntity returned for the EntityId in effect when
        /// InitializeData last ran; null means no stored credential.
        /// </summary>
        private CredentialEntity _credentialEntity;

        private Visibility _passwordNotificationVisibility;

        public ModalDialogCredentialViewModel()
        {
            TorbebexLogger.GetLogger.Debug("Method: ModalDialogCredentialViewModel - Started");
            // Must run before InitializeData, which reads EntityId; the setter also turns
            // IsUserNameEnabled on because the value is 0.
            EntityId = 0;
            PasswordNotificationVisibility = Visibility.Hidden;

            SelectAddButtonCommand = new DelegateCommand(OnSelectAddButtonCommand);
            SelectCancelButtonCommand = new DelegateCommand(OnSelectCancelButtonCommand);

            // Reordering this after InitializeData would leave _service null when
            // GetCredentialEntity is called.
            _service = new CredentialService();

            InitializeData();
            TorbebexLogger.GetLogger.Debug("Method: ModalDialogCredentialViewModel - Finished");
        }

        /// <summary>
        /// InitializeData is public and reads the current EntityId, so calling it again after
        /// setting EntityId loads that record instead of record 0.
        /// </summary>
        public void InitializeData()
        {
            TorbebexLogger.GetLogger.Debug("Method: InitializeData - Started");
            // The list is rebuilt on each call, so IsSelected flags set by an earlier call are
            // discarded.
            CredentialTypes = new List<MappingEntitty>
            {
                new MappingEntitty {Id = 1, IsSelected = false, Name = "Windows"}
            };

            _credentialEntity = _service.GetCredentialEntity(EntityId);

            // With no stored credential, the single "Windows" entry becomes the selected type.
            if (_credentialEntity == null)
            {
                CredentialTypes[0].IsSelected = true;
                UserTypeName = CredentialTypes[0].Name;
                // These assignments go through the setters, so Validate runs and marks name and
                // login invalid because both are blank, leaving a new form invalid.
                UserName = string.Empty;
                UserLogin = string.Empty;
                return;
            }

            // Setting UserName here triggers Validate, which checks the stored name against the
            // service using the current EntityId.
            UserTypeName = _credentialEntity.SelectedUserTypeName;
            UserName = _credentialEntity.Name;
            UserLogin = _credentialEntity.Login;

            // The type is matched by exact, case-sensitive string equality; if no entry matches,
            // none is marked selected.
            var mappingEntitty = CredentialTypes.FirstOrDefault(x => x.Name.Equals(UserTypeName));

            if (mappingEntitty != null)
            {
                mappingEntitty.IsSelected = true;
            }
            TorbebexLogger.GetLogger.Debug("Method: InitializeData - Finished");
        }

        public long EntityId
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: EntityId - Started");
                return _entityId;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: EntityId - Started");
                SetProperty(ref _entityId, value);

                // Only a zero id makes the user name editable; for example, EntityId 5 yields
                // IsUserNameEnabled false.
                IsUserNameEnabled = value.Equals(0L);
            }
        }

        public List<MappingEntitty> CredentialTypes
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: CredentialTypes - Started");
                return _credentialTypes;
            }

            set 
            {
                TorbebexLogger.GetLogger.Debug("Property SET: CredentialTypes - Started");
                SetProperty(ref _credentialTypes, value);
            }
        }

        public string UserLogin
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: UserLogin - Started");
                return _userLogin;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: UserLogin - Started");
                SetProperty(ref _userLogin, value);
                // The returned message is discarded here; the call runs only to refresh
                // _isUserLoginValid and IsDialogFormValid.
                Validate("UserLogin");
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
                // The password setter does not validate; password state reaches the form check
                // only through IsPasswordTheSame and IsPasswordValid.
                SetProperty(ref _userPassword, value);
            }
        }

        public string UserTypeName
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: UserTypeName - Started");
                return _userTypeName;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: UserTypeName - Started");
                SetProperty(ref _userTypeName, value);
            }
        }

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
                Validate("UserName");
            }
        }

        public bool IsUserNameEnabled
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: IsUserNameEnabled - Started");
                return _isUserNameEnabled;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: IsUserNameEnabled - Started");
                SetProperty(ref _isUserNameEnabled, value);
            }
        }

        public bool IsDialogFormValid
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: IsDialogFormValid - Started");
                return _isDialogFormValid;
            }
            set { 
                TorbebexLogger.GetLogger.Debug("Property SET: IsDialogFormValid - Started");
                SetProperty(ref _isDialogFormValid, value); }
        }

        public bool IsPasswordTheSame
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property SET: CredentialMappingDomains - Started");
                return _isPasswordTheSame;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: CredentialMappingDomains - Started");
                SetProperty(ref _isPasswordTheSame, value);
                // An empty name matches no case in Validate, so the call only recomputes
                // IsDialogFormValid with the new flag value.
                Validate(string.Empty);
            }
        }

        public bool IsPasswordValid
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: IsPasswordValid - Started");
                return _isPasswordValid;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: IsPasswordValid - Started");
                SetProperty(ref _isPasswordValid, value);
                Validate(string.Empty);
            }
        }

        public Visibility PasswordNotificationVisibility
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: PasswordNotificationVisibility - Started");
                return _passwordNotificationVisibility;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: PasswordNotificationVisibility - Started");
                SetProperty(ref _passwordNotificationVisibility, value);
                // Changing the notification visibility also triggers a recompute of
                // IsDialogFormValid, even though visibility is not part of that formula.
                Validate(string.Empty);
            }
        }

        public ICommand SelectAddButtonCommand { get; private set; }
        public ICommand SelectCancelButtonCommand { get; private set; }

        private void OnSelectCancelButtonCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnSelectCancelButtonCommand - Started");
            CurrentApplication.EventSystem.Publish(new CredentialCancelEvent());
            TorbebexLogger.GetLogger.Debug("Method: OnSelectCancelButtonCommand - Finished");
        }

        private void OnSelectAddButtonCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnSelectAddButtonCommand - Started");
            // The OK command only publishes an event and does not save; saving happens only when
            // SetCredentialEntity is called.
            CurrentApplication.EventSystem.Publish(new CredentialOkEvent());
            TorbebexLogger.GetLogger.Debug("Method: OnSelectAddButtonCommand - Finished");
        }

        public void SetCredentialEntity()
        {
            TorbebexLogger.GetLogger.Debug("Method: SetCredentialEntity - Started");
            // When the form is invalid the call returns without saving and without any error.
            if (IsDialogFormValid)
            {
                _service.SetCredentialEntity(EntityId, UserTypeName, UserName, UserLogin, UserPassword);
            }
            TorbebexLogger.GetLogger.Debug("Method: SetCredentialEntity - Finished");
        }

        public string this[string columnName]
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: Indexator - Started");
                TorbebexLogger.GetLogger.Trace("Property GET: Indexator - Parameters {0}", columnName.Dump());
                // Each binding lookup re-runs validation, so it both returns the message and may
                // raise a change for IsDialogFormValid; names other than UserName and UserLogin
                // return an empty string.
                return Validate(columnName);
            }
        }

        /// <summary>
        /// Only this class can assign Error and it never does, so it stays null; per-field messages
        /// come from the indexer.
        /// </summary>
        public string Error
        {get; private set;}

        /// <summary>
        /// These flags start false and change only when Validate is called with their own property
        /// name.
        /// </summary>
        private bool _isUserNameValid;
        private bool _isUserLoginValid;

        private string Validate(string propertyName)
        {
            TorbebexLogger.GetLogger.Debug("Method: Validate - Started");
            TorbebexLogger.GetLogger.Trace("Method: Validate - Parameters {0}", propertyName.Dump());

            var errorMessage = string.Empty;

            switch (propertyName)
            {
                case "UserName":
                    if (string.IsNullOrWhiteSpace(UserName))
                    {
                        errorMessage = "User Name is required field.";
                        _isUserNameValid = false;
                        break;
                    }

                    // A name that passes the blank check still fails if the service's
                    // ValidateSensitiveTarget returns false for this name and EntityId.
                    if (!_service.ValidateSensitiveTarget(UserName, EntityId))
                    {
                        errorMessage = "Provided credential already exists";
                        _isUserNameValid = false;
                        break;
                    }

                    _isUserNameValid = true;
                    break;
                case "UserLogin":
                    if (string.IsNullOrWhiteSpace(UserLogin))
                    {
                        errorMessage = "Login is required field.";
                        _isUserLoginValid = false;
                        break;
                    }
                    _isUserLoginValid = true;
                    break;
            }

            // Recomputed on every call whatever the property name; for example, valid name and
            // login with IsPasswordValid false gives false.
            IsDialogFormValid = _isUserNameValid && _isUserLoginValid && IsPasswordTheSame && IsPasswordValid;
            TorbebexLogger.GetLogger.Debug("Method: Validate - Finished");
            return errorMessage;
        }
    }
}
