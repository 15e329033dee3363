/*
 * Deletes the OU filter rows passed in as a list, then publishes UpdateScanningMethodsEvent so the
 * scanning methods view model reloads its data. Every element must be an ActiveDirectoryOuFilter
 * for the typed copy made in ConvertListEntities.
 */
namespace TORBEBEX.OptionsScanningMethodsModule.ViewModels.Commands
{
    using Desktop.Common;
    using Desktop.Common.CustomEvents;
    using TORBEBEX.ApplicationLogger;
    using ServiceStack.Text;
    using Services;

    public class ActiveDirectoryOuFilterRemover : BaseCommand
    {
        public ActiveDirectoryOuFilterRemover(IOptionsScanMethodsService service)
            : base(service)
        {
        }

        public override void Execute(object parameter)
        {
            TorbebexLogger.GetLogger.Debug("Method: ActiveDirectoryOuFilterRemover.Execute Started");

            if (parameter != null && _service != null)
            {
                var items = ConvertListEntities<ActiveDirectoryOuFilter>(parameter);

                TorbebexLogger.GetLogger.Trace(
                    "Method: ActiveDirectoryOuFilterRemover.Execute Parameter {0}",
                    TypeSerializer.Dump(items));

                foreach (var entity in items)
                {
                    // An Id of 0 skips the row, so only rows with a nonzero Id reach
                    // ActiveDirectoryDomainRemoveOuFilter.
                    if (entity.Id.Equals(0))
                    {
                        continue;
                    }

                    _service.ActiveDirectoryDomainRemoveOuFilter(entity);
                }

                // Unlike the domain remover, this raises only the scanning-methods event, so
                // credential data is not asked to reload.
                CurrentApplication.EventSystem.Publish(new UpdateScanningMethodsEvent());

                TorbebexLogger.GetLogger.Debug("Method: ActiveDirectoryOuFilterRemover.Execute Finished");
            }
        }
    }
}
