/*
 * Menu command that publishes a SelectScanItemEvent and then calls
 * CurrentApplication.DiscoverDefault. It starts enabled. Two events set its availability:
 * GenerateReportCommnadEvent and SelectScanItemEvent each copy their CanExecute flag into
 * CanExecuteCommand, and whichever arrives last decides.
 */
using System;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TorbebexLogger = TORBEBEX.ApplicationLogger.TorbebexLogger;

namespace TORBEBEX.MenuModule.ViewModels.Commands
{
  public class SelectScanItemCommand : BaseCommand
  {
    public SelectScanItemCommand()
    {
      TorbebexLogger.GetLogger.Debug("Method: SelectScanItemCommand - Started");

      CanExecuteCommand = true;
      CurrentApplication.EventSystem.Subscribe<GenerateReportCommnadEvent>(msg => OnGenerateReportCommnadEvent(msg));
      // This instance subscribes to the same event type that its Execute publishes.
      CurrentApplication.EventSystem.Subscribe<SelectScanItemEvent>(msg => OnScanCommandEvent(msg));

      TorbebexLogger.GetLogger.Debug("Method: SelectScanItemCommand - Finished");
    }

    void OnGenerateReportCommnadEvent(GenerateReportCommnadEvent obj)
    {
      TorbebexLogger.GetLogger.Info("Method: OnGenerateReportCommnadEvent - Started");

      CanExecuteCommand = obj.CanExecute;

      TorbebexLogger.GetLogger.Info("Method: OnGenerateReportCommnadEvent - Finished");
    }

    void OnScanCommandEvent(SelectScanItemEvent obj)
    {
      TorbebexLogger.GetLogger.Info("Method: OnScanCommandEvent - Started");

      // Also reached by the SelectScanItemEvent that Execute publishes, if the event system
      // delivers it to this subscription. In that case CanExecuteCommand takes that new event's
      // CanExecute, which Execute leaves unassigned.
      CanExecuteCommand = obj.CanExecute;

      TorbebexLogger.GetLogger.Info("Method: OnScanCommandEvent - Finished");
    }

    public override void Execute(object parameter)
    {
      TorbebexLogger.GetLogger.Debug("Method: Execute - Started");

      CurrentApplication.EventSystem.Publish(new SelectScanItemEvent());
      // Called only after the selection event has been published.
      CurrentApplication.DiscoverDefault();

      TorbebexLogger.GetLogger.Debug("Method: Execute - Finished");
    }
  }
}
