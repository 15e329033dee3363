/*
 * Validates a data-grid row as a whole: when the row's bound item is an IpAddressRange, both its
 * start and end addresses must be non-blank and match the shared IP address pattern, otherwise the
 * row is flagged with an error message.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Data;

using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common.ValidationRules;
using TORBEBEX.OptionsScanningMethodsModule.Services;

namespace TORBEBEX.OptionsScanningMethodsModule.ViewModels
{
    public class DataGridIpAddressValidationRule : ValidationRule
    {
        #region Methods

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            TorbebexLogger.GetLogger.Debug("Method: Validate - Started");
            TorbebexLogger.GetLogger.Trace("Method: Validate - Parameter {0}", value.ToString());

            BindingGroup bindingGroup = value as BindingGroup;
            // The as-cast gives null for items of other types, so those rows skip the check and
            // pass.
            IpAddressRange range = bindingGroup.Items[0] as IpAddressRange;

            if (range != null)
            {
                Regex regex = new Regex(RegExValidationRules.IpAddress);
                // The blank check runs first because Regex.IsMatch throws on a null string.
                bool matchStartIp = !string.IsNullOrWhiteSpace(range.StartIp) && regex.IsMatch(range.StartIp);
                bool matchEndIp = !string.IsNullOrWhiteSpace(range.EndIp) && regex.IsMatch(range.EndIp);

                if (!matchStartIp || !matchEndIp)
                {
                    return new ValidationResult(false, "Please set correct IP addresses");
                }
            }

            TorbebexLogger.GetLogger.Debug("Method: Validate - Finished");

            return ValidationResult.ValidResult;
        }

        #endregion Methods
    }
}
