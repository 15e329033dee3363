using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common.CustomEvents;

namespace TORBEBEX.Core.BOL.Managers
{
    /// <summary>
    /// What the discovery and the scan managers share: a queue of targets that background tasks,
    /// as many at a time as SetNumberOfParallelTasks set, take in turn, and its counts, stop and
    /// preview. The state is guarded by the NetworkExplorer's lock.
    /// </summary>
    public abstract class QueueManager
    {
        #region Fields

        private const int DefaultNumberOfParallelTasks = 8;

        private readonly List<QueueTask> _tasks = new List<QueueTask>();
        private int _numberOfParallelTasks;
        private int _runNumberOfParallelTasks;
        private int _workers;
        private CancellationTokenSource _cancellation = new CancellationTokenSource();

        #endregion

        #region Constructor

        internal QueueManager(NetworkExplorer networkExplorer)
        {
            NetworkExplorer = networkExplorer;
        }

        #endregion

        #region Properties

        internal NetworkExplorer NetworkExplorer { get; }

        /// <summary>
        /// True from the start of a run until this manager's part of it is over or stopped.
        /// </summary>
        public bool IsRunning { get; private set; }

        /// <summary>
        /// True once this manager has been given targets in the current run; false again when the
        /// run ends.
        /// </summary>
        public bool IsStartScanningCalled { get; private set; }

        /// <summary>
        /// Set by a stop request (a caller may set it first); cleared when the run ends.
        /// </summary>
        public bool IsCanceling { get; set; }

        /// <summary>
        /// The targets this manager has finished in the current run.
        /// </summary>
        public int ScanCounter { get; private set; }

        public int AwaitingCount
        {
            get { return ReadTasks(QueueTaskState.Awaiting).Count; }
        }

        public int ProcessingCount
        {
            get { return ReadTasks(QueueTaskState.Processing).Count; }
        }

        internal bool IsStopped { get; private set; }

        internal CancellationToken Token
        {
            get { return _cancellation.Token; }
        }

