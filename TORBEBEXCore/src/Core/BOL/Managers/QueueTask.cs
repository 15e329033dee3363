using TORBEBEX.Core.BOL.Entities;

namespace TORBEBEX.Core.BOL.Managers
{
    public enum QueueTaskState
    {
        Awaiting,
        Processing
    }

    /// <summary>
    /// One target in the queue of a scanning manager, as the scan queue's grids show it.
    /// </summary>
    public class QueueTask
    {
        public string Target { get; internal set; }
        public QueueTaskState State { get; internal set; }

        /// <summary>
        /// The scanning method that listed the target: its ping, Windows scan and credentials apply.
        /// </summary>
        internal ScanningMethod ScanningMethod { get; set; }
    }
}
