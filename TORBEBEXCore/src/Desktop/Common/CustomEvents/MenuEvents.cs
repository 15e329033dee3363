namespace TORBEBEX.Desktop.Common.CustomEvents
{
    // The ribbon's commands, their enabled state, and the report generation.

    public class SelectOptionItemEvent
    {
    }

    public class SelectWizardItemEvent
    {
    }

    /// <summary>
    /// Events with no members are plain commands; the CanExecute ones set whether a command is
    /// enabled.
    /// </summary>
    public class SelectScanItemEvent
    {
        public bool CanExecute { get; set; }
    }

    public class SelectScanQueueItemEvent
    {
    }

    public class SelectScanningMethodsItemEvent
    {
    }

    public class SelectFeedbackFormEvent
    {
    }

    public class ManageUsersCommandItemEvent
    {
    }

    public class ScanDetailsCommandEvent
    {
        public bool CanExecute { get; set; }
    }

    public class RefreshMainUiEvent
    {
    }

    /// <summary>
    /// ExportReportsHelper publishes this and the PDF one with true whenever a report ends,
    /// written, cancelled or failed.
    /// </summary>
    public class GenerateReportCommnadEvent
    {
        public bool CanExecute { get; set; }
    }

    public class GenerateReporPdftCommnadEvent
    {
        public bool CanExecute { get; set; }
    }

    public class GenerateReportStartEvent
    {
        public bool IsStart { get; set; }
    }

    public class GenerateReportPdfStartEvent
    {
        public bool IsStart { get; set; }
    }

    public class SavePdfEvent
    {
        public bool IsSaved { get; set; }
    }
}
