/*
 * Menu command that requests a scan of all enabled domains and then switches to the scan queue by
 * publishing two events in order. CanExecuteCommand starts true and is cleared when Execute runs.
 * DataProcessingEvent then drives it: the command is off while IsRunning is true and back on once
 * IsRunning is false.
 */
using System;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using Microsoft.Practices.Prism.Modularity;
using TorbebexLogger = TORBEBEX.ApplicationLogger.TorbebexLogger;

namespace TORBEBEX.MenuModule.ViewModels.Commands
{
  public class ScanAllEnabledDomainsCommand : BaseCommand
  {
    public ModuleManager ModuleManager { get; set; }

    public ScanAllEnabledDomainsCommand()
    {
      TorbebexLogger.GetLogger.Debug("Method: ScanAllEnabledDomainsCommand - Started");

      CanExecuteCommand = true;
      CurrentApplication.EventSystem.Subscribe<DataProcessingEvent>(msg => OnDataProcessingEvent(msg));

      TorbebexLogger.GetLogger.Debug("Method: ScanAllEnabledDomainsCommand - Finished");
    }

    void OnDataProcessingEvent(DataProcessingEvent obj)
    {
      TorbebexLogger.GetLogger.Info("Method: OnDataProcessingEvent - Started");

      // Inverted flag: IsRunning true gives false and IsRunning false gives true.
      CanExecuteCommand = !obj.IsRunning;

      TorbebexLogger.GetLogger.Info("Method: OnDataProcessingEvent - Finished");
    }

    public override void Execute(object parameter)
    {
      TorbebexLogger.GetLogger.Debug("Method: Execute - Started");

      // Cleared before publishing; only a DataProcessingEvent with IsRunning false sets it back to
      // true.
      CanExecuteCommand = false;
      CurrentApplication.EventSystem.Publish(new ScanAllEnabledDomainsExecuteEvent());
      // Published after the scan request, so the scan queue is selected once the domain scan has
      // been asked for.
      CurrentApplication.EventSystem.Publish(new SelectScanQueueItemEvent());

      TorbebexLogger.GetLogger.Debug("Method: Execute - Finished");
    }


  }
}
