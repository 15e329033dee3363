using System;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.MenuModule.ViewModels.Commands.Security;
using Microsoft.Practices.Prism.Modularity;
using ServiceStack.Text;
using TorbebexLogger = TORBEBEX.ApplicationLogger.TorbebexLogger;

namespace TORBEBEX.MenuModule.ViewModels.Commands
{
  /// <summary>
  /// Report button. It starts enabled, and both the report-state and data-processing events set its
  /// state, so whichever arrived last decides.
  /// </summary>
  public class GenerateReportCommand : BaseCommand
  {
    public ModuleManager ModuleManager { get; set; }

    public GenerateReportCommand()
    {
      TorbebexLogger.GetLogger.Debug("Method: GenerateReportCommand - Started");

      CanExecuteCommand = true;
      CurrentApplication.EventSystem.Subscribe<GenerateReportCommnadEvent>(msg => OnGenerateReportCommnadEvent(msg));
      CurrentApplication.EventSystem.Subscribe<DataProcessingEvent>(msg => OnDataProcessingEvent(msg));

      TorbebexLogger.GetLogger.Debug("Method: GenerateReportCommand - Finished");
    }

    void OnDataProcessingEvent(DataProcessingEvent obj)
    {
      TorbebexLogger.GetLogger.Info("Method: OnDataProcessingEvent - Started");

      // Disabled while data is being processed and enabled again once processing stops.
      CanExecuteCommand = !obj.IsRunning;
      
      // Published after the flag changes so the main UI refreshes with the new state.
      CurrentApplication.EventSystem.Publish(new RefreshMainUiEvent());

      TorbebexLogger.GetLogger.Info("Method: OnDataProcessingEvent - Finished");
    }

    void OnGenerateReportCommnadEvent(GenerateReportCommnadEvent obj)
    {
      TorbebexLogger.GetLogger.Info("Method: OnGenerateReportCommnadEvent - Started");
      TorbebexLogger.GetLogger.Trace("Method: OnGenerateReportCommnadEvent- Parameters {0}", 
        obj.Dump());

      CanExecuteCommand = obj.CanExecute;

      TorbebexLogger.GetLogger.Info("Method: OnGenerateReportCommnadEvent - Finished");
    }

    public override void Execute(object parameter)
    {
      TorbebexLogger.GetLogger.Debug("Method: Execute - Started");

      // Disabled before the start event goes out so a second click cannot start another report.
      // Only one of the two subscribed events enables it again.
      CanExecuteCommand = false;
      CurrentApplication.EventSystem.Publish(new GenerateReportStartEvent { IsStart = true });

      TorbebexLogger.GetLogger.Debug("Method: Execute - Finished");
    }
  }
}
