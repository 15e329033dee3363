/*
 * View model for the scan queue view. It subscribes to ClearQueueExecuteEvent and creates the
 * clear command, then the service, then subscribes to ScanProcessIPsEvent. Construction and each
 * ScanProcessIPsEvent run UpdateUiData, which pulls a fresh snapshot from the service into the
 * bound properties. When both task lists come back empty after both managers were started, the
 * refresh calls StopScanning, which blocks for twelve seconds. A ClearQueueExecuteEvent, published
 * by the command, calls the service's ClearQueue.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Core.BOL.Managers;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.OptionsScanQueueModule.Services;
using TORBEBEX.OptionsScanQueueModule.ViewModel.Commands;
using ServiceStack.Text;

namespace TORBEBEX.OptionsScanQueueModule.ViewModel
{
    public class OptionsScanQueueViewModel : BindableBase
    {
        /// <summary>
        /// Read by UpdateUiData and OnClearQueueCommand; assigned in the constructor after the
        /// ClearQueueExecuteEvent subscription.
        /// </summary>
        readonly IOptionsScanQueueService _service;

        DiscoveringQueue _discoveringQueue;
        /// <summary>
        /// Hold the QueueTaskData lists of the latest snapshot's IP and Windows sides.
        /// </summary>
        List<QueueTask> _ipScanningInformaiton;
        List<QueueTask> _windowsScanningInformaiton;
        List<ScanJob> _scanJobParameters;

        #region Constructor(s)
        public OptionsScanQueueViewModel()
        {
            TorbebexLogger.GetLogger.Debug("Method: OptionsScanQueueViewModel - Started");

            InitializeClearQueueCommand();
            // The service exists before the subscription, so an event raised at once finds it.
            _service = new OptionsScanQueueService();
            CurrentApplication.EventSystem.Subscribe<ScanProcessIPsEvent>(OnScanProcessIPsEvent);
            // UpdateUiData below sets this again from the same source.
            ScanJobParameters = CurrentApplication.ScanJobParameters;
            // Fills the bound properties at once instead of waiting for the first
            // ScanProcessIPsEvent.
            UpdateUiData(null);

            TorbebexLogger.GetLogger.Debug("Method: OptionsScanQueueViewModel - Finished");
        }
        #endregion Constructor(s)

        #region Event handlers
        void OnScanProcessIPsEvent(ScanProcessIPsEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnScanProcessIPsEvent - Started");
            TorbebexLogger.GetLogger.Trace("Method: OnScanProcessIPsEvent - Parameters");

            UpdateUiData(null);

            TorbebexLogger.GetLogger.Debug("Method: OnScanProcessIPsEvent - Finished");
        }
        #endregion Event handlers

        #region Private Methods
        /// <summary>
        /// Subscribes to ClearQueueExecuteEvent before building ClearQueueCommand, so the handler
        /// exists when the command first publishes. The handler runs OnClearQueueCommand and then
        /// logs the event.
        /// </summary>
        void InitializeClearQueueCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: InitializeClearQueueCommand - Started");

            CurrentApplication.EventSystem.Subscribe<ClearQueueExecuteEvent>(obj =>
                                                                                 {
                                                                                     OnClearQueueCommand();
                                                                                     TorbebexLogger.GetLogger.Trace(
                                                                                         @"Delegate: ClearQueueExecuteEvent - Parameter {0}",
                                                                                         obj.Dump());
                                                                                 });
            ClearQueueCommand = new ClearQueueCommand();

            TorbebexLogger.GetLogger.Debug("Method: InitializeClearQueueCommand - Finished");
        }

        /// <summary>
        /// state is only logged, and every call here passes null. Each call replaces all four bound
        /// properties from CurrentApplication and a new service snapshot.
        /// </summary>
        void UpdateUiData(object state)
        {
            TorbebexLogger.GetLogger.Debug("Method: UpdateUiData - Started");
            TorbebexLogger.GetLogger.Trace(@"Method: UpdateUiData - Parameters {0}", state.Dump());

            ScanJobParameters = CurrentApplication.ScanJobParameters;
            DiscoveringQueue = _service.GetDiscoveringQueue();
            // Read through the property just set, so both lists belong to the same snapshot.
            IpScanningInformaiton = DiscoveringQueue.IpScanningInformaiton.QueueTaskData;
            WindowsScanningInformaiton = DiscoveringQueue.WindowsScanningInformaiton.QueueTaskData;

            // Outer check on the IP list. The manager flags are read only when both lists are
            // empty, since && stops at the first false.
            if (IpScanningInformaiton.Count.Equals(0))
            {
                if (WindowsScanningInformaiton.Count.Equals(0) && CurrentApplication.NetworkExplorer.ScanManager.IsStartScanningCalled && CurrentApplication.NetworkExplorer.DiscoveryManager.IsStartScanningCalled)
                {
                    // Both grids empty while both managers report IsStartScanningCalled is treated
                    // as scanning done; this call blocks the refresh for twelve seconds.
                    _service.StopScanning();
                }
            }

            TorbebexLogger.GetLogger.Debug("Method: UpdateUiData - Finished");
        }
        #endregion Private Methods

        #region Commands
        /// <summary>
        /// Bound by the view; set once in InitializeClearQueueCommand.
        /// </summary>
        public ICommand ClearQueueCommand { get;  private set; }
        void OnClearQueueCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnClearQueueCommand - Started");

            // Guards against the clear event arriving before the constructor assigns _service.
            if (_service != null)
            {
                _service.ClearQueue();
            }

            TorbebexLogger.GetLogger.Debug("Method: OnClearQueueCommand - Finished");
        }
        #endregion Commands

        #region Public Properties
        public DiscoveringQueue DiscoveringQueue
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property: DiscoveringQueue - Get Call");
                return _discoveringQueue;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property: DiscoveringQueue - Set Call");
                TorbebexLogger.GetLogger.Trace(@"Property: DiscoveringQueue - Set Parameter {0}", value.Dump());
                // SetProperty raises PropertyChanged only when the value differs from the stored
                // one; the Trace line dumps the whole snapshot on every set.
                SetProperty(ref _discoveringQueue, value);
            }
        }

        public List<QueueTask> IpScanningInformaiton
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property: IpScanningInformaiton - Get Call");
                return _ipScanningInformaiton;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property: IpScanningInformaiton - Set Call");
                TorbebexLogger.GetLogger.Trace(@"Property: IpScanningInformaiton - Set Parameter {0}", value.Dump());
                SetProperty(ref _ipScanningInformaiton, value);
            }
        }

        public List<QueueTask> WindowsScanningInformaiton
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property: WindowsScanningInformaiton - Get Call");
                return _windowsScanningInformaiton;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property: WindowsScanningInformaiton - Set Call");
                TorbebexLogger.GetLogger.Trace(@"Property: WindowsScanningInformaiton - Set Parameter {0}", value.Dump());
                SetProperty(ref _windowsScanningInformaiton, value);
            }
        }

        /// <summary>
        /// Mirrors CurrentApplication.ScanJobParameters as of the last refresh.
        /// </summary>
        public List<ScanJob> ScanJobParameters
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property: ScanJobParameters - Get Call");
                return _scanJobParameters;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property: ScanJobParameters - Set Call");
                TorbebexLogger.GetLogger.Trace(@"Property: ScanJobParameters - Set Parameter {0}", value.Dump());
                SetProperty(ref _scanJobParameters, value);
            }
        }
        #endregion Public Properties
    }
}
