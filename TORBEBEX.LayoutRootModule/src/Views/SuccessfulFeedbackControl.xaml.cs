/*
 * Shows a blocking success panel when a FeedbackSuccessFormShowEvent arrives and hides it when a
 * FeedbackSuccessFormCloseEvent arrives. The show handler publishes a hidden ReportVisibilityEvent
 * and calls ShowDialog. ShowDialog makes the control visible, disables the parent element and
 * pumps the dispatcher until the close handler sets the hide flag through
 * SetControlsInternalVariables. SetParent must be called before either event, since both paths set
 * IsEnabled on that parent.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.LayoutRootModule.ViewModels;

namespace TORBEBEX.LayoutRootModule.Views
{
    /// <summary>
    /// Interaction logic for SuccessfulFeedbackControl.xaml
    /// </summary>
    public partial class SuccessfulFeedbackControl : UserControl
    {
        #region fields
        private bool _result;
        private bool _hideDialog;
        private UIElement _parentElement;
        #endregion

        #region propetries
        private FeedbackSuccessfulViewModel ViewModel
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: ViewModel - Started");
                return (FeedbackSuccessfulViewModel)DataContext;
            }
        }
        #endregion

        #region methods
        public SuccessfulFeedbackControl()
        {
            TorbebexLogger.GetLogger.Debug("Method: SuccessfulFeedbackControl - Started");

            _result = false;
            _hideDialog = false;

            // closed by default
            Visibility = Visibility.Collapsed;

            // Subscriptions are made before InitializeComponent. The handlers only touch
            // Visibility and the parent element, not named XAML elements.
            CurrentApplication.EventSystem.Subscribe<FeedbackSuccessFormShowEvent>(OnModalDialogShow);
            CurrentApplication.EventSystem.Subscribe<FeedbackSuccessFormCloseEvent>(OnFeedbackFormCloseEvent);

            InitializeComponent();

            TorbebexLogger.GetLogger.Debug("Method: SuccessfulFeedbackControl - Finished");
        }
        private void OnModalDialogShow(FeedbackSuccessFormShowEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnModalDialogShow - Started");

            CurrentApplication.EventSystem.Publish(new ReportVisibilityEvent { IsVisible = false });
            // ShowDialog is called directly with no dispatcher check, so the show event has to be
            // delivered on the control's UI thread. The handler returns only after the panel is
            // hidden or the dispatcher shuts down.
            ShowDialog(entity);

            TorbebexLogger.GetLogger.Debug("Method: OnModalDialogShow - Finished");
        }
        private void OnFeedbackFormCloseEvent(FeedbackSuccessFormCloseEvent message)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnFeedbackFormCloseEvent - Started");

            // Closing through this event always makes ShowDialog return false.
            _result = false;
            HideHandlerDialog();

            TorbebexLogger.GetLogger.Debug("Method: OnFeedbackFormCloseEvent - Finished");
        }

        public bool ShowDialog(FeedbackSuccessFormShowEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: ShowDialog - Started");

            SetControlsInternalVariables(hideDialog: false, enableParent: false, visibility: Visibility.Visible);

            while (!_hideDialog)
            {
                if (Dispatcher.HasShutdownStarted || Dispatcher.HasShutdownFinished)
                {
                    break;
                }

                // The empty Background-priority Invoke lets higher-priority queued work run before
                // the next 20 ms sleep, so a close request raised from that work can end the loop.
                Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
                Thread.Sleep(20);
            }

            TorbebexLogger.GetLogger.Debug("Method: ShowDialog - Finished");

            return _result;
        }
        private void HideHandlerDialog()
        {
            TorbebexLogger.GetLogger.Debug("Method: HideHandlerDialog - Started");

            // Hidden rather than Collapsed keeps the control's layout space reserved while it is
            // invisible.
            SetControlsInternalVariables(hideDialog: true, enableParent: true, visibility: Visibility.Hidden);

            TorbebexLogger.GetLogger.Debug("Method: HideHandlerDialog - Finished");
        }

        public void SetParent(UIElement parent)
        {
            TorbebexLogger.GetLogger.Debug("Method: SetParent - Started");

            _parentElement = parent;

            TorbebexLogger.GetLogger.Debug("Method: SetParent - Finished");
        }
        private void SetControlsInternalVariables(bool hideDialog, bool enableParent, Visibility visibility)
        {
            _hideDialog = hideDialog;
            // Throws when SetParent has not been called, because the parent reference is still
            // null.
            _parentElement.IsEnabled = enableParent;
            Visibility = visibility;
        }
        #endregion
    }
}