        internal bool IsEmpty
        {
            get { return _tasks.Count == 0; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// How many targets the next run works on at a time; a run keeps the number it started with.
        /// </summary>
        public void SetNumberOfParallelTasks(int numberOfParallelTasks)
        {
            TorbebexLogger.GetLogger.Debug("Method: SetNumberOfParallelTasks - Started/Finished: {0}", numberOfParallelTasks);
            if (numberOfParallelTasks > 0)
            {
                _numberOfParallelTasks = numberOfParallelTasks;
            }
        }

        /// <summary>
        /// The first targets of the queue, those in process first.
        /// </summary>
        public List<QueueTask> GetQueueTasks(int count)
        {
            TorbebexLogger.GetLogger.Debug("Method: GetQueueTasks - Started/Finished");
            return ReadTasks(QueueTaskState.Processing).Concat(ReadTasks(QueueTaskState.Awaiting)).Take(count).ToList();
        }

        /// <summary>
        /// Drops the waiting targets and cancels those in process; the run ends at once when the
        /// other manager has nothing left either.
        /// </summary>
        public void StopScanning()
        {
            TorbebexLogger.GetLogger.Debug("Method: StopScanning - Started");

            lock (NetworkExplorer.PublishSync)
            {
                bool isEnded;
                lock (NetworkExplorer.Sync)
                {
                    if (!IsRunning)
                    {
                        TorbebexLogger.GetLogger.Debug("Method: StopScanning - Finished: not running");
                        return;
                    }

                    IsCanceling = true;
                    IsStopped = true;
                    IsRunning = false;
                    _tasks.Clear();
                    _cancellation.Cancel();
                    isEnded = NetworkExplorer.UpdateRunState();
                }
                NetworkExplorer.PublishQueueChanged(isEnded);
            }

            TorbebexLogger.GetLogger.Debug("Method: StopScanning - Finished");
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Works on one target; true when the target is finished here, false when it was handed on.
        /// Publishes through NetworkExplorer.Publish with the token, so nothing comes after a stop.
        /// </summary>
        internal abstract bool Process(QueueTask task, int run, CancellationToken token);

        // The methods below are called with the NetworkExplorer's lock held.

        internal void Start(int storedNumberOfParallelTasks)
        {
            if (_numberOfParallelTasks == 0)
            {
                SetNumberOfParallelTasks(storedNumberOfParallelTasks);
            }
            _runNumberOfParallelTasks = _numberOfParallelTasks > 0 ? _numberOfParallelTasks : DefaultNumberOfParallelTasks;
            _tasks.Clear();
            _workers = 0;
            _cancellation = new CancellationTokenSource();
            ScanCounter = 0;
            IsStopped = false;
            IsCanceling = false;
            IsStartScanningCalled = false;
            IsRunning = true;
        }

        internal void Finish()
        {
            IsRunning = false;
        }

        internal void End(int storedNumberOfParallelTasks)
        {
            IsRunning = false;
            IsStartScanningCalled = false;
            IsCanceling = false;
            // A number saved while the run went on applies to the next run.
            SetNumberOfParallelTasks(storedNumberOfParallelTasks);
        }

        /// <summary>
        /// Queues the targets and starts background tasks for them; false when this manager takes
        /// no more targets in that run.
        /// </summary>
        internal bool Enqueue(int run, IEnumerable<QueueTask> tasks)
        {
            if (run != NetworkExplorer.Run || !IsRunning)
            {
                return false;
            }

            foreach (var task in tasks)
            {
                _tasks.Add(new QueueTask { Target = task.Target, ScanningMethod = task.ScanningMethod, State = QueueTaskState.Awaiting });
                IsStartScanningCalled = true;
            }

            var awaiting = _tasks.Count(t => t.State == QueueTaskState.Awaiting);
            for (; _workers < _runNumberOfParallelTasks && awaiting > 0; awaiting--)
            {
                _workers++;
                var token = _cancellation.Token;
                Task.Factory.StartNew(() => Work(run, token), TaskCreationOptions.LongRunning);
            }
            return true;
        }

        #endregion

        #region Private Methods

        private void Work(int run, CancellationToken token)
        {
            while (true)
            {
                QueueTask task;
                lock (NetworkExplorer.Sync)
                {
                    if (run != NetworkExplorer.Run)
                    {
                        return;
                    }
                    task = _tasks.FirstOrDefault(t => t.State == QueueTaskState.Awaiting);
                    if (task == null)
                    {
                        _workers--;
                        return;
                    }
                    task.State = QueueTaskState.Processing;
                }
                NetworkExplorer.Publish(token, new ScanProcessIPsEvent());

                var isFinished = true;
                try
                {
                    isFinished = Process(task, run, token);
                }
                catch (Exception e)
                {
                    // Process reports the failures of its steps; this keeps the task going.
                    TorbebexLogger.GetLogger.Error(e, "Method: Work - {0} failed on {1}", GetType().Name, task.Target);
                }

                Complete(task, run, isFinished);
            }
        }

        private void Complete(QueueTask task, int run, bool isFinished)
        {
            lock (NetworkExplorer.PublishSync)
            {
                int finished;
                bool isEnded;
                lock (NetworkExplorer.Sync)
                {
                    if (run != NetworkExplorer.Run || !_tasks.Remove(task))
                    {
                        return;
                    }
                    ScanCounter++;
                    finished = isFinished ? NetworkExplorer.CountFinished() : 0;
                    isEnded = NetworkExplorer.UpdateRunState();
                }
                NetworkExplorer.PublishQueueChanged(isEnded, finished);
            }
        }

        private List<QueueTask> ReadTasks(QueueTaskState state)
        {
            lock (NetworkExplorer.Sync)
            {
                return _tasks.Where(t => t.State == state)
                    .Select(t => new QueueTask { Target = t.Target, State = t.State })
                    .ToList();
            }
        }

        #endregion
    }
}
