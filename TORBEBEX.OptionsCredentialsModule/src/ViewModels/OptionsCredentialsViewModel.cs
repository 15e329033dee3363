/*
 * View model for the credentials screen, holding the two grid lists and the seven commands the
 * view binds to. The constructor resolves the service from the application's Unity container and
 * subscribes to UpdateScanningCredentialDataEvent. It then loads the data and builds the commands.
 * The remove commands publish that event after deleting, and the handler reloads both lists from a
 * fresh CredentialManager. The add, edit and mapping commands only publish dialog events, leaving
 * the work to whoever handles them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Mvvm;
using Unity;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.DAL;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.OptionsCredentialsModule.Services;
using TORBEBEX.OptionsCredentialsModule.ViewModels.Commands;

namespace TORBEBEX.OptionsCredentialsModule.ViewModels
{
    public class OptionsCredentialsViewModel : BindableBase
    {
        #region Commands
        public ICommand AddMappingCommand { get; private set; }
        public ICommand RemoveMappingCommand { get; private set; }
        public ICommand UpdateMappingCommand { get; private set; }
        public ICommand CredentialMappingCommand { get; private set; }
        public ICommand AddCredentialCommand { get; private set; }
        public ICommand EditCredentialCommand { get; private set; }
        public ICommand RemoveCredentialCommand { get; private set; }
        #endregion

        #region Properties
        private List<Credential> _credentials;
        public List<Credential> Credentials
        {
            get
            {
                TorbebexLogger.GetLogger.Debug($"Property GET: {nameof(Credentials)} - Started");
                return _credentials;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug($"Property SET: {nameof(Credentials)} - Started");
                // SetProperty raises PropertyChanged only when the value differs by Equals, which
                // for List means a different reference. A reload always brings new lists, so the
                // grid refreshes, while changing a list in place would not notify.
                SetProperty(ref _credentials, value);
            }
        }

        private List<Mapping> _mappings;
        public List<Mapping> Mappings
        {
            get
            {
                TorbebexLogger.GetLogger.Debug($"Property GET: {nameof(Mappings)} - Started");
                return _mappings;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug($"Property SET: {nameof(Mappings)} - Started");
                SetProperty(ref _mappings, value);
            }
        }

        #endregion

        #region Private properties

        private readonly IOptionsCredentialsService _service;
        private IUnityContainer UnityContainer
        {
            get
            {
                TorbebexLogger.GetLogger.Debug($"Property GET: {nameof(UnityContainer)} - Started");
                return CurrentApplication.UnityContainer;
            }
        }
        private ILoggerFacade Logger
        {
            get
            {
                TorbebexLogger.GetLogger.Debug($"Property GET: {nameof(Logger)} - Started");
                // Resolves ILoggerFacade again on each get and gives null when there is no
                // container.
                return UnityContainer?.Resolve<ILoggerFacade>();
            }
        }

        #endregion

        #region Ctor

        public OptionsCredentialsViewModel()
        {
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(OptionsCredentialsViewModel)} - Started");
            // CurrentApplication.UnityContainer must be set, with IOptionsCredentialsService
            // registered, before this view model is created, or construction fails here.
            _service = UnityContainer.Resolve<IOptionsCredentialsService>();
            // Subscribed before the first load so that any update published from now on reloads
            // both lists through InitializeData.
            CurrentApplication.EventSystem.Subscribe<UpdateScanningCredentialDataEvent>(OnUpdateScanningCredentialDataEvent);
            InitializeData();
            InitializeCredentialEvents();
            InitializeMappingEvents();
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(OptionsCredentialsViewModel)} - Finished");
        }

        #endregion

        #region Initialize

        private void InitializeData()
        {
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(InitializeData)} - Started");

            var data = _service.GetCredentialData();

            // Both lists are replaced as a whole from a new CredentialManager, which rereads the
            // data store on every call.
            Credentials = data.Credentials;
            Mappings = data.Mappings;

            TorbebexLogger.GetLogger.Debug($"Method: {nameof(InitializeData)} - Finished");
        }

        private void OnUpdateScanningCredentialDataEvent(UpdateScanningCredentialDataEvent obj)
        {
            TorbebexLogger.GetLogger.Info($"Method: {nameof(OnUpdateScanningCredentialDataEvent)} - Started");

            InitializeData();

            TorbebexLogger.GetLogger.Info($"Method: {nameof(OnUpdateScanningCredentialDataEvent)} - Finished");
        }

        #endregion

        #region Mapping

        private void InitializeMappingEvents()
        {
            TorbebexLogger.GetLogger.Info($"Method: {nameof(InitializeMappingEvents)} - Started");

            AddMappingCommand = new DelegateCommand(() =>
            {
                TorbebexLogger.GetLogger.Info($"Method: {nameof(InitializeMappingEvents)} delegate - Started");

                // Opens the mapping dialog with Id 0, the same event that MappingUpdater sends
                // with a selected row's Id.
                CurrentApplication.EventSystem.Publish(new CredentialMappingModalDialogEvent { Id = 0, IsVisible = true });

                TorbebexLogger.GetLogger.Info($"Method: {nameof(InitializeMappingEvents)} delegate - Finished");
            });

            RemoveMappingCommand = new MappingRemover(_service);
            UpdateMappingCommand = new MappingUpdater(_service);

            // Needs exactly one selected row and shows a warning dialog otherwise.
            CredentialMappingCommand = new ScanningMappingAddCredential(_service);

            TorbebexLogger.GetLogger.Info($"Method: {nameof(InitializeMappingEvents)} - Finished");
        }

        #endregion

        #region Credentials

        private void InitializeCredentialEvents()
        {
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(InitializeCredentialEvents)} - Started");

            // Add and edit are both CredentialEditor: without a parameter it opens the dialog with
            // Id 0, and with a selection it uses the first row's Id.
            AddCredentialCommand = new CredentialEditor(_service);
            EditCredentialCommand = new CredentialEditor(_service);
            RemoveCredentialCommand = new CredentialRemover(_service);

            TorbebexLogger.GetLogger.Debug($"Method: {nameof(InitializeCredentialEvents)} - Finished");
        }

        #endregion
    }
}
