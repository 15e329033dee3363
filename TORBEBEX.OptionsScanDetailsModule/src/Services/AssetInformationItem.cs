namespace TORBEBEX.OptionsScanDetailsModule.Services
{
    using System.Collections.Generic;

    using Desktop.Common.CustomEvents;
    using Microsoft.Practices.Prism.Mvvm;

    /// <summary>
    /// Class that holds and send information to datagrid
    /// </summary>
    public class AssetInformationItem : BindableBase
    {
        /// <summary>
        /// Each row of the scan details grid is one host, keyed by IpAddress in the view model.
        /// Every setter goes through SetProperty, which raises PropertyChanged only when the new
        /// value differs from the stored one.
        /// </summary>
        private string _ipAddress;
        private string _discoveryStatus;
        private ExternalToolStatusType _nmapStatus;
        private string _nmapMessage;
        private ExternalToolStatusType _wmiStatus;
        private string _wmiMessage;
        private ExternalToolStatusType _databaseStatus;
        private List<string> _criticalIssues;
        private string _criticalIssuesShortText;
        private string _criticalIssuesFullText;
        private List<string> _issues;
        private int _issueScore;
        private string _details;
        #region Properties

        /// <summary>
        /// Gets or sets the IP address.
        /// </summary>
        /// <value>The IP address.</value>
        public string IpAddress
        {
            get
            {
                return _ipAddress;
            }
            set
            {
                // The view model matches rows on this value with plain string equality, so the
                // same host written differently becomes a separate row.
                SetProperty(ref _ipAddress, value);
            }
        }
        /// <summary>
        /// Gets or sets the discovery status.
        /// </summary>
        /// <value>The discovery status.</value>
        public string DiscoveryStatus
        {
            get
            {
                return _discoveryStatus;
            }
            set
            {
                SetProperty(ref _discoveryStatus, value);
            }
        }
        /// <summary>
        /// Gets or sets the nmap status.
        /// </summary>
        /// <value>The nmap status.</value>
        public ExternalToolStatusType NmapStatus
        {
            get
            {
                return _nmapStatus;
            }
            set
            {
                SetProperty(ref _nmapStatus, value);
            }
        }
        /// <summary>
        /// Gets or sets the nmap message.
        /// </summary>
        /// <value>The nmap message.</value>
        public string NmapMessage
        {
            get
            {
                return _nmapMessage;
            }
            set
            {
                // Text is appended with +=, which assigns a new string, so the grid is notified on
                // every append.
                SetProperty(ref _nmapMessage, value);
            }
        }
        /// <summary>
        /// Gets or sets the WMI status.
        /// </summary>
        /// <value>The WMI status.</value>
        public ExternalToolStatusType WmiStatus
        {
            get
            {
                return _wmiStatus;
            }
            set
            {
                SetProperty(ref _wmiStatus, value);
            }
        }
        /// <summary>
        /// Gets or sets the WMI message.
        /// </summary>
        /// <value>The WMI message.</value>
        public string WmiMessage
        {
            get
            {
                return _wmiMessage;
            }
            set
            {
                SetProperty(ref _wmiMessage, value);
            }
        }
        /// <summary>
        /// Gets or sets the database status.
        /// </summary>
        /// <value>The database status.</value>
        public ExternalToolStatusType DatabaseStatus
        {
            get
            {
                return _databaseStatus;
            }
            set
            {
                SetProperty(ref _databaseStatus, value);
            }
        }
        /// <summary>
        /// Gets or sets the critical issues.
        /// </summary>
        /// <value>The critical issues.</value>
        public List<string> CriticalIssues
        {
            get
            {
                return _criticalIssues;
            }
            set
            {
                // Adding to this list in place raises no notification. This is why the view model
                // reassigns CriticalIssuesFullText and CriticalIssuesShortText after each change.
                SetProperty(ref _criticalIssues, value);
            }
        }
        /// <summary>
        /// Gets or sets the critical issues short text.
        /// </summary>
        /// <value>The critical issues short text.</value>
        public string CriticalIssuesShortText
        {
            get
            {
                return _criticalIssuesShortText;
            }
            set
            {
                // Holds at most the first 50 characters of the first issue plus an ellipsis marker
                // when more issues exist. The filter step also compares it against the
                // no-permission marker.
                SetProperty(ref _criticalIssuesShortText, value);
            }
        }
        /// <summary>
        /// Gets or sets the critical issues full text.
        /// </summary>
        /// <value>The critical issues full text.</value>
        public string CriticalIssuesFullText
        {
            get
            {
                return _criticalIssuesFullText;
            }
            set
            {
                SetProperty(ref _criticalIssuesFullText, value);
            }
        }
        /// <summary>
        /// Gets or sets the issues.
        /// </summary>
        /// <value>The issues.</value>
        public List<string> Issues
        {
            get
            {
                return _issues;
            }
            set
            {
                SetProperty(ref _issues, value);
            }
        }
        /// <summary>
        /// Gets or sets the issue score.
        /// </summary>
        /// <value>The issue score.</value>
        public int IssueScore
        {
            get
            {
                return _issueScore;
            }
            set
            {
                // The view model adds each issue's score through this setter, so the total grows
                // with every issue received until the row is cleared.
                SetProperty(ref _issueScore, value);
            }
        }
        /// <summary>
        /// Gets or sets the details.
        /// </summary>
        /// <value>The details.</value>
        public string Details
        {
            get
            {
                return _details;
            }
            set
            {
                SetProperty(ref _details, value);
            }
        }
        #endregion
    }
}
