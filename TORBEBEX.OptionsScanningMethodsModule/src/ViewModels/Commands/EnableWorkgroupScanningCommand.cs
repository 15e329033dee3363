/*
 * Saves the workgroup scanning on/off flag through the service and, when the save reports success,
 * publishes UpdateScanningMethodsEvent so the view model reloads. The parameter must be the
 * ScanningMethodsViewModel itself; the flag is read from its IsWorkgroupScanningEnable property.
 */
namespace TORBEBEX.OptionsScanningMethodsModule.ViewModels.Commands
{
    using Desktop.Common;
    using Desktop.Common.CustomEvents;
    using TORBEBEX.ApplicationLogger;
    using ServiceStack.Text;
    using Services;

    public class EnableWorkgroupScanningCommand : BaseCommand
    {
        public EnableWorkgroupScanningCommand(IOptionsScanMethodsService service)
            : base(service)
        {
        }

        public override void Execute(object parameter)
        {
            TorbebexLogger.GetLogger.Debug("Method: EnableWorkgroupScanningCommand.Execute Started");

            if (parameter != null && _service != null)
            {
                var vm = parameter as ScanningMethodsViewModel;

                TorbebexLogger.GetLogger.Trace(
                    "Method: EnableWorkgroupScanningCommand.Execute Parameter {0}",
                    TypeSerializer.Dump(vm));

                // If the parameter is another type, vm is null and nothing is saved; a false
                // return from the service also skips the reload event.
                if (vm != null && _service.UpdateEnableWorkgroupScanning(vm.IsWorkgroupScanningEnable))
                {
                    CurrentApplication.EventSystem.Publish(new UpdateScanningMethodsEvent());
                }
            }

            TorbebexLogger.GetLogger.Debug("Method: EnableWorkgroupScanningCommand.Execute Finished");
        }
    }
}
