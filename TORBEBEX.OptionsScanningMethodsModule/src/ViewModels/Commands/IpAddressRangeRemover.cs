/*
 * Command that deletes the selected IP address ranges through the service. It then publishes two
 * refresh events, one for scanning credential data and one for scanning methods. This lets views
 * showing either kind of data reload after the removal.
 */
namespace TORBEBEX.OptionsScanningMethodsModule.ViewModels.Commands
{
    using System.Collections.Generic;
    using ApplicationLogger;
    using Desktop.Common;
    using Desktop.Common.CustomEvents;
    using ServiceStack.Text;
    using Services;

    public class IpAddressRangeRemover : BaseCommand
    {
        #region Constructors

        public IpAddressRangeRemover(IOptionsScanMethodsService service) : base(service)
        {
        }

        #endregion

        #region Public methods

        public override void Execute(object parameter)
        {
            TorbebexLogger.GetLogger.Debug("Method: IpAddressRangeRemover.Execute Started");

            if ((parameter != null) && (_service != null))
            {
                IList<IpAddressRange> entities = ConvertListEntities<IpAddressRange>(parameter);

                TorbebexLogger.GetLogger.Trace("Method: IpAddressRangeRemover.Execute Parameter {0}",
                                          TypeSerializer.Dump(entities));

                // Rows with Id 0 are new and unsaved, so they are skipped. For example, ranges
                // with ids 0, 5 and 7 lead to two remove calls.
                for (int index = 0; index < entities.Count; index++)
                {
                    IpAddressRange entity = entities[index];
                    if (!entity.Id.Equals(0))
                    {
                        _service.IpAddressRemove(entity);
                    }
                }

                // Both refresh events are published even when nothing was removed, such as for an
                // empty list or a list holding only new rows.
                CurrentApplication.EventSystem.Publish(new UpdateScanningCredentialDataEvent());

                CurrentApplication.EventSystem.Publish(new UpdateScanningMethodsEvent());
            }

            TorbebexLogger.GetLogger.Debug("Method: IpAddressRangeRemover.Execute Finished");
        }

        #endregion
    }
}
