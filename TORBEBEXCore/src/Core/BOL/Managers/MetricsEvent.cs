namespace TORBEBEX.Core.BOL.Managers
{
    /// <summary>
    /// The usage events that the screens report to the metrics service.
    /// </summary>
    public enum MetricsEvent
    {
        AdDomainScanned,
        CreatingClientRiskPdfReport,
        CreatingPdfReport,
        FeedbackFormLaunchesPelrevoForums,
        FeedbackFormLaunchesUserVoice,
        IpRangeScanned,
        LogsEvent,
        ScanDetailsExporterUsage,
        UpdateAppButtonCancel,
        UpdateAppButtonClick,
        UpdateAppLinkClick,
        WizardCompleted,
        WorkgroupScanned
    }
}
