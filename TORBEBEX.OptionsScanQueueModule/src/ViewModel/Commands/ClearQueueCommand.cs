/*
 * Clear-queue command that starts disabled and follows IsRunning from each DataProcessingEvent. On
 * Execute it disables itself and publishes ClearQueueExecuteEvent, and the view model's subscriber
 * to that event does the clearing.
 */
using System;

using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using ServiceStack.Text;

namespace TORBEBEX.OptionsScanQueueModule.ViewModel.Commands
{
    public class ClearQueueCommand : BaseCommand
    {
        #region Constructors

        public ClearQueueCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: ClearQueueCommand - Started");

            CanExecuteCommand = false;
            // Subscribed in the constructor, so every instance tracks processing state from
            // creation on.
            CurrentApplication.EventSystem.Subscribe<DataProcessingEvent>(OnDataProcessingEvent);

            TorbebexLogger.GetLogger.Debug("Method: ClearQueueCommand - Finished");
        }

        private void OnDataProcessingEvent(DataProcessingEvent obj)
        {
            CanExecuteCommand = obj.IsRunning;
        }
        #endregion

        #region Override Methods

        public override void Execute(object parameter)
        {
            TorbebexLogger.GetLogger.Debug("Method: ClearQueueCommand.Execute - Started");
            TorbebexLogger.GetLogger.Trace(@"Method: ClearQueueCommand.Execute - Parameter {0}", parameter.Dump());

            // Disabled before publishing; only a later DataProcessingEvent with IsRunning true
            // enables it again.
            CanExecuteCommand = false;
            CurrentApplication.EventSystem.Publish(new ClearQueueExecuteEvent());

            TorbebexLogger.GetLogger.Debug("Method: ClearQueueCommand.Execute - Started");
        }
        #endregion
    }
}
