/*
 * Deletes the Active Directory domain rows passed in as a list, then publishes events so
 * credential data and scanning-method data are reloaded. The parameter must be an IList whose
 * elements are ActiveDirectoryInformation, which BaseCommand.ConvertListEntities copies into a
 * typed list.
 */
namespace TORBEBEX.OptionsScanningMethodsModule.ViewModels.Commands
{
    using Desktop.Common;
    using Desktop.Common.CustomEvents;
    using TORBEBEX.ApplicationLogger;
    using ServiceStack.Text;
    using Services;

    public class ActiveDirectoryDomainRemover : BaseCommand
    {
        public ActiveDirectoryDomainRemover(IOptionsScanMethodsService service)
            : base(service)
        {
        }

        public override void Execute(object parameter)
        {
            TorbebexLogger.GetLogger.Debug("Method: ActiveDirectoryDomainRemover.Execute Started");

            if (parameter != null && _service != null)
            {
                var items = ConvertListEntities<ActiveDirectoryInformation>(parameter);

                TorbebexLogger.GetLogger.Trace(
                    "Method: ActiveDirectoryDomainRemover.Execute Parameter {0}",
                    TypeSerializer.Dump(items));

                foreach (var entity in items)
                {
                    // Rows with Id 0 are skipped and never sent to the service; for selected Ids
                    // 5, 0 and 7, only 5 and 7 are removed.
                    if (entity.Id.Equals(0))
                    {
                        continue;
                    }

                    _service.ActiveDirectoryDomainRemove(entity);
                }

                // Both events are published once per call, after the loop, even when every row was
                // skipped.
                CurrentApplication.EventSystem.Publish(new UpdateScanningCredentialDataEvent());
                CurrentApplication.EventSystem.Publish(new UpdateScanningMethodsEvent());
            }

            TorbebexLogger.GetLogger.Debug("Method: ActiveDirectoryDomainRemover.Execute Finished");
        }
    }
}
