/*
 * Menu command that publishes a SelectWizardItemEvent when executed. It starts enabled. Its
 * availability is then set by the CanExecute flag carried by each GenerateReportCommnadEvent on
 * the application event system.
 */
using System;
using System.Windows;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using Microsoft.Practices.Prism.Modularity;
using TorbebexLogger = TORBEBEX.ApplicationLogger.TorbebexLogger;

namespace TORBEBEX.MenuModule.ViewModels.Commands
{
  public class SelectWizardItemCommand : BaseCommand
  {
    public SelectWizardItemCommand()
    {
      TorbebexLogger.GetLogger.Debug("Method: SelectWizardItemCommand - Started");

      CanExecuteCommand = true;
      // Until the first GenerateReportCommnadEvent arrives, the true set above stays in effect.
      CurrentApplication.EventSystem.Subscribe<GenerateReportCommnadEvent>(msg => OnGenerateReportCommnadEvent(msg));

      TorbebexLogger.GetLogger.Debug("Method: SelectWizardItemCommand - Finished");
    }

    void OnGenerateReportCommnadEvent(GenerateReportCommnadEvent obj)
    {
      TorbebexLogger.GetLogger.Info("Method: OnGenerateReportCommnadEvent - Started");

      // The most recent event's CanExecute replaces the current value, whether true or false.
      CanExecuteCommand = obj.CanExecute;

      TorbebexLogger.GetLogger.Info("Method: OnGenerateReportCommnadEvent - Finished");
    }

    public override void Execute(object parameter)
    {
      TorbebexLogger.GetLogger.Debug("Method: Execute - Started");

      // A new event without any properties set; subscribers decide what selecting the wizard does.
      CurrentApplication.EventSystem.Publish(new SelectWizardItemEvent());
      
      TorbebexLogger.GetLogger.Debug("Method: Execute - Finished");
    }
  }
}
