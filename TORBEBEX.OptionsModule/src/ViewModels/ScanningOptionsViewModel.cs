/*
 * Backs the scanning options screen. It loads the stored options once through OptionService,
 * copies them into bindable properties, and saves the whole set again whenever a setter gets a
 * non-null value that differs from the last saved one. Each setter runs in the same order:
 * SetProperty, then InnerSave, then a side effect such as applying thread counts to idle managers,
 * publishing an event or validating the Nmap path. _optionItem is both the source at load and the
 * snapshot InnerSave compares against, so it must exist before any setter runs. Visibility is
 * driven from outside through ScanningOptionsScreenEvent.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Mvvm;
using Unity;
using Microsoft.Win32;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.BusinessRules.ApplicationLoader;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.BOL.Logger;
using TORBEBEX.Core.BOL.Managers;
using TORBEBEX.Core.DAL;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.OptionsModule.Services;
using TORBEBEX.Core.BOL.Logger.Repositories.EnterpriseLibraryRepository;
using ServiceStack.Text;

namespace TORBEBEX.OptionsModule.ViewModels
{
    public class ScanningOptionsViewModel : BindableBase
    {
        /// <summary>
        /// Holds the snapshot that was last loaded or sent for saving. InnerSave compares new
        /// values against it and Save writes into it.
        /// </summary>
        private readonly OptionItem _optionItem;
        private readonly IOptionService _optionService;

        private string _applicationPath;
        private string _authorName;
        private int _computerThreads;
        private Visibility _elementVisibility;
        private int _ipThreads;
        private bool _isEnableScanLoggin;
        private bool _isUseNMapApplicationWithoutInstaller;
        /// <summary>
        /// Becomes true after the first saved change; ShowNumberOfThreadsChangedWarning needs it to
        /// be true before it warns.
        /// </summary>
        private bool _isSettingsChanged;
        /// <summary>
        /// Limits the running-scan warning to one dialog until IsSettingsChanged goes from true to
        /// false.
        /// </summary>
        private bool _isComputerThreadsWarnignShown;

        public ScanningOptionsViewModel()
        {
            TorbebexLogger.GetLogger.Debug("Method: ScanningOptionsViewModel - Started");
            var traceManager = new TraceManager(((LoggerElRepository)UnityContainer.Resolve<ILogger>()).LogWriter);

            _elementVisibility = Visibility.Collapsed;

            // The screen's visibility is changed only through this event; it starts collapsed
            // above.
            CurrentApplication.EventSystem.Subscribe<ScanningOptionsScreenEvent>(entityEvent =>
            {
                ElementVisibility = entityEvent.Visibility;
            });
            OpenFileCommand = new DelegateCommand(OnOpenFileCommand);

            // _optionItem must be loaded before Initialize, because every setter reads the
            // matching _optionItem field as the old value and would throw on null.
            _optionService = new OptionService();
            _optionItem = _optionService.GetOptionItem();
            // Starts unchanged, so ShowNumberOfThreadsChangedWarning stays silent while Initialize
            // assigns the loaded values.
            IsSettingsChanged = false;

            Initialize();
            TorbebexLogger.GetLogger.Debug("Method: ScanningOptionsViewModel - Finished");
        }

        private void Initialize()
        {
            TorbebexLogger.GetLogger.Debug("Method: Initialize - Started");
                // Each assignment goes through its setter, so loaded values reach the managers and
                // events. InnerSave does not save, because each value equals the one in
                // _optionItem; for example, ComputerThreads 8 against 8 gives no save. An empty
                // ApplicationPath is skipped by its setter, and a null AuthorName is skipped by
                // InnerSave.
                IsEnableScanLoggin = _optionItem.IsEnableScanLoggin;
                ComputerThreads = _optionItem.ComputerThreads;
                IpThreads = _optionItem.IpThreads;
                ApplicationPath = _optionItem.ApplicationPath;
                AuthorName = _optionItem.AuthorName;

            // Set after ApplicationPath, so path validation here sees the loaded path. When the
            // flag is false, nothing is checked, so no dialog is raised on load.
            IsUseNMapApplicationWithoutInstaller = _optionItem.IsUseNMapApplicationWithoutInstaller;
            TorbebexLogger.GetLogger.Debug("Method: Initialize - Finished");
        }

        private void Save()
        {
            TorbebexLogger.GetLogger.Debug("Method: Save - Started");
            // Copies every bound property, not only the one that changed, so one save writes the
            // whole set.
            _optionItem.IsEnableScanLoggin = IsEnableScanLoggin;
            _optionItem.ComputerThreads = ComputerThreads;
            _optionItem.IpThreads = IpThreads;
            _optionItem.ApplicationPath = ApplicationPath;

            _optionItem.IsUseNMapApplicationWithoutInstaller = IsUseNMapApplicationWithoutInstaller;

            _optionItem.AuthorName = AuthorName;

            // _optionItem now holds these values, so later InnerSave calls compare against them.
            _optionService.SaveOptionItem(_optionItem);
            TorbebexLogger.GetLogger.Debug("Method: Save - Finished");
        }

        private void InnerSave(object value, object oldValue)
        {
            TorbebexLogger.GetLogger.Debug("Method: InnerSave - Started");
            // Saves only for a non-null value that differs from the stored one, with both compared
            // as boxed objects. For example, ComputerThreads 12 against 8 saves and sets
            // IsSettingsChanged, while 12 against 12 does nothing. Clearing a value to null is
            // never saved.
            if (_optionItem != null && value != null && !value.Equals(oldValue))
            {
                Save();
                IsSettingsChanged = true;
            }
            TorbebexLogger.GetLogger.Debug("Method: InnerSave - Finished");
        }

        private void ShowNumberOfThreadsChangedWarning()
        {
            TorbebexLogger.GetLogger.Debug("Method: ShowNumberOfThreadsChangedWarning - Started");
            // Once shown, the warning stays silent until IsSettingsChanged is reset from true to
            // false.
            if (_isComputerThreadsWarnignShown) return;
            // Warns only while either manager is running, because the thread-count setters apply a
            // new value only to an idle manager.
            if (CurrentApplication.NetworkExplorer.DiscoveryManager.IsRunning || CurrentApplication.NetworkExplorer.ScanManager.IsRunning)
            {
                if (IsSettingsChanged)
                {
                    CurrentApplication.EventSystem.Publish(new ModalDialogEvent
                    {
                        Title = "Scan process is in progress",
                        Message = "Your changes will apply after scanning process is finished",
                        DialogType = ModalDialogType.Warning
                    });
                    _isComputerThreadsWarnignShown = true;
                }

            }
            TorbebexLogger.GetLogger.Debug("Method: ShowNumberOfThreadsChangedWarning - Finished");
        }

        #region File Commands

        public ICommand OpenFileCommand { get; private set; }

        private void OnOpenFileCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnOpenFileCommand - Started");
            // Allows a single .exe selection, starting in the user's documents folder.
            var openFileDialog = new OpenFileDialog
            {
                Multiselect = false,
                DefaultExt = "*.exe",
                Filter = "Application Files (*.exe)|*.exe",
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal)
            };

            // ShowDialog returns bool?, so both cancel and null leave ApplicationPath unchanged.
            if (openFileDialog.ShowDialog() == true)
            {
                // Going through the setter saves the path and validates it against the Nmap flag.
                ApplicationPath = openFileDialog.FileName;
            }
            TorbebexLogger.GetLogger.Debug("Method: OnOpenFileCommand - Finished");
        }

        #endregion

        #region Services

        /// <summary>
        /// The container comes from CurrentApplication; the constructor uses it to resolve ILogger.
        /// </summary>
        private IUnityContainer UnityContainer
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: UnityContainer - Started");
                return CurrentApplication.UnityContainer;
            }
        }

        private ILoggerFacade Logger
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: Logger - Started");
                // Returns null when no container is available, instead of trying to resolve.
                if (UnityContainer != null)
                    return UnityContainer.Resolve<ILoggerFacade>();

                return null;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// The screen's bound visibility, set from ScanningOptionsScreenEvent.
        /// </summary>
        public Visibility ElementVisibility
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: ElementVisibility - Started");
                return _elementVisibility;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: ElementVisibility - Started");
                // SetProperty raises change notification only when the value differs.
                SetProperty(ref _elementVisibility, value);
            }
        }

        public string ApplicationPath
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: ApplicationPath - Started");
                return _applicationPath;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: ApplicationPath - Started");
                // Null or empty input is ignored entirely, so the path cannot be cleared through
                // this setter.
                if (!string.IsNullOrEmpty(value))
                {
                    SetProperty(ref _applicationPath, value);
                    // Saving happens before validation, so a path rejected below is still stored.
                    InnerSave(value, _optionItem.ApplicationPath);

                    // Passes the current flag; while it is off, a failed check raises no dialog.
                    ValidateNmapPath(value, _isUseNMapApplicationWithoutInstaller);
                }
            }
        }

        public bool IsUseNMapApplicationWithoutInstaller
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: IsUseNMapApplicationWithoutInstaller - Started");
                return _isUseNMapApplicationWithoutInstaller;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: IsUseNMapApplicationWithoutInstaller - Started");
                SetProperty(ref _isUseNMapApplicationWithoutInstaller, value);
                // The flag is saved before validation, so it is stored even when the check below
                // then shows a dialog.
                InnerSave(value, _optionItem.IsUseNMapApplicationWithoutInstaller);

                // With the option on but no path set, this falls back to the parameterless rule
                // check. With the option off nothing is checked, so no dialog asks to disable it.
                if (value && !string.IsNullOrEmpty(ApplicationPath))
                {
                    ValidateNmapPath(ApplicationPath, value);
                }else if (value)
                {
                    ValidateNmapPath();
                }
            }
        }


        private void ValidateNmapPath()
        {
            TorbebexLogger.GetLogger.Debug("Method: ValidateNmapPath - Started");
            // Runs the rule's parameterless check, used when no path is set, and shows the same
            // dialog as the path overload when it fails.
            if (!new LoaderNMapRule().Validate())
            {
                CurrentApplication.EventSystem.Publish(new ModalDialogEvent
                {
                    Title = "Incorrect Path",
                    Message = "Provided file is not NMAP tool. Please provide the correct file or disable this option.",
                    DialogType = ModalDialogType.Exclamation
                });
            }
            TorbebexLogger.GetLogger.Debug("Method: ValidateNmapPath - Finished");
        }
        /// <summary>
        /// The caller passes the flag explicitly.
        /// </summary>
        private void ValidateNmapPath(string strPath, bool isUseNMapApplicationWithoutInstaller)
        {
            TorbebexLogger.GetLogger.Debug("Method: ValidateNmapPath - Started");
            // Dump serializes each parameter to text for the trace output.
            TorbebexLogger.GetLogger.Trace("Method: ValidateNmapPath- Parameters {0}", strPath.Dump());
            TorbebexLogger.GetLogger.Trace("Method: ValidateNmapPath- Parameters {0}", isUseNMapApplicationWithoutInstaller.Dump());
            // The rule always runs, but a failure shows up as a dialog only while the flag is on.
            if (!new LoaderNMapRule().Validate4NMAPPath(strPath))
            {
                if (isUseNMapApplicationWithoutInstaller)
                {
                    CurrentApplication.EventSystem.Publish(new ModalDialogEvent
                    {
                        Title = "Incorrect Path",
                        Message = "Provided file is not NMAP tool. Please provide the correct file or disable this option.",
                        DialogType = ModalDialogType.Exclamation
                    });
                }
            }
            TorbebexLogger.GetLogger.Debug("Method: ValidateNmapPath - Finished");
        }


        public bool IsEnableScanLoggin
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: IsEnableScanLoggin - Started");
                return _isEnableScanLoggin;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: IsEnableScanLoggin - Started");
                SetProperty(ref _isEnableScanLoggin, value);
                // Publishes on every set, including the one in Initialize, so scan-details
                // commands follow the loaded value; CanExecute is simply the new value.
                CurrentApplication.EventSystem.Publish(new ScanDetailsCommandEvent
                {
                    CanExecute = value,
                });
                InnerSave(value, _optionItem.IsEnableScanLoggin);
            }
        }

        public int ComputerThreads
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: ComputerThreads - Started");
                return _computerThreads;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: ComputerThreads - Started");
                // A running scan keeps its parallelism. The new count is still stored, and only
                // the warning tells the user it applies later. The value is passed on without a
                // range check.
                if (!CurrentApplication.NetworkExplorer.ScanManager.IsRunning)
                {
                    CurrentApplication.NetworkExplorer.ScanManager.SetNumberOfParallelTasks(value);
                }
                SetProperty(ref _computerThreads, value);
                InnerSave(value, _optionItem.ComputerThreads);

                // Called after InnerSave, so a real change has already set IsSettingsChanged.
                ShowNumberOfThreadsChangedWarning();
            }
        }

        public int IpThreads
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: IpThreads - Started");
                return _ipThreads;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: IpThreads - Started");
                // Same rule for the discovery manager: the count is applied only while it is idle.
                if (!CurrentApplication.NetworkExplorer.DiscoveryManager.IsRunning)
                {
                    CurrentApplication.NetworkExplorer.DiscoveryManager.SetNumberOfParallelTasks(value);
                }
                
                SetProperty(ref _ipThreads, value);
                InnerSave(value, _optionItem.IpThreads);

                // Shares the one-time warning flag with ComputerThreads, so after a warning for
                // one, changing the other stays silent until the flag is reset.
                ShowNumberOfThreadsChangedWarning();
            }
        }

        public string AuthorName
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: AuthorName - Started");
                return _authorName;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: AuthorName - Started");
                SetProperty(ref _authorName, value);
                // A null name is not saved, because InnerSave skips null values.
                InnerSave(value, _optionItem.AuthorName);
            }
        }

        public bool IsSettingsChanged
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: IsSettingsChanged - Started");
                return _isSettingsChanged;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: IsSettingsChanged - Started");
                // A change from true to false re-arms the one-time running-scan warning.
                if (_isSettingsChanged && !value)
                {
                    _isComputerThreadsWarnignShown = false;
                }

                SetProperty(ref _isSettingsChanged, value);
            }
        }

        #endregion
    }
}
