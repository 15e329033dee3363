namespace TORBEBEX.Desktop.Common.CustomEvents
{
    // The feedback form and its retry and success dialogs.

    public class FeedbackFormShowEvent
    {
        /// <summary>
        /// Text set by the publisher when the form opens.
        /// </summary>
        public string GreetingMessage { get; set; }
    }

    public class FeedbackFormSendPressedEvent
    {
    }

    /// <summary>
    /// Has the same two fields as FeedbackRetryFormCloseEvent, so the message text can pass between
    /// the form and the retry dialog.
    /// </summary>
    public class FeedbackFormMessageEvent
    {
        public bool IsRetryMessage { get; set; }
        public string FeedbackMessage { get; set; }
    }

    public class FeedbackFormCloseEvent
    {
    }

    public class FeedbackRetryFormShowEvent
    {
        public string FeedbackMessage { get; set; }
    }

    public class FeedbackRetryFormCloseEvent
    {
        public bool IsRetryMessage { get; set; }
        public string FeedbackMessage { get; set; }
    }

    public class FeedbackSuccessFormShowEvent
    {
    }

    public class FeedbackSuccessFormCloseEvent
    {
    }
}
