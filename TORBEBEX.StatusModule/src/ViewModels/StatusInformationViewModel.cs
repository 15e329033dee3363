/*
 * Backs a status display with three kinds of state: a message line and its colour, an application
 * mode label with tooltip title, text and image, and a progress indicator with its message. The
 * constructor fills every value once, reading the mode and loader errors from CurrentApplication.
 * It then subscribes two handlers to the application event system. In this class only those
 * handlers change the message, colour and progress state afterwards. Each public setter goes
 * through SetProperty, so bound views receive change notifications.
 */
using System;
using System.Text;
using System.Windows;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.BusinessRules.ApplicationLoader;
using TORBEBEX.Core.BOL.Logger;
using TORBEBEX.Core.BOL.Logger.Repositories.EnterpriseLibraryRepository;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Mvvm;
using Unity;
using ServiceStack.Text;

namespace TORBEBEX.StatusModule.ViewModels
{
    /// <summary>
    /// Class StatusInformationViewModel.
    /// </summary>
    public class StatusInformationViewModel : BindableBase
    {
        #region Private Members

        private string _applicationMode;
        private string _applicationModeToolTipContent;
        private string _applicationModeToolTipImage;
        private string _applicationModeToolTipTitle;
        private string _currentDateTime;
        private string _currentDateTimeColor;
        private Visibility _operationStatusProgressBar;
        private string _progressMessage;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StatusInformationViewModel"/> class.
        /// </summary>
        public StatusInformationViewModel()
        {
            TorbebexLogger.GetLogger.Debug("Method: StatusInformationViewModel - Started");

            // Black is also the colour the message handler uses for non-error messages, so the
            // initial date text and ordinary messages look the same.
            CurrentDateTimeColor = "Black";

            // The cast requires the ILogger registered in the container to be a
            // LoggerElRepository; any other implementation throws InvalidCastException and the
            // view model is not constructed.
            var traceManager = new TraceManager(((LoggerElRepository) UnityContainer.Resolve<ILogger>()).LogWriter);

            // The message line starts with the current culture's long date pattern and no time;
            // the same property later holds event message text.
            CurrentDateTime = DateTime.Now.ToLongDateString();
            // The mode label and tooltip values are computed only here, from the mode in effect at
            // construction.
            ApplicationMode = GetApplicationModeNotification();
            ApplicationModeToolTipTitle = GetApplicationModeToolTipTitleNotification();
            ApplicationModeToolTipContent = GetApplicationModeToolTipContentNotification();
            ApplicationModeToolTipImage = GetApplicationModeToolTipImage();
            // Progress stays hidden until a scan event reports that a process is running.
            OperationStatusProgressBar = Visibility.Collapsed;

            // Both subscriptions must happen in the constructor because, after it, nothing else in
            // this class sets the message, colour or progress state.
            CurrentApplication.EventSystem.Subscribe<CustomStringEvent>(OnCustomStringEvent);
            CurrentApplication.EventSystem.Subscribe<ScanProcessStateEvent>(OnScanProcessEvent);

            TorbebexLogger.GetLogger.Debug("Method: StatusInformationViewModel - Finished");
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Replaces the date or earlier message outright and recomputes the colour every time. An
        /// error message turns the text red, and the next non-error message turns it back to black.
        /// </summary>
        private void OnCustomStringEvent(CustomStringEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnCustomStringEvent - Started");
            TorbebexLogger.GetLogger.Trace("Method: OnCustomStringEvent - Parameter {0}", entity.Dump());

            CurrentDateTime = entity.Message;

            if (entity.IsErrorMessage)
                CurrentDateTimeColor = "Red";
            else
                CurrentDateTimeColor = "Black";

            TorbebexLogger.GetLogger.Debug("Method: OnCustomStringEvent - Finished");
        }

        /// <summary>
        /// Visibility follows IsRunning exactly. The message falls back to "Working..." when
        /// ProcessMessage is null or empty, even when the process has stopped. For example,
        /// IsRunning true with an empty message gives Visible and "Working...". IsRunning false
        /// with "Done" gives Collapsed and "Done".
        /// </summary>
        private void OnScanProcessEvent(ScanProcessStateEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnScanProcessEvent - Started");
            TorbebexLogger.GetLogger.Trace("Method: OnScanProcessEvent - Parameter {0}", entity.Dump());

            OperationStatusProgressBar = entity.IsRunning ? Visibility.Visible : Visibility.Collapsed;
            ProgressMessage = !string.IsNullOrEmpty(entity.ProcessMessage) ? entity.ProcessMessage : "Working...";

            TorbebexLogger.GetLogger.Debug("Method: OnScanProcessEvent - Finished");
        }

        #endregion

        #region Public Members

        public string CurrentDateTimeColor
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property: CurrentDateTimeColor Get Call");
                return _currentDateTimeColor;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property: CurrentDateTimeColor Set Call");
                TorbebexLogger.GetLogger.Trace("Property: CurrentDateTimeColor Set Parameter {0}", value);
                // SetProperty stores the value and raises PropertyChanged only when the new value
                // differs from the stored one, so repeated identical messages do not notify the
                // view.
                SetProperty(ref _currentDateTimeColor, value);
            }
        }

