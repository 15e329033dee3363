/*
 * Counts and task rows for one side of the queue. RunningCount and OnHoldCount start at 0,
 * DiscoveryQueueCount defaults to 0, and QueueTaskData starts as an empty list.
 */
using System.Collections.Generic;
using TORBEBEX.Core.BOL.Managers;

namespace TORBEBEX.OptionsScanQueueModule.Services
{
    public class ScanningInformation
    {
        public int RunningCount { get; set; }
        public int OnHoldCount { get; set; }
        public int DiscoveryQueueCount { get; set; }

        public List<QueueTask> QueueTaskData { get; set; }

        public ScanningInformation()
        {
            RunningCount = 0;
            OnHoldCount = 0;
            QueueTaskData = new List<QueueTask>();
        }
    }
}
