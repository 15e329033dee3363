using System.Collections.Generic;

namespace TORBEBEX.Desktop.Common.CustomEvents
{
    // The scanning methods, the scanning runs, their queue and details, and the status bar text.

    public class ScanProcessStateEvent
    {
        /// <summary>
        /// ProcessMessage is the status bar text. The Discover methods send IsRunning true; a
        /// finished report sends false with no message.
        /// </summary>
        public bool IsRunning { get; set; }
        public string ProcessMessage { get; set; }
    }

    public class DataProcessingEvent
    {
        public bool IsRunning { get; set; }
    }

    public class ScanProcessIPsEvent
    {
    }

    public class ClearQueueExecuteEvent
    {
    }

    public class ScanAllEnabledDomainsExecuteEvent
    {
    }

    public class ScanAllEnabledWorkgroupsExecuteEvent
    {
    }

    public class ScanAllEnabledIpAddressExecuteEvent
    {
    }

    public class UpdateScanningMethodsEvent
    {
    }

    public class IpAddressRangeUpdaterEvent
    {
        public bool CanExecute { get; set; }
    }

    public class CustomStringEvent
    {
        public string Message { get; set; }
        public bool IsErrorMessage { get; set; }
    }

    /// <summary>
    /// One host per event: its address, the discovery text, and for Nmap and WMI a message with its
    /// status.
    /// </summary>
    public class ScanDetailsNotificationEvent
    {
        public string Target { get; set; }
        public string DiscoveryStatusMessage { get; set; }
        public string NmapMessage { get; set; }
        public ExternalToolStatusType NmapStatus { get; set; }
        public string WmiMessage { get; set; }
        public ExternalToolStatusType WmiStatus { get; set; }
    }

    public class ScanningErrorEvent
    {
        public string Target { get; set; }
        public string Message { get; set; }
    }

    public class UpdateTotalScannedTargetsEvent
    {
        public int Count { get; set; }
    }

    public class UpdateTotalForScanningEvent
    {
    }

    public class UpdateScanningInfoUiEvent
    {
        public bool IsEnabled { get; set; }
    }

    public class UpdateScanningIssuesEvent
    {
        public DiscoveryTarget DiscoveryTarget { get; set; }
    }

    public class UpdateScanningIssueInformationEvent
    {
        public IEnumerable<ScanningIssues> Data { get; set; }
    }
}
