/*
 * Menu command that opens scan details. Its availability is tied to the saved IsEnableScanLoggin
 * option rather than starting as plain true. ScanDetailsCommandEvent sets availability directly.
 * GenerateReportCommnadEvent re-reads the option and combines it with the event's flag. Execute
 * loads the OptionsScanDetailsModule through the injected ModuleManager when one is present, then
 * publishes a ScanDetailsEvent asking for Visible.
 */
using System;
using System.Windows;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.OptionsModule.Services;
using Microsoft.Practices.Prism.Modularity;
using TorbebexLogger = TORBEBEX.ApplicationLogger.TorbebexLogger;

namespace TORBEBEX.MenuModule.ViewModels.Commands
{
  public class ScanDetailsCommand : BaseCommand
  {
    public ModuleManager ModuleManager { get; set; }

    public ScanDetailsCommand(ModuleManager moduleManager)
    {
      TorbebexLogger.GetLogger.Debug("Method: ScanDetailsCommand - Started");
      
      ModuleManager = moduleManager;
      CurrentApplication.EventSystem.Subscribe<ScanDetailsCommandEvent>(msg => OnScanDetailsCommandEvent(msg));
      CurrentApplication.EventSystem.Subscribe<GenerateReportCommnadEvent>(msg => OnGenerateReportCommnadEvent(msg));
      // Runs after both subscriptions, giving the initial CanExecuteCommand from the options
      // instead of a fixed true.
      SetExecuteCommand();

      TorbebexLogger.GetLogger.Debug("Method: ScanDetailsCommand - Finished");
    }

    /// <summary>
    /// Creates a new OptionService on each call and copies IsEnableScanLoggin from the returned
    /// option item into CanExecuteCommand.
    /// </summary>
    void SetExecuteCommand()
    {
      TorbebexLogger.GetLogger.Debug("Method: SetExecuteCommand - Started");

      IOptionService optionService = new OptionService();
      CanExecuteCommand = optionService.GetOptionItem().IsEnableScanLoggin;

      TorbebexLogger.GetLogger.Debug("Method: SetExecuteCommand - Finished");
    }

    void OnScanDetailsCommandEvent(ScanDetailsCommandEvent obj)
    {
      TorbebexLogger.GetLogger.Info("Method: OnScanDetailsCommandEvent - Started");

      // Overrides the option outright: CanExecute true enables the command even when
      // IsEnableScanLoggin is false.
      CanExecuteCommand = obj.CanExecute;

      TorbebexLogger.GetLogger.Info("Method: OnScanDetailsCommandEvent - Finished");
    }

    void OnGenerateReportCommnadEvent(GenerateReportCommnadEvent obj)
    {
      TorbebexLogger.GetLogger.Info("Method: OnGenerateReportCommnadEvent - Started");

      // Re-reads the option first so the result acts as a logical AND. For example, option true
      // with event false gives false, option false with event true gives false, and both true
      // gives true.
      SetExecuteCommand();
      if(CanExecuteCommand)
      {
        CanExecuteCommand = obj.CanExecute;
      }

      TorbebexLogger.GetLogger.Info("Method: OnGenerateReportCommnadEvent - Finished");
    }

    public override void Execute(object parameter)
    {
      TorbebexLogger.GetLogger.Debug("Method: Execute - Started");
      
      // With a null ModuleManager the load is skipped, but the ScanDetailsEvent below is still
      // published.
      if (ModuleManager != null)
        ModuleManager.LoadModule("OptionsScanDetailsModule");
      
      CurrentApplication.EventSystem.Publish(new ScanDetailsEvent { Visibility = Visibility.Visible });

      TorbebexLogger.GetLogger.Debug("Method: Execute - Finished");
    }
  }
}
