using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using ServiceStack.Text;
namespace TORBEBEX.MenuModule.ViewModels.Commands
{
    /// <summary>
    /// Class from BaseCommand to make Generate report command
    /// </summary>
    public partial class GenerateReportCommand: BaseCommand
    {
        #region constructors

        /// <summary>
        /// Constructor of a class
        /// </summary>
        public GenerateReportCommand()
        {
            // Its enabled state follows GenerateReportCommnadEvent, which RibbonMenuViewModel
            // publishes with CanExecute false when either report starts, and DataProcessingEvent.
            TorbebexLogger.GetLogger.Debug("Method: GenerateReportCommand - Started");
            CanExecuteCommand = true;
            // Handlers are added per instance in the constructor; a second instance would react to
            // the same events again.
            CurrentApplication.EventSystem.Subscribe(
                 (GenerateReportCommnadEvent obj) =>
                     {
                         OnGenerateReportCommnadEvent(obj);
                     });

            CurrentApplication.EventSystem.Subscribe(
                 (DataProcessingEvent obj) =>
                 {
                     OnDataProcessingEvent(obj);
                 });
            TorbebexLogger.GetLogger.Debug("Method: GenerateReportCommand - Finished");
        }

        /// <summary>
        ///  Method which recieve data and make a check if data is Processed(Running) to enable possibility to execute command 
        /// </summary>
        /// <param name="obj">Command that require to execute to generate report </param>
        private void OnDataProcessingEvent(DataProcessingEvent obj)
        {
            TorbebexLogger.GetLogger.Info("Method: OnDataProcessingEvent - Started");

            // Disabled while data processing runs. RefreshMainUiEvent prompts the UI to re-read
            // CanExecute, since the setter raises no change event.
            CanExecuteCommand = !obj.IsRunning;
            CurrentApplication.EventSystem.Publish(new RefreshMainUiEvent());

            TorbebexLogger.GetLogger.Info("Method: OnDataProcessingEvent - Finished");
        }
        /// <summary>
        ///  Logging and store command that require to execute to generate report or to disable
        /// </summary>
        /// <param name="obj">Command that require to execute to generate report </param>
        private void OnGenerateReportCommnadEvent(GenerateReportCommnadEvent obj)
        {
            TorbebexLogger.GetLogger.Info("Method: OnGenerateReportCommnadEvent - Started"); 

            TorbebexLogger.GetLogger.Trace("Method: OnGenerateReportCommnadEvent- Parameters {0}", obj.Dump()); 
            // Takes CanExecute exactly as published, so the last event received wins over any
            // earlier DataProcessingEvent.
            CanExecuteCommand = obj.CanExecute;

            TorbebexLogger.GetLogger.Info("Method: OnGenerateReportCommnadEvent - Finished");
        }
        #endregion

        #region override BaseCommand
        /// <summary>
        /// Method that execute command to generate report, also make CanExecuteCommand command (to disable)
        /// </summary>
        /// <param name="parameter">The data used by the command</param>
        public override void Execute(object parameter)
        {
            TorbebexLogger.GetLogger.Debug("Method: Execute - Started");
            // Disabled before publishing, so the command is already off while
            // OnGenerateReportStart runs, and stays off until an event enables it again.
            CanExecuteCommand = false;
            CurrentApplication.EventSystem.Publish(new GenerateReportStartEvent { IsStart = true });
            TorbebexLogger.GetLogger.Debug("Method: Execute - Finished");
        }
        #endregion
    }
}
