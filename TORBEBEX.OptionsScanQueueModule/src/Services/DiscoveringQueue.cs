/*
 * Snapshot of scan activity bound by the queue view: host name, scan count, start time, and one
 * ScanningInformation each for IP discovery and Windows scanning. The constructor gives every
 * property a non-null value.
 */
using System;
using System.Windows;
using TORBEBEX.Core.BOL.Managers;

namespace TORBEBEX.OptionsScanQueueModule.Services
{
    public class DiscoveringQueue
    {
        #region Constructors

        public DiscoveringQueue()
        {
            ScanServerName = string.Empty;
            TotalScan = 0;
            ScanStartDateTime = DateTime.Now;
            IpScanningInformaiton = new ScanningInformation();
            WindowsScanningInformaiton = new ScanningInformation();
        }
        #endregion

        #region Properties
        public string ScanServerName { get; set; }
        public int TotalScan { get; set; }
        public DateTime? ScanStartDateTime { get; set; }

        /// <summary>
        /// Collapsed only when ScanStartDateTime is null, as when the service finds no discovery
        /// manager.
        /// </summary>
        public Visibility ShowRunningText
        { get { return !ScanStartDateTime.HasValue ? Visibility.Collapsed : Visibility.Visible; } }

        public ScanningInformation IpScanningInformaiton { get; set; }
        public ScanningInformation WindowsScanningInformaiton { get; set; }
        #endregion
    }
}
