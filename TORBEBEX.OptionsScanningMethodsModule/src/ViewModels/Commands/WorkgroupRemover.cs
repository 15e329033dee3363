/*
 * Command that deletes the selected workgroups through the service. It then publishes refresh
 * events for scanning credential data and scanning methods, following the same flow as
 * IpAddressRangeRemover.
 */
namespace TORBEBEX.OptionsScanningMethodsModule.ViewModels.Commands
{
    using System.Collections.Generic;
    using ApplicationLogger;
    using Desktop.Common;
    using Desktop.Common.CustomEvents;
    using ServiceStack.Text;
    using Services;

    public class WorkgroupRemover : BaseCommand
    {
        #region Constructors

        public WorkgroupRemover(IOptionsScanMethodsService service) : base(service)
        {
        }

        #endregion

        #region Public methods

        public override void Execute(object parameter)
        {
            TorbebexLogger.GetLogger.Debug("Method: WorkgroupRemover.Execute Started");

            if ((parameter != null) && (_service != null))
            {
                IList<Workgroup> entities = ConvertListEntities<Workgroup>(parameter);

                TorbebexLogger.GetLogger.Trace("Method: WorkgroupRemover.Execute Parameter {0}",
                                          TypeSerializer.Dump(entities));

                // Workgroups with Id 0 are skipped, so only rows that carry a stored id reach
                // WorkgroupRemove. For example, ids 3, 0 and 0 give one call.
                for (int index = 0; index < entities.Count; index++)
                {
                    Workgroup entity = entities[index];
                    if (!entity.Id.Equals(0))
                    {
                        _service.WorkgroupRemove(entity);
                    }
                }

                // Both refresh events go out after the loop regardless of how many rows were
                // actually removed, including none.
                CurrentApplication.EventSystem.Publish(new UpdateScanningCredentialDataEvent());

                CurrentApplication.EventSystem.Publish(new UpdateScanningMethodsEvent());
            }

            TorbebexLogger.GetLogger.Debug("Method: WorkgroupRemover.Execute Finished");
        }

        #endregion
    }
}
