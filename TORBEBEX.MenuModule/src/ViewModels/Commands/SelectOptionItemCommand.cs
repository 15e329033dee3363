/*
 * Menu command that publishes a SelectOptionItemEvent when executed. It starts enabled. Afterwards
 * its availability is set by the CanExecute flag of each GenerateReportCommnadEvent delivered
 * through the application event system.
 */
using System;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TorbebexLogger = TORBEBEX.ApplicationLogger.TorbebexLogger;

namespace TORBEBEX.MenuModule.ViewModels.Commands
{
  public class SelectOptionItemCommand : BaseCommand
  {
    public SelectOptionItemCommand()
    {
      TorbebexLogger.GetLogger.Debug("Method: SelectOptionItemCommand - Started");

      CanExecuteCommand = true;
      CurrentApplication.EventSystem.Subscribe<GenerateReportCommnadEvent>(msg => OnGenerateReportCommnadEvent(msg));

      TorbebexLogger.GetLogger.Debug("Method: SelectOptionItemCommand - Finished");
    }

    void OnGenerateReportCommnadEvent(GenerateReportCommnadEvent obj)
    {
      TorbebexLogger.GetLogger.Info("Method: OnGenerateReportCommnadEvent - Started");

      // The last received event wins; an event with CanExecute false keeps the command disabled
      // until another event with true arrives.
      CanExecuteCommand = obj.CanExecute;

      TorbebexLogger.GetLogger.Info("Method: OnGenerateReportCommnadEvent - Finished");
    }

    public override void Execute(object parameter)
    {
      TorbebexLogger.GetLogger.Debug("Method: Execute - Started");

      // The event is created empty; handling the options selection is left to its subscribers.
      CurrentApplication.EventSystem.Publish(new SelectOptionItemEvent());

      TorbebexLogger.GetLogger.Debug("Method: Execute - Finished");
    }
  }
}
