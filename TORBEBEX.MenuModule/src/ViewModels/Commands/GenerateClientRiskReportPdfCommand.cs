/*
 * Keeps the client risk PDF report command's inherited CanExecuteCommand flag in step with three
 * event-bus messages, and on Execute hands the report run to the subscriber of its start event.
 * All three handlers overwrite that one flag, so whichever event arrived last decides. For
 * example, DataProcessingEvent with IsRunning true sets it false, but a later
 * GenerateReportCommnadEvent with CanExecute true sets it back to true. The UI reads the flag only
 * when WPF's CommandManager requeries, because CanExecuteChanged is wired to RequerySuggested and
 * is not raised on each write.
 */
using System.Windows;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Managers;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.Desktop.Common.Helpers;
using ServiceStack.Text;

namespace TORBEBEX.MenuModule.ViewModels.Commands
{
    /// <summary>
    /// Its enabled state follows GenerateReporPdftCommnadEvent, GenerateReportCommnadEvent (so it is
    /// off while the other report runs) and DataProcessingEvent. Execute
    /// disables it and publishes GenerateReportPdfStartEvent, which RibbonMenuViewModel handles.
    /// </summary>
    class GenerateClientRiskReportPdfCommand : BaseCommand
    {
        #region constructors
        /// <summary>
        /// Constructor of a class
        /// </summary>
        public GenerateClientRiskReportPdfCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: GenerateReportCommand - Started");
            CanExecuteCommand = true;
            // Subscriptions are made per instance in the constructor, so each instance created
            // adds another set of handlers.
            CurrentApplication.EventSystem.Subscribe(
                 (GenerateReporPdftCommnadEvent obj) =>
                     {
                         OnGenerateReportPdfCommnadEvent(obj);
                     });

            CurrentApplication.EventSystem.Subscribe(
                 (DataProcessingEvent obj) =>
                 {
                     OnDataProcessingEvent(obj);
                 });

            CurrentApplication.EventSystem.Subscribe(
                 (GenerateReportCommnadEvent obj) =>
                 {
                     OnGenerateReportCommnadEvent(obj);
                 });
            TorbebexLogger.GetLogger.Debug("Method: GenerateReportCommand - Finished");
        }

        /// <summary>
        /// IsRunning true disables the command and false enables it. RefreshMainUiEvent is
        /// published after the write, whatever the value.
        /// </summary>
        private void OnDataProcessingEvent(DataProcessingEvent obj)
        {
            TorbebexLogger.GetLogger.Info("Method: OnDataProcessingEvent - Started");

            CanExecuteCommand = !obj.IsRunning;
            CurrentApplication.EventSystem.Publish(new RefreshMainUiEvent());

            TorbebexLogger.GetLogger.Info("Method: OnDataProcessingEvent - Finished");
        }

        /// <summary>
        /// GenerateReporPdftCommnadEvent carries the enabled state for this command directly.
        /// </summary>
        private void OnGenerateReportPdfCommnadEvent(GenerateReporPdftCommnadEvent obj)
        {
            TorbebexLogger.GetLogger.Info("Method: OnGenerateReportCommnadEvent - Started");
            TorbebexLogger.GetLogger.Trace("Method: OnGenerateReportCommnadEvent- Parameters {0}", obj.Dump()); 
            // obj.CanExecute is copied as is, with no check against the data-processing state.
            CanExecuteCommand = obj.CanExecute;

            TorbebexLogger.GetLogger.Info("Method: OnGenerateReportCommnadEvent - Finished");
        }

        /// <summary>
        /// The PDF command also obeys this event. The ribbon's start handlers publish it with
        /// CanExecute false, which disables both report commands at once.
        /// </summary>
        private void OnGenerateReportCommnadEvent(GenerateReportCommnadEvent obj)
        {
            TorbebexLogger.GetLogger.Info("Method: OnGenerateReportCommnadEvent - Started");
            TorbebexLogger.GetLogger.Trace("Method: OnGenerateReportCommnadEvent- Parameters {0}", obj.Dump());
            CanExecuteCommand = obj.CanExecute;

            TorbebexLogger.GetLogger.Info("Method: OnGenerateReportCommnadEvent - Finished");
        }
        #endregion

        #region override BaseCommand
        public override void Execute(object parameter)
        {
            TorbebexLogger.GetLogger.Debug("Method: Execute - Started");
            // The flag is cleared before the publish, so the next requery reports false. Only a
            // later event from the handlers above turns it back on.
            CanExecuteCommand = false;
            CurrentApplication.EventSystem.Publish(new GenerateReportPdfStartEvent { IsStart = true });
            TorbebexLogger.GetLogger.Debug("Method: Execute - Finished");
        }
        #endregion
    }
}
