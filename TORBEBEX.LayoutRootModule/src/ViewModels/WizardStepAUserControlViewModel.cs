/*
 * Holds the first wizard step, the start and finish of the IP range, and mirrors both into a
 * Wizard object. It creates that Wizard and publishes it as CurrentApplication.Wizard for the
 * later steps and the final save. The constructor seeds the range from the local addresses
 * WizardService reports. Each IDataErrorInfo query checks the range and publishes
 * WizardDisableNextButtonEvent with the result instead of returning a field error.
 */
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.EnterpriseLibrary.Validation.Validators;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.Helpers;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.LayoutRootModule.Services;

namespace TORBEBEX.LayoutRootModule.ViewModels
{
    public class WizardStepAUserControlViewModel : BindableBase, IDataErrorInfo
    {
        #region Private Members

        private string _finishIpAddress;
        private string _startIpAddress;
        private Wizard _wizard;

        #endregion
        #region Contructors
        public WizardStepAUserControlViewModel()
        {
            TorbebexLogger.GetLogger.Debug("Method: WizardStepAUserControlViewModel - Started");
            WizardService = new WizardService();
            // Each setter also reads the Wizard getter, which creates the Wizard on first use. By
            // then SetProperty has stored the start address, so the new Wizard gets it, and its
            // finish address stays null until the next line.
            StartIpAddress = WizardService.GetLocalIpFirst();
            FinishIpAddress = WizardService.GetLocalIpLast();

            // Publishes this step's Wizard as the shared instance. Steps B and C read and write
            // CurrentApplication.Wizard, so they act on this instance only if this constructor ran
            // first.
            CurrentApplication.Wizard = Wizard;

            TorbebexLogger.GetLogger.Debug("Method: WizardStepAUserControlViewModel - Finished");
        }

        #endregion
        #region Private Properties

        private WizardService WizardService { get; set; }

        #endregion

        #region Implement IDataErrorInfo

        /// <summary>
        /// Bindings may ask for any property name, but the name is ignored and each query reruns
        /// the same range check, so the event can be published several times per edit.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: {0} - Started", columnName);

                return Validate();
            }
        }

        public string Error { get; private set; }

        #endregion

        #region Private methods

        private string Validate()
        {
            TorbebexLogger.GetLogger.Debug("Method: Validate - Started");
            // Validity comes from LocalIpHelper.IsIpAddressRangeValid on both stored addresses and
            // is sent as IsEnabled. string.Empty is returned in every case, so this indexer never
            // reports a field error.
            if (LocalIpHelper.IsIpAddressRangeValid(_startIpAddress, _finishIpAddress))
            {
                CurrentApplication.EventSystem.Publish(new WizardDisableNextButtonEvent { IsEnabled = true });
            }
            else
            {
                CurrentApplication.EventSystem.Publish(new WizardDisableNextButtonEvent { IsEnabled = false });
            }
            TorbebexLogger.GetLogger.Debug("Method: Validate - Finished");
            return string.Empty;
        }
        #endregion

        #region Public Properties

        public Wizard Wizard
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: Wizard - Started");
                // Created once, on first read, from the current address fields; later reads return
                // the same object, so the setters update it in place.
                if (_wizard == null)
                {
                    _wizard = new Wizard
                    {
                        StartIpAddress = StartIpAddress,
                        FinishIpAddress = FinishIpAddress
                    };
                }
                return _wizard;
            }
        }
        [Required(ErrorMessage = "Start IP address is required.")]
        [RegexValidator("^((?:(?:^|\\.)(?:\\d|[1-9]\\d|1\\d{2}|2[0-4]\\d|25[0-5])){4})$", ErrorMessage = "Provided IP address has wrong format. Please enter the correct IP address.")]
        public string StartIpAddress
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: StartIpAddress - Started");
                return _startIpAddress;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: StartIpAddress - Started");
                SetProperty(ref _startIpAddress, value);
                Wizard.StartIpAddress = _startIpAddress;
            }
        }

        [Required(ErrorMessage = "Finish IP address is required.")]
        [RegexValidator("^((?:(?:^|\\.)(?:\\d|[1-9]\\d|1\\d{2}|2[0-4]\\d|25[0-5])){4})$", ErrorMessage = "Provided IP address has wrong format. Please enter the correct IP address.")]
        public string FinishIpAddress
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: FinishIpAddress - Started");
                return _finishIpAddress;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: FinishIpAddress - Started");
                SetProperty(ref _finishIpAddress, value);
                Wizard.FinishIpAddress = _finishIpAddress;
            }
        }

        #endregion
    }
}
