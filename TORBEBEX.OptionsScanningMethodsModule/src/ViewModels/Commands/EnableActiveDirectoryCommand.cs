/*
 * Saves the Active Directory scanning on/off flag through the service and, when the save reports
 * success, publishes UpdateScanningMethodsEvent so the view model reloads. The parameter must be
 * the ScanningMethodsViewModel itself; the flag is read from its IsActiveDirectoryScanningEnable
 * property.
 */
namespace TORBEBEX.OptionsScanningMethodsModule.ViewModels.Commands
{
    using Desktop.Common;
    using Desktop.Common.CustomEvents;
    using TORBEBEX.ApplicationLogger;
    using ServiceStack.Text;
    using Services;

    public class EnableActiveDirectoryCommand : BaseCommand
    {
        public EnableActiveDirectoryCommand(IOptionsScanMethodsService service)
            : base(service)
        {
        }

        public override void Execute(object parameter)
        {
            TorbebexLogger.GetLogger.Debug("Method: EnableActiveDirectoryCommand.Execute Started");

            if (parameter != null && _service != null)
            {
                var vm = parameter as ScanningMethodsViewModel;

                TorbebexLogger.GetLogger.Trace(
                    "Method: EnableActiveDirectoryCommand.Execute Parameter {0}",
                    TypeSerializer.Dump(vm));

                // If the parameter is another type, vm is null and nothing is saved; a false
                // return from the service also skips the reload event.
                if (vm != null && _service.UpdateEnableActiveDirectory(vm.IsActiveDirectoryScanningEnable))
                {
                    CurrentApplication.EventSystem.Publish(new UpdateScanningMethodsEvent());
                }
            }

            TorbebexLogger.GetLogger.Debug("Method: EnableActiveDirectoryCommand.Execute Finished");
        }
    }
}
