/*
 * Drives the update dialog. It downloads an update file with progress into a random temp folder,
 * then shuts the application down and starts the downloaded file. OnSelectUpdateButtonCommand
 * disables the Update and Cancel buttons, and DownloadFile creates the shared
 * CancellationTokenSource in _cts that the cancel handlers trip through CancelDownload. Progress
 * reports update the bar and the label; a failed download shows an error and closes the dialog,
 * while a cancelled one resets the label and the bar. Cancel and Close both record a metric, close
 * the dialog and open a feedback form; only Cancel also stops a running download.
 */
#region Usings

using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.BOL.Loader;
using TORBEBEX.Core.BOL.Managers;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.LayoutRootModule.Services;

#endregion

namespace TORBEBEX.LayoutRootModule.ViewModels
{
    internal class ModalDialogUpdateControlViewModel : BindableBase
    {
        #region Properties

        private const string GreetingMessageOnFeedbackForm = "Please tell us why you do not want to update to the new version";
        /// <summary>
        /// Read from the app settings once per instance; this is the address handed to
        /// UpdateLoader.
        /// </summary>
        private readonly string _uriToDownloadUpdate = ConfigurationManager.AppSettings["UpdateDownloadUrl"];
        public string UriToDownload => "https://portal.vendor.example/app/#/tools";
        public string TextUriToDownload => "C1 Tools Page";
        /// <summary>
        /// Fixed once per instance, so every download from this dialog writes to the same path
        /// inside a random folder name under the temp directory.
        /// </summary>
        private readonly string _pathToSave = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), @"cnat.exe");
        private string _downloadProcessText = "Download from server...";
        public string DownloadProcessText { get { return _downloadProcessText; } private set { if (_downloadProcessText != value) { _downloadProcessText = value; OnPropertyChanged(() => DownloadProcessText); } } }

        private bool _enableButtons = true;
        /// <summary>
        /// The Update and Cancel commands both use this flag as their can-execute check; the setter
        /// raises CanExecuteChanged on each so the bound buttons query it again.
        /// </summary>
        public bool EnabledCancelAndUpdateButtons
        {
            get { return _enableButtons; }
            private set
            {
                if (_enableButtons != value)
                {
                    _enableButtons = value;
                    SelectCancelButtonCommand.RaiseCanExecuteChanged();
                    SelectUpdateButtonCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// DownloadFile creates a new source for each download; the update handler clears it when
        /// that download ends, unless a newer one has replaced it.
        /// </summary>
        private CancellationTokenSource _cts = null;
        public DelegateCommand SelectUpdateButtonCommand { get; }
        public DelegateCommand SelectCancelButtonCommand { get; }
        public DelegateCommand SelectCloseButtonCommand { get; }
        public DelegateCommand SelectLinkCommand { get; }
        public DelegateCommand SelectCancelUpdateButtonCommand { get; }

        private int _currentDownloadProgress = 0;
        public int CurrentDownloadProgress { get { return _currentDownloadProgress; } private set { if (_currentDownloadProgress != value) { _currentDownloadProgress = value; OnPropertyChanged(() => CurrentDownloadProgress); } } }

        #endregion

        #region Constructor
        public ModalDialogUpdateControlViewModel()
        {
            SelectUpdateButtonCommand = new DelegateCommand(OnSelectUpdateButtonCommand, () => EnabledCancelAndUpdateButtons);
            SelectCancelButtonCommand = new DelegateCommand(OnSelectCancelButtonCommand, () => EnabledCancelAndUpdateButtons);
            SelectCloseButtonCommand = new DelegateCommand(OnSelectCloseButtonCommand);
            SelectLinkCommand = new DelegateCommand(OnSelectLinkCommand);
            SelectCancelUpdateButtonCommand = new DelegateCommand(OnSelectCancelUpdateButtonCommand);
        }
        #endregion
        private async void OnSelectUpdateButtonCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnSelectUpdateButtonCommand - Started");
            EnabledCancelAndUpdateButtons = false; // disable buttons
            MetricsCollectionManager.EventOccured(MetricsEvent.UpdateAppButtonClick);
            CurrentApplication.EventSystem.Publish(new ModalDialogUpdateStartedEvent());
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            // DownloadFile runs synchronously up to its first await, so _cts already holds the
            // source for this download when it is read below.
            Task<Task> download = DownloadFile();
            // This click's own token source: a later click, once this download is cancelled, makes
            // its own.
            CancellationTokenSource cts = _cts;
            // Every outcome that DownloadFile catches completes the outer task with the loader's
            // task. Its Status tells success (RanToCompletion) apart from cancellation or failure,
            // and only success launches the file.
            Task loadTask = await download;
            stopWatch.Stop();
            if (loadTask.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    // Keeps the finished state on screen for at least a second: a download that
                    // took 300 ms waits another 700 ms, and one of 1000 ms or more waits not at
                    // all.
                    if (stopWatch.ElapsedMilliseconds < 1000)
                    {
                        await Task.Delay(1000 - (int)stopWatch.ElapsedMilliseconds, cts.Token);
                    }
                    Application.Current.Shutdown();
                    Process.Start(_pathToSave);
                }
                catch (OperationCanceledException)
                {
                    // The update was cancelled during the delay: the program goes on.
                }
            }
            cts.Dispose();
            if (_cts == cts) _cts = null;
            TorbebexLogger.GetLogger.Debug("Method: OnSelectUpdateButtonCommand - Finished");
        }

        private async Task<Task> DownloadFile()
        {
            UpdateLoader updateLoader = new UpdateLoader();
            // A Progress<T> created on the UI thread posts each report back to that thread, so
            // ProgressChanged can set bound properties.
            Progress<int> progress = new Progress<int>(ProgressChanged);
            _cts = new CancellationTokenSource();
            // The random folder in _pathToSave does not exist yet and must be created before the
            // loader writes into it.
            Directory.CreateDirectory(Path.GetDirectoryName(_pathToSave));
            Task loadTask = updateLoader.LoadFile(_uriToDownloadUpdate, _pathToSave, progress, _cts.Token);
            try
            {
                await loadTask;
            }
            catch (OperationCanceledException)
            {
                // Cancellation is not treated as an error: the label and bar are reset and the
                // cancelled task goes back to the caller.
                CancelDownloadLabelText();
            }
            catch (Exception e)
            {
                TorbebexLogger.GetLogger.Warn("Method: OnSelectUpdateButtonCommand - Exception");
                TorbebexLogger.GetLogger.Warn(e);
                // A failure shows a message and closes the dialog; the faulted task is returned,
                // so the caller skips launching.
                MessageBox.Show("Download failed", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                CurrentApplication.EventSystem.Publish(new ModalDialogUpdateCloseEvent()); // Close
                return loadTask;
            }
            return loadTask;
        }
        private void ProgressChanged(int progressValue)
        {
            CurrentDownloadProgress = progressValue;
            // Only a report of exactly 100 switches the label to the completed text.
            if (progressValue == 100)
                DownloadProcessText = "Download completed";
        }
        private void OnSelectCancelUpdateButtonCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnSelectCancelUpdateButtonCommand - Started");
            CancelDownload();
            CancelDownloadLabelText();
            // Re-enabled so the user can start another download or leave with Cancel.
            EnabledCancelAndUpdateButtons = true; // enable buttons
            TorbebexLogger.GetLogger.Debug("Method: OnSelectCancelUpdateButtonCommand - Finished");
        }
        private void CancelDownloadLabelText()
        {
            DownloadProcessText = "Download process cancelled";
            CurrentDownloadProgress = 0;
        }
        private void CancelDownload()
        {
            try
            {
                // _cts is null before any download and after a finished download has been cleared;
                // in that case nothing is cancelled.
                _cts?.Cancel(); // cancel download
            }
            catch (ObjectDisposedException e)
            {
                TorbebexLogger.GetLogger.Warn("Method: CancelDownload - ObjectDisposedException");
                TorbebexLogger.GetLogger.Warn(e);
            }
            catch (AggregateException e)
            {
                // Cancel gathers exceptions thrown by registered callbacks into an
                // AggregateException; that case is shown to the user and logged.
                MessageBox.Show("Cancellation of download failed", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                TorbebexLogger.GetLogger.Warn("Method: CancelDownload - AggregateException");
                TorbebexLogger.GetLogger.Warn(e);
            }
        }
        private void OnSelectCancelButtonCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnSelectCancelButtonCommand - Started");
            // Stops any running download before the dialog closes and the feedback form opens.
            CancelDownload();
            CloseAndCallFeedBack();
            TorbebexLogger.GetLogger.Debug("Method: OnSelectCancelButtonCommand - Finished");
        }
        private void CloseAndCallFeedBack()
        {
            TorbebexLogger.GetLogger.Debug("Method: CloseAndCallFeedBack - Started");
            MetricsCollectionManager.EventOccured(MetricsEvent.UpdateAppButtonCancel);
            CurrentApplication.EventSystem.Publish(new ModalDialogUpdateCloseEvent()); // close Dialog
            CurrentApplication.EventSystem.Publish(new FeedbackFormShowEvent { GreetingMessage = GreetingMessageOnFeedbackForm });               // open FeedbackDialog
            TorbebexLogger.GetLogger.Debug("Method: CloseAndCallFeedBack - Finished");
        }
        private void OnSelectCloseButtonCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnSelectCloseButtonCommand - Started");
            // Unlike Cancel, Close does not cancel a running download first.
            CloseAndCallFeedBack();
            TorbebexLogger.GetLogger.Debug("Method: OnSelectCloseButtonCommand - Finished");
        }
        private void OnSelectLinkCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnSelectLinkCommand - Started");
            MetricsCollectionManager.EventOccured(MetricsEvent.UpdateAppLinkClick);
            OpenLink(UriToDownload);
            TorbebexLogger.GetLogger.Debug("Method: OnSelectLinkCommand - Finished");
        }
        private void OpenLink(string uri)
        {
            // Relies on shell execution to open the address in its associated handler.
            Process.Start(new ProcessStartInfo(uri));
        }
    }
}
