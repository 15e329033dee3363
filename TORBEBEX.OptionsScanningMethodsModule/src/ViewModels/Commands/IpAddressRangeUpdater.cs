/*
 * Command that saves the first selected IP address range through the service and then publishes
 * UpdateScanningMethodsEvent. It starts disabled. Its CanExecuteCommand is set from each
 * IpAddressRangeUpdaterEvent it receives, so other code enables or disables it through the event
 * system.
 */
namespace TORBEBEX.OptionsScanningMethodsModule.ViewModels.Commands
{
    using System.Collections.Generic;
    using System.Linq;
    using ApplicationLogger;
    using Desktop.Common;
    using Desktop.Common.CustomEvents;
    using ServiceStack.Text;
    using Services;

    public class IpAddressRangeUpdater : BaseCommand
    {
        #region Constructors

        public IpAddressRangeUpdater(IOptionsScanMethodsService service) : base(service)
        {
            // The subscription is made in the constructor, so availability changes are picked up
            // from the moment the command exists.
            CurrentApplication.EventSystem.Subscribe<IpAddressRangeUpdaterEvent>(OnIpAddressRangeUpdaterEvent);
            CanExecuteCommand = false;
        }

        #endregion

        #region Private methods

        private void OnIpAddressRangeUpdaterEvent(IpAddressRangeUpdaterEvent obj)
        {
            // The last event received wins; there is no other path that sets the flag after
            // construction.
            CanExecuteCommand = obj.CanExecute;
        }

        #endregion

        #region Public methods

        public override void Execute(object parameter)
        {
            TorbebexLogger.GetLogger.Debug("Method: IpAddressRangeUpdater.Execute Started");

            if ((parameter != null) && (_service != null))
            {
                IList<IpAddressRange> entities = ConvertListEntities<IpAddressRange>(parameter);

                TorbebexLogger.GetLogger.Trace("Method: IpAddressRangeUpdater.Execute Parameter {0}",
                                          TypeSerializer.Dump(entities));

                // Only the first row is saved and any further rows are ignored. On an empty list
                // FirstOrDefault yields null, and that null is what reaches the service.
                IpAddressRange entity = entities.FirstOrDefault();

                _service.IpAddressUpdateRow(entity);

                CurrentApplication.EventSystem.Publish(new UpdateScanningMethodsEvent());
            }

            TorbebexLogger.GetLogger.Debug("Method: IpAddressRangeUpdater.Execute Finished");
        }

        #endregion
    }
}
