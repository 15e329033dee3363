namespace TORBEBEX.Desktop.Common.CustomEvents
{
    // The message, first-run and update dialogs, and the report area's visibility while a dialog is open.

    public class ModalDialogEvent
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public ModalDialogType DialogType { get; set; }
    }

    public class ModalDialogFirstRunEvent
    {
    }

    public class ModalDialogUpdateOpenEvent
    {
    }

    public class ModalDialogUpdateStartedEvent
    {
    }

    public class ModalDialogUpdateCloseEvent
    {
    }

    public class ReportVisibilityEvent
    {
        public bool IsVisible { get; set; }
    }
}
