/*
 * Backs a dialog where the user ticks credentials to attach to one entity. Credential is one row:
 * an id, a name shortened for display, an access type mapped to an icon path, and a selection
 * flag. The view model needs EntityId and CredentialConfigurationType set before
 * InitializeCredentials, which loads the rows from the credential service using those two values.
 * The Add command gathers the ids of ticked rows, sends them to the service call that matches the
 * configuration type, and publishes an add event; Cancel only publishes a cancel event.
 */
#region Usings
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.LayoutRootModule.Services;
using TORBEBEX.LayoutRootModule.ViewModels.Commands;
#endregion

namespace TORBEBEX.LayoutRootModule.ViewModels
{
    public class Credential
    {
        public long Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Maps AccessType to a relative icon path, recomputed on every read; any value outside the
        /// three cases yields an empty string.
        /// </summary>
        public string ImageUrl
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property: ImageUrl - Started");
                switch (AccessType)
                {
                    case AccessType.One:
                        return "../Resources/Images/ModalDialog/windows.png";
                    case AccessType.Two:
                        return "../Resources/Images/ModalDialog/linux.png";
                    case AccessType.Three:
                        return "../Resources/Images/ModalDialog/computer.png";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Cuts Name to 8 characters plus " ...": the 13-character name "ServerAdmin01" becomes
        /// "ServerAd ...", while a name of 8 or fewer characters is returned unchanged.
        /// </summary>
        public string ShortName
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property: ShortName - Started");
                var length = 8;
                if (Name.Length <= length)
                    return Name;
                return Name.Substring(0, length) + " ...";
            }
        }

        public AccessType AccessType { get; set; }
        public bool IsSelected { get; set; }

        /// <summary>
        /// The defaults give an unselected row with id 0, an empty name and AccessType.One, so
        /// ShortName and ImageUrl have values to work on.
        /// </summary>
        public Credential()
        {
            TorbebexLogger.GetLogger.Debug("Method: Credential - Started");
            Id = 0;
            Name = string.Empty;
            IsSelected = false;
            AccessType = AccessType.One;
            TorbebexLogger.GetLogger.Debug("Method: Credential - Finished");
        }
    }

    public class ModalDialogAddCredentialViewModel : BindableBase
    {
        private List<Credential> _credentials;
        private CredentialConfigurationType _credentialConfigurationType;
        private long _entityId;
        private readonly ICredentialService _service;
        #region Constructor

        public ModalDialogAddCredentialViewModel()
        {
            TorbebexLogger.GetLogger.Debug("Method: ModalDialogAddCredentialViewModel - Started");
            _service = new CredentialService();
            SelectAddButtonCommand = new DelegateCommand(OnSelectAddButtonCommand);
            SelectCancelButtonCommand = new DelegateCommand(OnSelectCancelButtonCommand);
            // The credential command gets the same service instance as this view model, so both
            // work against one service object.
            SelectCredentialCommand = new CredentialCommand(_service);
            // Starts as an empty list so the Add command finds no selection, rather than a null
            // list, if it runs before InitializeCredentials.
            AvailableCredentials = new List<Credential>();
            TorbebexLogger.GetLogger.Debug("Method: ModalDialogAddCredentialViewModel - Finished");
        }

        #endregion

        public void InitializeCredentials()
        {
            TorbebexLogger.GetLogger.Debug("Method: InitializeCredentials - Started");
            // Replacing the list raises a change notification through SetProperty; ticking a row
            // does not, since Credential raises none, and IsSelected is only read when Add runs.
            AvailableCredentials = _service.GetCredentials(EntityId, CredentialConfigurationType);
            TorbebexLogger.GetLogger.Debug("Method: InitializeCredentials - Finished");
        }

        #region Commands

        public ICommand SelectAddButtonCommand { get; private set; }
        public ICommand SelectCredentialCommand { get; private set; }
        public ICommand SelectCancelButtonCommand { get; private set; }
        #endregion

        #region Properties

        public List<Credential> AvailableCredentials
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: AvailableCredentials - Started");
                return _credentials;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: AvailableCredentials - Started");
                // SetProperty stores the value and raises PropertyChanged only when it differs
                // from the current one.
                SetProperty(ref _credentials, value);
            }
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
            }
        }

        public CredentialConfigurationType CredentialConfigurationType
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: CredentialConfigurationType - Started");
                return _credentialConfigurationType;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: CredentialConfigurationType - Started");
                SetProperty(ref _credentialConfigurationType, value);
            }
        }
        #endregion

        #region Handlers

        private void OnSelectCancelButtonCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnSelectCancelButtonCommand - Started");
            CurrentApplication.EventSystem.Publish(new ModalDialogCredentialCancelEvent());
            TorbebexLogger.GetLogger.Debug("Method: OnSelectCancelButtonCommand - Finished");
        }

        private void OnSelectAddButtonCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnSelectAddButtonCommand - Started");
            // Reads IsSelected from every row at the moment of the click; with nothing ticked, an
            // empty id list is still sent to the service.
            var selectedCredentialIds =
                AvailableCredentials.Where(item => item.IsSelected).Select(item => item.Id).ToList();
            // A configuration type other than these two calls no service method, yet the add event
            // below is still published.
            switch (CredentialConfigurationType)
            {
                case CredentialConfigurationType.CredentialType:
                    _service.AddCredentialsToScanningMethod(EntityId, selectedCredentialIds);
                    break;
                case CredentialConfigurationType.MappingType:
                    _service.AddCredentialsToMapping(EntityId, selectedCredentialIds);
                    break;
            }
            CurrentApplication.EventSystem.Publish(new ModalDialogCredentialAddEvent());
            TorbebexLogger.GetLogger.Debug("Method: OnSelectAddButtonCommand - Finished");
        }

        #endregion
    }
}
