/*
 * Shows a hidden feedback-retry panel when a FeedbackRetryFormShowEvent arrives and holds the
 * handler's call inside ShowDialog until a FeedbackRetryFormCloseEvent hides it again. While
 * waiting, ShowDialog keeps the dispatcher processing queued work, so the UI stays responsive
 * without leaving the method. SetParent must run before either event, because showing and hiding
 * both dereference the stored parent. A close marked as a retry passes its message on as a
 * FeedbackFormMessageEvent once the hidden state has been processed.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.LayoutRootModule.ViewModels;

namespace TORBEBEX.LayoutRootModule.Views
{
    public partial class FeedbackRetryControl
    {
        #region Fields
        /// <summary>
        /// Value ShowDialog returns; in this class only the close handler writes it, always setting
        /// false.
        /// </summary>
        private bool _result;
        /// <summary>
        /// Exit flag for the ShowDialog loop, cleared when the loop starts and set by
        /// HideHandlerDialog.
        /// </summary>
        private bool _hideDialog;
        /// <summary>
        /// Disabled while the panel is shown and re-enabled on hide; null until SetParent is
        /// called.
        /// </summary>
        private UIElement _parentElement;
        #endregion

        #region Properties
        /// <summary>
        /// A null DataContext yields null, and a DataContext of another type throws
        /// InvalidCastException.
        /// </summary>
        private FeedbackRetryViewModel ViewModel
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: ViewModel - Started");
                return (FeedbackRetryViewModel) DataContext;
            }
        }
        #endregion

        public FeedbackRetryControl()
        {
            TorbebexLogger.GetLogger.Debug("Method: FeedbackRetryControl - Started");
            
            _result = false;
            _hideDialog = false;
            Visibility = Visibility.Hidden;
            // Subscriptions are made before InitializeComponent, once per constructed instance.
            CurrentApplication.EventSystem.Subscribe<FeedbackRetryFormShowEvent>(OnModalDialogShow);           
            CurrentApplication.EventSystem.Subscribe<FeedbackRetryFormCloseEvent>(OnFeedbackFormCloseEvent);           
            InitializeComponent();

            TorbebexLogger.GetLogger.Debug("Method: FeedbackRetryControl - Finished");
        }

        #region Event Handlers

        private void OnModalDialogShow(FeedbackRetryFormShowEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnModalDialogShow - Started");

            // The message is set before showing so the bound text is already in place when the
            // panel appears.
            ViewModel.FeedbackMessage = entity.FeedbackMessage;
            CurrentApplication.EventSystem.Publish(new ReportVisibilityEvent() { IsVisible = false });
            // ShowDialog blocks, so this handler does not return until the panel is closed.
            ShowDialog(entity);

            TorbebexLogger.GetLogger.Debug("Method: OnModalDialogShow - Finished");
        }

        private void OnFeedbackFormCloseEvent(FeedbackRetryFormCloseEvent message)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnFeedbackFormCloseEvent - Started");
            _result = false;
            HideHandlerDialog();
           
            // Invoking an empty action at ContextIdle waits until the dispatcher has drained
            // higher-priority work, such as layout and render of the now-hidden panel, before the
            // retry message is published.
            Dispatcher.Invoke(() => { }, System.Windows.Threading.DispatcherPriority.ContextIdle);

            if (message.IsRetryMessage)
            {
                CurrentApplication.EventSystem.Publish(new FeedbackFormMessageEvent()
                {
                    IsRetryMessage  = true,
                    FeedbackMessage = message.FeedbackMessage
                });
            }
            TorbebexLogger.GetLogger.Debug("Method: OnFeedbackFormCloseEvent - Finished");

        }
        #endregion

        public bool ShowDialog(FeedbackRetryFormShowEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: ShowDialog - Started");
            // The Try Again button is re-enabled on every show.
            ViewModel.TryAgainButtonEnabled = true;
            Visibility = Visibility.Visible;
            _parentElement.IsEnabled = false;

            _hideDialog = false;
            // Each pass synchronously invokes an empty delegate at Background priority, which
            // first lets all higher-priority queued work run, then sleeps 20 ms, giving roughly 50
            // pumps per second.
            while (!_hideDialog)
            {
                // Stops waiting once the application dispatcher begins shutting down, so
                // ShowDialog cannot hang on exit.
                if (Dispatcher.HasShutdownStarted || Dispatcher.HasShutdownFinished)
                {
                    break;
                }

                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
                    new ThreadStart(delegate { }));
                Thread.Sleep(20);
            }
            TorbebexLogger.GetLogger.Debug("Method: ShowDialog - Finished");
            return _result;
        }

        private void HideHandlerDialog()
        {
            TorbebexLogger.GetLogger.Debug("Method: HideHandlerDialog - Started");
            // The loop sees this flag on its next check, after its current pump and sleep finish.
            _hideDialog = true;
            Visibility = Visibility.Hidden;
            _parentElement.IsEnabled = true;
            TorbebexLogger.GetLogger.Debug("Method: HideHandlerDialog - Finished");
        }

        public void SetParent(UIElement parent)
        {
            TorbebexLogger.GetLogger.Debug("Method: SetParent - Started");
            _parentElement = parent;
            TorbebexLogger.GetLogger.Debug("Method: SetParent - Finished");
        }
    }
}
