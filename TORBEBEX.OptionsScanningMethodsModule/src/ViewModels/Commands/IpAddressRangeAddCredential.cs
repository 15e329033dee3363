/*
 * Command that starts credential setup for one selected IP address range. Execute turns the
 * parameter into a list of ranges and requires exactly one. It saves that range through the
 * service, then publishes a CredentialConfigurationEvent tagged as an IP address range. Any other
 * selection size publishes an error dialog event instead.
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

    public class IpAddressRangeAddCredential : BaseCommand
    {
        #region Constructors

        public IpAddressRangeAddCredential(IOptionsScanMethodsService service) : base(service)
        {
        }

        #endregion

        #region Public methods

        public override void Execute(object parameter)
        {
            TorbebexLogger.GetLogger.Debug("Method: IpAddressRangeAddCredential.Execute Started");

            // A null parameter or a missing service makes the command do nothing beyond its start
            // and finish log lines.
            if ((parameter != null) && (_service != null))
            {
                // The trace dump below logs the converted list, not the raw parameter.
                IList<IpAddressRange> entities = ConvertListEntities<IpAddressRange>(parameter);

                TorbebexLogger.GetLogger.Trace("Method: IpAddressRangeAddCredential.Execute Parameter {0}",
                                          TypeSerializer.Dump(entities));

                // Exactly one row is required: an empty selection and a selection of two or more
                // rows both fall through to the error dialog.
                if (entities.Count.Equals(1))
                {
                    IpAddressRange entity = entities.FirstOrDefault();

                    // The row is saved first and the id it returns, not entity.Id, is what the
                    // credential event carries, so a new row (Id 0) gets its credentials too.
                    long id = _service.IpAddressUpdateRow(entity);

                    CurrentApplication.EventSystem.Publish(
                        new CredentialConfigurationEvent
                        {
                            Id = id,
                            CredentialConfigurationType = CredentialConfigurationType.IpAddressRange
                        });
                }
                else
                {
                    // Nothing is saved on this branch, so the user's selection is left untouched
                    // until they narrow it to one row.
                    CurrentApplication.EventSystem.Publish(
                        new ModalDialogEvent
                        {
                            DialogType = ModalDialogType.Error,
                            Title = "Set credentials",
                            Message = "Please select only one single row."
                        });
                }
            }

            TorbebexLogger.GetLogger.Debug("Method: IpAddressRangeAddCredential.Execute Finished");
        }

        #endregion
    }
}
