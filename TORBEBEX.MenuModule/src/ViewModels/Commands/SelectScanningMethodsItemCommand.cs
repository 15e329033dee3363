/*
 * Menu command that publishes SelectScanningMethodsItemEvent when executed. It starts enabled. Two
 * subscriptions write the same CanExecuteCommand: DataProcessingEvent sets it to the inverse of
 * IsRunning, and GenerateReportCommnadEvent copies CanExecute. The two are not combined; whichever
 * event arrives last decides.
 */
using System;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TorbebexLogger = TORBEBEX.ApplicationLogger.TorbebexLogger;

namespace TORBEBEX.MenuModule.ViewModels.Commands
{
  public class SelectScanningMethodsItemCommand : BaseCommand
  {
    public SelectScanningMethodsItemCommand()
    {
      TorbebexLogger.GetLogger.Debug("Method: SelectScanningMethodsItemCommand - Started");

      CanExecuteCommand = true;
      CurrentApplication.EventSystem.Subscribe<GenerateReportCommnadEvent>(msg => OnGenerateReportCommnadEvent(msg));
      // Registered after the report subscription; each handler overwrites CanExecuteCommand
      // without looking at the other.
      CurrentApplication.EventSystem.Subscribe<DataProcessingEvent>(msg => OnDataProcessingEvent(msg));

      TorbebexLogger.GetLogger.Debug("Method: SelectScanningMethodsItemCommand - Finished");
    }

    void OnDataProcessingEvent(DataProcessingEvent obj)
    {
      TorbebexLogger.GetLogger.Info("Method: OnDataProcessingEvent - Started");

      // For example, IsRunning true disables the command. A GenerateReportCommnadEvent with
      // CanExecute true that arrives afterwards enables it again while processing is still
      // running.
      CanExecuteCommand = !obj.IsRunning;

      TorbebexLogger.GetLogger.Info("Method: OnDataProcessingEvent - Finished");
    }

    void OnGenerateReportCommnadEvent(GenerateReportCommnadEvent obj)
    {
      TorbebexLogger.GetLogger.Info("Method: OnGenerateReportCommnadEvent - Started");

      // Plain overwrite; any disabling from an earlier DataProcessingEvent is discarded.
      CanExecuteCommand = obj.CanExecute;

      TorbebexLogger.GetLogger.Info("Method: OnGenerateReportCommnadEvent - Finished");
    }

    public override void Execute(object parameter)
    {
      TorbebexLogger.GetLogger.Debug("Method: Execute - Started");

      CurrentApplication.EventSystem.Publish(new SelectScanningMethodsItemEvent());

      TorbebexLogger.GetLogger.Debug("Method: Execute - Finished");
    }
  }
}
