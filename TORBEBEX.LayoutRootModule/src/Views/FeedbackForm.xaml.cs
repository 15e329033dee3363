using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Documents;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.LayoutRootModule.ViewModels;

namespace TORBEBEX.LayoutRootModule.Views
{
    /// <summary>
    /// Interaction logic for FeedbackForm.xaml
    /// </summary>
    public partial class FeedbackForm : UserControl
    {

        #region Fields

        private Boolean _result;
        private Boolean _hideDialog;
        private UIElement _parentElement;

        #endregion

        #region Properties

        /// <summary>
        /// ViewModel of the View.
        /// </summary>
        private FeedbackFormViewModel ViewModel
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: ViewModel - Started");
                return (FeedbackFormViewModel)DataContext;
            }
        }

        #endregion

        #region Constructor

        public FeedbackForm()
        {
            TorbebexLogger.GetLogger.Debug("Method: FeedbackForm - Started");

            _result = false;
            _hideDialog = false;
            // The form is hidden until a show event arrives.
            Visibility = Visibility.Hidden;

            CurrentApplication.EventSystem.Subscribe<FeedbackFormShowEvent>(OnModalDialogShow);
            CurrentApplication.EventSystem.Subscribe<FeedbackFormSendPressedEvent>(OnFeedbackFormSendPressedEvent);
            CurrentApplication.EventSystem.Subscribe<FeedbackFormCloseEvent>(OnFeedbackFormCloseEvent);

            // Subscriptions are made before the controls exist, so handlers must not run until
            // construction is complete.
            InitializeComponent();
            // ViewModel reads DataContext, so this call needs the DataContext to be set by the
            // time the control is constructed.
            SetControlsSettingsOnStart(String.Empty);
            FeedbackMessageRichTextBox.TextChanged += OnFeedbackRtbMessageApeared;

            TorbebexLogger.GetLogger.Debug("Method: FeedbackForm - Finished");
        }

        #endregion
        

        

        #region Events Handlers
        /// <summary>
        /// Shows modal dialog event handler.
        /// </summary>
        private void OnModalDialogShow(FeedbackFormShowEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnModalDialogShow - Started");

            // Hides the report view before the dialog is shown over it.
            CurrentApplication.EventSystem.Publish(new ReportVisibilityEvent {IsVisible = false});

            SetControlsSettingsOnStart(entity.GreetingMessage);
             
            ShowDialog(entity);

            TorbebexLogger.GetLogger.Debug("Method: OnModalDialogShow - Finished");
        }

        /// <summary>
        /// Feedback form message event handler.
        /// </summary>
        private void OnFeedbackFormSendPressedEvent(FeedbackFormSendPressedEvent entity)
        {
            // The message is always sent as a first try, never as a retry.
            CurrentApplication.EventSystem.Publish(new FeedbackFormMessageEvent { IsRetryMessage = false, FeedbackMessage = GetFeedbackMessage() });
        }

        /// <summary>
        /// Feedback form close event handler.
        /// </summary>
        private void OnFeedbackFormCloseEvent(FeedbackFormCloseEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnFeedbackFormCloseEvent - Started");

            _result = false;
            HideHandlerDialog();

            TorbebexLogger.GetLogger.Debug("Method: OnFeedbackFormCloseEvent - Finished");
        }

        #endregion

        #region Methodds
        /// <summary>
        /// Shows dialog with the given text.
        /// </summary>
        public Boolean ShowDialog(FeedbackFormShowEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: ShowDialog - Started");

            Visibility = Visibility.Visible;
            // SetParent must have been called before the first show or close; otherwise
            // _parentElement is null here.
            _parentElement.IsEnabled = false;
            _hideDialog = false;

            // Blocks the caller while still pumping the dispatcher so input and events keep
            // reaching this form; the loop ends when a close event sets _hideDialog or the
            // application is shutting down.
            while (!_hideDialog)
            {
                if (Dispatcher.HasShutdownStarted || Dispatcher.HasShutdownFinished)
                {
                    break;
                }

                // Running an empty delegate at Background priority lets all pending messages of
                // higher priority be processed first.
                Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
                // Short pause so the loop does not spin the CPU while waiting.
                Thread.Sleep(20);
            }

            TorbebexLogger.GetLogger.Debug("Method: ShowDialog - Finished");

            // Nothing shown sets _result to true, so this returns false.
            return _result;
        }

        /// <summary>
        /// Hides modal dialog.
        /// </summary>
        private void HideHandlerDialog()
        {
            TorbebexLogger.GetLogger.Debug("Method: HideHandlerDialog - Started");

            // Ends the waiting loop in ShowDialog on its next pass.
            _hideDialog = true;
            _parentElement.IsEnabled = true;
            Visibility = Visibility.Hidden;

            TorbebexLogger.GetLogger.Debug("Method: HideHandlerDialog - Finished");
        }

        /// <summary>
        /// Sets dialog parent element.
        /// </summary>
        public void SetParent(UIElement parent)
        {
            TorbebexLogger.GetLogger.Debug("Method: SetParent - Started");
            _parentElement = parent;

            TorbebexLogger.GetLogger.Debug("Method: SetParent - Finished");
        }

        /// <summary>
        /// Set the fields settings on start of this User Control
        /// </summary>
        private void SetControlsSettingsOnStart(string greetingMessage)
        {
            FeedbackMessageRichTextBox.ClearText();
            ViewModel.FormGreetingText = greetingMessage;
            ViewModel.ResetAllControls();
        }

        /// <summary>
        /// If text aperared in the RichTextBox, then the 'Send' button should active
        /// </summary>
        private void OnFeedbackRtbMessageApeared(object sender, TextChangedEventArgs e)
        {
            // Empty means no insertion point lies between the document start and end, so
            // whitespace still counts as text.
            ViewModel.FeedbackTextIsReady = !FeedbackMessageRichTextBox.IsEmpty();
        }

        /// <summary>
        /// Gets the feedback message from the RichtTextBox
        /// </summary>
        /// <returns></returns>
        private String GetFeedbackMessage()
        {
            TorbebexLogger.GetLogger.Debug("Method: GetFeedbackMessage");
            // GetText returns null for an empty box; an empty string is sent instead.
            return FeedbackMessageRichTextBox.GetText() ?? String.Empty;
        }

        #endregion
    }

    /// <summary>
    /// Extension RichTextBox with additional methods
    /// </summary>
    public static class RichTextBoxExtensions
    {
        /// <summary>
        /// Reads text from the RichText if exists
        /// </summary>
        /// <param name="rtb">Instance of the RichTextBox</param>
        /// <returns>Some text or null</returns>
        public static String GetText(this RichTextBox rtb)
        {
            return rtb.IsEmpty() ? null : new TextRange(rtb.Document.ContentStart, rtb.Document.ContentEnd).Text;
        }

        /// <summary>
        /// Clears text in the RichText
        /// </summary>
        /// <param name="rtb">Instance of the RichTextBox</param>
        public static void ClearText(this RichTextBox rtb)
        {
            rtb.Document.Blocks.Clear();
        }

        /// <summary>
        /// Determines is RichTextBox empty
        /// </summary>
        /// <param name="rtb">Instance of the RichTextBox</param>
        /// <returns>Determines result</returns>
        public static Boolean IsEmpty(this RichTextBox rtb)
        {
            var start = rtb.Document.ContentStart.GetNextInsertionPosition(LogicalDirection.Forward);
            var end = rtb.Document.ContentEnd.GetNextInsertionPosition(LogicalDirection.Backward);
            // A missing insertion position on either side also counts as empty.
            return (start == null || end == null) || (start.CompareTo(end) == 0);
        }
    }
}
