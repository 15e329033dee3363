/*
 * Hosts an in-window modal dialog that appears when a ModalDialogEvent is published and blocks its
 * caller until the user answers. The event handler moves onto the UI thread and passes the event
 * to the view model held in DataContext. It then calls ShowDialog, which shows the control,
 * disables the parent element and pumps the dispatcher until HideHandlerDialog sets the hide flag.
 * OK and Escape yield true and Cancel yields false. SetParent must be called before any dialog is
 * shown, because showing and hiding both set IsEnabled on that parent.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Unity;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.LayoutRootModule.ViewModels;

namespace TORBEBEX.LayoutRootModule.Views
{
    /// <summary>
    /// Interaction logic for ModalDialogUserControl.xaml
    /// </summary>
    public partial class ModalDialogUserControl : UserControl, IInteractionRequestAware
    {
        #region fields
        /// <summary>
        /// Set by HideHandlerDialog to end the wait loop in ShowDialog, and reset to false at the
        /// start of every ShowDialog call.
        /// </summary>
        private bool _hideRequest;
        private UIElement _parent;
        /// <summary>
        /// Answer returned by ShowDialog, written by the OK, Cancel and Escape paths just before
        /// the dialog is hidden.
        /// </summary>
        private bool _result;
        #endregion

        #region initialization
        public ModalDialogUserControl()
        {
            TorbebexLogger.GetLogger.Debug("Method: ModalDialogUserControl - Started");

            _hideRequest = false;
            _result = false;

            InitializeComponent();

            // Starts hidden, and only ShowDialog makes it visible.
            Visibility = Visibility.Collapsed;

            CurrentApplication.EventSystem.Subscribe<ModalDialogEvent>(OnModalDialogShow);

            // Escape closes the dialog with the same true result as OK. PreviewKeyDown is the
            // tunnelling event, so this control sees the key before any child element inside it
            // does.
            this.PreviewKeyDown += (sender, args) =>
            {
                if (args.Key == Key.Escape)
                {
                    _result = true;
                    HideHandlerDialog();
                }
            };

            TorbebexLogger.GetLogger.Debug("Method: ModalDialogUserControl - Finished");
        }
        #endregion

        #region interface implementation
        /// <summary>
        /// Interface implementation
        /// </summary>
        public INotification Notification { get; set; }

        /// <summary>
        /// Interface implementation
        /// </summary>
        public Action FinishInteraction { get; set; }
        #endregion

        #region methods
        private void OnModalDialogShow(ModalDialogEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnModalDialogShow - Started");

            Action act = () =>
            {
                // A DataContext of another type throws here, while a null DataContext casts to
                // null and the event is ignored.
                var viewModel = (ModalDialogUserControlViewModel)DataContext;
                if (viewModel != null)
                {
                    viewModel.InitializeEntity(entity);

                    // Reports hidden before the blocking ShowDialog call, and reports visible
                    // again once it returns.
                    CurrentApplication.EventSystem.Publish(new ReportVisibilityEvent { IsVisible = false });
                    ShowDialog(entity);
                    CurrentApplication.EventSystem.Publish(new ReportVisibilityEvent { IsVisible = true });
                }
            };

            Dispatcher dispatcher = Dispatcher;
            // The dialog sets dependency properties and pumps the dispatcher, so it must run on
            // the control's own thread. Invoke from a background publisher blocks that publisher
            // until the dialog closes.
            if (dispatcher.CheckAccess())
            {
                // we're already on the dispatcher thread
                act();
            }
            else
            {
                // invoke the lambda on the dispatcher's thread
                dispatcher.Invoke(act);
            }

            TorbebexLogger.GetLogger.Debug("Method: OnModalDialogShow - Finished");
        }
        public void SetParent(UIElement parent)
        {
            TorbebexLogger.GetLogger.Debug("Method: SetParent - Started");

            _parent = parent;

            TorbebexLogger.GetLogger.Debug("Method: SetParent - Finished");
        }
        private void HideHandlerDialog()
        {
            TorbebexLogger.GetLogger.Debug("Method: HideHandlerDialog - Started");

            _hideRequest = true;

            CurrentApplication.EventSystem.Publish(new ReportVisibilityEvent { IsVisible = true });
            Visibility = Visibility.Collapsed;

            // Throws if SetParent was never called, because the parent reference is still null.
            _parent.IsEnabled = true;

            TorbebexLogger.GetLogger.Debug("Method: HideHandlerDialog - Finished");
        }
        #endregion

        #region event handlers
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            TorbebexLogger.GetLogger.Debug("Method: OkButton_Click - Started");

            _result = true;

            HideHandlerDialog();

            TorbebexLogger.GetLogger.Debug("Method: OkButton_Click - Finished");
        }
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            TorbebexLogger.GetLogger.Debug("Method: CancelButton_Click - Started");

            _result = false;

            HideHandlerDialog();

            TorbebexLogger.GetLogger.Debug("Method: CancelButton_Click - Finished");
        }
        #endregion

        #region public methods
        public bool ShowDialog(ModalDialogEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: ShowDialog - Started");

            Visibility = Visibility.Visible;
            // OK takes the focus once the dialog is visible, so Enter and Escape reach it.
            OkButton.Focus();
            // Disabling the parent blocks its input. Since IsEnabled is inherited, the dialog
            // itself has to sit outside that element to stay usable.
            _parent.IsEnabled = false;

            _hideRequest = false;
            while (!_hideRequest)
            {
                // On shutdown the loop exits without a hide request and returns whatever _result
                // already held.
                if (Dispatcher.HasShutdownStarted || Dispatcher.HasShutdownFinished)
                {
                    break;
                }

                // Synchronously invoking an empty delegate at Background priority returns only
                // after higher-priority work such as input and rendering has run. Clicks and key
                // presses that call HideHandlerDialog are therefore handled while this method
                // stays on the stack. The 20 ms sleep limits the loop to about 50 passes a second.
                Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
                Thread.Sleep(20);
            }

            TorbebexLogger.GetLogger.Debug("Method: ShowDialog - Finished");

            return _result;
        }

        public void SetParentUnityContainer(IUnityContainer unityContainer)
        {
            TorbebexLogger.GetLogger.Debug("Method: SetParentUnityContainer - Started");
            TorbebexLogger.GetLogger.Debug("Method: SetParentUnityContainer - Finished");
        }
        #endregion
    }
}