        public string CurrentDateTime
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property: CurrentDateTime Get Call");
                return _currentDateTime;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property: CurrentDateTime Set Call");
                TorbebexLogger.GetLogger.Trace("Property: CurrentDateTime Set Parameter {0}", value);
                SetProperty(ref _currentDateTime, value);
            }
        }

        public string ApplicationMode
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property: ApplicationMode Get Call");
                return _applicationMode;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property: ApplicationMode Set Call");
                TorbebexLogger.GetLogger.Trace("Property: ApplicationMode Set Parameter {0}", value);
                SetProperty(ref _applicationMode, value);
            }
        }

        public string ApplicationModeToolTipTitle
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property: ApplicationModeToolTipTitle Get Call");
                return _applicationModeToolTipTitle;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property: ApplicationModeToolTipTitle Set Call");
                TorbebexLogger.GetLogger.Trace("Property: ApplicationModeToolTipTitle Set Parameter {0}", value);
                SetProperty(ref _applicationModeToolTipTitle, value);
            }
        }

        public string ApplicationModeToolTipContent
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property: ApplicationModeToolTipContent Get Call");
                return _applicationModeToolTipContent;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property: ApplicationModeToolTipContent Set Call");
                TorbebexLogger.GetLogger.Trace("Property: ApplicationModeToolTipContent Set Parameter {0}", value);
                SetProperty(ref _applicationModeToolTipContent, value);
            }
        }

        public string ApplicationModeToolTipImage
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property: ApplicationModeToolTipImage Get Call");
                return _applicationModeToolTipImage;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property: ApplicationModeToolTipImage Set Call");
                TorbebexLogger.GetLogger.Trace("Property: ApplicationModeToolTipImage Set Parameter {0}", value);
                SetProperty(ref _applicationModeToolTipImage, value);
            }
        }

        /// <summary>
        /// Exposed as Visibility rather than bool, so a view can bind it to an element's Visibility
        /// without a converter.
        /// </summary>
        public Visibility OperationStatusProgressBar
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property: OperationStatusProgressBar Get Call");
                return _operationStatusProgressBar;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property: OperationStatusProgressBar Set Call");
                TorbebexLogger.GetLogger.Trace("Property: OperationStatusProgressBar Set Parameter {0}", value.Dump());
                SetProperty(ref _operationStatusProgressBar, value);
            }
        }

        /// <summary>
        /// Gets the unity container.
        /// </summary>
        private IUnityContainer UnityContainer
        {
            // Reads CurrentApplication.UnityContainer on every access and keeps no copy, so it
            // always reflects the container currently set on the application.
            get
            {
                TorbebexLogger.GetLogger.Debug("Property: UnityContainer Get Call");
                return CurrentApplication.UnityContainer;
            }
        }

        /// <summary>
        /// Gets the logger.
        /// </summary>
        private ILoggerFacade Logger
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property: Logger Get Call");
                // Resolves a new lookup on every read and returns null instead of throwing when no
                // container is set, so callers must check for null.
                return UnityContainer != null ? UnityContainer.Resolve<ILoggerFacade>() : null;
            }
        }

        /// <summary>
        /// Set only by the scan event handler, together with the progress visibility.
        /// </summary>
        public string ProgressMessage
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property: ProgressMessage Get Call");
                return _progressMessage;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property: ProgressMessage Set Call");
                TorbebexLogger.GetLogger.Trace("Property: ProgressMessage Set Parameter {0}", value);
                SetProperty(ref _progressMessage, value);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the application mode tool tip image.
        /// </summary>
        /// <returns>System.String.</returns>
        private string GetApplicationModeToolTipImage()
        {
            // Returns a relative image path for the current mode. A mode matching neither case
            // yields an empty string.
            TorbebexLogger.GetLogger.Debug("Method: GetApplicationModeToolTipImage - Started");

            var imagePath = string.Empty;

            switch (CurrentApplication.Mode)
            {
                case TORBEBEX.Desktop.Common.ApplicationMode.FullMode:
                    imagePath = @"../Resources/Images/checkGreen.png";
                    break;
                case TORBEBEX.Desktop.Common.ApplicationMode.RestrictedMode:
                    imagePath = @"../Resources/Images/lightYellow48.png";
                    break;
            }

            TorbebexLogger.GetLogger.Debug("Method: GetApplicationModeToolTipImage - Finished");

            return imagePath;
        }

        /// <summary>
        /// Gets the application mode tool tip title notification.
        /// </summary>
        /// <returns>System.String.</returns>
        private string GetApplicationModeToolTipTitleNotification()
        {
            TorbebexLogger.GetLogger.Debug("Method: GetApplicationModeToolTipTitleNotification - Started");

            var builder = new StringBuilder();

            // AppendLine adds a trailing newline, so the title is, for example, "Full mode"
            // followed by a line break. A mode matching neither case gives an empty string.
            switch (CurrentApplication.Mode)
            {
                case TORBEBEX.Desktop.Common.ApplicationMode.FullMode:
                    builder.AppendLine("Full mode");
                    break;
                case TORBEBEX.Desktop.Common.ApplicationMode.RestrictedMode:
                    builder.AppendLine("Restricted mode");
                    break;
            }

            TorbebexLogger.GetLogger.Debug("Method: GetApplicationModeToolTipTitleNotification - Finished");
            return builder.ToString();
        }

        /// <summary>
        /// Gets the application mode tool tip content notification.
        /// </summary>
        /// <returns>System.String.</returns>
        private string GetApplicationModeToolTipContentNotification()
        {
            TorbebexLogger.GetLogger.Debug("Method: GetApplicationModeToolTipContentNotification - Started");

            var builder = new StringBuilder();

            // Full mode gives a fixed two-line text. Restricted mode lists the loader's validation
            // errors. Any other mode leaves the content empty.
            switch (CurrentApplication.Mode)
            {
                case TORBEBEX.Desktop.Common.ApplicationMode.FullMode:
                    builder.AppendLine("The application is running as Full application mode.");
                    builder.AppendLine("It means that there aren't any restrictions for getting information.");
                    break;
                case TORBEBEX.Desktop.Common.ApplicationMode.RestrictedMode:
                    builder.AppendLine(
                        "The application is running as Restricted application mode and has some restrictions base on getting validation errors:");
                    // The blank line separates the heading from the list of errors.
                    builder.AppendLine("");

                    // With no errors only the heading and a blank line are shown.
                    foreach (BusinessRule error in CurrentApplication.Loader.Errors)
                    {
                        // The foreach casts each entry of Errors to BusinessRule, so any other
                        // item type throws InvalidCastException. Each message is followed by a
                        // blank line. With two errors, the content is heading, blank, first
                        // message, blank, second message, blank.
                        builder.AppendLine(error.ErrorMessage);
                        builder.AppendLine("");
                    }

                    break;
            }

            TorbebexLogger.GetLogger.Debug("Method: GetApplicationModeToolTipContentNotification - Finished");
            return builder.ToString();
        }

        /// <summary>
        /// Gets the application mode notification.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetApplicationModeNotification()
        {
            TorbebexLogger.GetLogger.Debug("Method: GetApplicationModeNotification - Started");
            // Concatenating the enum uses its name, so full mode reads "Mode: FullMode".
            var notification = "Mode: " + CurrentApplication.Mode;
            TorbebexLogger.GetLogger.Debug("Method: GetApplicationModeNotification - Finished");

            return notification;
        }

        #endregion
    }
}
